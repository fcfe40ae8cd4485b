/*
 * Builds the three-port valve product view from XAML and binds it to the caller's MainVM.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.ThreePortValve
{
    /// <summary>
    /// Interaction logic for ThreePortValveProductDetailsV.xaml
    /// </summary>
    public partial class ThreePortValveProductDetailsV : UserControl
    {
        public ThreePortValveProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            // This local DataContext replaces the inherited one.
            DataContext = mainVM;
        }
    }
}
