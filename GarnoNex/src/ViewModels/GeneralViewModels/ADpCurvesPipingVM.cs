/*
 * Backs one grid row of A, Qv, Dp, Kv and Zeta values for a piping curve, and writes each edit
 * straight to the wrapped ADpCurvesPiping model. Each setter first asks the shared change checker
 * to re-check changes, unless its checking is disabled. It then refreshes button state on either
 * the manifold variant (stop valve) or the device interface. Any property change except
 * IndependentRowError queues ValidationHandler on the main view's dispatcher at idle priority.
 * That pass clears, recomputes and merges error strings for the device's rows, then sets the
 * device-wide error flag.
 */
#pragma warning disable CS0105
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ADpCurvesPipingVM : BaseVM, IDataGridValidator
    {
        /// <summary>
        /// Model row that every property reads and writes; the validators read its AsFloat views
        /// and skip rows whose Qv, Dp and A floats all equal -999.
        /// </summary>
        ADpCurvesPiping adpcurvesPiping;
        IADpCurvesPipingDevice iadpCurvesPipingDeviceVM;
        /// <summary>
        /// Shared change tracker. Its IsDisableChangeChecking flag suppresses the change check and
        /// button refresh in every setter, and its MainVM supplies the current product that
        /// ValidateQvDp inspects.
        /// </summary>
        CheckADpCurvesProductChanges checkADpCurvesPipingChanges;

        public ADpCurvesPipingVM(ADpCurvesPiping adpcurvesPiping, IADpCurvesPipingDevice adpCurvesVariantVM, CheckADpCurvesProductChanges checkManifoldChanges)
        {
            this.adpcurvesPiping = adpcurvesPiping;
            iadpCurvesPipingDeviceVM = adpCurvesVariantVM;            
            // The as cast yields null when the device is not a ManifoldVariantVM, so every
            // stop-valve branch tests manifoldVariantVM for null before reading ManifoldProduct.
            manifoldVariantVM = adpCurvesVariantVM as ManifoldVariantVM;
            checkADpCurvesPipingChanges = checkManifoldChanges;

            // Every NotifyPropertyChanged in the setters below reaches this handler, so a setter
            // that notifies three properties queues three validation passes.
            this.PropertyChanged += ValidationEventHandler;
        }

        #region Properties
        public ManifoldVariantVM manifoldVariantVM { get; set; }
        public ADpCurvesPiping ADpCurvesPiping
        {
            get { return adpcurvesPiping; }
            set { adpcurvesPiping = value; }
        }
        public IADpCurvesPipingDevice ADpCurvesVariantVM
        {
            get { return iadpCurvesPipingDeviceVM; }
            set { iadpCurvesPipingDeviceVM = value; }
        }
        /// <summary>
        /// These four error strings are plain auto-properties; only IndependentRowError, which
        /// merges them, goes through SetPropertyValue and is what the grid row reports.
        /// </summary>
        public string EqualAdjustmentError { get; set; }
        public string EqualKvError { get; set; }
        public string MinimumValuePairError { get; set; }
        public string ZeroValueError { get; set; }
        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string A
        {
            get
            {
                // Commas become dots on both read and write, so an entry of "1,5" is stored and
                // shown as "1.5" and compares equal to another row's "1.5" in
                // ValidateForEqualAdjustment.
                var returnValue = adpcurvesPiping.A.Replace(",", ".");
                return returnValue;
            }
            set
            {
                adpcurvesPiping.A = value.Replace(",", ".");
                // The change check and button refresh run before the notification, so they already
                // reflect the new value by the time validation is queued.
                if (!checkADpCurvesPipingChanges.IsDisableChangeChecking)
                {
                    checkADpCurvesPipingChanges.CheckADpCurvesPipingChanges();
                    if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                        manifoldVariantVM.CheckIfDpCurveButtonsEnabled();
                    else
                        iadpCurvesPipingDeviceVM.CheckIfADpCurvesButtonsEnabled();
                }

                NotifyPropertyChanged(nameof(A));
            }
        }
        public string Qv
        {
            get { return adpcurvesPiping.Qv; }
            set
            {
                adpcurvesPiping.Qv = value;
                // For a stop valve, when QvAsFloat is not -999 and DpAsFloat is -999, the Qv text
                // is copied into Dp; e.g. entering Qv "2" on such a row sets Dp to "2".
                if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                {
                    if (adpcurvesPiping.QvAsFloat != -999 && adpcurvesPiping.DpAsFloat == -999)
                    {
                        adpcurvesPiping.Dp = adpcurvesPiping.Qv;
                        NotifyPropertyChanged(nameof(Dp));
                    }
                }
                if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                {
                    // Repeats the mirroring through the float views and covers the opposite
                    // direction too; when both sides are already set it changes nothing.
                    SetEqualValuesIfAnotherMissing();
                }
                if (!checkADpCurvesPipingChanges.IsDisableChangeChecking)
                {
                    checkADpCurvesPipingChanges.CheckADpCurvesPipingChanges();
                    if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                        manifoldVariantVM.CheckIfDpCurveButtonsEnabled();
                    else
                        iadpCurvesPipingDeviceVM.CheckIfADpCurvesButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(A));
                NotifyPropertyChanged(nameof(Zeta));
                NotifyPropertyChanged(nameof(Kv));
            }
        }
        public string Dp
        {
            get { return adpcurvesPiping.Dp; }
            set
            {
                adpcurvesPiping.Dp = value;
                if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                {
                    if (adpcurvesPiping.DpAsFloat != -999 && adpcurvesPiping.QvAsFloat == -999)
                    {
                        adpcurvesPiping.Qv = adpcurvesPiping.Dp;
                        NotifyPropertyChanged(nameof(Qv));
                    }
                }
                if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                {
                    SetEqualValuesIfAnotherMissing();
                }
                if (!checkADpCurvesPipingChanges.IsDisableChangeChecking)
                {
                    checkADpCurvesPipingChanges.CheckADpCurvesPipingChanges();
                    if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                        manifoldVariantVM.CheckIfDpCurveButtonsEnabled();
                    else
                        iadpCurvesPipingDeviceVM.CheckIfADpCurvesButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(Dp));
                NotifyPropertyChanged(nameof(Zeta));
                NotifyPropertyChanged(nameof(Kv));
            }
        }
        public string Kv
        {
            get { return adpcurvesPiping.Kv; }
            set
            {
                // Unlike Qv and Dp, Kv and Zeta do no stop-valve mirroring; they only store the
                // text, run the change check and notify.
                adpcurvesPiping.Kv = value;
                if (!checkADpCurvesPipingChanges.IsDisableChangeChecking)
                {
                    checkADpCurvesPipingChanges.CheckADpCurvesPipingChanges();
                    if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                        manifoldVariantVM.CheckIfDpCurveButtonsEnabled();
                    else
                        iadpCurvesPipingDeviceVM.CheckIfADpCurvesButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(Kv));
                NotifyPropertyChanged(nameof(Dp));
                NotifyPropertyChanged(nameof(Qv));
                NotifyPropertyChanged(nameof(Zeta));
            }
        }        
        public string Zeta
        {
            get { return adpcurvesPiping.Zeta; }
            set
            {
                adpcurvesPiping.Zeta = value;
                if (!checkADpCurvesPipingChanges.IsDisableChangeChecking)
                {
                    checkADpCurvesPipingChanges.CheckADpCurvesPipingChanges();
                    if ((manifoldVariantVM != null) && manifoldVariantVM.ManifoldProduct.IsStopValve)
                        manifoldVariantVM.CheckIfDpCurveButtonsEnabled();
                    else
                        iadpCurvesPipingDeviceVM.CheckIfADpCurvesButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(Zeta));
                NotifyPropertyChanged(nameof(Kv));
                NotifyPropertyChanged(nameof(Dp));
            }
        }
        #endregion

        #region Functions & Method                
        /// <summary>
        /// Compares each non-skipped row's A text with every other non-skipped row. Any exact
        /// string match sets that row's EqualAdjustmentError, so both rows of a duplicate pair get
        /// the message. Text comparison means "1.50" and "1.5" do not match.
        /// </summary>
        public void ValidateForEqualAdjustment()
        {
            foreach (var currentADpCurvesPipingVM in ADpCurvesVariantVM.ADpCurvesPipingVMs)
            {
                if (currentADpCurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                    continue;                

                string returnValue = string.Empty;

                foreach (var pairADpCurvesPipingVM in ADpCurvesVariantVM.ADpCurvesPipingVMs)
                {
                    if (pairADpCurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && pairADpCurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && pairADpCurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                        continue;

                    // Keeps a row from being compared with itself.
                    if (pairADpCurvesPipingVM.Equals(currentADpCurvesPipingVM))
                        continue;
                    
                    if (pairADpCurvesPipingVM.A.Equals(currentADpCurvesPipingVM.A))
                    {
                        returnValue = App.LocalStr("Tooltip_TwoEqualAdjustmentValuesAreNotAllowed");
                    }
                }
                currentADpCurvesPipingVM.EqualAdjustmentError = returnValue;
            }
        }
        /// <summary>
        /// Same scheme as ValidateForEqualAdjustment, applied to Kv text. A row with an empty Kv is
        /// never flagged and is compared with nothing. For example, two rows both "3.2" are both
        /// flagged, while two empty rows are not.
        /// </summary>
        public void ValidateForEqualKv()
        {
            foreach (var currentADpCurvesPipingVM in ADpCurvesVariantVM.ADpCurvesPipingVMs)
            {
                if (currentADpCurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                    continue;

                string returnValue = string.Empty;
                var currentErrorCheckADpCurvesPipingVM_Kv = currentADpCurvesPipingVM.Kv;
               
                foreach (ADpCurvesPipingVM pairADpCurvesPipingVM in iadpCurvesPipingDeviceVM.ADpCurvesPipingVMs)
                {
                    if (pairADpCurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && pairADpCurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && pairADpCurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                        continue;

                    if (pairADpCurvesPipingVM.Equals(currentADpCurvesPipingVM))
                        continue;                    

                    if (currentErrorCheckADpCurvesPipingVM_Kv != string.Empty)
                    {
                        if (pairADpCurvesPipingVM.Kv.Equals(currentErrorCheckADpCurvesPipingVM_Kv))
                        {
                            returnValue = App.LocalStr("Tooltip_TwoEqualKvValuesAreNotAllowed");
                        }
                    }
                }
                currentADpCurvesPipingVM.EqualKvError = returnValue;
            }
        }
        /// <summary>
        /// For each non-skipped row, counts the non-skipped rows whose Qv, Dp and A all parse as
        /// invariant-culture floats once commas become dots. Because the count is the same for
        /// every row, either all eligible rows are flagged or none are. For example, rows (1, 2, 3)
        /// and (4, "abc", 5) count 1, so both get the message.
        /// </summary>
        public void ValidateForMinimumValuePairs()
        {
            foreach (var currentADpCurvesPipingVM in ADpCurvesVariantVM.ADpCurvesPipingVMs)
            {
                if (currentADpCurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && currentADpCurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                    continue;
                
                var numberOfValuePairs = 0;
                
                foreach (var adpCurveCheckPipingVM in ADpCurvesVariantVM.ADpCurvesPipingVMs)
                {
                    if (adpCurveCheckPipingVM.adpcurvesPiping.QvAsFloat == -999 && adpCurveCheckPipingVM.adpcurvesPiping.DpAsFloat == -999 && adpCurveCheckPipingVM.adpcurvesPiping.AAsFloat == -999)
                        continue;
                    
                    bool isFlowFloat = false;
                    bool isPressureFallFlowFloat = false;
                    bool isZetaOrKpfactor = false;
                    float resultVariable = 0;

                    if (float.TryParse(adpCurveCheckPipingVM.Qv.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out resultVariable)) { isFlowFloat = true; }
                    if (float.TryParse(adpCurveCheckPipingVM.Dp.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out resultVariable)) { isPressureFallFlowFloat = true; }
                    if (float.TryParse(adpCurveCheckPipingVM.A.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out resultVariable)) { isZetaOrKpfactor = true; }

                    if (isFlowFloat & isPressureFallFlowFloat & isZetaOrKpfactor) { numberOfValuePairs++; }
                }

                // The message is only ever set here and never cleared, which is why
                // ValidationHandler blanks MinimumValuePairError before each pass.
                if (numberOfValuePairs < 2)
                {
                    string returnValue = App.LocalStr("Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded");
                    currentADpCurvesPipingVM.MinimumValuePairError = returnValue;
                }
            }
        }        
        /// <summary>
        /// Returns the message for one column of the given row, or empty when the row's Qv, Dp and
        /// A floats all equal -999. Only the exact texts "0" and "" count as zero, so "0.0" passes.
        /// A negative Dp or Qv float replaces any zero message rather than appending to it; Kv has
        /// no negative test.
        /// </summary>
        public string ValidateZero(string propertyName, ADpCurvesPipingVM adpcurvesPipingVM)
        {
            string returnValue = string.Empty;
            if(adpcurvesPipingVM.adpcurvesPiping.QvAsFloat == -999 && adpcurvesPipingVM.adpcurvesPiping.DpAsFloat == -999 && adpcurvesPipingVM.adpcurvesPiping.AAsFloat == -999)
                return returnValue;

            if (propertyName.Equals(nameof(Dp)))
            {
                if (adpcurvesPipingVM.Dp.Equals("0") || adpcurvesPipingVM.Dp.Equals(string.Empty))
                {
                    returnValue += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                }
                if (adpcurvesPipingVM.ADpCurvesPiping.DpAsFloat < 0)
                {
                    returnValue = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            if (propertyName.Equals(nameof(Qv)))
            {
                if (adpcurvesPipingVM.Qv.Equals("0") || adpcurvesPipingVM.Qv.Equals(string.Empty))
                {
                    returnValue += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                }
                if (adpcurvesPipingVM.ADpCurvesPiping.QvAsFloat < 0)
                {
                    returnValue = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            if (propertyName.Equals(nameof(Kv)))
            {
                if (adpcurvesPipingVM.Kv.Equals("0") || adpcurvesPipingVM.Kv.Equals(string.Empty))
                {
                    returnValue += App.LocalStr("Tooltip_ValueForKvCantBeZero");
                }
            }
            return returnValue;
        }        
        /// <summary>
        /// Runs only while the owning variant allows validation. The cast requires
        /// ADpCurvesVariantVM to be a VariantVM and throws InvalidCastException otherwise.
        /// </summary>
        public void ValidationHandler()
        {
            if (((VariantVM)this.ADpCurvesVariantVM).IsValidationAllowed)
            {
                // Cross-row errors are blanked first because the checks only set them, and rows
                // they skip must not keep earlier text. ZeroValueError is not blanked:
                // ValidateQvDp recomputes it for this row only, so other rows keep the value from
                // their own last pass.
                foreach (var adpcurvesPipingVM in this.ADpCurvesVariantVM.ADpCurvesPipingVMs)
                {
                    adpcurvesPipingVM.EqualAdjustmentError = string.Empty;
                    adpcurvesPipingVM.MinimumValuePairError = string.Empty;
                    adpcurvesPipingVM.EqualKvError = string.Empty;
                }
                ValidateQvDp();
                // Merges the four per-row errors with JoinStringsWithCR in a fixed order (equal A,
                // equal Kv, minimum pairs, zero values) into the IndependentRowError each row
                // exposes.
                foreach (var adpcurvesPipingVM in this.ADpCurvesVariantVM.ADpCurvesPipingVMs)
                {
                    string allErrors = string.Empty;
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, adpcurvesPipingVM.EqualAdjustmentError);
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, adpcurvesPipingVM.EqualKvError);
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, adpcurvesPipingVM.MinimumValuePairError);
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, adpcurvesPipingVM.ZeroValueError);
                    adpcurvesPipingVM.IndependentRowError = allErrors;
                }

                // The flag is reset, then set by the first row with non-empty text;
                // CheckSummaryValidationErrors runs afterwards so it sees the final flag.
                this.ADpCurvesVariantVM.IsADpCurvesValidationErrors = false;
                foreach (var adpcurvesPipingVM in this.ADpCurvesVariantVM.ADpCurvesPipingVMs)
                {
                    if (!string.IsNullOrEmpty(adpcurvesPipingVM.IndependentRowError))
                    {
                        this.ADpCurvesVariantVM.IsADpCurvesValidationErrors = true;
                        break;
                    }
                }

                this.ADpCurvesVariantVM.CheckSummaryValidationErrors();             
            }
        }
        /// <summary>
        /// BeginInvoke at ApplicationIdle defers validation until the dispatcher has finished
        /// higher-priority work such as input and rendering. IndependentRowError is excluded
        /// because ValidationHandler writes it and must not queue itself again.
        /// </summary>
        void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                ((VariantVM)ADpCurvesVariantVM).MainVM.MainV.Dispatcher.BeginInvoke(new Action(ValidationHandler), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
        /// <summary>
        /// Runs the zero checks for this row, then the equality checks unless the device is a
        /// stop-valve manifold. Last comes the minimum-pair check, skipped for an automatic
        /// balancing valve product or a stop-valve manifold.
        /// </summary>
        private void ValidateQvDp()
        {          
            var isManifoldStopValve = manifoldVariantVM != null && manifoldVariantVM.ManifoldProduct.IsStopValve;

            var FlowZero = ValidateZero(nameof(Qv), this);
            var PressureDropZero = ValidateZero(nameof(Dp), this);            
            var KvZero = ValidateZero(nameof(Kv), this);

            string ValueZeroErrors = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref ValueZeroErrors, FlowZero);
            MCCommonUtils.JoinStringsWithCR(ref ValueZeroErrors, PressureDropZero);
            MCCommonUtils.JoinStringsWithCR(ref ValueZeroErrors, KvZero);

            this.ZeroValueError = ValueZeroErrors;

            if (!isManifoldStopValve)
            {
                ValidateForEqualAdjustment();
                ValidateForEqualKv();
            }

            var balancingValveProductVM = checkADpCurvesPipingChanges.MainVM.CurrentProductVM as ProductViewModels.BalancingValveProductVM;
            if ((balancingValveProductVM != null) && balancingValveProductVM.IsAutomaticBalancingValve)
                return;

            if (isManifoldStopValve)
                return;

            ValidateForMinimumValuePairs();
        }
        /// <summary>
        /// Copies one float view into the other when exactly one of DpAsFloat and QvAsFloat is
        /// -999; e.g. Dp 5 with Qv -999 makes Qv 5, and the second test then finds both set.
        /// </summary>
        void SetEqualValuesIfAnotherMissing()
        {
            if (adpcurvesPiping.DpAsFloat != -999 && adpcurvesPiping.QvAsFloat == -999)
            {
                adpcurvesPiping.QvAsFloat = adpcurvesPiping.DpAsFloat;
                NotifyPropertyChanged(nameof(Qv));
            }
            if (adpcurvesPiping.QvAsFloat != -999 && adpcurvesPiping.DpAsFloat == -999)
            {
                adpcurvesPiping.DpAsFloat = adpcurvesPiping.QvAsFloat;
                NotifyPropertyChanged(nameof(Dp));
            }
        }
        #endregion
    }
}
