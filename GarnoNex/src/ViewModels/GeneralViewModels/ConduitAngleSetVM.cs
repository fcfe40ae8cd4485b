/*
 * Ties the generic electrical angle-set view model to conduit fittings. The conduit variant view
 * model is handed to the base as the angle-set parent.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ConduitAngleSetVM : ElectricalAngleSetVM<ConduitFittingsProduct, CableTrayAndConduitFittingsVariant>
    {
        public ConduitAngleSetVM(ConduitFittingsVariantVM variantVM, short angleSet) : base(variantVM, angleSet)
        {

        }
    }
}
