/*
 * Edits the Qv and Dp values of the variant's "WnDpCurve" attribute as text. Getters format the
 * stored floats with the invariant culture, or return empty when there is no curve; setters parse
 * with commas read as dots, create the curve on the first valid input, fill a value still holding
 * -999 from the other one, track the change and let a substation variant update its clear option.
 * OnValidate checks the edited value for zero or negative numbers and keeps the result per field,
 * and ValidateByClass turns both results into the substation's curve error flag.
 */
using GarnoNex.Interfaces;
using System.Globalization;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models;
using System;

namespace GarnoNex.ViewModels.GeneralViewModels
{
	public class WnDpCurveVM : BaseVM
	{
		public WnDpCurveVM(VariantVM variantVM, CheckChanges checkChanges)
		{
			this.variantVM = variantVM;
			this.checkChanges = checkChanges;
		}

		public string Qv
		{
			get
			{
				WnDpCurve wnDpCurve = this.variantVM.Variant.Attributes["WnDpCurve"].GetValue<object>() as WnDpCurve;
				return wnDpCurve != null ? wnDpCurve.Qv.ToString(CultureInfo.InvariantCulture) : string.Empty;
			}
			set
			{
				float result;
				// Unparsable text such as "abc" stores nothing, but the rest of the setter still
				// runs and raises the notification.
				bool success = Single.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);

				WnDpCurve wnDpCurve = this.variantVM.Variant.Attributes["WnDpCurve"].GetValue<object>() as WnDpCurve;
				if (success)
				{
					if (wnDpCurve == null)
						wnDpCurve = new WnDpCurve();
					wnDpCurve.Qv = result;
					// Written back so that a newly created curve becomes attached to the variant.
					this.variantVM.Variant.Attributes["WnDpCurve"].SetValue<object>(wnDpCurve);
				}

				SetEqualValuesIfAnotherMissing();

				if (!this.checkChanges.IsDisableChangeChecking)
				{
					this.checkChanges.CheckAttributeChanges();
				}

				(this.variantVM as SubstationVariantVM)?.CheckIfClearAvailable();
				NotifyPropertyChanged("Qv");
			}
		}

		public string Dp
		{
			get
			{
				WnDpCurve wnDpCurve = this.variantVM.Variant.Attributes["WnDpCurve"].GetValue<object>() as WnDpCurve;
				return wnDpCurve != null ? wnDpCurve.Dp.ToString(CultureInfo.InvariantCulture) : string.Empty;
			}
			set
			{
				float result;
				bool success = Single.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result);

				WnDpCurve wnDpCurve = this.variantVM.Variant.Attributes["WnDpCurve"].GetValue<object>() as WnDpCurve;
				if (success)
				{
					if (wnDpCurve == null)
						wnDpCurve = new WnDpCurve();
					wnDpCurve.Dp = result;
					this.variantVM.Variant.Attributes["WnDpCurve"].SetValue<object>(wnDpCurve);
				}

				SetEqualValuesIfAnotherMissing();

				if (!this.checkChanges.IsDisableChangeChecking)
				{
					this.checkChanges.CheckAttributeChanges();
				}

				(this.variantVM as SubstationVariantVM)?.CheckIfClearAvailable();
				NotifyPropertyChanged("Dp");
			}
		}

		public string ValidateQv()
		{
			string error = string.Empty;
			double doubleResult;
			// Checks the shown text, so a missing curve gives empty text, fails to parse and
			// reports no error.
			bool res = Double.TryParse(Qv.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleResult);

			if (res)
			{
				if (doubleResult == 0)
				{
					error = App.LocalStr("Tooltip_ValueForFlowCantBeZero");
				}
				else if (doubleResult < 0)
				{
					error = App.LocalStr("Tooltip_Value_Negative");
				}
			}

			// Kept for ValidateByClass, which combines it with the Dp result.
			qvvalidationerrors = error;
			
			return error;
		}

		public string ValidateDp()
		{
			string error = string.Empty;
			double doubleResult;
			bool res = Double.TryParse(Dp.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out doubleResult);

			if (res)
			{
				if (doubleResult == 0)
				{
					error = App.LocalStr("Tooltip_ValueForPressureCantBeZero");
				}
				else if (doubleResult < 0)
				{
					error = App.LocalStr("Tooltip_Value_Negative");
				}
			}

			dpvalidationerrors = error;
			
			return error;
		}

		public void ValidateByClass()
		{
			// Null fields count as empty in concatenation, so a field not yet validated adds no
			// error.
			bool isValidationError = !((qvvalidationerrors + dpvalidationerrors).Equals(string.Empty));

			if (this.variantVM.MainVM.CurrentClass == null)
				return;

			// Only the substation class is handled; other classes leave every flag unchanged.
			switch (this.variantVM.MainVM.CurrentClass.QbaseClass)
			{
				case (uint)Enums.QbaseClass.SUBSTATION:
                    SubstationVariantVM substationVariantVM = (SubstationVariantVM)this.variantVM.MainVM.CurrentProductVM.CurrentVariantVM;

                    if (substationVariantVM != null)
                    {
                        substationVariantVM.IsDpCurvesValidationErrors = isValidationError;
                        substationVariantVM.CheckSummaryValidationErrors();
                    }
					break;
			}
		}

		protected override string OnValidate(string propertyName)
		{
			string error = string.Empty;

			if (propertyName.Equals("Qv"))
			{
				error = ValidateQv();

				// If the re-raised notification leads back here, the flag is already set, so the
				// nested call validates without raising again.
				if (!isValidationRunning)
				{
					isValidationRunning = true;
					NotifyPropertyChanged("Qv");// run validation on this property again
					isValidationRunning = false;
				}
			}
			else if (propertyName.Equals("Dp"))
			{
				error = ValidateDp();

				if (!isValidationRunning)
				{
					isValidationRunning = true;
					NotifyPropertyChanged("Dp");// run validation on this property again
					isValidationRunning = false;
				}
			}

			ValidateByClass();

			return error;
		}

		private void SetEqualValuesIfAnotherMissing() 
		{
			WnDpCurve wnDpCurve = (WnDpCurve)this.variantVM.Variant.Attributes["WnDpCurve"].GetValue<object>();

			if (wnDpCurve != null)
			{
				// A value of -999 is treated as missing: Dp 40 with Qv -999 gives Qv 40, and the
				// second check then finds both set and does nothing.
				if (wnDpCurve.Dp != -999f && wnDpCurve.Qv == -999f)
				{
					wnDpCurve.Qv = wnDpCurve.Dp;
					NotifyPropertyChanged("Qv");
				}
				
				if (wnDpCurve.Qv != -999f && wnDpCurve.Dp == -999f)
				{
					wnDpCurve.Dp = wnDpCurve.Qv;
					NotifyPropertyChanged("Dp");
				}
			}
		}

		private VariantVM variantVM;
		private CheckChanges checkChanges;

		private bool isValidationRunning = false;
		private string qvvalidationerrors;
		private string dpvalidationerrors;
	}
}
