/*
 * View model for one filter setting: a label, its selectable values, the chosen value and the
 * filter type. It also tracks whether the bound combo box's drop-down is open.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace MiriTec
{
    /// <summary>
    /// Defines FilterItem control view
    /// </summary>
    public class FilterItemViewModel : ViewModelBase
    {
        private string _item;

        public string Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value, "Item"); }
        }

        private List<string> _values;
        public List<string> Values
        {
            get { return _values; }
            set { SetProperty(ref _values, value, "Values"); }
        }
        public string _selectedItem;
        public string SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value, "SelectedItem"); }
        }
        private FilterType _filterType;
        public FilterType filterType
        {
            get { return _filterType; }
            set { SetProperty(ref _filterType, value, "filterType"); }
        }
        /// <summary>
        /// Set to false while the drop-down is open when a selection changes, true otherwise.
        /// </summary>
        private bool handle = true;
        public FilterItemViewModel(string item, List<string> list, FilterType filterType)
        {
            this.Item = item;
            this.Values = list;
            this.filterType = filterType;
            // Set on the field directly, bypassing SetProperty; an empty list throws here.
            this._selectedItem = this.Values[0];
        }
        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is expected to be a ComboBox.
            ComboBox custom = sender as ComboBox;
            this.handle = !custom.IsDropDownOpen;
        }
    }
}
