/*
 * Base for a variant's shape previews: it holds the shape view models shown and the selected one,
 * and forwards every selection, including null, to the variant's SelectedShapeTechDataRow.
 */
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public abstract class ShapePreviewVM : BaseVM
    {

        public ShapePreviewVM(CodeStructVariantVM codeStructVariantVM)
        {
            ShapeVMs = new ObservableCollection<ShapeVM>();
            CodeStructVariantVM = codeStructVariantVM;
        }

        #region Properties

        public ObservableCollection<ShapeVM> ShapeVMs
        {
            get { return PropertyValue(() => ShapeVMs); }
            set { SetPropertyValue(() => ShapeVMs, value); }
        }

        public ShapeVM SelectedShapeVM
        {
            get { return PropertyValue(() => SelectedShapeVM); }
            set
            {
                SetPropertyValue(() => SelectedShapeVM, value);
                CodeStructVariantVM.SelectedShapeTechDataRow = value;
            }
        }

        /// <summary>
        /// Assigned by the constructor and read by the SelectedShapeVM setter to reach the owning
        /// variant.
        /// </summary>
        protected CodeStructVariantVM CodeStructVariantVM { get; set; }

        #endregion

    }
}
