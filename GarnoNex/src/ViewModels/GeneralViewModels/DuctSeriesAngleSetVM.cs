/*
 * Angle-set view model for duct series that reports angle-set validation errors to its parent.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DuctSeriesAngleSetVM : AngleSetVMBase
    {
        public DuctSeriesAngleSetVM(short angleSet, IAngleSetParent parent) : base(angleSet, parent)
        {
        }

        /// <summary>
        /// The parent's flag is set first so that the summary check reads the new value.
        /// </summary>
        public override void HandleValidation(bool hasAngleSetErrors)
        {
            Parent.AngleSetHasValidationErrors = hasAngleSetErrors;
            Parent.CheckSummaryValidationErrors();
        }
    }
}
