/*
 * Wraps one Qv/L02 row model for an editable grid and validates the whole grid whenever a row
 * changes. The Qv and L02 text properties format and parse the model's numbers, using -999 for an
 * empty cell. Each setter reports the edit to CheckVentilationChanges before raising
 * PropertyChanged. The constructor's handler responds by queuing ValidationHandler on the main
 * view's dispatcher. That handler resets the three error texts on each row and runs the
 * completeness, minimum-value and order checks over all row models. It merges each row's results
 * into IndependentRowError and then sets the parent variant's throw-length error flag.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;
using MCDatabaseValidator.ValidatorEnums;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One instance per grid row. Its validation methods read and write every row in
    /// GeneralVentilationVariantVM.QvL02PointsVMs, not just this one.
    /// </summary>
    public class QvL02PointsVM : BaseVM, Interfaces.IDataGridValidator
    {
        private QvL02Points qvL02Points;
        private CheckVentilationChanges checkVentilationChanges;
        private Variant variant;
        public QvL02PointsVM(QvL02Points qvL02Points, GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
        {

            this.qvL02Points = qvL02Points;
            this.GeneralVentilationVariantVM = generalVentilationVariantVM;
            variant = this.GeneralVentilationVariantVM.Variant;
            this.checkVentilationChanges = checkVentilationChanges;
            // Any notified change other than IndependentRowError queues a full validation of the
            // grid.
            this.PropertyChanged += ValidationEventHandler;
        }

        public QvL02Points QvL02Points
        {
            get
            {
                return qvL02Points;
            }
            set
            {
                qvL02Points = value;
            }
        }

        public GeneralVentilationVariantVM GeneralVentilationVariantVM { get; set; }

        #region  ERROR_MESSAGES_BEGIN
        /// <summary>
        /// Plain auto-properties that raise no change notification. ValidationHandler merges them
        /// into IndependentRowError, which is the property that notifies.
        /// </summary>
        public string AtLeastOneValueNeededError { get; set; }
        public string ValueOrderError { get; set; }
        public string IncompleteValuesError { get; set; }

        public string IndependentRowError
        {
            get { return this.PropertyValue<string>(nameof(IndependentRowError)); }
            set { this.SetPropertyValue<string>(nameof(IndependentRowError), value); }
        }
        #endregion



        #region ViewProperties

        public string Qv
        {
            get
            {
                string qv = string.Empty;
                if (qvL02Points != null)
                {
                    if (qvL02Points.Qv != -999)
                    {
                        // -999 marks an empty value. Other values keep up to eight decimals and
                        // always use a dot, so 0.25 shows as "0.25".
                        qv = string.Format("{0:0.########}", qvL02Points.Qv).Replace(',', '.');
                    }
                }
                return qv;
            }
            set
            {
                // A null from ParseNumber is stored as -999, which the getter shows as an empty
                // cell. The change check runs after the model is updated, and the notification
                // comes last.
                qvL02Points.Qv = Utils.MCCommonUtils.ParseNumber(value) ?? -999;
                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckQvL02PointsChanges();
                }
                NotifyPropertyChanged("Qv");
            }
        }

        public string L02
        {
            get
            {
                string l02 = string.Empty;
                if (qvL02Points != null)
                {
                    if (qvL02Points.L02 != -999)
                    {
                        l02 = string.Format("{0:0.########}", qvL02Points.L02).Replace(',', '.');
                    }
                }
                return l02;
            }
            set
            {
                // Same pattern as Qv: -999 for unparseable input, then CheckQvL02PointsChanges,
                // then notification.
                qvL02Points.L02 = Utils.MCCommonUtils.ParseNumber(value) ?? -999;
                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckQvL02PointsChanges();
                }
                NotifyPropertyChanged("L02");
            }
        }
        #endregion

        #region VALIDATIONS

        /// <summary>
        /// Only rows whose index the validator returns with GeneralVentilation_IncompleteValues get
        /// the incomplete-row tooltip; any other code is ignored.
        /// </summary>
        public void ValidateCompleteRows()
        {
            // The model list keeps grid order, so the validator's integer keys index straight into
            // QvL02PointsVMs.
            List<QvL02Points> qvL02Points = new List<QvL02Points>(GeneralVentilationVariantVM.QvL02PointsVMs.Select(x => x.qvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = QvL02PointsValidator.ValidateCompleteRows(qvL02Points);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;
            indexKeyValuePairs.ForEach(x =>
            {
                ErrorMessage e = x.Value;
                switch (e)
                {
                    case ErrorMessage.GeneralVentilation_IncompleteValues:
                        GeneralVentilationVariantVM.QvL02PointsVMs[x.Key].IncompleteValuesError = App.LocalStr("Tooltip_IncompleteRowValues");
                        break;
                    default:
                        break;
                }
            });

        }

        public void ValidateForQvL02Order()
        {
            List<QvL02Points> qvL02Points = new List<QvL02Points>(GeneralVentilationVariantVM.QvL02PointsVMs.Select(x => x.qvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = QvL02PointsValidator.ValidateForQvL02Order(qvL02Points);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;
            // The keys are not used. Every row gets the same text listing each distinct order
            // error once, with the leading newline trimmed off below.
            for (int i = 0; i < GeneralVentilationVariantVM.QvL02PointsVMs.Count; i++)
            {
                string errorValue = string.Empty;
                foreach (var kvp in indexKeyValuePairs.Values)
                {
                    switch (kvp)
                    {
                        case ErrorMessage.GeneralVentilation_L02IsNotIncreasingWithQv:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_L02IsNotIncreasingWithQv")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_L02IsNotIncreasingWithQv");
                            break;
                        case ErrorMessage.GeneralVentilation_QvIsNotIncreasingWithKvalue:
                            if (!errorValue.Contains(App.LocalStr("Tooltip_QvIsNotIncreasingWithKvalue")))
                                errorValue += System.Environment.NewLine + App.LocalStr("Tooltip_QvIsNotIncreasingWithKvalue");
                            break;
                        default:
                            break;
                    }
                }


                GeneralVentilationVariantVM.QvL02PointsVMs[i].ValueOrderError = errorValue.Trim(new char[] { '\r', '\n' });
            }

        }
        /// <summary>
        /// The exponent mode flag decides which minimum the validator checks. The two codes carry
        /// different texts: one value needed, or two.
        /// </summary>
        public void ValidateMinimumQvL02()
        {
            List<QvL02Points> qvL02Points = new List<QvL02Points>(GeneralVentilationVariantVM.QvL02PointsVMs.Select(x => x.qvL02Points).ToList());
            //key: row index --> GarnoNex view dependent
            var data = QvL02PointsValidator.ValidateForMinimumValuePairs(qvL02Points, GeneralVentilationVariantVM.IsWithExponentL02andQv);
            Dictionary<int, ErrorMessage> indexKeyValuePairs = data.RowErrorMessageDictionary;

            for (int i = 0; i < GeneralVentilationVariantVM.QvL02PointsVMs.Count; i++)
            {
                string errorValue = string.Empty;
                // No Contains test is made here, so each dictionary entry appends its text again
                // with no separator. If three rows report the same code, every row shows that text
                // three times.
                foreach (var kvp in indexKeyValuePairs.Values)
                {
                    switch (kvp)
                    {
                        case ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInRows:
                            errorValue += App.LocalStr("Tooltip_AtLeastOneThrowLengthNeeded");
                            break;
                        case ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInWithExponentRows:
                            errorValue += App.LocalStr("Tooltip_AtLeastTwoThrowLengthNeeded");
                            break;
                        default:
                            break;
                    }
                }

                GeneralVentilationVariantVM.QvL02PointsVMs[i].AtLeastOneValueNeededError = errorValue;
            }

        }

        /// <summary>
        /// Runs only when the parent allows validation. The errors are cleared first because the
        /// completeness check writes only to rows it flags.
        /// </summary>
        public void ValidationHandler()
        {
            if (GeneralVentilationVariantVM.IsValidationAllowed)
            {
                foreach (QvL02PointsVM row in GeneralVentilationVariantVM.QvL02PointsVMs)
                {
                    row.AtLeastOneValueNeededError = string.Empty;
                    row.ValueOrderError = string.Empty;
                    row.IncompleteValuesError = string.Empty;
                }
                ValidateQvL02();
                // Merges the three texts in a fixed order with JoinStringsWithCR. Assigning
                // IndependentRowError does not schedule another pass, because the event handler
                // skips that name.
                foreach (QvL02PointsVM row in GeneralVentilationVariantVM.QvL02PointsVMs)
                {
                    string rowError = string.Empty;

                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.AtLeastOneValueNeededError);
                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.ValueOrderError);
                    GarnoNex.Utils.MCCommonUtils.JoinStringsWithCR(ref rowError, row.IncompleteValuesError);
                    row.IndependentRowError = rowError;
                }
                GeneralVentilationVariantVM.CheckSummaryValidationErrors();
                // This grid writes the same IsThrowLengthTabValidationErrors flag and recomputes
                // it from its own rows only, so after this pass the flag reflects only this grid.
                GeneralVentilationVariantVM.IsThrowLengthTabValidationErrors = false;
                foreach (QvL02PointsVM s in GeneralVentilationVariantVM.QvL02PointsVMs)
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

            // Excluding IndependentRowError stops the handler's own writes from queuing another
            // pass. Any other change posts ValidationHandler at ApplicationIdle priority.
            if (e.PropertyName != "IndependentRowError")
            {
                GeneralVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(
                                                                    new Action(ValidationHandler),
                                                                     System.Windows.Threading.DispatcherPriority.ApplicationIdle
                                                                 );
            }
        }
        /// <summary>
        /// Runs the three grid-wide checks. Each one writes a separate error property, which
        /// ValidationHandler combines afterwards.
        /// </summary>
        private void ValidateQvL02()
        {
            ValidateCompleteRows();
            ValidateMinimumQvL02();
            ValidateForQvL02Order();
        }
        #endregion
    }
}
