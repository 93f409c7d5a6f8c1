/*
 * Preset of the atmospheric correction: whether it is on, humidity, temperature, correction factor
 * and the selectable distances.
 */
using System;

namespace MiriTec
{
    [Serializable]
    /// <summary>
    /// Defines presets for acoustic extenstions
    /// </summary>
    public struct AtmosStruct
    {
        public bool atmosEnabled;
        public int Humidity;
        public int Temperature;
        public int CorrectionFactor;
        public int[] atmosDistances;
        /// <summary>
        /// Only new AtmosStruct() runs these defaults; default(AtmosStruct) and array elements
        /// leave every field zero or null.
        /// </summary>
        public AtmosStruct()
        {
            Humidity = 40;
            Temperature = 20;
            CorrectionFactor = 50;             
            atmosEnabled = false;
            atmosDistances = null;
        }
    }
}
