using System.Windows.Controls;

namespace MiriTec
{
    /// <summary>
    /// "Global Parameters" panel view
    /// </summary>
    public partial class FilterListView : UserControl
    {
        public FilterListView()
        {
            InitializeComponent();
        }
    }
}
