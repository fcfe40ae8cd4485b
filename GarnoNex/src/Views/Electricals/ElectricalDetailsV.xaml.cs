/*
 * Code-behind for a details view whose handlers move focus onward on Enter, select a text box's
 * contents, and discard edits on the current variant when it is an electrical one; its DataContext
 * is expected to be a MainVM.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.Electricals
{
    /// <summary>
    /// Interaction logic for ElectricalDetailsV.xaml
    /// </summary>
    public partial class ElectricalDetailsV : UserControl
    {
        #region Constructors

        #region ElectricalDetailsV

        /// <summary>
        /// Constructor
        /// </summary>
        public ElectricalDetailsV()
        {
            InitializeComponent();
        }

        #endregion ElectricalDetailsV

        #endregion Constructors

        #region Events

        private void TechnicalData_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled is set for every Enter, even when the source is not a UIElement, so the key
            // never travels further.
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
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

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if the DataContext is not a MainVM; variants of any other kind are
            // left untouched.
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM.CurrentVariantVM is ElectricalVariantVM electricalVariantVM)
            {
                electricalVariantVM.ClearChanges();
            }
        }

        #endregion Events
    }
}
