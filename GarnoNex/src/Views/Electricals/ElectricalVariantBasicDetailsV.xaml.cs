using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.Electricals
{
    /// <summary>
    /// Interaction logic for ElectricalVariantBasicDetailsV.xaml
    /// </summary>
    public partial class ElectricalVariantBasicDetailsV : UserControl
    {
        #region Constructors

        #region ElectricalVariantBasicDetailsV

        /// <summary>
        /// Constructor.
        /// </summary>
        public ElectricalVariantBasicDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            // VariantListHeader_KeyUp casts DataContext back to MainVM, so it has to stay a
            // MainVM.
            DataContext = mainVM;
        }

        #endregion ElectricalVariantBasicDetailsV

        #endregion Constructors

        #region Events

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pushes the text into ListHeader on each key release. Nothing is written while no product
        /// or variant is selected, or while its ListHeader is null.
        /// </summary>
        private void VariantListHeader_KeyUp(object sender, KeyEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            //This check is needed to avoid clicking on the little text field a couple more times when no Electrical Product is selected
            if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null && mainVM.CurrentProductVM.CurrentVariantVM.ListHeader != null)
            {
                // The handler is wired only to the VariantListHeader text box, so sender is always
                // a TextBox here.
                TextBox txt = (TextBox)sender;
                mainVM.CurrentProductVM.CurrentVariantVM.ListHeader = txt.Text;
            }
        }

        #endregion Events
    }
}
