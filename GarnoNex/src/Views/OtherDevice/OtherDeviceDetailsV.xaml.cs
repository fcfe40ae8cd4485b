/*
 * Code-behind that makes text boxes select all their text. A routed handler selects the source
 * box's content, and the first click into an unfocused box is swallowed and turned into a focus
 * change, so the click places no caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace GarnoNex.Views.OtherDevice
{
    public partial class OtherDeviceDetailsV : UserControl
    {

        public OtherDeviceDetailsV()
        {
            this.InitializeComponent();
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
                // Once the box holds focus, later clicks pass through and position the caret
                // normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    // Set the focus on the TextBox.
                    textBox.Focus();
                }
            }
        }
    }
}
