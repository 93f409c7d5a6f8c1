/*
 * Checks the plug-in's registration and its persisted preset. PuglinInfo must name exactly the
 * module ids declared on the API's interfaces. PluginInstance must throw for models it does not
 * provide. CPersistentData must write a preset into a project stream and read it back, raising
 * PropertyChanged once per load and refusing streams that hold other types.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MiriTec.classes;
using myGll;
using S4.Plugin;
using S4.Plugin.Persistence;
using Xunit;

namespace MiriTec.Tests
{
    public class PluginTests
    {
        [Fact]
        public void RegistrationListsTheTenModulesOfTheApi()
        {
            // Reflection gathers the PluginModuleId of every type in the API assembly that carries
            // the attribute; there are ten: SecondaryProperties, SystemDefinitionFilterData, the
            // two VirtualDSP modules, Units, LineArrayMechanics, LineArraySuspension_v02,
            // PositionOrientation, Persistence and ChangeOutputCount.
            string[] apiIds = typeof(IPluginInfo).Assembly.GetTypes()
                .Select(t => (Attribute.GetCustomAttribute(t, typeof(PluginModuleIdAttribute)) as PluginModuleIdAttribute)?.Id)
                .Where(id => id != null).ToArray();

            string[] ids = new PuglinInfo().MandatoryPluginModules.ToArray();

            // Comparing the sorted sequences also catches a missing id or one that is listed
            // twice.
            Assert.Equal(10, ids.Distinct().Count());
            Assert.Equal(apiIds.OrderBy(i => i), ids.OrderBy(i => i));
        }

        [Fact]
        public void InstanceRefusesWhatTheHostDoesNotOffer()
        {
            PluginInstance instance = new PluginInstance();

            Assert.Throws<NotImplementedException>(() => instance.InjectModel("not a model"));
            Assert.Throws<NotImplementedException>(() => instance.GetModel<IPluginInfo>());
        }

        [Fact]
        public void PresetKeptInTheProjectComesBackWhole()
        {
            CPersistentData saved = (CPersistentData)new PluginInstance().GetModel<IPersistentData>();
            int notified = 0;
            saved.PropertyChanged += (s, e) => notified++;
            ArrayStruct preset = Rig.Preset(BumperType.AX_EV30, 1, 8, "EVENT-30A", "EVENT-30A");
            preset.devices[1].selectedDistance = 5;
            preset.devices[1].selectedThrow = 2;
            preset.atmosStruct.atmosEnabled = true;

            // The arrayPreset setter raises nothing. Only savePreset notifies, so the count goes
            // from 0 to 1.
            saved.arrayPreset = preset;
            Assert.Equal(0, notified);
            saved.savePreset(preset);
            Assert.Equal(1, notified);

            MemoryStream project = new MemoryStream();
            saved.Save(project);
            // Serialize leaves the stream at its end, so it must be rewound before Load can read
            // it.
            project.Position = 0;
            CPersistentData opened = (CPersistentData)new PluginInstance().GetModel<IPersistentData>();
            opened.PropertyChanged += (s, e) => notified++;
            // Load goes through savePreset, which raises PropertyChanged once more and brings the
            // count to 2.
            opened.Load(project);

            Assert.Equal(2, notified);
            ArrayStruct back = opened.arrayPreset;
            Assert.Equal(5, back.devices[1].selectedDistance);
            Assert.Equal(2, back.devices[1].selectedThrow);
            Assert.Equal(preset.devices[0].filters, back.devices[0].filters);
            Assert.Equal(preset.globalFilters, back.globalFilters);
            Assert.True(back.atmosStruct.atmosEnabled);
            Assert.Equal(preset.atmosStruct.atmosDistances, back.atmosStruct.atmosDistances);
            Assert.Equal(new[] { 1, 8 }, back.bumperStruct.SelectedPins);
            Assert.Equal(BumperType.AX_EV30, back.bumperStruct.bumperType);

            // This stream holds a Version rather than a preset type. PresetBinder finds no match
            // and throws SerializationException before savePreset runs, so the count stays at 2.
            MemoryStream other = new MemoryStream();
            new BinaryFormatter().Serialize(other, new Version(1, 2));
            other.Position = 0;
            Assert.Throws<SerializationException>(() => opened.Load(other));
            Assert.Equal(2, notified);
        }
    }
}
