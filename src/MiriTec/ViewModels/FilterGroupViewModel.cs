using System.Collections.ObjectModel;

namespace MiriTec
{
    /// <summary>
    /// Pairs a group name with a collection of filter items; the collection passed in is stored as
    /// given, not copied.
    /// </summary>
    public class FilterGroupViewModel : ViewModelBase
    {
        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set { SetProperty(ref _groupName, value, "GroupName"); }
        }

        private ObservableCollection<FilterItemViewModel>_items;
        public ObservableCollection<FilterItemViewModel>Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, "Items"); }
        }
        public FilterGroupViewModel(string groupName, ObservableCollection<FilterItemViewModel> items)
        {
            this.GroupName = groupName;
            this.Items = items;
        }
    }
}
