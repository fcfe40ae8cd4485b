/*
 * Loads its XAML and binds it to the MainVM passed in, instead of relying on a DataContext
 * inherited from its parent.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.SewerDevice
{
    /// <summary>
    /// Interaction logic for OtherSewerDeviceProductV.xaml
    /// </summary>
    public partial class OtherSewerDeviceProductV : UserControl
    {
        public OtherSewerDeviceProductV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
