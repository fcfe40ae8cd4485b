/*
 * Binds a variant's power supply fields to the QpdElectConnDimData stored in its
 * "qpdElectConnDimData" attribute. Voltage, Power, Current and CosPhi keep the typed text in
 * private fields and, on change, parse it with commas read as dots into the stored object, rounded
 * to 1, 1, 2 and 3 decimals, getting or creating that object through GetElectConnDimData. Phase
 * lives on the Variant itself. Typing a power or choosing a phase while voltage is empty fills in
 * 230, and a new voltage sets single phase when the phase is undefined. OnValidate combines a
 * negative check on each field with a zero check on voltage, sets the variant's power tab error
 * flag and refreshes the summary.
 */
using GarnoNex.Interfaces;
using System.Globalization;
using System.Collections.Generic;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models;
using System;
using GarnoNex.Utils;
using System.Windows;
using MCDatabaseController;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
	public partial class PowerSupplyVM : BaseVM
	{
		public PowerSupplyVM(VariantVM variantVM)
		{
			this.variantVM = variantVM;
			// Must be false before CreateElectConnDimDataIfNotExists, which relies on it to fetch
			// the connection port id once.
			this.connIdSet = false;

			// The command parameter is ignored.
			ClearPowerSupply = new CRelayCommand(new Action<object>(param => this.ClearPowerSupplyCmdExecute()));
			
			CreateElectConnDimDataIfNotExists();

			// Refreshes bindings when the attribute holds a value, whether loaded or produced by
			// the call above.
			if (this.variantVM.Variant.Attributes["qpdElectConnDimData"].IsValueSet)
				NotifyAllQpdElectConnDimDataProperties();
		}

		public string Voltage
		{
			get
			{
				return voltage;
			}
			set
			{
				// Equal text returns early, so a repeated binding write causes no parse, change
				// check or notification.
				if (value != voltage)
				{
					voltage = value;
					QpdElectConnDimData electConnDimData = GetElectConnDimData();

					// Any voltage entered while the phase is undefined selects single phase; this
					// goes through the Phase setter with all its side effects.
					if ((value != string.Empty) && (Phase == ElectricalPhase.Undefined))
					{
						Phase = ElectricalPhase.Single;
					}

					float result;
					// Commas count as decimal points: "230,46" parses to 230.46 and is stored as
					// 230.5.
					if (Single.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
					{
						result = (float)Math.Round(result, 1);
						electConnDimData.voltage = result;
					}
					else
					{
						// Only empty text resets the stored voltage to 0; other unparsable text
						// such as "abc" is kept as text while the stored number stays as it was.
						if (value == string.Empty)
							electConnDimData.voltage = 0;
					}

					if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
					{
						this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
					}

					NotifyPropertyChanged("Voltage");
				}
			}
		}
		public string Power
		{
			get
			{
				return power;
			}
			set
			{
				if (value != power)
				{
					power = value;
					QpdElectConnDimData electConnDimData = GetElectConnDimData();

					// Goes through the Voltage setter, which may also set single phase; typing
					// "1,5" with no voltage stores voltage 230 and power 1.5.
					if ((power != string.Empty) && (Voltage == string.Empty))
					{
						Voltage = "230";
					}

					float result;
					// A null value parses as "0", so the stored power becomes 0.
					if (Single.TryParse((value?.Replace(",", ".")) ?? "0", NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
					{
						result = (float) Math.Round(result, 1);
						electConnDimData.power = result;
					}
					else
					{
						if (value == string.Empty)
							electConnDimData.power = 0;
					}

					if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
					{
						this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
					}

					NotifyPropertyChanged("Power");
				}
			}
		}
		public string Current
		{
			get
			{
				return current;
			}
			set
			{
				if (value != current)
				{
					current = value;
					QpdElectConnDimData electConnDimData = GetElectConnDimData();

					float result;
					if (Single.TryParse((value?.Replace(",", ".")) ?? "0", NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
					{
						// Current keeps two decimals: "3,456" is stored as 3.46.
						result = (float)Math.Round(result, 2);
						electConnDimData.current = result;
					}
					else
					{
						if (value == string.Empty)
							electConnDimData.current = 0;
					}

					if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
					{
						this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
					}

					NotifyPropertyChanged("Current");
				}
			}
		}
		public string CosPhi
		{
			get
			{
				return cosPhi;
			}
			set
			{
				if (value != cosPhi)
				{
					cosPhi = value;
					QpdElectConnDimData electConnDimData = GetElectConnDimData();

					float result;
					if (Single.TryParse((value?.Replace(",", ".")) ?? "0", NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
					{
						// CosPhi keeps three decimals: "0,91234" is stored as 0.912.
						result = (float)Math.Round(result, 3);
						electConnDimData.cosPhi = result;
					}
					else
					{
						if (value == string.Empty)
							electConnDimData.cosPhi = 0;
					}

					if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
					{
						this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
					}

					NotifyPropertyChanged("CosPhi");
				}
			}
		}
		public ElectricalPhase Phase
		{
			get
			{
				// No backing field: Phase reads and writes the Variant directly.
				return variantVM.Variant.Phase;
			}
			set
			{
				variantVM.Variant.Phase = value;

				// A defined phase with empty voltage fills in 230; the Voltage setter then finds
				// the phase defined and leaves it alone.
				if (value != ElectricalPhase.Undefined && Voltage == string.Empty)
					Voltage = "230";

				// Raised for every electrical field, not only Phase, since Voltage may have
				// changed just above.
				NotifyAllQpdElectConnDimDataProperties();

				if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
                {
					this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
                }

				NotifyPropertyChanged("Phase");
			}
		}

		public bool ElectricalStatus
		{
			get
			{
				// True as soon as any one of the four texts is non-empty.
				if (CosPhi.Equals(string.Empty) && Current.Equals(string.Empty) && Power.Equals(string.Empty) && Voltage.Equals(string.Empty))
				{
					return false;
				}

				return true;
			}
		}

		public CRelayCommand ClearPowerSupply { get; set; }
		public CRelayCommand OnLostFocus { get; set; }

		public string ValidateNegative(string propertyName)
        {
            // Only the error field of propertyName is reset and possibly set; the other three keep
            // their last results, which OnValidate combines into the tab flag.
            string errorValue = String.Empty;

            if (propertyName.Equals("Voltage"))
            {
                validationErrorVoltage = String.Empty;
            }

            if (propertyName.Equals("Power"))
            {
                validationErrorPower = String.Empty;
            }

            if (propertyName.Equals("Current"))
            {
                validationErrorCurrent = String.Empty;
            }

            if (propertyName.Equals("CosPhi"))
            {
                validationErrorCosPhi = String.Empty;
            }

            // Without stored data no validator runs and the field just reset stays empty.
            if (this.variantVM.Variant.Attributes["qpdElectConnDimData"].GetValue<object>() is QpdElectConnDimData connDimData)
            {
	            PowerSupplyValidator.ValidatePowerSupply(connDimData).ForEach(x =>
	            {
		            // Results are matched by attribute name, so a failing Power result leaves the
		            // Voltage error untouched.
		            if (x.SimpleErrorMessage != MCDatabaseValidator.ValidatorEnums.ErrorMessage.NoError)
		            {
			            if (propertyName.Equals("Voltage") && x.AttributeName.Equals("Voltage"))
			            {
				            errorValue = App.LocalStr("Tooltip_Value_Negative");
				            validationErrorVoltage = errorValue;
			            }

			            if (propertyName.Equals("Power") && x.AttributeName.Equals("Power"))
			            {
				            errorValue = App.LocalStr("Tooltip_Value_Negative");
				            validationErrorPower = errorValue;
			            }

			            if (propertyName.Equals("Current") && x.AttributeName.Equals("Current"))
			            {
				            errorValue = App.LocalStr("Tooltip_Value_Negative");
				            validationErrorCurrent = errorValue;
			            }

			            if (propertyName.Equals("CosPhi") && x.AttributeName.Equals("CosPhi"))
			            {
				            errorValue = App.LocalStr("Tooltip_Value_Negative");
				            validationErrorCosPhi = errorValue;
			            }
		            }
	            });
            }

            return errorValue;
        }

        public string ValidateElectricalZero(string propertyName)
        {
            QpdElectConnDimData dimData = this.variantVM.Variant.Attributes["qpdElectConnDimData"].GetValue<QpdElectConnDimData>();

			// No error when there is neither stored data nor an electrical connection; with a
			// connection but no data, voltage is checked as 0.
			if (dimData == null && !this.variantVM.Variant.HasElectricalConnection)
			{
				return string.Empty;
			}

            string errorValue = String.Empty;

			// Only voltage has a zero check; other properties return empty here.
			if (propertyName.Equals("Voltage"))
			{
				var validationResult = GeneralValidations.ValidateForZero(dimData != null ? dimData.voltage : 0, "Voltage");
				if (validationResult.SimpleErrorMessage != MCDatabaseValidator.ValidatorEnums.ErrorMessage.NoError)
				{
					errorValue = App.LocalStr("Tooltip_Value_Zero");
					// This field is not reset here but in ValidateNegative, so OnValidate must
					// call ValidateNegative first or the reset would erase this message.
					this.validationErrorVoltage = errorValue;
				}
			}

            return errorValue;
        }

        protected override string OnValidate(string propertyName)
        {
            string error = string.Empty;
            string negativeError = this.ValidateNegative(propertyName);
            string zeroError = this.ValidateElectricalZero(propertyName);

            // C# concatenation treats unset null fields as empty, so the flag is false before any
            // validation has run.
            this.variantVM.IsPowerTabValidationErrors = (
	            validationErrorVoltage +
	            validationErrorCurrent +
	            validationErrorPower +
	            validationErrorCosPhi) != string.Empty;

			// Both messages end up in the one tooltip for propertyName.
			MCCommonUtils.JoinStringsWithCR(ref error, negativeError);
			MCCommonUtils.JoinStringsWithCR(ref error, zeroError);

			this.variantVM.CheckSummaryValidationErrors();

            return error;
        }

        private QpdElectConnDimData GetElectConnDimData()
        {
            // Creates and stores an empty object when none exists, so the setters always have a
            // target, then refreshes bindings for it.
            QpdElectConnDimData connDimData = this.variantVM.Variant.Attributes["qpdElectConnDimData"].GetValue<QpdElectConnDimData>();

            if (connDimData == null)
            {
	            connDimData = new QpdElectConnDimData();
	            variantVM.Variant.Attributes["qpdElectConnDimData"].SetValue<object>(connDimData);
	            NotifyAllQpdElectConnDimDataProperties();
			}
			

			return connDimData;
		}

		private void CreateElectConnDimDataIfNotExists()
		{
			// With no stored data the variant is asked for the connection port id, and if the
			// attribute then holds a value it is saved at once through QbController.
			QpdElectConnDimData connDimData = this.variantVM.Variant.Attributes["qpdElectConnDimData"].GetValue<object>() as QpdElectConnDimData;

			if (connDimData == null)
			{
				variantVM.Variant.GetConnectionPortIdFromModelForQpdElectConnDimData();
				this.connIdSet = true;

				NotifyAllQpdElectConnDimDataProperties();

				if (this.variantVM.Variant.Attributes["qpdElectConnDimData"].IsValueSet)
					this.variantVM.MainVM.QbController.SaveAttribute(this.variantVM.Variant, new List<string>() { "qpdElectConnDimData" });
			}
			
			// connIdSet is true here only when the block above ran, so each construction fetches
			// the port id once whether or not data existed.
			if (!connIdSet)
			{
				variantVM.Variant.GetConnectionPortIdFromModelForQpdElectConnDimData();
				this.connIdSet = true;

				NotifyAllQpdElectConnDimDataProperties();
			}
			
		}

		/// <summary>
		/// Typed text per field, kept apart from the stored floats, so input like "1," stays as
		/// typed while 1 is stored.
		/// </summary>
		private string voltage = string.Empty;
		private string power = string.Empty;
		private string current = string.Empty;
		private string cosPhi = string.Empty;
		private VariantVM variantVM;

		/// <summary>
		/// Per-field messages from the validators; null until first validated.
		/// </summary>
		string validationErrorVoltage;
		string validationErrorCurrent;
		string validationErrorPower;
		string validationErrorCosPhi;

		private bool connIdSet;

		private void ClearPowerSupplyCmdExecute()
		{
			this.variantVM.Variant.ClearElectConnDimData();

			NotifyAllQpdElectConnDimDataProperties();

			if (!this.variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
			{
				this.variantVM.MainVM.CheckChanges.CheckAttributeChanges();
			}
		}
	}
}
