using System.Windows.Controls;

namespace GarnoNex.Views.WaterDevice
{
    /// <summary>
    /// Interaction logic for WaterDeviceDetailsV.xaml
    /// </summary>
    public partial class WaterDeviceDetailsV : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the bindings resolve against the MainVM inherited from the main view.
        /// </summary>
        public WaterDeviceDetailsV()
        {
            InitializeComponent();
        }
    }
}
