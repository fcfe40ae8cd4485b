/*
 * Keyboard and mouse helpers for the fan-coil details panel. Return moves focus to the next
 * control, a TextBox raising the SelectAll event gets all its text selected, and a mouse press on
 * an unfocused TextBox just focuses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.FanCoil
{
    public partial class FanCoilDetailsV : UserControl
    {
        public FanCoilDetailsV()
        {
            InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(
                        new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Return is marked handled even when the source isn't a UIElement, so the key
                // never reaches later handlers.
                e.Handled = true;
            }
        }

        private void SelectAll(object sender, System.Windows.RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null && !textBox.IsKeyboardFocusWithin)
            {
                // Swallowing the first press keeps the click from placing the caret as the box
                // takes focus; once the box is focused, clicks pass through normally.
                e.Handled = true;
                textBox.Focus();
            }
        }
    }
}
