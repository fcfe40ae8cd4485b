using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.WaterDevice
{
    /// <summary>
    /// Interaction logic for WaterDeviceProductDetailsV.xaml
    /// </summary>
    public partial class WaterDeviceProductDetailsV : UserControl
    {
        /// <summary>
        /// Bindings in this view resolve against the given MainVM; the device type, constant flow
        /// and hydrant distance are those of its current product.
        /// </summary>
        public WaterDeviceProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
