/*
 * Describes one chilled beam length: which attribute ids map to which XML element names, and which
 * attributes a variant must have. The name map is built once for the type from a filtered copy of
 * the shared common names plus five beam values, while both mandatory lists are built anew on
 * every get.
 */
using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// One length of a chilled beam, with its capacities. Variant XML names its values as in
    /// <see cref="AIDToElemNames"/>.
    /// </summary>
    public class ClimateBeamsVariant : GeneralVentilationVariant
    {
        /// <summary>
        /// Of the common names, only element id, element name, product code and the language
        /// entries are kept. The five beam keys are appended after them and must not repeat a kept
        /// key, since ToDictionary throws on a duplicate key.
        /// </summary>
        private static readonly Dictionary<short, string> climateBeamVariantElemNames = CommonElemNames
            .Where(pair => pair.Key == (short)QbaseInternalAttributeID.ElementID
                || pair.Key == (short)QbaseInternalAttributeID.ElementName
                || pair.Key == (short)QbaseInternalAttributeID.ProductCodeALL
                || Utils.CommonUtils.Languages.ContainsKey(pair.Key))
            .Concat(new Dictionary<short, string>
            {
                { (short)QbaseInternalAttributeID.ClimateBeamLength, "length" },
                { (short)QbaseInternalAttributeID.ClimateBeamWidth, "width" },
                { (short)QbaseInternalAttributeID.ClimateBeamCoolingCapacity, "coolingCapacity" },
                { (short)QbaseInternalAttributeID.ClimateBeamHeatingCapacity, "heatingCapacity" },
                { (short)QbaseInternalAttributeID.ClimateBeamAirflow, "airflow" }
            })
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        /// <summary>
        /// Returns the one static map, so every instance shares the same dictionary.
        /// </summary>
        protected override Dictionary<short, string> AIDToElemNames
        {
            get { return climateBeamVariantElemNames; }
        }

        protected override List<short> MandatoryAttributes
        {
            get
            {
                // A new list is built on each get, so a caller that edits it changes no other
                // call's result.
                return new List<short>
                {
                    (short)QbaseInternalAttributeID.ProductCodeALL,
                    (short)QbaseInternalAttributeID.ClimateBeamLength,
                    (short)QbaseInternalAttributeID.ClimateBeamCoolingCapacity,
                    (short)QbaseInternalAttributeID.ClimateBeamAirflow
                };
            }
        }

        /// <summary>
        /// Length and cooling capacity are also in MandatoryAttributes; product code and airflow
        /// are mandatory without this extra check.
        /// </summary>
        protected override List<short> MandatoryAttributesWithSpecialValidation
        {
            get
            {
                return new List<short>
                {
                    (short)QbaseInternalAttributeID.ClimateBeamLength,
                    (short)QbaseInternalAttributeID.ClimateBeamCoolingCapacity
                };
            }
        }
    }
}
