/*
 * Code-behind for an air terminal device details view; Enter moves through the fields, and
 * clicking or focusing a text box selects its whole value.
 */
namespace GarnoNex.Views.AirTerminalDevices
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class ATDDetailsV : UserControl
    {
        public ATDDetailsV()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Enter is handled here so focus moves to the next field and no other control acts on the
        /// key.
        /// </summary>
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting all text on focus means typing replaces the old value at once.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handling a click on an unfocused box keeps the mouse from setting a caret that would
        /// cancel the selection.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox tb)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }
    }
}
