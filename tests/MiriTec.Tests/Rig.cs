/*
 * Builds a test array from named cabinets: each record loaded from CDBAccess becomes a device
 * struct set to throw 1, then joins a default LARA bumper pinned to two pins and default atmos
 * settings.
 */
using System.Linq;
using MiriTec.classes;

namespace MiriTec.Tests
{
    /// <summary>
    /// Presets of sample rigs, built as ApiController.LoadPresetConfiguration builds them from the host's elements
    /// </summary>
    static class Rig
    {
        public static ArrayStruct Preset(BumperType bumper, int pin1, int pin2, params string[] cabinets)
        {
            CDBAccess db = new CDBAccess();
            DeviceStruct[] devices = cabinets.Select(name => new CDevice(db.getDeviceRecord(name)).getDeviceStruct()).ToArray();
            for (int i = 0; i < devices.Length; i++)
                devices[i].selectedThrow = 1;
            BumperStruct bumperStruct = PresetOperations.getDefaultBumperPresetByType(bumper, ArrayType.ARRAY_TYPE_LARA);
            bumperStruct.pinpoint = true;
            // Pins keep the order given, for example Preset(b, 3, 5, …) yields {3, 5}.
            bumperStruct.SelectedPins = new[] { pin1, pin2 };
            // First throws unless some cabinet is an array device; the first array device supplies
            // the global filters and the first non-array device the sub filters.
            return new ArrayStruct
            {
                devices = devices,
                globalFilters = devices.First(d => d.isArray).filters,
                subFilters = devices.FirstOrDefault(d => !d.isArray).filters,
                atmosStruct = PresetOperations.getDefaultAtmosPreset(),
                bumperStruct = bumperStruct
            };
        }
    }
}
