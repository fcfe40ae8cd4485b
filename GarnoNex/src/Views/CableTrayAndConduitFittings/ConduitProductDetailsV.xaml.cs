using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Views.CableTrayAndConduitFittings
{
    /// <summary>
    /// Interaction logic for ConduitProductDetailsV.xaml
    /// </summary>
    public partial class ConduitProductDetailsV : UserControl
    {
        /// <summary>
        /// Shows conduit product details bound to the given MainVM. The rfa text box is made
        /// visible only when isRfaVisible is passed and the user is an admin.
        /// </summary>
        public ConduitProductDetailsV(MainVM mainVM, bool isRfaVisible = false)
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
