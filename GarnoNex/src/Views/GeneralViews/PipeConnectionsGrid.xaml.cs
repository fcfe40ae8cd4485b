using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for PipeConnectionsGrid.xaml
    /// </summary>
    public partial class PipeConnectionsGrid : UserControl
    {
        /// <summary>
        /// Layout and bindings are defined in the XAML; this only loads them.
        /// </summary>
        public PipeConnectionsGrid()
        {
            InitializeComponent();
        }
    }
}
