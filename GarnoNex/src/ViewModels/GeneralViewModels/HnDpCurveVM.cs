/*
 * Exposes the "HnDpCurve" attribute of the owning variant's data as two text values, Qv and Dp,
 * for a data grid row. Setting either value parses it invariantly, stores it in the curve object
 * (creating it if absent), copies it into the other field when that one equals -999f, then
 * triggers change checking and button refreshes on the variant. Validation goes through OnValidate
 * to ValidateQv or ValidateDp, whose messages stay in fields until the next call.
 * ValidationHandler merges both stored messages into an error flag on the current variant and, for
 * fan coil and climate beam classes, into IndependentRowError.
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
	/// Grid-row view model for the "HnDpCurve" attribute, with the same editing and validation flow
	/// as CnDpCurveVM.
	/// </summary>
	public class HnDpCurveVM : BaseVM, IDataGridValidator
	{
		/// <summary>
		/// Owner of the curve attribute; its runtime type selects which button refresh calls the
		/// setters make.
		/// </summary>
		VariantVM variantVM;
		CheckChanges checkChanges;
		/// <summary>
		/// Set only while OnValidate raises PropertyChanged, so a validation reached from that
		/// notification does not notify again.
		/// </summary>
		bool isValidationRunning = false;
		/// <summary>
		/// Messages last produced by ValidateQv and ValidateDp; ValidationHandler concatenates
		/// both, so neither is cleared when only the other property is validated.
		/// </summary>
		string qvvalidationerrors = string.Empty;
		string dpvalidationerrors = string.Empty;
		public HnDpCurveVM(VariantVM variantVM, CheckChanges checkChanges)
		{
			this.variantVM = variantVM;
			this.checkChanges = checkChanges;
		}

		/// <summary>
		/// Reads give an empty string for a missing curve or a Qv of -999f; otherwise up to eight
		/// decimals with a dot, e.g. 0.25f reads as "0.25".
		/// </summary>
		public string Qv
		{
			get
			{
				string result = string.Empty;
				OverridedMagiQpd.HnDpCurve hndpCurve = variantVM.Variant.Attributes["HnDpCurve"].GetValue<object>() as OverridedMagiQpd.HnDpCurve;
				if (hndpCurve != null)
				{
					if (hndpCurve.Qv != -999f)
					{
						result = string.Format("{0:0.########}", hndpCurve.Qv).Replace(",", ".");
					}
				}
				return result;
			}
			set
			{
				float qv;
				// Any comma becomes a dot before invariant parsing, so "0,25" is accepted; when
				// parsing fails, the stored curve stays as it was, yet the remaining steps and the
				// notification still run.
				bool isQvSucceed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out qv);

				OverridedMagiQpd.HnDpCurve hndpCurve = variantVM.Variant.Attributes["HnDpCurve"].GetValue<object>() as OverridedMagiQpd.HnDpCurve;

				if (isQvSucceed)
				{
					if (hndpCurve == null)
					{
						hndpCurve = new OverridedMagiQpd.HnDpCurve();
					}

					hndpCurve.Qv = qv;

					// Only reached after a successful parse, so a new curve object is never stored
					// for invalid input.
					variantVM.Variant.Attributes["HnDpCurve"].SetValue<object>(hndpCurve);
				}

				// Must follow the store, so a curve that has just its first value gets it mirrored
				// into the other field.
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

				NotifyPropertyChanged("Qv");
			}
		}

		/// <summary>
		/// Pressure, read and written like Qv; this setter also asks substation variants to refresh
		/// CheckIfClearAvailable.
		/// </summary>
		public string Dp
		{
			get
			{
				string result = string.Empty;
				OverridedMagiQpd.HnDpCurve hndpCurve = variantVM.Variant.Attributes["HnDpCurve"].GetValue<object>() as OverridedMagiQpd.HnDpCurve;
				if (hndpCurve != null)
				{
					if (hndpCurve.Dp != -999f)
					{
						result = string.Format("{0:0.########}", hndpCurve.Dp).Replace(",", ".");
					}
				}
				return result;
			}
			set
			{
				float dp;
				bool isDpSucceed = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out dp);

				OverridedMagiQpd.HnDpCurve hndpCurve = variantVM.Variant.Attributes["HnDpCurve"].GetValue<object>() as OverridedMagiQpd.HnDpCurve;

				if (isDpSucceed)
				{
					if (hndpCurve == null)
					{
						hndpCurve = new OverridedMagiQpd.HnDpCurve();
					}

					hndpCurve.Dp = dp;

					variantVM.Variant.Attributes["HnDpCurve"].SetValue<object>(hndpCurve);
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
		/// Validates the text from the Qv getter, so an empty or unset value is skipped and clears
		/// the stored message.
		/// </summary>
		public string ValidateQv()
		{
			string errors = string.Empty;
			double qv;
			if (double.TryParse(Qv.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out qv))
			{
				// Maps ZERO_VALUE and NEGATIVE_VALUE to localized text; other codes add nothing,
				// and a later match replaces an earlier one.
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
		/// Chooses the current variant by QbaseClass; classes other than SUBSTATION, FANCOIL and
		/// CLIMATE_BEAMS are left untouched.
		/// </summary>
		public void ValidationHandler()
		{
			// True when at least one of the two messages is non-empty.
			bool hasErrors = !(qvvalidationerrors + dpvalidationerrors).Equals(string.Empty);
			if (variantVM.MainVM.CurrentClass != null && variantVM.MainVM.CurrentProductVM != null)
			{
				switch (variantVM.MainVM.CurrentClass.QbaseClass)
				{
					case (int)Enums.QbaseClass.SUBSTATION:
						// Direct cast: the current variant must match the class's expected type,
						// otherwise an InvalidCastException is thrown.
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
							// The row message joins Qv's then Dp's text and is set only when the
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
		/// Any property name ends in ValidationHandler, so the variant's error flags are refreshed
		/// even for names other than Qv and Dp.
		/// </summary>
		protected override string OnValidate(string propertyName)
		{
			string result = string.Empty;
			if (propertyName.Equals("Qv"))
			{
				result = ValidateQv();

				// Without this guard, a notification that leads back into OnValidate would notify
				// again on every pass.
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
			// Throws if the attribute holds another type. Example: with Dp = 4 and Qv = -999f, Qv
			// becomes 4 and Qv's PropertyChanged is raised.
			OverridedMagiQpd.HnDpCurve hndpCurve = (OverridedMagiQpd.HnDpCurve)variantVM.Variant.Attributes["HnDpCurve"].GetValue<object>();
			if (hndpCurve != null)
			{
				if (hndpCurve.Dp != -999f && hndpCurve.Qv == -999f)
				{
					hndpCurve.Qv = hndpCurve.Dp;
					NotifyPropertyChanged("Qv");
				}
				if (hndpCurve.Qv != -999f && hndpCurve.Dp == -999f)
				{
					hndpCurve.Dp = hndpCurve.Qv;
					NotifyPropertyChanged("Dp");
				}
			}
		}
	}
}
