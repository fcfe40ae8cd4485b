/*
 * Loads its XAML and binds it to the MainVM passed to the constructor rather than to an inherited
 * DataContext.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.Shunt
{
    /// <summary>
    /// Interaction logic for ShuntProductDetailsV.xaml
    /// </summary>
    public partial class ShuntProductDetailsV : UserControl
    {
        public ShuntProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
