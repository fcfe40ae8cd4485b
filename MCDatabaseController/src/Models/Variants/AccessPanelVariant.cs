using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of an access panel. Its duct size, width, height and length are mapped to qmodel
    /// parameters in the qmodel parameter mapping: a round panel uses the duct size (a
    /// diameter), a rectangular one the width and height; both use the length.
    /// </summary>
    public class AccessPanelVariant : Variant
    {
        private const string DuctSizeKey = "DUCTSIZE";
        private const string WidthKey = "WIDTH";
        private const string HeightKey = "HEIGHT";
        private const string LengthKey = "LENGTH";

        /// <summary>
        /// The qmodel parameter of the duct size.
        /// </summary>
        public string SelectedDuctSize
        {
            get { return GetQmodelParameterMapping(DuctSizeKey); }
            set { SetQmodelParameterMapping(DuctSizeKey, value); }
        }

        /// <summary>
        /// The qmodel parameter of the width.
        /// </summary>
        public string SelectedWidth
        {
            get { return GetQmodelParameterMapping(WidthKey); }
            set { SetQmodelParameterMapping(WidthKey, value); }
        }

        /// <summary>
        /// The qmodel parameter of the height.
        /// </summary>
        public string SelectedHeight
        {
            get { return GetQmodelParameterMapping(HeightKey); }
            set { SetQmodelParameterMapping(HeightKey, value); }
        }

        /// <summary>
        /// The qmodel parameter of the length.
        /// </summary>
        public string SelectedLength
        {
            get { return GetQmodelParameterMapping(LengthKey); }
            set { SetQmodelParameterMapping(LengthKey, value); }
        }

        /// <summary>
        /// Follows a change of the panel's duct shape: the variant takes the product's shape code,
        /// and the mappings the new shape doesn't use are removed.
        /// </summary>
        public void UpdateShape()
        {
            if (!(Parent is AccessPanelProduct product))
            {
                return;
            }
            string shape = CommonUtils.GetName(new { QbaseInternalAttributeID.Shape });
            if (product.TryGetAttribute(shape, out ProductAttribute productShape))
            {
                SetAttributeValue(shape, ProductAttribute.CopyValue(productShape.Value));
            }
            if (product.IsCircular)
            {
                SelectedWidth = null;
                SelectedHeight = null;
            }
            else
            {
                SelectedDuctSize = null;
            }
        }
    }
}
