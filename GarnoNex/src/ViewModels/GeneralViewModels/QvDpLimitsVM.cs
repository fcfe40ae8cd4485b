/*
 * Reads and writes a variant's flow and pressure-drop limits and validates the pressure range.
 * FlowMin and FlowMax write into the QvDpLimits object held in the variant's "QvDpLimits"
 * attribute, creating it on first use. OnValidate runs the checks for PressureMin or PressureMax,
 * and each check stores its message in a field. ValidateByClass then turns those stored messages
 * into the balancing-valve variant's pressure-range error flag. Since the flag is built from all
 * four fields, a check that has not run since the last edit still contributes its earlier message.
 */
using System;
using System.Globalization;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class QvDpLimitsVM : BaseVM
    {
        /// <summary>
        /// Class code compared with the current class's QbaseClass to choose the balancing-valve
        /// validation path.
        /// </summary>
        private const uint BalancingValveClass = 5920328;

        private GarnoNex.ViewModels.VariantViewModels.VariantVM variantVM;
        private CheckChanges checkChanges;
        /// <summary>
        /// If raising PropertyChanged re-enters OnValidate, the nested call still validates but
        /// skips notifying again.
        /// </summary>
        bool isValidationRunning;

        /// <summary>
        /// Last message from each pressure check. It is empty when the check passed or its text did
        /// not parse. ValidateByClass concatenates all four.
        /// </summary>
        private string pressureMinValidationErrors;
        private string pressureMaxValidationErrors;
        private string pressureMinHigherThanMaxError;
        private string pressureMinEqualMaxError;

        public QvDpLimitsVM(VariantVM variantVM, CheckChanges checkChanges)
        {
            this.variantVM = variantVM;
            this.checkChanges = checkChanges; 
        }

        /// <summary>
        /// Setter only: the value goes straight into the attribute object, with no notification or
        /// validation.
        /// </summary>
        public float FlowMin
        {
            set
            {
                var QvDpLimits = variantVM.Variant.Attributes["QvDpLimits"].GetValue<object>() as QvDpLimits;
                // A null or non-QvDpLimits attribute value is replaced by a new QvDpLimits stored
                // back on the attribute. So setting FlowMin on an empty attribute creates the
                // object, and a later FlowMax writes qvmax on that same instance.
                if (QvDpLimits == null)
                {
                    QvDpLimits = new QvDpLimits();
                    variantVM.Variant.Attributes["QvDpLimits"].SetValue<object>(QvDpLimits);
                }
                QvDpLimits.qvmin = value;
            }
        }

        public float FlowMax
        {
            set
            {
                var QvDpLimits = variantVM.Variant.Attributes["QvDpLimits"].GetValue<object>() as QvDpLimits;
                if (QvDpLimits == null)
                {
                    QvDpLimits = new QvDpLimits();
                    variantVM.Variant.Attributes["QvDpLimits"].SetValue<object>(QvDpLimits);
                }
                QvDpLimits.qvmax = value;
            }
        }

        /// <summary>
        /// Raises notifications for both pressure properties so anything bound to them reads them
        /// again.
        /// </summary>
        public void NotifyPressureDropWorkArea()
        {
            NotifyPropertyChanged("PressureMax");
            NotifyPropertyChanged("PressureMin");
        }

        public void ValidateByClass()
        {
            // Does nothing unless both a current class and a current product view model exist.
            if (variantVM.MainVM.CurrentClass != null)
            {
                if (variantVM.MainVM.CurrentProductVM != null)
                {
                    uint currentClass = variantVM.MainVM.CurrentClass.QbaseClass;
                    switch (currentClass)
                    {
                        case BalancingValveClass:
                            {
                                var balancingValveVariantVM = (BalancingValveVariantVM)variantVM.MainVM.CurrentProductVM.CurrentVariantVM;
                                if (balancingValveVariantVM != null)
                                {
                                    // Any non-empty stored message sets the flag. For example, min
                                    // "5" with max "3" fills only pressureMinHigherThanMaxError,
                                    // the joined text is non-empty, and the flag becomes true
                                    // before the summary recheck.
                                    balancingValveVariantVM.IsPressureRangeValidationErrors = !string.IsNullOrEmpty(pressureMaxValidationErrors + pressureMinValidationErrors + pressureMinEqualMaxError + pressureMinHigherThanMaxError);
                                    balancingValveVariantVM.CheckSummaryValidationErrors();
                                }
                                break;
                            }
                    }
                }
            }            
        }



        public void ClearQvDpLimitsData()
        {
            // Stores null in the attribute, so the next FlowMin or FlowMax assignment creates a
            // fresh QvDpLimits.
            variantVM.Variant.Attributes["QvDpLimits"].SetValue<object>(null);
        }

        protected override string OnValidate(string propertyName)
        {
            string result = string.Empty;
            // Each side runs its own sign check plus both cross checks, so editing either value
            // refreshes the shared min-versus-max messages.
            if (propertyName.Equals("PressureMin"))
            {
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidatePressureMin());   
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidateHigherMinThanMax());
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidateMinEqualMax());
                if (!isValidationRunning)
                {
                    // The flag is set around the notification so a nested OnValidate triggered by
                    // it skips this step.
                    isValidationRunning = true;
                    NotifyPropertyChanged("PressureMin");
                    isValidationRunning = false;
                }
            }
            else if (propertyName.Equals("PressureMax"))
            {
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidatePressureMax());
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidateHigherMinThanMax());
                GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref result, ValidateMinEqualMax());
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged("PressureMax");
                    isValidationRunning = false;
                }
            }
            // Runs for every property name, including ones not checked above, so the
            // balancing-valve flag is rebuilt from whatever messages are stored.
            ValidateByClass();
            return result;
        }

        string ValidatePressureMin()
        {
            string result = string.Empty;
            double val;
            // Commas become dots and parsing uses the invariant culture, so "1,5" and "1.5" both
            // read as 1.5. Text that does not parse clears the message.
            if (Double.TryParse(this.PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out val))
            {
                // Only negative values fail; zero is accepted.
                if (val < 0)
                {
                    result = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            pressureMinValidationErrors = result;
            return result;
        }
        string ValidatePressureMax()
        {
            string result = string.Empty;
            double val;
            if (Double.TryParse(this.PressureMax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out val))
            {
                if (val < 0)
                {
                    result = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            pressureMaxValidationErrors = result;
            return result;
        }
        string ValidateHigherMinThanMax()
        {
            string result = string.Empty;
            double maxVal;
            double minVal;
            // The cross checks run only when both texts parse; if either is empty or invalid, the
            // stored message is cleared.
            if (Double.TryParse(this.PressureMax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxVal) &&
                 Double.TryParse(this.PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minVal))
            {
                // The test is strictly greater, so min 4 with max 4 passes here and is reported by
                // ValidateMinEqualMax instead.
                if (minVal > maxVal)
                {
                    result = App.LocalStr("Tooltip_Min_Larger_Than_Max");
                }
            }
            pressureMinHigherThanMaxError = result;
            return result;
        }
        string ValidateMinEqualMax()
        {
            string result = string.Empty;
            double maxVal;
            double minVal;
            if (Double.TryParse(this.PressureMax.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxVal) &&
                 Double.TryParse(this.PressureMin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minVal))
            {
                // Exact equality after parsing, so "2,0" and "2" count as equal.
                if (minVal == maxVal)
                {
                    result = App.LocalStr("Tooltip_Values_Equal");
                }
            }
            pressureMinEqualMaxError = result;
            return result;
        }
    }
}
