/*
 * Gives the shared electrical-fittings variant base its conduit-specific product, variant and
 * angle-set types, and supplies the factory method that builds each angle set bound to this
 * variant.
 */
namespace GarnoNex.ViewModels.VariantViewModels
{
    using MCDatabaseController.Models.Products;
    using MCDatabaseController.Models.Variants;
    using ViewModels.GeneralViewModels;
    using ViewModels.ProductViewModels;

    public class ConduitFittingsVariantVM : ElectricalFittingsVariantVMBase<ConduitFittingsProduct, CableTrayAndConduitFittingsVariant, ConduitAngleSetVM>
    {
        /// <summary>
        /// All setup is left to the base constructor; this type adds no state of its own.
        /// </summary>
        public ConduitFittingsVariantVM(ProductVM productVM, MainVM mainVM)
            : base(productVM, mainVM)
        {
        }

        /// <summary>
        /// Creates an angle set tied to this variant. The angle defaults to 0.
        /// </summary>
        public override ConduitAngleSetVM CreateNew(short angle = 0)
        {
            return new ConduitAngleSetVM(this, angle);
        }
    }
}
