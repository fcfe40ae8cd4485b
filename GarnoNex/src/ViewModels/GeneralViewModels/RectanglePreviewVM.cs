/*
 * A preview of rectangle shapes that keeps its own RectanglesVM list and lets only one preview of
 * the variant hold a selection at a time.
 */
using System.Collections.ObjectModel;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class RectanglePreviewVM : ShapePreviewVM
    {

        private CodeStructVariantVM codeStructVariantVM;

        public RectanglePreviewVM(CodeStructVariantVM codeStructVariantVM) : base(codeStructVariantVM)
        {
            ShapeVMs = new ObservableCollection<RectanglesVM>();
            this.codeStructVariantVM = codeStructVariantVM;
        }

        #region Properties

        /// <summary>
        /// Because new hides the base ShapeVMs, a caller holding a ShapePreviewVM reference reaches
        /// the base ShapeVM collection instead of this list.
        /// </summary>
        public new ObservableCollection<RectanglesVM> ShapeVMs
        {
            get { return PropertyValue(() => ShapeVMs); }
            set { SetPropertyValue(() => ShapeVMs, value); }
        }

        public int CommonHeight
        {
            // This reads only the first rectangle, so the list must be non-empty and its Height
            // must parse as an int.
            get { return int.Parse(ShapeVMs[0].Height); }
        }

        public new ShapeVM SelectedShapeVM
        {
            get { return PropertyValue(() => SelectedShapeVM); }
            set
            {
                SetPropertyValue(() => SelectedShapeVM, value);
                // A non-null selection becomes the variant's tech data row and clears every other
                // preview. Those clears pass null, so they do not recurse. Each preview must be a
                // RectanglePreviewVM or the cast throws.
                if (value != null)
                {
                    codeStructVariantVM.SelectedShapeTechDataRow = value;
                    foreach (ShapePreviewVM shapePreviewVM in codeStructVariantVM.ShapePreviewVMs)
                    {
                        RectanglePreviewVM rectanglePreviewVM = (RectanglePreviewVM)shapePreviewVM;
                        if (rectanglePreviewVM != this)
                        {
                            rectanglePreviewVM.SelectedShapeVM = null;
                        }
                    }
                }
            }
        }

        #endregion

    }
}
