/*
 * Presents a radiator valve product to the UI and keeps its valve type, interpolation mode and
 * per-variant vendor parameters in step. Switching valve type first goes through
 * ConfirmValveTypeChange. On approval it sets the flag, rebuilds each variant's view models,
 * removes or adds vendor parameters on all variants, raises change notifications and saves through
 * MainVM. Changing the interpolation mode rewrites cartridge settings on every variant and saves
 * the product with its variants. A generic radio-button item base also lives here; it checks its
 * value against AllowedValues and runs a callback whenever its selection is set.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System;
using System.Linq;
using System.Windows.Controls.Primitives;
using MCDatabaseController.Utils;
using System.Data;
using MCDatabaseController.Models.Variants;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.GeneralViews;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class RadiatorValveProductVM : ProductVM
    {
        #region Private Fields
        /// <summary>
        /// Holds the same product passed to the base constructor, cast to the radiator type. The
        /// property getters read it without a null check, so they require a RadiatorValveProduct.
        /// </summary>
        private RadiatorValveProduct radiatorValveProduct;
        #endregion

        #region Public Constructors
        public RadiatorValveProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // The `as` cast yields null for any other product type; the vendor-parameter methods
            // check for that before touching variants.
            radiatorValveProduct = product as RadiatorValveProduct;
        }
        #endregion

        #region Public Properties
        public bool IsNormalRadiatorValve
        {
            get
            {
                return radiatorValveProduct.IsNormalRadiatorValve;
            }
            set
            {
                // Only a switch to this type does anything; assigning false, or true when already
                // set, is ignored, so the flag is cleared only by selecting another type.
                if (value && !radiatorValveProduct.IsNormalRadiatorValve)
                {
                    bool result = ConfirmValveTypeChange();
                    // A declined dialog, or disabled change checking, leaves the product
                    // untouched.
                    if (!result)
                        return;
                    radiatorValveProduct.IsNormalRadiatorValve = true;
                    // Variant view models are rebuilt after the flag is set because they depend on
                    // the current valve type.
                    CommonUtils.ForEach(VariantVMs, x => ((RadiatorValveVariantVM)x).SetVariantViewModels());
                    RemoveVendorParams();
                    NotifyPropertyChanged(nameof(IsNormalRadiatorValve));
                    // IsSubTypeSelectionEnabled depends on the pressure-independent flag, so the
                    // UI must re-read it after any type switch.
                    NotifyPropertyChanged(nameof(IsSubTypeSelectionEnabled));
                    MainVM.SaveChangesCmdExecute();
                }
            }
        }

        public bool IsPressureIndependentRadiatorValve
        {
            get
            {
                return radiatorValveProduct.IsPressureIndependentRadiatorValve;
            }
            set
            {
                if (value && !radiatorValveProduct.IsPressureIndependentRadiatorValve)
                {
                    bool result = ConfirmValveTypeChange();
                    if (!result)
                        return;
                    radiatorValveProduct.IsPressureIndependentRadiatorValve = true;
                    CommonUtils.ForEach(VariantVMs, x => ((RadiatorValveVariantVM)x).SetVariantViewModels());
                    NotifyPropertyChanged(nameof(IsPressureIndependentRadiatorValve));
                    NotifyPropertyChanged(nameof(IsSubTypeSelectionEnabled));
                    // Runs after the flag is set, so the cartridge settings are initialized for
                    // the product's current interpolation mode.
                    AddVendorParamsIfNeeded();
                    MainVM.SaveChangesCmdExecute();
                }
            }
        }

        public bool IsWithoutValve
        {
            get
            {
                return radiatorValveProduct.IsWithoutValve;
            }
            set
            {
                if (value && !radiatorValveProduct.IsWithoutValve)
                {
                    bool result = ConfirmValveTypeChange();
                    if (!result)
                        return;
                    radiatorValveProduct.IsWithoutValve = true;
                    CommonUtils.ForEach(VariantVMs, x => ((RadiatorValveVariantVM)x).SetVariantViewModels());
                    RemoveVendorParams();
                    NotifyPropertyChanged(nameof(IsWithoutValve));
                    NotifyPropertyChanged(nameof(IsSubTypeSelectionEnabled));
                    MainVM.SaveChangesCmdExecute();
                }
            }
        }

        public bool IsInterpolationAllowed
        {
            get
            {
                return radiatorValveProduct.IsInterpolationAllowed;
            }
            set
            {
                // Must run before the field is assigned below: UpdateInterpolationSelection
                // compares against the stored value and returns early if they already match.
                UpdateInterpolationSelection(value);
                CommonUtils.ForEach(VariantVMs, x => ((RadiatorValveVariantVM)x).SetVariantViewModels());
                radiatorValveProduct.IsInterpolationAllowed = value;
                NotifyPropertyChanged(nameof(IsInterpolationAllowed));
                // IsExactAdjustment is the inverse of this flag, so its binding is refreshed too.
                NotifyPropertyChanged(nameof(IsExactAdjustment));
            }
        }

        public bool IsIntegratedValve
        {
            get
            {
                return radiatorValveProduct.IsIntegratedValve;
            }
            set
            {
                radiatorValveProduct.IsIntegratedValve = value;
                NotifyPropertyChanged(nameof(IsIntegratedValve));
            }
        }

        public bool IsExactAdjustment
        {
            get => !radiatorValveProduct.IsInterpolationAllowed;
        }

        public bool IsNormalOrPressureIndependentValve
        {
            get => IsNormalRadiatorValve || IsPressureIndependentRadiatorValve;
        }

        public bool IsAutomaticBalancingValve
        {
            get
            {
                // Fixed at false here, so IsNotConstantPressureValve is always true.
                return false;
            }
        }

        public bool IsConstantPressureValve
        {
            get
            {
                return false;
            }
        }

        public bool IsNotConstantPressureValve
        {
            get => !IsConstantPressureValve;
        }

        public bool IsValveTypeSelectionEnabled
        {
            // The valve type can be chosen only while exactly one variant light view model exists.
            get => VariantLightVMs.Count == 1;
        }

        public bool IsSubTypeSelectionEnabled
        {
            get
            {
                // Requires a pressure-independent valve plus either a single variant or an admin
                // user. For example, three variants and a non-admin user gives false, while the
                // same product for an admin gives true.
                return (VariantLightVMs.Count == 1 || MainVM.IsAdminUser) && IsPressureIndependentRadiatorValve;
            }
        }

        public bool IsConnectionSet
        {
            // True for exactly one product class ID.
            get => Product.ClassID == 4411976u;
        }

        public string ADpCurvesLabel
        {
            get
            {
                // Normal valves show no label; every other type shows the localized text.
                return IsNormalRadiatorValve ? string.Empty : App.LocalStr("ADpCurves_KvsValues");
            }
        }

        public bool IsTechnicalDataTabVisible
        {
            get => !IsWithoutValve;
        }

        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
        }

        /// <summary>
        /// Updates the selection based on user choice to Linear Characteristic Curve or Exact Adjustments
        /// </summary>
        public void UpdateInterpolationSelection(bool interpolationAllowed)
        {
            // Skips everything when change checking is disabled or the mode is unchanged, so
            // repeated sets do not resave.
            if (CheckChanges.IsDisableChangeChecking || interpolationAllowed == radiatorValveProduct.IsInterpolationAllowed)
                return;
            radiatorValveProduct.IsInterpolationAllowed = interpolationAllowed;

            // Interpolation passes (1, 0) to each variant, exact adjustment passes (0, 0.2f).
            // InitializeInterpolationSelection and AddVendorParamsIfNeeded use the same pairs per
            // mode.
            if (interpolationAllowed)
            {
                radiatorValveProduct.Variants.ForEach(x =>
                    ((RadiatorValveVariant)x).UpdateCartridgeSettingsForVendorParams(1, 0));
            }
            else
            {
                radiatorValveProduct.Variants.ForEach(x =>
                    ((RadiatorValveVariant)x).UpdateCartridgeSettingsForVendorParams(0, 0.2f));
            }
            // Saves with both flags true, whereas AddVendorParamsIfNeeded passes false as the
            // first flag.
            MainVM.SaveProductWithVariants(Product, true, true);
        }

        /// <summary>
        /// Unlike UpdateInterpolationSelection, this has no guard and calls the variants'
        /// initialize method rather than their update method. It is reached from
        /// InitializeVendorParams.
        /// </summary>
        private void InitializeInterpolationSelection(bool interpolationAllowed)
        {
            if (interpolationAllowed)
            {
                radiatorValveProduct.Variants.ForEach(x =>
                    ((RadiatorValveVariant)x).InitializeCartridgeSettingsForVendorParams(1, 0));
            }
            else
            {
                radiatorValveProduct.Variants.ForEach(x =>
                    ((RadiatorValveVariant)x).InitializeCartridgeSettingsForVendorParams(0, 0.2f));
            }
            MainVM.SaveProductWithVariants(Product, true, true);
        }

        public bool ConfirmValveTypeChange()
        {
            // Returns true only if change checking is enabled and the change is approved. Approval
            // is automatic when no variant holds device dimension data, and otherwise needs the
            // dialog's OK.
            bool valveOrSubtypeChanged = false;
            if (!CheckChanges.IsDisableChangeChecking)
            {
                bool hasValidDeviceDimData = false;

                foreach (Variant variant in Product.Variants)
                {
                    // One variant with a non-null value is enough to require confirmation.
                    if ((variant.Attributes["HnDeviceDimData"].GetValue<object>()) != null)
                    {
                        hasValidDeviceDimData = true;
                        break;
                    }
                }

                if (hasValidDeviceDimData)
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV(Utils.ConfirmQuestion.CHANGE_VALVE, true);
                    MainVM.PositionDialog(dialog);
                    dialog.ShowDialog();
                    // A null DialogResult, such as a closed window, counts as a refusal.
                    if (dialog.DialogResult.HasValue && dialog.DialogResult.Value)
                    {
                        valveOrSubtypeChanged = true;
                    }
                }
                else
                {
                    valveOrSubtypeChanged = true;
                }
            }
            return valveOrSubtypeChanged;
        }

        #endregion

        public void InitializeVendorParams()
        {
            // Only pressure-independent valves get vendor parameters initialized.
            if (radiatorValveProduct != null && radiatorValveProduct.IsPressureIndependentRadiatorValve)
            {
                InitializeInterpolationSelection(radiatorValveProduct.IsInterpolationAllowed);
            }
        }

        public void RemoveVendorParams()
        {
            if (radiatorValveProduct != null)
            {
                // Clears vendor parameters on every variant, then saves them.
                radiatorValveProduct.Variants.ForEach(x => ((RadiatorValveVariant)x).RemoveVendorParams());
                MainVM.SaveProductWithVariants(Product, true, true);
            }
        }

        public void AddVendorParamsIfNeeded()
        {
            if (radiatorValveProduct != null)
            {
                // Chooses the same argument pair per interpolation mode as
                // UpdateInterpolationSelection.
                if (IsInterpolationAllowed)
                {
                    radiatorValveProduct.Variants.ForEach(x => ((RadiatorValveVariant)x).InitializeCartridgeSettingsForVendorParams(1, 0));
                }
                else
                {
                    radiatorValveProduct.Variants.ForEach(x => ((RadiatorValveVariant)x).InitializeCartridgeSettingsForVendorParams(0, 0.2f));
                }
                MainVM.SaveProductWithVariants(Product, false, true);
            }
        }
    }

    /// <summary>
    /// Base for a radio-button option holding a value of T, a display text and selection and
    /// enablement state. Each constructor rejects a value not listed in AllowedValues.
    /// </summary>
    public abstract class RadioButtonItemVMBase<T> : ViewModelBase
    {
        public abstract T[] AllowedValues { get; }

        private string _text;
        /// <summary>
        /// Takes a parameterless callback and sets the text field directly, so no Text change is
        /// raised during construction.
        /// </summary>
        public RadioButtonItemVMBase(Action valueSetCallBack, T value, string text, bool isSelected, bool isEnabled)
        {
            // AllowedValues is abstract and read from the base constructor, so a derived override
            // runs before the derived constructor body and must not rely on fields that body sets.
            if (!AllowedValues.Contains(value))
            {
                throw new ArgumentException(string.Format(
                    "Sprinkler installation definition cannot be of type '{0}'", value));
            }

            ValueSetCallBackAction = valueSetCallBack;
            Value = value;
            _text = text;
            _isSelected = isSelected;
            _isEnabled = isEnabled;
        }
        /// <summary>
        /// Takes a callback that receives the value; the text goes through the Text setter.
        /// </summary>
        public RadioButtonItemVMBase(Action<T> valueSetCallBack, T value, string text, bool isSelected, bool isEnabled)
        {
            if (!AllowedValues.Contains(value))
            {
                throw new ArgumentException(string.Format(
                    "Sprinkler installation definition cannot be of type '{0}'", value));
            }

            ValueSetCallBackFunc = valueSetCallBack;
            Value = value;
            Text = text;
            _isSelected = isSelected;
            _isEnabled = isEnabled;
        }

        public Action<T> ValueSetCallBackFunc { get; private set; }
        public Action ValueSetCallBackAction { get; private set; }
        public T Value { get; set; }
        public string Text
        {
            get => _text;
            set => this.SetAndRaise(ref _text, value, nameof(Text));
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Both callbacks are invoked after every set, including deselection. Only the one
                // supplied to the constructor is non-null.
                this.SetAndRaise(ref _isSelected, value, nameof(IsSelected));
                ValueSetCallBackAction?.Invoke();
                ValueSetCallBackFunc?.Invoke(Value);
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.SetAndRaise(ref _isEnabled, value, nameof(IsEnabled));
        }
    }
}
