/*
 * Declares what the owner of angle-set rows must offer: an error flag, row removal, angle-set
 * update, attribute change checking and summary validation.
 */
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public interface IAngleSetParent
    {
        bool AngleSetHasValidationErrors { get; set; }
        void RemoveAngleSetRow(AngleSetVMBase angleSetVm);
        void UpdateAngleSet();
        void CheckAttributeChanges();
        void CheckSummaryValidationErrors();
    }
}
