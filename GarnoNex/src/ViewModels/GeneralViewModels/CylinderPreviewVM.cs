/*
 * Extends ShapePreviewVM with an observable collection of CylinderVM items. The collection is
 * created empty in the constructor and kept in the inherited PropertyValue/SetPropertyValue store.
 */
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CylinderPreviewVM : ShapePreviewVM
    {
        public CylinderPreviewVM(CodeStructVariantVM codeStructVariantVM) : base(codeStructVariantVM)
        {
            ShapeVMs = new ObservableCollection<CylinderVM>();
        }

        public ObservableCollection<CylinderVM> ShapeVMs
        {
            get { return PropertyValue(() => ShapeVMs); }
            set { SetPropertyValue(() => ShapeVMs, value); }
        }
    }
}
