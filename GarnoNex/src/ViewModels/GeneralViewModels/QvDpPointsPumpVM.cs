/*
 * Backs one grid row of a pump's flow and pressure-drop points, writing AirFlow and PressureDrop
 * through to the wrapped QvDpPointsExtension. Unless the shared CheckPumpChanges has checking
 * disabled, each edit re-runs the pump change check and refreshes the pump variant's buttons. Any
 * property change other than IndependentRowError queues ValidationHandler at idle priority on the
 * main view's dispatcher. That pass blanks, recomputes and merges error strings for all of the
 * variant's QvDpPointsPumpVMs and sets its IsQvdpValidationErrors flag. Rows whose Qv and Dp both
 * equal -999 stay out of the cross-row checks.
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
    public class QvDpPointsPumpVM : BaseVM, IDataGridValidator
    {
        /// <summary>
        /// Model row; the validators cast it to CQvDpPoints to read numeric Qv and Dp, so any other
        /// QvDpPointsExtension type throws InvalidCastException there.
        /// </summary>
        QvDpPointsExtension qvdpPointsExtension;
        CheckPumpChanges checkPumpChanges;
        PumpVariantVM pumpVariantVM;

        public QvDpPointsPumpVM(QvDpPointsExtension qvdpPointsExtension, PumpVariantVM pumpVariantVM, CheckPumpChanges checkPumpChanges)
        {
            this.qvdpPointsExtension = qvdpPointsExtension;
            this.checkPumpChanges = checkPumpChanges;
            this.pumpVariantVM = pumpVariantVM;

            // Each NotifyPropertyChanged from the setters below queues one validation pass through
            // this handler.
            this.PropertyChanged += ValidationEventHandler;
        }

        #region Properties
        public QvDpPointsExtension QvDpPointsExtension
        {
            get { return qvdpPointsExtension; }
            set { qvdpPointsExtension = value; }
        }
        public PumpVariantVM PumpVariantVM
        {
            get { return pumpVariantVM; }
            set { pumpVariantVM = value; }
        }
        public string EqualFlowError { get; set; }
        public string MinimumValuePairError { get; set; }
        public string ZeroValueError { get; set; }
        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string AirFlow
        {
            get
            {
                var returnValue = qvdpPointsExtension.AirFlow.Replace(",", ".");
                return returnValue;
            }
            set
            {
                // Stored as entered while the getter swaps commas for dots, so "1,5" is kept as
                // typed but reads back as "1.5" and matches "1.5" in ValidateForEqualFlow.
                qvdpPointsExtension.AirFlow = value;
                if (!checkPumpChanges.IsDisableChangeChecking)
                {
                    checkPumpChanges.CheckQvDpPointsChangesPump();
                    pumpVariantVM.CheckIfQvDpButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(AirFlow));
            }
        }
        public string PressureDrop
        {
            get
            {
                var returnValue = qvdpPointsExtension.PressureDrop.Replace(",", ".");
                return returnValue;
            }
            set
            {
                // PressureDrop normalises on write as well, so an entry of "2,5" is held in the
                // model as "2.5".
                qvdpPointsExtension.PressureDrop = value.Replace(",", ".");
                if (!checkPumpChanges.IsDisableChangeChecking)
                {
                    checkPumpChanges.CheckQvDpPointsChangesPump();
                    pumpVariantVM.CheckIfQvDpButtonsEnabled();
                }
                NotifyPropertyChanged(nameof(PressureDrop));
            }
        }
        #endregion

        #region Functions & Method
        /// <summary>
        /// Empty text counts as zero only when the row's other column is filled. A blank row
        /// therefore gives no message, while an empty PressureDrop next to AirFlow "10" gives the
        /// pressure message. A negative Dp or Qv other than -999 replaces any zero message.
        /// </summary>
        public string ValidateZero(string propertyName, QvDpPointsPumpVM qvdpPointsPumpVM)
        {
            string returnValue = string.Empty;
            if (propertyName.Equals(nameof(PressureDrop)))
            {
                if (qvdpPointsPumpVM.PressureDrop.Equals("0") || (qvdpPointsPumpVM.PressureDrop.Equals(string.Empty) && !qvdpPointsPumpVM.AirFlow.Equals(string.Empty)))
                {
                    returnValue += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                }
                if (((CQvDpPoints)qvdpPointsPumpVM.QvDpPointsExtension).Dp < 0 && !(((CQvDpPoints)qvdpPointsPumpVM.QvDpPointsExtension).Dp == -999))
                {
                    returnValue = App.LocalStr("Tooltip_Value_Negative");
                }                
            }
            if (propertyName.Equals(nameof(AirFlow)))
            {
                if (qvdpPointsPumpVM.AirFlow.Equals("0") || (qvdpPointsPumpVM.AirFlow.Equals(string.Empty) && !qvdpPointsPumpVM.PressureDrop.Equals(string.Empty)))
                {
                    returnValue += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                }
                if (((CQvDpPoints)qvdpPointsPumpVM.QvDpPointsExtension).Qv < 0 && !(((CQvDpPoints)qvdpPointsPumpVM.QvDpPointsExtension).Qv == -999))
                {
                    returnValue = App.LocalStr("Tooltip_Value_Negative");
                }   
            }
            return returnValue;
        }        
        /// <summary>
        /// Flags every non-skipped row whose non-empty AirFlow text equals another row's; both rows
        /// of a pair get the message, set only once per row. The inner loop does not skip -999
        /// rows, so such a row still matches if its AirFlow text is equal.
        /// </summary>
        public void ValidateForEqualFlow()
        {
            foreach (var currentQvDpPointsPumpVM in pumpVariantVM.QvDpPointsPumpVMs)
            {
                if (((CQvDpPoints)currentQvDpPointsPumpVM.qvdpPointsExtension).Qv == -999 && ((CQvDpPoints)currentQvDpPointsPumpVM.qvdpPointsExtension).Dp == -999)
                {
                    continue;
                }

                string equalFlowErrors = string.Empty;
                var currentQvDpPointsPumpVM_AirFlow = currentQvDpPointsPumpVM.AirFlow;

                foreach (var pairQvDpPointsPumpVM in pumpVariantVM.QvDpPointsPumpVMs)
                {
                    if (pairQvDpPointsPumpVM.Equals(currentQvDpPointsPumpVM))
                        continue;

                    if (currentQvDpPointsPumpVM_AirFlow != string.Empty)
                    {
                        if (pairQvDpPointsPumpVM.AirFlow.Equals(currentQvDpPointsPumpVM_AirFlow))
                        {
                            if (equalFlowErrors.Equals(string.Empty))
                            {
                                equalFlowErrors = App.LocalStr("Tooltip_TwoEqualFlowValuesAreNotAllowed");
                            }
                        }
                    }
                }
                currentQvDpPointsPumpVM.EqualFlowError = equalFlowErrors;
            }
        }        
        /// <summary>
        /// For each non-skipped row, counts non-skipped rows whose AirFlow and PressureDrop both
        /// parse as invariant-culture floats once commas become dots. Fewer than three flags every
        /// eligible row; e.g. two complete rows plus one with PressureDrop "x" count 2, so all
        /// three get the message.
        /// </summary>
        public void ValidateForMinimumValuePairs()
        {
            foreach (var currentQvDpPointsPumpVM in pumpVariantVM.QvDpPointsPumpVMs)
            {
                if (((CQvDpPoints)currentQvDpPointsPumpVM.qvdpPointsExtension).Qv == -999 && ((CQvDpPoints)currentQvDpPointsPumpVM.qvdpPointsExtension).Dp == -999)
                {
                    continue;
                }

                var numberOfValuePairs = 0;

                foreach (var variablePairQvDpPointsPumpVM in pumpVariantVM.QvDpPointsPumpVMs)
                {
                    if (((CQvDpPoints)variablePairQvDpPointsPumpVM.qvdpPointsExtension).Qv == -999 && ((CQvDpPoints)variablePairQvDpPointsPumpVM.qvdpPointsExtension).Dp == -999)
                    {
                        continue;
                    }

                    bool isAirFlowFloat = false;
                    bool isPressureDropFloat = false;

                    float resultVariable;

                    if (float.TryParse(variablePairQvDpPointsPumpVM.AirFlow.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out resultVariable)) { isAirFlowFloat = true; }
                    if (float.TryParse(variablePairQvDpPointsPumpVM.PressureDrop.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out resultVariable)) { isPressureDropFloat = true; }

                    if (isAirFlowFloat & isPressureDropFloat) { numberOfValuePairs++; }
                }

                if (numberOfValuePairs < 3)
                {
                    string MinimumValuePairError = App.LocalStr("Tooltip_AtLeastThreeValuePairsNeeded");
                    currentQvDpPointsPumpVM.MinimumValuePairError = MinimumValuePairError;
                }
            }
        }
        /// <summary>
        /// Only EqualFlowError and MinimumValuePairError are blanked, since the cross-row checks
        /// only set them; ZeroValueError is recomputed by ValidateQvDp for this row alone, so other
        /// rows keep their last result.
        /// </summary>
        public void ValidationHandler()
        {
            if (this.pumpVariantVM.IsValidationAllowed)
            {
                foreach (var qvdpPointsPumpVM in this.pumpVariantVM.QvDpPointsPumpVMs)
                {
                    qvdpPointsPumpVM.EqualFlowError = string.Empty;
                    qvdpPointsPumpVM.MinimumValuePairError = string.Empty;
                }

                ValidateQvDp();

                // Merges the three per-row errors in a fixed order (equal flow, minimum pairs,
                // zero values) into IndependentRowError.
                foreach (var qvdpPointsPumpVM in this.pumpVariantVM.QvDpPointsPumpVMs)
                {
                    string allErrors = string.Empty;
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, qvdpPointsPumpVM.EqualFlowError);
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, qvdpPointsPumpVM.MinimumValuePairError);
                    MCCommonUtils.JoinStringsWithCR(ref allErrors, qvdpPointsPumpVM.ZeroValueError);
                    qvdpPointsPumpVM.IndependentRowError = allErrors;
                }

                // The flag is reset, then set by the first row whose merged text is neither null
                // nor empty, before the summary check reads it.
                this.pumpVariantVM.IsQvdpValidationErrors = false;
                foreach (var qvdpPointsPumpVM in this.pumpVariantVM.QvDpPointsPumpVMs)
                {
                    if (qvdpPointsPumpVM.IndependentRowError != null)
                    {
                        if (!qvdpPointsPumpVM.IndependentRowError.Equals(string.Empty))
                        {
                            this.pumpVariantVM.IsQvdpValidationErrors = true;
                            break;
                        }
                    }
                }

                this.pumpVariantVM.CheckSummaryValidationErrors();                
            }
        }
        void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                // ApplicationIdle defers validation behind input and rendering;
                // IndependentRowError is excluded because ValidationHandler writes it and must not
                // queue itself again.
                pumpVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new Action(ValidationHandler), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
        /// <summary>
        /// Zero checks for this row come first, then flow duplicates, then the three-pair minimum
        /// across all rows, all before ValidationHandler merges the results.
        /// </summary>
        private void ValidateQvDp()
        {
            var QvZero = ValidateZero(nameof(AirFlow), this);
            var pressureDropZero = ValidateZero(nameof(PressureDrop), this);
            string ValueZeroErrors = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref ValueZeroErrors, QvZero);
            MCCommonUtils.JoinStringsWithCR(ref ValueZeroErrors, pressureDropZero);
            this.ZeroValueError = ValueZeroErrors;
            ValidateForEqualFlow();
            ValidateForMinimumValuePairs();
        }
        #endregion
    }
}
