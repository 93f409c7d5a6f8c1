/*
 * Tests of CArray: hang loads on the two selected pins, which cabinets a cabinet list keeps, the
 * channel transfer function built from the selected filter sections, the throw and the atmospheric
 * correction, and how the array turns back into a preset. Most tests build their preset with
 * Rig.Preset, passing a bumper type, two pin numbers and then one cabinet name for each device.
 * The test at 764 shows that the two pin numbers become the bumper's SelectedPins. Transfer
 * functions are checked at three frequencies: index 0 is low, index 1 is the middle and index 2 is
 * high.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Xunit;

namespace MiriTec.Tests
{
    public class ArrayTests
    {
        private static readonly List<double> frequencies = new List<double> { 20, 1000, 16000 };

        /// <summary>
        /// The bumper and the cabinet weigh 40 + 50 = 90 kg, and the two pin loads must always add
        /// up to that, for example 45.333 + 44.667. Swapping pins 1 and 16 swaps the two loads.
        /// Pins 1 and 2 still share the full 90 kg, but that hang is expected to be marked not
        /// viable.
        /// </summary>
        [Fact]
        public void HangLoadsFollowTheCentreOfGravity()
        {
            // bumper 40 kg with its centre at 0.40 m, one LARA of 50 kg at 0.05 + 0.30 m: centre of the hang at 0.3722 m
            CArray outer = new CArray(Rig.Preset(BumperType.AX_LARA_P1, 1, 16, "LARA"));
            CArray reversed = new CArray(Rig.Preset(BumperType.AX_LARA_P1, 16, 1, "LARA"));
            CArray beside = new CArray(Rig.Preset(BumperType.AX_LARA_P1, 1, 2, "LARA"));

            Assert.Equal(45.333f, outer.WeightP1, 2);
            Assert.Equal(44.667f, outer.WeightP2, 2);
            Assert.True(outer.Viable);
            Assert.Equal(44.667f, reversed.WeightP1, 2);
            Assert.Equal(45.333f, reversed.WeightP2, 2);
            Assert.Equal(90f, beside.WeightP1 + beside.WeightP2, 2);
            Assert.False(beside.Viable);
        }

        /// <summary>
        /// AX-LARA is a bumper name, as DatabaseTests shows with getBumperRecord, and LARA-XL has
        /// no row in the Devices table. So only LARA and LARA-SUB become devices, and HasSubs is
        /// true because of LARA-SUB.
        /// </summary>
        [Fact]
        public void ArrayFromCabinetsSkipsTheBumperAndUnknownCabinets()
        {
            Cabinet[] cabinets = new[] { "AX-LARA", "LARA", "LARA-XL", "LARA-SUB" }
                .Select(name => new Cabinet { cabinetName = name, model = name }).ToArray();

            CArray array = new CArray(cabinets);

            Assert.Equal(new[] { "LARA", "LARA-SUB" }, array.Devices.Select(d => d.cabinetName));
            Assert.True(array.HasSubs());
        }

        [Fact]
        public void ChannelMultipliesTheSelectedSectionsAndTheThrow()
        {
            ArrayStruct preset = Rig.Preset(BumperType.AX_EV30, 1, 8, "EVENT-30A");
            preset.globalFilters[0].selectedOption = 3;    // 4U: low shelf 300 Hz -1.5 dB
            preset.devices[0].selectedThrow = 0;           // low/ultra: high shelf 8 kHz +3 dB
            // The expected response starts flat and has both sections applied to the same array.
            // The result of TF_SOS_Apply is thrown away here, so the test counts on each section
            // multiplying its response into the array it is given. The tolerance of 9 decimals on
            // the size of the difference means the channel must be exactly the product of the
            // selected option and the throw.
            Complex[] expected = Enumerable.Repeat(Complex.One, frequencies.Count).ToArray();
            new CSos(EQType.PEQ_SHELVLOW_2, 300, -1.5f, 0.7f).TF_SOS_Apply(new Cf_data(frequencies), expected);
            new CSos(EQType.PEQ_SHELVHIGH_2, 8000, 3, 0.7f).TF_SOS_Apply(new Cf_data(frequencies), expected);

            Complex[] values = new CArray(preset).Devices[0].getTransferFunction(frequencies);

            for (int n = 0; n < frequencies.Count; n++)
                Assert.Equal(0, (values[n] - expected[n]).Magnitude, 9);
        }

        /// <summary>
        /// With the correction off, every value is exactly 1. With it on at 100 m, the gain at 1
        /// kHz should be 4.66 dB/km × 0.1 km = 0.466 dB. At 16 kHz the size must be above 5, which
        /// is more than 20·log10(5) ≈ 14 dB of boost, while 20 Hz stays near 1.
        /// </summary>
        [Fact]
        public void AtmosCorrectionRaisesTheHighFrequenciesOnlyWhenEnabled()
        {
            ArrayStruct preset = Rig.Preset(BumperType.AX_EV30, 1, 8, "EVENT-30A");
            preset.devices[0].selectedDistance = 9;        // 100 m
            preset.atmosStruct.Humidity = 50;
            preset.atmosStruct.CorrectionFactor = 100;
            Complex[] disabled = new CArray(preset).Devices[0].getTransferFunction(frequencies);
            preset.atmosStruct.atmosEnabled = true;

            Complex[] enabled = new CArray(preset).Devices[0].getTransferFunction(frequencies);

            Assert.All(disabled, v => Assert.Equal(Complex.One, v));
            Assert.Equal(1, enabled[0].Magnitude, 3);
            Assert.Equal(0.466, 20 * Math.Log10(enabled[1].Magnitude), 2);   // ISO 9613-1: 4.66 dB/km at 1 kHz, 20 deg C, 50 %
            Assert.True(enabled[2].Magnitude > 5);
        }

        /// <summary>
        /// The preset has two EVENT-30A devices. Changing global filter 1 must show up in each
        /// device's filters, while each device keeps its own selected distance and throw.
        /// </summary>
        [Fact]
        public void ArrayGivesBackThePresetItWasBuiltWith()
        {
            ArrayStruct preset = Rig.Preset(BumperType.AX_EV30, 1, 8, "EVENT-30A", "EVENT-30A");
            preset.globalFilters[1].selectedOption = 1;
            preset.devices[1].selectedDistance = 4;
            preset.devices[1].selectedThrow = 2;

            ArrayStruct back = new CArray(preset).GetArrayStruct();

            Assert.Equal(preset.globalFilters, back.globalFilters);
            Assert.All(back.devices, d => Assert.Equal(preset.globalFilters, d.filters));
            Assert.Equal(4, back.devices[1].selectedDistance);
            Assert.Equal(2, back.devices[1].selectedThrow);
            Assert.Equal(preset.atmosStruct.atmosDistances, back.atmosStruct.atmosDistances);
            Assert.Equal(new[] { 1, 8 }, back.bumperStruct.SelectedPins);
        }
    }
}
