/*
 * Validates a pressure range entered as two text bounds, PressureMin and PressureMax, and reports
 * the result to the variant being edited. OnValidate runs the checks for the changed bound, caches
 * each check's result in its own field and returns the messages joined. ValidateByClass then folds
 * the four cached results into one flag on a balancing valve variant. Values have commas turned
 * into dots and are parsed with the invariant culture, and text that does not parse raises no
 * error.
 */
using System;
using System.Globalization;
using System.Linq;
using GarnoNex.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class PressureRangeVM : BaseVM
    {
        VariantViewModels.VariantVM variantVM;
        CheckChanges checkChanges;

        /// <summary>
        /// Set only while OnValidate raises its own change notification. If that notification leads
        /// back into OnValidate, the nested call skips notifying again, so the loop ends after one
        /// round.
        /// </summary>
        bool isValidationRunning = false;
        /// <summary>
        /// Latest result of each check, where empty or null means no error. These are kept between
        /// calls, so a change to one bound still counts errors last found on the other.
        /// </summary>
        string pressureMinValidationErrors = null;
        string pressureMaxValidationErrors = null;
        string pressureMinHigherThanMaxError = null;
        string pressureMinEqualMaxError = null;

        public PressureRangeVM(VariantViewModels.VariantVM variantVM, CheckChanges checkChanges)
        {
            this.variantVM = variantVM;
            this.checkChanges = checkChanges;
        }

        public void NotifyPressureRange()
        {
            NotifyPropertyChanged("PressureMax");
            NotifyPropertyChanged("PressureMin");
        }

        /// <summary>
        /// Acts only when a class and a product are current and the class is the balancing valve
        /// class. Joining the four cached results gives a non-empty string if any check failed, and
        /// C# treats null pieces as empty. It must run after the checks so the cache is current.
        /// </summary>
        public void ValidateByClass()
        {
            if (variantVM.MainVM.CurrentClass != null && variantVM.MainVM.CurrentProductVM != null)
            {
                switch (variantVM.MainVM.CurrentClass.QbaseClass)
                {
                    case MCDatabaseController.Models.CDataInfo.BalancingValve.ClassID:

                        VariantViewModels.BalancingValveVariantVM balancingValveVariantVM = variantVM.MainVM.CurrentProductVM.CurrentVariantVM as VariantViewModels.BalancingValveVariantVM;
                        if (balancingValveVariantVM != null)
                        {
                            balancingValveVariantVM.IsPressureRangeValidationErrors = !String.IsNullOrEmpty(pressureMaxValidationErrors + pressureMinValidationErrors + pressureMinEqualMaxError + pressureMinHigherThanMaxError);
                            balancingValveVariantVM.CheckSummaryValidationErrors();
                        }

                        break;
                }
            }
        }

        public void ClearPressureRangeData()
        {
            // Clears the whole PressureRange attribute, both bounds at once.
            variantVM.Variant.Attributes["PressureRange"].SetValue<object>(null);
        }

        protected override string OnValidate(string propertyName)
        {
            string validationError = String.Empty;

            // Both branches run the bound's own sign check and then both cross checks, because
            // changing either bound can create or clear an ordering error.
            if (propertyName.Equals("PressureMin"))
            {
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidatePressureMin());
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidateHigherMinThanMax());
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidateMinEqualMax());

                if(!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged("PressureMin");
                    isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("PressureMax"))
            {
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidatePressureMax());
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidateHigherMinThanMax());
                MCCommonUtils.JoinStringsWithCR(ref validationError, ValidateMinEqualMax());

                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged("PressureMax");
                    isValidationRunning = false;
                }
            }

            // Runs for every property name, so the variant flag keeps following the cached
            // results.
            ValidateByClass();

            return validationError;
        }

        private string ValidatePressureMin()
        {
            string validationError = String.Empty;
            double temp;

            // A comma becomes a dot before invariant parsing, so "-2,5" reads as -2.5 and yields
            // the negative-value message, while "abc" fails to parse and leaves no error.
            if (Double.TryParse(PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out temp))
                if (temp < 0)
                    validationError = App.LocalStr("Tooltip_Value_Negative");

            pressureMinValidationErrors = validationError;
            return validationError;
        }

        private string ValidatePressureMax()
        {
            string validationError = String.Empty;
            double temp;

            if (Double.TryParse(PressureMax.Replace(",","."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out temp))
                if (temp < 0)
                    validationError = App.LocalStr("Tooltip_Value_Negative");

            pressureMaxValidationErrors = validationError;
            return validationError;
        }

        private string ValidateHigherMinThanMax()
        {
            string validationError = String.Empty;
            double maxTemp, minTemp;

            // Both bounds must parse. Min "10" with max "5" gives the min-larger-than-max message,
            // and if either bound is unreadable no error is set.
            if (Double.TryParse(PressureMax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxTemp) &&
                Double.TryParse(PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minTemp))
            {
                if (minTemp > maxTemp)
                    validationError = App.LocalStr("Tooltip_Min_Larger_Than_Max");
            }

            pressureMinHigherThanMaxError = validationError;
            return validationError;
        }

        private string ValidateMinEqualMax()
        {
            string validationErrors = string.Empty;
            double maxTemp, minTemp;

            if (double.TryParse(PressureMax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxTemp) &&
                double.TryParse(PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minTemp))
            {
                // Compares the parsed doubles exactly, so "5" and "5.0" count as equal.
                if (minTemp == maxTemp)
                    validationErrors = App.LocalStr("Tooltip_Values_Equal");
            }

            pressureMinEqualMaxError = validationErrors;
            return validationErrors;
        }

        private void SetEqualValuesIfAnotherMissing()
        {

            // Edits the stored PressureRange object in place. If the attribute holds null or
            // another type, nothing is copied, but both notifications are still raised.
            MCDatabaseController.Models.OverridedMagiQpd.PressureRange pressureRange = variantVM.Variant.Attributes["PressureRange"].GetValue<object>() as MCDatabaseController.Models.OverridedMagiQpd.PressureRange;
            
            // When exactly one bound equals -999, it takes the other bound's value, so max 8 with
            // min -999 becomes min 8 and max 8. When both bounds or neither equal -999, nothing
            // changes.
            if(pressureRange != null && pressureRange.PressureMax != -999 && pressureRange.PressureMin == -999)
            {
                pressureRange.PressureMin = pressureRange.PressureMax;
            }

            if (pressureRange != null && pressureRange.PressureMin != -999 && pressureRange.PressureMax == -999)
            {
                pressureRange.PressureMax = pressureRange.PressureMin;
            }

            NotifyPropertyChanged("PressureMin");
            NotifyPropertyChanged("PressureMax");
        }
    }
}
