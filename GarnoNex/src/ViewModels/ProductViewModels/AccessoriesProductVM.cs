using GarnoNex.Utils;
using GarnoNex.ViewModels;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.Dialog;
using MCDatabaseController.Models;
using System.Linq;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class AccessoriesProductVM : ProductVM
    {
        private bool isSizingMode2;
        /// <summary>Indicates whether isSizingMode2 in Magi data is switched on
        /// Setting this to true converts product data into MODE TWO
        /// but this cannot be reverted as value is stored in DB
        /// </summary>
        public bool IsSizingMode2
        {
            get => isSizingMode2;
            set
            {
                // The backing field changes only when the checks pass; a refused change leaves the
                // old value, so a bound control needs the notification raised elsewhere to revert.
                if (EnsureCanChangeSizingModeTo(value))
                {
                    UpdateIsSizingMode2(value);
                }
            }
        }

        public AccessoriesProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            InitSizingMode();
        }

        /// <summary>
        /// Reads the initial Sizing Mode from attributes and applies it to VM
        /// </summary>
        private void InitSizingMode()
        {
            ProductAttribute modeAttr = null;
            if (Product.TryGetAttribute(MCCommonUtils.GetName((short)eaid.SM_Mode), out modeAttr))
            {
                // Only the MODE2Q value counts as mode two; any other stored value maps to false.
                isSizingMode2 = modeAttr.GetValue<short>() == (short)MCCommonUtils.CalcMode.MODE2Q;
                // Dependent bindings read the inverse property, so it is refreshed after the field
                // is set.
                NotifyPropertyChanged("IsNotSModeTwo");
            }
        }

        /// <summary>Displays dialogs to check whether Sizing Mode change is allowed</summary>
        /// <param name="mode2">Indicates whether Sizing Mode is switched on</param>
        /// <returns>bool value if it is possible to change Sizing Mode</returns>
        private bool EnsureCanChangeSizingModeTo(bool mode2)
        {
            // If put to false, user gets warned
            if (!mode2 && Product.Variants.Count > 1)
            {
                var dialog = new GenericConfirmationDialogV(CoreUtils.Loc("accessoriesproduct_cantchangetosizingmode0"), false);
                dialog.ShowDialog();
                return false;
            }
            else if (mode2)
            {
                // Turning mode two on needs explicit user confirmation because the conversion is
                // stored and cannot be undone.
                var dialog = new GenericConfirmationDialogV(CoreUtils.Loc("accessoriesproduct_cantchangetosizingmode2"), true);
                dialog.ShowDialog();
                if (!dialog.Result)
                {
                    return false;
                }
            }
            // Reached for a confirmed switch to mode two or for leaving mode two with at most one
            // variant.
            return true;
        }

        /// <summary>
        /// Converts the product when Sizing Mode is switched on and
        /// rebuilds linked VMs
        /// </summary>
        /// <param name="toMode2">true to set Sizing Mode switched on</param>
        private void UpdateIsSizingMode2(bool toMode2)
        {
            if (toMode2)
            {
                // Application exclusion is reset before the conversion runs.
                Product.HandleExcludeApplication("");
                // Conversion happens only for the switch to mode two; switching off just changes
                // the flag.
                Product.ConvertToSizingMode2(Product.ClassID, MainVM.QbController);
            }
            isSizingMode2 = toMode2;
            NotifyPropertyChanged(nameof(IsSizingMode2));
            NotifyPropertyChanged("IsNotSModeTwo");
            // Variant VMs are rebuilt after the flag is set so they reflect the new mode.
            RePopulateVariantVms();
        }

        /// <summary>
        /// Rebuilds the variant VMs to correspond to the
        /// selected sizing mode
        /// </summary>
        private void RePopulateVariantVms()
        {
            // Both collections are emptied before repopulation so stale VMs from the previous mode
            // do not remain.
            VariantLightVMs.Clear();
            VariantVMs.Clear();
            MainVM.PopulateVariantVms();
            NotifyPropertyChanged(nameof(VariantLightVMs));
            NotifyPropertyChanged(nameof(VariantVMs));
        }
    }
}
