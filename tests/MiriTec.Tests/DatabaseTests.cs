/*
 * Checks lookups in the embedded cabinet tables through CDBAccess, and the default filter and
 * bumper presets of PresetOperations.
 */
using System.Linq;
using MiriTec.classes;
using Xunit;

namespace MiriTec.Tests
{
    public class DatabaseTests
    {
        private readonly CDBAccess db = new CDBAccess();

        [Fact]
        public void LooksUpDevicesBumpersAndPins()
        {
            // Records come back as raw ';'-separated rows, so field 1 is the Name column
            // (Speaker_T.Name).
            Assert.Equal("LARA-SUB", db.getDeviceRecord("LARA-SUB").Split(';')[1]);
            Assert.Equal("EVENT-30A", db.getDeviceRecord((int)DeviceSerie.DEVICE_EVENT_30A).Split(';')[1]);
            // findRecord uses FirstOrDefault, so a name that has no row gives null rather than an
            // exception.
            Assert.Null(db.getDeviceRecord("LARA-XL"));
            Assert.Equal(db.getBumperRecord(BumperType.AX_LARA_P1), db.getBumperRecord("AX-LARA"));
            // The pin id is passed and matched as text, and the Y column (index 2) is compared as
            // the string "0.15", not as a number.
            Assert.Equal("0.15", db.getPinPointRecord(BumperType.AX_LARA_P1, "4")[(int)CDBAccess.Pinpoint_T.Y]);
        }

        [Fact]
        public void DefaultPresetsFollowTheSeriesAndArrayType()
        {
            // A LARA gets NUMBER_OF_UNITS and then CONTOUR, in that order, and the sub gets only
            // CROSSOVER. Every default starts at option 0.
            FilterStruct[] lara = PresetOperations.getDefaultFilters(DeviceSerie.DEVICE_LARA);
            FilterStruct[] sub = PresetOperations.getDefaultFilters(DeviceSerie.DEVICE_LARA_SUB);

            Assert.Equal(new[] { FilterType.NUMBER_OF_UNITS, FilterType.CONTOUR }, lara.Select(f => f.filterType).ToArray());
            Assert.Equal(new[] { FilterType.CROSSOVER }, sub.Select(f => f.filterType).ToArray());
            Assert.All(lara.Concat(sub), f => Assert.Equal(0, f.selectedOption));
            Assert.Equal(BumperType.AX_LARA_P1, PresetOperations.getDefaultBumberPreset(ArrayType.ARRAY_TYPE_LARA).bumperType);
            Assert.Equal(BumperType.AX_SARA_P1, PresetOperations.getDefaultBumberPreset(ArrayType.ARRAY_TYPE_SARA).bumperType);
            Assert.Equal(BumperType.AX_MARA_P1, PresetOperations.getDefaultBumberPreset(ArrayType.ARRAT_TYPE_MARA).bumperType);
            // The EVENT-30A bumper is the only one whose pin count and SelectedPins are checked: 8
            // pins, with the pair { 1, -1 }.
            BumperStruct ev30 = PresetOperations.getDefaultBumberPreset(ArrayType.ARRAY_TYPE_EVENT_30A);
            Assert.Equal(BumperType.AX_EV30, ev30.bumperType);
            Assert.Equal(8, ev30.numPins);
            Assert.Equal(new[] { 1, -1 }, ev30.SelectedPins);
        }
    }
}
