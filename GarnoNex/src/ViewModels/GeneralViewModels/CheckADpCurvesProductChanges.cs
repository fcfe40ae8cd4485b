/*
 * Tracks whether the piping pressure-drop curves of the current variant have been edited, and can
 * roll them back on cancel. StoreOriginalVariantValues snapshots the variant's ADpCurvesPiping
 * list as fresh copies. CheckADpCurvesPipingChanges compares the live list with that snapshot by
 * position and raises IsADpCurvesModified, and ReturnToOriginalValues hands the snapshot back to
 * the variant. The flag feeds CheckOverallChanges, which passes it to the base class as the
 * child-change state. The snapshot must be taken before edits begin, because both the comparison
 * and the restore read OriginalADpCurvesPipingList.
 */
using System;
using System.Collections.Generic;
using System.Linq;




using MCDatabaseController.Models.OverridedMagiQpd;

using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.ViewModels;


using GarnoNex.Interfaces;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckADpCurvesProductChanges : CheckChanges
    {
        public CheckADpCurvesProductChanges()
        {

        }

        #region "properties"

       
        /// <summary>
        /// Original ADp Curves &amp;dp Curves. Enables you to return to original vales when pressing cancel
        /// </summary>
        public List<ADpCurvesPiping> OriginalADpCurvesPipingList { get; set; }

        /// <summary>
        /// Every assignment, including a false one, reruns CheckOverallChanges, so the combined
        /// state follows this flag at once.
        /// </summary>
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

        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();

            // Cleared after the base reset; the setter then recomputes the overall state from the
            // now-false flag.
            IsADpCurvesModified = false;
        }


        public override void ReturnToOriginalValues()
        {
            // Change checking stays turned off for the whole restore and is switched back on only
            // at the end.
            IsDisableChangeChecking = true;

            base.ReturnToOriginalValues();

            // Only manifold products have their supply and return reset; other product types skip
            // this step.
            var thisProduct = MainVM.CurrentProductVM as ManifoldProductVM;

            if (thisProduct != null)
            {
                thisProduct.SetSupplyReturn();
            }

            var pipingVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as IADpCurvesPipingDevice;

            if (pipingVariantVM != null)
            {
                // The snapshot list itself is assigned rather than a copy, and
                // SetVariantViewModels then rebuilds the variant's view models from it.
                pipingVariantVM.VariantADpCurvesPipingList = OriginalADpCurvesPipingList;
                pipingVariantVM.SetVariantViewModels();
     
            }

            IsDisableChangeChecking = false;

        }

        /// <summary>
        /// Determine if the ADpCurve values have changed.
        /// </summary>
        public void CheckADpCurvesPipingChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;

            // If the snapshot is missing or the counts differ, the lists count as changed without
            // any element checks. Otherwise each live curve is compared by Equals with the
            // snapshot curve at the same index. For example, 3 original curves against 4 live ones
            // mark a change at once, while 3 against 3 with the second differing mark it inside
            // the loop.
            int i = 0;
            var changesHaveBeenMade = false;

            var thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as IADpCurvesPipingDevice;

            if (thisProduct != null)
            {
                if (OriginalADpCurvesPipingList == null || OriginalADpCurvesPipingList.Count != thisProduct.VariantADpCurvesPipingList.Count)
                {
                    changesHaveBeenMade = true;
                }
                else
                {
                    foreach (var current in thisProduct.VariantADpCurvesPipingList)
                    {
                        if (!current.Equals(OriginalADpCurvesPipingList.ElementAt(i)))
                        {
                            changesHaveBeenMade = true;
                        }
                        i = i + 1;
                    }
                }

                // This only ever raises the flag; editing back to the originals leaves it set
                // until ClearOverallChanges runs.
                if (changesHaveBeenMade)
                {
                    IsADpCurvesModified = true;
                }

                // The variant update and the diagram redraw run on every call, changed or not,
                // with change checking off around them.
                IsDisableChangeChecking = true;
                //Push pipe graph data to the variant
                thisProduct.UpdateBeforeSave();
                //Update the prodiagram. This will also call update define properties when changing pdiameter =s dpcurves changed
                MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
                IsDisableChangeChecking = false;
            }

        }



        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();

            var thisDevice = MainVM.CurrentProductVM.CurrentVariantVM as IADpCurvesPipingDevice;


            // If the variant isn't a piping device or has no list, the earlier snapshot is kept
            // unchanged.
            if (thisDevice?.VariantADpCurvesPipingList != null)
            {
                OriginalADpCurvesPipingList = new List<ADpCurvesPiping>();

                foreach (var current in thisDevice.VariantADpCurvesPipingList)
                {
                    // Each curve is rebuilt as a new object from its A, Qv, Dp and diameter
                    // values, so the snapshot holds separate instances from the live curves.
                    var newQv = new ADpCurvesPiping( current.AAsFloat, current.QvAsFloat, 
                        current.DpAsFloat, current.Diameter );

                    OriginalADpCurvesPipingList.Add( newQv );
                }
            }
        }

        public override void CheckOverallChanges(bool isChildModified = false)
        {
            // The isChildModified argument is ignored; the child state sent to the base is this
            // class's own flag.
            bool allChildChanges = IsADpCurvesModified;
            base.CheckOverallChanges(allChildChanges);
        }

    }
}
