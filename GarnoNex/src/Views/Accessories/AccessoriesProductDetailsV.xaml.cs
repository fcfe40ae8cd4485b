/*
 * Loads the XAML, then binds the view to the given MainVM by making it the DataContext.
 */
namespace GarnoNex.Views.Accessories
{
    using GarnoNex.ViewModels.GeneralViewModels;
    using System.Windows.Controls;

    public partial class AccessoriesProductDetailsV : UserControl
    {
        public AccessoriesProductDetailsV(MainVM mainVM)
        {
            this.InitializeComponent();
            this.DataContext = mainVM;
        }
    }
}
