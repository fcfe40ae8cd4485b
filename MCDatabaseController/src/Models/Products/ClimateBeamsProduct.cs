using System.Collections.Generic;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A chilled beam (class 4342595), an air-side device; each variant is one length. Product
    /// XML names its values as in <see cref="AIDToElemNames"/>.
    /// </summary>
    public class ClimateBeamsProduct : GeneralVentilationProduct
    {
        private static readonly Dictionary<short, string> climateBeamElemNames = new Dictionary<short, string>(CommonElemNames)
        {
            { (short)QbaseInternalAttributeID.ClimateBeamType, "beamType" }
        };

        protected override Dictionary<short, string> AIDToElemNames
        {
            get { return climateBeamElemNames; }
        }

        /// <summary>
        /// A chilled beam has a variant per length by default.
        /// </summary>
        protected override short[] SizingModes
        {
            get { return new short[] { 2, 3, 4, 5 }; }
        }

        protected override List<short> MandatoryAttributes
        {
            get
            {
                return new List<short>
                {
                    (short)QbaseInternalAttributeID.ProductMainmanufacturer,
                    (short)QbaseInternalAttributeID.ProductCodeALL,
                    (short)QbaseInternalAttributeID.VersionID,
                    (short)QbaseInternalAttributeID.ClimateBeamType
                };
            }
        }

        protected override List<short> MandatoryAttributesWithSpecialValidation
        {
            get { return new List<short> { (short)QbaseInternalAttributeID.VersionID }; }
        }
    }
}
