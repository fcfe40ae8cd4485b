/*
 * Code-behind for the distribution box details view; it only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.DistributionBox
{
    /// <summary>
    /// Interaction logic for DistributionBoxDetailsV.xaml
    /// </summary>
    public partial class DistributionBoxDetailsV : UserControl
    {
        public DistributionBoxDetailsV()
        {
            InitializeComponent();
        }
    }
}
