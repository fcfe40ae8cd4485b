/*
 * Code-behind for the Qmodel parameter mapping view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace GarnoNex.Views.DistributionBox
{
    /// <summary>
    /// Interaction logic for DBQmodelParamsMappingV.xaml
    /// </summary>
    public partial class DBQmodelParamsMappingV : UserControl
    {
        public DBQmodelParamsMappingV()
        {
            InitializeComponent();
        }
    }
}
