using System.Windows.Controls;

namespace GarnoNex.Views.SewerDevice
{
    /// <summary>
    /// Interaction logic for SewerDeviceDetailsV.xaml
    /// </summary>
    public partial class SewerDeviceDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public SewerDeviceDetailsV()
        {
            InitializeComponent();
        }
    }
}
