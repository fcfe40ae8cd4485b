/*
 * Backs one editable row of eight band values, Lw63 to Lw8000, held in a QvDpLwPointsGeneral model
 * that belongs to the DLwPointsVMs collection of a parent DistributionBoxVariantVM. Each setter
 * first turns a placeholder row into zeros, writes the raw text to the model, runs the parent
 * product's dLw change check and raises a notification. Every notification except
 * IndependentRowError queues ValidationHandler on the main view's dispatcher. ValidationHandler
 * validates all rows of the collection together, writes each row's messages and sets the parent's
 * attenuation error flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DbdLwPointsAttenuationVM : BaseVM
    {
        public DbdLwPointsAttenuationVM(QvDpLwPointsGeneral qvdpPointsGeneral, DistributionBoxVariantVM distributionBoxVariantVm, CheckChanges checkChanges)
        {
            // Subscribing here lets the row's own notifications drive validation. The handler
            // reads DistributionBoxVariantVM, so that property must be set before any notification
            // is raised.
            this.PropertyChanged += ValidationEventHandler;
            this.CheckChanges = checkChanges;
            DistributionBoxVariantVM = distributionBoxVariantVm;
            this.QvDpLwPointsGeneral = qvdpPointsGeneral;
        }

        public DistributionBoxVariantVM DistributionBoxVariantVM { get; set; }
        public CheckChanges CheckChanges { get; set; }

        #region Validation errors

        /// <summary>
        /// Plain property with no notification, so ValidationHandler can set it without queuing
        /// another validation run.
        /// </summary>
        public string SoundLevelOutOfRangeError { get; set; }

        /// <summary>
        /// Goes through SetPropertyValue. ValidationEventHandler ignores this name, so writing it
        /// from ValidationHandler does not queue another run.
        /// </summary>
        public string IndependentRowError { get => PropertyValue<string>(nameof(IndependentRowError)); set => SetPropertyValue(nameof(IndependentRowError), value); }

        #endregion
        //Function to call the model class in the QDP general attenuation variables

        public QvDpLwPointsGeneral QvDpLwPointsGeneral { get; set; }


        #region Lw63

        /// <summary>
        /// The getter shows the model text with commas turned into dots, while the setter stores
        /// the text as typed. The same pattern repeats for every band below.
        /// </summary>
        public string Lw63
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw63.Replace(",", ".");
                return str;
            }
            set
            {
                // Must run before the write. Otherwise, on a placeholder row, an edit to any band
                // other than Lw63 would be overwritten with "0".
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw63 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw63");
            }
        }

        #endregion

        #region Lw125

        public string Lw125
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw125.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw125 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw125");
            }
        }

        #endregion

        #region Lw250

        public string Lw250
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw250.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw250 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw250");
            }
        }

        #endregion

        #region Lw500

        public string Lw500
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw500.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw500 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw500");
            }
        }

        #endregion

        #region Lw1000

        public string Lw1000
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw1000.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw1000 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw1000");
            }
        }

        #endregion

        #region Lw2000

        public string Lw2000
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw2000.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw2000 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw2000");
            }
        }

        #endregion

        #region Lw4000

        public string Lw4000
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw4000.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw4000 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw4000");
            }
        }

        #endregion

        #region Lw8000

        public string Lw8000
        {
            get
            {
                string str = QvDpLwPointsGeneral.Lw8000.Replace(",", ".");
                return str;
            }
            set
            {
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw8000 = value;
                CheckQvDpLwChanges();
                NotifyPropertyChanged("Lw8000");
            }
        }

        #endregion
        //1654 Atenuattion values (Qdp general )
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
        {
            // Passed to RunCustomAttributeChangeCheckObject as the comparer and returns true when
            // any of the eight dLw fields differ. Both arguments must be CdLw, or the casts throw
            // InvalidCastException.
            CdLw orginalValue = (CdLw)sourceValue;
            CdLw changedValue = (CdLw)compareValue;
            bool isSame = (orginalValue.dLw63 == changedValue.dLw63 &&
                           orginalValue.dLw125 == changedValue.dLw125 &&
                           orginalValue.dLw250 == changedValue.dLw250 &&
                           orginalValue.dLw500 == changedValue.dLw500 &&
                           orginalValue.dLw1000 == changedValue.dLw1000 &&
                           orginalValue.dLw2000 == changedValue.dLw2000 &&
                           orginalValue.dLw4000 == changedValue.dLw4000 &&
                           orginalValue.dLw8000 == changedValue.dLw8000);
            return !isSame;
        }

        public void ValidateForSoundLevelOutOfRange()
        {
            ObservableCollection<DbdLwPointsAttenuationVM> dLwPointsVmList = DistributionBoxVariantVM.DLwPointsVMs;
            // The model list keeps the collection's order, so a row index in the validator's
            // RowErrorMessageDictionary matches the same index in dLwPointsVmList.
            List<QvDpLwPointsGeneral> qvDpLwPointsGeneralList = new List<QvDpLwPointsGeneral>(dLwPointsVmList.Select(x => x.QvDpLwPointsGeneral));

            var validateResults = QvDpLwPointAttenuationValidator.ValidateForSoundLevelOutOfRange(qvDpLwPointsGeneralList);

            Dictionary<int, MCDatabaseValidator.ValidatorEnums.ErrorMessage> errorList = validateResults.RowErrorMessageDictionary;

            for (var i = 0; i < dLwPointsVmList.Count; i++)
            {
                // Every row is rewritten. Rows with no entry, or with a different error kind, get
                // an empty string, which clears any earlier message.
                string varError = string.Empty;
                if (errorList.ContainsKey(i))
                {
                    if (errorList[i] == MCDatabaseValidator.ValidatorEnums.ErrorMessage.QVDP_LW_99_VALUE_FOR_SOUND_LEVEL_OUT_OF_RANGE)
                    {
                        varError = App.LocalStr("Tooltip_ValueForSoundLevelOutOfRange99");
                    }
                }
                dLwPointsVmList[i].SoundLevelOutOfRangeError = varError;
            }
        }


        /// <summary>
        /// Handler to trigger validation methods when values changes
        /// </summary>
        public void ValidationHandler()
        {
            // Runs from the dispatcher, so IsValidationAllowed is checked again at run time, not
            // only when the call is queued.
            if (DistributionBoxVariantVM.IsValidationAllowed)
            {
                ObservableCollection<DbdLwPointsAttenuationVM> dlwCollection = DistributionBoxVariantVM.DLwPointsVMs;
                //Reset the validation errors
                foreach (DbdLwPointsAttenuationVM dbdLw in dlwCollection)
                {
                    dbdLw.SoundLevelOutOfRangeError = string.Empty;
                }

                // Validation covers the whole collection, so each queued run refreshes all rows,
                // whichever row queued it.
                ValidateQvDpLw();

                foreach (DbdLwPointsAttenuationVM dbdLw in dlwCollection)
                {
                    string errorMsg = string.Empty;
                    // Starts from an empty string each time, so IndependentRowError is rebuilt
                    // from this run's message rather than added to.
                    MCCommonUtils.JoinStringsWithCR(ref errorMsg, dbdLw.SoundLevelOutOfRangeError);

                    dbdLw.IndependentRowError = errorMsg;
                }


                // Cleared first and set true on the first row with a message, so the flag is true
                // only if some row has an error. The parent then recomputes its summary.
                DistributionBoxVariantVM.IsAttenuationValidationErrors = false;
                foreach (DbdLwPointsAttenuationVM dbdLw in dlwCollection)
                {
                    if (!string.IsNullOrEmpty(dbdLw.SoundLevelOutOfRangeError))
                    {
                        DistributionBoxVariantVM.IsAttenuationValidationErrors = true;
                        break;
                    }
                }

                DistributionBoxVariantVM.CheckSummaryValidationErrors();
            }
        }

        public void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            //Refresh validation errors
            if (DistributionBoxVariantVM.IsValidationAllowed && !e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                // Deferred to ApplicationIdle priority so validation runs after pending work. Each
                // qualifying notification queues its own run, so a first edit on a placeholder row
                // queues nine runs: eight resets plus the edited band.
                DistributionBoxVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(
                               new Action(ValidationHandler), DispatcherPriority.ApplicationIdle, null);
            }
        }

        //Function to validate the Attenuation value changes on QDP general
        public void ValidateQvDpLw()
        {
            ValidateForSoundLevelOutOfRange();
        }

        /// <summary>
        /// Function to check Qvdp Lw value changes
        /// </summary>
        public void CheckQvDpLwChanges()
        {
            // Skipped entirely while change checking is disabled, including the refresh of the
            // attenuation buttons.
            if (!CheckChanges.IsDisableChangeChecking)
            {
                //For Qdp Lw value changes Check.
                DistributionBoxVariantVM.DistributionBoxProduct.DLwListToArray();
                ProductAttribute dynamicManyAttrList;
                // The attribute is looked up by the name built from the internal dLw attribute id,
                // after DLwListToArray has run on the product. A null attribute value is passed to
                // the comparison as null.
                DistributionBoxVariantVM.DistributionBoxProduct.TryGetAttribute(CommonUtils.GetName<AttributeKey<short>>(new AttributeKey<short>((short)QbaseInternalAttributeID.dLw)), out dynamicManyAttrList);
                CdLw dlwAttributeval = null;
                if (dynamicManyAttrList.GetValue<object>() != null)
                {
                    dlwAttributeval = (CdLw)dynamicManyAttrList.GetValue<object>();
                }
                // Compares the attribute value against the one stored under "dLw" using
                // CheckCustomAttributeChanges, and the result feeds the overall change state.
                bool isChanged = CheckChanges.RunCustomAttributeChangeCheckObject<CdLw>(CheckCustomAttributeChanges, "dLw", dlwAttributeval);

                CheckChanges.CheckOverallChanges(isChanged);
                DistributionBoxVariantVM.CheckIfAttenuationNonAdjButtonsEnabled();
            }
        }

        /// <summary>
        /// Sets default values to 0 if LW63 are dummies "-999"
        /// when user first time enter the value inside DBD for DLW.
        /// </summary>
        private void SetDefaultValuesIfDummy()
        {
            // Only Lw63 is tested; when it holds the placeholder, all eight bands are reset. For
            // example, a first edit of Lw500 to "40" zeroes every band, and the setter then writes
            // "40".
            if (QvDpLwPointsGeneral.Lw63AsLong == -999)
            {
                QvDpLwPointsGeneral.Lw63 = "0";
                NotifyPropertyChanged("Lw63");
                QvDpLwPointsGeneral.Lw125 = "0";
                NotifyPropertyChanged("Lw125");
                QvDpLwPointsGeneral.Lw250 = "0";
                NotifyPropertyChanged("Lw250");
                QvDpLwPointsGeneral.Lw500 = "0";
                NotifyPropertyChanged("Lw500");
                QvDpLwPointsGeneral.Lw1000 = "0";
                NotifyPropertyChanged("Lw1000");
                QvDpLwPointsGeneral.Lw2000 = "0";
                NotifyPropertyChanged("Lw2000");
                QvDpLwPointsGeneral.Lw4000 = "0";
                NotifyPropertyChanged("Lw4000");
                QvDpLwPointsGeneral.Lw8000 = "0";
                NotifyPropertyChanged("Lw8000");
            }
        }
    }
}
