using System.Windows;
using System.Windows.Controls;

namespace MiriTec
{
    /// <summary>
    /// Element Angle control list
    /// </summary>
    public partial class ElementView : UserControl
    {
        public ElementView()
        {
            // Loads the XAML-defined content; must run before named elements are used.
            InitializeComponent();
        }
    }
}
