/*
 * View model for one element row in the angle list: a name, a position, and an option list with
 * its selected entry, each stored through SetProperty with a literal property-name string. It
 * matches CabinetViewModel without the angle properties.
 */
using System.Collections.Generic;

namespace MiriTec
{
    /// <summary>
    /// Defines element angle control list view
    /// </summary>
    public class ElementViewModel : ViewModelBase
    {
        private string _cabinetName;

        public string cabinetName
        {
            get { return _cabinetName; }
            set { SetProperty(ref _cabinetName, value, "cabinetName"); }
        }

        private List<string> _options;
        public List<string> Options
        {
            get { return _options; }
            set { SetProperty(ref _options, value, "Options"); }
        }

        private string _itemSelected;
        public string SelectedItem
        {
            get { return _itemSelected; }
            set { SetProperty(ref _itemSelected, value, "SelectedItem"); }
        }

        private int _myPosition;

        public int MyPosition
        {
            get { return _myPosition; }
            set { SetProperty(ref _myPosition, value, "MyPosition"); }
        }

        /// <summary>
        /// Leaves Options and SelectedItem null; position starts at 0.
        /// </summary>
        public ElementViewModel(string _cabinetName)
        {
            this.cabinetName = _cabinetName;
            this.MyPosition = 0;
        }
        public ElementViewModel(string _cabinetName, int _myPosition)
        {
            this.cabinetName = _cabinetName;
            this.MyPosition = _myPosition;
        }
    }
}
