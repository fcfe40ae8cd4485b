/*
 * Backs one row of a ventilation variant's sound attenuation table and adds a range check on the
 * sound values to the row behaviour shared through QvDpLwPointsGeneralVM. The variant's
 * IsAdjustable flag picks the table the row lives in: AdLwPointsVMs when set, DLwPointsVMs
 * otherwise. Validation, change checking and the error flag all follow that choice. Any property
 * change on the row except IndependentRowError queues ValidationHandler on the main view's
 * dispatcher at idle priority. The handler clears the table's range errors, reruns the validator
 * over the whole table, copies each row's message into IndependentRowError and updates the
 * variant's attenuation and summary error state.
 */
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.ValidatorEnums;
using MCDatabaseValidator.Validators;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// This class supports QvDpLwPointsVentilation Dp sound attenuation.
    /// </summary>
    public class QvDpLwPointsAttenuationVM : QvDpLwPointsGeneralVM
    {
        /// <summary>
        /// public constructor
        /// </summary>
        /// <param name="qvdpPointsGeneral"></param>
        /// <param name="generalVentilationVariantVM"></param>
        /// <param name="checkVentilationChanges"></param>
        public QvDpLwPointsAttenuationVM(QvDpLwPointsGeneral qvdpPointsGeneral,
            GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
            : base(qvdpPointsGeneral, generalVentilationVariantVM, checkVentilationChanges)
        {
            // Every property change on this row goes through ValidationEventHandler, which decides
            // whether to queue a validation pass.
            this.PropertyChanged += this.ValidationEventHandler;
        }

        /// <summary>
        /// GeneralVentilationVariantVM
        /// </summary>
        public GeneralVentilationVariantVM GeneralVentilationVariantVM
        {
            // The as cast yields null rather than throwing when VariantVM holds another variant
            // type, and the members below use the result without a null check.
            get { return this.VariantVM as GeneralVentilationVariantVM; }
            set { this.VariantVM = value; }
        }

        /// <summary>
        /// CheckVentilationChanges
        /// </summary>
        public CheckVentilationChanges CheckVentilationChanges
        {
            get { return this.CheckChanges as CheckVentilationChanges; }
            set { this.CheckChanges = value; }
        }

        /// <summary>
        /// A
        /// </summary>
        public string A
        {
            get
            {
                // The getter shows FanSpeed with every comma turned into a dot, so "1,5" reads as
                // "1.5". The setter stores the text as given, so the model can still hold commas.
                string value = this.QvDpLwPointsGeneral.FanSpeed.Replace(",", ".");

                return value;
            }
            set
            {
                this.QvDpLwPointsGeneral.FanSpeed = value;

                // The change check runs before the notification, so the table's change state is
                // already updated when ValidationEventHandler queues validation.
                this.CheckQvDpLwChanges();

                this.NotifyPropertyChanged("A");
            }
        }

        /// <summary>
        /// ValidateForSoundLevelOutOfRange
        /// </summary>
        public override void ValidateForSoundLevelOutOfRange()
        {
            ObservableCollection<QvDpLwPointsGeneralVM> qvDpLwPointsGeneralVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();

            // ValidationHandler and CheckQvDpLwChanges make the same IsAdjustable choice, so all
            // three act on one table.
            if (GeneralVentilationVariantVM.IsAdjustable)
            {
                qvDpLwPointsGeneralVMs = this.GeneralVentilationVariantVM.AdLwPointsVMs;
            }
            else
            {
                qvDpLwPointsGeneralVMs = this.GeneralVentilationVariantVM.DLwPointsVMs;
            }

            // The model list keeps row order, so the row indices in RowErrorMessageDictionary map
            // straight to positions in qvDpLwPointsGeneralVMs.
            List<QvDpLwPointsGeneral> qvDpLwPointsGenerals = new List<QvDpLwPointsGeneral>(qvDpLwPointsGeneralVMs.Select(x => x.QvDpLwPointsGeneral));
            var error = QvDpLwPointAttenuationValidator.ValidateForSoundLevelOutOfRange(qvDpLwPointsGenerals);

            var errorDictionary = error.RowErrorMessageDictionary;
            for (int i = 0; i < qvDpLwPointsGeneralVMs.Count; i++)
            {
                string message = string.Empty;
                // Every row is written. A row with no entry, or with a different message code,
                // gets an empty string, which clears any earlier range error.
                if (errorDictionary.ContainsKey(i))
                {
                    if (errorDictionary[i] == ErrorMessage.ValueForSoundLevelOutOfRange99)
                    {
                        message = App.LocalStr("Tooltip_ValueForSoundLevelOutOfRange99");
                    }
                }

                qvDpLwPointsGeneralVMs[i].SoundLevelOutOfRangeError = message;
            }
        }

        /// <summary>
        /// ValidationHandler
        /// </summary>
        public override void ValidationHandler()
        {
            // When validation is not allowed, nothing is cleared or recomputed, and the previous
            // messages and flags stay.
            if (this.GeneralVentilationVariantVM.IsValidationAllowed)
            {
                ObservableCollection<QvDpLwPointsGeneralVM> qvDpLwPointsGeneralVMs;

                if (GeneralVentilationVariantVM.IsAdjustable)
                {
                    qvDpLwPointsGeneralVMs = this.GeneralVentilationVariantVM.AdLwPointsVMs;
                }
                else
                {
                    qvDpLwPointsGeneralVMs = this.GeneralVentilationVariantVM.DLwPointsVMs;
                }

                // Clearing first means a row fixed since the last pass loses its old message.
                foreach (var qvdpVM in qvDpLwPointsGeneralVMs)
                {
                    qvdpVM.SoundLevelOutOfRangeError = string.Empty;
                }

                this.ValidateQvDpLw();

                foreach (var qvdpVM in qvDpLwPointsGeneralVMs)
                {
                    string message = string.Empty;
                    // In this table only the range error makes up a row's message.
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.SoundLevelOutOfRangeError);

                    qvdpVM.IndependentRowError = message;
                }

                // The flag is reset, then set again if any row still has a range error; the loop
                // stops at the first one found.
                this.GeneralVentilationVariantVM.IsAttenuationValidationErrors = false;
                foreach (var qvdpVM in qvDpLwPointsGeneralVMs)
                {
                    if (!string.IsNullOrEmpty(qvdpVM.SoundLevelOutOfRangeError))
                    {
                        this.GeneralVentilationVariantVM.IsAttenuationValidationErrors = true;
                        break;
                    }
                }

                // This runs after the flag is set, so the summary sees this pass's result.
                this.GeneralVentilationVariantVM.CheckSummaryValidationErrors();
            }
        }

        /// <summary>
        /// ValidationEventHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // IndependentRowError is ignored because ValidationHandler writes it, and reacting to
            // that write could queue pass after pass. BeginInvoke at ApplicationIdle defers the
            // run until the dispatcher is idle, after the setter that raised the change has
            // returned. Each qualifying change queues its own run.
            if (this.GeneralVentilationVariantVM.IsValidationAllowed && !e.PropertyName.Equals("IndependentRowError"))
            {
                this.GeneralVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke((System.Delegate)new System.Action(this.ValidationHandler), DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// ValidateQvDpLw
        /// </summary>
        public override void ValidateQvDpLw()
        {
            // Attenuation rows get only the range check.
            this.ValidateForSoundLevelOutOfRange();
        }

        /// <summary>
        /// CheckQvDpLwChanges
        /// </summary>
        public override void CheckQvDpLwChanges()
        {
            // Callers set this flag to assign several values without a change check for each one.
            if (!this.CheckVentilationChanges.IsDisableChangeChecking)
            {
                if (GeneralVentilationVariantVM.IsAdjustable)
                {
                    this.CheckVentilationChanges.CheckAdLwChanges();
                }
                else
                {
                    this.CheckVentilationChanges.CheckDLwChanges();
                }
            }
        }
    }
}
