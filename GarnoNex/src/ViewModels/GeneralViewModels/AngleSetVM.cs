using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One angle of the angle set of a cable tray or conduit fitting edited through
    /// CableTrayAndConduitFittingsVariantVM.
    /// </summary>
    public class AngleSetVM : AngleSetVMBase
    {
        /// <summary>
        /// A row of the variant's angle set with the angle.
        /// </summary>
        public AngleSetVM(CableTrayAndConduitFittingsVariantVM variantVM, short angleSet)
            : base(angleSet, new AngleSetParent(variantVM))
        {
            VariantVM = variantVM;
        }

        /// <summary>
        /// The variant whose angle set the row belongs to.
        /// </summary>
        public CableTrayAndConduitFittingsVariantVM VariantVM { get; }

        /// <summary>
        /// Records the row's validation result on the variant and updates its summary.
        /// </summary>
        public override void HandleValidation(bool hasAngleSetErrors)
        {
            Parent.AngleSetHasValidationErrors = hasAngleSetErrors;
            Parent.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// The variant seen as the owner of the angle set rows.
        /// </summary>
        private class AngleSetParent : IAngleSetParent
        {
            private readonly CableTrayAndConduitFittingsVariantVM variantVM;

            public AngleSetParent(CableTrayAndConduitFittingsVariantVM variantVM)
            {
                this.variantVM = variantVM;
            }

            public bool AngleSetHasValidationErrors
            {
                get => variantVM.IsAngleSetValidationErrors;
                set => variantVM.IsAngleSetValidationErrors = value;
            }

            public void RemoveAngleSetRow(AngleSetVMBase angleSetVm)
            {
                variantVM.RemoveAngleSetRow((AngleSetVM)angleSetVm);
            }

            public void UpdateAngleSet()
            {
                variantVM.UpdateAngleSet();
            }

            public void CheckAttributeChanges()
            {
                if (!variantVM.MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    variantVM.MainVM.CheckChanges.CheckAttributeChanges();
                }
            }

            public void CheckSummaryValidationErrors()
            {
                variantVM.CheckSummaryValidationErrors();
            }
        }
    }
}
