/*
 * View model for one cabinet row: its name, position, a list of options with the chosen one, and a
 * list of angles with the chosen angle. Each setter passes its backing field and a literal
 * property-name string to the inherited SetProperty, so renaming a property means updating that
 * string too.
 */
using System.Collections.Generic;

namespace MiriTec
{
    /// <summary>
    /// Defines corner clip view,UI control for Cbinets angle and position
    /// </summary>
    public class CabinetViewModel : ViewModelBase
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
        private List<string> _angles;
        public List<string> Angles
        {
            get { return _angles; }
            set { SetProperty(ref _angles, value, "Angles"); }
        }

        private string _selectedAngle;
        public string SelectedAngle
        {
            get { return _selectedAngle; }
            set { SetProperty(ref _selectedAngle, value, "SelectedAngle"); }
        }
        /// <summary>
        /// Options, SelectedItem, Angles and SelectedAngle stay null until set from outside;
        /// position defaults to 0.
        /// </summary>
        public CabinetViewModel(string _cabinetName)
        {
            this.cabinetName = _cabinetName;
            this.MyPosition = 0;
        }
        public CabinetViewModel(string _cabinetName, int _myPosition)
        {
            this.cabinetName = _cabinetName;
            this.MyPosition = _myPosition;
        }
    }
}
