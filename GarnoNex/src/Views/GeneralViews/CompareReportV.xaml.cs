/*
 * Window that shows a CompareModel through data binding, localizes its copy button, can be moved
 * by dragging, and passes mouse-wheel scrolling from an inner element up to its ancestors.
 */
using GarnoNex.Utils.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for CompareReportV.xaml
    /// </summary>
    public partial class CompareReportV : Window
    {
        public CompareReportV(CompareModel compareModel)
        {
            InitializeComponent();
            DataContext = compareModel;

            CopyToClipBoardButton.Content = App.LocalStr("Message_CopyToClipBoard");
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the original event handled keeps the inner element from using the wheel. The
            // copy, raised from the sender as a MouseWheelEvent, bubbles up so an outer scroll
            // area receives the scroll.
            e.Handled = true;

            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent
            };
            // Add the intercepted event to tell the layer underneath to move
            ((UIElement)sender).RaiseEvent(eventArg);
        }
    }
}
