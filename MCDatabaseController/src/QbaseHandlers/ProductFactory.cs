using System.Linq;
using MCDatabaseController.Models;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Makes product templates: a product of the class's type with the class's attributes and no
    /// values, ready to be filled from the database or from XML.
    /// </summary>
    public class ProductFactory
    {
        /// <summary>
        /// A template with every attribute of the class; when a product is passed, it is made
        /// the template.
        /// </summary>
        public Product GetProductTemplate(uint classId, Product product = null)
        {
            return GetTemplate(classId, product, false);
        }

        /// <summary>
        /// A template with the attributes that product lists show.
        /// </summary>
        public Product GetProductLightTemplate(uint classId, Product product = null)
        {
            return GetTemplate(classId, product, true);
        }

        private static Product GetTemplate(uint classId, Product product, bool isLight)
        {
            ProductClass productClass = ProductClasses.Get(classId);
            product = product ?? productClass.NewProduct();
            product.ClassID = classId;
            ProductClass.AddAttributes(product, productClass.ProductAttributes.Where(definition => !isLight || definition.IsLight));
            return product;
        }
    }
}
