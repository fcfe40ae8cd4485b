/*
 * Wraps one K/Qv/L02 row model for an editable grid and runs validation across every row in the
 * grid. The string properties turn the model's numbers and byte-encoded K into text and back. Each
 * setter first asks the shared CheckVentilationChanges to record the edit and then raises
 * PropertyChanged. The constructor's handler responds to that event by queuing ValidationHandler
 * on the main view's dispatcher. ValidationHandler clears each row's error texts, runs four static
 * validator checks over a snapshot of all row models, and joins each row's results into
 * IndependentRowError. It then updates the parent variant's flag and summary.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;
using MCDatabaseValidator.ValidatorEnums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Each instance stands for one row, yet its validation methods read and write every sibling
    /// row through GeneralVentilationVariantVM.KQvL02PointsVMs.
    /// </summary>
    public class KQvL02PointsVM : BaseVM, Interfaces.IDataGridValidator
    {
        /// <summary>
        /// The validation methods read this field directly from each sibling row VM to build the
        /// list handed to the validator.
        /// </summary>
        private KQvL02Points kQvL02Points;
        /// <summary>
        /// Shared change tracker: every setter calls it unless IsDisableChangeChecking is set.
        /// </summary>
        private CheckVentilationChanges checkVentilationChanges;
        private Variant variant;
        public KQvL02PointsVM(KQvL02Points kQvL02Points, GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
        {

            this.kQvL02Points = kQvL02Points;
            this.GeneralVentilationVariantVM = generalVentilationVariantVM;
            this.variant = this.GeneralVentilationVariantVM.Variant;
            this.checkVentilationChanges = checkVentilationChanges;
            // Any property change on this row, apart from IndependentRowError, schedules a
            // whole-grid validation pass.
            this.PropertyChanged += ValidationEventHandler;
        }

        public KQvL02Points KQvL02Points
        {
            get
            {
                return kQvL02Points;
            }
            set
            {
                kQvL02Points = value;
            }
        }



        public GeneralVentilationVariantVM GeneralVentilationVariantVM { get; set; }

        #region  ERROR_MESSAGES_BEGIN

        /// <summary>
        /// These four texts are plain auto-properties that raise no notification, so writing them
        /// during validation schedules no further pass. They only reach the row through
        /// IndependentRowError.
        /// </summary>
        public string NoEqualAdjustmentsError { get; set; }
        public string MinimumValuePairError { get; set; }
        public string ValueOrderError { get; set; }
        public string IncompleteValuesError { get; set; }
        public CheckChanges CheckChanges { get; set; }
        /// <summary>
        /// Backed by the BaseVM property store. It holds the combined error text that
        /// ValidationHandler builds from the four texts above.
        /// </summary>
        public string IndependentRowError
        {
            get { return this.PropertyValue<string>(nameof(IndependentRowError)); }
            set { this.SetPropertyValue<string>(nameof(IndependentRowError), value); }
        }


        #endregion



        #region ViewProperties

        public string K
        {
            get
            {
                // K is stored as raw UTF-8 bytes, so the getter decodes the whole array, including
                // any zero padding added by the setter.
                return kQvL02Points.k != null ? Encoding.UTF8.GetString(kQvL02Points.k) : string.Empty;
            }
            set
            {
                if (kQvL02Points == null)
                {
                    kQvL02Points = new KQvL02Points();
                }
                short num;
                // Commas become dots so that "1,0" and "1.0" parse alike under the invariant
                // culture. Text that is not a valid short, including empty text, clears k to null.
                if (!short.TryParse(value.Replace(',', '.'), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out num))
                {
                    kQvL02Points.k = null;
                }
                else
                {
                    // The stored bytes come from the text as typed, not from the comma-replaced
                    // copy. Array.Resize pads to six bytes with zeros or cuts longer input: "12"
                    // becomes '1','2' followed by four zero bytes.
                    byte[] buff = Encoding.UTF8.GetBytes(value);
                    Array.Resize(ref buff, 6);
                    kQvL02Points.k = buff;
                }
                // The model is updated before the change check runs, so the tracker sees the new
                // value.
                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckAL02PointsChanges();
                }

                // Raised last. It reaches ValidationEventHandler, which queues validation to run
                // after this setter has finished.
                NotifyPropertyChanged("K");
            }
        }

        public string Qv
        {
            get
            {
                string qv = string.Empty;
                if (kQvL02Points != null)
                {
                    // -999 is the "no value" marker written by the setters, so it shows as an
                    // empty cell.
                    if (kQvL02Points.Qv != -999)
                    {
                        // "0.########" keeps up to eight decimals with no trailing zeros.
                        // Replacing ',' gives a dot in every culture: 2.5 shows as "2.5", never
                        // "2,5".
                        qv = string.Format("{0:0.########}", kQvL02Points.Qv).Replace(',', '.');
                    }
                }
                return qv;
            }
            set
            {
                // When ParseNumber returns null, -999 is stored, so clearing the cell or entering
                // text it cannot parse leaves the row empty here.
                kQvL02Points.Qv = Utils.MCCommonUtils.ParseNumber(value) ?? -999;
                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckAL02PointsChanges();
                }
                NotifyPropertyChanged("Qv");
            }
        }

        public string L02
        {
            get
            {
                string l02 = string.Empty;
                if (kQvL02Points != null)
                {
                    if (kQvL02Points.L02 != -999)
                    {
                        l02 = string.Format("{0:0.########}", kQvL02Points.L02).Replace(',', '.');
                    }
                }
                return l02;
            }
            set
            {
                // Same -999 convention as Qv, and the same change check and notification order.
                kQvL02Points.L02 = Utils.MCCommonUtils.ParseNumber(value) ?? -999;
                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckAL02PointsChanges();
                }
                NotifyPropertyChanged("L02");
            }
        }
        #endregion

        #region VALIDATION

        /// <summary>
        /// Marks rows that the validator reports as incomplete. Rows absent from the result keep
        /// the empty text set by ValidationHandler.
        /// </summary>
        public void ValidateCompleteRows()
        {

            // Builds a list of the current row models in grid order, so the validator's integer
            // keys are indexes into KQvL02PointsVMs.
            List<KQvL02Points> kQvL02Points = new List<KQvL02Points>(GeneralVentilationVariantVM.KQvL02PointsVMs.Select(x => x.kQvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = KQvL02PointsValidator.ValidateCompleteRows(kQvL02Points);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;
            // Only GeneralVentilation_IncompleteValues gets a message here; any other code in the
            // result is ignored.
            indexKeyValuePairs.ForEach(x =>
            {
                ErrorMessage e = x.Value;
                switch (e)
                {
                    case ErrorMessage.GeneralVentilation_IncompleteValues:
                        GeneralVentilationVariantVM.KQvL02PointsVMs[x.Key].IncompleteValuesError = App.LocalStr("Tooltip_IncompleteRowValues");
                        break;
                    default:
                        break;
                }
            });

        }

        /// <summary>
        /// Passes IsWithExponentL02andQv so the validator can apply the rule for the exponent mode.
        /// Each flagged row gets one of two messages in NoEqualAdjustmentsError.
        /// </summary>
        public void ValidateForTwoEqualAdjustment()
        {
            List<KQvL02Points> kQvL02Points = new List<KQvL02Points>(GeneralVentilationVariantVM.KQvL02PointsVMs.Select(x => x.kQvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = KQvL02PointsValidator.ValidateForTwoEqualAdjustment(kQvL02Points, GeneralVentilationVariantVM.IsWithExponentL02andQv);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;

            // A dictionary holds one code per row index, so each flagged row gets exactly one of
            // the two texts.
            indexKeyValuePairs.ForEach(x =>
            {
                switch (x.Value)
                {
                    case ErrorMessage.GeneralVentilation_TwoEqualAdjustmentValueNeeded:
                        GeneralVentilationVariantVM.KQvL02PointsVMs[x.Key].NoEqualAdjustmentsError = App.LocalStr("Tooltip_AtLeastTwoEqualAdjustmentValuesAreRequired");
                        break;
                    case ErrorMessage.GeneralVentilation_TooManyAdjustmentRows:
                        GeneralVentilationVariantVM.KQvL02PointsVMs[x.Key].NoEqualAdjustmentsError = App.LocalStr("Tooltip_TwoEqualAdjustmentValuesAreNotAllowed");
                        break;

                    default:
                        break;
                }
            });

        }

        /// <summary>
        /// Unlike the per-key checks above, this gathers every order error reported anywhere and
        /// gives every row the same combined text.
        /// </summary>
        public void ValidateForAdjustmentOrder()
        {

            List<KQvL02Points> kQvL02Points = new List<KQvL02Points>(GeneralVentilationVariantVM.KQvL02PointsVMs.Select(x => x.kQvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = KQvL02PointsValidator.ValidateAdjustmentOrder(kQvL02Points);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;
            // The loop body ignores the dictionary keys, so the text built below is identical for
            // each row.
            for (int i = 0; i < GeneralVentilationVariantVM.KQvL02PointsVMs.Count; i++)
            {
                string errorValue = string.Empty;
                foreach (var kvp in indexKeyValuePairs.Values)
                {
                    switch (kvp)
                    {
                        case ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotInIncreasingOrder:
                            // The Contains test adds each distinct message once, however many rows
                            // report it. Each addition is preceded by Environment.NewLine.
                            if (!errorValue.Contains(App.LocalStr("Tooltip_AdjustmentsAreNotConsistentlyIncreasing")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_AdjustmentsAreNotConsistentlyIncreasing");
                            break;
                        case ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotGroupedLogically:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_AdjustmentsAreNotProperlyGrouped")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_AdjustmentsAreNotProperlyGrouped");
                            break;
                        case ErrorMessage.GeneralVentilation_L02IsNotIncreasingWithQv:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_L02IsNotIncreasingWithQv")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_L02IsNotIncreasingWithQv");
                            break;
                        case ErrorMessage.GeneralVentilation_QvIsNotIncreasingWithKvalue:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_QvIsNotIncreasingWithKvalue")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_QvIsNotIncreasingWithKvalue");
                            break;
                        case ErrorMessage.GeneralVentilation_KvalueIsNotAscending:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_KValueIsNotIncreasingAcrossAdjustmentGroups")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_KValueIsNotIncreasingAcrossAdjustmentGroups");
                            break;
                        default:
                            break;
                    }
                }


                // Trimming CR and LF strips the newline before the first message. With two codes
                // present, the result reads "first message", a newline, then "second message".
                GeneralVentilationVariantVM.KQvL02PointsVMs[i].ValueOrderError = errorValue.Trim(new char[] { '\r', '\n' });
            }

        }

        /// <summary>
        /// Both codes map to the same text, which the Contains test adds once with no separator. As
        /// with the order check, every row receives it whatever the row index.
        /// </summary>
        public void ValidateForMinimumValuePairs()
        {
            List<KQvL02Points> kQvL02Points = new List<KQvL02Points>(GeneralVentilationVariantVM.KQvL02PointsVMs.Select(x => x.kQvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = KQvL02PointsValidator.ValidateForMinimumValuePairs(kQvL02Points, GeneralVentilationVariantVM.IsWithExponentL02andQv);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;

            for (int i = 0; i < GeneralVentilationVariantVM.KQvL02PointsVMs.Count; i++)
            {
                string errorValue = string.Empty;
                foreach (var kvp in indexKeyValuePairs.Values)
                {
                    switch (kvp)
                    {
                        case ErrorMessage.GeneralVentilation_TooFewValuesInWithExponentRows:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded")))
                                errorValue += App.LocalStr("Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded");
                            break;
                        case ErrorMessage.GeneralVentilation_TooFewValuesInRows:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded")))
                                errorValue += App.LocalStr("Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded");
                            break;
                        default:
                            break;
                    }
                }


                GeneralVentilationVariantVM.KQvL02PointsVMs[i].MinimumValuePairError = errorValue;
            }

        }

        /// <summary>
        /// Runs only when the parent variant allows validation. Rows are reset before the checks
        /// because the per-key checks write only to flagged rows; otherwise an earlier message
        /// would stay after the problem was fixed.
        /// </summary>
        public virtual void ValidationHandler()
        {

            if (GeneralVentilationVariantVM.IsValidationAllowed)
            {
                foreach (KQvL02PointsVM row in GeneralVentilationVariantVM.KQvL02PointsVMs)
                {
                    row.NoEqualAdjustmentsError = string.Empty;
                    row.MinimumValuePairError = string.Empty;
                    row.ValueOrderError = string.Empty;
                    row.IncompleteValuesError = string.Empty;
                }
                ValidateKQvL02();
                // Joins the four texts in a fixed order (equal adjustments, minimum pairs, order,
                // incomplete) with JoinStringsWithCR, then publishes the result as
                // IndependentRowError.
                foreach (KQvL02PointsVM row in GeneralVentilationVariantVM.KQvL02PointsVMs)
                {
                    string rowError = string.Empty;

                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.NoEqualAdjustmentsError);
                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.MinimumValuePairError);
                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.ValueOrderError);
                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.IncompleteValuesError);
                    row.IndependentRowError = rowError;
                }
                GeneralVentilationVariantVM.CheckSummaryValidationErrors();
                // The flag is recomputed from this grid's rows alone: false by default, true as
                // soon as one row has error text. CheckSummaryValidationErrors runs both before
                // and after that recomputation.
                GeneralVentilationVariantVM.IsThrowLengthTabValidationErrors = false;
                foreach (KQvL02PointsVM s in GeneralVentilationVariantVM.KQvL02PointsVMs)
                {
                    if (!string.IsNullOrEmpty(s.IndependentRowError))
                    {
                        GeneralVentilationVariantVM.IsThrowLengthTabValidationErrors = true;
                        break;
                    }
                }
                GeneralVentilationVariantVM.CheckSummaryValidationErrors();
            }

        }

        private void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // ValidationHandler assigns IndependentRowError on every row. Skipping that name keeps
            // the handler's own output from scheduling yet another pass.
            if (e.PropertyName != "IndependentRowError")
            {
                // BeginInvoke at ApplicationIdle defers the pass until the dispatcher is idle.
                // Each qualifying change queues its own pass, and each pass revalidates the whole
                // grid.
                GeneralVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(
                                                                    new Action(ValidationHandler),
                                                                     System.Windows.Threading.DispatcherPriority.ApplicationIdle
                                                                 );
            }
        }

        /// <summary>
        /// Runs the four grid-wide checks. Each writes its own error property, and
        /// ValidationHandler later combines those properties.
        /// </summary>
        public virtual void ValidateKQvL02()
        {
            ValidateCompleteRows();
            ValidateForTwoEqualAdjustment();
            ValidateForMinimumValuePairs();
            ValidateForAdjustmentOrder();
        }

        #endregion
    }
}
