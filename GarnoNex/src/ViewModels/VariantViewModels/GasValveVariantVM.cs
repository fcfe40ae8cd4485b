/*
 * Presents a gas valve variant with a power tab, driven by a PowerSupplyVM created for this view
 * model. InitializeWithOriginalValues reverts to the stored values, redraws the diagram, clears
 * power-tab errors and recomputes validity before storing new originals. Validation combines
 * power-tab errors with weight errors outside the tabs, and the result sets CheckChanges.IsValid
 * and the save-button style.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.Variants;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class GasValveVariantVM : VariantVM
    {
        private MainVM mainVM;
        private CheckChanges checkChanges;

        public MCDatabaseController.Models.Variants.GasValveVariant GasValveVariant { get; set; }

        public GasValveVariantVM(GasValveVariant variant, MainVM mainVM) : base(variant, mainVM)
        {
            GasValveVariant = variant;
            this.mainVM = mainVM;
            checkChanges = mainVM.CheckChanges;
            // Created in the constructor, so PowerSupplyVM is available to
            // InitializeWithOriginalValues.
            PowerSupplyVM = new PowerSupplyVM(this);
        }

        /// <summary>
        /// Fixed visibility: the technical data tab is always hidden and the power tab always shown
        /// for gas valves.
        /// </summary>
        public bool IsTechnicalDataTabVisible => false;

        public override bool IsThirdPartyPipingProductConnectorDataVisible => mainVM.IsThirdPartyProduct;

        public bool IsPowerTabVisible => true;

        public PowerSupplyVM PowerSupplyVM { get; set; }

        public override void InitializeWithOriginalValues()
        {
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            // Change checking is switched on without being switched off first, so the revert and
            // clear run with whatever state it already had.
            checkChanges.IsDisableChangeChecking = false;

            // Must be before DrawDiagram call, and therefore also before checkChanges.StoreOriginalProductValues();
            SetVariantViewModels();

            MainVM.DiagramControl.DrawDiagram(this);
            // Resets the power error flag and re-evaluates validity, so the stored originals start
            // from a valid state unless a weight error exists.
            ClearValidationErrors();

            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            // Runs after the originals are stored so the power fields refresh with the reverted
            // values.
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
        }

        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            // Power errors are applied even while another tab is open; the ok state is only
            // refreshed when the power tab is shown.
            if (IsThirdTabSelected || IsPowerTabValidationErrors) // PowerTab
            {
                // Example: the power tab is not selected and there are no power errors, so this
                // block is skipped and the tab style keeps its last value.
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkChanges.IsValid = false;
                    PowerTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkChanges.IsValid = true;
                    PowerTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }

            // Weight errors override the power-tab result; otherwise the ok state is reapplied
            // only when no power error set IsTabErrors.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }
        }

        public void SetVariantViewModels()
        {
        }

        public void ClearValidationErrors()
        {
            IsPowerTabValidationErrors = false;
            CheckSummaryValidationErrors();
        }
    }
}
