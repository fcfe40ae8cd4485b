using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for DescriptionV.xaml
    /// </summary>
    public partial class DescriptionV
    {
        public DescriptionV()
        {
            InitializeComponent();
        }
		
        // Selects all text inside a TextBox when focused via keyboard (Tab)
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the element that actually received focus, which can be a TextBox
            // inside the sender. Marking the event handled stops other handlers from changing the
            // selection.
            var tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }
		
        // Gives a text box focus when mouse is left button clicked on a TextBox
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                // Only the first click into an unfocused box is swallowed, so the mouse-down does
                // not replace the select-all with a caret. Later clicks place the caret normally.
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();                 
                }
            }
        }

        // Allows user to modify description from text box
        private void Description_KeyUp(object sender, KeyEventArgs e)
        {
            // A direct cast throws if DataContext is some other type. A null DataContext passes
            // the cast and is caught by the check below.
            var mainVM = (MainVM)DataContext;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null)
                {
                    // The text is written back only while a localized description already exists,
                    // so a null value stays null.
                    if (mainVM.DescriptionStringLocalized != null)
                    {
                        var tb = (TextBox)sender;
                        mainVM.DescriptionStringLocalized = tb.Text;
                    }
                }
            }
        }

    }
}
