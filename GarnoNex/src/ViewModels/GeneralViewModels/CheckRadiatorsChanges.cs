/*
 * Tracks edits to a radiator variant's thermal output coefficients, water volume table and
 * effective areas, on top of the checks in CheckCodeStructChanges, and restores them on cancel.
 * StoreOriginalVariantValues copies the three lists of the current RadiatorsVariantVM into
 * Original* snapshots. Each Check* method compares one live list with its snapshot by position and
 * sets the matching flag. Every flag setter reruns CheckOverallChanges, which passes the OR of the
 * three flags to the base as the child-change state. ReturnToOriginalValues assigns the snapshots
 * back to the product before the base restore runs. The thermal and water volume checks read their
 * snapshot's Count, so the snapshot must exist before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.VariantViewModels;




namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckRadiatorsChanges : CheckCodeStructChanges
    {
        #region "Properties"

        #region ThermalOutput

        /// <summary>
        /// CChecks if any values in curves or shapesdata have been changed
        /// </summary>
        public bool IsThermalOutputCoefficientsModified
        {
            get
            {
                return PropertyValue(() => IsThermalOutputCoefficientsModified);
            }
            set
            {
                SetPropertyValue(() => IsThermalOutputCoefficientsModified, value);
                CheckOverallChanges();
            }
        }

        #endregion

        #region WaterVolume

        /// <summary>
        /// CChecks if any values in curves or shapesdata have been changed
        /// </summary>
        public bool IsWaterVolumeModified
        {
            get
            {
                return PropertyValue(() => IsWaterVolumeModified);
            }
            set
            {
                SetPropertyValue(() => IsWaterVolumeModified, value);
                CheckOverallChanges();
            }
        }

        /// <summary>
        /// Snapshots of the thermal output and water volume tables. The thermal copies keep only
        /// the height and the two coefficients.
        /// </summary>
        public List<Rectangles> OriginalThermalOutputList { get; set; }
        public List<Rectangles> OriginalWaterVolumeList { get; set; }

        /// <summary>
        /// Copies of the product's effective areas, taken whenever the product exists;
        /// CheckEffectiveAreaChanges compares against them.
        /// </summary>
        public List<MCDatabaseController.Models.OverridedMagiQpd.EffectiveArea> OriginalEffectiveAreasList { get; set; }

        #endregion

        #region EffectiveAreaFactor
        /// <summary>
        /// CChecks if any values in EffectiveArea have been changed
        /// </summary>
        public bool IsEffectiveAreasModified
        {
            get
            {
                return PropertyValue(() => IsEffectiveAreasModified);
            }
            set
            {
                SetPropertyValue(() => IsEffectiveAreasModified, value);
                CheckOverallChanges();
            }
        }




        #endregion

        #endregion

        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();


            IsThermalOutputCoefficientsModified = false;
            IsWaterVolumeModified = false;
            // Each assignment reruns CheckOverallChanges, so the overall state ends up computed
            // from three false flags plus the base state.
            IsEffectiveAreasModified = false;
        }

        /// <summary>
        /// Indicates if the thermal output coefficients have been changed
        /// </summary>
        public void CheckThermalOutputChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)

                return;

            // A count difference or a null live row means changed. Otherwise rows are compared by
            // Equals with the snapshot row at the same index, and the loop stops at the first
            // difference. For example, with 5 snapshot rows and 5 live rows where row 2 differs,
            // the comparison ends at index 2.
            int i = 0;
            var changesHaveBeenMade = false;

            // This is a direct cast, so a current variant of another type raises
            // InvalidCastException before it reaches the null check.
            RadiatorsVariantVM thisProduct = (RadiatorsVariantVM)MainVM.CurrentProductVM.CurrentVariantVM;

            if (thisProduct != null)
            {
                if (thisProduct.RadiatorsProduct.ThermalOutputList != null)
                {
                    if (OriginalThermalOutputList.Count != thisProduct.RadiatorsProduct.ThermalOutputList.Count)
                    {
                        changesHaveBeenMade = true;
                    }
                    else
                    {
                        foreach (var current in thisProduct.RadiatorsProduct.ThermalOutputList)
                        {
                            if (current == null)
                            {
                                changesHaveBeenMade = true;
                                break;
                            }

                            if (!current.Equals(OriginalThermalOutputList.ElementAt(i)))
                            {
                                changesHaveBeenMade = true;
                                break;
                            }
                            i = i + 1;
                        }
                    }

                }

                // The power diagram is redrawn with the width and height of the selected rectangle
                // row, whether or not anything changed.
                if (thisProduct.SelectedShapeTechDataRow != null)
                {
                    thisProduct.PowerDiagramControl.DrawDiagram(thisProduct.SelectedRectangleTechDataRow.Rectangles.WidthAsLong, thisProduct.SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }

                // Set after the redraw and assigned directly, so the flag returns to false once
                // the table matches the snapshot again.
                IsThermalOutputCoefficientsModified = changesHaveBeenMade;
            }



        }



        /// <summary>
        /// Indicates if the WaterVolume have been changed
        /// </summary>
        public void CheckWaterVolumeChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;

            // Applies the same positional comparison as the thermal output check to the water
            // volume rows, stopping at the first null or differing row.
            int i = 0;
            var changesHaveBeenMade = false;

            RadiatorsVariantVM thisProduct = (RadiatorsVariantVM)MainVM.CurrentProductVM.CurrentVariantVM;

            if (thisProduct != null)
            {
                if (thisProduct.RadiatorsProduct.WaterVolumeList != null)
                {
                    if (OriginalWaterVolumeList.Count != thisProduct.RadiatorsProduct.WaterVolumeList.Count)
                    {
                        changesHaveBeenMade = true;
                    }
                    else
                    {
                        foreach (var current in thisProduct.RadiatorsProduct.WaterVolumeList)
                        {
                            if (current == null)
                            {
                                changesHaveBeenMade = true;
                                break;
                            }

                            if (!current.Equals(OriginalWaterVolumeList.ElementAt(i)))
                            {
                                changesHaveBeenMade = true;
                                break;
                            }
                            i = i + 1;
                        }
                    }

                }

                // If the live table is null, nothing is compared and the flag ends false.
                IsWaterVolumeModified = changesHaveBeenMade;

                // Volume parameters are recalculated after every edit, so editing the table back
                // to the original also brings them back.
                thisProduct.UpdateVolumeParameters();

            }



        }

        public override void ReturnToOriginalValues()
        {

            // An as cast is used here, so a variant of another type skips the list restore and
            // only the base restore runs.
            RadiatorsVariantVM thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as RadiatorsVariantVM;

            if (thisProduct != null)
            {
                // The snapshot lists themselves are assigned to the product, and this happens
                // before the base restore.
                thisProduct.RadiatorsProduct.WaterVolumeList = OriginalWaterVolumeList;
                thisProduct.RadiatorsProduct.ThermalOutputList = OriginalThermalOutputList;
                thisProduct.RadiatorsProduct.EffectiveAreas = OriginalEffectiveAreasList;

            }

            base.ReturnToOriginalValues();





        }



        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();

            //PowerThermalOutputList
            RadiatorsVariantVM thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as RadiatorsVariantVM;

            if (thisProduct != null && thisProduct.RadiatorsProduct.ThermalOutputList != null)
            {
                OriginalThermalOutputList = new List<Rectangles>();

                foreach (var current in thisProduct.RadiatorsProduct.ThermalOutputList)
                {
                    // Only the height, FiiN and NValue are carried into the copy; the width and
                    // volume are passed as 0.
                    var newRectangles = new Rectangles(0, current.HeightAsLong, 0)
                    {
                        FiiNAsFloat = current.FiiNAsFloat,
                        NValueAsFloat = current.NValueAsFloat
                    };

                    OriginalThermalOutputList.Add(newRectangles);
                }
            }


            //WaterVolumeList
            if (thisProduct != null && thisProduct.RadiatorsProduct.WaterVolumeList != null)
            {
                OriginalWaterVolumeList = new List<Rectangles>();

                foreach (var current in thisProduct.RadiatorsProduct.WaterVolumeList)
                {
                    // Each row is rebuilt as a new object from its width, height and volume, so
                    // edits to the live rows don't reach the snapshot.
                    var newRectangles = new Rectangles(current.WidthAsLong, current.HeightAsLong, current.VolumeAsFloat);

                    OriginalWaterVolumeList.Add(newRectangles);
                }
            }

            //Effective Area factor
            if(thisProduct != null && thisProduct.RadiatorsProduct != null)
            {
                // The EffectiveArea items are copied, so edits made to them in place are detected.
                OriginalEffectiveAreasList = new List<MCDatabaseController.Models.OverridedMagiQpd.EffectiveArea>();

                foreach (var current in thisProduct.RadiatorsProduct.EffectiveAreas)
                {
                    // Length and height go through the constructor, and TotalDepth, B, H and the
                    // three effective dimensions are copied through the initializer.
                    OriginalEffectiveAreasList.Add(new MCDatabaseController.Models.OverridedMagiQpd.EffectiveArea(current.TotalLength, current.TotalHeight)
                    {
                        TotalDepth = current.TotalDepth, B = current.B, H = current.H, EffectiveLength = current.EffectiveLength,
                        EffectiveHeight = current.EffectiveHeight, EffectiveDepth = current.EffectiveDepth
                    });
                }
            }

            

        }

        public override void CheckOverallChanges(bool isChildModified = false)
        {
            // The argument is ignored; the base receives whether any of the three radiator flags
            // is set.
            bool allChildChanges = (IsThermalOutputCoefficientsModified || IsWaterVolumeModified || IsEffectiveAreasModified);
            base.CheckOverallChanges(allChildChanges);

        }

        /// <summary>
        /// Indicates if the Effective Areas have been changed
        /// </summary>
        public void CheckEffectiveAreaChanges()
        {
            
            var thisProduct = MainVM.CurrentProductVM.CurrentVariantVM as RadiatorsVariantVM;
            if(thisProduct == null || thisProduct.RadiatorsProduct == null)
            {
                return;
            }

            // When the variant isn't using effective areas, the method returns without touching
            // the flag, so an earlier result stays as it was.
            if (!thisProduct.IsUsingEffectiveArea)
            {
                return;
            }

            int i = 0;
            bool changesHaveBeenMade = false;

            // A missing snapshot or a missing live list counts as a change, even when both are
            // missing.
            if (OriginalEffectiveAreasList == null || thisProduct.RadiatorsProduct.EffectiveAreas == null)
            {
                changesHaveBeenMade = true;
            }
            else
            {
                if (OriginalEffectiveAreasList.Count != thisProduct.RadiatorsProduct.EffectiveAreas.Count)
                {
                    changesHaveBeenMade = true;
                }
                else
                {
                    // Stops at the first null or differing area; for example, two lists of 2 where
                    // the first area differs end after one comparison.
                    foreach (var current in thisProduct.RadiatorsProduct.EffectiveAreas)
                    {
                        if (current == null)
                        {
                            changesHaveBeenMade = true;
                            break;
                        }

                        if (!current.Equals(OriginalEffectiveAreasList.ElementAt(i)))
                        {
                            changesHaveBeenMade = true;
                            break;
                        }
                        i = i + 1;
                    }
                }

            }

            // Assigned directly, so lists that match again clear the flag.
            IsEffectiveAreasModified = changesHaveBeenMade;

        }
    }
}
