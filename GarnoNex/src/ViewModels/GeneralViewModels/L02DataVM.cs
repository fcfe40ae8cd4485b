/*
 * Binds a variant's attribute dictionary to editable fields for flow limits, a temperature
 * difference and a Coanda setting. Getters read the named attributes and turn them into strings or
 * flags; for missing or null values they return an empty string, "-1" or false. Setters parse the
 * text, then either store it or clear the attribute. They raise change notifications for the field
 * and for any flag derived from it, then run change checking unless it is disabled. Both flow
 * limits share SetLimit and are validated together. Validating one limit notifies the other, so a
 * min/max conflict shows on both fields.
 */
using System;
using System.Globalization;
using System.Linq;
using MCDatabaseController.Models;
using GarnoNex.Interfaces;
using MCDatabaseController.Models.OverridedMagiQpd;
using OverridedMagiQpd = MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using GarnoNex.Utils;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class L02DataVM : BaseVM
    {
        private readonly MainVM mainVM;
        private readonly Variant variant;
        /// <summary>
        /// Used only by SetLimit; the temperature and Coanda setters check changes through
        /// mainVM.CheckChanges instead.
        /// </summary>
        private readonly CheckChanges checkChanges;
        /// <summary>
        /// Set while the other flow limit is being notified, so validation of that limit does not
        /// notify back and start a loop.
        /// </summary>
        private bool isValidationRunning = false;

        #region ctor

        public L02DataVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns null when the stored value is not an L02Limits object.
        /// </summary>
        public OverridedMagiQpd.L02Limits L02Limits => variant.Attributes["L02Limits"].GetValue<object>() as OverridedMagiQpd.L02Limits;

        /// <summary>
        /// Get and set L02Min value from and to quickproduct.
        /// </summary>
        public string L02Min
        {
            get
            {
                var result = string.Empty;

                // With no "L02Limits" key the field shows empty and nothing is created.
                if (variant.Attributes.ContainsKey("L02Limits"))
                {
                    OverridedMagiQpd.L02Limits limits;
                    // A key whose value is null gets a default L02Limits stored in it, so reading
                    // the field can change the variant.
                    if ((limits = (variant.Attributes["L02Limits"]?.GetValue<object>() as OverridedMagiQpd.L02Limits)) != null)
                    {
                        // "0.########" keeps up to eight decimals and drops trailing zeros, so
                        // 12.5 shows as "12.5"; the Replace turns a culture's decimal comma into a
                        // dot.
                        result = $"{limits.L02Min:0.########}".Replace(",", ".");
                    }
                    else
                    {
                        limits = new OverridedMagiQpd.L02Limits();
                        variant.Attributes["L02Limits"].SetValue<object>(limits);
                        result = $"{limits.L02Min:0.########}".Replace(",", ".");
                        // Called only after a default L02Limits has been stored, so the new object
                        // goes through the variant's pre-save update.
                        variant.VariantUpdateBeforeSave();
                    }
                }

                return result;
            }
            set => SetLimit(value, (limits, number) => limits.L02Min = number, nameof(L02Min));
        }

        /// <summary>
        /// Get and set L02Max value from and to quickproduct.
        /// </summary>
        public string L02Max
        {
            get
            {
                var result = string.Empty;

                if (variant.Attributes.ContainsKey("L02Limits"))
                {
                    OverridedMagiQpd.L02Limits limits;
                    // Same read-or-create path as L02Min, formatting the maximum instead.
                    if ((limits = (variant.Attributes["L02Limits"].GetValue<object>() as OverridedMagiQpd.L02Limits)) != null)
                    {
                        result = $"{limits.L02Max:0.########}".Replace(",", ".");
                    }
                    else
                    {
                        limits = new OverridedMagiQpd.L02Limits();
                        variant.Attributes["L02Limits"].SetValue<object>(limits);
                        result = $"{limits.L02Max:0.########}".Replace(",", ".");
                        variant.VariantUpdateBeforeSave();
                    }
                }

                return result;
            }
            set => SetLimit(value, (limits, number) => limits.L02Max = number, nameof(L02Max));
        }

        /// <summary>
        /// Stores a typed number in the variant's L02Limits (a text that is no number stores
        /// nothing), checks the change and shows the stored value again.
        /// </summary>
        private void SetLimit(string text, Action<OverridedMagiQpd.L02Limits, float> store, string propertyName)
        {
            float? number = MCCommonUtils.ParseNumber(text);
            if (variant.Attributes.ContainsKey("L02Limits") && number.HasValue)
            {
                // A null stored value is replaced by a new L02Limits, so the first edit to either
                // limit still has an object to write into.
                OverridedMagiQpd.L02Limits limits = variant.Attributes["L02Limits"].GetValue<object>() as OverridedMagiQpd.L02Limits ?? new OverridedMagiQpd.L02Limits();
                store(limits, number.Value);
                variant.Attributes["L02Limits"].SetValue<object>(limits);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
            // Raised even when nothing was stored, so the view reads the attribute again and
            // replaces rejected text with the stored number.
            NotifyPropertyChanged(propertyName);
        }

        public string TempDiff_C
        {
            get
            {
                if (variant.Attributes.ContainsKey("tempDiff_C"))
                {
                    var result = variant.Attributes["tempDiff_C"].GetValue<object>();
                    if (result != null)
                    {
                        // The stored value must be a boxed short, or this unboxing throws.
                        return ((short)result).ToString();
                    }
                }

                return "";
            }
            set
            {
                // Empty or non-numeric text clears the attribute, so "" removes the temperature
                // difference and "5" stores 5.
                if (short.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var t))
                {
                    variant.SetAttributeValueAccordingToAttributeType("tempDiff_C", t);
                }
                else
                {
                    variant.ClearAttributeSafe("tempDiff_C");
                }

                // IsDTinDiagram is computed from tempDiff_C, so it must be raised whenever the
                // value is stored or cleared.
                NotifyPropertyChanged("IsDTinDiagram");
                NotifyPropertyChanged("TempDiff_C");
                if (!mainVM.CheckChanges.IsDisableChangeChecking)
                {
                    mainVM.CheckChanges.CheckAttributeChanges();
                }
            }
        }

        public bool IsDTinDiagram
        {
            get
            {
                if (variant.Attributes.ContainsKey("tempDiff_C"))
                {
                    var result = variant.Attributes["tempDiff_C"].GetValue<object>();
                    if (result != null)
                    {
                        var firstValue = (short)result;
                        // Any stored value of 0 or more turns the flag on; -1 or lower, or a
                        // cleared attribute, turns it off.
                        return firstValue > -1;
                    }
                }
                return false;
            }
            set
            {
                // Checking stores 0 through TempDiff_C and unchecking clears it, so both paths
                // also run the notifications and change checking in that setter.
                if (value)
                {
                    TempDiff_C = "0";
                }
                else
                {
                    TempDiff_C = "";
                }
            }
        }

        public bool IsNonAdjustableThorwLength1
        {
            get
            {
                if (variant.Attributes.ContainsKey("kQvL02Points"))
                {
                    var collection = variant.Attributes["kQvL02Points"].GetValue<object[]>();
                    if (collection != null)
                    {
                        // The two throw-length getters are exact opposites: a non-null
                        // kQvL02Points array makes this one false and the next one true.
                        return false;
                    }
                }
                return true;
            }
            set
            {
                // The assigned value is discarded; setting only raises notifications for the two
                // names given here.
                NotifyPropertyChanged("IsAdjustableThorwLength");
                NotifyPropertyChanged("IsNonAdjustableThorwLength");
            }
        }

        public bool IsAdjustableThorwLength1
        {
            get
            {
                if (variant.Attributes.ContainsKey("kQvL02Points"))
                {
                    var collection = variant.Attributes["kQvL02Points"].GetValue<object[]>();
                    if (collection != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                NotifyPropertyChanged("IsAdjustableThorwLength");
                NotifyPropertyChanged("IsNonAdjustableThorwLength");
            }
        }

        public bool IsCoandaAvailable
        {
            get
            {
                if (variant.Attributes.ContainsKey("Coanda"))
                {
                    var result = variant.Attributes["Coanda"].GetValue<object>();
                    if (result != null)
                    {
                        // Any non-null Coanda value counts as available, including 0.
                        return true;
                    }
                }
                return false;
            }
            set
            {
                if (value)
                {
                    // Checking stores byte 1 through the Coanda setter, and unchecking passes ""
                    // to it, which clears the attribute.
                    Coanda = "1";
                }
                else
                {
                    Coanda = "";
                }
            }
        }

        public string Coanda
        {
            get
            {
                if (variant.Attributes.ContainsKey("Coanda"))
                {
                    var result = variant.Attributes["Coanda"].GetValue<object>();
                    if (result != null)
                    {
                        // The stored value must be a boxed byte, or this unboxing throws.
                        return ((byte)result).ToString();
                    }
                }
                // "-1" is returned when the attribute is missing or null.
                return "-1";
            }
            set
            {
                // Text outside 0–255 or non-numeric text fails the byte parse, so the attribute is
                // cleared.
                if (byte.TryParse(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var t))
                {
                    variant.SetAttributeValueAccordingToAttributeType("Coanda", t);
                }
                else
                {
                    variant.ClearAttributeSafe("Coanda");
                }

                NotifyPropertyChanged("Coanda");
                NotifyPropertyChanged("IsCoandaAvailable");
                if (!mainVM.CheckChanges.IsDisableChangeChecking)
                {
                    mainVM.CheckChanges.CheckAttributeChanges();
                }
            }
        }


        #endregion Properties

        #region Validation

        public string ValidateFlow(string propertyName)
        {
            var errors = string.Empty;

            // Reads both limits through their getters. A limit that does not parse is treated as 0
            // and sets the number message. Later checks overwrite errors, so only the last message
            // found is returned.
            if (!double.TryParse(L02Min.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double minimumFlow))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }
            if (!double.TryParse(L02Max.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double maximumFlow))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            // Each error code from the min/max check maps to one tooltip, and a later code
            // replaces an earlier one; for example, min 5 and max 3 would give the
            // min-larger-than-max message.
            DeviceDimDataValidator.ValidateFlowMin((float)minimumFlow, (float)maximumFlow, true).SimpleErrorMessageList.ForEach((result) =>
            {
                switch (result)
                {
                    case ErrorMessage.ValuesEqual:
                        errors = App.LocalStr("Tooltip_Values_Equal");
                        break;
                    case ErrorMessage.MinLargerThanMax:
                        errors = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                        break;
                    case ErrorMessage.ValueCantBeNegative:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    default:
                        break;
                }
            });

            //Separate zero validation since VAV is the only AHU family that accepts zero value
            //enumeration 4277825 is fan
            if (propertyName.Equals("L02Min"))
            {
                // The zero check applies only to the field being validated and is skipped for the
                // Fan base class; its message replaces anything set above.
                if (mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    if (DeviceDimDataValidator.ValidateZeroFlow((float)minimumFlow).Equals(ErrorMessage.ValueCantBeZero))
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }
            }

            if (propertyName.Equals("L02Max"))
            {
                if (mainVM.CurrentClass.QbaseClass != BaseClassBelvilix.Fan)
                {
                    if (DeviceDimDataValidator.ValidateZeroFlow((float)maximumFlow).Equals(ErrorMessage.ValueCantBeZero))
                    {
                        errors = App.LocalStr("Tooltip_Value_Zero");
                    }
                }

            }

            return errors;
        }


        #endregion

        #region Variant functions
        public void ValidateByClass()
        {
        }
        /// <inheritdoc />
        protected override string OnValidate(string propertyName)
        {
            // Only the two flow limits are validated; every other property reports no error.
            if (propertyName.Equals("L02Min") || propertyName.Equals("L02Max"))
            {
                var validationErrors = ValidateFlow(propertyName);

                // Notifying the other limit lets its error update for the same min/max pair; the
                // flag stops a nested OnValidate, reached during that notification, from notifying
                // back.
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged(propertyName.Equals("L02Min") ? "L02Max" : "L02Min");
                    isValidationRunning = false;
                }

                ValidateByClass();
                return validationErrors;
            }
            else
            {
                ValidateByClass();
                return string.Empty;
            }
        }

        #endregion

    }
}
