/*
 * Shared base for electrical fitting angle sets, typed by product and variant. Validation results
 * are forwarded to the parent.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public abstract class ElectricalAngleSetVM<ProductT, VariantT> : AngleSetVMBase
        where ProductT : ElectricalFittingProductBase
        where VariantT : Variant
    {
        /// <summary>
        /// The parameter order is parent then angle set, the reverse of the base constructor it
        /// forwards to.
        /// </summary>
        protected ElectricalAngleSetVM(IAngleSetParent parent, short angleSet)
            : base(angleSet, parent)
        {
        }

        /// <summary>
        /// The flag is stored on the parent before the summary recheck, so the summary sees this
        /// angle set's current state.
        /// </summary>
        public override void HandleValidation(bool hasAngleSetErrors)
        {
            Parent.AngleSetHasValidationErrors = hasAngleSetErrors;
            Parent.CheckSummaryValidationErrors();
        }
    }
}
