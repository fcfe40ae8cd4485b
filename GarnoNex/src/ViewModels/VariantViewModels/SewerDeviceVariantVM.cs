/*
 * Provides the variant view model for a sewer device product, whose variant is built from a
 * factory template rather than passed in. It exposes the deviceFlow attribute as text rounded to
 * two decimals, accepts either decimal separator and runs shared change tracking after each edit.
 * Validating any property checks for a negative device flow and updates the summary error state,
 * which styles the save button and sets the change checker's IsValid. InitializeWithOriginalValues
 * reverts values with change checking paused and resets the baseline.
 */
namespace GarnoNex.ViewModels.VariantViewModels {
    public class SewerDeviceVariantVM : VariantVM
{
        private GarnoNex.ViewModels.GeneralViewModels.CheckChanges checkChanges;
        public SewerDeviceVariantVM(GarnoNex.ViewModels.ProductViewModels.ProductVM productVM, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM)
            : base(null, mainVM)
        {
            this.checkChanges = mainVM.CheckChanges;
            this.SewerDeviceProduct = (MCDatabaseController.Models.Products.SewerDeviceProduct)productVM.Product;

            MCDatabaseController.QbaseHandlers.VariantFactory variantFactory = new MCDatabaseController.QbaseHandlers.VariantFactory();
            this.Variant = variantFactory.GetVariantTemplate(5719635,this.SewerDeviceProduct, null);

            this.SetAttributeVMs();
            // The product's dimensions are placed on the variant before SetDimensionVMs runs.
            this.Variant.Dimensions = this.SewerDeviceProduct.Dimensions;
            this.SetDimensionVMs();
        }

        public MCDatabaseController.Models.Products.SewerDeviceProduct SewerDeviceProduct { get; set; }
        public bool IsDeviceFlowErrors { get; set; }

        public string DeviceFlow
        {
            get
            {
                // An unset attribute gives an empty string; otherwise the value is rounded to two
                // decimals and any comma becomes a dot, so 3.14159 gives "3.14" even in a culture
                // that writes "3,14".
                if (this.Variant.Attributes["deviceFlow"].IsValueSet)
                {
                    float flowFloat = this.Variant.Attributes["deviceFlow"].GetValue<float>();
                    string flowString = System.Math.Round(flowFloat, 2).ToString().Replace(",", ".");
                    flowString = string.Format("{0:0.##}", flowString);
                    return flowString;
                }
                return string.Empty;
            }

            set
            {                
                // Commas become dots before invariant parsing, so "2,5" and "2.5" both store 2.5,
                // and with NumberStyles.Any "1,234" becomes 1.234, not 1234. The value is rounded
                // to two decimals and stored only when the deviceFlow key exists. Text that does
                // not parse, such as "", clears the attribute, and a null value throws at Replace.
                if (double.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out double number))
                {
                    number = System.Math.Round(number, 2);
                    float number2 = (float)number;
                    if (this.Variant.Attributes.ContainsKey("deviceFlow"))
                    {
                        this.Variant.Attributes["deviceFlow"].SetValueAccordingToType(number2);
                    }
                }
                else
                {
                    this.Variant.ClearAttributeSafe("deviceFlow");
                }

                // Change tracking is skipped while IsDisableChangeChecking is set, as during
                // InitializeWithOriginalValues.
                if (!this.MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    this.MainVM.CheckChanges.CheckAttributeChanges();
                }

                this.NotifyPropertyChanged("DeviceFlow");
            }
        }

        /// <summary>
        /// Checks only the second tab and changes no tab style. A negative weight then overrides
        /// the tab result, and the valid state is restored only when no tab error was found.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            this.IsTabErrors = false;
            this.IsErrorsOutsideTabs = IsWeightNegativeError;

            if (this.IsSecondTabSelected)
            {
                if (this.IsDeviceFlowErrors)
                {
                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    this.IsTabErrors = true;
                }
                else
                {
                    this.ValidationErrors = string.Empty;
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                    this.checkChanges.IsValid = true;
                }
            }

            if (this.IsErrorsOutsideTabs)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!this.IsTabErrors) //Resets the value if the flag isn't set by the other tabs
                {
                    this.ValidationErrors = string.Empty;
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                    this.checkChanges.IsValid = true;
                }
            }
        }

        public override void InitializeWithOriginalValues()
        {
            // Change checking is paused during the restore, so the DeviceFlow setter does not call
            // CheckAttributeChanges while it is in progress.
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;
            this.ClearValidationErrors();
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();

            this.MainVM.CurrentProductVM.CurrentVariantLightVM = this.MainVM.CurrentProductVM.VariantLightVMs[0];
        }

        /// <summary>
        /// Unlike the pipe component version, no flag is reset here: IsDeviceFlowErrors keeps its
        /// value and only the summary is recomputed.
        /// </summary>
        public void ClearValidationErrors()
        {            
            this.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// The propertyName is ignored, so validating any property runs the device flow check.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            return this.ValidateNegativeDeviceFlow();
        }

        /// <summary>
        /// This resets IsDeviceFlowErrors and refreshes the summary, so a corrected value clears it.
        /// Text that cannot be parsed, such as an empty value, counts as valid.
        /// </summary>
        private string ValidateNegativeDeviceFlow()
        {
            string error = string.Empty;
            this.IsDeviceFlowErrors = false;
            if (float.TryParse(this.DeviceFlow, out float flow))
            {
                if (flow < 0)
                {
                    error = App.LocalStr("Tooltip_Value_Negative");
                    this.IsDeviceFlowErrors = true;
                }
            }
            this.CheckSummaryValidationErrors();
            return error;

        }
    }
}
