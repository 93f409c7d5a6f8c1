using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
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
            // Only the atmosphere part is filled in; every other field of the preset keeps its
            // default until a preset is saved or loaded.
            arrayPreset = new ArrayStruct { atmosStruct = PresetOperations.getDefaultAtmosPreset() };
        }

        /// <summary>
        /// Keeps the preset and tells the host that the project changed
        /// </summary>
        public void savePreset(ArrayStruct preset)
        {
            arrayPreset = preset;
            // This event is what tells the host that the project changed, so Load goes through
            // this method as well.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("arrayPreset"));
        }

        public void Save(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, arrayPreset);
        }

        public void Load(Stream stream)
        {
            // If the binder refuses a type, Deserialize throws before savePreset runs, so the held
            // preset stays as it was and nobody is told.
            savePreset((ArrayStruct)new BinaryFormatter { Binder = new PresetBinder() }.Deserialize(stream));
        }

        /// <summary>
        /// Lets a project's stream make only the preset's own types
        /// </summary>
        private class PresetBinder : SerializationBinder
        {
            private static readonly Type[] presetTypes =
            {
                typeof(ArrayStruct), typeof(DeviceStruct), typeof(BumperStruct), typeof(AtmosStruct), typeof(FilterStruct),
                typeof(ArrayType), typeof(DeviceSerie), typeof(BumperType), typeof(FilterType)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matches on the full type name alone and ignores the assembly name. Any other
                // type throws before an object of it is made.
                return presetTypes.FirstOrDefault(t => t.FullName == typeName)
                    ?? throw new SerializationException("Not part of a preset: " + typeName);
            }
        }
    }
}
