/*
 * Presents the six floats stored under the variant's "SafetyDistanceRound" attribute as six
 * editable text properties, one per list slot, and validates them. Each getter formats its slot as
 * text. Each setter parses user text, writes the slot back through SetValue, runs the shared
 * change check unless it is disabled, and raises a property notification. OnValidate recomputes
 * the error text with ValidateSafetyDistanceRound and caches it in a field. ValidateByClass then
 * passes a yes/no error flag to the current variant view model so its summary can update, so it
 * has to run after ValidateSafetyDistanceRound.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseValidator.Validators;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Variant = MCDatabaseController.Models.Variant;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class SafetyDistanceRoundVM : BaseVM
    {
		/// <summary>
		/// Used only in ValidateByClass, to reach the current product's variant view model.
		/// </summary>
		private MainVM mainVM;

		/// <summary>
		/// The edited model; every property reads and writes its Attributes dictionary under the
		/// key "SafetyDistanceRound".
		/// </summary>
		private Variant variant;

		/// <summary>
		/// Re-entrancy guard for OnValidate, true only while it raises its own property
		/// notification.
		/// </summary>
		private bool isValidationRunning;

		/// <summary>
		/// Consulted at the end of every setter to re-run the attribute change check.
		/// </summary>
		private CheckChanges checkChanges;

		/// <summary>
		/// Last result of ValidateSafetyDistanceRound; null until that method first runs, and empty
		/// when there is no error.
		/// </summary>
		private string safetyDistanceRoundValidationErrors;

		/// <summary>
		/// Takes the owning main view model, the variant whose attributes are edited, and the
		/// change tracker.
		/// </summary>
		public SafetyDistanceRoundVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
		{
			this.mainVM=mainVM;
			this.variant=variant;
			this.checkChanges=checkChanges;
		}

		/// <summary>
		/// Slot 0 of the six-value list.
		/// </summary>
		public string DisFromBendRound
		{
			get
			{
				// Blank is returned when the attribute is missing, its list is null, or the list
				// does not hold exactly six values.
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							// The format keeps up to eight decimals and drops trailing zeros, so
							// 2.50f shows as "2.5" and 3f as "3"; the comma replacement forces a
							// dot under cultures that use a decimal comma.
							return $"{safetyDistanceRoundList[0]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				// Commas become dots before an invariant parse, so "1,5" and "1.5" both give 1.5;
				// "-2" parses but fails the non-negative test below, and nothing is written.
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							// A stored list of any other length is left untouched.
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[0]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							// With no list yet, a fresh list of six zeros is created holding only
							// this slot, so entering "4" here yields [4,0,0,0,0,0].
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							newSafetyDistanceRoundList[0]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				// Blank or whitespace text fails the parse above and lands here, zeroing this slot
				// in the list returned by GetValue.
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[0]=0f;
						}
					}
				}
				// The change check is skipped while the tracker has checking disabled.
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				// Raised on every call, whether or not a value was written.
				NotifyPropertyChanged("DisFromBendRound");
			}
		}

		/// <summary>
		/// Slot 1; same parsing, storage and blank rules as DisFromBendRound.
		/// </summary>
		public string DisToBendRound
		{
			get
			{
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							return $"{safetyDistanceRoundList[1]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[1]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							// For example, entering "2.5" with no stored list gives
							// [0,2.5,0,0,0,0].
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							newSafetyDistanceRoundList[1]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[1]=0f;
						}
					}
				}
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				NotifyPropertyChanged("DisToBendRound");
			}
		}

		/// <summary>
		/// Slot 2; same parsing, storage and blank rules as DisFromBendRound.
		/// </summary>
		public string DisFromBranchRound
		{
			get
			{
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							return $"{safetyDistanceRoundList[2]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				// Only values of zero or more reach the list; "0" is accepted and stored as 0.
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[2]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							newSafetyDistanceRoundList[2]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[2]=0f;
						}
					}
				}
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				NotifyPropertyChanged("DisFromBranchRound");
			}
		}

		/// <summary>
		/// Slot 3; same parsing, storage and blank rules as DisFromBendRound.
		/// </summary>
		public string DisToBranchRound
		{
			get
			{
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							return $"{safetyDistanceRoundList[3]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[3]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							// For example, entering "4" with no stored list gives [0,0,0,4,0,0].
							newSafetyDistanceRoundList[3]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[3]=0f;
						}
					}
				}
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				NotifyPropertyChanged("DisToBranchRound");
			}
		}

		/// <summary>
		/// Slot 4; same parsing, storage and blank rules as DisFromBendRound.
		/// </summary>
		public string DisToATRound
		{
			get
			{
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							return $"{safetyDistanceRoundList[4]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[4]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							newSafetyDistanceRoundList[4]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[4]=0f;
						}
					}
				}
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				NotifyPropertyChanged("DisToATRound");
			}
		}

		/// <summary>
		/// Slot 5, the last one in the list; same rules as DisFromBendRound.
		/// </summary>
		public string DisToOtherCompRound
		{
			get
			{
				if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							return $"{safetyDistanceRoundList[5]:0.########}".Replace(",", ".");
						}
					}
				}
				return string.Empty;
			}
			set
			{
				if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var val))
				{
					if (val>=0)
					{
						var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
						if (safetyDistanceRoundList != null)
						{
							if (safetyDistanceRoundList.Count==6)
							{
								safetyDistanceRoundList[5]=val;
								variant.Attributes["SafetyDistanceRound"].SetValue(safetyDistanceRoundList);
							}
						}
						else
						{
							List<float> newSafetyDistanceRoundList = Enumerable.Repeat(0f, 6).ToList();
							newSafetyDistanceRoundList[5]=val;
							variant.Attributes["SafetyDistanceRound"].SetValue(newSafetyDistanceRoundList);
						}
					}
				}
				if (value.Trim()=="")
				{
					var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
					if (safetyDistanceRoundList != null)
					{
						if (safetyDistanceRoundList.Count==6)
						{
							safetyDistanceRoundList[5]=0f;
						}
					}
				}
				if (!checkChanges.IsDisableChangeChecking)
				{
					checkChanges.CheckAttributeChanges();
				}
				NotifyPropertyChanged("DisToOtherCompRound");
			}
		}

		/// <summary>
		/// Returns error text from the negative-value check of the stored values, or an empty
		/// string when the attribute or its list is absent. The result is also cached for
		/// ValidateByClass.
		/// </summary>
		public string ValidateSafetyDistanceRound()
		{
			string validationErrors = string.Empty;
			if (variant.Attributes.ContainsKey("SafetyDistanceRound"))
			{
				var safetyDistanceRoundList = variant.Attributes["SafetyDistanceRound"].GetValue<List<float>>();
				if (safetyDistanceRoundList!=null)
				{
					foreach (var safetyDistanceRound in safetyDistanceRoundList)
					{
						// Each value goes through the shared negative-value validator with an
						// empty field label, and ValidationUtils turns that result into text that
						// is assigned here.
						validationErrors =ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(safetyDistanceRound, ""));
					}
				}
			}
			// Cached so that ValidateByClass can read the result without recomputing it.
			safetyDistanceRoundValidationErrors=validationErrors;
			return validationErrors;
		}

		/// <summary>
		/// Reports to the current variant view model whether the cached error text is non-empty,
		/// then asks that view model to refresh its summary.
		/// </summary>
		public void ValidateByClass()
		{
			var isValidationError = !safetyDistanceRoundValidationErrors.Equals(string.Empty);
			// This direct cast throws InvalidCastException if the current variant view model does
			// not implement ISafetyDistanceDevice.
			var mainVariant = (ISafetyDistanceDevice)mainVM.CurrentProductVM.CurrentVariantVM;
			mainVariant.IsSafetyDistanceRoundValidationErrors = isValidationError;
			// The flag is set first so that the summary check sees the new value.
			mainVariant.CheckSummaryValidationErrors();
		}


		/// <summary>
		/// Recomputes the error text for the whole list rather than a single slot, because all six
		/// properties share one attribute.
		/// </summary>
		protected override string? OnValidate(string propertyName)
		{
			var validationError = string.Empty;
			if(propertyName.Equals(propertyName))
			{
				validationError=ValidateSafetyDistanceRound();
				// If raising the notification leads back into OnValidate, the flag stops a second
				// notification and so prevents a loop.
				if (!isValidationRunning)
				{
					isValidationRunning=true;
					NotifyPropertyChanged(propertyName);
					isValidationRunning=false;
				}
			}
			// Runs after validation so that the cached field is already set and the flag passed to
			// the variant matches it.
			ValidateByClass();
			return validationError;
		}
    }
}
