using System.Linq;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.Dialog;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// The sizing mode is held in the view model and written to the product only when switching to
    /// mode 2.
    /// </summary>
    public class FireSealProductVM : ProductVM
    {

        private bool isSizingMode2;

        public bool IsSizingMode2 {
            get => isSizingMode2;
            set { 
                // The field changes only if the check passes, so a refused switch leaves the bound
                // checkbox value as it was once the view rereads it.
                if (EnsureCanChangeSizingModeTo(value))
                {
                    UpdateIsSizingMode2(value);
                }
            }
        }

        public FireSealProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            InitSizingMode();
        }

        private void InitSizingMode()
        {
            ProductAttribute attribute = null;

            // Without the attribute the product stays in mode 1.
            if (this.Product.TryGetAttribute(nameof(ProductAttributeName.IsSizingMode2), out attribute))
            {
                // Stored as a short; any value other than 2 means mode 1.
                this.isSizingMode2 = attribute.GetValue<short>() == 2; // se non è mode2 è sicuramente mode1
                this.NotifyPropertyChanged("IsNotSModeTwo");
            }
        }

        /// <summary>
        /// Check if we are in case where is not possible to change the sizing mode
        /// Also handles the popup shown in de UI when he user try to set sizing mode 2 and show some alerts
        /// </summary>
        private bool EnsureCanChangeSizingModeTo(bool mode2)
        {
            // Going back to mode 1 is refused outright once more than one variant exists; the
            // popup only informs.
            if(mode2 == false && Product.Variants.Count > 1)
            {
                var popup = new GenericConfirmationDialogV("firesealproduct_cantchangetosizingmode0".Loc(), false);
                popup.ShowDialog();
                
                return false; // a sizingmode are not possible
            }

            // Switching to mode 2 needs the user to confirm, since it clears the application and
            // converts the product.
            if (mode2)
            {
                var popup = new GenericConfirmationDialogV("firesealproduct_cantchangetosizingmode2".Loc(), true);
                popup.ShowDialog();

                if (!popup.Result) 
                { 
                    return false; 
                }
            }

            return true;
        }

        private void UpdateIsSizingMode2(bool toMode2)
        {
            if (toMode2)
            {
                // sizing2 NOT uses application, we are forced to clear the value
                Product.HandleExcludeApplication(applicationString: ""); // empty application wipe it from the controller
                // The conversion follows the clearing of the application, so it runs on a product
                // without one.
                Product.ConvertToSizingMode2(Product.ClassID, MainVM.QbController);
            }

            isSizingMode2 = toMode2;
            this.NotifyPropertyChanged(nameof(IsSizingMode2));
            this.NotifyPropertyChanged("IsNotSModeTwo");

            // The variant lists are rebuilt from MainVM because the conversion can change the
            // variants.
            RePopulateVariantVms();
        }

        private void RePopulateVariantVms()
        {
            VariantLightVMs.Clear();
            VariantVMs.Clear();
            MainVM.PopulateVariantVms();

            this.NotifyPropertyChanged(nameof(VariantLightVMs));
            this.NotifyPropertyChanged(nameof(VariantVMs));
        }
    }
}
