/*
 * Shows the balancing valve product details view, whose bindings resolve against the MainVM handed
 * to its constructor.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.BalancingValves
{
    /// <summary>
    /// Interaction logic for BalancingValveProductDetailsV
    /// </summary>
    public partial class BalancingValveProductDetailsV : UserControl
    {
        public BalancingValveProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();

            // The caller supplies and owns this view model; the control never creates one itself.
            DataContext = mainVM;
        }
    }
}
