/*
 * Code-behind for the radiator detail view. It holds only text box helpers that select a box's
 * content and that turn the first click on an unfocused box into a focus change.
 */
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.Radiators
{
    public partial class WRadiatorsDetailsV : UserControl
    {
        #region Constructor
        public WRadiatorsDetailsV()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Swallowing the first click keeps it from placing the caret once focus moves into
                // the box.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }


        #endregion

    }
}
