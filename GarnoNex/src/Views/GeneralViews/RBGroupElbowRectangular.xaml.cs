/*
 * Control that loads its XAML layout and makes its text boxes easier to edit. A first click only
 * focuses a text box, and a routed handler selects all of a text box's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupElbowRectangular.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupElbowRectangular : UserControl
    {
        public RBGroupElbowRectangular()
        {
            InitializeComponent();
        }
        
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = DataContext as MainVM;
            if (mainVM != null &&
                mainVM.CurrentProductVM != null &&
                mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
            }
        }
        /// <summary>
        /// Acts on the text box that raised the routed event, so a single handler on a parent can
        /// serve every text box inside it.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }
        /// <summary>
        /// A press on an unfocused text box is marked handled, so it cannot place the caret. The
        /// box is focused instead, and later clicks behave normally.
        /// </summary>
        private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                    return;
                }
            }
        }
    }
}
