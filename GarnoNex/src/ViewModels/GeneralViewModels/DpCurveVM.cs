/*
 * Edits and validates a single pair of values, Qv and Dp, kept as a DpCurve object in the
 * "DpCurve" attribute of the variant that belongs to an OtherDeviceVariantVM. The Qv and Dp
 * properties convert between that object and text, and a stored -999 is shown as an empty string.
 * The setters write parsed input back, copy a lone value into the missing partner and run change
 * checking. OnValidate routes to ValidateQv or ValidateDp. Their stored messages are used by
 * ValidateByClass to set an error flag on the owning variant view model and a combined row
 * message.
 */
using System;
using System.Globalization;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using GarnoNex.Utils;
using System.Windows.Controls;
using System.Windows;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Enums;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DpCurveVM : BaseVM
    {
        /// <summary>
        /// Owner of the edited variant. It gives access to the attribute store, the validation
        /// flags and MainVM.
        /// </summary>
        private OtherDeviceVariantVM otherDeviceVariantVm;
        private CheckChanges checkChanges;
        /// <summary>
        /// Guard so that the re-notification raised inside OnValidate cannot start a second round.
        /// </summary>
        bool isValidationRunning;
        /// <summary>
        /// Last messages from ValidateQv and ValidateDp. They are null until first validated, and
        /// ValidateByClass treats null like an empty string.
        /// </summary>
        private string qvvalidationerrors;
        private string dpvalidationerrors;
        public DpCurveVM(OtherDeviceVariantVM otherDeviceVariantVM, CheckChanges checkChanges)
        {
            otherDeviceVariantVm = otherDeviceVariantVM;
            this.checkChanges = checkChanges;
        }

        #region Props

        /// <summary>
        /// Text of the curve's Qv value. It is empty when no DpCurve is stored or its Qv is -999.
        /// At most eight decimals are shown, without trailing zeros, and a culture decimal comma
        /// becomes a dot, so 2.5 shows as "2.5" and 3 shows as "3".
        /// </summary>
        public string Qv
        {
            get
            {
                string qv = string.Empty;
                var dpCurve = otherDeviceVariantVm.Variant.Attributes["DpCurve"].GetValue<object>() as DpCurve;
                if (dpCurve != null)
                {
                    if (dpCurve.Qv != -999)
                    {
                        qv = string.Format("{0:0.########}", dpCurve.Qv).Replace(",", ".");
                    }
                }
                return qv;
            }
            set
            {
                float qv;
                // A comma is accepted as the decimal mark: "1,25" parses as 1.25. Text that does
                // not parse leaves the stored curve unchanged, but the rest of the setter still
                // runs.
                bool isParsed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out qv);

                var dpCurve = otherDeviceVariantVm.Variant.Attributes["DpCurve"].GetValue<object>() as DpCurve;
                if (isParsed)
                {
                    // A missing curve is created on the first valid input and written back through
                    // SetValue, so the attribute then holds it.
                    if (dpCurve == null)
                    {
                        dpCurve = new DpCurve();
                    }

                    dpCurve.Qv = qv;
                    otherDeviceVariantVm.Variant.Attributes["DpCurve"].SetValue<object>(dpCurve);
                }
                
                // Fills the partner value when it is still -999. Example: entering 4 for Qv on a
                // curve whose Dp is -999 sets Dp to 4 as well.
                this.SetEqualValuesIfAnotherMissing();

                // Change tracking and the DpCurve button refresh are skipped while checkChanges
                // has checking disabled.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                    otherDeviceVariantVm.CheckIfDpCurveButtonsEnabled();
                }

                NotifyPropertyChanged("Qv");
            }
        }

        /// <summary>
        /// Same conversion as Qv, applied to the curve's Dp value.
        /// </summary>
        public string Dp
        {
            get
            {
                string dp = string.Empty;
                var dpCurve = otherDeviceVariantVm.Variant.Attributes["DpCurve"].GetValue<object>() as DpCurve;
                if (dpCurve != null)
                {
                    if (dpCurve.Dp != -999)
                    {
                        dp = string.Format("{0:0.########}", dpCurve.Dp).Replace(",", ".");
                    }
                }

                return dp;
            }
            set
            {
                float dp;
                bool isParsed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out dp);

                var dpCurve = otherDeviceVariantVm.Variant.Attributes["DpCurve"].GetValue<object>() as DpCurve;
                if (isParsed)
                {
                    if (dpCurve == null)
                    {
                        dpCurve = new DpCurve();
                    }

                    dpCurve.Dp = dp;
                    otherDeviceVariantVm.Variant.Attributes["DpCurve"].SetValue<object>(dpCurve);
                }
                
                this.SetEqualValuesIfAnotherMissing();

                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                    otherDeviceVariantVm.CheckIfDpCurveButtonsEnabled();
                }

                NotifyPropertyChanged("Dp");
            }
        }

        /// <summary>
        /// Combined message for the row, set by ValidateByClass and kept in the base class property
        /// store.
        /// </summary>
        public string IndependentRowError
        {
            get { return PropertyValue<string>("IndependentRowError"); }
            set { SetPropertyValue<string>("IndependentRowError", value); }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns the localized message for Qv, or an empty string. An empty Qv, which is how a
        /// missing or -999 value is shown, fails to parse and produces no error, so only parsed
        /// values reach DpCurveValidator. Only the zero and negative codes are mapped, and the last
        /// mapped code wins.
        /// </summary>
        public string ValidateQv()
        {
            var errors = string.Empty;

            double qv;
            var isQvOk = double.TryParse(this.Qv.Replace(",", "."), System.Globalization.NumberStyles.Any,
                                         System.Globalization.NumberFormatInfo.InvariantInfo, out qv);
            if (isQvOk)
            {
                var result = DpCurveValidator.ValidateQvDp((float) qv, MCDatabaseValidator.ValidatorEnums.ValidationTarget.qv);
                result.SimpleErrorMessageList.ForEach(res =>
                {
                    switch (res)
                    {
                        case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero:
                            errors = App.LocalStr("Tooltip_ValueForFlowCantBeZero"); 
                            break;

                        case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                            errors = App.LocalStr("Tooltip_Value_Negative");
                            break;
                    }
                });
            }
            
            this.qvvalidationerrors = errors;
            return errors;
        }

        /// <summary>
        /// Same as ValidateQv, applied to Dp, with a zero-value message specific to Dp.
        /// </summary>
        public string ValidateDp()
        {
            var errors = string.Empty;

            //ParseValues from inputs
            double dp;
            var isDpOk = double.TryParse(this.Dp.Replace(",", "."), System.Globalization.NumberStyles.Any,
                                         System.Globalization.NumberFormatInfo.InvariantInfo, out dp);
            if (isDpOk)
            {
                //try  validate
                var result = DpCurveValidator.ValidateQvDp((float)dp, MCDatabaseValidator.ValidatorEnums.ValidationTarget.dp);
                result.SimpleErrorMessageList.ForEach(res =>
                {
                    switch (res)
                    {
                        case MCDatabaseValidator.ValidatorEnums.ErrorMessage.ValueCouldNotBeZero: 
                            errors = App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                            break;

                        case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NegativeValue:
                            errors = App.LocalStr("Tooltip_Value_Negative");
                            break;
                    }
                });
            }
            
            this.dpvalidationerrors = errors;
            return errors;
        }

        /// <summary>
        /// Validation Entrypoint for qv and dp
        /// </summary>
        public void ValidateByClass()
        {
            //Entscheidung, welche Gültigkeit bekommt die Variante
            bool hasErrors = !(this.qvvalidationerrors + this.dpvalidationerrors).Equals(string.Empty);

            // Nothing is updated while MainVM has no current class or no current product.
            if (otherDeviceVariantVm.MainVM.CurrentClass != null && otherDeviceVariantVm.MainVM.CurrentProductVM != null)
            {
                // The flag is set before the summary check, so the check sees the new state.
                otherDeviceVariantVm.IsDpCurvesValidationErrors = hasErrors;
                otherDeviceVariantVm.CheckSummaryValidationErrors();

                // The row message is rebuilt only when the technical grid has children. Otherwise
                // IndependentRowError keeps its previous value.
                if (otherDeviceVariantVm.MainVM.MainV.TechnicalGrid.Children.Count > 0)
                {
                    var errorsDependentRow = string.Empty;
                    // Starts from an empty string and adds the Qv message, then the Dp message,
                    // through MCCommonUtils.JoinStringsWithCR.
                    MCCommonUtils.JoinStringsWithCR(ref errorsDependentRow, this.qvvalidationerrors);
                    MCCommonUtils.JoinStringsWithCR(ref errorsDependentRow, this.dpvalidationerrors);

                    IndependentRowError = errorsDependentRow;
                }
            }
        }
        /// <summary>
        /// Validation hook. It validates Qv or Dp, then raises one change notification for that
        /// same property, and isValidationRunning stops a re-entrant call from raising it again.
        /// ValidateByClass runs for every property name, so the variant flag and the row message
        /// stay current.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            var errors = string.Empty;
            if (propertyName.Equals("Qv"))
            {
                errors = ValidateQv();
                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("Qv");
                    this.isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("Dp"))
            {
                errors = ValidateDp();

                if (!this.isValidationRunning)
                {
                    this.isValidationRunning = true;
                    NotifyPropertyChanged("Dp");
                    this.isValidationRunning = false;
                }
            }

            ValidateByClass();

            return errors;
        }

        /// <summary>
        /// Changes the stored DpCurve object in place. When exactly one of Qv and Dp is -999, that
        /// value is replaced by the other one and its property is re-notified. If both are -999, or
        /// neither is, the curve is left as it is. The direct cast throws if the attribute holds an
        /// object that is not a DpCurve, unlike the as casts in the properties.
        /// </summary>
        private void SetEqualValuesIfAnotherMissing()
        {
            var dpCurve = ((DpCurve) otherDeviceVariantVm.Variant.Attributes["DpCurve"].GetValue<object>()); 

            if (dpCurve != null)
            {
                if (dpCurve.Dp != -999 && dpCurve.Qv == -999)
                {
                    dpCurve.Qv = dpCurve.Dp;
                    NotifyPropertyChanged("Qv");
                }
                // Checked after the first branch. If that branch has just copied Dp into Qv, both
                // values are set and this branch is skipped.
                if (dpCurve.Qv != -999 && dpCurve.Dp == -999)
                {
                    dpCurve.Dp = dpCurve.Qv;
                    NotifyPropertyChanged("Dp");
                }
            }
        }
        #endregion
    }
}
