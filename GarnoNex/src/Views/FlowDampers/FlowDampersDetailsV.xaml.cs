/*
 * Code-behind for a flow-damper details view: Enter moves focus to the next control, focused text
 * boxes can select their whole text, and a mouse press on an unfocused text box only focuses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.FlowDampers
{
    /// <summary>
    /// Interaction logic for FlowDampersDetailsV.xaml
    /// </summary>
    public partial class FlowDampersDetailsV : UserControl
    {
        #region Constructors

        #region FlowDampersDetailsV

        /// <summary>
        /// Constructor.
        /// </summary>
        public FlowDampersDetailsV()
        {
            InitializeComponent();
        }

        #endregion FlowDampersDetailsV

        #endregion Constructors

        #region Events

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Every Enter is marked handled, even if focus could not be moved.
                e.Handled = true;
            }
        }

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
            // The first press on a text box without keyboard focus is consumed and only focuses
            // it, so the click does not reposition the caret; once focused, presses pass through
            // normally.
            if (sender is TextBox textBox && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }

        #endregion Events
    }
}
