/*
 * Code-behind for an access panel view with two scroll viewers, each scrolled by hand from mouse
 * wheel previews.
 */
namespace GarnoNex.Views.AccessPanel
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using GarnoNex.ViewModels.VariantViewModels;
    using GarnoNex.ViewModels.GeneralViewModels;

    public partial class AccessPanelGeometryAndParametersV : UserControl
    {
        public AccessPanelGeometryAndParametersV()
        {
            this.InitializeComponent();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Subtracting the wheel delta scrolls up on a forward turn, for example an offset of
            // 300 with a delta of 120 becomes 180.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }

        private void ScrollViewerSa_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewerSa.ScrollToVerticalOffset(ScrollViewerSa.VerticalOffset - e.Delta);
        }

        private void DimensionsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
