using System;
using System.Collections.Generic;
using MCDatabaseController.QbaseHandlers;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// A variant (a size or model) of a product. Variant classes with rules of their own derive
    /// from it and override ClassSpecificInitializationOfVariant, VariantUpdateAfterRead and
    /// VariantUpdateBeforeSave.
    /// </summary>
    public class Variant : BaseElement
    {
        /// <summary>
        /// The product the variant belongs to.
        /// </summary>
        public Product Parent { get; set; }

        /// <summary>
        /// A variant's qmodel parameters complete its product's ones.
        /// </summary>
        protected override string QmodelParamsDefaults
        {
            get { return Parent?.QmodelParamsText; }
        }

        /// <summary>
        /// Class-specific set-up of a new template; runs after the factory has added the class's
        /// attributes.
        /// </summary>
        public virtual void ClassSpecificInitializationOfVariant()
        {
        }

        /// <summary>
        /// Sets what is derived from the stored attributes after a read: the dimensions.
        /// </summary>
        public virtual void VariantUpdateAfterRead()
        {
            UpdateDimensionsFromQmodelParams(false);
        }

        /// <summary>
        /// Brings the attributes up to date before a save: the dimensions go back into the qmodel
        /// parameters.
        /// </summary>
        public virtual void VariantUpdateBeforeSave()
        {
            UpdateQmodelParamsFromDimensions();
        }

        /// <summary>
        /// A copy of the variant, of the same class or of cloneClassID, with the same parent; the
        /// attributes of the datasets listed are left out, and only selectedAttributes are copied
        /// when given. With isNewID true the copy gets a new id.
        /// </summary>
        public virtual Variant Clone(Dictionary<string, ProductAttribute> selectedAttributes = null, uint? cloneClassID = null, List<Dataset> selectedDatasets = null, bool isNewID = false)
        {
            uint classId = cloneClassID ?? ClassID;
            Variant clone = new VariantFactory().GetVariantTemplate(classId, Parent);
            clone.ID = isNewID ? Guid.NewGuid().ToString("N").Substring(0, 30) : ID;
            clone.Name = Name;
            CopyContentTo(clone, selectedAttributes, selectedDatasets);
            return clone;
        }
    }
}
