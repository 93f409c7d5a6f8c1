using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using S4.Plugin.Persistence;

namespace MiriTec.classes
{
    /// <summary>
    /// The plug-in's preset, kept by the host in its project
    /// </summary>
    public class CPersistentData : IPersistentData
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The preset; setting it tells nobody (the controller sets it on every refresh)
        /// </summary>
        public ArrayStruct arrayPreset { get; set; }

        public CPersistentData()
        {
            arrayPreset = new ArrayStruct { atmosStruct = PresetOperations.getDefaultAtmosPreset() };
        }

        /// <summary>
        /// Keeps the preset and tells the host that the project changed
        /// </summary>
        public void savePreset(ArrayStruct preset)
        {
            arrayPreset = preset;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("arrayPreset"));
        }

        public void Save(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, arrayPreset);
        }

        public void Load(Stream stream)
        {
            savePreset((ArrayStruct)new BinaryFormatter().Deserialize(stream));
        }
    }
}
