/*
 * Code-behind that forwards combo-box selection changes to the FilterItemViewModel in DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriTec
{
    /// <summary>
    /// FilterItem Control view
    /// </summary>
    public partial class FilterItemView : UserControl
    {
        public FilterItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a FilterItemViewModel, or this cast throws.
        /// </summary>
        private void cmbList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((FilterItemViewModel)DataContext).ComboBox_SelectionChanged(sender, e);
        }
    }
}
