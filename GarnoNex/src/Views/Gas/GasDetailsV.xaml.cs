/*
 * Code-behind whose only behavior makes Return in a text box move focus to the next element, the
 * way Tab does.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.Gas
{
    public partial class GasDetailsV : UserControl
    {
        public GasDetailsV()
        {
            this.InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                (e.Source as TextBox)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                // Marking the key handled stops the text box from also receiving Return.
                e.Handled = true;
            }
        }
    }
}
