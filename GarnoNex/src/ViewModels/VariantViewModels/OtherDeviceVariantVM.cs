/*
 * Edits one variant of an "other device" product. The constructor builds the variant from a
 * template for the product, wraps it in attribute, dimension and power-supply view models, and
 * creates the pressure-tab pieces: dimension data and a DP curve list that starts with one row.
 * Edits go through the CheckChanges object taken from MainVM: setters and commands call
 * CheckAttributeChanges, and CheckSummaryValidationErrors turns error flags into the IsValid flag,
 * tab styles and the save-button style. InitializeWithOriginalValues and the clear command rebuild
 * the child view models and recompute the clear-button state.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using GarnoNex.Interfaces;
using System.Globalization;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class OtherDeviceVariantVM : VariantVM, IHnDeviceDimDataDevice
    {

        /// <summary>
        /// The base gets null as its first argument; the variant is built below from the product,
        /// so Variant must be assigned before the attribute and dimension view models are set.
        /// </summary>
        public OtherDeviceVariantVM(ProductVM productVM, MainVM mainVM) : base(null, mainVM)
        {
            this.checkChanges = mainVM.CheckChanges;
            this.mainVM = mainVM;
            this.IsUsingExponent = true;
            this.productVM = productVM;
            this.otherDeviceProduct = (OtherDeviceProduct)productVM.Product;

            var variantfactory = new VariantFactory();
            Variant = variantfactory.GetVariantTemplate(4479048, otherDeviceProduct, null);

            SetAttributeVMs();
            // The product's Dimensions are put on the variant after the attribute view models
            // exist and before SetDimensionVMs runs.
            Variant.Dimensions = otherDeviceProduct.Dimensions;
            SetDimensionVMs();
            PowerSupplyVM = new PowerSupplyVM(this);
            SetVariantViewModels();

            ClearHnDpCurveRows = new CRelayCommand(param => ClearHnDpCurveRowsCmdExecute());
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();

            // Sets the clear button's first state from the single row that SetVariantViewModels
            // just created.
            CheckIfDpCurveButtonsEnabled();
        }

        #region Fields
        private CheckChanges checkChanges;
        private ProductVM productVM;
        private MainVM mainVM;
        private OtherDeviceProduct otherDeviceProduct;
        #endregion

        #region Properties

        /// <summary>
        /// The header is the ProductCodeALL attribute. The setter writes the code to the variant's
        /// attribute and then to the product view model's attribute of the same name, so both hold
        /// the same code.
        /// </summary>
        public override string ListHeader
        {
            get { return AttributeVMs["ProductCodeALL"].GetValue<string>(); }
            set
            {
                AttributeVMs["ProductCodeALL"].SetValue(value);
                NotifyPropertyChanged("ListHeader");
                productVM.AttributeVMs["ProductCodeALL"].SetValue(value);
            }
        }

        public bool IsClearHnDpCurveRowEnabled
        {
            get { return PropertyValue(() => IsClearHnDpCurveRowEnabled); }
            set { SetPropertyValue(() => IsClearHnDpCurveRowEnabled, value); }
        }

        public ObservableCollection<DpCurveVM> HnDpCurveVMs
        {
            get { return PropertyValue(() => HnDpCurveVMs); }
            set { SetPropertyValue(() => HnDpCurveVMs, value); }
        }

        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get { return PropertyValue(() => HnDeviceDimDataVM); }
            set { SetPropertyValue(() => HnDeviceDimDataVM, value); }
        }

        public PowerSupplyVM PowerSupplyVM { get; set; }

        public bool IsHnDeviceDimDataValidationErrors { get; set; }

        public bool IsDpCurvesValidationErrors { get; set; }

        /// <summary>
        /// The getter shows the stored float with up to eight decimals and turns any comma into a
        /// dot; with no stored value it shows "2". The setter accepts a comma or a dot: "1,8"
        /// stores 1.8, while "2.0" or unparsable text such as "abc" clears the attribute, so 2 is
        /// never stored. Change checking then runs unless it is disabled.
        /// </summary>
        public string QpdHnDpExponent
        {
            get
            {
                object value = Variant.Attributes["qpdHnDpExponent"].GetValue<object>();
                if (value != null)
                {
                    // The attribute must hold a boxed float, because unboxing to float throws for
                    // any other boxed type.
                    float exponent = (float)value;
                    return string.Format("{0:0.########}", exponent).Replace(",", ".");
                }
                else
                {
                    return "2";
                }
            }
            set
            {
                float valueNumber;
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out valueNumber))
                {
                    if (valueNumber != (float)2)
                    {
                        Variant.Attributes["qpdHnDpExponent"].SetValue(valueNumber);
                    }
                    else
                    {
                        Variant.ClearAttributeSafe("qpdHnDpExponent");
                    }
                }
                else
                {
                    Variant.ClearAttributeSafe("qpdHnDpExponent");
                }

                if (MainVM.CheckChanges.IsDisableChangeChecking == false)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyPropertyChanged("QpdHnDpExponent");
            }
        }

        public CRelayCommand ClearHnDpCurveRows { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Change checking is off while original values are restored, so the restore is not counted
        /// as user edits. The method then rebuilds the child view models, redraws the diagram,
        /// stores the current values as the new originals and selects the first light variant,
        /// which needs VariantLightVMs to have at least one entry.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ClearOverallChanges();
            checkChanges.ReturnToOriginalValues();
            checkChanges.IsDisableChangeChecking = false;

            SetVariantViewModels();

            MainVM.DiagramControl.DrawDiagram(this);

            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();

            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];

            CheckIfDpCurveButtonsEnabled();
        }

        /// <summary>
        /// The blocks run in order and each overwrites ValidationErrors, IsValid and the
        /// save-button style. IsTabErrors records any tab error, so the last block resets to the OK
        /// state only when no tab reported an error. Pressure-tab flags are checked only when the
        /// second tab is selected. Power-tab errors are checked whenever they exist, even when the
        /// third tab is not selected.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            // A negative weight is the only error counted outside the tabs.
            IsErrorsOutsideTabs = IsWeightNegativeError;

            if (IsSecondTabSelected)
            {
                if (IsHnDeviceDimDataValidationErrors || IsDpCurvesValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkChanges.IsValid = false;

                    PressureTabDynamicStyle = (Style)App.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkChanges.IsValid = true;

                    PressureTabDynamicStyle = (Style)App.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("PMButton");
                }
            }

            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkChanges.IsValid = false;

                    PowerTabDynamicStyle = (Style)App.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkChanges.IsValid = true;

                    PowerTabDynamicStyle = (Style)App.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("PMButton");
                }
            }

            // Errors outside the tabs take precedence over the OK style that a tab block may have
            // set above.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;

                MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (IsTabErrors == false)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)App.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }
        }

        /// <summary>
        /// Only the first row decides the state. A null Dp or Qv also counts as filled, because
        /// null differs from string.Empty. With no list or an empty list the flag keeps its
        /// previous value.
        /// </summary>
        public void CheckIfDpCurveButtonsEnabled()
        {
            if (HnDpCurveVMs != null)
            {
                if (HnDpCurveVMs.Count > 0)
                {
                    if (HnDpCurveVMs[0].Dp != string.Empty || HnDpCurveVMs[0].Qv != string.Empty)
                    {
                        IsClearHnDpCurveRowEnabled = true;
                    }
                    else
                    {
                        IsClearHnDpCurveRowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each call replaces the dimension-data view model and the curve list with new instances,
        /// and the list starts with one new row.
        /// </summary>
        private void SetVariantViewModels()
        {
            HnDeviceDimDataVM = new HnDeviceDimDataVM(mainVM, Variant, mainVM.CheckChanges);

            HnDpCurveVMs = new ObservableCollection<DpCurveVM>();
            DpCurveVM dpCurveVM = new DpCurveVM(this, mainVM.CheckChanges);
            HnDpCurveVMs.Add(dpCurveVM);
        }

        /// <summary>
        /// Clears the DpCurve attribute on the product rather than on the variant. It then replaces
        /// all rows with one new row, rechecks changes and recomputes the clear button from that
        /// row.
        /// </summary>
        private void ClearHnDpCurveRowsCmdExecute()
        {
            otherDeviceProduct.Attributes["DpCurve"].SetValue<object>(null);
            HnDpCurveVMs.Clear();
            DpCurveVM dpCurveVM = new DpCurveVM(this, checkChanges);
            HnDpCurveVMs.Add(dpCurveVM);
            checkChanges.CheckAttributeChanges();
            CheckIfDpCurveButtonsEnabled();
        }
        #endregion

    }
}
