/*
 * Ties the generic electrical angle-set view model to cable tray fittings. The cable tray variant
 * view model is handed to the base as the angle-set parent.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CableTrayAngleSetVM : ElectricalAngleSetVM<CableTrayFittingsProduct, CableTrayAndConduitFittingsVariant>
    {
        public CableTrayAngleSetVM(CableTrayFittingsVariantVM variantVM, short angleSet) : base(variantVM, angleSet)
        {

        }
    }
}
