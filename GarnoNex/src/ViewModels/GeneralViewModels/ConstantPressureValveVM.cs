/*
 * Exposes the constant-pressure-valve settings kept in the variant's "ConstPressureValve"
 * attribute as text properties for editing and validation. The constructor makes sure the
 * attribute holds a CConstPressureValve object, so the properties have fields to read and write.
 * Each getter turns a field into invariant-culture text and shows the -999 marker as empty. Each
 * setter parses text back into the field, runs attribute change checking unless it is switched
 * off, and raises a change notification. OnValidate checks the non-empty values for negatives and
 * saves the joined error text; ValidateByClass then hands that error state to a balancing-valve
 * variant when that is the current class.
 */
using System.Globalization;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ConstantPressureValveVM : BaseVM
    {
        /// <summary>
        /// Owns the Variant whose attribute holds the valve object, and is also the route to MainVM
        /// for the class-based check in ValidateByClass.
        /// </summary>
        private VariantVM variantVM;
        /// <summary>
        /// Shared change tracker; every setter calls it after an edit unless its
        /// IsDisableChangeChecking flag is set.
        /// </summary>
        private CheckChanges checkChanges;
        /// <summary>
        /// Error text saved by the last OnValidate run; ValidateByClass reads this field, so it is
        /// only current after OnValidate has filled it.
        /// </summary>
        private string constantPressureValveValidationErrors;

        /// <summary>
        /// Requires variantVM.Variant.Attributes to contain a "ConstPressureValve" entry. If that
        /// entry's value is null, a default CConstPressureValve is stored. Without it, the getters
        /// would return empty text and the setters would skip parsing, because both stop when the
        /// cast gives null.
        /// </summary>
        public ConstantPressureValveVM(VariantVM variantVM, CheckChanges checkChanges)
        {
            this.variantVM = variantVM;
            this.checkChanges = checkChanges;
            if (variantVM.Variant.Attributes["ConstPressureValve"].GetValue<MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve>() == null)
            {
                MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve constPressureValve = new MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve();
                this.variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
            }
        }

        #region Properties
        /// <summary>
        /// Text form of the minSecondaryPressure field; the other pressure, flow and ratio
        /// properties below follow the same get and set rules on their own fields.
        /// </summary>
        public string MinSecondaryPressure
        {
            get
            {
                string minSecondaryPressure = string.Empty;
                // Reads the value as object and casts it with as, so a value of another type gives
                // null and the getter returns an empty string.
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    // -999 marks a value that is unset or failed to parse, and it is shown as an
                    // empty box rather than a number. Any other value is written in invariant
                    // culture, so 2.5 shows as "2.5" on every machine and OnValidate can parse it
                    // back with the invariant format.
                    if (!constPressureValve.minSecondaryPressure.Equals(-999))
                        minSecondaryPressure = constPressureValve.minSecondaryPressure.ToString(CultureInfo.InvariantCulture);
                }
                return minSecondaryPressure;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    // Commas become dots before an invariant parse, so "12,5" and "12.5" both
                    // store 12.5. Without the replacement, NumberStyles.Any would read "1,000" as
                    // 1000; with it, the text becomes "1.000" and stores 1. value must not be
                    // null, since Replace is called on it.
                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    // A failed parse, including an empty box, sets the field to -999 instead, and
                    // the getter then shows it as empty.
                    if (result)
                    {
                        constPressureValve.minSecondaryPressure = parsedValue;
                        // The object is written back into the attribute only after a successful
                        // parse.
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.minSecondaryPressure = -999;
                }
                // Reached whether or not a valve object was found and whether or not the text
                // parsed; skipped only while change checking is disabled.
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                // Raised after change checking under the property's own name, so a bound view
                // re-reads the getter and a rejected entry appears as an empty box.
                NotifyPropertyChanged("MinSecondaryPressure");
            }
        }

        /// <summary>
        /// Same parse, sentinel and notification rules as MinSecondaryPressure, applied to the
        /// maxSecondaryPressure field.
        /// </summary>
        public string MaxSecondaryPressure
        {
            get
            {
                string maxSecondaryPressure = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.maxSecondaryPressure.Equals(-999))
                        maxSecondaryPressure = constPressureValve.maxSecondaryPressure.ToString(CultureInfo.InvariantCulture);
                }
                return maxSecondaryPressure;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    // Negative input is not rejected here. For example, "-2,0" becomes "-2.0" and
                    // stores -2, and only OnValidate reports it later.
                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.maxSecondaryPressure = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.maxSecondaryPressure = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MaxSecondaryPressure");
            }
        }
        /// <summary>
        /// Same rules as the other pressure properties, applied to the maxPrimaryPressure field.
        /// </summary>
        public string MaxPrimaryPressure
        {
            get
            {
                string maxPrimaryPressure = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.maxPrimaryPressure.Equals(-999))
                        maxPrimaryPressure = constPressureValve.maxPrimaryPressure.ToString(CultureInfo.InvariantCulture);
                }
                return maxPrimaryPressure;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    // NumberStyles.Any allows leading and trailing spaces, so " 6 " stores 6.
                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.maxPrimaryPressure = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.maxPrimaryPressure = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MaxPrimaryPressure");
            }
        }
        /// <summary>
        /// Same rules as the pressure properties, applied to the minQv field.
        /// </summary>
        public string MinQv
        {
            get
            {
                string minQv = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.minQv.Equals(-999))
                        minQv = constPressureValve.minQv.ToString(CultureInfo.InvariantCulture);
                }
                return minQv;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    // NumberStyles.Any also allows exponent notation, so "1e2" stores 100.
                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.minQv = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.minQv = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MinQv");
            }
        }

        /// <summary>
        /// Same rules as MinQv, applied to the maxQv field.
        /// </summary>
        public string MaxQv
        {
            get
            {
                string maxQv = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.maxQv.Equals(-999))
                        maxQv = constPressureValve.maxQv.ToString(CultureInfo.InvariantCulture);
                }
                return maxQv;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    // A currency symbol or parentheses are also accepted by NumberStyles.Any, so
                    // "(5)" parses as -5.
                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.maxQv = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.maxQv = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MaxQv");
            }
        }

        /// <summary>
        /// Same rules as the other properties, applied to the minDp field.
        /// </summary>
        public string MinDp
        {
            get
            {
                string minDp = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.minDp.Equals(-999))
                        minDp = constPressureValve.minDp.ToString(CultureInfo.InvariantCulture);
                }
                return minDp;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.minDp = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.minDp = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MinDp");
            }
        }

        /// <summary>
        /// Same rules as the other properties, applied to the maxPressureRatio field.
        /// </summary>
        public string MaxPressureRatio
        {
            get
            {
                string maxPressureRatio = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.maxPressureRatio.Equals(-999))
                        maxPressureRatio = constPressureValve.maxPressureRatio.ToString(CultureInfo.InvariantCulture);
                }
                return maxPressureRatio;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.maxPressureRatio = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.maxPressureRatio = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("MaxPressureRatio");
            }
        }

        /// <summary>
        /// Same rules as the other properties, applied to the factoryPressure field.
        /// </summary>
        public string FactoryPressure
        {
            get
            {
                string factoryPressure = string.Empty;
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {
                    if (!constPressureValve.factoryPressure.Equals(-999))
                        factoryPressure = constPressureValve.factoryPressure.ToString(CultureInfo.InvariantCulture);
                }
                return factoryPressure;
            }
            set
            {
                var constPressureValve = variantVM.Variant.Attributes["ConstPressureValve"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.CConstPressureValve;
                if (constPressureValve != null)
                {

                    var result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var parsedValue);
                    if (result)
                    {
                        constPressureValve.factoryPressure = parsedValue;
                        variantVM.Variant.Attributes["ConstPressureValve"].SetValue<object>(constPressureValve);
                    }
                    else
                        constPressureValve.factoryPressure = -999;
                }
                if (!checkChanges.IsDisableChangeChecking)
                    checkChanges.CheckAttributeChanges();

                NotifyPropertyChanged("FactoryPressure");
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// propertyName is not used, so every call rechecks all the values listed below. Each
        /// non-empty display string is parsed back and passed to ValidateForNegativeValue. The
        /// texts from GetValidationError are then concatenated with no separator. Because the
        /// getters return empty text for -999, an unset or unparsable entry is skipped here instead
        /// of being tested.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string validationErrors = string.Empty;
            // Example: "-1.5" is parsed to -1.5 and passed to the negative-value check, while ""
            // skips the block entirely.
            if (!MinSecondaryPressure.Equals(string.Empty))
            {
                float minSecondaryPressureValue;
                // The text comes from the getter's invariant formatting, so this parse reads back
                // the stored number.
                float.TryParse(MinSecondaryPressure, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minSecondaryPressureValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(minSecondaryPressureValue));
            }
            if (!MaxSecondaryPressure.Equals(string.Empty))
            {
                float maxSecondaryPressureValue;
                float.TryParse(MaxSecondaryPressure, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxSecondaryPressureValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(maxSecondaryPressureValue));
            }
            if (!MaxPrimaryPressure.Equals(string.Empty))
            {
                float maxPrimaryPressureValue;
                float.TryParse(MaxPrimaryPressure, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxPrimaryPressureValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(maxPrimaryPressureValue));
            }
            if (!MinQv.Equals(string.Empty))
            {
                float minQvValue;
                float.TryParse(MinQv, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minQvValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(minQvValue));
            }
            if (!MaxQv.Equals(string.Empty))
            {
                float maxQvValue;
                float.TryParse(MaxQv, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxQvValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(maxQvValue));
            }
            if (!MinDp.Equals(string.Empty))
            {
                float minDpValue;
                float.TryParse(MinDp, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minDpValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(minDpValue));
            }
            if (!FactoryPressure.Equals(string.Empty))
            {
                float factoryPressureValue;
                float.TryParse(FactoryPressure, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out factoryPressureValue);
                validationErrors += ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(factoryPressureValue));
            }

            // Saved before ValidateByClass runs, because that method reads this field rather than
            // the return value.
            constantPressureValveValidationErrors = validationErrors;
            ValidateByClass();
            // The same text is also returned to the BaseVM caller.
            return validationErrors;
        }

        /// <summary>
        /// Pushes this view model's error state into the current variant only when the main view
        /// model's current class is the balancing-valve class and that variant has
        /// IsConstantPressureValve set; otherwise it does nothing. It uses the text saved by the
        /// last OnValidate, so calling it on its own reports those earlier results.
        /// </summary>
        public void ValidateByClass()
        {
            // Both are needed, because the class ID and the current variant are read from them.
            if (variantVM.MainVM.CurrentClass != null && variantVM.MainVM.CurrentProductVM != null)
            {
                if (variantVM.MainVM.CurrentClass.QbaseClass == CDataInfo.BalancingValve.ClassID)
                {
                    // A direct cast: if the current variant is some other type, this throws
                    // InvalidCastException. A null CurrentVariantVM casts to null and is caught by
                    // the next check.
                    BalancingValveVariantVM balancingValveVariantVM = (BalancingValveVariantVM)variantVM.MainVM.CurrentProductVM.CurrentVariantVM;
                    if (balancingValveVariantVM != null)
                    {
                        if (balancingValveVariantVM.IsConstantPressureValve)
                        {
                            // Any non-empty saved error text sets the flag, and an empty or null
                            // text clears it.
                            balancingValveVariantVM.IsConstantPressureValveValidationErrors =
                                !string.IsNullOrEmpty(constantPressureValveValidationErrors);
                            // Recomputed after the flag is set so the variant's overall summary
                            // includes this result.
                            balancingValveVariantVM.CheckSummaryValidationErrors();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
