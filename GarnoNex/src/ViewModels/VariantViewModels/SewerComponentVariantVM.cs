/*
 * Gives sewer component variants a view model whose only added behavior is reverting.
 * InitializeWithOriginalValues restores stored values through the shared change checker, clears
 * change flags and turns checking back on. It then selects the first variant in the current
 * product's list and stores a new baseline.
 */
namespace GarnoNex.ViewModels.VariantViewModels {
    public class SewerComponentVariantVM : VariantVM
{
        private GarnoNex.ViewModels.GeneralViewModels.CheckChanges checkChanges;
        public SewerComponentVariantVM(MCDatabaseController.Models.Variants.SewerComponentVariant sewerComponentVariant, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM)
            : base((MCDatabaseController.Models.Variant)sewerComponentVariant, mainVM)
        {
            checkChanges=mainVM.CheckChanges;
        }

        public override void InitializeWithOriginalValues()
        {
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;
            // VariantLightVMs must hold at least one item.
            this.MainVM.CurrentProductVM.CurrentVariantLightVM = this.MainVM.CurrentProductVM.VariantLightVMs[0];
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
        }

    }
}
