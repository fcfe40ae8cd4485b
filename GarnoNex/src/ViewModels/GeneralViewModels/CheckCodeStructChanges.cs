/*
 * Keeps a snapshot of the current code-struct variant's shape list, rectangle range list, code
 * struct table items and code struct string, and reports whether the live values differ from it.
 * StoreOriginalVariantValues fills the snapshot, but only in sizing modes 3, 4 or 5 with a
 * CodeStructVariantVM selected. The two check methods compare the live lists with the snapshot and
 * set the two flags. Each flag setter then calls CheckOverallChanges, which folds both flags into
 * the base change state. ReturnToOriginalValues puts the snapshot back before the base restore.
 * The snapshot has to be stored before a check runs, because each check reads the stored list's
 * Count.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckCodeStructChanges : CheckChanges
    {
        #region Properties
        /// <summary>
        /// The setter stores the value and then recomputes the overall change state, so any change
        /// to this flag reaches the base class at once.
        /// </summary>
        public bool IsRectanglesModified
        {
            get
            {
                return PropertyValue(() => IsRectanglesModified);
            }
            set
            {
                SetPropertyValue(() => IsRectanglesModified, value);
                // Passing false adds no child change of its own; the override still ORs in both
                // local flags, so clearing this flag leaves a set IsRectangleRangeModified in
                // effect.
                CheckOverallChanges(false);
            }
        }

        public bool IsRectangleRangeModified
        {
            get
            {
                return PropertyValue(() => IsRectangleRangeModified);
            }
            set
            {
                SetPropertyValue(() => IsRectangleRangeModified, value);
                CheckOverallChanges(false);
            }
        }

        /// <summary>
        /// Filled with newly built shape objects, so later edits to the live shapes do not alter
        /// these entries.
        /// </summary>
        public List<Shape> OriginalDistinctShapeList { get; set; }
        public List<RectangleRange> OriginalRectangleRangeList { get; set; }
        /// <summary>
        /// A new collection that holds the same item references as the live table, not copies of
        /// the items.
        /// </summary>
        public ObservableCollection<Utils.CodeStructItem> OriginalCodeStructTableStrings { get; set; }
        /// <summary>
        /// Read through a cast to Product when the snapshot is taken, and decoded again on restore.
        /// </summary>
        public string OriginalMcrCodeStruct { get; set; }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Each flag assignment runs its setter, so the overall state is recomputed twice after the
        /// base reset.
        /// </summary>
        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();
            IsRectanglesModified = false;
            IsRectangleRangeModified = false;
        }

        /// <summary>
        /// The snapshot lists are assigned, not copied, so until the snapshot is stored again the
        /// live product and this object share the same list instances.
        /// </summary>
        public override void ReturnToOriginalValues()
        {
            if (MainVM.CurrentProductVM != null && MainVM.CurrentProductVM.Product.IsSizingMode3Or4Or5())
            {
                if (MainVM.CurrentProductVM != null && MainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (MainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM codeStructVariantVM)
                    {
                        codeStructVariantVM.CodeStructProduct.DistinctShapeList = OriginalDistinctShapeList;
                        codeStructVariantVM.CodeStructProduct.RectangleRangeList = OriginalRectangleRangeList;
                        codeStructVariantVM.CodeStructVM.CodeStructTableStrings = OriginalCodeStructTableStrings;
                        // Decoded after the lists and table have been put back, so the decode
                        // works on the restored state.
                        codeStructVariantVM.CodeStructVM.DecodeCodeStructString(OriginalMcrCodeStruct, false);
                    }
                }
            }
            // The base restore runs in every case, including when the sizing mode or variant type
            // skipped the block above.
            base.ReturnToOriginalValues();
        }

        /// <summary>
        /// A change is a different count, a null entry, or any pair at the same index where Equals
        /// is false. For example, original [A, B] against current [B, A] counts as modified when
        /// A.Equals(B) is false. If the live list is null, or the variant is not a code-struct
        /// variant, the flag is set to false.
        /// </summary>
        public void CheckRectanglesChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            {
                return;
            }
            int index = 0;
            var isModified = false;
            if (MainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM codeStructVariantVM)
            {
                if (codeStructVariantVM.CodeStructProduct.DistinctShapeList != null)
                {
                    //would check if all distinct shapes were changed at once (as other views are doing it)
                    if (OriginalDistinctShapeList.Count != codeStructVariantVM.CodeStructProduct.DistinctShapeList.Count)
                    {
                        isModified = true; //they are different because of list change
                    }
                    else
                    {
                        foreach (var shape in codeStructVariantVM.CodeStructProduct.DistinctShapeList)
                        {
                            if (shape == null)
                            {
                                isModified = true;
                                break;
                            }
                            // On a List, ElementAt reads by index, so the two lists are walked
                            // side by side.
                            if (!shape.Equals(OriginalDistinctShapeList.ElementAt(index)))
                            {
                                isModified = true;
                                break;
                            }
                            index++; //object order must remain the same in both lists for them to be equal
                        }
                    }
                    // Runs whenever the live list exists, whether or not a change was found.
                    codeStructVariantVM.DefineSizes();
                }
            }
            IsRectanglesModified = isModified;
        }

        /// <summary>
        /// Uses the same rules as CheckRectanglesChanges, applied to the rectangle range lists: a
        /// different count, a null entry or an unequal pair at the same index marks a change.
        /// </summary>
        public void CheckRectangleRangeChanges()
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            {
                return;
            }
            int index = 0;
            var isModified = false;
            if (MainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM codeStructVariantVM)
            {
                if (codeStructVariantVM.CodeStructProduct.RectangleRangeList != null)
                {
                    //would check if all rectanglerange were changed at once (as other views are doing it)
                    if (OriginalRectangleRangeList.Count != codeStructVariantVM.CodeStructProduct.RectangleRangeList.Count)
                    {
                        isModified = true; //they are different because of list change
                    }
                    else
                    {
                        foreach (var rectangleRange in codeStructVariantVM.CodeStructProduct.RectangleRangeList)
                        {
                            if (rectangleRange == null)
                            {
                                isModified = true;
                                break;
                            }
                            if (!rectangleRange.Equals(OriginalRectangleRangeList.ElementAt(index)))
                            {
                                isModified = true;
                                break;
                            }
                            index++; //object order must remain the same in both lists for them to be equal
                        }
                    }
                    // As in the shape check, this runs for any non-null range list, changed or
                    // not.
                    codeStructVariantVM.DefineSizes();
                }
            }
            IsRectangleRangeModified = isModified;
        }

        /// <summary>
        /// The base snapshot is taken first. Each of the three parts is stored only when its live
        /// source is non-null, so a part whose source is null keeps its earlier value.
        /// </summary>
        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();
            if (MainVM.CurrentProductVM.Product.IsSizingMode3Or4Or5()) //only for specific sizing modes
            {
                if (MainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM codeStructVariantVM)
                {
                    if (codeStructVariantVM.CodeStructVM.CodeStructTableStrings != null)
                    {
                        // This string is the value ReturnToOriginalValues decodes again.
                        OriginalMcrCodeStruct = ((Product)codeStructVariantVM.CodeStructProduct).McrCodeStruct; //crutial for recalculation if returned to previous state;
                        OriginalCodeStructTableStrings = new ObservableCollection<Utils.CodeStructItem>();
                        foreach (var item in codeStructVariantVM.CodeStructVM.CodeStructTableStrings) //as if deep copy
                        {
                            OriginalCodeStructTableStrings.Add(item); 
                        }
                    }
                    if (codeStructVariantVM != null && codeStructVariantVM.CodeStructProduct != null && codeStructVariantVM.CodeStructProduct.DistinctShapeList != null) //as if deep copy
                    {
                        OriginalDistinctShapeList = new List<Shape>();
                        foreach (var shape in codeStructVariantVM.CodeStructProduct.DistinctShapeList)
                        {
                            // A shape that is neither Rectangles nor Cylinder is stored as a null
                            // entry, so the snapshot count still matches the live count.
                            Shape newShape = null;
                            if (shape is MCDatabaseController.Models.OverridedMagiQpd.Rectangles)
                            {
                                var rectangle = shape as MCDatabaseController.Models.OverridedMagiQpd.Rectangles;
                                // The copy is rebuilt from the width, height and volume values
                                // alone, so it holds only these values of the live shape.
                                newShape = new MCDatabaseController.Models.OverridedMagiQpd.Rectangles(
                                    rectangle.WidthAsLong,
                                    rectangle.HeightAsLong,
                                    rectangle.VolumeAsFloat);
                            }
                            else if (shape is MCDatabaseController.Models.OverridedMagiQpd.Cylinder)
                            {
                                var cylinder = shape as MCDatabaseController.Models.OverridedMagiQpd.Cylinder;
                                newShape = new MCDatabaseController.Models.OverridedMagiQpd.Cylinder(
                                    cylinder.DiameterAsLong);
                            }
                            OriginalDistinctShapeList.Add(newShape);
                        }
                    }
                    if (codeStructVariantVM != null && codeStructVariantVM.CodeStructProduct != null && codeStructVariantVM.CodeStructProduct.RectangleRangeList != null)//as if deep copy
                    {
                        OriginalRectangleRangeList = new List<RectangleRange>();
                        foreach (var rectangleRange in codeStructVariantVM.CodeStructProduct.RectangleRangeList)
                        {
                            // Each range is rebuilt from its six min, max and step values for
                            // width and height.
                            var newRectangleRange = new RectangleRange(
                                rectangleRange.MinWidthAsLong,
                                rectangleRange.MaxWidthAsLong,
                                rectangleRange.WidthStepAsLong,
                                rectangleRange.MinHeightAsLong,
                                rectangleRange.MaxHeightAsLong,
                                rectangleRange.HeightStepAsLong);
                            OriginalRectangleRangeList.Add(newRectangleRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With isChildModified false, IsRectanglesModified true and IsRectangleRangeModified
        /// false, the value passed to the base is true. The base receives false only when all three
        /// are false.
        /// </summary>
        public override void CheckOverallChanges(bool isChildModified)
        {
            var modified = isChildModified || IsRectanglesModified || IsRectangleRangeModified;
            base.CheckOverallChanges(modified);
        }
        #endregion
    }
}
