/*
 * Code-behind for a product-details user control that binds to the main view model its caller
 * passes in.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for SeriesAndFittingsProductDetailsV.xaml
    /// </summary>
    public partial class SeriesAndFittingsProductDetailsV : UserControl
    {
        public SeriesAndFittingsProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML bindings resolve against mainVM.
            this.DataContext = mainVM;
        }
    }
}
