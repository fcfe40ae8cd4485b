/*
 * Shows cable tray product details bound to the given MainVM. The rfa text box becomes visible
 * only when the caller passes isRfaVisible and the user is an admin.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.CableTrayAndConduitFittings
{
    /// <summary>
    /// Interaction logic for CableTrayProductDetailsV.xaml
    /// </summary>
    public partial class CableTrayProductDetailsV : UserControl
    {
        public CableTrayProductDetailsV(MainVM mainVM, bool isRfaVisible = false)
        {
            InitializeComponent();
            DataContext = mainVM;
            
            if (isRfaVisible)
            {
                if (mainVM.IsAdminUser)
                {
                    rfaTextBox.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
