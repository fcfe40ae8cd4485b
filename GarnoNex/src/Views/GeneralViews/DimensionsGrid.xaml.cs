using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for DimensionsGrid.xaml
    /// </summary>
    public partial class DimensionsGrid : UserControl
    {
        /// <summary>
        /// Layout and bindings are defined in the XAML; this only loads them.
        /// </summary>
        public DimensionsGrid()
        {
            InitializeComponent();
        }
    }
}
