/*
 * Code-behind that adds keyboard and mouse conveniences to text inputs. A routed handler selects a
 * text box's whole content, and the first click into an unfocused box is swallowed and replaced by
 * focusing it. Return moves focus to the next element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.PipeComponents
{
    public partial class PipeComponentDetailsV : UserControl
    {
        public PipeComponentDetailsV()
        {
            InitializeComponent();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBoxSource)
            {
                textBoxSource.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    // Set the focus on the TextBox.
                    textBox.Focus();
                }
            }
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // OriginalSource is the element that raised the key press, so focus moves on from that
            // element even when the handler sits on a container.
            if (e.Key == Key.Return)
            {
                (e.OriginalSource as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
    }
}
