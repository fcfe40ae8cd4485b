/*
 * Backs one row of a fan variant's Qv, Dp and Lw table (the variant's QvDpLwPointsVMs) and ties
 * row edits to table-wide validation and change tracking. The constructor records which table type
 * the row belongs to and subscribes to the row's own property changes. Every change except
 * IndependentRowError queues ValidationHandler at dispatcher idle priority. The handler clears the
 * messages the checks write and runs ValidateQvDpLw, whose checks depend on IsConstantFlowFan and
 * IsKoctTableInUse. It then joins each row's messages into IndependentRowError and sets
 * IsQvdplwValidationErrors and the summary. OnPaste fills the row from clipboard cells and holds
 * off change checking until all values are set.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using System.ComponentModel;
using GarnoNex.Interfaces;
using System.Linq;
using MCDatabaseValidator.Validators;
using System.Windows.Threading;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// IDataGridPasteable is met through OnPaste, which takes a row's worth of clipboard cells.
    /// </summary>
    public class QvDpLwPointsFanVM : QvDpLwPointsGeneralVM, IDataGridPasteable
    {
        public QvDpLwPointsFanVM(QvDpLwPointsGeneral qvdpPointsGeneral, FanVariantVM fanVariantVM, CheckFanChanges checkFanChanges, FanVariantVM.StructTypes qvdpType)
            : base(qvdpPointsGeneral, fanVariantVM, checkFanChanges)
        {
            // QvDpType is later passed to CheckQvDpLwPointsChangesFan, so the change check knows
            // which table this row belongs to.
            this.QvDpType = qvdpType;
            this.PropertyChanged += this.ValidationEventHandler;
            this.IsMinimumSoundValuePairs = true;
            CalculateCommonSoundLevel();
        }

        public FanVariantVM.StructTypes QvDpType { get; set; }

        public FanVariantVM FanVariantVM
        {
            get { return this.VariantVM as FanVariantVM; }
            set { this.VariantVM = value; }
        }

        public CheckFanChanges CheckFanChanges
        {
            get { return this.CheckChanges as CheckFanChanges; }
            set { this.CheckChanges = value; }
        }

        private List<QvDpLwPointsGeneral> QvDpLwPointsGenerals
        {
            get
            {
                // The list is built anew on each read from the variant's rows, in row order, so
                // validator row indices match QvDpLwPointsVMs positions.
                List<QvDpLwPointsGeneral> qvDpLwPointsGenerals = new List<QvDpLwPointsGeneral>(this.VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral));
                return qvDpLwPointsGenerals;
            }
        }

        public override void ValidateForSoundLevelOutOfRange()
        {
            // Every row is written. Only the ValueForSoundLevelOutOfRange200 code produces a
            // message; rows with no entry or another code get an empty string.
            var error = QvDpLwPointsValidator.ValidateForSoundLevelOutOfRange(this.QvDpLwPointsGenerals);

            var errorDictionary = error.RowErrorMessageDictionary;
            for (int i = 0; i < this.VariantVM.QvDpLwPointsVMs.Count; i++)
            {
                string message = string.Empty;
                if (errorDictionary.ContainsKey(i))
                {
                    if (errorDictionary[i] == ErrorMessage.ValueForSoundLevelOutOfRange200)
                    {
                        message = App.LocalStr("Tooltip_ValueForSoundLevelOutOfRange200");
                    }
                }

                this.VariantVM.QvDpLwPointsVMs[i].SoundLevelOutOfRangeError = message;
            }
        }

        public void ValidateForSoundDataInEveryFanSpeed(List<QvDpLwPointsGeneralVM> qvdpLwPointsGeneralVms)
        {
            // When every row's Qv is empty, or the table has no rows, the check is skipped and the
            // table-level message stays as ValidationHandler cleared it.
            if (this.VariantVM.QvDpLwPointsVMs.All(x => x.Qv == string.Empty))
            {
                return;
            }

            List<QvDpLwPointsGeneral> qvdpLwPointsGenerals = new List<QvDpLwPointsGeneral>(qvdpLwPointsGeneralVms.Select(x => x.QvDpLwPointsGeneral));
            List<QvDpPointsGeneral> qvDpPointsGenerals = new List<QvDpPointsGeneral>(this.FanVariantVM.QvDpPointsCurrentVMs.Select(x => x.QvDpPointsGeneral));
            // The sound rows are compared with the models behind the variant's current Qv-Dp point
            // rows.
            var error = QvDpLwPointsValidator.ValidateForSoundDataInEveryFanSpeed(qvdpLwPointsGenerals, qvDpPointsGenerals);

            // This only sets the message. ValidationHandler clears it before each pass, so a
            // resolved problem does not leave stale text.
            if (error.SimpleErrorMessageList != null && error.SimpleErrorMessageList.Count > 0)
            {
                this.FanVariantVM.SoundValueForEveryFanSpeedError = App.LocalStr("Tooltip_SoundDataForFanSpeedMissing");
            }
        }

        public void ValidateForSoundDataMissingForMaxMinFanSpeed()
        {
            List<QvDpPointsGeneral> qvDpPointsGenerals = new List<QvDpPointsGeneral>(this.FanVariantVM.QvDpPointsCurrentVMs.Select(x => x.QvDpPointsGeneral));
            var error = QvDpLwPointsValidator.ValidateForSoundDataMissingForMaxMinFanSpeed(this.QvDpLwPointsGenerals, qvDpPointsGenerals);

            // Before each code, a carriage return is appended if the message already has text.
            // MinFanSpeedValueMissing39 then replaces the whole message, MaxFanSpeedValueMissing40
            // appends to it, and other codes add nothing more. For example, min then max gives the
            // min text, a carriage return, then the max text.
            error.SimpleErrorMessageList.ForEach(x =>
            {
                if (FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError != string.Empty)
                    FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError += "\r";

                switch (x)
                {
                    case ErrorMessage.MinFanSpeedValueMissing39:
                        FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError = App.LocalStr("Tooltip_MinFanSpeedValueMissing");
                        break;
                    case ErrorMessage.MaxFanSpeedValueMissing40:
                        FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError += App.LocalStr("Tooltip_MaxFanSpeedValueMissing");
                        break;
                    default:
                        break;
                }
            });
        }

        public override void ValidationHandler()
        {
            // With validation not allowed or no row collection, all messages stay as they are.
            if ((this.FanVariantVM.IsValidationAllowed) && (this.FanVariantVM.QvDpLwPointsVMs != null))
            {
                // Messages from the last pass are cleared before the checks refill them, so a
                // fixed row does not keep an old error.
                foreach (var qvdpVM in this.FanVariantVM.QvDpLwPointsVMs)
                {
                    qvdpVM.MinimumValuePairError = string.Empty;
                    qvdpVM.FanSpeedMissingInKoctTableError = string.Empty;
                    qvdpVM.ZeroSoundLevelError = string.Empty;
                    qvdpVM.SoundLevelOutOfRangeError = string.Empty;
                }

                // Both table-level messages are cleared here because the every-fan-speed check
                // writes only on failure and the max/min check builds on the existing text.
                this.FanVariantVM.SoundValueForEveryFanSpeedError = string.Empty;
                FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError = string.Empty;

                // ValidateQvDpLw runs for this row, but several of its checks write to every row
                // in the table.
                this.ValidateQvDpLw();

                foreach (var qvdpVM in this.FanVariantVM.QvDpLwPointsVMs)
                {
                    string message = string.Empty;
                    // The row's messages are joined with carriage returns in this fixed order to
                    // form IndependentRowError.
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.EqualFlowError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.MinimumValuePairError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.FanSpeedMissingInKoctTableError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.ZeroSoundLevelError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.SoundLevelOutOfRangeError);
                    MCCommonUtils.JoinStringsWithCR(ref message, qvdpVM.ZeroValueError);

                    qvdpVM.IndependentRowError = message;
                }

                // The flag is reset, then set when any row has a message or either table-level
                // message is non-empty.
                this.FanVariantVM.IsQvdplwValidationErrors = false;
                foreach (var qvdpVM in this.FanVariantVM.QvDpLwPointsVMs)
                {
                    if (!string.IsNullOrEmpty(qvdpVM.IndependentRowError))
                    {
                        this.FanVariantVM.IsQvdplwValidationErrors = true;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(this.FanVariantVM.SoundValueForEveryFanSpeedError))
                {
                    this.FanVariantVM.IsQvdplwValidationErrors = true;
                }

                if (!string.IsNullOrEmpty(FanVariantVM.MinMaxFanSpeedMissingInSoundDataTableError))
                {
                    this.FanVariantVM.IsQvdplwValidationErrors = true;
                }

                this.FanVariantVM.CheckSummaryValidationErrors();
            }
        }

        public override void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // IndependentRowError is ignored because ValidationHandler writes it; reacting would
            // queue another pass after each pass. The idle-priority BeginInvoke runs validation
            // after the current setter has returned.
            if ((this.FanVariantVM.IsValidationAllowed) && (!e.PropertyName.Equals("IndependentRowError")))
            {
                this.FanVariantVM.MainVM.MainV.Dispatcher.BeginInvoke((System.Delegate)new System.Action(this.ValidationHandler), DispatcherPriority.ApplicationIdle);
            }
        }

        public override void ValidateQvDpLw()
        {
            // The zero checks look only at this row, so other rows keep the ZeroValueError from
            // their own last pass.
            string zeroValueMessageQv = this.ValidateZero("Qv", this);
            string zeroValueMessageDp = this.ValidateZero("Dp", this);
            string zeroValueMessageFanSpeed = this.ValidateZero("FanSpeed", this);

            string zeroMessage = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref zeroMessage, zeroValueMessageQv);
            MCCommonUtils.JoinStringsWithCR(ref zeroMessage, zeroValueMessageDp);
            MCCommonUtils.JoinStringsWithCR(ref zeroMessage, zeroValueMessageFanSpeed);

            ZeroValueError = zeroMessage;

            // The equal-flow check, keyed on this row's fan speed, runs only for fans without
            // constant flow.
            if (!this.FanVariantVM.IsConstantFlowFan)
            {
                this.ValidateForEqualFlow(this.FanSpeed);
            }

            this.ValidateForMinimumValuePairs();
            this.ValidateForSoundLevelOutOfRange();
            this.ValidateForZeroSoundLevel();

            // Constant-flow fans get the max/min fan speed check. Other fans get the
            // every-fan-speed check over the whole table.
            if (FanVariantVM.IsConstantFlowFan)
            {
                this.ValidateForSoundDataMissingForMaxMinFanSpeed();
            }
            else
            {
                this.ValidateForSoundDataInEveryFanSpeed(this.VariantVM.QvDpLwPointsVMs.ToList());
            }

            // The Koct table check runs only while that table is in use.
            if (FanVariantVM.IsKoctTableInUse)
                this.ValidateForFanSpeedMissingInKoctTable();
        }

        public override void CheckQvDpLwChanges()
        {
            // While IsDisableChangeChecking is set, as OnPaste does during its assignments, this
            // does nothing.
            if (!this.CheckFanChanges.IsDisableChangeChecking)
            {
                this.CheckFanChanges.CheckQvDpLwPointsChangesFan(this.QvDpType);
            }
        }

        public override void OnPaste(List<string> clipBoardContentArray, int startIndex, int endIndex)
        {
            // The slots follow the grid's column order: 0 FanSpeed, 1 RefLw, 2 Qv, 3 Dp, 4 to 11
            // Lw63 to Lw8000. They start with the row's current values, so columns the paste does
            // not reach keep them.
            string[] properties = {
                this.FanSpeed,
                this.RefLw,
                this.Qv,
                this.Dp,
                this.Lw63,
                this.Lw125,
                this.Lw250,
                this.Lw500,
                this.Lw1000,
                this.Lw2000,
                this.Lw4000,
                this.Lw8000,
            };

            // Clipboard cell i goes to slot startIndex, which then advances by one. A paste
            // starting at FanSpeed without a Koct table skips RefLw: the first write also moves
            // startIndex past slot 1, and endIndex drops by one when the clipboard count differs
            // from it. For example, with startIndex 0, endIndex 11 and 11 cells, FanSpeed gets
            // cell 0, slots 2 to 11 get cells 1 to 10, and RefLw is untouched.
            for (int i = 0; i < endIndex; i++)
            {
                properties[startIndex] = clipBoardContentArray[i];

                if (startIndex == 0 && !FanVariantVM.IsKoctTableInUse)
                {
                    startIndex++;

                    if (clipBoardContentArray.Count != endIndex)
                        endIndex--;
                }

                startIndex++;
            }

            // Any call to CheckQvDpLwChanges during these assignments returns early, and one check
            // runs at the end.
            this.CheckFanChanges.IsDisableChangeChecking = true;

            this.FanSpeed = properties[0];
            this.Qv = properties[2];
            this.Dp = properties[3];

            // Without a Koct table, the eight Lw slots are applied and RefLw is not. With one,
            // only RefLw is applied and the Lw values stay as they were.
            if (!FanVariantVM.IsKoctTableInUse)
            {

                this.Lw63 = properties[4];
                this.Lw125 = properties[5];
                this.Lw250 = properties[6];
                this.Lw500 = properties[7];
                this.Lw1000 = properties[8];
                this.Lw2000 = properties[9];
                this.Lw4000 = properties[10];
                this.Lw8000 = properties[11];
            }
            else
                this.RefLw = properties[1];

            this.CheckFanChanges.IsDisableChangeChecking = false;

            // This is the single change check for the whole paste; it runs only because the flag
            // was cleared just before.
            this.CheckQvDpLwChanges();
        }
    }
}
