/*
 * View model for an atmospheric correction panel: it exposes fixed labels, a checkbox state,
 * selected humidity, temperature and correction-factor values, and one ElementViewModel per
 * non-sub device holding a distance choice. The constructor keeps only devices whose isSub() is
 * false and fills the correction-factor list; updateBoxes then rebuilds Elements from those
 * devices and the current distanceValues. Every element's property changes are routed through
 * optionChanged, and selected values go through SetProperty under their property names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MiriTec
{
    public class AtmosEnvironmentViewModel : ViewModelBase
    {
        private const string ENALabel = "Enable Atmos. Correct";
        private const string TEMLabel = "Temperature";
        private const string HUMLabel = "Humidity";
        private const string CORLabel = "Correction Factor";

        public string _temperatureItemSelected;
        public string _correctionFactorItemSelected;
        #region ObservableHeaders
        public string LabelEnable { get; set; }
        public string LabelTemp { get; set; }
        public string LabelHumidity { get; set; }
        public string LabelCorrection { get; set; }

        public string humidityItem { get; }
        public List<string> humidityValues { get; set; }

        public string temperatureItem { get; }
        public List<string> temperatureValues { get; set; }

        public string correctionFactorItem { get; }
        public List<string> correctionFactorValues { get; set; }
        public List<string> distanceValues { get; set; }
        #endregion


        #region commands

        public bool isVisible { get; set; }

        public ObservableCollection<ElementViewModel> Elements { get; } = new ObservableCollection<ElementViewModel>();

        List<CDevice> devices;

        #endregion

        private Visibility _visibility;

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                SetProperty(ref _visibility, value, "Visibility");
            }
        }
        bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                SetProperty(ref _isChecked, value, "IsChecked");
            }
        }
        public string _selectedHumidityItem;
        private string _selectedTemperatureItem;
        private string _selectedCorrectionFactorItem;

        public string SelectedHumidityItem
        {
            get { return _selectedHumidityItem; }
            set
            {
                SetProperty(ref _selectedHumidityItem, value, "SelectedHumidityItem");

            }
        }
        public string SelectedTemperatureItem
        {
            get { return _selectedTemperatureItem; }
            set
            {
                SetProperty(ref _selectedTemperatureItem, value, "SelectedTemperatureItem");
            }
        }
        public string SelectedCorrectionFactorItem
        {
            get { return _selectedCorrectionFactorItem; }
            set
            {
                SetProperty(ref _selectedCorrectionFactorItem, value, "SelectedCorrectionFactorItem");
            }
        }


        public AtmosEnvironmentViewModel(List<CDevice> _devices)
        {

            LabelEnable = ENALabel;
            LabelHumidity = HUMLabel;
            LabelTemp = TEMLabel;
            LabelCorrection = CORLabel;
            IsChecked = false;

            // The device list is filtered into a new list once here, so later additions to or
            // removals from the caller's list do not reach updateBoxes.
            devices = _devices.Where(d => !d.isSub()).ToList();
            correctionFactorValues = new List<string>();
            // Produces the eleven strings "0", "10", ..., "100".
            for (int i = 0; i <= 100; i += 10)
            {
                correctionFactorValues.Add(i.ToString());
            }
            isVisible = false;
        }


        public void updateBoxes()
        {
            // Rebuilds from scratch on each call; distanceValues must be assigned beforehand,
            // since each element's Options is that same list.
            Elements.Clear();
            foreach (var d in devices)
            {
                var element = new ElementViewModel(d.cabinetName);
                element.Options = distanceValues;

                // selectedDistance -1 means no stored choice and picks the first option (null if
                // the list is empty); any other value is used as an index into distanceValues and
                // must lie within it, e.g. 2 selects the third distance.
                element.SelectedItem = d.selectedDistance == -1 ? element.Options.FirstOrDefault() : element.Options[d.selectedDistance];

                element.PropertyChanged += optionChanged;
                Elements.Add(element);
            }
        }

        void optionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the local sender parameter is passed by reference, so the element itself is
            // left as it is; what reaches SetProperty is the null value and the name
            // optionChanged.
            SetProperty(ref sender, null, "optionChanged");
        }
    }
}
