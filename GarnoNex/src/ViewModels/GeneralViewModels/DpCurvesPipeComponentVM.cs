/*
 * Wraps one row of a pipe component's pressure-drop curve and exposes its Qv, Dp, Kv and Zeta
 * values as strings for a data grid. Each setter writes through to the ADpCurvesPiping model and
 * may copy Qv into Dp, or Dp into Qv, when the other reads -999. Unless the shared CheckChanges
 * has checking disabled, each setter then asks the variant view model to rebuild its curve and
 * recheck attribute changes and button state. Each property change on the row queues a validation
 * pass at idle priority, which checks this row and then rebuilds every row's error text and the
 * variant's error flag.
 */
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using System;
using System.Windows;
using System.Windows.Threading;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DpCurvesPipeComponentVM : BaseVM, IDataGridValidator
    {
        /// <summary>
        /// Shared with other view models; its IsDisableChangeChecking flag decides whether setters
        /// push edits on to the variant.
        /// </summary>
        private readonly CheckChanges checkChanges;
        private ADpCurvesPiping aDpCurvesPiping;
        private PipeComponentVariantVM variantVM;

        public DpCurvesPipeComponentVM(ADpCurvesPiping adpCurvesPiping, PipeComponentVariantVM variantVM, CheckChanges checkChanges)
        {
            this.aDpCurvesPiping = adpCurvesPiping;
            this.variantVM = variantVM;
            this.checkChanges = checkChanges;
            // Subscribing to its own PropertyChanged makes every notification raised below also
            // queue a validation pass.
            PropertyChanged += ValidationEventHandler;
        }


        public ADpCurvesPiping ADpCurvesPiping { get => aDpCurvesPiping; set => aDpCurvesPiping = value; }

        public PipeComponentVariantVM VariantVM { get => variantVM; set => variantVM = value; }

        /// <summary>
        /// Cleared on every row at the start of each validation pass and merged into
        /// IndependentRowError.
        /// </summary>
        public string EqualAdjustmentError { get; set; }

        public string EqualKvError { get; set; }

        public string MinimumValuePairError { get; set; }

        /// <summary>
        /// Filled by ValidateQvDp from the three ValidateZero results, joined with line breaks.
        /// </summary>
        public string ZeroValueError { get; set; }

        /// <summary>
        /// Kept in BaseVM's property store rather than a field; ValidationEventHandler ignores
        /// changes to this name, so writing it does not queue another pass.
        /// </summary>
        public string IndependentRowError
        {
            get => PropertyValue<string>("IndependentRowError");
            set => SetPropertyValue("IndependentRowError", value);
        }

        public string Qv
        {
            get
            {
                // The model's "NaN" and "INF" strings are shown as an empty cell, which
                // ValidateZero then treats like an empty entry.
                if (aDpCurvesPiping.Qv.Equals("NaN") || aDpCurvesPiping.Qv.Equals("INF"))
                {
                    return string.Empty;
                }
                else
                {
                    return aDpCurvesPiping.Qv;
                }
            }
            set
            {
                aDpCurvesPiping.Qv = value;
                // Example: entering Qv "5" while Dp reads -999 copies the string "5" into Dp and
                // refreshes the Dp cell.
                if (aDpCurvesPiping.QvAsFloat != -999 && aDpCurvesPiping.DpAsFloat == -999)
                {
                    aDpCurvesPiping.Dp = aDpCurvesPiping.Qv;
                    NotifyPropertyChanged("Dp");
                }

                // Repeats the copy on the float values, covering the reverse direction as well.
                SetEqualValuesIfAnotherMissing();

                // The model is updated first, so the curve rebuild and change check below see the
                // new value.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    variantVM.UpdateVariantDpCurve();
                    checkChanges.CheckAttributeChanges();
                    variantVM.CheckIfDpCurveButtonsEnabled();
                }
                // Zeta and Kv are refreshed as well, because the model can yield them from Qv and
                // Dp.
                NotifyPropertyChanged("Qv");
                NotifyPropertyChanged("Zeta");
                NotifyPropertyChanged("Kv");
            }
        }

        public string Dp
        {
            get
            {
                if (aDpCurvesPiping.Dp.Equals("NaN") || aDpCurvesPiping.Dp.Equals("INF"))
                {
                    return string.Empty;
                }
                else
                {
                    return aDpCurvesPiping.Dp;
                }
            }
            set
            {
                aDpCurvesPiping.Dp = value;
                if (aDpCurvesPiping.DpAsFloat != -999 && aDpCurvesPiping.QvAsFloat == -999)
                {
                    aDpCurvesPiping.Qv = aDpCurvesPiping.Dp;
                    NotifyPropertyChanged("Qv");
                }

                SetEqualValuesIfAnotherMissing();

                if (!checkChanges.IsDisableChangeChecking)
                {
                    variantVM.UpdateVariantDpCurve();
                    checkChanges.CheckAttributeChanges();
                    variantVM.CheckIfDpCurveButtonsEnabled();
                }
                NotifyPropertyChanged("Dp");
                NotifyPropertyChanged("Zeta");
                NotifyPropertyChanged("Kv");
            }
        }

        public string Kv
        {
            get
            {
                if (aDpCurvesPiping.Kv.Equals("NaN") || aDpCurvesPiping.Kv.Equals("INF"))
                {
                    return string.Empty;
                }
                else
                {
                    return aDpCurvesPiping.Kv;
                }
            }
            set
            {
                // Unlike Qv and Dp, Kv does no copying between fields; it only writes through.
                aDpCurvesPiping.Kv = value;

                if (!checkChanges.IsDisableChangeChecking)
                {
                    variantVM.UpdateVariantDpCurve();
                    checkChanges.CheckAttributeChanges();
                    variantVM.CheckIfDpCurveButtonsEnabled();
                }
                NotifyPropertyChanged("Kv");
                // All four cells are refreshed after a Kv edit.
                NotifyPropertyChanged("Qv");
                NotifyPropertyChanged("Dp");
                NotifyPropertyChanged("Zeta");
            }
        }

        public string Zeta
        {
            get
            {
                if (aDpCurvesPiping.Zeta.Equals("NaN") || aDpCurvesPiping.Zeta.Equals("INF"))
                {
                    return string.Empty;
                }
                else
                {
                    return aDpCurvesPiping.Zeta;
                }
            }
            set
            {
                aDpCurvesPiping.Zeta = value;

                if (!checkChanges.IsDisableChangeChecking)
                {
                    variantVM.UpdateVariantDpCurve();
                    checkChanges.CheckAttributeChanges();
                    variantVM.CheckIfDpCurveButtonsEnabled();
                }

                // Qv is not refreshed here, only Zeta, Kv and Dp.
                NotifyPropertyChanged("Zeta");
                NotifyPropertyChanged("Kv");
                NotifyPropertyChanged("Dp");
            }
        }

        public double Diameter
        {
            get => aDpCurvesPiping.Diameter;
        }

        /// <summary>
        /// Builds tooltip text for one property of the given row; an empty result means no error.
        /// </summary>
        public string ValidateZero(string propertyName, DpCurvesPipeComponentVM dpCurvesPipeComponentVM)
        {
            string toolTip = string.Empty;
            // A row whose Qv, Dp and Kv all read -999 gets no error at all.
            if (dpCurvesPipeComponentVM.aDpCurvesPiping.QvAsFloat == -999 && dpCurvesPipeComponentVM.aDpCurvesPiping.DpAsFloat == -999 && dpCurvesPipeComponentVM.aDpCurvesPiping.KvAsDouble == -999)
            {
                return toolTip;
            }
            if (propertyName.Equals("Dp"))
            {
                // "0" and empty are flagged; the getter maps "NaN" and "INF" to empty, so those
                // are flagged too.
                if (dpCurvesPipeComponentVM.Dp.Equals("0") || dpCurvesPipeComponentVM.Dp.Equals(string.Empty))
                {
                    toolTip += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                }

                // Plain assignment: a negative Dp replaces the zero message instead of adding to
                // it, so "-5" gives only the negative message.
                if (dpCurvesPipeComponentVM.ADpCurvesPiping.DpAsFloat < 0)
                {
                    toolTip = App.LocalStr("Tooltip_Value_Negative");
                }
            }

            if (propertyName.Equals("Qv"))
            {
                if (dpCurvesPipeComponentVM.Qv.Equals("0") || dpCurvesPipeComponentVM.Qv.Equals(string.Empty))
                {
                    toolTip += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                }

                if (dpCurvesPipeComponentVM.ADpCurvesPiping.QvAsFloat < 0)
                {
                    toolTip = App.LocalStr("Tooltip_Value_Negative");
                }
            }

            // Kv is checked for zero or empty only, not for a negative value.
            if (propertyName.Equals("Kv"))
            {
                if (dpCurvesPipeComponentVM.Kv.Equals("0") || dpCurvesPipeComponentVM.Kv.Equals(string.Empty))
                {
                    toolTip += App.LocalStr("Tooltip_ValueForKvCantBeZero");
                }
            }

            return toolTip;
        }

        /// <summary>
        /// Validates only this row, then rebuilds the combined error text and flags for all rows of
        /// the variant.
        /// </summary>
        public void ValidationHandler()
        {
            // Resetting every row first means stale EqualKvError text never survives into the new
            // pass.
            foreach (var item in VariantVM.DpCurvesPipeComponentVMs)
            {
                item.EqualKvError = string.Empty;
            }

            ValidateQvDp();

            foreach (var item in VariantVM.DpCurvesPipeComponentVMs)
            {
                string combinedErrors = string.Empty;
                // Each row's text joins its EqualKvError and the ZeroValueError from that row's
                // last own validation.
                MCCommonUtils.JoinStringsWithCR(ref combinedErrors, item.EqualKvError);
                MCCommonUtils.JoinStringsWithCR(ref combinedErrors, item.ZeroValueError);
                item.IndependentRowError = combinedErrors;
            }

            // Reset first, then set true when any row has error text; the loop stops at the first
            // such row.
            VariantVM.IsDpCurvesValidationErrors = false;
            foreach (var item in VariantVM.DpCurvesPipeComponentVMs)
            {
                if (!string.IsNullOrEmpty(item.IndependentRowError))
                {
                    VariantVM.IsDpCurvesValidationErrors = true;
                    break;
                }
            }
            // Runs after the flag is settled so the variant's summary reflects this pass.
            VariantVM.CheckSummaryValidationErrors();
        }

        private void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Skipping IndependentRowError stops ValidationHandler, which writes that property,
            // from queuing itself again.
            if (!e.PropertyName.Equals("IndependentRowError"))
            {
                // BeginInvoke at ApplicationIdle defers validation until the UI is idle, so one
                // setter's several notifications each queue a pass that runs after the edit
                // completes.
                VariantVM.MainVM.MainV.Dispatcher.BeginInvoke(
                new System.Action(() =>
                {
                    ValidationHandler();
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        private void ValidateQvDp()
        {
            // The three results are joined in the fixed order Qv, Dp, Kv.
            string zeroValueErrorQv = ValidateZero("Qv", this);
            string zeroValueErrorDp = ValidateZero("Dp", this);
            string zeroValueErrorKv = ValidateZero("Kv", this);

            string zeroValueError = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref zeroValueError, zeroValueErrorQv);
            MCCommonUtils.JoinStringsWithCR(ref zeroValueError, zeroValueErrorDp);
            MCCommonUtils.JoinStringsWithCR(ref zeroValueError, zeroValueErrorKv);
            ZeroValueError = zeroValueError;
        }

        private void SetEqualValuesIfAnotherMissing()
        {
            // Works on the float values: whichever of Dp and Qv is not -999 is copied into the
            // other when that one reads -999; if both or neither read -999, nothing changes.
            if (aDpCurvesPiping.DpAsFloat != -999 && aDpCurvesPiping.QvAsFloat == -999)
            {
                aDpCurvesPiping.QvAsFloat = aDpCurvesPiping.DpAsFloat;
                NotifyPropertyChanged("Qv");
            }
            if (aDpCurvesPiping.QvAsFloat != -999 && aDpCurvesPiping.DpAsFloat == -999)
            {
                aDpCurvesPiping.DpAsFloat = aDpCurvesPiping.QvAsFloat;
                NotifyPropertyChanged("Dp");
            }
        }
    }
}
