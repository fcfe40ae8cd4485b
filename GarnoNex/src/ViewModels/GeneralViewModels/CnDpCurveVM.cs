/*
 * Exposes the "CnDpCurve" attribute of the owning variant's data as two editable text values, Qv
 * and Dp, for a data grid row, and validates them. Each setter parses the text, writes the number
 * into the curve object (creating the object if absent), copies a lone value into the other field,
 * then runs change checking and refreshes buttons on the matching variant view model. OnValidate
 * calls ValidateQv or ValidateDp, which store their messages in fields. ValidationHandler then
 * combines both stored messages to flag errors on the current variant and build a row message, so
 * the message for the property not being validated may come from an earlier call.
 */
using System;
using System.Linq;
using MCDatabaseController.Models;
using OverridedMagiQpd = MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator;
using MCDatabaseValidator.Validators;
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
	/// <summary>
	/// The representation of CnDpCurve MCDatabaseController object as UI elementary object
	/// </summary>
	public class CnDpCurveVM : BaseVM, IDataGridValidator
	{
		/// <summary>
		/// Owner whose Variant holds the curve attribute and whose MainVM is read in
		/// ValidationHandler; its runtime type decides which button refresh calls the setters make.
		/// </summary>
		VariantVM variantVM;
		/// <summary>
		/// Shared change tracker; the setters call CheckAttributeChanges on it unless
		/// IsDisableChangeChecking is set.
		/// </summary>
		CheckChanges checkChanges;

		/// <summary>
		/// Re-entry guard for OnValidate, true only while it raises PropertyChanged, so a
		/// validation reached from that notification does not notify again.
		/// </summary>
		bool isValidationRunning = false;
		/// <summary>
		/// Last messages from ValidateQv and ValidateDp, empty meaning no error; ValidationHandler
		/// needs both, so each is kept while the other property is validated.
		/// </summary>
		string qvvalidationerrors = string.Empty;
		string dpvalidationerrors = string.Empty;

		public CnDpCurveVM(VariantVM variantVM, CheckChanges checkChanges)
		{
			this.variantVM = variantVM;
			this.checkChanges = checkChanges;
		}

		/// <summary>
		/// Flow as text: empty when the curve is absent or Qv equals -999f, otherwise up to eight
		/// decimals with any comma turned into a dot, e.g. 1.5f reads as "1.5".
		/// </summary>
		public string Qv
		{
			get
			{
				string result = string.Empty;
				OverridedMagiQpd.CnDpCurve cnDpCurve = variantVM.Variant.Attributes["CnDpCurve"].GetValue<object>() as OverridedMagiQpd.CnDpCurve;
				if (cnDpCurve != null)
				{
					if (cnDpCurve.Qv != -999f)
					{
						result = string.Format("{0:0.########}", cnDpCurve.Qv).Replace(",", ".");
					}
				}
				return result;
			}
			set
			{
				float qv;
				// Commas become dots and parsing is invariant, so "2,5" and "2.5" both give 2.5; a
				// failed parse leaves the curve untouched, but the steps below still run and
				// PropertyChanged is still raised.
				bool isQvSucceed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out qv);

				OverridedMagiQpd.CnDpCurve cnDpCurve = variantVM.Variant.Attributes["CnDpCurve"].GetValue<object>() as OverridedMagiQpd.CnDpCurve;

				if (isQvSucceed)
				{
					if (cnDpCurve == null)
					{
						// The curve is created on the first successful entry, and is only written
						// back through SetValue on that path.
						cnDpCurve = new OverridedMagiQpd.CnDpCurve();
					}

					cnDpCurve.Qv = qv;

					variantVM.Variant.Attributes["CnDpCurve"].SetValue<object>(cnDpCurve);
				}

				// Runs after storing, so a curve holding just one value gets that number in the
				// other field too.
				SetEqualValuesIfAnotherMissing();

				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}

				// Button refreshes depend on the concrete variant type; unlike the Dp setter, this
				// one does not call CheckIfClearAvailable on substation variants.
				FanCoilVariantVM FancoilVariantVM = variantVM as FanCoilVariantVM;
				if (FancoilVariantVM != null)
				{
					FancoilVariantVM.CheckIfDpCurveButtonsEnabled();
				}

				ClimateBeamsVariantVM climatebeamsVariantVM = variantVM as ClimateBeamsVariantVM;
				if (climatebeamsVariantVM != null)
				{
					climatebeamsVariantVM.CheckIfPipingButtonsEnabled();
				}

				NotifyPropertyChanged("Qv");
			}
		}

		/// <summary>
		/// Pressure as text, formatted, parsed and stored the same way as Qv in the same curve
		/// object.
		/// </summary>
		public string Dp
		{
			get
			{
				string result = string.Empty;
				OverridedMagiQpd.CnDpCurve cnDpCurve = variantVM.Variant.Attributes["CnDpCurve"].GetValue<object>() as OverridedMagiQpd.CnDpCurve;
				if (cnDpCurve != null)
				{
					if (cnDpCurve.Dp != -999f)
					{
						result = string.Format("{0:0.########}", cnDpCurve.Dp).Replace(",", ".");
					}
				}
				return result;
			}
			set
			{
				float dp;
				bool isDpSucceed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out dp);

				OverridedMagiQpd.CnDpCurve cnDpCurve = variantVM.Variant.Attributes["CnDpCurve"].GetValue<object>() as OverridedMagiQpd.CnDpCurve;

				if (isDpSucceed)
				{
					if (cnDpCurve == null)
					{
						cnDpCurve = new OverridedMagiQpd.CnDpCurve();
					}

					cnDpCurve.Dp = dp;

					variantVM.Variant.Attributes["CnDpCurve"].SetValue<object>(cnDpCurve);
				}

				SetEqualValuesIfAnotherMissing();

				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}

				FanCoilVariantVM FancoilVariantVM = variantVM as FanCoilVariantVM;
				if (FancoilVariantVM != null)
				{
					FancoilVariantVM.CheckIfDpCurveButtonsEnabled();
				}

				ClimateBeamsVariantVM climatebeamsVariantVM = variantVM as ClimateBeamsVariantVM;
				if (climatebeamsVariantVM != null)
				{
					climatebeamsVariantVM.CheckIfPipingButtonsEnabled();
				}

				SubstationVariantVM substationVariantVM = variantVM as SubstationVariantVM;
				if (substationVariantVM != null)
				{
					substationVariantVM.CheckIfClearAvailable();
				}

				NotifyPropertyChanged("Dp");
			}
		}

		public string IndependentRowError
		{
			get
			{
				return this.PropertyValue<string>("IndependentRowError");
			}
			set
			{
				this.SetPropertyValue("IndependentRowError", value);
			}
		}

		/// <summary>
		/// Parses the displayed Qv text rather than the stored float, so an unset value (empty
		/// text) fails the parse and produces no message.
		/// </summary>
		public string ValidateQv()
		{
			string errors = string.Empty;
			double qv;
			if (double.TryParse(Qv.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out qv))
			{
				// Only ZERO_VALUE and NEGATIVE_VALUE map to text, other codes are ignored, and if
				// several match, the last one in the list wins.
				DpCurveValidator.ValidateQvDp((float)qv, ValidatorEnums.ValidationTarget.HN_DP_QV).SimpleErrorMessageList.ForEach(result =>
				{
					switch (result)
					{
						case ValidatorEnums.ErrorMessage.ZERO_VALUE:
							errors = App.LocalStr("Tooltip_ValueForFlowCantBeZero");
							break;
						case ValidatorEnums.ErrorMessage.NEGATIVE_VALUE:
							errors = App.LocalStr("Tooltip_Value_Negative");
							break;
						default:
							break;
					}
				});
			}
			qvvalidationerrors = errors;
			return errors;
		}

		public string ValidateDp()
		{
			string errors = string.Empty;
			double dp;
			if (double.TryParse(Dp.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out dp))
			{
				DpCurveValidator.ValidateQvDp((float)dp, ValidatorEnums.ValidationTarget.HN_DP_DP).SimpleErrorMessageList.ForEach(result =>
				{
					switch (result)
					{
						case ValidatorEnums.ErrorMessage.ZERO_VALUE:
							errors = App.LocalStr("Tooltip_ValueForPressureCantBeZero");
							break;
						case ValidatorEnums.ErrorMessage.NEGATIVE_VALUE:
							errors = App.LocalStr("Tooltip_Value_Negative");
							break;
						default:
							break;
					}
				});
			}
			dpvalidationerrors = errors;
			return errors;
		}

		/// <summary>
		/// Updates the current variant's error state, chosen by the current class's QbaseClass; any
		/// other class, or a missing class or product, does nothing.
		/// </summary>
		public void ValidationHandler()
		{
			// True when any message is present.
			bool hasErrors = !(qvvalidationerrors + dpvalidationerrors).Equals(string.Empty);
			if (variantVM.MainVM.CurrentClass != null && variantVM.MainVM.CurrentProductVM != null)
			{
				switch (variantVM.MainVM.CurrentClass.QbaseClass)
				{
					case (int)Enums.QbaseClass.SUBSTATION:
						// Direct cast, so for SUBSTATION the current variant must be a
						// SubstationVariantVM or an InvalidCastException follows; the null check
						// only covers a missing variant.
						SubstationVariantVM substationVariantVM = (SubstationVariantVM)variantVM.MainVM.CurrentProductVM.CurrentVariantVM;
						if (substationVariantVM != null)
						{
							substationVariantVM.IsDpCurvesValidationErrors = hasErrors;
							substationVariantVM.CheckSummaryValidationErrors();
						}
						break;
					case (int)Enums.QbaseClass.FANCOIL:
						FanCoilVariantVM FancoilVariantVM = (FanCoilVariantVM)variantVM.MainVM.CurrentProductVM.CurrentVariantVM;
						if (FancoilVariantVM != null)
						{
							FancoilVariantVM.IsHnDeviceDimDataValidationErrors = hasErrors;
							FancoilVariantVM.CheckSummaryValidationErrors();
							// The combined message, Qv's before Dp's, is only set when the
							// technical grid has children.
							if (FancoilVariantVM.MainVM.MainV.TechnicalGrid.Children.Count > 0)
							{
								string totalMessage = string.Empty;
								MCCommonUtils.JoinStringsWithCR(ref totalMessage, qvvalidationerrors);
								MCCommonUtils.JoinStringsWithCR(ref totalMessage, dpvalidationerrors);

								IndependentRowError = totalMessage;
							}
						}
						break;
					case (int)Enums.QbaseClass.CLIMATE_BEAMS:
						ClimateBeamsVariantVM climatebeamsVariantVM = (ClimateBeamsVariantVM)variantVM.MainVM.CurrentProductVM.CurrentVariantVM;
						if (climatebeamsVariantVM != null)
						{
							climatebeamsVariantVM.IsHnDeviceDimDataValidationErrors = hasErrors;
							climatebeamsVariantVM.CheckSummaryValidationErrors();
							if (climatebeamsVariantVM.MainVM.MainV.TechnicalGrid.Children.Count > 0)
							{
								string totalMessage = string.Empty;
								MCCommonUtils.JoinStringsWithCR(ref totalMessage, qvvalidationerrors);
								MCCommonUtils.JoinStringsWithCR(ref totalMessage, dpvalidationerrors);

								IndependentRowError = totalMessage;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Returns the message for Qv or Dp; for any other name it returns empty but still
		/// refreshes the variant's error state.
		/// </summary>
		protected override string OnValidate(string propertyName)
		{
			string result = string.Empty;
			if (propertyName.Equals("Qv"))
			{
				result = ValidateQv();

				// The nested call from this notification sees the flag and skips notifying, so the
				// cycle stops after one level.
				if (!isValidationRunning)
				{
					isValidationRunning = true;
					this.NotifyPropertyChanged("Qv");
					isValidationRunning = false;
				}
			}
			else if (propertyName.Equals("Dp"))
			{
				result = ValidateDp();

				if (!isValidationRunning)
				{
					isValidationRunning = true;
					this.NotifyPropertyChanged("Dp");
					isValidationRunning = false;
				}
			}
			ValidationHandler();

			return result;
		}

		/// <summary>
		/// If passed one value - set this value to other
		/// </summary>
		private void SetEqualValuesIfAnotherMissing()
		{
			// Cast rather than as, so a value of another type throws here. Example: with Qv = 3
			// and Dp = -999f, Dp becomes 3 and Dp's PropertyChanged is raised; with both set or
			// both -999f, nothing changes.
			OverridedMagiQpd.CnDpCurve cnDpCurve = (OverridedMagiQpd.CnDpCurve)variantVM.Variant.Attributes["CnDpCurve"].GetValue<object>();
			if (cnDpCurve != null)
			{
				if (cnDpCurve.Dp != -999f && cnDpCurve.Qv == -999f)
				{
					cnDpCurve.Qv = cnDpCurve.Dp;
					NotifyPropertyChanged("Qv");
				}
				if (cnDpCurve.Qv != -999f && cnDpCurve.Dp == -999f)
				{
					cnDpCurve.Dp = cnDpCurve.Qv;
					NotifyPropertyChanged("Dp");
				}
			}
		}
	}
}
