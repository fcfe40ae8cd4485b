/*
 * Parameters view whose scroll viewer scrolls by the raw mouse wheel delta when the wheel turns
 * over it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.DistributionBox
{
    /// <summary>
    /// Interaction logic for DistributionBoxGeometryAndParametersV.xaml
    /// </summary>
    public partial class DistributionBoxGeometryAndParametersV : UserControl
    {
        public DistributionBoxGeometryAndParametersV()
        {
            InitializeComponent();
        }
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up: offset 300 with delta 120 gives 180.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }
    }
}
