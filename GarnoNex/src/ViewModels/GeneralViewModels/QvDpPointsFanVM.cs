using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;
using MCDatabaseValidator.Validators;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Represents a single data row for Qv-Dp points table in Fan Dataset
    /// </summary>
    public class QvDpPointsFanVM : BaseVM, IDataGridValidator
    {
        #region variables

        /// <summary>
        /// The model row this view model edits. -999f in any field marks an empty cell or text that
        /// could not be parsed.
        /// </summary>
        private QvDpPointsGeneral qvdpPointsGeneral;

        /// <summary>
        /// Change checker for fans
        /// </summary>
        private CheckFanChanges checkFanChanges;

        /// <summary>
        /// Owning fan variant viewmodel
        /// </summary>
        private FanVariantVM fanVariantVM;

        #endregion variables

        #region constructor

        /// <summary>
        /// QvDpPointsFanVM constructor
        /// </summary>
        /// <param name="qvdpPointsGeneral">QvDpPointsGeneral model object</param>
        public QvDpPointsFanVM(QvDpPointsGeneral qvdpPointsGeneral, FanVariantVM fanVariantVM, CheckFanChanges checkFanChanges)
        {
            this.qvdpPointsGeneral = qvdpPointsGeneral;
            this.fanVariantVM = fanVariantVM;
            this.checkFanChanges = checkFanChanges;
            // Every property change except IndependentRowError queues a revalidation of the whole
            // table, so the setters do not call validation themselves.
            this.PropertyChanged += this.ValidationEventHandler;
            IsMinimumPressureValuePairs = true;
        }
        #endregion constructor

        #region properties

        /// <summary>
        /// Underlying QvDpPointsGeneral object
        /// </summary>
        public QvDpPointsGeneral QvDpPointsGeneral
        {
            get
            {
                return this.qvdpPointsGeneral;
            }

            set
            {
                this.qvdpPointsGeneral = value;
            }
        }

        /// <summary>
        /// Access to FanVariantVM.
        /// </summary>
        public FanVariantVM FanVariantVM
        {
            get
            {
                return this.fanVariantVM;
            }

            set
            {
                this.fanVariantVM = value;
            }
        }

        /// <summary>
        /// Error related to flow values not equal.
        /// </summary>
        public String EqualFlowError { get; set; }

        /// <summary>
        /// Error related to minimum value pair.
        /// </summary>
        public String MinimumValuePairError { get; set; }

        /// <summary>
        /// Error related to minimum two fan speed values.
        /// </summary>
        public String NumberOfDistinctFanSpeedValuesError { get; set; }

        /// <summary>
        /// Error related to zero and negative value checks.
        /// </summary>
        public String ZeroValueError { get; set; }

        /// <summary>
        /// Gets or sets the complete consolidated error message for Qvdp points.
        /// </summary>
        public string IndependentRowError
        {
            get
            {
                return this.PropertyValue<string>("IndependentRowError");

            }
            set
            {
                this.SetPropertyValue<string>("IndependentRowError", value);
            }
        }

        /// <summary>
        /// Qv value
        /// </summary>
        public string Qv
        {
            get
            {
                string retVal = string.Empty;
                // -999f is the no-value marker. It is shown as an empty cell so the user never
                // sees the marker itself.
                if (qvdpPointsGeneral.Qv != -999f)
                {
                    // "0.########" keeps up to eight decimals and drops trailing zeros. The comma
                    // is replaced so the text always uses a dot, e.g. 12.5 shows as "12.5" in any
                    // culture.
                    retVal = string.Format("{0:0.########}", qvdpPointsGeneral.Qv).Replace(",", ".");
                }
                return retVal;
            }

            set
            {
                float tmpVal;
                // Commas become dots and parsing uses the invariant culture, so "1,5" and "1.5"
                // both store 1.5. Empty or non-numeric text stores -999f, which shows the cell
                // blank again.
                if (!float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmpVal))
                {
                    // parsing String to a Float failed - set invalid value
                    qvdpPointsGeneral.Qv = -999f;
                }
                else
                {
                    qvdpPointsGeneral.Qv = tmpVal;
                }

                // The change check runs before the notification, so the changed state is already
                // updated when the PropertyChanged handler queues validation.
                this.CheckChanges();
                NotifyPropertyChanged("Qv");
            }
        }

        /// <summary>
        /// Dp value
        /// </summary>
        public string Dp
        {
            get
            {
                string retVal = string.Empty;
                if (qvdpPointsGeneral.Dp != -999f)
                {
                    retVal = string.Format("{0:0.########}", qvdpPointsGeneral.Dp).Replace(",", ".");
                }
                return retVal;
            }

            set
            {
                float tmpVal;
                if (!float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmpVal))
                {
                    // parsing String to a Float failed - set invalid value
                    qvdpPointsGeneral.Dp = -999f;
                }
                else
                {
                    qvdpPointsGeneral.Dp = tmpVal;
                }

                this.CheckChanges();
                NotifyPropertyChanged("Dp");
            }
        }

        /// <summary>
        /// Voltage value
        /// </summary>
        public string Voltage
        {
            get
            {
                string retVal = string.Empty;
                if (qvdpPointsGeneral.Voltage != -999f)
                {
                    // Shown with three decimals to match the rounding applied in the setter.
                    retVal = string.Format("{0:0.###}", qvdpPointsGeneral.Voltage).Replace(",", ".");
                }
                return retVal;
            }

            set
            {
                float tmpVal;
                if (!float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmpVal))
                {
                    // parsing String to a Float failed - set invalid value
                    qvdpPointsGeneral.Voltage = -999f;
                }
                else
                {
                    // Rounded to three decimals so the stored value equals what the getter shows,
                    // e.g. 230.12345 is stored as 230.123.
                    qvdpPointsGeneral.Voltage = (float)Math.Round(tmpVal, 3);
                }

                this.CheckChanges();
                NotifyPropertyChanged("Voltage");
            }
        }

        /// <summary>
        /// FanSpeed value
        /// </summary>
        public string FanSpeed
        {
            get
            {
                string retVal = string.Empty;
                if (qvdpPointsGeneral.FanSpeed != -999f)
                {
                    retVal = string.Format("{0:0.###}", qvdpPointsGeneral.FanSpeed).Replace(",", ".");
                }
                return retVal;
            }

            set
            {
                float tmpVal;
                if (!float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out tmpVal))
                {
                    // parsing String to a Float failed - set invalid value
                    qvdpPointsGeneral.FanSpeed = -999f;
                }
                else
                {
                    // Same three-decimal rounding as Voltage, e.g. 1450.0004 is stored as 1450.
                    qvdpPointsGeneral.FanSpeed = (float)Math.Round(tmpVal, 3);
                }
                this.CheckChanges();
                NotifyPropertyChanged("FanSpeed");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Minimum pressure value pairs data is available. Needed also for variable speed fans.
        /// </summary>
        public bool IsMinimumPressureValuePairs { get; set; }

        #endregion properties

        #region methods

        /// <summary>
        /// Determines whether the specified <see cref="QvDpPointsFanVM"/> has no values.
        /// </summary>
        /// <param name="qvdpPointsFanVM">QvDpPointsFanVM object.</param>
        /// <returns>Returns true if all values are empty; false otherwise.</returns>
        public static bool IsEmpty(QvDpPointsFanVM qvdpPointsFanVM)
        {
            // A row counts as empty only when all four fields hold -999f. One filled cell makes it
            // non-empty.
            if (qvdpPointsFanVM.qvdpPointsGeneral.FanSpeed == -999f && qvdpPointsFanVM.qvdpPointsGeneral.Qv == -999f &&
                qvdpPointsFanVM.qvdpPointsGeneral.Dp == -999f && qvdpPointsFanVM.qvdpPointsGeneral.Voltage == -999f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates all the properties of this view model for Zero and Negative value checks.
        /// </summary>
        /// <param name="propertyName">The property to validate.</param>
        /// <param name="qvdpPointsGeneralVM">QvDpPointsGeneralVM object.</param>
        /// <returns>The error message if validation fails.
        /// Returns <see cref="String.Empty"/> when validation succeeds.</returns>
        public string ValidateZeroAndNegative(string propertyName, QvDpPointsFanVM qvdpPointsGeneralVM)
        {
            string error = String.Empty;

            // Flow and pressure reject zero as well as negative values. Fan speed and voltage
            // reject only negative values.
            switch (propertyName)
            {
                case nameof(qvdpPointsGeneralVM.FanSpeed):
                    ValidationItem validationItemSpeed = GeneralValidations.ValidateForNegativeValue(qvdpPointsGeneralVM.qvdpPointsGeneral.FanSpeed, "");
                    if (validationItemSpeed.SimpleErrorMessage == ErrorMessage.ValueNegative)
                    {
                        error = App.LocalStr("Tooltip_Value_Negative");
                    }
                    break;
                case nameof(qvdpPointsGeneralVM.Voltage):
                    ValidationItem validationItemVoltage = GeneralValidations.ValidateForNegativeValue(qvdpPointsGeneralVM.qvdpPointsGeneral.Voltage, "");
                    if (validationItemVoltage.SimpleErrorMessage == ErrorMessage.ValueNegative)
                    {
                        error = App.LocalStr("Tooltip_Value_Negative");
                    }
                    break;
                case nameof(qvdpPointsGeneralVM.Dp):
                    ValidationItem validationItemDp = GeneralValidations.ValidateForZero(qvdpPointsGeneralVM.qvdpPointsGeneral.Dp, "");
                    if (validationItemDp.SimpleErrorMessage == ErrorMessage.ValueZero)
                    {
                        error += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                    }
                    validationItemDp = GeneralValidations.ValidateForNegativeValue(qvdpPointsGeneralVM.qvdpPointsGeneral.Dp, "");
                    if (validationItemDp.SimpleErrorMessage == ErrorMessage.ValueNegative)
                    {
                        error = App.LocalStr("Tooltip_Value_Negative");
                    }
                    break;
                case nameof(qvdpPointsGeneralVM.Qv):
                    ValidationItem validationItemQv = GeneralValidations.ValidateForZero(qvdpPointsGeneralVM.qvdpPointsGeneral.Qv, "");
                    if (validationItemQv.SimpleErrorMessage == ErrorMessage.ValueZero)
                    {
                        error += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                    }
                    validationItemQv = GeneralValidations.ValidateForNegativeValue(qvdpPointsGeneralVM.qvdpPointsGeneral.Qv, "");
                    if (validationItemQv.SimpleErrorMessage == ErrorMessage.ValueNegative)
                    {
                        error = App.LocalStr("Tooltip_Value_Negative");
                    }
                    break;
            }

            return error;
        }

        /// <summary>
        /// Validates the Qv-Dp points.
        /// </summary>
        /// <param name="currentFanSpeedValue">currentFanSpeedValue floating.</param>
        public void ValidateForEqualFlow(float currentFanSpeedValue)
        {
            // Equal flow is checked across the whole table of the owning variant. Errors are
            // written into the sibling rows by index, and this list is built in the same order as
            // QvDpPointsCurrentVMs.
            List<QvDpPointsGeneral> qvdpPointsGeneralValues = new List<QvDpPointsGeneral>(this.FanVariantVM.QvDpPointsCurrentVMs.Select(x => x.QvDpPointsGeneral));
            var validationItem = QvDpPointsValidator.ValidateFanForEqualFlow(qvdpPointsGeneralValues, currentFanSpeedValue);

            // Equal flow error
            for (int i = 0; i < fanVariantVM.QvDpPointsCurrentVMs.Count; i++)
            {
                // If a match key is found, means error is defined
                if (validationItem.RowErrorMessageDictionary.ContainsKey(i))
                {
                    // This method only sets errors and never clears them. ValidationHandler clears
                    // EqualFlowError on all rows before calling it.
                    if (validationItem.RowErrorMessageDictionary[i] == ErrorMessage.QVDiegErrorFlowEqualFlow)
                    {
                        this.fanVariantVM.QvDpPointsCurrentVMs[i].EqualFlowError = App.LocalStr("Tooltip_TwoEqualFlowValuesAreNotAllowed");
                    }
                }
            }
        }

        /// <summary>
        /// Method for validate minimum value pairs.
        /// </summary>
        public void ValidateForMinimumValuePairs()
        {
            List<QvDpPointsGeneral> qvdpPointsGeneralValues = new List<QvDpPointsGeneral>(this.FanVariantVM.QvDpPointsCurrentVMs.Select(x => x.QvDpPointsGeneral));

            AirDeviceDimData airDeviceDimData = this.FanVariantVM.Variant.Attributes["AirDeviceDimData"]?.GetValue<AirDeviceDimData>();
            // Fnc of the variant's air device data decides how many pairs the validator demands.
            // It reports either the three-pair or the two-pair message.
            var validationItem = QvDpPointsValidator.ValidateFanForMinimumValuePairs(qvdpPointsGeneralValues, ((CAirDeviceDimData)airDeviceDimData).Fnc);

            Dictionary<int, ErrorMessage> errorDictionaryForMinimumValueError = validationItem.RowErrorMessageDictionary;

            // Minimum value pair error
            for (int i = 0; i < this.FanVariantVM.QvDpPointsCurrentVMs.Count; i++)
            {
                string minimumValueErrorString = string.Empty;

                // If a match key is found, means error is defined
                if (errorDictionaryForMinimumValueError.ContainsKey(i))
                {
                    if (errorDictionaryForMinimumValueError[i] == ErrorMessage.QVDiagErrorMissingIsClass10Value)
                    {
                        minimumValueErrorString = App.LocalStr("Tooltip_AtLeastThreeValuePairsNeeded");
                    }

                    if (errorDictionaryForMinimumValueError[i] == ErrorMessage.QVDiagErrorMissingOneMinimumValue)
                    {
                        minimumValueErrorString = App.LocalStr("Tooltip_AtLeastTwoValuePairsNeeded");
                    }
                }

                // Assigned on every row, empty when there is no error, so messages from an earlier
                // run are overwritten.
                this.FanVariantVM.QvDpPointsCurrentVMs[i].MinimumValuePairError = minimumValueErrorString;
            }
        }

        /// <summary>
        /// Method for validate at least two fan speed.
        /// </summary>
        public void ValidateForAtLeastTwoFanSpeeds()
        {
            List<QvDpPointsGeneral> qvdpPointsGeneralValues = new List<QvDpPointsGeneral>(this.FanVariantVM.QvDpPointsCurrentVMs.Select(x => x.QvDpPointsGeneral));

            var validationItem = QvDpPointsValidator.ValidateForAtLeastTwoFanSpeeds(qvdpPointsGeneralValues);
            Dictionary<int, ErrorMessage> errorDictionaryForFanSpeedError = validationItem.RowErrorMessageDictionary;
            for (int i = 0; i < this.FanVariantVM.QvDpPointsCurrentVMs.Count; i++)
            {
                string numberFanSpeedErrorString = string.Empty;

                // If a match key is found, means error is defined
                if (errorDictionaryForFanSpeedError.ContainsKey(i))
                {
                    // Pressure loss model not at leaset two Fan speed error
                    if (errorDictionaryForFanSpeedError[i] == ErrorMessage.QvDpPointsModelOneFanSpeedError)
                    {
                        numberFanSpeedErrorString = App.LocalStr("Tooltip_AtLeastTwoFanSpeedValuesNeeded");
                    }
                }

                // Written for every row, like MinimumValuePairError, so a resolved speed error
                // disappears on the next run.
                this.FanVariantVM.QvDpPointsCurrentVMs[i].NumberOfDistinctFanSpeedValuesError = numberFanSpeedErrorString;
            }
        }

        /// <summary>
        /// Method for validatation of content data.
        /// </summary>
        public void ValidationHandler()
        {
            if (FanVariantVM.IsValidationAllowed)
            {
                // Qv Dp Properties
                foreach (QvDpPointsFanVM item in this.FanVariantVM.QvDpPointsCurrentVMs)
                {
                    // These errors come from table-wide checks, so they are reset on all rows
                    // before revalidating. ZeroValueError is not reset here; each row keeps the
                    // value from its own last validation.
                    item.EqualFlowError = string.Empty;
                    item.MinimumValuePairError = string.Empty;
                    item.NumberOfDistinctFanSpeedValuesError = string.Empty;
                }

                // Validation for QvDp Points
                this.ValidateQvDp();

                // Each row's messages are merged into one tooltip text, one message per line.
                foreach (QvDpPointsFanVM rows in this.FanVariantVM.QvDpPointsCurrentVMs)
                {
                    string errors = string.Empty;
                    MCCommonUtils.JoinStringsWithCR(ref errors, rows.EqualFlowError);
                    MCCommonUtils.JoinStringsWithCR(ref errors, rows.MinimumValuePairError);
                    MCCommonUtils.JoinStringsWithCR(ref errors, rows.NumberOfDistinctFanSpeedValuesError);
                    MCCommonUtils.JoinStringsWithCR(ref errors, rows.ZeroValueError);
                    rows.IndependentRowError = errors;
                }

                // The flag is reset and then set if any row has a merged error.
                // CheckSummaryValidationErrors reads it.
                FanVariantVM.IsQvdpValidationErrors = false;
                foreach (var item in this.fanVariantVM.QvDpPointsCurrentVMs)
                {
                    if (item.IndependentRowError != null && !item.IndependentRowError.Equals(string.Empty))
                    {
                        FanVariantVM.IsQvdpValidationErrors = true;
                        break;
                    }
                }
                FanVariantVM.CheckSummaryValidationErrors();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ViewModel.
        /// </summary>
        /// <param name="sender">QVFanVM object.</param>
        /// <param name="e">PropertyChangedEventArgs object.</param>
        private void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IndependentRowError is excluded because ValidationHandler sets it. Reacting to it
            // would start validation again without end.
            if (!e.PropertyName.Equals("IndependentRowError"))
            {
                // Deferred at Background priority so the edit and its bindings finish first.
                // Several quick edits queue several runs.
                this.fanVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new Action(this.ValidationHandler), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Method for QvDpPOints validation.
        /// </summary>
        private void ValidateQvDp()
        {
            // ZeroError
            string zeroError = this.ValidateZeroAndNegative(nameof(this.Qv), this);
            string pressureZeroError = this.ValidateZeroAndNegative(nameof(this.Dp), this);
            string fanSpeedZeroError = this.ValidateZeroAndNegative(nameof(this.FanSpeed), this);
            string voltageZeroError = this.ValidateZeroAndNegative(nameof(this.Voltage), this);
            String fullZeroErrorString = String.Empty;
            MCCommonUtils.JoinStringsWithCR(ref fullZeroErrorString, zeroError);
            MCCommonUtils.JoinStringsWithCR(ref fullZeroErrorString, pressureZeroError);
            MCCommonUtils.JoinStringsWithCR(ref fullZeroErrorString, fanSpeedZeroError);
            MCCommonUtils.JoinStringsWithCR(ref fullZeroErrorString, voltageZeroError);
            ZeroValueError = fullZeroErrorString;

            // Equal flow error
            if (!FanVariantVM.IsConstantFlowFan)
            {
                // Flows only conflict among rows with the same fan speed, so each distinct speed,
                // including -999f, is checked on its own. Constant-flow fans skip this check.
                IEnumerable<float> distinctFanSpeed = this.FanVariantVM.QvDpPointsCurrentVMs.Select(q => q.QvDpPointsGeneral.FanSpeed).Distinct();
                foreach (var speed in distinctFanSpeed)
                {
                    this.ValidateForEqualFlow(speed);
                }
            }

            // Minimum Value pair error
            this.ValidateForMinimumValuePairs();

            // Minimum two fan speed error
            this.ValidateForAtLeastTwoFanSpeeds();
        }

        /// <summary>
        /// Check for changes in Qv Dp points.
        /// </summary>
        private void CheckChanges()
        {
            // Checking for changes in QvDp points
            if (!checkFanChanges.IsDisableChangeChecking)
            {
                // The structure whose change state is updated depends on the selected sound tab.
                // The supply or outdoor tab selects FAN_SUPPLY, the extract or exhaust tab FAN_EXTRACT.
                if (this.FanVariantVM.IsSoundSupplyTabSelected || this.fanVariantVM.IsSoundOutdoorTabSelected)
                {
                    checkFanChanges.CheckQvDpPointsChangesFan(FanVariantVM.StructTypes.FAN_SUPPLY);
                }

                if (this.FanVariantVM.IsSoundExtractTabSelected || this.fanVariantVM.IsSoundExhaustTabSelected)
                {
                    checkFanChanges.CheckQvDpPointsChangesFan(FanVariantVM.StructTypes.FAN_EXTRACT);
                }
            }
        }
        #endregion methods
    }
}
