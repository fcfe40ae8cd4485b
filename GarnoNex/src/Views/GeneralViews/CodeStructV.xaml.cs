/*
 * View code-behind whose text boxes select all their text when the routed SelectAll handler fires,
 * and take keyboard focus on a first mouse press without passing that press on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    public partial class CodeStructV
    {
        public CodeStructV()
        {
            InitializeComponent();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Find the TextBox
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Make sure the TextBox gets focus on the first click 
            if (sender is TextBox textBox)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // Handling the press keeps the TextBox from also placing the caret on this
                    // click.
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }
    }
}
