/*
 * Builds and edits the per-variant data tables of a general ventilation product.
 * SetVariantViewModels wraps the variant's stored lists (pressure curves, sound-power points, Koct
 * octave corrections, throw-length points, dimension and safety-distance data) in child view
 * models. The row methods act on the collections it creates. New rows get -999 in every cell,
 * which marks a value as not yet entered; each row is added to the variant's list and to the
 * matching observable collection so both stay in the same order. Many steps switch
 * IsValidationAllowed off while rows are built and back on afterwards.
 * CheckSummaryValidationErrors folds the per-tab error flags into tab styles, the save button
 * style and CheckVentilationChanges.IsValid.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public partial class GeneralVentilationVariantVM : CodeStructVariantVM, IKoctDevice, ISafetyDistanceDevice
	{
		/// <summary>
		/// Commands that remove a single row or clear a whole table, one for each data table the
		/// view edits.
		/// </summary>
		public CRelayCommand RemoveADpCurvesRow { get; set; }
		public CRelayCommand RemoveDpCurveRow { get; set; }
		public CRelayCommand ClearADpCurvesRows { get; set; }
		public CRelayCommand ClearQvDpRows { get; set; }
		public CRelayCommand ClearHnDpCurveRows { get; set; }
		public CRelayCommand ClearCnDpCurveRows { get; set; }
		public CRelayCommand ClearQvDpLwRows { get; set; }
		public CRelayCommand RemoveKoctRow { get; set; }
		public CRelayCommand ClearKoctRows { get; set; }
		public CRelayCommand ClearSoundAttenuationAdjRows { get; set; }
		public CRelayCommand ClearSoundAttenuationNonAdjRow { get; set; }

		/// <summary>
		/// Lets the base pick the tab, then moves the selection away from tabs or subtabs this
		/// product cannot show.
		/// </summary>
		public override void SelectStartingTab(int nextTab)
		{
			base.SelectStartingTab(nextTab);
			// The as-cast gives null for any other product type, so the product is expected to be
			// a GeneralVentilationProduct.
			GeneralVentilationProduct product = productVM.Product as GeneralVentilationProduct;
			// An inactive product has no usable second tab, so the selection moves to the third.
			if (!product.IsActive && IsSecondTabSelected)
			{
				IsThirdTabSelected = true;
			}

			// If the selected subtab's mode is unavailable, the selection switches to the other
			// one. For example, with IsCooling false and the cooling subtab selected, heating is
			// selected instead.
			if (!IsCooling && IsThirdTabSelected && IsCoolingTabSelected)
			{
				IsHeatingTabSelected = true;
			}
			if (!IsHeating && IsThirdTabSelected && IsHeatingTabSelected)
			{
				IsCoolingTabSelected = true;
			}

			// When no subtab is selected, cooling is preferred whenever it is available, because
			// this check runs before the heating one.
			if (IsCooling && IsThirdTabSelected)
			{
				if (!IsHeatingTabSelected && !IsCoolingTabSelected)
				{
					IsCoolingTabSelected = true;
				}
			}
			if (IsHeating && IsThirdTabSelected)
			{
				if (!IsHeatingTabSelected && !IsCoolingTabSelected)
				{
					IsHeatingTabSelected = true;
				}
			}
		}

		/// <summary>
		/// Rebuilds every child view model from the current Variant. Only one of each pair of
		/// alternative collections is filled, chosen by IsAdjustable or IsAdjustableThrowLength.
		/// The other collection is still replaced with an empty one, so the view never binds to
		/// data from a previous variant.
		/// </summary>
		public void SetVariantViewModels()
		{
			ADpCurvesVMs = new ObservableCollection<ADpCurvesVM>();
			QvDpPointsVMs = new ObservableCollection<QvDpPointsVentilationVM>();
			if (IsAdjustable)
			{
				SetADpCurvesVMs();
			}
			else
			{
				SetQvDpPointsVMs();
			}
			// The dimension data view models report edits through CheckVentilationChanges, as do
			// the curve and table view models below.
			HnDeviceDimDataVM = new HnDeviceDimDataVM(mainVM, Variant, CheckVentilationChanges);
			CnDeviceDimDataVM = new CnDeviceDimDataVM(mainVM, Variant, CheckVentilationChanges);
			NotifyPropertyChanged("HnDeviceDimDataVM");
			NotifyPropertyChanged("CnDeviceDimDataVM");

			// The Hn and Cn pressure curve tables each start with exactly one view model that
			// reads from this variant view model.
			HnDpCurveVMs = new ObservableCollection<HnDpCurveVM>();
			HnDpCurveVM hnDpCurveVM = new HnDpCurveVM(this, CheckVentilationChanges);
			HnDpCurveVMs.Add(hnDpCurveVM);
			NotifyPropertyChanged("HnDpCurveVMs");

			CnDpCurveVMs = new ObservableCollection<CnDpCurveVM>();

			CnDpCurveVM cnDpCurveVM = new CnDpCurveVM(this, CheckVentilationChanges);
			CnDpCurveVMs.Add(cnDpCurveVM);
			NotifyPropertyChanged("CnDpCurveVMs");

			AirDeviceDimDataVM = new AirDeviceDimDataVM(MainVM, Variant, CheckVentilationChanges);

			// L02 data is built only for air terminal devices or non-passive climate beams. In
			// every other case this method leaves L02DataVM as it was.
			if (productVM.Product.ClassID == BaseClassBelvilix.AirTerminalDevice || this is ClimateBeamsVariantVM && ((ClimateBeamsVariantVM)this).IsNonPassiveClimateBeam)
			{
				L02DataVM = new L02DataVM(MainVM, Variant, CheckVentilationChanges);
				NotifyPropertyChanged("L02DataVM");
			}
			
			// The QvDpLw table is always filled. Sound attenuation goes either per adjustment (Ad)
			// or as a single non-adjustable table (D), following IsAdjustable.
			QvDpLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
			SetQvDpLwPointsVMs();
			AdLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
			DLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
			if (IsAdjustable)
			{
				SetAdLwPointsVMs();
			}
			else
			{
				SetDLwPointsVMs();
			}

			KlwcorrVMs = new ObservableCollection<KlwcorrVM>();
			KlwcorrVM klwcorrVM = new KlwcorrVM(this, CheckVentilationChanges);
			KlwcorrVMs.Add(klwcorrVM);
			NotifyPropertyChanged("KlwcorrVMs");

			
			// The Koct enable state and IsKoctTableInUse are refreshed right after the Koct rows
			// are loaded, so the view sees the new table.
			KoctVMs = new ObservableCollection<KoctVM>();
			SetKoctGeneralVentilationVariantVMs();
			CheckIfKoctButtonsEnabled();
			NotifyPropertyChanged("IsKoctTableInUse");

			// These four view models report through mainVM.CheckChanges instead of the ventilation
			// change checker.
			HnSystemVolumeVM = new HnSystemVolumeVM(mainVM, Variant, mainVM.CheckChanges);
			CnSystemVolumeVM = new CnSystemVolumeVM(mainVM, Variant, mainVM.CheckChanges);
			SafetyDistanceRectVM = new SafetyDistanceRectVM(mainVM, Variant, mainVM.CheckChanges);
			SafetyDistanceRoundVM = new SafetyDistanceRoundVM(mainVM, Variant, mainVM.CheckChanges);

			bool isAdjusted = IsAdjustableThrowLength;
			KQvL02PointsVMs = new ObservableCollection<KQvL02PointsVM>();
			QvL02PointsVMs = new ObservableCollection<QvL02PointsVM>();
			if (isAdjusted)
			{
				SetKQvL02PointsVMs();
			}
			else
			{
				SetQvL02PointsVMs();
			}
		}

		/// <summary>
		/// Tops the table up to two rows when it has fewer than two, otherwise adds one row. It
		/// returns how many rows were added. Examples: with 0 rows it adds 2 and returns 2; with 1
		/// row it adds 1; with 3 rows needed is -1, so it adds 1.
		/// </summary>
		public int AddADpCurvesRow()
		{
			int rowsAdded = 0;
			int needed = 2 - ADpCurvesVMs.Count;
			ADpCurves aDpCurves;
			if (needed > 0)
			{
				for (int i = 0; i < needed; i++)
				{
					aDpCurves = new ADpCurves
					{
						a = -999,
						Dp = -999,
						Qv = -999
					};
					AddSingleADpCurvesRow(aDpCurves);
					rowsAdded++;
				}
			}
			else
			{
				aDpCurves = new ADpCurves
				{
					a = -999,
					Dp = -999,
					Qv = -999
				};
				AddSingleADpCurvesRow(aDpCurves);
				rowsAdded++;
			}

			// The QvDpLw and AdLw tables depend on the adjustment curves, so their button states
			// and AdLw rows are refreshed after the new rows are added.
			CheckIfADpCurvesButtonsEnabled();
			CheckIfQvDpLwButtonsEnabled();
			UpdateAdLwRows();
			IsRemoveADpCurvesRowEnabled = false;
			return rowsAdded;
		}

		/// <summary>
		/// Adds exactly the requested number of empty K-Qv-L02 rows and returns the new models.
		/// With needed at 0 or below it adds nothing and returns an empty list.
		/// </summary>
		public List<KQvL02Points> AddAL02CurvesRows(int needed)
		{
			List<KQvL02Points> kQvL02Points = new List<KQvL02Points>();
			KQvL02Points kQvL02Point;
			for (int i = 0; i < needed; i++)
			{
				kQvL02Point = new KQvL02Points
				{
					k = null,
					L02 = -999,
					Qv = -999
				};
				AddSingleAL02PointsRow(kQvL02Point);
				kQvL02Points.Add(kQvL02Point);
			}

			CheckIfAL02PointsButtonsEnabled();
			CheckIfQvL02PointsButtonsEnabled(false);
			IsRemoveAL02PointsRowEnabled = false;
			return kQvL02Points;
		}

		/// <summary>
		/// Does nothing if the given variant or the current Variant has no QvL02Points attribute.
		/// Only the current Variant's list is changed.
		/// </summary>
		public void AddQvL02PointsRow(Variant variant = null)
		{
			if (variant != null && !variant.Attributes.ContainsKey("QvL02Points"))
			{
				return;
			}
			if (!Variant.Attributes.ContainsKey("QvL02Points"))
			{
				return;
			}
            // In L02-and-Qv mode rows are added in pairs. Otherwise one row is added.
            if (IsWithL02andQv)
            {
				QvL02Points qvL02Point = new QvL02Points
				{
					L02 = -999,
					Qv = -999
				};
				GeneralVentilationVariant.QvL02PointsList.Add(qvL02Point);

				QvL02Points qvL02Point2 = new QvL02Points
				{
					L02 = -999,
					Qv = -999
				};
				GeneralVentilationVariant.QvL02PointsList.Add(qvL02Point2);

				// Each view model is created after its model has been added to the variant's list,
				// so both lists keep the same order.
				QvL02PointsVM qvL02PointsVM = new QvL02PointsVM(qvL02Point, this, CheckVentilationChanges);
				QvL02PointsVMs.Add(qvL02PointsVM);

				QvL02PointsVM qvL02PointsVM2 = new QvL02PointsVM(qvL02Point2, this, CheckVentilationChanges);
				QvL02PointsVMs.Add(qvL02PointsVM2);
			}
            else
            {
				QvL02Points qvL02Point = new QvL02Points
				{
					L02 = -999,
					Qv = -999
				};
				GeneralVentilationVariant.QvL02PointsList.Add(qvL02Point);

				QvL02PointsVM qvL02PointsVM = new QvL02PointsVM(qvL02Point, this, CheckVentilationChanges);
				QvL02PointsVMs.Add(qvL02PointsVM);
			}

			CheckVentilationChanges.CheckQvL02PointsChanges();
			CheckIfQvL02PointsButtonsEnabled(false);
			IsRemoveQvL02PointsRowEnabled = false;
		}

		/// <summary>
		/// Appends one empty Qv-Dp point to the variant and to the view collection. The QvDpLw
		/// buttons are refreshed as well as the Qv-Dp ones.
		/// </summary>
		public void AddQvDpPointsRow()
		{
			QvDpPointsExtension qvdpExt = new QvDpPointsExtension
			{
				Dp = -999,
				Qv = -999
			};
			GeneralVentilationVariant.QvDpPointsList.Add(qvdpExt);
			QvDpPointsVentilationVM qvdpVM = new QvDpPointsVentilationVM(qvdpExt, this, CheckVentilationChanges);
			QvDpPointsVMs.Add(qvdpVM);
			CheckVentilationChanges.CheckQvDpPointsChanges();
			CheckIfQvDpPointsButtonsEnabled();
			CheckIfQvDpLwButtonsEnabled();
			IsRemoveQvDpPointsRowEnabled = false;
		}

		/// <summary>
		/// The first constructor argument is the fan speed or adjustment, as the copy in
		/// CopyQvDpLwRow shows. The other eleven are RefLw, Qv, Dp and the eight octave bands from
		/// 63 to 8000, all left empty.
		/// </summary>
		public void AddQvDpLwRow(float adjustment)
		{
			IsValidationAllowed = false;
			QvDpLwPointsGeneral newRow = new QvDpLwPointsGeneral(adjustment, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999, -999);
			AddSingleQvDpLwRow(newRow);
			CheckIfQvDpLwButtonsEnabled();

			IsValidationAllowed = true;
		}

		/// <summary>
		/// Does nothing when no row is selected. Otherwise it duplicates every value of the
		/// selected row, fan speed included, into a new row.
		/// </summary>
		public void CopyQvDpLwRow()
		{
			if (SelectedQvDpLwRow != null)
			{
				IsValidationAllowed = false;
				QvDpLwPointsGeneral qvDpLwPointsGeneral = SelectedQvDpLwRow.QvDpLwPointsGeneral;

				QvDpLwPointsGeneral newRow = new QvDpLwPointsGeneral(qvDpLwPointsGeneral.FanSpeedAsFloat, qvDpLwPointsGeneral.RefLwAsLong, qvDpLwPointsGeneral.QvAsFloat, qvDpLwPointsGeneral.DpAsFloat,
					qvDpLwPointsGeneral.Lw63AsLong, qvDpLwPointsGeneral.Lw125AsLong, qvDpLwPointsGeneral.Lw250AsLong, qvDpLwPointsGeneral.Lw500AsLong, qvDpLwPointsGeneral.Lw1000AsLong,
					qvDpLwPointsGeneral.Lw2000AsLong, qvDpLwPointsGeneral.Lw4000AsLong, qvDpLwPointsGeneral.Lw8000AsLong);
				AddSingleQvDpLwRow(newRow);
				CheckIfQvDpLwButtonsEnabled();
				IsClearQvDpLwRowsEnabled = true;
				IsValidationAllowed = true;

				// Runs only after validation is allowed again, so the copied row is checked
				// together with the Koct and sound data.
				ValidateKoctAndSound();
			}
		}

		/// <summary>
		/// isEmptyRow leaves every cell at -999. Otherwise the octave values start at 0 and only A
		/// is unset. A gets a value below only in adjustable mode.
		/// </summary>
		public void AddKoctRow(bool isEmptyRow)
		{
			IsValidationAllowed = false;
			KoctGeneral newRow;
			if (isEmptyRow)
			{
				newRow = new KoctGeneral(-999, -999, -999, -999, -999, -999, -999, -999, -999);
			}
			else
			{
				newRow = new KoctGeneral(-999, 0, 0, 0, 0, 0, 0, 0, 0);
			}

			if (IsAdjustable)
			{
				// The first Koct row takes the first adjustment curve's label when that curve has
				// an a value, and "1" otherwise.
				if (KoctVMs.Count == 0)
				{
					if (ADpCurvesVMs.Count > 0 && ADpCurvesVMs[0].ADpCurves.a != -999)
					{
						newRow.A = ADpCurvesVMs[0].Adjustment;
					}
					else
					{
						newRow.A = "1";
					}
				}
				else
				{
					// Picks the first adjustment curve label that no Koct row uses yet. If every
					// label is used, it takes the last Koct row's A plus 1. Example: labels
					// "1","2" with Koct A "1" gives "2"; with Koct A "1","2" it gives "3". With no
					// adjustment curves the loop never runs, and A gets the empty string.
					bool isStringFound = false;
					string currentStr = string.Empty;
					foreach (ADpCurvesVM aDpCurvesVM in ADpCurvesVMs)
					{
						isStringFound = false;
						currentStr = aDpCurvesVM.Adjustment;
						foreach (KoctVM koctVM in KoctVMs)
						{
							if (koctVM.A.Equals(currentStr))
							{
								isStringFound = true;
								break;
							}
						}
						if (!isStringFound)
						{
							break;
						}
					}
					if (!isStringFound)
					{
						newRow.A = currentStr;
					}
					else
					{
						newRow.A = (KoctVMs[KoctVMs.Count - 1].KoctGeneral.AAsFloat + 1).ToString();
					}
				}
			}

			AddSingleKoctRow(newRow);
			CheckIfKoctButtonsEnabled();
			NotifyPropertyChanged("IsMultipleKoctRows");
			// Recalculates the sound rows that match the new row's adjustment.
			CalculateSoundLevels(newRow.A);
			IsValidationAllowed = true;
		}

		/// <summary>
		/// Acts only when attenuation is kept per adjustment. It writes the lowest and highest
		/// pressure adjustments into the first two AdLw rows and keeps their current order.
		/// Example: fan speeds 5 and 2 with adjustments from 1 to 8 give 8 and 1. The ±999999999
		/// start values mean none found, so rows change only when at least two curves are filled
		/// in. AdLwList is indexed at 0 and 1 here.
		/// </summary>
		public void UpdateAdLwRows()
		{
			IsValidationAllowed = false;
			if (IsSeparateAttenuationForEachAdjustment)
			{
				float minPr = 999999999;
				float maxPr = -999999999;
				int notEmptyRows = 0;
				CommonUtils.DefineMaxAndMinPressureAdjustment(ref minPr, ref maxPr, ref notEmptyRows, GeneralVentilationVariant.ADpCurvesList);
				if (minPr < 999999999 && maxPr > -999999999 && notEmptyRows > 1)
				{
					if (GeneralVentilationVariant.AdLwList[0].FanSpeedAsFloat > GeneralVentilationVariant.AdLwList[1].FanSpeedAsFloat)
					{
						GeneralVentilationVariant.AdLwList[0].FanSpeedAsFloat = maxPr;
						GeneralVentilationVariant.AdLwList[1].FanSpeedAsFloat = minPr;
					}
					else
					{
						GeneralVentilationVariant.AdLwList[0].FanSpeedAsFloat = minPr;
						GeneralVentilationVariant.AdLwList[1].FanSpeedAsFloat = maxPr;
					}
				}
				SetAdLwPointsVMs();
				CheckVentilationChanges.CheckAdLwChanges();
				CheckIfAttenuationAdjButtonsEnabled();
			}
			IsValidationAllowed = true;
		}

		/// <summary>
		/// Copies the selected Koct row with A raised by 1 (2 becomes 3). An unset A of -999 stays
		/// unset. The copy always goes into the supply list with the FAN_SUPPLY struct type.
		/// </summary>
		public void CopyKoctRow()
		{
			if (SelectedKoctRow != null)
			{
				IsValidationAllowed = false;
				KoctGeneral koctGeneral = SelectedKoctRow.KoctGeneral;
				float newA = koctGeneral.AAsFloat;
				if (newA != -999)
				{
					newA++;
				}

				KoctGeneral newRow = new KoctGeneral(newA, koctGeneral.Lw63AsLong, koctGeneral.Lw125AsLong, koctGeneral.Lw250AsLong, koctGeneral.Lw500AsLong,
					koctGeneral.Lw1000AsLong, koctGeneral.Lw2000AsLong, koctGeneral.Lw4000AsLong, koctGeneral.Lw8000AsLong);
				GeneralVentilationVariant.KoctSupplyList.Add(newRow);
				KoctVM vm = new KoctVM(newRow, this, CheckVentilationChanges, FanVariantVM.StructTypes.FAN_SUPPLY);
				KoctVMs.Add(vm);
				CheckVentilationChanges.CheckKoctChanges(FanVariantVM.StructTypes.FAN_SUPPLY);
				CheckIfKoctButtonsEnabled();
				NotifyPropertyChanged("IsMultipleKoctRows");
				IsValidationAllowed = true;

				ValidateKoctAndSound();
			}
		}

		/// <summary>
		/// Runs only while the Koct table is in use. Change checking and validation are off during
		/// the run, so the recalculated values are not counted as edits.
		/// </summary>
		public override void CalculateSoundLevels(string fanSpeed)
		{
			if (IsKoctTableInUse)
			{
				CheckVentilationChanges.IsDisableChangeChecking = true;
				IsValidationAllowed = false;
				foreach (QvDpLwPointsGeneralVM qvdplwVM in QvDpLwPointsVMs)
				{
					// Rows without both Dp and Qv are skipped. A row is recalculated if its fan
					// speed text matches, or for every filled row when there is a single Koct row.
					if (qvdplwVM.QvDpLwPointsGeneral.DpAsFloat != -999 && qvdplwVM.QvDpLwPointsGeneral.QvAsFloat != -999)
					{
						if (fanSpeed.Equals(qvdplwVM.FanSpeed) || KoctVMs.Count == 1)
						{
							CalculateRowLevel(qvdplwVM);
							qvdplwVM.CalculateCommonSoundLevel();
						}
					}
				}
				// The diagram is redrawn once, after all rows are updated.
				MainVM.DiagramControl.DrawDiagram(this);
				IsValidationAllowed = true;
				CheckVentilationChanges.IsDisableChangeChecking = false;
			}
		}

		/// <summary>
		/// Each block checks the error flags of one selected tab and sets that tab's style,
		/// ValidationErrors, IsValid and the save button. IsTabErrors is only ever set to true
		/// along the way, so an error from an earlier block still holds in the final block.
		/// </summary>
		public override void CheckSummaryValidationErrors()
		{
			IsTabErrors = false;
			if (IsWeightNegativeError || IsThirdPartyProductValidationErrors)
			{
				IsErrorsOutsideTabs = true;
			}
			else
			{
				IsErrorsOutsideTabs = false;
			}

			if (CheckVentilationChanges != null)
			{
				// In sizing modes 3, 4 and 5 the rectangle and shape ranges are checked too. An
				// error found here sets IsTabErrors, which the dimensions check below picks up
				// again.
				if (IsDimensionsTabSelected && MainVM.CurrentProductVM != null && MainVM.CurrentProductVM.Product.IsSizingMode3Or4Or5())
				{
					if (RectangleRangeVMs != null && DistinctShapesVMs != null)
					{
						if (RectangleRangeVMs.Any(x => x.HasValidationErrors))
						{
							IsRectanglesValidationErrors = true;
						}
						else if (DistinctShapesVMs.Any(x => x.HasValidationErrors))
						{
							IsRectanglesValidationErrors = true;
						}
						else
						{
							IsRectanglesValidationErrors = false;
						}

						if (IsRectanglesValidationErrors || IsTooManyRectangles)
						{
							ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
							CheckVentilationChanges.IsValid = false;
							DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
							MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
							IsTabErrors = true;
						}
						else
						{
							ValidationErrors = string.Empty;
							CheckVentilationChanges.IsValid = true;
							DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
							MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
						}
					}
				}

				if (IsDimensionsTabSelected)
				{
					if (IsDimensionErrors || IsTabErrors)
					{
						ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
						CheckVentilationChanges.IsValid = false;
						DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
						IsTabErrors = true;
					}
					else
					{
						ValidationErrors = string.Empty;
						CheckVentilationChanges.IsValid = true;
						DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					}
				}

				if (IsSecondTabSelected)
				{
					if (IsAirDeviceDimDataValidationErrors || IsADpCurvesValidationErrors || IsQvdpValidationErrors || IsQvdplwValidationErrors ||
						IsAttenuationValidationErrors || IsKoctTableValidationErrors || IsSafetyDistanceRoundValidationErrors || IsSafetyDistanceRectValidationErrors)
					{
						ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
						CheckVentilationChanges.IsValid = false;
						VentilationTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
						IsTabErrors = true;
					}
					else
					{
						ValidationErrors = string.Empty;
						CheckVentilationChanges.IsValid = true;
						VentilationTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					}
					NotifyPropertyChanged("IsShareSameDataEnabled");
				}

				// Climate beams have an extra pressure tab in third place, so power and throw
				// length sit one tab later than for other products.
				if (IsThirdTabSelected && IsClimateBeams)
				{
					if (IsHnDeviceDimDataValidationErrors || IsCnDeviceDimDataValidationErrors)
					{
						ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
						CheckVentilationChanges.IsValid = false;
						PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
						IsTabErrors = true;
					}
					else
					{
						ValidationErrors = string.Empty;
						CheckVentilationChanges.IsValid = true;
						PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					}
				}

				if (IsFourthTabSelected || (IsThirdTabSelected && !IsClimateBeams))
				{
					if (IsPowerTabValidationErrors)
					{
						ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
						CheckVentilationChanges.IsValid = false;
						PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
						IsTabErrors = true;
					}
					else
					{
						ValidationErrors = string.Empty;
						CheckVentilationChanges.IsValid = true;
						PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					}
				}

				if (IsFifthTabSelected || (IsFourthTabSelected && !IsClimateBeams))
				{
					if (IsThrowLengthTabValidationErrors)
					{
						ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
						CheckVentilationChanges.IsValid = false;
						ThrowLengthTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
						IsTabErrors = true;
					}
					else
					{
						ValidationErrors = string.Empty;
						CheckVentilationChanges.IsValid = true;
						ThrowLengthTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
						MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					}
				}

				// Errors outside the tabs always make the variant invalid. Without them, the
				// result is cleared only when no tab reported an error; otherwise the last error
				// state stays.
				if (IsErrorsOutsideTabs)
				{
					ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
					CheckVentilationChanges.IsValid = false;
					MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
				}
				else if (!IsTabErrors)
				{
					ValidationErrors = string.Empty;
					MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
					CheckVentilationChanges.IsValid = true;
				}
			}
		}

		/// <summary>
		/// Resets only the flags listed here and then recomputes the summary. The weight,
		/// third-party, rectangle, Hn/Cn and safety-distance flags keep their values.
		/// </summary>
		public void ClearValidationErrors()
		{
			IsDimensionErrors = false;
			IsADpCurvesValidationErrors = false;
			IsQvdpValidationErrors = false;
			IsAirDeviceDimDataValidationErrors = false;
			IsQvdplwValidationErrors = false;
			IsKoctTableValidationErrors = false;
			IsAttenuationValidationErrors = false;
			IsPowerTabValidationErrors = false;
			IsThrowLengthTabValidationErrors = false;
			CheckSummaryValidationErrors();
		}
	}
}
