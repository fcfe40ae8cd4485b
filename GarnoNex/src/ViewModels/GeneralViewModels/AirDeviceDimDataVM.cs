/*
 * Shows the four limits of the current variant's AirDeviceDimData attribute (flow min/max and
 * pressure min/max) as dot-decimal text, and writes typed numbers back into that attribute. Each
 * getter reads the attribute afresh, and each setter goes through SetDimValue, which stores the
 * number, runs change checking and raises a change notification. OnValidate routes a flow or
 * pressure property to ValidateFlow or ValidatePressure, notifies the partner limit, and calls
 * ValidateByClass. ValidateByClass combines the last error text of both groups into a flag on the
 * current variant view model, chosen by the current base class.
 */
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using System;
using System.Globalization;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class AirDeviceDimDataVM : BaseVM
    {
        /// <summary>
        /// Gives access to the current base class and the current variant view model, which the
        /// validation and ValidateByClass read.
        /// </summary>
        MainVM mainVM;
        /// <summary>
        /// Holds the attribute that every getter, the setter helper and the AirDeviceDimData
        /// property read.
        /// </summary>
        MCDatabaseController.Models.Variant variant;
        /// <summary>
        /// Runs attribute change checking after each stored number, unless its
        /// IsDisableChangeChecking flag is set.
        /// </summary>
        CheckChanges checkChanges;

        public AirDeviceDimDataVM(MainVM mainVM, MCDatabaseController.Models.Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }

        public AirDeviceDimData AirDeviceDimData
        {
            get
            {
                // The "as" cast yields null when the stored value is not an AirDeviceDimData, and
                // the text properties then show an empty string.
                return variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
            }
        }

        public string Qvmin
        {
            get
            {
                string flow = string.Empty;
                AirDeviceDimData cAirDeviceDimData = variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
                if(cAirDeviceDimData != null)
                {
                    // "0.########" shows up to eight decimals with no trailing zeros and no
                    // grouping, and the culture's decimal comma is turned into a dot, so 12.5
                    // under a comma culture reads "12.5" rather than "12,5".
                    flow = string.Format("{0}", String.Format("{0:0.########}", cAirDeviceDimData.qvmin)).Replace(",", ".");
                }
                return flow;
            }
            // The lambda picks which field SetDimValue writes, so the four setters share one
            // store, check and notify path.
            set => SetDimValue(value, (data, number) => data.qvmin = number, nameof(Qvmin));
        }

        public string Qvmax
        {
            get
            {
                string flow = string.Empty;
                AirDeviceDimData cAirDeviceDimData = variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
                if (cAirDeviceDimData != null)
                {
                    flow = string.Format("{0}", String.Format("{0:0.########}", cAirDeviceDimData.qvmax)).Replace(",", ".");
                }
                return flow;
            }
            set => SetDimValue(value, (data, number) => data.qvmax = number, nameof(Qvmax));
        }

        public string Dpmin
        {
            get
            {
                string pressure = string.Empty;
                AirDeviceDimData cAirDeviceDimData = variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
                if (cAirDeviceDimData != null)
                {
                    pressure = string.Format("{0}", String.Format("{0:0.########}", cAirDeviceDimData.dpmin)).Replace(",", ".");
                }
                return pressure;
            }
            set => SetDimValue(value, (data, number) => data.dpmin = number, nameof(Dpmin));
        }

        public string Dpmax
        {
            get
            {
                string pressure = string.Empty;
                AirDeviceDimData cAirDeviceDimData = variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
                if (cAirDeviceDimData != null)
                {
                    pressure = string.Format("{0}", String.Format("{0:0.########}", cAirDeviceDimData.dpmax)).Replace(",", ".");
                }
                return pressure;
            }
            set => SetDimValue(value, (data, number) => data.dpmax = number, nameof(Dpmax));
        }

        /// <summary>
        /// Stores a typed number in the variant's AirDeviceDimData (a text that is no number
        /// stores nothing), checks the change and shows the stored value again.
        /// </summary>
        private void SetDimValue(string text, Action<AirDeviceDimData, float> store, string propertyName)
        {
            AirDeviceDimData cAirDeviceDimData = variant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
            // A null result means the text is not a number, and nothing is stored.
            float? number = Utils.MCCommonUtils.ParseNumber(text);
            if (cAirDeviceDimData != null && number.HasValue)
            {
                store(cAirDeviceDimData, number.Value);
                // Writes the changed object back through SetValue after the field is set, so the
                // attribute holds the new limit before change checking looks at it.
                variant.Attributes["AirDeviceDimData"].SetValue<object>(cAirDeviceDimData);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
            // This runs even when nothing was stored, so the binding reads the getter again and
            // the field shows the stored value instead of rejected text.
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Parses both flow limits from their getters, then lets later checks overwrite earlier
        /// ones, so only the last error found is returned. The result is also kept for
        /// ValidateByClass.
        /// </summary>
        public string ValidateFlow(string propertyName)
        {
            string errors = string.Empty;

            Double minDouble;
            // The getters emit dots, so parsing uses the invariant culture. An empty getter (no
            // dim data) fails here, leaves minDouble at 0 and sets the number error.
            if (!Double.TryParse(Qvmin.Replace(",","."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minDouble))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }
            Double maxDouble;
            if (!Double.TryParse(Qvmax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxDouble))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            // Each message the validator returns replaces the previous text. With both
            // PARAMETERS_EQUAL and PARAMETER_NEGATiVE in the list, the text ends as the one for
            // the later entry.
            DeviceDimDataValidator.ValidateFlowMin((float)minDouble, (float)maxDouble, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETERS_EQUAL:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_MINIMUM_LARGER:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_NEGATiVE:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                }
            });

            // The zero check applies only to the limit being validated, and it is skipped for the
            // Fan class. For a non-fan with Qvmin 0 the zero tooltip replaces any earlier error.
            if (propertyName.Equals("Qvmin"))
            {
                if(mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    var result = DeviceDimDataValidator.ValidateZeroFlow((float)minDouble);
                    if (result == MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_ZERO)
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }
            }
            if (propertyName.Equals("Qvmax"))
            {
                if(mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    var result = DeviceDimDataValidator.ValidateZeroFlow((float)maxDouble);
                    if (result == MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_ZERO)
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }              
            }
            flowValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Works the same way as ValidateFlow on Dpmin and Dpmax, except that the zero check goes
        /// through GeneralValidations.ValidateForZero and its SimpleErrorMessage.
        /// </summary>
        public string ValidatePressure(string propertyName)
        {
            string errors = string.Empty;

            Double minDouble;
            if (!Double.TryParse(Dpmin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minDouble))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }
            Double maxDouble;
            if (!Double.TryParse(Dpmax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxDouble))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            DeviceDimDataValidator.ValidatePressureMin((float)minDouble, (float)maxDouble, true).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETERS_EQUAL:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_MINIMUM_LARGER:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_NEGATiVE:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                }
            });

            if (propertyName.Equals("Dpmin"))
            {
                if(mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    // The empty string passed here is the second argument of ValidateForZero, and
                    // only the message enum of the result is compared.
                    var result = MCDatabaseValidator.Validators.GeneralValidations.ValidateForZero((float)minDouble, string.Empty);
                    if (result.SimpleErrorMessage == MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_ZERO)
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }
            }
            if (propertyName.Equals("Dpmax"))
            {
                if(mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    var result = MCDatabaseValidator.Validators.GeneralValidations.ValidateForZero((float)maxDouble, string.Empty);
                    if (result.SimpleErrorMessage == MCDatabaseValidator.ValidatorEnums.ErrorMessage.PARAMETER_ZERO)
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }
            }
            // Kept so that ValidateByClass can judge pressure errors even when only a flow
            // property was validated.
            pressureValidationErrors = errors;
            return errors;

        }

        /// <summary>
        /// These fields start as null. Since null + null concatenates to an empty string in C#, the
        /// error flag stays false until some validation stores text.
        /// </summary>
        string flowValidationErrors;
        string pressureValidationErrors;

        /// <summary>
        /// Guards OnValidate against notifying back and forth between a min and a max property.
        /// </summary>
        bool isValidationRunning = false;

        /// <summary>
        /// Casts the current variant view model according to the base class, so a view model of
        /// another type throws InvalidCastException. Base classes not listed leave every flag
        /// untouched.
        /// </summary>
        public void ValidateByClass()
        {
            switch (mainVM.CurrentClass.QbaseClass)  
            {
                case BaseClassBelvilix.Fan:
                    ViewModels.VariantViewModels.FanVariantVM fanVM = (ViewModels.VariantViewModels.FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                    // The flag is true when either group's last validation left any text, for
                    // example flow "" and pressure "Tooltip_Value_Zero" text.
                    fanVM.IsAirDeviceDimDataValidationErrors = !(flowValidationErrors + pressureValidationErrors).Equals(string.Empty);
                    fanVM.CheckSummaryValidationErrors();
                    break;
                case BaseClassBelvilix.AirDeviceWithIO:
                case BaseClassBelvilix.AirDevice:
                case BaseClassBelvilix.Silencer:
                case BaseClassBelvilix.AirTerminalDevice:
                case BaseClassBelvilix.RadialFan:
                case BaseClassBelvilix.Group:
                    ViewModels.VariantViewModels.GeneralVentilationVariantVM generalVM = (ViewModels.VariantViewModels.GeneralVentilationVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                    generalVM.IsAirDeviceDimDataValidationErrors = !(flowValidationErrors + pressureValidationErrors).Equals(string.Empty);
                    generalVM.CheckSummaryValidationErrors();
                    break;

            }
        }

        /// <summary>
        /// Flow and pressure properties are validated as pairs, because a min error such as "min
        /// larger than max" depends on the max too.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string result;

            if (propertyName.Equals("Qvmin") || propertyName.Equals("Qvmax"))
            {
                result = this.ValidateFlow(propertyName);
                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    // Notifies the partner limit so its shown error is refreshed as well. If that
                    // leads back into OnValidate, the flag stops the partner from notifying this
                    // property again.
                    NotifyPropertyChanged(propertyName.Equals("Qvmin") ? "Qvmax" : "Qvmin");
                    this.isValidationRunning = false;
                }
                // Runs after the group's error field is updated, so the summary flag sees the new
                // text.
                ValidateByClass();
                return result;
            }
            else if (propertyName.Equals("Dpmin") || propertyName.Equals("Dpmax"))
            {
                result = this.ValidatePressure(propertyName);
                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged(propertyName.Equals("Dpmin") ? "Dpmax" : "Dpmin");
                    this.isValidationRunning = false;
                }
                ValidateByClass();
                return result;
            }

            // Any other property only refreshes the summary flag from the stored error texts and
            // reports no error of its own.
            ValidateByClass();
            return string.Empty;
        }
    }
}
