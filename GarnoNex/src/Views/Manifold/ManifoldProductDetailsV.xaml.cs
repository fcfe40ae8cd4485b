/*
 * Hosts the manifold product details view with the shared MainVM as its binding context.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.Manifold
{
    public partial class ManifoldProductDetailsV : UserControl
    {
        public ManifoldProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
