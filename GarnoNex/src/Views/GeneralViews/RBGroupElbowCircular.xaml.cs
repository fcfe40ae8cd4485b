/*
 * Code-behind for a user control with text boxes. A box's whole text is selected on the routed
 * event, and the first mouse press on an unfocused box only moves focus to it.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBox = System.Windows.Controls.TextBox;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupElbowCircular.xaml
    /// </summary>
    public partial class RBGroupElbowCircular : UserControl
    {
        public RBGroupElbowCircular()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = this.DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                }
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Uses OriginalSource, so the handler acts for any text box the event came from inside
            // this control, and marks the event handled only in that case.
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// While the box lacks keyboard focus, the press is marked handled, so the text box never
        /// handles it and cannot place the caret over the selection. Once focus is inside, clicks
        /// reach the box normally.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }
    }
}
