/*
 * Helper logic for a ventilation variant's view model. It switches pressure-drop data between
 * total and static for one or all variants of the product, and decides whether the pressure,
 * throw-length, sound and Koct tables hold data. It also derives sound-power rows from Koct
 * offsets, appends table rows, and fills in a function code on the dimensioning attribute. Each
 * row adder writes the model list first, then the matching row view model, then runs a change
 * check on CheckVentilationChanges. The Original lists of CheckVentilationChanges are the baseline
 * that VerifySoundDataRemove compares against, then clears or restores.
 */
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.Views.GeneralViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using GarnoNex.Utils;
using MCDatabaseController.Models.Variants;
using GarnoNex.Utils;
using System.Windows;
using GarnoNex.ViewModels;
using System.Windows.Forms;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public partial class GeneralVentilationVariantVM : CodeStructVariantVM, IKoctDevice, ISafetyDistanceDevice
    {
        /// <summary>
        /// Asks for confirmation only when the product has more than one variant; with a single
        /// variant it proceeds directly. Closing the dialog without a result, or answering no,
        /// leaves confirm false and nothing changes.
        /// </summary>
        private void SwitchBetweenTotalAndStatic(bool isTotal)
        {
            bool confirm = false;
            if (productVM.Product.Variants.Count > 1)
            {
                var confirmVentilationDataWillBeChanged = new ConfirmRemoveDialogV(ConfirmQuestion.VENTILATION_DATA_WILL_BE_CHANGED_MANY, true);
                MainVM.PositionDialog(confirmVentilationDataWillBeChanged);
                confirmVentilationDataWillBeChanged.ShowDialog();
                if (confirmVentilationDataWillBeChanged.DialogResult.HasValue)
                {
                    if (confirmVentilationDataWillBeChanged.DialogResult.Value)
                    {
                        confirm = true;
                    }
                }
            }
            else
            {
                confirm = true;
            }

            if (confirm)
            {
                // multi mode or not, it needs to handle all variants
                if (productVM.Product.IsSModeTwo())
                {
                    // The wait cursor is shown only for more than 10 variants, but the cursor is
                    // reset to default after the save in every case of this branch.
                    if (productVM.Product.Variants.Count > 10)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                    }

                    // The product is read first, then the loop sets the flag on every entry of
                    // Product.Variants.
                    MainVM.QbController.ReadProduct(MainVM.CurrentClass.QbaseClass, productVM.Product.ID,
                        productVM.Product, true);
                    foreach (GeneralVentilationVariant variant in productVM.Product.Variants)
                    {
                        variant.IsTotalPressureDrop = isTotal;
                        if (!isTotal)
                        {
                            // Switching to static pressure also sets the air pressure-drop
                            // exponent attribute to 2.0. Switching to total leaves the exponent as
                            // it was.
                            variant.SetAttributeValueAccordingToAttributeType(AttributeName.qpdAirDpExponent, 2.0f);
                        }
                    }

                    MainVM.SaveProductWithVariants(productVM.Product, saveClassCode: true);

                    // Re-selects the current variant by ID from the product's variant list after
                    // the read and save. If no variant has that ID, or the match is not a
                    // GeneralVentilationVariant, the property becomes null.
                    GeneralVentilationVariant = productVM.Product.Variants.FirstOrDefault(v => v.ID == GeneralVentilationVariant.ID) as GeneralVentilationVariant;
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    // Outside that mode only the variant shown here is changed, even when the
                    // product has several variants, and then the whole product is saved.
                    Variant.IsTotalPressureDrop = isTotal;

                    if (!isTotal)
                    {
                        Variant.SetAttributeValueAccordingToAttributeType(AttributeName.qpdAirDpExponent, 2.0f);
                    }

                    MainVM.SaveProductWithVariants(productVM.Product, saveClassCode: true);
                }

                // Rebuilt after either branch so the views reflect the changed flag and exponent.
                SetAttributeVMs();
                SetDimensionVMs();
                SetLocalizedDescriptionVMs();
                SetVariantViewModels();
            }
        }
        private void VerifySoundDataRemove()
        {
            //verify if data need to be erased 
            bool isADpCurvesListEmpty = IsEmptyADpCurvesList(GeneralVentilationVariant.ADpCurvesList);
            // Removal is detected by comparing the current lists with the baseline copies held by
            // CheckVentilationChanges. Data counts as removed when the current list is empty and
            // the baseline was not.
            bool isOriginalADpCurvesListEmpty = IsEmptyADpCurvesList(CheckVentilationChanges.OriginalADpCurvesList);

            bool isQvDpPointsListEmpty = IsEmptyQvDpPointsList(GeneralVentilationVariant.QvDpPointsList);
            bool isOriginalQvDpPointsListEmpty = IsEmptyQvDpPointsList(CheckVentilationChanges.OriginalQvDpPointsList);

            bool isAdjustablePressureDataRemoved = IsAdjustable && isADpCurvesListEmpty && !isOriginalADpCurvesListEmpty;
            bool isNonAdjustablePressureDataRemoved = !IsAdjustable && isQvDpPointsListEmpty && !isOriginalQvDpPointsListEmpty;
            if (isAdjustablePressureDataRemoved || isNonAdjustablePressureDataRemoved)
            {
                // Only the adjustable case asks for confirmation. When
                // isNonAdjustablePressureDataRemoved holds for a non-adjustable variant, nothing is
                // cleared or restored here.
                if (IsAdjustable)
                {

                    // A null DialogResult, from closing the dialog, is handled like a refusal.
                    ConfirmRemoveDialogV confirmVentilationDataRemove = new ConfirmRemoveDialogV(ConfirmQuestion.SOUND_DATA_WILL_BE_REMOVED, true);
                    MainVM.PositionDialog(confirmVentilationDataRemove);
                    confirmVentilationDataRemove.ShowDialog();

                    if (confirmVentilationDataRemove.DialogResult != null && confirmVentilationDataRemove.DialogResult.Value)
                    {
                        // On confirmation the baseline pressure lists are cleared too, so the
                        // empty state becomes the new baseline. The sound and Koct data are
                        // dropped from the model, the baseline and the table alike.
                        CheckVentilationChanges.OriginalQvDpPointsList.Clear();
                        CheckVentilationChanges.OriginalADpCurvesList.Clear();
                        GeneralVentilationVariant.QvDpLwPointsList.Clear();
                        CheckVentilationChanges.OriginalQvDpLwPointsList.Clear();
                        QvDpLwPointsVMs.Clear();
                        GeneralVentilationVariant.KoctSupplyList.Clear();
                        CheckVentilationChanges.OriginalKoctSupplyList.Clear();
                        KoctVMs.Clear();
                        SetVariantViewModels();

                        // The Koct usage counters are reset only if the attribute value is a
                        // CMcrUseKoct; any other value is left untouched.
                        CMcrUseKoct checkUseKoct = GeneralVentilationVariant.Attributes[AttributeName.McrUseKoct].GetValue<object>() as CMcrUseKoct;
                        if (checkUseKoct != null)
                        {
                            checkUseKoct.Supply = 0;
                            checkUseKoct.Outdoor = 0;
                        }
                    }
                    else
                    {
                        // Declining calls ReturnToOriginalValues on the change tracker instead of
                        // clearing anything.
                        CheckVentilationChanges.ReturnToOriginalValues();
                    }
                }

            }
        }
        /// <summary>
        /// A point counts as filled only when both Qv and Dp differ from -999; a point with either
        /// value at -999 is ignored. An empty list returns true. Example: points (10, -999) and
        /// (-999, 5) give true, and adding (10, 5) gives false.
        /// </summary>
        private bool IsEmptyQvDpPointsList(List<QvDpPointsExtension> qvdpPointsList)
        {
            bool isEmpty = true;
            foreach (var point in qvdpPointsList)
            {
                if (point.Qv != -999f && point.Dp != -999f)
                {
                    isEmpty = false;
                }
            }

            return isEmpty;
        }
        /// <summary>
        /// Same rule as IsEmptyQvDpPointsList, applied to ADpCurves entries.
        /// </summary>
        private bool IsEmptyADpCurvesList(List<ADpCurves> adpCurvesList)
        {
            bool isEmpty = true;
            foreach (var point in adpCurvesList)
            {
                if (point.Qv != -999f && point.Dp != -999f)
                {
                    isEmpty = false;
                }
            }

            return isEmpty;
        }
        /// <summary>
        /// Validation errors in the visible table rule out valid data before any row is counted.
        /// </summary>
        private bool IsValidPressureDataAvailable()
        {
            if (IsAdjustable)
            {
                if (IsADpCurvesValidationErrors)
                {
                    return false;
                }
                else
                {

                    //for adp list - verify if there is at least 2 valid points
                    int countValidValues = 0;
                    // Adjustable variants need at least two rows with a non-empty AirFlow;
                    // pressure values are not looked at in this count. Rows with air flow 120,
                    // empty and 300 count 2 and return true, while a single filled row returns
                    // false.
                    foreach (var point in ADpCurvesVMs)
                    {
                        if (point.AirFlow.Equals(string.Empty))
                        {
                            continue;
                        }
                        else
                            countValidValues++;
                    }

                    if (countValidValues > 1)
                        return true;
                    else
                        return false;
                }
            }
            else
            {
                // Non-adjustable variants inspect only the first row. It fails only when both its
                // pressure drop and its air flow are empty, so one filled field is enough.
                if (IsQvdpValidationErrors)
                {
                    return false;
                }
                else if (QvDpPointsVMs[0].PressureDrop.Equals(string.Empty) &&
                         QvDpPointsVMs[0].AirFlow.Equals(string.Empty))
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// True if any row in either the Qv-L02 or the KQv-L02 table has both Qv and L02 filled.
        /// Each loop stops at its first such row.
        /// </summary>
        private bool IsThrowLengthDataAvailable()
        {
            bool hasData = false;
            foreach (var qvl02Point in QvL02PointsVMs)
            {
                if (qvl02Point.Qv.Equals(string.Empty) || qvl02Point.L02.Equals(string.Empty))
                {
                    continue;
                }
                hasData = true;
                break;
            }
            foreach (var kqvl02Point in KQvL02PointsVMs)
            {
                if (kqvl02Point.Qv.Equals(string.Empty) || kqvl02Point.L02.Equals(string.Empty))
                {
                    continue;
                }

                hasData = true;
                break;
            }
            return hasData;
        }
        /// <summary>
        /// True when any of four groups holds entered data: pressure data, sound rows, Koct rows,
        /// and the extra sound table. Sound tables are judged only by their Lw63 column, so a row
        /// with other bands filled but Lw63 empty does not count.
        /// </summary>
        private bool IsVentilationDataAvailable()
        {
            bool hasData = false;
            if (IsAdjustable)
            {

                // Here one adjustable row with air flow is enough, unlike the two rows required by
                // IsValidPressureDataAvailable.
                foreach (var curveInfos in ADpCurvesVMs)
                {
                    if (curveInfos.AirFlow.Equals(string.Empty))
                    {
                        continue;
                    }
                    hasData = true;
                    break;
                }
            }
            else
            {
                if (!QvDpPointsVMs[0].PressureDrop.Equals(string.Empty) ||
                    !QvDpPointsVMs[0].AirFlow.Equals(string.Empty))
                {
                    hasData = true;
                }
            }
            bool hasLwData = false;
            foreach (var qvdpLw in QvDpLwPointsVMs)
            {
                if (qvdpLw.Lw63.Equals(string.Empty))
                {
                    continue;
                }
                hasLwData = true;
                break;
            }

            bool hasKoctLwData = false;
            foreach (var koctInfo in KoctVMs)
            {
                if (koctInfo.Lw63.Equals(string.Empty))
                {
                    continue;
                }
                hasKoctLwData = true;
                break;
            }

            bool hasAdDowndLwData = false;
            // The extra sound table depends on IsAdjustable: AdLwPointsVMs for adjustable
            // variants, DLwPointsVMs otherwise.
            if (IsAdjustable)
            {
                foreach (var qvdpLw in AdLwPointsVMs)
                {
                    if (qvdpLw.Lw63.Equals(string.Empty))
                    {
                        continue;
                    }
                    hasAdDowndLwData = true;
                    break;
                }
            }
            else
            {
                foreach (var qvdpLw in DLwPointsVMs)
                {
                    if (qvdpLw.Lw63.Equals(string.Empty))
                    {
                        continue;
                    }
                    hasAdDowndLwData = true;
                    break;
                }
            }

            return hasData || hasLwData || hasKoctLwData || hasAdDowndLwData;
        }
        /// <summary>
        /// Picks the Koct row for this fan speed. A single Koct row applies to every speed;
        /// otherwise the first row whose A equals FanSpeed is used. Without a match, the row's
        /// levels stay as they are.
        /// </summary>
        private void CalculateRowLevel(QvDpLwPointsGeneralVM qvdpLwPointGeneralVM)
        {
            var fanSpeed = qvdpLwPointGeneralVM.FanSpeed;
            KoctVM koctFound = null;
            if (KoctVMs.Count == 1)
            {
                koctFound = KoctVMs[0];
            }
            else
            {
                foreach (var koctVm in KoctVMs)
                {
                    if (koctVm.A.Equals(fanSpeed))
                    {
                        koctFound = koctVm;
                        break;
                    }
                }
            }

            if (koctFound != null)
            {
                var koctGeneral = koctFound.KoctGeneral;
                var qvdpLwPointsGeneral = qvdpLwPointGeneralVM.QvDpLwPointsGeneral;

                // Each band is the Koct band value plus the row's reference level, and a negative
                // sum is written as 0. Example: Lw63AsLong -5 and RefLwAsLong 3 give -2, shown as
                // 0, while 4 and 3 give 7.
                var lw63 = koctGeneral.Lw63AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw63 = lw63 < 0 ? "0" : lw63.ToString();
                var lw125 = koctGeneral.Lw125AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw125 = lw125 < 0 ? "0" : lw125.ToString();
                var lw250 = koctGeneral.Lw250AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw250 = lw250 < 0 ? "0" : lw250.ToString();
                var lw500 = koctGeneral.Lw500AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw500 = lw500 < 0 ? "0" : lw500.ToString();
                var lw1000 = koctGeneral.Lw1000AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw1000 = lw1000 < 0 ? "0" : lw1000.ToString();
                var lw2000 = koctGeneral.Lw2000AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw2000 = lw2000 < 0 ? "0" : lw2000.ToString();
                var lw4000 = koctGeneral.Lw4000AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw4000 = lw4000 < 0 ? "0" : lw4000.ToString();
                var lw8000 = koctGeneral.Lw8000AsLong + qvdpLwPointsGeneral.RefLwAsLong;
                qvdpLwPointGeneralVM.Lw8000 = lw8000 < 0 ? "0" : lw8000.ToString();
            }
        }
		/// <summary>
		/// Adds to the model list first, then the table row bound to the same object. The change
		/// check runs last so it sees the new row in both places.
		/// </summary>
		private void AddSingleAL02PointsRow(KQvL02Points kQvL02Points)
		{
			//update data
			GeneralVentilationVariant.KQvL02PointsList.Add(kQvL02Points);
			//add row in table
			var kQvl02PointsVM = new KQvL02PointsVM(kQvL02Points, this, CheckVentilationChanges);
			KQvL02PointsVMs.Add(kQvl02PointsVM);
			//verify changes
			CheckVentilationChanges.CheckAL02PointsChanges();
		}
		/// <summary>
		/// Same order as the other row adders: model list, table row, then the ADp curves change
		/// check.
		/// </summary>
		private void AddSingleADpCurvesRow(ADpCurves adpcurves)
		{
			//update data
			GeneralVentilationVariant.ADpCurvesList.Add(adpcurves);
			//add row in table
			var adpCurvesVM = new ADpCurvesVM(adpcurves, this, CheckVentilationChanges);
			ADpCurvesVMs.Add(adpCurvesVM);
			//verify changes
			CheckVentilationChanges.CheckADpCurvesChanges();
		}
		/// <summary>
		/// The sound row is appended to the variant's list and shown through a ventilation-specific
		/// row view model before its change check runs.
		/// </summary>
		private void AddSingleQvDpLwRow(QvDpLwPointsGeneral qvdpLwPointsGeneral)
		{
			//update data
			GeneralVentilationVariant.QvDpLwPointsList.Add(qvdpLwPointsGeneral);
			//add row in table
			QvDpLwPointsVentilationVM qvDpLwPointsventilationVM =
				new QvDpLwPointsVentilationVM(qvdpLwPointsGeneral, this, CheckVentilationChanges);
			QvDpLwPointsVMs.Add(qvDpLwPointsventilationVM);
			//verify changes
			CheckVentilationChanges.CheckQvDpLwPointsChangesVentilation();
		}
		/// <summary>
		/// Koct rows added here always go to the supply list and are bound with the FAN_SUPPLY
		/// struct type, which the change check receives as well.
		/// </summary>
		private void AddSingleKoctRow(KoctGeneral koctGeneral)
		{
			//update data
			GeneralVentilationVariant.KoctSupplyList.Add(koctGeneral);
			//add row in table
			var koctVM = new KoctVM(koctGeneral, this, CheckVentilationChanges, FanVariantVM.StructTypes.FAN_SUPPLY);
			KoctVMs.Add(koctVM);
			//verify changes
			CheckVentilationChanges.CheckKoctChanges(FanVariantVM.StructTypes.FAN_SUPPLY);

		}
		/// <summary>
		/// Maps the product's class ID to a function code: listed classes give 10 or 20, and any
		/// other class gives 0.
		/// </summary>
		protected static short CheckFuncCode(Product product)
		{
			short funcCode = 0;

			switch (product.ClassID)
			{
				case 4474177:
				case 4476737:
				case 4477761:
				case 4610113:
				case 5462081:
				case 5724232:
				case 5784897:
					funcCode = 10;
					break;
				case 4474433:
					funcCode = 20;
					break;
            }

			return funcCode;
		}
		/// <summary>
		/// Makes sure the dimensioning attribute exists and carries a function code.
		/// </summary>
		protected void InitializeThirdPartyVariantFuncCode()
		{

			ProductAttribute sODimensions;
			GeneralVentilationVariant.TryGetAttribute(AttributeName.SODimensioning, out sODimensions);
			if (sODimensions == null)
			{
				GeneralVentilationVariant.AddAttribute((short)QbaseInternalAttributeID.AirDeviceDimData,
					typeof(object), AttributeName.SODimensioning,
					typeof(AirDeviceDimData).Name);
				// The attribute is looked up again after adding it because the first lookup left
				// the variable null.
				GeneralVentilationVariant.TryGetAttribute(AttributeName.SODimensioning, out sODimensions);

				var funcCode = CheckFuncCode(productVM.Product);

				// The new dimension data sets only Fnc, so its other fields keep their defaults.
				sODimensions.SetValue<object>(new AirDeviceDimData
				{
					Fnc = funcCode
				});
			}
			else
			{
				// An existing value is cast directly to AirDeviceDimData. When its Fnc is 0, it is
				// replaced by a new object holding only the computed code, so the other fields of
				// the old value are not carried over. If the class maps to 0, Fnc stays 0 and is
				// computed again on the next call.
				var sODimData = (AirDeviceDimData)(sODimensions.GetValue<object>());
				if (sODimData.Fnc == 0)
				{
					var funcCode = CheckFuncCode(productVM.Product);

					sODimensions.SetValue<object>(new AirDeviceDimData
					{
						Fnc = funcCode
					});
				}
			}
		}

    }
}
