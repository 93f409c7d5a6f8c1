using System.Windows;
using System.Windows.Controls;
using MiriTec;

namespace MiriTec
{
    /// <summary>
    /// Lógica de interacción para AtmosEnvironmetView.xaml
    /// </summary>
    public partial class AtmosEnvironmetView : UserControl
    {
        /// <summary>
        /// Only loads the markup through InitializeComponent and holds no logic.
        /// </summary>
        public AtmosEnvironmetView()
        {
            InitializeComponent();
        }
    }
}
