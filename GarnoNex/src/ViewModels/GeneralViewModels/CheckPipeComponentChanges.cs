/*
 * Adds tracking of a pipe component variant's ADp curve list to the general change tracking.
 * StoreOriginalVariantValues copies the current curves into OriginalADpCurvePipingList. Setting
 * IsADpCurvesModified feeds the overall modified state. ReturnToOriginalValues puts that snapshot
 * back on the variant and rebuilds its view models. Snapshot and restore only act when the current
 * variant view model is a PipeComponentVariantVM.
 */
using System.Collections.Generic;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckPipeComponentChanges : CheckChanges
    {
        public CheckPipeComponentChanges() : base()
        {

        }


        public bool IsADpCurvesModified
        {
            get
            {
                return PropertyValue(() => IsADpCurvesModified);
            }
            set
            {
                // Every assignment, including the reset in ClearOverallChanges, recomputes the
                // overall state straight away.
                SetPropertyValue(() => IsADpCurvesModified, value);
                CheckOverallChanges();
            }
        }


        public List<ADpCurvesPiping> OriginalADpCurvePipingList { get; set; }




        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();
            IsADpCurvesModified = false;
        }

        public override void CheckOverallChanges(bool isChildModified = false)
        {
            var isModified = false;
            if (IsADpCurvesModified)
            {
                isModified = true;
            }
            // The curve flag goes up to the base as the child-modified value.
            base.CheckOverallChanges(isModified);
        }

        public override void ReturnToOriginalValues()
        {
            base.ReturnToOriginalValues();
            var pipeComponentVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as PipeComponentVariantVM;
            if (pipeComponentVariantVM != null)
            {
                pipeComponentVariantVM.PipeComponentVariant.ADpCurvesPipings = OriginalADpCurvePipingList;
                // Called after the list swap so the variant's view models are rebuilt from the
                // restored curves.
                pipeComponentVariantVM.SetVariantViewModels();
            }

        }

        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();
            // The list is replaced before the type check, so a non-pipe variant or a null curve
            // list leaves an empty snapshot rather than the previous one.
            OriginalADpCurvePipingList = new List<ADpCurvesPiping>();
            var pipeComponentVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as PipeComponentVariantVM;
            if (pipeComponentVariantVM != null)
            {
                if (pipeComponentVariantVM.PipeComponentVariant.ADpCurvesPipings != null)
                {
                    foreach (var aDpCurvesPiping in pipeComponentVariantVM.PipeComponentVariant.ADpCurvesPipings)
                    {
                        pipeComponentVariantVM.PipeComponentVariant.GetDiameter();
                        // Each curve becomes a new ADpCurvesPiping built from its Qv, Dp and
                        // diameter, so later edits to the live curves leave the snapshot
                        // unchanged. The first argument is always 1.
                        var p = new ADpCurvesPiping(1, aDpCurvesPiping.QvAsFloat, aDpCurvesPiping.DpAsFloat, aDpCurvesPiping.Diameter);
                        OriginalADpCurvePipingList.Add(p);
                    }
                }
            }
        }


    }
}
