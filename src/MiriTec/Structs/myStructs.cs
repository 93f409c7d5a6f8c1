/*
 * Holds the plugin-facing data types and the routines that build default presets. TransferFunction
 * exposes its frequency and value lists to the kernel library as read-only views. EnumUtils turns
 * FilterType into a lookup from number to name. PresetOperations builds default filter and bumper
 * presets from records returned by CDBAccess, and atmosphere presets from fixed values.
 */
using MiriTec.classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiriTec
{
    /// <summary>
    /// Transfer function interface for kernel lib
    /// </summary>
    class TransferFunction : S4.Plugin.TransferFunction.ITransferFunction
    {
        /// <summary>
        /// AsReadOnly wraps the current list rather than copying it, so later edits through freqs
        /// or vals show up in these views.
        /// </summary>
        public IReadOnlyList<double> Frequencies { get { return freqs.AsReadOnly(); } }
        public IReadOnlyList<System.Numerics.Complex> Values { get { return vals.AsReadOnly(); } }

        public List<double> freqs { get; set; }
        public List<System.Numerics.Complex> vals { get; set; }

        public TransferFunction(List<double> _freqs, List<System.Numerics.Complex> _vals)
        {
            this.freqs = _freqs;
            this.vals = _vals;
        }
    }
    public class MyEventArgs : EventArgs
    {
        public MyEventArgs(params object[] args) => this.Args = args;
        public object[] Args { get; set; }
    }
    public static class EnumUtils
    {
        /// <summary>
        /// Keys are the enum's integer values and values are the member names; two names sharing
        /// one value would make ToDictionary throw.
        /// </summary>
        public static Dictionary<int, string> GetFilterTypeDictionary()
        {
            return Enum.GetValues(typeof(FilterType))
                      .Cast<FilterType>()
                      .ToDictionary(t => (int)t, t => t.ToString());
        }
    }
    public static class PresetOperations
    {
        public static FilterStruct[] getDefaultFilters(DeviceSerie deviceSerie)
        {
            CDBAccess mDB = new CDBAccess();

            // Each returned string is parsed as an integer and cast to FilterType; a non-numeric
            // entry makes int.Parse throw, and an empty list yields an empty array.
            List<string> typelist = mDB.getFilterTypesByDeviceSerie((ushort)deviceSerie);
            FilterStruct[] fcts = new FilterStruct[typelist.Count];
            for (int i = 0; i < typelist.Count; i++)
            {
                fcts[i].filterType = (FilterType)int.Parse(typelist[i]);
                fcts[i].selectedOption = 0;
            }
            return fcts;
        }
        public static AtmosStruct getDefaultAtmosPreset()
        {
            // The 32 default distances run 10, 20, ... 320, from i * 10 over i = 1..32.
            return new AtmosStruct
            {
                atmosEnabled = false,
                Humidity = 40,
                Temperature = 20,
                CorrectionFactor = 50,
                atmosDistances = Enumerable.Range(1, 32).Select(i => i * 10).ToArray()
            };
        }
        public static BumperStruct getDefaultBumperPresetByType(BumperType bumperType, ArrayType arrayType)
        {
            CDBAccess mDB = new CDBAccess();
            BumperStruct bumpStruct = new BumperStruct();
            string bumperRecord = mDB.getBumperRecord(bumperType);
            // Fields are read by position: 0 type, 1 name, 2 pin count, 3 reverse flag, 5
            // pin-selection flag. Only the first character of fields 3 and 5 is parsed, so for
            // "...;16;1;...;0" this gives 16 pins, reverse true and SelectedPins { -1, -1 }. A
            // record with fewer than six fields throws.
            string[] v = bumperRecord.Split(';');           // BumperType.AX_LARA_P1;EVENT_2_3_4_Rigs_Bumper;16;1;LARA.png;0
            bumpStruct.name = v[1];
            bumpStruct.bumperType = (BumperType)int.Parse(v[0]);
            bumpStruct.numPins = int.Parse(v[2]);
            bumpStruct.reverse = (int.Parse(v[3].Substring(0, 1)) != 0);
            bumpStruct.ArrayType = arrayType;
            bumpStruct.pinpoint = false;
            bumpStruct.SelectedPins = (int.Parse(v[5].Substring(0, 1)) != 0) ? new int[2] { 1, -1 } : new int[2] { -1, -1 };
            return bumpStruct;
        }
        /// <summary>
        /// Any array type not listed falls back to AX_LARA_P1.
        /// </summary>
        public static BumperStruct getDefaultBumberPreset(ArrayType arrayType)
        {
            BumperType bumpType;
            switch (arrayType)
            {
                case ArrayType.ARRAY_TYPE_LARA:
                    bumpType = BumperType.AX_LARA_P1;
                    break;
                case ArrayType.ARRAY_TYPE_SARA:
                    bumpType = BumperType.AX_SARA_P1;
                    break;
                case ArrayType.ARRAT_TYPE_MARA:
                    bumpType = BumperType.AX_MARA_P1;
                    break;
                case ArrayType.ARRAY_TYPE_EVENT_30A:
                    bumpType = BumperType.AX_EV30;
                    break;
                default:
                    bumpType = BumperType.AX_LARA_P1;
                    break;
            }
            return PresetOperations.getDefaultBumperPresetByType(bumpType, arrayType);
        }
    }
}
