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
            DeviceStruct[] devices = cabinets.Select(name =>
            {
                string[] v = db.getDeviceRecord(name).Split(';');
                DeviceSerie serie = (DeviceSerie)int.Parse(v[0]);
                return new DeviceStruct
                {
                    cabinetName = name,
                    deviceSerie = serie,
                    hasAtmos = v[3] == "1",
                    isArray = v[13] == "1",
                    hasNU = v[14] == "1",
                    hasThrow = v[15] == "1",
                    selectedThrow = 1,
                    filters = PresetOperations.getDefaultFilters(serie)
                };
            }).ToArray();
            BumperStruct bumperStruct = PresetOperations.getDefaultBumperPresetByType(bumper, ArrayType.ARRAY_TYPE_LARA);
            bumperStruct.pinpoint = true;
            bumperStruct.SelectedPins = new[] { pin1, pin2 };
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
