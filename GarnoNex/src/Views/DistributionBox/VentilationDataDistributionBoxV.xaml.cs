/*
 * Ventilation data view where pressing Enter in the handled input moves focus to the next control,
 * like Tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.DistributionBox
{
    /// <summary>
    /// Interaction logic for VentilationDataDistributionBoxV.xaml
    /// </summary>
    public partial class VentilationDataDistributionBoxV : UserControl
    {
        public VentilationDataDistributionBoxV()
        {
            InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement elementSender = e.OriginalSource as UIElement;

                if (elementSender != null)
                {
                    elementSender.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Marking Return handled stops the control that had focus from also acting on the
                // key, even when no element could take the focus move.
                e.Handled = true;
            }
        }
    }
}
