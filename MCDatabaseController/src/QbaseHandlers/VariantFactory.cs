using MCDatabaseController.Models;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Makes variant templates: a variant of the class's type with the class's variant
    /// attributes and no values.
    /// </summary>
    public class VariantFactory
    {
        /// <summary>
        /// A template for a variant of the parent; when a variant is passed, it is made the
        /// template.
        /// </summary>
        public Variant GetVariantTemplate(uint classId, Product parent, Variant variant = null)
        {
            ProductClass productClass = ProductClasses.Get(classId);
            variant = variant ?? productClass.NewVariant();
            variant.ClassID = classId;
            variant.Parent = parent;
            ProductClass.AddAttributes(variant, productClass.VariantAttributes);
            variant.ClassSpecificInitializationOfVariant();
            return variant;
        }
    }
}
