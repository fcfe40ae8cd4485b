/*
 * Pairs one attribute as found in the current database with the same attribute from the external
 * database, so the GUI can show the two side by side. It also gives each row a readable label.
 */
using MCDatabaseController.Models;

namespace GarnoNex.Utils.Models
{
    /// <summary>
    /// Model to show products compare model on GUI as columns
    /// </summary>
    public class AttributeCompareModel
    {

        public AttributeCompareModel(ProductAttribute currentAttribute, ProductAttribute externalAttribute)
        {
            CurrentAttribute = currentAttribute;
            ExternalAttribute = externalAttribute;
        }

        public ProductAttribute CurrentAttribute { get; set; }

        public string AttributeDesc
        {
            get
            {
                // The label comes from the current attribute only, so CurrentAttribute must not be
                // null. Its name is looked up in the description dictionary, and the raw name is
                // used when there is no entry.
                var dict = MCCommonUtils.AttributeToDescriptionDictionary();
                dict.TryGetValue(CurrentAttribute.AttributeName, out string descFromDict);
                if (descFromDict != null) return descFromDict;
                return CurrentAttribute.AttributeName;
            }
        }

        public ProductAttribute ExternalAttribute { get; set; }

    }
}
