/*
 * A report window that shows a ReportVM and closes with DialogResult true from OK. It passes
 * mouse-wheel input up to its parent elements.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ReportV.xaml
    /// </summary>
    public partial class ReportV
    {
        public ReportV(ReportVM reportVm)
        {
            InitializeComponent();
            // DataContext is set after InitializeComponent, so bindings resolve once it is
            // assigned.
            DataContext = reportVm;
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the preview event also stops the inner control's own wheel handling. A
            // fresh MouseWheel event raised on the sender then bubbles only to its ancestors, so
            // an enclosing scroller can scroll.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent
            };
            ((FrameworkElement)sender).RaiseEvent(eventArg);
        }
    }
}
