/*
 * Validates the flow (QvMin/QvMax) and pressure (DpMin/DpMax) text fields of a variant, each
 * against its paired bound. Each field is parsed and the DeviceDimDataValidator results are mapped
 * to localized tooltip text. OnValidate is the entry point: it picks the check for the property,
 * raises change notification for the paired property, and then calls ValidateByClass.
 * ValidateByClass folds the four cached messages into one flag on the current variant view model
 * and has it recheck its summary. Each check method stores its message before ValidateByClass
 * reads it, and that ordering is what links the per-field checks to the summary.
 */
using GarnoNex.Interfaces;
using MCDatabaseController.Models;
using MCDatabaseValidator.Validators;
using System.Globalization;
using System.Linq;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class HnDeviceDimDataVM : BaseVM
    {
        private MainVM mainVM;
        private Variant variant;
        /// <summary>
        /// Reentrancy guard, set only while OnValidate raises change notification for the paired
        /// field.
        /// </summary>
        private bool isValidationRunning;
        private CheckChanges checkChanges;
        /// <summary>
        /// Last message from each check method, empty when valid; read together by ValidateByClass.
        /// </summary>
        private string pressureMinValidationErrors;
        private string pressureMaxValidationErrors;
        private string flowMinValidationErrors;
        private string flowMaxValidationErrors;

        public HnDeviceDimDataVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }


        /// <summary>
        /// Checks QvMin against QvMax. A non-numeric QvMin sets the number tooltip, but validation
        /// continues with 0, the value TryParse leaves on failure. An unparsable QvMax likewise
        /// counts as 0.
        /// </summary>
        public string ValidateFlowMin()
        {
            var errors = string.Empty;
            double devicedimDataFlowMin;
            if (
                !double.TryParse(
                    QvMin.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimDataFlowMin))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            double devicedimDataFlowMax;
            double.TryParse(
                    QvMax.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimDataFlowMax);
            // Values are narrowed to float for the validator. Each recognized code overwrites
            // errors, so the last one in the list wins. Codes not listed in the switch leave
            // errors unchanged, including the parse message set above.
            DeviceDimDataValidator.ValidateFlowMin((float)devicedimDataFlowMin, (float)devicedimDataFlowMax, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case ErrorMessage.MinLargerThanMax: errors = App.LocalStr("Tooltip_Min_Larger_Than_Max"); break;
                    case ErrorMessage.ValuesEqual: errors = App.LocalStr("Tooltip_Values_Equal"); break;
                    case ErrorMessage.ValueNegative: errors = App.LocalStr("Tooltip_Value_Negative"); break;
                    case ErrorMessage.NotANumber: errors = App.LocalStr("Tooltip_Input_Number"); break;
                    case ErrorMessage.Zero:
                        // A zero minimum is accepted for the pressurization units class and
                        // reported for any other class.
                        if (mainVM.CurrentClass.QbaseClass != CDataInfo.PressurizationUnits.ClassID)
                        {
                            errors = App.LocalStr("Tooltip_Value_Zero");
                        }
                        break;
                }
            });
           
            // Cached so ValidateByClass sees this field's state even when another property
            // triggered validation.
            flowMinValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Mirror of ValidateFlowMin with the roles swapped: QvMax is checked and QvMin is the
        /// bound. Unlike the minimum, a zero maximum is reported for every class.
        /// </summary>
        public string ValidateFlowMax()
        {
            var errors = string.Empty;
            double devicedimdataDataFlowMax;
            if (
                !double.TryParse(
                    QvMax.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimdataDataFlowMax))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            double devicedimdataFlowMin;
            double.TryParse(
                    QvMin.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimdataFlowMin);
            DeviceDimDataValidator.ValidateFlowMax((float)devicedimdataDataFlowMax, (float)devicedimdataFlowMin, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case ErrorMessage.MinLargerThanMax: errors = App.LocalStr("Tooltip_Min_Larger_Than_Max"); break;
                    case ErrorMessage.ValuesEqual: errors = App.LocalStr("Tooltip_Values_Equal"); break;
                    case ErrorMessage.ValueNegative: errors = App.LocalStr("Tooltip_Value_Negative"); break;
                    case ErrorMessage.NotANumber: errors = App.LocalStr("Tooltip_Input_Number"); break;
                    case ErrorMessage.Zero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });
            flowMaxValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Same pattern for pressure: DpMin is checked against DpMax, with zero tolerated only for
        /// the pressurization units class.
        /// </summary>
        public string ValidatePressureMin()
        {
            var errors = string.Empty;
            double devicedimdataPressureMin;
            if (
                !double.TryParse(
                    DpMin.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimdataPressureMin))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            double devicedimdataPressureMax;
            double.TryParse(
                    DpMax.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimdataPressureMax);
            DeviceDimDataValidator.ValidatePressureMin((float)devicedimdataPressureMin, (float)devicedimdataPressureMax, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case ErrorMessage.MinLargerThanMax: errors = App.LocalStr("Tooltip_Min_Larger_Than_Max"); break;
                    case ErrorMessage.ValuesEqual: errors = App.LocalStr("Tooltip_Values_Equal"); break;
                    case ErrorMessage.ValueNegative: errors = App.LocalStr("Tooltip_Value_Negative"); break;
                    case ErrorMessage.NotANumber: errors = App.LocalStr("Tooltip_Input_Number"); break;
                    case ErrorMessage.Zero:
                        if (mainVM.CurrentClass.QbaseClass != CDataInfo.PressurizationUnits.ClassID)
                        {
                            errors = App.LocalStr("Tooltip_Value_Zero");
                        }
                        break;
                }
            });
            pressureMinValidationErrors = errors;
            return errors;
        }


        /// <summary>
        /// Checks DpMax against DpMin. As with the flow maximum, zero is reported regardless of
        /// class.
        /// </summary>
        public string ValidatePressureMax()
        {
            var errors = string.Empty;
            double devicedimDataPressureMax;
            if (!double.TryParse(
                    DpMax.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimDataPressureMax))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            double devicedimdataPressureMin;
            double.TryParse(
                    DpMin.Replace(",", "."),
                    NumberStyles.Any,
                    NumberFormatInfo.InvariantInfo,
                    out devicedimdataPressureMin);
            DeviceDimDataValidator.ValidatePressureMax((float)devicedimDataPressureMax, (float)devicedimdataPressureMin, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case ErrorMessage.MinLargerThanMax: errors = App.LocalStr("Tooltip_Min_Larger_Than_Max"); break;
                    case ErrorMessage.ValuesEqual: errors = App.LocalStr("Tooltip_Values_Equal"); break;
                    case ErrorMessage.ValueNegative: errors = App.LocalStr("Tooltip_Value_Negative"); break;
                    case ErrorMessage.NotANumber: errors = App.LocalStr("Tooltip_Input_Number"); break;
                    case ErrorMessage.Zero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });
            pressureMaxValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// A field whose check has not yet run is null, and string concatenation treats null as
        /// empty, so it counts as error-free. Example: only pressureMaxValidationErrors holds text,
        /// so the sum is non-empty and the flag becomes true.
        /// </summary>
        public void ValidateByClass()
        {
            var hasDeviceDevDataValidationError = !(flowMinValidationErrors + flowMaxValidationErrors + pressureMinValidationErrors +
                  pressureMaxValidationErrors).Equals(string.Empty);
            // The cast requires the current variant view model to implement
            // IHnDeviceDimDataDevice; otherwise it throws InvalidCastException.
            var hnDeviceDimDataDevice = (IHnDeviceDimDataDevice)mainVM.CurrentProductVM.CurrentVariantVM;
            hnDeviceDimDataDevice.IsHnDeviceDimDataValidationErrors = hasDeviceDevDataValidationError;
            // The flag is assigned first so the summary recheck uses the new value.
            hnDeviceDimDataDevice.CheckSummaryValidationErrors();
        }
        
        /// <summary>
        /// Min and max constrain each other. So after validating one of them, change notification
        /// is raised for its partner so the partner's error can be re-evaluated against the new
        /// value.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string errors = string.Empty;
            if (propertyName.Equals("QvMin"))
            {
                errors = ValidateFlowMin();

                // If that notification leads back into OnValidate for the partner, the set flag
                // stops it from notifying this property again. Without the flag, notifications
                // would bounce between the pair without end.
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
            
            // Runs for every property name, including ones with no check here, so the variant's
            // flag follows the four cached messages.
            ValidateByClass();
            return errors;
        }
    }
}
