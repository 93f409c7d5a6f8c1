/*
 * Checks the global filter panel. The tests build a FilterListViewModel from a CArray and its
 * preset, and record each onFilterChanged and onSave event in lists. Choosing an option must send
 * one filter per channel and save the preset once. A refresh, or an option the list does not hold,
 * must send nothing and save nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Xunit;

namespace MiriTec.Tests
{
    public class PanelTests
    {
        private static readonly List<double> frequencies = new List<double> { 20, 1000, 16000 };
        /// <summary>
        /// xUnit creates a new class instance for each test, so these lists start empty in every
        /// test.
        /// </summary>
        private readonly List<MyEventArgs> filters = new List<MyEventArgs>();
        private readonly List<ArrayStruct> saves = new List<ArrayStruct>();

        private FilterListViewModel panel(ArrayStruct preset)
        {
            FilterListViewModel viewModel = new FilterListViewModel(frequencies, new CArray(preset), preset);
            viewModel.onFilterChanged += (s, e) => filters.Add(e);
            viewModel.onSave += (s, e) => saves.Add(e);
            return viewModel;
        }

        /// <summary>
        /// Args come typed as object. Args[0] is the channel, and Args[1] holds the Complex[]
        /// response over frequencies.
        /// </summary>
        private static double dB(object values, int n) => 20 * Math.Log10(((Complex[])values)[n].Magnitude);

        /// <summary>
        /// With four LARA channels, choosing "4U" must send channels 0 to 3 in that order. Each
        /// gets −1.5 dB at 20 Hz and stays flat at 16 kHz. It must also save once, with option 3 in
        /// the global filter and in the first filter of every device.
        /// </summary>
        [Fact]
        public void NumberOfUnitsSetsEveryChannelAndSavesThePreset()
        {
            FilterListViewModel viewModel = panel(Rig.Preset(BumperType.AX_LARA_P1, 1, 16, "LARA", "LARA", "LARA", "LARA"));
            FilterItemViewModel units = viewModel.Groups[0].Items.First(i => i.filterType == FilterType.NUMBER_OF_UNITS);

            units.SelectedItem = "4U";

            Assert.Equal(new object[] { 0, 1, 2, 3 }, filters.Select(f => f.Args[0]));
            Assert.All(filters, f => Assert.Equal(-1.5, dB(f.Args[1], 0), 1));
            Assert.All(filters, f => Assert.Equal(0, dB(f.Args[1], 2), 1));
            ArrayStruct saved = Assert.Single(saves);
            Assert.Equal(3, saved.globalFilters[0].selectedOption);
            Assert.All(saved.devices, d => Assert.Equal(3, d.filters[0].selectedOption));
        }

        /// <summary>
        /// Two subs give a second group that holds only the crossover. Choosing its second option
        /// must leave the first two filters sent flat at 1 kHz and put the other two more than 40
        /// dB down there. Only the subs' last filter changes to 1; the global options stay at 0.
        /// </summary>
        [Fact]
        public void SubsGetTheirOwnGroup()
        {
            FilterListViewModel viewModel = panel(Rig.Preset(BumperType.AX_LARA_P1, 1, 16, "LARA", "LARA", "LARA-SUB", "LARA-SUB"));
            Assert.Equal(2, viewModel.Groups.Count);
            FilterItemViewModel crossover = Assert.Single(viewModel.Groups[1].Items);
            Assert.Equal(new[] { "LR4 60 Hz", "LR4 80 Hz" }, crossover.Values);

            crossover.SelectedItem = "LR4 80 Hz";

            Assert.All(filters.Take(2), f => Assert.Equal(0, dB(f.Args[1], 1), 6));
            Assert.All(filters.Skip(2), f => Assert.True(dB(f.Args[1], 1) < -40));
            ArrayStruct saved = Assert.Single(saves);
            Assert.Equal(1, saved.subFilters[0].selectedOption);
            Assert.All(saved.globalFilters, f => Assert.Equal(0, f.selectedOption));
            Assert.Equal(new[] { 0, 0, 1, 1 }, saved.devices.Select(d => d.filters.Last().selectedOption));
        }

        [Fact]
        public void RefreshAndUnknownOptionsTellNobody()
        {
            ArrayStruct preset = Rig.Preset(BumperType.AX_LARA_P1, 1, 16, "LARA", "LARA");
            preset.globalFilters[0].selectedOption = 2;
            FilterListViewModel viewModel = panel(preset);

            // Option 2 shows as "3U" after the refresh. "99U" is not among the options, so
            // selecting it sends and saves nothing, and the refresh also raises no event.
            viewModel.changeArrayValues(new CArray(preset), preset);
            FilterItemViewModel units = viewModel.Groups[0].Items[0];
            Assert.Equal("3U", units.SelectedItem);
            units.SelectedItem = "99U";

            Assert.Empty(filters);
            Assert.Empty(saves);
        }
    }
}
