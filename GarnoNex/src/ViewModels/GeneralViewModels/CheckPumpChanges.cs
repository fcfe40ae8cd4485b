/*
 * Tracks edits to a pump variant's pressure points, its pressure points with speed and its piping
 * curves, and restores them on cancel. StoreOriginalVariantValues copies the three lists of the
 * current PumpVariantVM into Original* snapshots. The Check* methods compare the live lists with
 * those snapshots, set IsQvDpPointsModified or IsADpCurvesModified, and redraw the diagram.
 * ReturnToOriginalValues assigns the snapshots back and resets the pump type when it was changed.
 * Both flags' setters rerun CheckOverallChanges, which reports their OR to the base class as the
 * child-change state. The comparisons assume the snapshot was taken for the variant now shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;






using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;



namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckPumpChanges : CheckChanges
    {

        #region ctor

        public CheckPumpChanges() { }
        #endregion



        #region "Properties"

        #region QvDpPoints

        /// <summary>
        /// Original QvDpPoints. Enables you to return to original vales when pressing cancel
        /// </summary>
        public List<QvDpPointsExtension> OriginalQvDpPointsList { get; set; }

        /// <summary>
        /// Snapshot of the variant's QvDpPointsPumpList; it is an empty list when the variant had
        /// none at snapshot time.
        /// </summary>
        public List<QvDpPointsPumpExtension> OriginalQvDpRpmPointsList { get; set; }

        /// <summary>
        /// Check Qvs and Dps for changes
        /// </summary>
        public bool IsQvDpPointsModified
        {
            get
            {
                return PropertyValue(() => IsQvDpPointsModified);
            }
            set
            {
                SetPropertyValue(() => IsQvDpPointsModified, value);
                CheckOverallChanges();
            }
        }

        /// <summary>
        /// Snapshot of the variant's piping curves, built from copied curves;
        /// CheckADpCurvesPipingChanges compares against it and ReturnToOriginalValues restores it.
        /// </summary>
        public List<ADpCurvesPiping> OriginalADpCurvesPipingList { get; set; }

        public bool IsADpCurvesModified
        {
            get
            {
                return PropertyValue(() => IsADpCurvesModified);
            }
            set
            {
                SetPropertyValue(() => IsADpCurvesModified, value);
                CheckOverallChanges();
            }
        }

        #endregion



        #endregion

        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();

            // Each assignment reruns CheckOverallChanges, so the overall state is recomputed twice
            // and ends with both flags false.
            IsQvDpPointsModified = false;
            IsADpCurvesModified = false;
        }


        public override void ReturnToOriginalValues()
        {
            base.ReturnToOriginalValues();

            PumpProductVM prod;

            // IsPumpTypeModified comes from the base class; the pump type is reset only when it
            // was flagged as changed and the product is a PumpProductVM.
            if (IsPumpTypeModified)
            {
                prod = MainVM.CurrentProductVM as PumpProductVM;
                if (prod != null)
                {
                    prod.ResetPumpType();
                }
            }

            if (MainVM.CurrentProductVM != null && MainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                // This is a direct cast, so a current variant that isn't a PumpVariantVM raises
                // InvalidCastException here instead of being skipped.
                var thisProduct = (PumpVariantVM)MainVM.CurrentProductVM.CurrentVariantVM;
                // The snapshot lists themselves are assigned to the variant. A pump-point or
                // piping list that was null at snapshot time comes back as an empty list.
                thisProduct.PumpVariant.QvDpPointsList = OriginalQvDpPointsList;
                thisProduct.PumpVariant.QvDpPointsPumpList = OriginalQvDpRpmPointsList;
                thisProduct.PumpVariant.ADpCurvesPipingList = OriginalADpCurvesPipingList;
            }
        }

        /// <summary>
        /// Determine if the Pressure Drop (Power Diagram) values have changed.
        /// </summary>
        public void CheckQvDpPointsChangesPump()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;

            // A differing point doesn't stop the loop, but a null point does; in either case the
            // flag ends true.
            int i = 0;
            var changesHaveBeenMade = false;

            var thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;
            if (thisProduct != null)
            {
                // When the live list is null, nothing is compared and the flag ends false.
                if (thisProduct.PumpVariant.QvDpPointsList != null)
                {
                    if (OriginalQvDpPointsList == null || OriginalQvDpPointsList.Count != thisProduct.PumpVariant.QvDpPointsList.Count)
                    {
                        changesHaveBeenMade = true;
                    }
                    else
                    {
                        foreach (var current in thisProduct.PumpVariant.QvDpPointsList)
                        {
                            if (current == null)
                            {
                                changesHaveBeenMade = true;
                                break;
                            }

                            if (!current.Equals(OriginalQvDpPointsList.ElementAt(i)))
                            {
                                changesHaveBeenMade = true;
                            }
                            i = i + 1;
                        }
                    }

                }
            }

            // Assigned directly, so the flag drops back to false once the points match the
            // snapshot again.
            IsQvDpPointsModified = changesHaveBeenMade;

            // The redraw runs even when the variant isn't a PumpVariantVM.
            IsDisableChangeChecking = true;
            //Redraw diagram to see changes
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            IsDisableChangeChecking = false;

        }

        /// <summary>
        /// Compares the edited pressure points with speed (and the plain points mirrored from
        /// them) with their originals, records the result and redraws the diagram.
        /// </summary>
        public void CheckQvDpRpmPointsChangesPump()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;

            var thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;
            var changesHaveBeenMade = false;
            if (thisProduct != null)
            {
                // The speed points are compared first; because of ||, the plain points are
                // compared only when the speed points show no change.
                changesHaveBeenMade = IsListChanged(thisProduct.PumpVariant.QvDpPointsPumpList, OriginalQvDpRpmPointsList)
                    || IsListChanged(thisProduct.PumpVariant.QvDpPointsList, OriginalQvDpPointsList);
            }

            // Both lists share this one flag, so a difference in either one raises it and a match
            // in both clears it.
            IsQvDpPointsModified = changesHaveBeenMade;

            IsDisableChangeChecking = true;
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            IsDisableChangeChecking = false;
        }

        /// <summary>
        /// Whether the points differ from the originals in number or in any point.
        /// </summary>
        private static bool IsListChanged<T>(IEnumerable<T> current, List<T> original)
        {
            // A null live list counts as unchanged. A null original with a live list counts as
            // changed. Otherwise SequenceEqual compares the counts and each pair in order with the
            // default equality comparer; for example, live [p1, p2] against original [p1] gives
            // true.
            return current != null && (original == null || !current.SequenceEqual(original));
        }

        public void CheckADpCurvesPipingChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;

            // Uses the same positional comparison as the points check: a missing snapshot or a
            // different count means changed, and otherwise each curve is compared by Equals with
            // the snapshot curve at its index.
            int i = 0;
            var changesHaveBeenMade = false;

            var thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;

            if (thisProduct != null)
            {
                if (thisProduct.PumpVariant.ADpCurvesPipingList != null)
                {
                    if (OriginalADpCurvesPipingList == null || OriginalADpCurvesPipingList.Count != thisProduct.PumpVariant.ADpCurvesPipingList.Count)
                    {
                        changesHaveBeenMade = true;
                    }
                    else
                    {
                        foreach (var current in thisProduct.PumpVariant.ADpCurvesPipingList)
                        {

                            if (!current.Equals(OriginalADpCurvesPipingList.ElementAt(i)))
                            {
                                changesHaveBeenMade = true;
                            }
                            i = i + 1;
                        }
                    }

                    // The flag is only raised here, never lowered, so it stays true after an edit
                    // is undone until ClearOverallChanges runs.
                    if (changesHaveBeenMade)
                    {
                        IsADpCurvesModified = true;
                    }

                    // The redraw runs only when the live piping list exists.
                    IsDisableChangeChecking = true;
                    //Update the prodiagram. This will also call update define properties when changing pdiameter =s dpcurves changed
                    MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
                    IsDisableChangeChecking = false;
                }
            }
        }

        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();

            var thisDevice = MainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;

            // All three snapshots are rebuilt only when the variant has plain pressure points;
            // otherwise every earlier snapshot is kept.
            if (thisDevice != null && thisDevice.PumpVariant.QvDpPointsList != null)
            {
                OriginalQvDpPointsList = new List<QvDpPointsExtension>();
                OriginalQvDpRpmPointsList = new List<QvDpPointsPumpExtension>();
                OriginalADpCurvesPipingList = new List<ADpCurvesPiping>();

                foreach (var current in thisDevice.PumpVariant.QvDpPointsList)
                {
                    // Each point goes into the snapshot as a new QvDpPointsExtension built from
                    // the live one, so the snapshot holds separate objects.
                    var newQv = new QvDpPointsExtension(current);

                    OriginalQvDpPointsList.Add(newQv);
                }

                // QvDpPointsPumpList and ADpCurvesPipingList are copied only when they exist.
                if (thisDevice.PumpVariant.QvDpPointsPumpList != null)
                foreach (var current in thisDevice.PumpVariant.QvDpPointsPumpList)
                {
                    var newQv = new QvDpPointsPumpExtension(current);

                    OriginalQvDpRpmPointsList.Add(newQv);
                }

                if (thisDevice.PumpVariant.ADpCurvesPipingList != null)
                foreach (var current in thisDevice.PumpVariant.ADpCurvesPipingList)
                {
                    // Piping curves are copied, so in-place edits to a curve leave the originals.
                    OriginalADpCurvesPipingList.Add(new ADpCurvesPiping(current.AAsFloat, current.QvAsFloat,
                        current.DpAsFloat, current.Diameter));
                }

            }
        }

        public override void CheckOverallChanges(bool isChildModified = false)
        {
            // The argument is ignored; the base receives whether either flag is set.
            bool allChildChanges = (IsQvDpPointsModified || IsADpCurvesModified);
            base.CheckOverallChanges(allChildChanges);
        }
    }
}
