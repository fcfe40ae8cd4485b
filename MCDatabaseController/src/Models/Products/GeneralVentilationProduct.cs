using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An air-side device (fan coil, chilled beam, air terminal device, damper, silencer ...):
    /// a code-structure product whose variants are <see cref="Variants.GeneralVentilationVariant"/>s.
    /// </summary>
    public class GeneralVentilationProduct : CodeStructProduct
    {
        /// <summary>
        /// The code structure (the CodeStruct attribute).
        /// </summary>
        public string CodeStruct
        {
            get { return GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.CodeStruct })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.CodeStruct }), value); }
        }

        /// <summary>
        /// True for a device that air flows through: a product without variants, or one of whose
        /// variants has air device data (a passive chilled beam has none).
        /// </summary>
        public bool IsActive
        {
            get
            {
                string airData = CommonUtils.GetName(new { QbaseInternalAttributeID.AirDeviceDimData });
                return Variants.Count == 0
                    || Variants.Any(variant => variant.TryGetAttribute(airData, out ProductAttribute attribute) && attribute.Value != null);
            }
        }

        /// <summary>
        /// The number of duct connections (connection points 200 to 299) of the product's qmodel,
        /// which every variant's qmodel must have too.
        /// </summary>
        public int NofDuctConnections
        {
            get
            {
                return GetAttributeItems<CConnectionPortSizes>(CommonUtils.GetName(new { QbaseInternalAttributeID.ConnectionPortSizes }))
                    .Count(port => port.connectionpointID > 199 && port.connectionpointID < 300);
            }
        }
    }
}
