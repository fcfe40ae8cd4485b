/*
 * Backs one row of the sound table, wrapping a KoctGeneral record and exposing its A value and
 * eight octave-band Lw values as strings. Each setter first zeroes the bands if they still hold
 * the -999 dummy value, then stores the new value, runs change tracking and has the owning
 * VariantVM recalculate sound levels and validate. Every property change except
 * IndependentRowError queues ValidationHandler on the main view's dispatcher at idle priority.
 * That pass clears the row errors of every KoctVM in the variant, marks rows the KoctValidator
 * reports for equal fan speed, and sets the variant's table error flag.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views;
using System.Linq;
using System.Windows;


using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using System.Windows.Input;
using MCDatabaseValidator.ValidatorEnums;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GarnoNex.ViewModels.GeneralViewModels
{

	public class KoctVM : BaseVM, IDataGridValidator
	{
        #region Fields

        /// <summary>
        /// The record every property reads and writes directly; replacing it through the
        /// KoctGeneral property raises no notification.
        /// </summary>
        private KoctGeneral koctGeneral;
        private CheckChanges checkChanges;

        #endregion

        #region Constructors

        public KoctVM(KoctGeneral koctGeneral, VariantVM variantVM, CheckChanges checkChanges, FanVariantVM.StructTypes qvdpType)
		{
			this.koctGeneral = koctGeneral;
			this.VariantVM = variantVM;
			this.checkChanges = checkChanges;
			QvDpType = qvdpType;
			// Subscribing to its own PropertyChanged is what starts table-wide validation after
			// each edit; see ValidationEventHandler.
			PropertyChanged += ValidationEventHandler;
		}
        #endregion


        #region Own properties

		public FanVariantVM.StructTypes QvDpType { get; set; }

        public KoctGeneral KoctGeneral
        {
            get { return koctGeneral; }
            set { koctGeneral = value; }
        }

        public VariantVM VariantVM { get; set; }

        public string IndependentRowError
        {
            get { return PropertyValue<string>("IndependentRowError"); }
            set { SetPropertyValue("IndependentRowError", value); }
        }

        /// <summary>
        /// Auto-property without change notification: ValidateForEqualFanSpeed writes it, and
        /// ValidationHandler copies it into IndependentRowError, which is the value that notifies.
        /// </summary>
        public string EqualFanSpeedError { get; set; }
        #endregion

        public string A
		{
			get
			{
				// Only the shown text changes, e.g. stored "12,5" is returned as "12.5"; the
				// stored value keeps its comma.
				string str = koctGeneral.A.Replace(",", ".");
				return str;
			}
			set
            {
                // Runs before the assignment, so that when the bands are zeroed the new value is
                // written afterwards and is not overwritten.
                SetDefaultValuesIfDummy();

                koctGeneral.A = value;
				CheckChangesCalculateAndValidate(value);
				NotifyPropertyChanged("A");
			}
		}
		public string Lw63
		{
			get
			{
				string str = koctGeneral.Lw63.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw63 = value;
				// Band setters pass the current A text, comma-converted by the getter, rather than
				// their own value, so the recalculation is always driven by A.
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw63");
			}
		}

		public string Lw125
		{
			get
			{
				string str = koctGeneral.Lw125.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw125 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw125");
			}
		}

		public string Lw250
		{
			get
			{
				string str = koctGeneral.Lw250.Replace(",", ".");
				return str;
			}
			set
            {
                SetDefaultValuesIfDummy();

                koctGeneral.Lw250 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw250");
			}
		}

		public string Lw500
		{
			get
			{
				string str = koctGeneral.Lw500.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw500 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw500");
			}
		}

		public string Lw1000
		{
			get
			{
				string str = koctGeneral.Lw1000.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw1000 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw1000");
			}
		}

		public string Lw2000
		{
			get
			{
				string str = koctGeneral.Lw2000.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw2000 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw2000");
			}
		}

		public string Lw4000
		{
			get
			{
				string str = koctGeneral.Lw4000.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw4000 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw4000");
			}
		}

		public string Lw8000
		{
			get
			{
				string str = koctGeneral.Lw8000.Replace(",", ".");
				return str;
			}
			set
			{
                SetDefaultValuesIfDummy();

                koctGeneral.Lw8000 = value;
				CheckChangesCalculateAndValidate(A);
				NotifyPropertyChanged("Lw8000");
			}
		}

        #region Public methods

        /// <summary>
        /// Sets all sound power levels to zero if the first one holds the dummy value
        /// </summary>
		public void SetDefaultValuesIfDummy()
		{
			// Only Lw63 is tested: with Lw63 at -999 and "45" typed into Lw125, all eight bands
			// become "0" here and the Lw125 setter then stores "45".
			if (this.KoctGeneral.Lw63AsLong == -999L)
			{
				// Set all to zero
				this.KoctGeneral.Lw63 = "0";
				NotifyPropertyChanged("Lw63");

				this.KoctGeneral.Lw125 = "0";
				NotifyPropertyChanged("Lw125");

				this.KoctGeneral.Lw250 = "0";
				NotifyPropertyChanged("Lw250");

				this.KoctGeneral.Lw500 = "0";
				NotifyPropertyChanged("Lw500");

				this.KoctGeneral.Lw1000 = "0";
				NotifyPropertyChanged("Lw1000");

				this.KoctGeneral.Lw2000 = "0";
				NotifyPropertyChanged("Lw2000");

				this.KoctGeneral.Lw4000 = "0";
				NotifyPropertyChanged("Lw4000");

				this.KoctGeneral.Lw8000 = "0";
				NotifyPropertyChanged("Lw8000");
			}
		}

		#region Equal fan speed logic

		public void ValidateForEqualFanSpeed()
		{
			if (VariantVM is IKoctDevice koctDevice)
			{
				// The list keeps the KoctVMs order, so each key the validator returns is used as
				// an index back into KoctVMs.
				List<KoctGeneral> itemSource = new List<KoctGeneral> (koctDevice.KoctVMs.Select(x => x.KoctGeneral)) ;
				KoctValidator.ValidateForEqualFanSpeed(itemSource).ForEach(x =>
				{
					// Other messages are ignored; this method only sets errors and never clears
					// them, so ValidationHandler resets every row beforehand.
					if (x.Value == ErrorMessage.EqualFanSpeedNotAllowed)
					{
						koctDevice.KoctVMs[x.Key].EqualFanSpeedError = App.LocalStr("Tooltip_TwoEqualAdjustmentValuesAreNotAllowed");
					}
				});
			}
		}
        #endregion

        public void ValidationHandler()
		{
			// When the variant disallows validation nothing is reset or recomputed, so earlier
			// errors stay in place.
			if (VariantVM.IsValidationAllowed)
			{
				FanVariantVM fanVariantVM = VariantVM as FanVariantVM;
				if (fanVariantVM != null)
				{
					foreach (KoctVM koctVm in fanVariantVM.KoctVMs)
					{
                        koctVm.EqualFanSpeedError = string.Empty;
                        koctVm.IndependentRowError = string.Empty;
					}

					ValidateKoct();

                    foreach (KoctVM koctVM in fanVariantVM.KoctVMs)
                    {
                        string error = string.Empty;

                        // Joined onto an empty string, so the row error is built from the equal
                        // fan speed message alone.
                        MCCommonUtils.JoinStringsWithCR(ref error, koctVM.EqualFanSpeedError);
                        
                        koctVM.IndependentRowError = error;
                    }

					// The flag ends up true when at least one row has a non-empty error.
					fanVariantVM.IsKoctTableValidationErrors = false;

					foreach (KoctVM koctVM in fanVariantVM.KoctVMs)
					{
						if (!string.IsNullOrEmpty(koctVM.IndependentRowError))
						{
							fanVariantVM.IsKoctTableValidationErrors = true;
							break;
						}
					}
				}

				GeneralVentilationVariantVM genVentVariantVM = VariantVM as GeneralVentilationVariantVM;
				if (genVentVariantVM != null)
				{
					foreach (KoctVM koctVm in genVentVariantVM.KoctVMs)
					{
						koctVm.EqualFanSpeedError = string.Empty;
						koctVm.IndependentRowError = string.Empty;
						genVentVariantVM.IsKoctTableValidationErrors = false;
					}

					ValidateKoct();

						
					// Unlike the fan branch, only rows with an equal fan speed error get
					// IndependentRowError written and set the flag; the rest keep the empty value
					// from the reset.
					foreach (KoctVM koctVM in genVentVariantVM.KoctVMs)
					{
						if (!string.IsNullOrEmpty(koctVM.EqualFanSpeedError))
						{
							genVentVariantVM.IsKoctTableValidationErrors = true;
							
							string error = string.Empty;

							MCCommonUtils.JoinStringsWithCR(ref error, koctVM.EqualFanSpeedError);

							koctVM.IndependentRowError = error;
						}
					}
				}

				// Runs for any variant type, after both branches, so the summary sees the updated
				// table flag.
				VariantVM.CheckSummaryValidationErrors();
			}
		}

		private void ValidationEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// IndependentRowError is skipped because ValidationHandler itself writes it, and
			// reacting to that write would queue a new pass after every pass; BeginInvoke at
			// ApplicationIdle lets the setter finish first.
			if (e.PropertyName != "IndependentRowError")
			{
				// When a property changes, check all rows
				VariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new System.Action(ValidationHandler), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
			}
		}

		private void ValidateKoct()
		{
			ValidateForEqualFanSpeed();
		}

		private void CheckChangesCalculateAndValidate(string a)
		{
			// Tracking is skipped while disabled, but the recalculation and validation below still
			// run.
			if(!checkChanges.IsDisableChangeChecking)
			{
				checkChanges.CheckKoctChanges(QvDpType);
			}

			VariantVM.CalculateSoundLevels(a);
			VariantVM.ValidateKoctAndSound();
		}
		#endregion
	}
}
