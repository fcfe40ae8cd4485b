/*
 * Validates the four device dimensioning text inputs QvMin, QvMax, DpMin and DpMax and reports the
 * result to the current variant view model. OnValidate is the entry point. For a changed property
 * it runs the matching Validate method, which parses the edited value and its partner, asks
 * DeviceDimDataValidator for error codes and turns them into one localized tooltip message. Each
 * Validate method also stores its message in a field, and ValidateByClass joins all four stored
 * fields into a single error flag on the variant. Changing one bound of a min/max pair also raises
 * a notification for the other bound, because the min/max rule depends on both values.
 */
using System;
using System.Globalization;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseValidator.Validators;
using GarnoNex.Interfaces;
using System.Windows;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class CnDeviceDimDataVM : BaseVM
    {
        /// <summary>
        /// Used by ValidateByClass to reach the current product's variant view model.
        /// </summary>
        private MainVM mainVM;
        private Variant variant;
        /// <summary>
        /// Re-entry guard for OnValidate. It is true while the partner property's change
        /// notification is being raised, so the partner's validation does not notify back.
        /// </summary>
        private bool isValidationRunning;
        private CheckChanges checkChanges;
        /// <summary>
        /// Last localized message from each Validate method, empty when that input passed. These
        /// fields start as null. ValidateByClass still works with null because string concatenation
        /// treats null as empty.
        /// </summary>
        private string pressureMinValidationErrors;
        private string pressureMaxValidationErrors;
        private string flowMinValidationErrors;
        private string flowMaxValidationErrors;

        public CnDeviceDimDataVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }

        #region ValidationMethods

        /// <summary>
        /// Returns the tooltip message for QvMin, or an empty string when it is valid. A comma is
        /// swapped for a dot before invariant parsing, so "1,5" and "1.5" both give 1.5. If QvMin
        /// does not parse, the number-expected message is set. TryParse leaves flowMin at 0 and the
        /// validator still runs, so a code it returns, such as the zero-value error, replaces that
        /// message.
        /// </summary>
        public string ValidateFlowMin()
        {
            var errors = string.Empty;

            double flowMin;
            var isFlowMinOk = double.TryParse(this.QvMin.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out flowMin);

            if (!isFlowMinOk)
            {
                errors = App.LocalStr("Tooltip_Input_Number"); 
            }

            double flowMax;
            // QvMax is parsed only as the comparison partner. If it fails to parse it is passed as
            // 0, and its own parse error is reported by ValidateFlowMax.
            double.TryParse(this.QvMax.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out flowMax);

            // Both values are narrowed to float for the validator, min first and max second.
            var validationResult = DeviceDimDataValidator.ValidateFlowMin((float)flowMin, (float)flowMax, true);
            // Each recognised code overwrites errors, so only the last recognised code in the list
            // is shown. A code that is not in the switch leaves the previous message unchanged.
            validationResult.SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueOfMinHasToBeSmaller:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValuesAreEquals:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NumberForValueExpected:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            // Stored for ValidateByClass, which reads the four fields instead of validating again.
            this.flowMinValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Mirror of ValidateFlowMin with the roles swapped: QvMax is the checked value and QvMin
        /// is the partner. It uses the same comma-to-dot parsing, the same fallback to 0 on a
        /// failed parse and the same last-code-wins mapping.
        /// </summary>
        public string ValidateFlowMax()
        {
            var errors = string.Empty;

            //try check flowmax
            double flowMax;
            var isFlowMaxOk = double.TryParse(this.QvMax.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out flowMax);

            if (!isFlowMaxOk)
            {
                errors = App.LocalStr("Tooltip_Input_Number"); 
            }

            //check flowmin
            double flowMin;
            double.TryParse(this.QvMin.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out flowMin);

            // The argument order is max, then min, the reverse of the call in ValidateFlowMin.
            var validationResult = DeviceDimDataValidator.ValidateFlowMax((float)flowMax, (float)flowMin, true);
            validationResult.SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueOfMinHasToBeSmaller:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValuesAreEquals:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NumberForValueExpected:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            this.flowMaxValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Same scheme as ValidateFlowMin, applied to DpMin with DpMax as the partner. The message
        /// is kept in pressureMinValidationErrors.
        /// </summary>
        public string ValidatePressureMin()
        {
            var errors = string.Empty;

            //try check pressuremin
            double pressuremin;
            var isPressureMinOk = double.TryParse(this.DpMin.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out pressuremin);

            if (!isPressureMinOk)
            {
                errors = App.LocalStr("Tooltip_Input_Number"); 
            }

            double pressureMax;
            double.TryParse(this.DpMax.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out pressureMax);

            var validationResult = DeviceDimDataValidator.ValidatePressureMin((float)pressuremin, (float)pressureMax, true);
            validationResult.SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueOfMinHasToBeSmaller:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValuesAreEquals:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NumberForValueExpected:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            this.pressureMinValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Same scheme for DpMax with DpMin as the partner. As in ValidateFlowMax, the validator
        /// receives the max value first.
        /// </summary>
        public string ValidatePressureMax()
        {
            var errors = string.Empty;

            //try check pressuremax
            double pressureMax;
            var isPressureMAxOk = double.TryParse(this.DpMax.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out pressureMax);

            if (!isPressureMAxOk)
            {
                errors = App.LocalStr("Tooltip_Input_Number"); 
            }

            //check if min is really smaller 
            double pressureMin;
            double.TryParse(this.DpMin.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out pressureMin);

            var validationResult = DeviceDimDataValidator.ValidatePressureMax((float)pressureMax, (float)pressureMin, true);
            validationResult.SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueOfMinHasToBeSmaller:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValuesAreEquals:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NumberForValueExpected:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            this.pressureMaxValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Sets one combined flag: the variant counts as having dimensioning errors when any of the
        /// four stored messages is non-empty. Example: flowMin empty, flowMax still null and both
        /// pressure messages empty give an empty concatenation, so hasErrors is false.
        /// </summary>
        public void ValidateByClass()
        {
            var allErrorsAtOnce = this.flowMinValidationErrors + this.flowMaxValidationErrors +
                this.pressureMinValidationErrors + this.pressureMaxValidationErrors;
            bool hasErrors = !allErrorsAtOnce.Equals(string.Empty);

            // The explicit cast throws if the current variant view model does not implement
            // ICnDeviceDimDataDevice.
            var currentVariant = (ICnDeviceDimDataDevice)this.mainVM.CurrentProductVM.CurrentVariantVM;

            currentVariant.IsCnDeviceDimDataValidationErrors = hasErrors;
            // The flag is set before this call, so the summary check sees the new value.
            currentVariant.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Override of the BaseVM validation hook; it returns the message for the named property.
        /// For each of the four inputs it validates that property, then raises a change
        /// notification for its partner (min for max and max for min) so the partner's message is
        /// recomputed against the new value. Any other name returns an empty string but still
        /// refreshes the combined flag.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            var errors = string.Empty;
            if (propertyName.Equals("QvMin"))
            {
                errors = ValidateFlowMin();

                // If raising the partner's notification leads back into OnValidate for the
                // partner, the flag is already set. The partner then does not notify this property
                // again, and the exchange stops after one round.
                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("QvMax");
                    this.isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("QvMax"))
            {
                errors = ValidateFlowMax();

                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("QvMin");
                    this.isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("DpMin"))
            {
                errors = ValidatePressureMin();

                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("DpMax");
                    this.isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("DpMax"))
            {
                errors = ValidatePressureMax();

                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("DpMin");
                    this.isValidationRunning = false;
                }
            }

            // Runs for every property name, so the variant's flag always matches the latest stored
            // messages.
            ValidateByClass();

            return errors;
        }

        #endregion
    }
}
