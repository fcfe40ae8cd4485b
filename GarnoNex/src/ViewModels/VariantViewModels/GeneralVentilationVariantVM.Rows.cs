/*
 * Rebuilds the editable row collections of a ventilation variant from the lists held on
 * GeneralVentilationVariant, and keeps the Add, Remove, Clear and Copy button flags in step with
 * them. Each Set method empties its VM collection and then does one of two things: it wraps every
 * model item in a row VM that shares this variant and the CheckVentilationChanges tracker, or,
 * when the model list is empty, it seeds starting rows through the matching Add or Clear command.
 * The CheckIf methods set each flag from row counts and from whether fields differ from -999 or
 * from an empty string. Clear and Remove commands edit the model list and the VM collection
 * together, then rerun change tracking, validation and the flag checks.
 * InitializeWithOriginalValues reverts the data and rebuilds everything while change checking is
 * suspended.
 */
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static GarnoNex.ViewModels.VariantViewModels.CodeStructVariantVM;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// Generic view-model wrapper for ventilation products.
    /// Holds collections of child VMs for each data-point grid (QvDpPoints,
    /// QvL02Points, QvDpLwPoints, Koct, ADpCurves, AdLw) and implements
    /// the add / remove / clear / recalculate commands for each of them.
    /// </summary>
    public partial class GeneralVentilationVariantVM : CodeStructVariantVM, IKoctDevice, ISafetyDistanceDevice
    {
        /// <summary>
        /// Populates QvL02PointsVMs for throw-length performance (Qvmax(L02)) rows.
        /// </summary>
        public void SetQvL02PointsVMs()
        {
            // The collection is emptied first so the Add call in the empty branch starts from zero
            // rows; the populated branch replaces the collection instead of refilling this cleared
            // one.
            QvL02PointsVMs.Clear();
            if (GeneralVentilationVariant.QvL02PointsList.Count == 0)
            {
                AddQvL02PointsRow();
            }
            else
            {
                // Rows are built in a local collection and swapped in only after sorting, so
                // QvL02PointsVMs is never assigned the unsorted list.
                ObservableCollection<QvL02PointsVM> localQvL02PointsVMs = new ObservableCollection<QvL02PointsVM>();

                foreach (global::MCDatabaseController.Models.OverridedMagiQpd.QvL02Points qvL02Points in GeneralVentilationVariant.QvL02PointsList)
                {
                    // Each row VM receives the model item, this variant and the change tracker, so
                    // edits made in a row can reach both the variant and the tracker.
                    QvL02PointsVM qvL02PointsVM = new QvL02PointsVM(qvL02Points, this, CheckVentilationChanges);
                    localQvL02PointsVMs.Add(qvL02PointsVM);
                }

                // Rows are ordered ascending by the GetKValue key, Qv divided by the square root
                // of L02. Example: Qv 100 with L02 4 gives 50 and Qv 90 with L02 9 gives 30, so
                // the second row is placed first. Rows with an unparsable value sort last.
                localQvL02PointsVMs = new ObservableCollection<QvL02PointsVM>(localQvL02PointsVMs.OrderBy(p => GetKValue(p.Qv, p.L02)));
                QvL02PointsVMs = localQvL02PointsVMs;
            }

            // This runs after both branches, so the freshly added row from the empty case is
            // validated too; only the first row's ValidationHandler is called.
            if (QvL02PointsVMs.Count > 0)
            {
                QvL02PointsVMs[0].ValidationHandler();
            }
        }

        /// <summary>
        /// Populates KQvL02PointsVMs for throw-length coefficient (kqv(L02)) rows.
        /// </summary>
        public void SetKQvL02PointsVMs()
        {
            // Same rebuild as SetQvL02PointsVMs, but applied to KQvL02PointsList and sorted on the
            // same Qv/L02 key.
            KQvL02PointsVMs.Clear();
            if (GeneralVentilationVariant.KQvL02PointsList.Count == 0)
            {
                // An empty kQv(L02) list is seeded through AddAL02PointsRow, the command that
                // belongs to the AL02 button flags.
                AddAL02PointsRow();
            }
            else
            {
                ObservableCollection<KQvL02PointsVM> localKQvL02PointsVMs = new ObservableCollection<KQvL02PointsVM>();

                foreach (global::MCDatabaseController.Models.OverridedMagiQpd.KQvL02Points kQvL02Points in GeneralVentilationVariant.KQvL02PointsList)
                {
                    KQvL02PointsVM kQvL02PointsVM = new KQvL02PointsVM(kQvL02Points, this, CheckVentilationChanges);
                    localKQvL02PointsVMs.Add(kQvL02PointsVM);
                }

                // Only Qv and L02 feed the sort key; the row's k value plays no part in the order.
                localKQvL02PointsVMs = new ObservableCollection<KQvL02PointsVM>(localKQvL02PointsVMs.OrderBy(p => GetKValue(p.Qv, p.L02)));
                KQvL02PointsVMs = localKQvL02PointsVMs;
            }

            if (KQvL02PointsVMs.Count > 0)
            {
                KQvL02PointsVMs[0].ValidationHandler();
            }
        }

        /// <summary>
        /// Sort key for the throw-length rows: flow divided by the square root of throw length,
        /// with both strings parsed by float.TryParse in the current culture. A zero in either
        /// value yields 0, so such rows sort first. A string that fails to parse yields
        /// double.MaxValue, so those rows sort after all numeric ones. A negative throw length
        /// makes Math.Sqrt return NaN, which the default double comparer orders before every
        /// number. Example: "64" and "16" give 64 / 4 = 16.
        /// </summary>
        private static double GetKValue(string flowStr, string throwLengthStr)
        {
            float flow;
            float throwLength;

            // Try to parse the strings as floats
            bool isFlowParsed = float.TryParse(flowStr, out flow);
            bool isThrowLengthParsed = float.TryParse(throwLengthStr, out throwLength);

            // Check if both strings were successfully parsed as floats
            if (isFlowParsed && isThrowLengthParsed)
            {
                // Avoid division by zero
                if (flow == 0 || throwLength == 0)
                {
                    // Returning 0 here also covers throwLength 0, which would otherwise divide by
                    // zero.
                    return 0;

                }
                // Parsing successful, perform the division
                return flow / Math.Sqrt(throwLength);
            }
            else
            {
                // Parsing failed, return a large number (infinite substitute)
                return double.MaxValue;
            }
        }


        /// <summary>
        /// Populates QvDpPointsVMs for q_v / Δp curve rows.
        /// </summary>
        public void SetQvDpPointsVMs()
        {
            // Unlike the throw-length grids, these rows keep the model list's order, and no
            // validation is run after the rebuild.
            QvDpPointsVMs.Clear();
            if (GeneralVentilationVariant.QvDpPointsList.Count == 0)
            {
                // An empty model list gets one starting row from the Add command.
                AddQvDpPointsRow();
            }
            else
            {
                foreach (QvDpPointsExtension qvDpPoints in GeneralVentilationVariant.QvDpPointsList)
                {
                    // Each QvDpPointsExtension item is wrapped in a QvDpPointsVentilationVM tied
                    // to this variant and the shared change tracker.
                    QvDpPointsVentilationVM qvDpPointsVentilationVM = new QvDpPointsVentilationVM(qvDpPoints, this, CheckVentilationChanges);
                    QvDpPointsVMs.Add(qvDpPointsVentilationVM);
                }
            }
        }

        /// <summary>
        /// Rebuilds ADpCurvesVMs from GeneralVentilationVariant.ADpCurvesList.
        /// </summary>
        public void SetADpCurvesVMs()
        {
            ADpCurvesVMs.Clear();

            if (GeneralVentilationVariant.ADpCurvesList.Count == 0)
            {
                AddADpCurvesRow();
            }
            else
            {
                // The tracker comes from MainVM.CheckChanges through an "as" cast. If that object
                // is not a CheckVentilationChanges, the rows receive null.
                GarnoNex.ViewModels.GeneralViewModels.CheckVentilationChanges checkVentilationChanges = MainVM.CheckChanges as GarnoNex.ViewModels.GeneralViewModels.CheckVentilationChanges;
                foreach (MCDatabaseController.Models.OverridedMagiQpd.ADpCurves ADpCurves in GeneralVentilationVariant.ADpCurvesList)
                {
                    GarnoNex.ViewModels.GeneralViewModels.ADpCurvesVM ADpCurveRow = new GarnoNex.ViewModels.GeneralViewModels.ADpCurvesVM(ADpCurves, this, checkVentilationChanges);
                    ADpCurvesVMs.Add(ADpCurveRow);
                }
            }
        }

        /// <summary>
        /// Rebuilds QvDpLwPointsVMs (Q_V / Δp / Lw table), synthesising extra rows for adj and non-adj modes.
        /// </summary>
        public void SetQvDpLwPointsVMs()
        {
            QvDpLwPointsVMs.Clear();

            // The adjustable branch derives the damper-position range from ADpCurvesList, and that
            // range determines which rows are seeded or appended.
            if (IsAdjustable)
            {
                // These start values lie outside the range the loop can produce, so the later
                // checks can tell whether any real position was found.
                float minimum = 9999999;
                float maximum = -9999999;
                // The curves are ordered by DumperPosition before the direction test. The result
                // decides whether the minimum-position rows or the maximum-position rows come
                // first.
                Boolean IsAscending = GeneralVentilationVariant.IsPressureCurvesAscending(GeneralVentilationVariant.ADpCurvesList.OrderBy(c => c.DumperPosition).ToList()); // To describe that the order is From the Minimum to the Maximum Dumper Pressure
                foreach (ADpCurves item in GeneralVentilationVariant.ADpCurvesList)
                {
                    // Positions equal to -999 are skipped. Example: positions 20, 80 and -999 give
                    // minimum 20 and maximum 80.
                    if (item.DumperPosition < minimum && item.DumperPosition != -999)
                    {
                        minimum = item.DumperPosition;
                    }

                    if (item.DumperPosition > maximum && item.DumperPosition != -999)
                    {
                        maximum = item.DumperPosition;
                    }


                }
                // With no stored rows, four rows are seeded, two per end of the damper range.
                if (GeneralVentilationVariant.QvDpLwPointsList.Count == 0)
                {
                    // Ascending curves seed the rows for the minimum position first. For the
                    // example range this gives 20, 20, 80, 80; descending curves give 80, 80, 20,
                    // 20.
                    if (IsAscending)
                    {

                        // A minimum still at its start value means no curve had a usable position,
                        // so the pair is seeded with -999 instead.
                        if (minimum != 9999999)
                        {
                            AddQvDpLwRow(minimum);
                            AddQvDpLwRow(minimum);
                        }
                        else
                        {
                            AddQvDpLwRow(-999);
                            AddQvDpLwRow(-999);
                        }

                        // The same fallback applies to the maximum: if it is still at its start
                        // value, the pair gets -999.
                        if (maximum != -9999999)
                        {
                            AddQvDpLwRow(maximum);
                            AddQvDpLwRow(maximum);
                        }
                        else
                        {
                            AddQvDpLwRow(-999);
                            AddQvDpLwRow(-999);
                        }
                    }
                    else
                    {
                        // Descending order mirrors the branch above, placing the maximum pair
                        // before the minimum pair.
                        if (maximum != -9999999)
                        {
                            AddQvDpLwRow(maximum);
                            AddQvDpLwRow(maximum);
                        }
                        else
                        {
                            AddQvDpLwRow(-999);
                            AddQvDpLwRow(-999);
                        }

                        if (minimum != 9999999)
                        {
                            AddQvDpLwRow(minimum);
                            AddQvDpLwRow(minimum);
                        }
                        else
                        {
                            AddQvDpLwRow(-999);
                            AddQvDpLwRow(-999);
                        }

                    }
                }
                else
                {
                    // Stored rows keep their model order; pairs for the range ends are appended
                    // after them when missing.
                    foreach (QvDpLwPointsGeneral item in GeneralVentilationVariant.QvDpLwPointsList)
                    {
                        QvDpLwPointsVentilationVM qvDpLwPoints = new QvDpLwPointsVentilationVM(item, this, CheckVentilationChanges);
                        QvDpLwPointsVMs.Add(qvDpLwPoints);
                    }

                    // An exact float comparison with FanSpeedAsFloat decides whether the minimum
                    // position already has a row. A pair is appended only if no row matches and a
                    // real minimum was found.
                    QvDpLwPointsGeneral findMin = GeneralVentilationVariant.QvDpLwPointsList.FirstOrDefault(q => q.FanSpeedAsFloat == minimum);
                    if (findMin == null)
                    {
                        if (minimum != 9999999)
                        {
                            AddQvDpLwRow(minimum);
                            AddQvDpLwRow(minimum);
                        }
                    }

                    // The same check for the maximum position. When no curve has a position, both
                    // ends keep their start values and nothing is appended.
                    QvDpLwPointsGeneral findMax = GeneralVentilationVariant.QvDpLwPointsList.FirstOrDefault(q => q.FanSpeedAsFloat == maximum);
                    if (findMax == null)
                    {
                        if (maximum != -9999999)
                        {
                            AddQvDpLwRow(maximum);
                            AddQvDpLwRow(maximum);
                        }
                    }
                }
            }

            // This is a separate if rather than an else, so it runs whenever IsNonAdjustable is
            // true, regardless of the adjustable block above.
            if (IsNonAdjustable)
            {
                if (GeneralVentilationVariant.QvDpLwPointsList.Count == 0)
                {
                    // Non-adjustable products get two starting rows with -999 as the fan speed.
                    AddQvDpLwRow(-999);
                    AddQvDpLwRow(-999);
                }
                else
                {
                    foreach (QvDpLwPointsGeneral item in GeneralVentilationVariant.QvDpLwPointsList)
                    {
                        QvDpLwPointsVentilationVM qvDpLwPoints = new QvDpLwPointsVentilationVM(item, this, CheckVentilationChanges);
                        QvDpLwPointsVMs.Add(qvDpLwPoints);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds KoctVMs from GeneralVentilationVariant.KoctSupplyList.
        /// </summary>
        public void SetKoctGeneralVentilationVariantVMs()
        {
            KoctVMs.Clear();
            if (GeneralVentilationVariant.KoctSupplyList.Count == 0)
            {
                // An empty Koct list is seeded through AddKoctRow with its flag set to true.
                Boolean isForKoct = true;
                AddKoctRow(isForKoct);
            }
            else
            {
                foreach (KoctGeneral Koct in GeneralVentilationVariant.KoctSupplyList)
                {
                    // Every Koct row is built with the FAN_SUPPLY struct type.
                    KoctVM KoctVMModel = new KoctVM(Koct, this, CheckVentilationChanges, FanVariantVM.StructTypes.FAN_SUPPLY);
                    KoctVMs.Add(KoctVMModel);
                }
            }
        }

        /// <summary>
        /// Rebuilds AdLwPointsVMs (per-adjustment Lw attenuation rows).
        /// </summary>
        public void SetAdLwPointsVMs()
        {
            AdLwPointsVMs.Clear();

            if (GeneralVentilationVariant.AdLwList.Count == 0)
            {
                // An empty AdLw list is reset through the adjustable clear command, called with
                // true, instead of through an Add call.
                Boolean isForAdLWList = true;
                ClearSoundAttenuationAdjRowsCmdExecute(isForAdLWList);
            }
            else
            {
                foreach (QvDpLwPointsGeneral AdLw in GeneralVentilationVariant.AdLwList)
                {
                    QvDpLwPointsAttenuationVM QvDpLwPointsAttenuation = new QvDpLwPointsAttenuationVM(AdLw, this, CheckVentilationChanges);
                    AdLwPointsVMs.Add(QvDpLwPointsAttenuation);
                }

                // More than one attenuation row switches on separate attenuation per adjustment,
                // and one row switches it off. The backing field is written directly, so the
                // property change is raised by hand below.
                if (AdLwPointsVMs.Count > 1)
                {
                    isSeparateAttenuationForEachAdjustment = true;
                }
                else
                {
                    isSeparateAttenuationForEachAdjustment = false;
                }
                NotifyPropertyChanged(nameof(IsSeparateAttenuationForEachAdjustment));
            }
            // The clear flag is recomputed on both branches, after the collection is final.
            CheckIfAttenuationAdjButtonsEnabled();
        }

        /// <summary>
        /// Rebuilds DLwPointsVMs (non-adjustable attenuation table).
        /// </summary>
        public void SetDLwPointsVMs()
        {
            DLwPointsVMs.Clear();
            if (GeneralVentilationVariant.DLwList.Count == 0)
            {
                // An empty DLw list is reset through the non-adjustable clear command.
                ClearSoundAttenuationNonAdjRowCmdExecute();
            }
            else
            {
                foreach (QvDpLwPointsGeneral DLw in GeneralVentilationVariant.DLwList)
                {
                    QvDpLwPointsAttenuationVM QvDpLwPointsAttenuation = new QvDpLwPointsAttenuationVM(DLw, this, CheckVentilationChanges);
                    DLwPointsVMs.Add(QvDpLwPointsAttenuation);
                }
            }
            // The flag check runs on both branches, after the collection is final.
            CheckIfAttenuationNonAdjButtonsEnabled();
        }

        /// <summary>
        /// Master re-check: recomputes every Add/Remove/Clear button enabled state.
        /// </summary>
        public void CheckIfVentilationButtonsEnabled()
        {
            // Runs each grid's checker in turn. The piping flags are not included here;
            // InitializeWithOriginalValues checks them separately for climate beams.
            CheckIfQvDpPointsButtonsEnabled();
            CheckIfADpCurvesButtonsEnabled();
            CheckIfQvDpLwButtonsEnabled();
            CheckIfKoctButtonsEnabled();
            CheckIfAttenuationAdjButtonsEnabled();
            CheckIfAttenuationNonAdjButtonsEnabled();
            CheckIfAL02PointsButtonsEnabled();
            CheckIfQvL02PointsButtonsEnabled();
        }

        /// <summary>
        /// Updates IsRemoveADpCurvesRowEnabled and IsClearADpCurvesRowsEnabled by counting populated rows.
        /// </summary>
        public void CheckIfADpCurvesButtonsEnabled()
        {
            // Remove needs more than two curve rows, so at least two rows always remain.
            if (ADpCurvesVMs != null && ADpCurvesVMs.Count > 2)
                IsRemoveADpCurvesRowEnabled = true;
            else
                IsRemoveADpCurvesRowEnabled = false;

            // A null collection leaves the clear flag unchanged.
            if (ADpCurvesVMs != null)
            {
                if (ADpCurvesVMs.Count > 2)
                {
                    IsClearADpCurvesRowsEnabled = true;
                }
                else
                {
                    IsClearADpCurvesRowsEnabled = false;
                    // With two or fewer rows, clear is enabled only if some row has a damper
                    // position, Dp or Qv other than -999. Example: rows (-999, -999, -999) and
                    // (30, -999, -999) enable it.
                    foreach (ADpCurvesVM curvesItem in ADpCurvesVMs)
                        if (curvesItem.ADpCurves.DumperPosition != -999 || (curvesItem.ADpCurves.Dp != -999 || curvesItem.ADpCurves.Qv != -999))
                        {
                            IsClearADpCurvesRowsEnabled = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Updates AL02 (k_Qv(L02)) remove/clear button flags.
        /// </summary>
        public void CheckIfAL02PointsButtonsEnabled()
        {
            // The row threshold is 2, or 4 when IsWithL02andQv is set. Remove, and clear without
            // checking values, need more rows than the threshold.
            short minRowsForRemoveButtonEnabled = 2;
            if (IsWithL02andQv)
            {
                minRowsForRemoveButtonEnabled = 4;
            }

            if (KQvL02PointsVMs != null && KQvL02PointsVMs.Count > minRowsForRemoveButtonEnabled)
                IsRemoveAL02PointsRowEnabled = true;
            else
                IsRemoveAL02PointsRowEnabled = false;

            if (KQvL02PointsVMs != null)
            {
                if (KQvL02PointsVMs.Count > minRowsForRemoveButtonEnabled)
                {
                    IsClearAL02PointsRowsEnabled = true;
                }
                else
                {
                    IsClearAL02PointsRowsEnabled = false;
                    // At or below the threshold, clear is enabled by any row whose k is not null
                    // or whose L02 or Qv differs from -999.
                    foreach (KQvL02PointsVM kQvL02PointsVM in KQvL02PointsVMs)
                        if (kQvL02PointsVM.KQvL02Points.k != null || (kQvL02PointsVM.KQvL02Points.L02 != -999 || kQvL02PointsVM.KQvL02Points.Qv != -999))
                        {
                            IsClearAL02PointsRowsEnabled = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Updates remove/clear button flags for the Qmax(L02) performance rows.
        /// When <paramref name="singleRow"/> is set, only the clear flag is enabled.
        /// </summary>
        public void CheckIfQvL02PointsButtonsEnabled(bool singleRow = false)
        {
            // The singleRow path only enables clear and returns, leaving the remove flag as it
            // was.
            if (singleRow)
            {
                IsClearL02PointsRowEnabled = true;
                return;
            }

            // The threshold is 1, or 2 when IsWithL02andQv is set. With three rows in L02-and-Qv
            // mode, both remove and clear are enabled.
            short minRowsForRemoveButtonEnabled = 1;
            if (IsWithL02andQv)
            {
                minRowsForRemoveButtonEnabled = 2;
            }

            if (QvL02PointsVMs != null && QvL02PointsVMs.Count > minRowsForRemoveButtonEnabled)
                IsRemoveQvL02PointsRowEnabled = true;
            else
                IsRemoveQvL02PointsRowEnabled = false;

            if (QvL02PointsVMs != null)
            {
                if (QvL02PointsVMs.Count > minRowsForRemoveButtonEnabled)
                {
                    IsClearL02PointsRowEnabled = true;
                }
                else
                {
                    IsClearL02PointsRowEnabled = false;
                    // At or below the threshold, clear is enabled by any row whose L02 or Qv
                    // differs from -999.
                    foreach (QvL02PointsVM qvL02PointsVM in QvL02PointsVMs)
                        if (qvL02PointsVM.QvL02Points.L02 != -999 || qvL02PointsVM.QvL02Points.Qv != -999)
                        {
                            IsClearL02PointsRowEnabled = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Updates remove/clear button flags for the Qv/Dp performance-curve rows.
        /// </summary>
        public void CheckIfQvDpPointsButtonsEnabled()
        {
            // Adding Qv/Dp rows is blocked only for non-adjustable products that use velocity.
            if (IsNonAdjustable && IsUsingVelocity)
            {
                IsAddQvDpPointsRowEnabled = false;
            }
            else
            {
                IsAddQvDpPointsRowEnabled = true;
            }

            // Remove needs at least two rows, so one row always remains.
            if (QvDpPointsVMs != null && QvDpPointsVMs.Count > 1)
            {
                IsRemoveQvDpPointsRowEnabled = true;
            }
            else
            {
                IsRemoveQvDpPointsRowEnabled = false;
            }

            if (QvDpPointsVMs != null)
            {
                if (QvDpPointsVMs.Count > 0)
                {
                    // Clear depends only on the first row's pressure drop and air flow strings. An
                    // empty or null collection leaves the flag unchanged.
                    if (QvDpPointsVMs[0].PressureDrop != string.Empty || QvDpPointsVMs[0].AirFlow != string.Empty)
                    {
                        IsClearDpCurveRowEnabled = true;
                    }
                    else
                    {
                        IsClearDpCurveRowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Updates Q_V / Δp / Lw remove/clear/copy button flags.
        /// </summary>
        public void CheckIfQvDpLwButtonsEnabled()
        {
            // Without valid pressure data, and unless this is a constant-Qv damper, all four
            // QvDpLw actions are disabled.
            if (!IsValidPressureDataAvailable() && !IsConstantQvDamper)
            {
                IsAddQvDpLwRowEnabled = false;
                IsRemoveQvDpLwRowEnabled = false;
                IsClearQvDpLwRowsEnabled = false;
                IsCopyQvDpLwRowEnabled = false;
            }
            else
            {
                // Remove starts false. It needs more than four rows when adjustable or more than
                // two when non-adjustable, matching the four and two rows that SetQvDpLwPointsVMs
                // seeds.
                IsRemoveQvDpLwRowEnabled = false;

                if (IsAdjustable && QvDpLwPointsVMs != null && QvDpLwPointsVMs.Count > 4)
                {
                    IsRemoveQvDpLwRowEnabled = true;
                }

                if (IsNonAdjustable && QvDpLwPointsVMs != null && QvDpLwPointsVMs.Count > 2)
                {
                    IsRemoveQvDpLwRowEnabled = true;
                }

                // Copy is enabled whenever the collection is not empty. A null collection also
                // enables it, because this comparison then fails.
                if (QvDpLwPointsVMs != null && QvDpLwPointsVMs.Count == 0)
                {
                    IsClearQvDpLwRowsEnabled = false;
                    IsCopyQvDpLwRowEnabled = false;
                }
                else
                {
                    IsClearQvDpLwRowsEnabled = true;
                    IsCopyQvDpLwRowEnabled = true;
                }

                IsAddQvDpLwRowEnabled = true;

                // This block overrides the clear flag set above. With more than four rows it is
                // true; otherwise it is true only if some row has a field other than -999.
                if (QvDpLwPointsVMs != null)
                {
                    if (QvDpLwPointsVMs.Count > 4)
                    {
                        IsClearQvDpLwRowsEnabled = true;
                    }
                    else
                    {
                        IsClearQvDpLwRowsEnabled = false;
                        foreach (QvDpLwPointsGeneralVM item in QvDpLwPointsVMs)
                        {
                            // Example: four seeded rows with fan speeds 20, 20, 80, 80 and all
                            // other fields at -999 enable clear through the fan speed. Four rows
                            // with every field at -999 leave clear off while copy stays on.
                            if (item.QvDpLwPointsGeneral.FanSpeedAsFloat != -999 || item.QvDpLwPointsGeneral.QvAsFloat != -999 ||
                                (item.QvDpLwPointsGeneral.DpAsFloat != -999) ||
                                (item.QvDpLwPointsGeneral.RefLwAsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw63AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw125AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw250AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw500AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw1000AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw2000AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw4000AsLong != -999) ||
                                (item.QvDpLwPointsGeneral.Lw8000AsLong != -999)
                                )
                            {
                                IsClearQvDpLwRowsEnabled = true;
                                break;
                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Updates Koct remove/clear/copy button flags.
        /// </summary>
        public void CheckIfKoctButtonsEnabled()
        {
            // All Koct actions are disabled in two cases: an adjustable product with no curve
            // rows, or a non-adjustable product with no Qv/Dp rows or with both strings empty in
            // the first one. Only the first Qv/Dp row is inspected.
            if ((IsAdjustable &&
                ((ADpCurvesVMs == null) ||
                ADpCurvesVMs.Count == 0)) ||
                (IsNonAdjustable && ((QvDpPointsVMs == null) ||
                (QvDpPointsVMs[0].PressureDrop.Equals(string.Empty) &&
                (QvDpPointsVMs[0].AirFlow.Equals(string.Empty))))))
            {
                IsRemoveKoctRowEnabled = false;
                IsCopyKoctRowEnabled = false;
                IsAddKoctRowEnabled = false;
                IsClearKoctRowEnabled = false;
            }
            else
            {
                // Adjustable products may add and copy, and may remove while more than one row
                // exists. For non-adjustable products, add and copy are off and the remove flag is
                // left as it was.
                if (IsAdjustable)
                {
                    IsCopyKoctRowEnabled = true;
                    IsAddKoctRowEnabled = true;
                    if (KoctVMs.Count > 1)
                        IsRemoveKoctRowEnabled = true;
                    else
                        IsRemoveKoctRowEnabled = false;
                }
                else
                {
                    IsAddKoctRowEnabled = false;
                    IsCopyKoctRowEnabled = false;
                }

                // Clear follows the row count. More than one row enables it. A single row enables
                // it only if one of its eight Lw bands differs from -999. No rows leaves the flag
                // unchanged.
                if ((KoctVMs != null))
                {
                    if (KoctVMs.Count > 1)
                    {
                        IsClearKoctRowEnabled = true;
                    }
                    else
                    {
                        if (KoctVMs.Count > 0)
                        {
                            IsClearKoctRowEnabled = false;
                            foreach (KoctVM item in KoctVMs)
                            {
                                if (item.KoctGeneral.Lw63AsLong != -999 || item.KoctGeneral.Lw125AsLong != -999 ||
                                    item.KoctGeneral.Lw250AsLong != -999 || item.KoctGeneral.Lw500AsLong != -999 ||
                                    item.KoctGeneral.Lw1000AsLong != -999 || item.KoctGeneral.Lw2000AsLong != -999 ||
                                    item.KoctGeneral.Lw4000AsLong != -999 || item.KoctGeneral.Lw8000AsLong != -999)
                                {
                                    IsClearKoctRowEnabled = true;
                                    break;
                                }
                            }
                        }
                    }
                }


            }

        }

        /// <summary>
        /// Updates the AdLw clear button flag.
        /// </summary>
        public void CheckIfAttenuationAdjButtonsEnabled()
        {
            // With no rows there is nothing to clear.
            if (AdLwPointsVMs == null || AdLwPointsVMs.Count == 0)
            {
                IsClearSoundAttenuationAjdRowsEnabled = false;
            }
            else
            {
                foreach (QvDpLwPointsGeneralVM item in AdLwPointsVMs)
                {
                    // The flag is reset on every pass and the loop stops at the first row with any
                    // band value. The result is therefore true exactly when some row has data.
                    IsClearSoundAttenuationAjdRowsEnabled = false;
                    if (item.QvDpLwPointsGeneral.Lw63AsLong != -999 || item.QvDpLwPointsGeneral.Lw125AsLong != -999 ||
                        item.QvDpLwPointsGeneral.Lw250AsLong != -999 || item.QvDpLwPointsGeneral.Lw500AsLong != -999 ||
                        item.QvDpLwPointsGeneral.Lw1000AsLong != -999 || item.QvDpLwPointsGeneral.Lw2000AsLong != -999 ||
                        item.QvDpLwPointsGeneral.Lw4000AsLong != -999 || item.QvDpLwPointsGeneral.Lw8000AsLong != -999)
                        {
                            IsClearSoundAttenuationAjdRowsEnabled = true;
                            break;
                        }    
                }
            }
        }

        /// <summary>
        /// Updates the DLw clear button flag.
        /// </summary>
        public void CheckIfAttenuationNonAdjButtonsEnabled()
        {
            // Only the first DLw row is inspected. A null or empty collection leaves the flag
            // unchanged.
            if (DLwPointsVMs != null && DLwPointsVMs.Count > 0)
            {
                IsClearSoundAttenuationNonAjdRowEnabled = false;
                if (DLwPointsVMs[0].QvDpLwPointsGeneral.Lw63AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw125AsLong != -999 ||
                    DLwPointsVMs[0].QvDpLwPointsGeneral.Lw250AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw500AsLong != -999 ||
                    DLwPointsVMs[0].QvDpLwPointsGeneral.Lw1000AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw2000AsLong != -999 ||
                    DLwPointsVMs[0].QvDpLwPointsGeneral.Lw4000AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw8000AsLong != -999)
                    {
                        IsClearSoundAttenuationNonAjdRowEnabled = true;
                    }      
                else
                {
                    IsClearSoundAttenuationNonAjdRowEnabled = false;
                }
            }

        }

        /// <summary>
        /// Updates the hnDp and cnDp clear button flags.
        /// </summary>
        public void CheckIfPipingButtonsEnabled()
        {
            // The hnDp clear flag follows the first row's Dp and Qv strings. An empty collection
            // leaves the flag as it was.
            if (HnDpCurveVMs != null)
            {
                if (HnDpCurveVMs.Count > 0)
                {
                    if (HnDpCurveVMs[0].Dp != string.Empty || HnDpCurveVMs[0].Qv != string.Empty)
                    {
                        IsClearHnDpCurveRowEnabled = true;
                    }
                    else
                    {
                        IsClearHnDpCurveRowEnabled = false;
                    }
                }
            }

            // The same rule is applied to the cnDp curve.
            if (CnDpCurveVMs != null)
            {
                if (CnDpCurveVMs.Count > 0)
                {
                    if (CnDpCurveVMs[0].Dp != string.Empty || CnDpCurveVMs[0].Qv != string.Empty)
                    {
                        IsClearCnDpCurveRowEnabled = true;
                    }
                    else
                    {
                        IsClearCnDpCurveRowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs per-row validation on the current Koct and QvDpLw collections,
        /// then refreshes the summary-tab validation flags.
        /// </summary>
        public override void ValidateKoctAndSound()
        {
            // ValidationHandler is called only on the last Koct row and on the last QvDpLw row,
            // and then the summary flags are refreshed.
            if (KoctVMs.Count > 0)
            {
                KoctVMs[KoctVMs.Count - 1].ValidationHandler();
            }

            if (QvDpLwPointsVMs.Count > 0)
            {
                QvDpLwPointsVMs[QvDpLwPointsVMs.Count - 1].ValidationHandler();
            }

            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Pre-save sweep: suppresses validation while verifying the removal of sound data.
        /// </summary>
        public void VerificationBeforeSave()
        {
            // Validation is switched off while VerifySoundDataRemove runs. There is no
            // try/finally, so an exception from that call leaves IsValidationAllowed false.
            IsValidationAllowed = false;
            VerifySoundDataRemove();
            IsValidationAllowed = true;
        }

        /// <summary>
        /// Restores all variant data to its original state: reverts pending changes,
        /// reinitialises product VM (if Sizing Mode 3/4/5), rebuilds all child VMs,
        /// triggers re-draw, and recalculates all button flags.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // Change checking is suspended first and restored only at the very end, so the
            // reverts, rebuilds and notifications below all run with it disabled.
            CheckVentilationChanges.IsDisableChangeChecking = true;
            CheckVentilationChanges.ReturnToOriginalValues();
            // The base reinitialisation runs only for products in sizing mode 3, 4 or 5.
            if (MainVM.CurrentProductVM.Product.IsSizingMode3Or4Or5())
            {
                base.InitializeWithOriginalValues();
            }

            // Third-party products also have their product-level values reverted.
            if (this.productVM.Product.IsThirdPartyProduct())
            {
                ThirdPartyVentilationProductVM.ReturnOriginalValues();
            }

            // Once the data is reverted, pending changes are dropped and the current product and
            // variant values are stored as the new originals. Later change checks therefore
            // compare against the restored state.
            CheckVentilationChanges.ClearOverallChanges();
            CheckVentilationChanges.StoreOriginalProductValues();
            CheckVentilationChanges.StoreOriginalVariantValues();

            // The row VMs are rebuilt only after the baseline is stored, so they wrap the reverted
            // model lists.
            SetVariantViewModels();
            NotifyPropertyChanged(nameof(QpdAirDpExponent));
            NotifyPropertyChanged(nameof(IsStaticPressureDrop));
            NotifyPropertyChanged(nameof(IsTotalPressureDrop));

            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
            // The diagram is redrawn from the restored data, and the cached sound levels and
            // validation errors are reset.
            MainVM.DiagramControl.DrawDiagram(this);
            CurrentSoundLevels = null;
            ClearValidationErrors();

            NotifyPropertyChanged(nameof(IsKoctTableInUse));
            // The button flags are recomputed after the rebuild because they read the new row
            // collections.
            CheckIfVentilationButtonsEnabled();
            // Piping flags exist only for climate beams, so they are checked just for that
            // subtype.
            if (this is ClimateBeamsVariantVM)
            {
                CheckIfPipingButtonsEnabled();
            }

            NotifyPropertyChanged(nameof(QpdL02Exponent));
            NotifyPropertyChanged(nameof(IsWithL02andQv));
            NotifyPropertyChanged(nameof(IsWithExponentL02andQv));


            CheckVentilationChanges.IsDisableChangeChecking = false;

        }

        /// <summary>
        /// Resets the kQv(L02) collection to an empty row, clears pending changes, and
        /// refreshes button/validation state.
        /// </summary>
        public void ClearAQvL02RowsCmdExecute()
        {
            // In exponent mode, clearing the rows also resets the L02 exponent to "1".
            if (IsWithExponentL02andQv)
            {
                QpdL02Exponent = "1";
            }

            // The model list is cleared first so that SetKQvL02PointsVMs takes its empty branch
            // and seeds a single blank row.
            GeneralVentilationVariant.KQvL02PointsList.Clear();
            SetKQvL02PointsVMs();
            CheckVentilationChanges.CheckAL02PointsChanges();
            CheckIfVentilationButtonsEnabled();
            // The throw-length tab error flag is cleared before the summary flags are recomputed,
            // so the summary sees it as false.
            IsThrowLengthTabValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Resets the Qmax(L02) collection to an empty row, clears pending changes, and
        /// refreshes button/validation state.
        /// </summary>
        public void ClearQvL02RowsCmdExecute()
        {
            if (IsWithExponentL02andQv)
            {
                // The same exponent reset as for the kQv(L02) rows.
                QpdL02Exponent = "1";
            }

            // Clearing the model list first makes the rebuild seed one blank Qvmax(L02) row.
            GeneralVentilationVariant.QvL02PointsList.Clear();
            SetQvL02PointsVMs();
            CheckVentilationChanges.CheckQvL02PointsChanges();
            // Only the Qvmax(L02) flags are recomputed here, not every grid's flags.
            CheckIfQvL02PointsButtonsEnabled();
            IsThrowLengthTabValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Removes the selected KQvL02 row (keeping at least 2) and re-validates.
        /// </summary>
        public void RemoveAL02PointsRowCmdExecute()
        {
            // The remove flag is set only when more than two (or four) rows exist, so at least two
            // rows remain afterwards and the re-selection below always finds a row.
            if (SelectedAL02PointsRow != null && IsRemoveAL02PointsRowEnabled)
            {

                // The index is captured before removal so the row that takes its place can be
                // selected afterwards.
                int selectedIndex = KQvL02PointsVMs.IndexOf(SelectedAL02PointsRow);
                // The row is removed from the model list and from the VM collection, keeping the
                // two in step.
                GeneralVentilationVariant.KQvL02PointsList.Remove(SelectedAL02PointsRow.KQvL02Points);
                KQvL02PointsVMs.Remove(SelectedAL02PointsRow);
                CheckVentilationChanges.CheckAL02PointsChanges();
                if (KQvL02PointsVMs.Count > 0)
                {
                    KQvL02PointsVMs[0].ValidationHandler();
                }

                CheckSummaryValidationErrors();

                CheckIfAL02PointsButtonsEnabled();
                // Example: with five rows, removing index 4 leaves four, so index 4 no longer
                // exists and the last row (index 3) is selected. Removing index 1 selects the row
                // that moved into index 1.
                if (KQvL02PointsVMs.Count > selectedIndex) SelectedAL02PointsRow = KQvL02PointsVMs[selectedIndex];
                else SelectedAL02PointsRow = KQvL02PointsVMs[KQvL02PointsVMs.Count - 1];
            }           

        }

        /// <summary>
        /// Removes the selected ADpCurves row, re-validates, and updates dependent AdLw rows.
        /// </summary>
        public void RemoveADpCurvesRowCmdExecute()
        {
            // The remove flag needs more than two curve rows, so at least two remain after
            // removal.
            if (SelectedADpCurvesRow != null && IsRemoveADpCurvesRowEnabled)
            {
                // The index is captured before removal so a neighbouring row can be re-selected.
                int selectedIndex = ADpCurvesVMs.IndexOf(SelectedADpCurvesRow);
                GeneralVentilationVariant.ADpCurvesList.Remove(SelectedADpCurvesRow.ADpCurves);
                ADpCurvesVMs.Remove(SelectedADpCurvesRow);
                CheckVentilationChanges.CheckADpCurvesChanges();
                if (ADpCurvesVMs.Count > 0)
                {
                    ADpCurvesVMs[0].ValidationHandler();
                }
                // After a curve is removed, the Koct and sound rows are revalidated and the AdLw
                // rows are updated from the remaining curves.
                ValidateKoctAndSound();

                CheckSummaryValidationErrors();
                UpdateAdLwRows();

                CheckIfADpCurvesButtonsEnabled();
                // The QvDpLw flags are rechecked along with the curve flags after the curve list
                // changes.
                CheckIfQvDpLwButtonsEnabled();
                // Re-selection works as in RemoveAL02PointsRowCmdExecute: same index if it still
                // exists, otherwise the last row.
                if (ADpCurvesVMs.Count > selectedIndex) SelectedADpCurvesRow = ADpCurvesVMs[selectedIndex];
                else SelectedADpCurvesRow = ADpCurvesVMs[ADpCurvesVMs.Count - 1];
            }
        }
    }
}
