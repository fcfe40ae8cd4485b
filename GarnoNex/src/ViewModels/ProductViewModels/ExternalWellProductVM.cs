/*
 * Adds a switch between two sizing modes to an external well product view model. The starting mode
 * comes from the product's SelectProduct attribute and is written straight to the backing field,
 * so loading it shows no dialog. Setting IsSizingMode2 first passes a dialog-based check. Only
 * then is the product converted, the flag raised and all variant view models rebuilt through
 * MainVM.
 */
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.Dialog;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class ExternalWellProductVM : ProductVM
    {
        /// <summary>
        /// Holds the current mode. InitSizingMode writes it directly, skipping the confirmation
        /// dialogs and the product conversion that the property setter runs.
        /// </summary>
        private bool isSizingMode2 = false;
        public bool IsSizingMode2
        {
            get => this.isSizingMode2;
            set
            {
                // When the check refuses, the field keeps its old value and no change notification
                // is raised.
                if (this.EnsureCanChangeSizingModeTo(value))
                {
                    this.UpdateIsSizingMode2(value);
                }
            }
        }

        public ExternalWellProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            this.InitSizingMode();
        }

        private void InitSizingMode()
        {
            ProductAttribute modeAttr = null;
            if (this.Product.TryGetAttribute(GarnoNex.Utils.MCCommonUtils.GetName<ExternalWellAttributes>(ExternalWellAttributes.SelectProduct), out modeAttr))
            {
                // A stored value of 2 selects mode 2, and any other value, such as 1, leaves mode
                // 1. When the attribute is missing the field stays false.
                this.isSizingMode2 = modeAttr.GetValue<short>() == 2;
                NotifyPropertyChanged("IsNotSModeTwo");
            }
        }

        /// <summary>
        /// Leaving mode 2 while more than one variant exists is refused with an information dialog
        /// and no choice. Entering mode 2 asks for confirmation, even if mode 2 is already on.
        /// Leaving mode 2 with one variant or none passes without a dialog.
        /// </summary>
        private bool EnsureCanChangeSizingModeTo(bool mode2)
        {
            
            // can only go back to mode1 if there is only one variant
            if (!mode2 && this.Product.Variants.Count > 1)
            {
                GenericConfirmationDialogV dialog = new GenericConfirmationDialogV(CoreUtils.Loc("externalwellproduct_cantchangetosizingmode0"), false);
                dialog.ShowDialog();
                return false;
            }
            if (mode2)
            {
                GenericConfirmationDialogV dialog = new GenericConfirmationDialogV(CoreUtils.Loc("externalwellproduct_confirmchangetosizingmode2"), true);
                dialog.ShowDialog();
                if (!dialog.Result)
                    return false;
            }
            return true;
        }
        
        private void UpdateIsSizingMode2(bool toMode2)
        {
            if (toMode2)
            {
                // Product data is converted only on the way into mode 2. Switching back to mode 1
                // changes just the flag.
                this.Product.HandleExcludeApplication("");
                this.Product.ConvertToSizingMode2(this.Product.ClassID, this.MainVM.QbController);
            }
            this.isSizingMode2 = toMode2;
            NotifyPropertyChanged("IsSizingMode2");
            NotifyPropertyChanged("IsNotSModeTwo");
            this.RePopulateVariantVms();
        }

        private void RePopulateVariantVms()
        {
            // Both collections are emptied before MainVM refills them from the product's current
            // variants.
            this.VariantLightVMs.Clear();
            this.VariantVMs.Clear();
            this.MainVM.PopulateVariantVms();
            NotifyPropertyChanged("VariantLightVMs");
            NotifyPropertyChanged("VariantVMs");
        }
    }
}
