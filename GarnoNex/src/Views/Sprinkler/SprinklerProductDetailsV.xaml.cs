/*
 * Sprinkler product view whose bindings resolve against the MainVM handed to its constructor.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.Sprinkler
{
    /// <summary>
    /// Interaction logic for SprinklerProductDetailsV.xaml
    /// </summary>
    public partial class SprinklerProductDetailsV : UserControl
    {
        public SprinklerProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            // Setting it here overrides any DataContext the parent would pass down.
            DataContext = mainVM;
        }
    }
}
