/*
 * Backs one row of a general ventilation variant's Qv, Dp and Lw table (the variant's
 * QvDpLwPointsVMs) and validates it against the whole table. Each property change except
 * IndependentRowError queues ValidationHandler at dispatcher idle priority. The handler clears the
 * messages, runs ValidateQvDpLw, joins each row's messages into IndependentRowError, and sets
 * IsQvdplwValidationErrors and the variant summary. The checks split on IsConstantQvDamper.
 * Without it, the row gets the equal-flow, increasing-Lw and minimum-value-pair checks. With it,
 * the row gets the min/max air flow, two-pressure-point, equal-pressure and pressure-based
 * increasing-Lw checks. Change tracking goes through CheckVentilationChanges and is skipped while
 * IsDisableChangeChecking is set.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using System.Windows.Threading;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.ViewModels.GeneralViewModels
{



    public class QvDpLwPointsVentilationVM : QvDpLwPointsGeneralVM
    {
        
        public QvDpLwPointsVentilationVM(QvDpLwPointsGeneral qvdpPointsGeneral, GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
           : base(qvdpPointsGeneral, generalVentilationVariantVM, checkVentilationChanges)
        {
            // Every property change on the row is routed to ValidationEventHandler.
            this.PropertyChanged += this.ValidationEventHandler;
            this.IsMinimumSoundValuePairs = true;
            CalculateCommonSoundLevel();
        }

        public GeneralVentilationVariantVM GeneralVentilationVariantVM
        {
            get => this.VariantVM as GeneralVentilationVariantVM;
            set => this.VariantVM = value;
        }

        public CheckVentilationChanges CheckVentilationChanges
        {
            get => this.CheckChanges as CheckVentilationChanges;
            set => this.CheckChanges = value;
        }

        /// <summary>
        /// A fresh list is built on each read, in row order, so validator row indices line up with
        /// QvDpLwPointsVMs positions.
        /// </summary>
        private List<QvDpLwPointsGeneral> QvDpLwPointsGenerals => new List<QvDpLwPointsGeneral>(this.GeneralVentilationVariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral));

        
        public override void ValidateForIncreasingLw(string currentFanSpeedValue)
        {
            // This method and ValidateForIncreasingLwPressure call the same validator and write
            // IncreasingLwError; only the ValidationTarget and the tooltip differ. ValidateQvDpLw
            // runs one of them per pass, chosen by IsConstantQvDamper.
            var error = QvDpLwPointsValidator.ValidateForIncreasingLw(this.QvDpLwPointsGenerals, ValidationTarget.QvDpLwPointsVentilation);

            var errorDictionary = error.RowErrorMessageDictionary;
            // Every row is written. A row with no entry or another code gets an empty string,
            // which clears its old message.
            for (int i = 0; i < this.GeneralVentilationVariantVM.QvDpLwPointsVMs.Count; i++)
            {
                string message = string.Empty;
                if (errorDictionary.ContainsKey(i))
                {
                    if (errorDictionary[i] == ErrorMessage.LwValuesMustIncrease11)
                    {
                        message = App.LocalStr("Tooltip_LwValuesMustIncrease");
                    }
                }

                this.GeneralVentilationVariantVM.QvDpLwPointsVMs[i].IncreasingLwError = message;
            }
        }

        public void ValidateForIncreasingLwPressure()
        {
            // The row mapping matches ValidateForIncreasingLw, but with the pressure target and a
            // pressure tooltip.
            var error = QvDpLwPointsValidator.ValidateForIncreasingLw(this.QvDpLwPointsGenerals, ValidationTarget.QvDpLwPointsVentilationPressure);

            var errorDictionary = error.RowErrorMessageDictionary;
            for (int i = 0; i < this.GeneralVentilationVariantVM.QvDpLwPointsVMs.Count; i++)
            {
                string message = string.Empty;
                if (errorDictionary.ContainsKey(i))
                {
                    if (errorDictionary[i] == ErrorMessage.LwValuesMustIncrease11)
                    {
                        message = App.LocalStr("Tooltip_LwValuesMustIncreaseWhenPressureIncreases");
                    }
                }

                this.GeneralVentilationVariantVM.QvDpLwPointsVMs[i].IncreasingLwError = message;
            }
        }

        
        public override void ValidateForSoundLevelOutOfRange()
        {
            // Rows are flagged only for the ValueForSoundLevelOutOfRange200 code; all others get
            // an empty string.
            var error = QvDpLwPointsValidator.ValidateForSoundLevelOutOfRange(this.QvDpLwPointsGenerals);

            var errorDictionary = error.RowErrorMessageDictionary;
            for (int i = 0; i < this.GeneralVentilationVariantVM.QvDpLwPointsVMs.Count; i++)
            {
                string message = string.Empty;
                if (errorDictionary.ContainsKey(i))
                {
                    if (errorDictionary[i] == ErrorMessage.ValueForSoundLevelOutOfRange200)
                    {
                        message = App.LocalStr("Tooltip_ValueForSoundLevelOutOfRange200");
                    }
                }

                this.GeneralVentilationVariantVM.QvDpLwPointsVMs[i].SoundLevelOutOfRangeError = message;
            }
        }

        public override void ValidateForSoundDataMissingForMaxMinPressure()
        {
            // The sound rows are checked against the models behind the variant's ADp curve rows.
            // ValidateQvDpLw calls this only for adjustable variants.
            List<ADpCurves> aDpCurves = new List<ADpCurves>(this.GeneralVentilationVariantVM.ADpCurvesVMs.Select(x => x.ADpCurves));
            var error = QvDpLwPointsValidator.ValidateForSoundDataMissingForMaxMinPressure(this.QvDpLwPointsGenerals, aDpCurves);

            // Before each code, a carriage return is appended if the message already has text.
            // MinAdjustmentValueMissing15 then replaces the whole message,
            // MaxAdjustmentValueMissing16 appends to it, and other codes add nothing more.
            error.SimpleErrorMessageList.ForEach(x =>
            {
                if (GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError != string.Empty)
                    GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError += "\r"; 

                switch (x)
                {
                    case ErrorMessage.MinAdjustmentValueMissing15:
                        GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError = App.LocalStr("Tooltip_MinAdjustmentValueMissing");
                        break;
                    case ErrorMessage.MaxAdjustmentValueMissing16:
                        GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError += App.LocalStr("Tooltip_MaxAdjustmentValueMissing");
                        break;
                    default:
                        break;
                }
            });
        }

        public override void ValidationHandler()
        {
            // When validation is not allowed, nothing runs and the previous messages stay.
            if (this.GeneralVentilationVariantVM.IsValidationAllowed)
            {
                // IncreasingLwError is not cleared here because whichever increasing check runs
                // writes it on every row.
                foreach (var qvdpVM in this.GeneralVentilationVariantVM.QvDpLwPointsVMs)
                {
                    qvdpVM.MinimumValuePairError = string.Empty;
                    qvdpVM.FanSpeedMissingInKoctTableError = string.Empty;
                    qvdpVM.ZeroSoundLevelError = string.Empty;
                    qvdpVM.SoundLevelOutOfRangeError = string.Empty;
                    qvdpVM.QvMinMaxError = string.Empty;
                    qvdpVM.TwoPressurePointsReqError = string.Empty;
                }

                // This is cleared because the max/min pressure check only builds on it and does
                // not run at all for variants that are not adjustable.
                this.GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError = string.Empty;

                this.ValidateQvDpLw();

                foreach (var qvdpVM in this.GeneralVentilationVariantVM.QvDpLwPointsVMs)
                {
                    string message = string.Empty;
                    // The row's messages are joined with carriage returns in this fixed order into
                    // IndependentRowError.
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.TwoPressurePointsReqError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.QvMinMaxError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.EqualFlowError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.IncreasingLwError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.MinimumValuePairError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.FanSpeedMissingInKoctTableError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.ZeroSoundLevelError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.SoundLevelOutOfRangeError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.ZeroValueError);

                    qvdpVM.IndependentRowError = message;
                }

                // The flag is reset, then set when any row has a non-null, non-empty message or
                // the table-level message has text.
                this.GeneralVentilationVariantVM.IsQvdplwValidationErrors = false;
                foreach (var qvdpVM in this.GeneralVentilationVariantVM.QvDpLwPointsVMs)
                {
                    if ((qvdpVM.IndependentRowError != null) && !qvdpVM.IndependentRowError.Equals(string.Empty))
                    {
                        this.GeneralVentilationVariantVM.IsQvdplwValidationErrors = true;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(this.GeneralVentilationVariantVM.MinMaxAdjustmentMissingInSoundDataTableError))
                {
                    this.GeneralVentilationVariantVM.IsQvdplwValidationErrors = true;
                }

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
            // IndependentRowError is skipped because ValidationHandler writes it, which could
            // otherwise requeue validation after every pass. The idle-priority BeginInvoke runs
            // the handler once the current setter has returned.
            if ((this.GeneralVentilationVariantVM.IsValidationAllowed) && (e.PropertyName != "IndependentRowError"))
            {
                this.GeneralVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke((System.Delegate)new System.Action(this.ValidationHandler), DispatcherPriority.ApplicationIdle);
            }
        }

        public override void ValidateQvDpLw()
        {
            // Only this row's Qv and Dp are zero-checked; FanSpeed is not. Other rows keep the
            // ZeroValueError from their own last pass.
            string zeroValueMessageQv = this.ValidateZero("Qv", this);
            string zeroValueMessageDp = this.ValidateZero("Dp", this);

            string zeroMessage = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref zeroMessage, zeroValueMessageQv);
            MCCommonUtils.JoinStringsWithCR(ref zeroMessage, zeroValueMessageDp);

            ZeroValueError = zeroMessage;

            if (!this.GeneralVentilationVariantVM.IsConstantQvDamper)
            {
                this.ValidateForEqualFlow(this.FanSpeed);
                this.ValidateForIncreasingLw(this.FanSpeed);
            }
            else
            {
                // Every row gets the same text: the result of ValidateMinMaxAirFlow over the whole
                // table, computed again for each row.
                foreach (var qvdpVM in this.GeneralVentilationVariantVM.QvDpLwPointsVMs)
                {
                    qvdpVM.QvMinMaxError = this.ValidateMinMaxAirFlow(this.GeneralVentilationVariantVM.QvDpLwPointsVMs.ToList());
                }

                this.ValidateForAtLeastTwoPressurePoints();
                this.ValidateEqualPressureValues();
                this.ValidateForIncreasingLwPressure();
            }

            // Minimum value pairs are required only when the variant is not a constant Qv damper.
            if (!this.GeneralVentilationVariantVM.IsConstantQvDamper)
            {
                this.ValidateForMinimumValuePairs();
            }

            this.ValidateForSoundLevelOutOfRange();

            // The max/min pressure check applies to adjustable variants and the Koct check to
            // variants using that table; the zero sound level check always runs last.
            if (GeneralVentilationVariantVM.IsAdjustable)
                this.ValidateForSoundDataMissingForMaxMinPressure();

            if (GeneralVentilationVariantVM.IsKoctTableInUse)
                this.ValidateForFanSpeedMissingInKoctTable();

            this.ValidateForZeroSoundLevel();
        }

        public override void CheckQvDpLwChanges()
        {
            // This is skipped while IsDisableChangeChecking is set, so batched assignments do not
            // trigger a check for each one.
            if (!this.CheckVentilationChanges.IsDisableChangeChecking)
            {
                this.CheckVentilationChanges.CheckQvDpLwPointsChangesVentilation();
            }
        }
    }
}
