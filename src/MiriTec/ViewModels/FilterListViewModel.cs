/*
 * Backs the Global Parameters panel of one array. changeArrayValues builds a filter group for the
 * array cabinets, another for the subs when there are any, and shows the pinpoint weights,
 * viability and, for an atmos array, an atmos panel. Picking another option in a group, or
 * changing anything in the atmos panel, writes the choice into the array and its devices.
 * sendFilters then raises onFilterChanged once per channel with its new transfer function, and
 * finally onSave with the array's preset. Merely showing a new array sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MiriTec.classes;

namespace MiriTec
{
    /// <summary>
    /// "Global Parameters" panel: the filter groups of the array, the atmospheric correction and the pinpoint loads
    /// </summary>
    public class FilterListViewModel : ViewModelBase
    {
        private readonly List<double> frequencies;
        private readonly CDBAccess dbAccess = new CDBAccess();
        /// <summary>
        /// Null until changeArrayValues runs; a panel built with a null array has no groups.
        /// </summary>
        private CArray array;

        /// <summary>Args[0] the channel, Args[1] its transfer function (Complex[])</summary>
        public event EventHandler<MyEventArgs> onFilterChanged;
        public event EventHandler<ArrayStruct> onSave;

        private ObservableCollection<FilterGroupViewModel> _groups;
        public ObservableCollection<FilterGroupViewModel> Groups
        {
            get { return _groups; }
            set { SetProperty(ref _groups, value, "Groups"); }
        }

        private ViewModelBase _atmos;
        /// <summary>
        /// The AtmosEnvironmentViewModel when the array has atmos, else null
        /// </summary>
        public ViewModelBase Atmos
        {
            get { return _atmos; }
            set { SetProperty(ref _atmos, value, "Atmos"); }
        }

        private float _weightP1;
        public float WeightP1
        {
            get { return _weightP1; }
            set { SetProperty(ref _weightP1, value, "WeightP1"); }
        }

        private float _weightP2;
        public float WeightP2
        {
            get { return _weightP2; }
            set { SetProperty(ref _weightP2, value, "WeightP2"); }
        }

        private bool _viable;
        public bool Viable
        {
            get { return _viable; }
            set { SetProperty(ref _viable, value, "Viable"); }
        }

        public FilterListViewModel(List<double> frequencies, CArray array, ArrayStruct preset)
        {
            this.frequencies = frequencies;
            if (array != null)
                changeArrayValues(array, preset);
        }

        /// <summary>
        /// Shows a new array and its preset; tells neither the host nor the project
        /// </summary>
        public void changeArrayValues(CArray array, ArrayStruct preset)
        {
            this.array = array;
            Groups = new ObservableCollection<FilterGroupViewModel>();
            // The global group is added first, so it is always Groups[0].
            addGroup(preset.globalFilters, false);
            if (array.HasSubs())
                addGroup(preset.subFilters, true);
            WeightP1 = array.WeightP1;
            WeightP2 = array.WeightP2;
            Viable = array.Viable;
            Atmos = array.HasAtmos() ? createAtmos() : null;
        }

        /// <summary>
        /// Adds the group of the array cabinets or of the subs, with the options of the series of its first cabinet
        /// </summary>
        private void addGroup(FilterStruct[] filters, bool sub)
        {
            // The group's options come from the serie of the first matching device; First throws
            // if the array has no device of that kind.
            CDevice first = array.Devices.First(d => d.isSub() == sub);
            Dictionary<int, string> labels = EnumUtils.GetFilterTypeDictionary();
            ObservableCollection<FilterItemViewModel> items = new ObservableCollection<FilterItemViewModel>();
            foreach (FilterStruct filter in filters)
            {
                List<string> options = dbAccess.getFilterOptions(first.deviceSerie, filter.filterType);
                FilterItemViewModel item = new FilterItemViewModel(labels[(int)filter.filterType], options, filter.filterType);
                // The initial selection is set before the handler is attached, so filling the
                // panel sends no filters; selectedOption must be a valid index into options.
                item.SelectedItem = options[filter.selectedOption];
                item.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "SelectedItem")
                        filterChanged(item, sub);
                };
                items.Add(item);
            }
            Groups.Add(new FilterGroupViewModel(first.cabinetName, items));
        }

        private void filterChanged(FilterItemViewModel item, bool sub)
        {
            // A selection that is not in the option list (IndexOf gives -1) is ignored.
            int option = item.Values.IndexOf(item.SelectedItem);
            if (option < 0)
                return;
            // A new array is built and assigned instead of changing the shared one in place, so
            // the array and every device of the group end up holding the same new array; the
            // filter type must already be in it, or FindIndex gives -1 and the write throws.
            FilterStruct[] filters = (FilterStruct[])(sub ? array.subFilters : array.globalFilters).Clone();
            filters[Array.FindIndex(filters, f => f.filterType == item.filterType)].selectedOption = option;
            if (sub)
                array.subFilters = filters;
            else
                array.globalFilters = filters;
            foreach (CDevice device in array.Devices.Where(d => d.isSub() == sub))
                device.filters = filters;
            sendFilters();
        }

        /// <summary>
        /// Hands every channel's transfer function to the host, then the preset to the project
        /// </summary>
        private void sendFilters()
        {
            // The channel number is the device's index in Devices.
            for (int channel = 0; channel < array.Devices.Count; channel++)
                onFilterChanged?.Invoke(this, new MyEventArgs(channel, array.Devices[channel].getTransferFunction(frequencies)));
            // The preset goes out only after every channel has been updated.
            onSave?.Invoke(this, array.GetArrayStruct());
        }

        /// <summary>
        /// The atmos panel (WPF-typed, so created only for an array with atmos)
        /// </summary>
        private ViewModelBase createAtmos()
        {
            // AtmosPreset is a struct, so this is a copy; changes reach the array only when it is
            // assigned back, as atmosChanged does.
            AtmosStruct atmosStruct = array.AtmosPreset;
            AtmosEnvironmentViewModel atmos = new AtmosEnvironmentViewModel(array.Devices)
            {
                humidityValues = Enumerable.Range(0, 11).Select(i => (i * 10).ToString()).ToList(),
                temperatureValues = Enumerable.Range(-2, 11).Select(i => (i * 5).ToString()).ToList(),
                distanceValues = atmosStruct.atmosDistances.Select(d => d.ToString()).ToList(),
                SelectedHumidityItem = atmosStruct.Humidity.ToString(),
                SelectedTemperatureItem = atmosStruct.Temperature.ToString(),
                SelectedCorrectionFactorItem = atmosStruct.CorrectionFactor.ToString(),
                IsChecked = atmosStruct.atmosEnabled,
                Visibility = Visibility.Visible
            };
            atmos.updateBoxes();
            // Attached after the initial values are set, so building the panel raises nothing.
            atmos.PropertyChanged += atmosChanged;
            return atmos;
        }

        /// <summary>
        /// Any property change re-reads every setting of the panel; each selected value must parse
        /// as an int.
        /// </summary>
        private void atmosChanged(object sender, PropertyChangedEventArgs e)
        {
            AtmosEnvironmentViewModel atmos = (AtmosEnvironmentViewModel)sender;
            AtmosStruct atmosStruct = array.AtmosPreset;
            atmosStruct.atmosEnabled = atmos.IsChecked;
            atmosStruct.Humidity = int.Parse(atmos.SelectedHumidityItem);
            atmosStruct.Temperature = int.Parse(atmos.SelectedTemperatureItem);
            atmosStruct.CorrectionFactor = int.Parse(atmos.SelectedCorrectionFactorItem);
            array.AtmosPreset = atmosStruct;
            // Non-sub devices are matched by position to the panel's Elements; a distance not in
            // distanceValues is stored as -1.
            List<CDevice> devices = array.Devices.Where(d => !d.isSub()).ToList();
            for (int i = 0; i < devices.Count; i++)
                devices[i].selectedDistance = atmos.distanceValues.IndexOf(atmos.Elements[i].SelectedItem);
            // The array's state goes through its preset and back before the channels are
            // recomputed.
            array.setArrayStruct(array.GetArrayStruct());
            sendFilters();
        }
    }
}
