using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// One attribute of a class's attribute set: its id and name (taken from an attribute-name
    /// holder member), value type, dataset, and whether light templates carry it.
    /// </summary>
    public class AttributeDefinition
    {
        public AttributeDefinition(Enum key, Type type, Dataset dataset, bool isLight)
        {
            ID = Convert.ToInt16(key);
            Name = key.ToString();
            Type = type;
            Dataset = dataset;
            IsLight = isLight;
        }

        public short ID { get; }

        public string Name { get; }

        public Type Type { get; }

        public Dataset Dataset { get; }

        public bool IsLight { get; }
    }

    /// <summary>
    /// A database class: its name, the types of its products and variants, and their attribute
    /// sets.
    /// </summary>
    public class ProductClass
    {
        public ProductClass(string name, Func<Product> newProduct, Func<Variant> newVariant, IEnumerable<AttributeDefinition> productAttributes, IEnumerable<AttributeDefinition> variantAttributes)
        {
            Name = name;
            NewProduct = newProduct;
            NewVariant = newVariant;
            ProductAttributes = productAttributes.ToList();
            VariantAttributes = variantAttributes.ToList();
        }

        public string Name { get; }

        public Func<Product> NewProduct { get; }

        public Func<Variant> NewVariant { get; }

        public List<AttributeDefinition> ProductAttributes { get; }

        public List<AttributeDefinition> VariantAttributes { get; }

        /// <summary>
        /// Adds the attributes of the definitions that the element lacks, and a description per
        /// language and a web link per market area.
        /// </summary>
        internal static void AddAttributes(BaseElement element, IEnumerable<AttributeDefinition> definitions)
        {
            foreach (AttributeDefinition definition in definitions)
            {
                element.AddAttribute(definition.ID, definition.Type, definition.Name, null).Dataset = definition.Dataset;
            }
            foreach (short languageCode in Utils.CommonUtils.LanguagesCodes())
            {
                element.GetLocalizedDescription(languageCode);
            }
            foreach (short weblinkId in Utils.CommonUtils.WeblinkCodes())
            {
                element.GetMarketAreaWebLink(weblinkId);
            }
        }
    }

    /// <summary>
    /// The one place that maps class ids to their product and variant types and attribute sets.
    /// A class not listed gets plain products and variants with the common attributes. To add a
    /// class: write its Product (and Variant) type, list its own attributes in an attribute-name
    /// holder (Models/AttributeIds.cs) and register it below.
    /// </summary>
    public static class ProductClasses
    {
        #region Attribute sets

        private static readonly AttributeDefinition[] commonProductAttributes =
        {
            A(QbaseInternalAttributeID.ProductMainmanufacturer, typeof(string), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.ProductCodeALL, typeof(string), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.VersionID, typeof(string), Dataset.Attribute, true),
            A(ProductGeneralAttrConstants.EXCLUDE_APPLICATION, typeof(string), Dataset.Attribute, true),
            A(ProductQmodelAttrConstants.QMODEL_SIZING_MODE, typeof(short), Dataset.Attribute, true),
            A(QpdAttributesNames.qpdOwnerGroupId, typeof(long), Dataset.Attribute, true),
            A(VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), Dataset.Attribute),
            A(HVAC_PARAMETER.QMODEL_RENDER_ID, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.McrCodeStruct, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.qpdRfaFileName, typeof(string), Dataset.Attribute)
        };

        private static readonly AttributeDefinition[] commonVariantAttributes =
        {
            A(QbaseInternalAttributeID.ProductCodeALL, typeof(string), Dataset.Attribute, true),
            A(VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.McrUpdateQParams, typeof(byte), Dataset.Attribute)
        };

        private static readonly AttributeDefinition[] fanAttributes =
        {
            A(QbaseInternalAttributeID.FanTypeCode, typeof(short)),
            A(QbaseInternalAttributeID.FanNominalAirflow, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanMaxTotalPressure, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanMotorPower, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanSpeed, typeof(float), Dataset.Tec)
        };

        private static readonly AttributeDefinition[] climateBeamAttributes =
        {
            A(QbaseInternalAttributeID.ClimateBeamType, typeof(short))
        };

        private static readonly AttributeDefinition[] climateBeamVariantAttributes =
        {
            A(QbaseInternalAttributeID.ClimateBeamLength, typeof(short), Dataset.VariantAttribute),
            A(QbaseInternalAttributeID.ClimateBeamWidth, typeof(short), Dataset.VariantAttribute),
            A(QbaseInternalAttributeID.ClimateBeamCoolingCapacity, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.ClimateBeamHeatingCapacity, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.ClimateBeamAirflow, typeof(float), Dataset.Tec)
        };

        private static readonly AttributeDefinition[] electricalAttributes =
        {
            A(QbaseInternalAttributeID.ElectricalLampsockeltype, typeof(string)),
            A(QbaseInternalAttributeID.ElectricalProductEOT_ELTypeCode, typeof(string)),
            A(QbaseInternalAttributeID.IPClass, typeof(string)),
            A(QbaseInternalAttributeID.RevitCategoryType, typeof(short))
        };

        private static readonly AttributeDefinition[] codeStructAttributes =
        {
            A(QbaseInternalAttributeID.CodeStruct, typeof(string)),
            A(QbaseInternalAttributeID.CodeStructALL, typeof(string)),
            A(QbaseInternalAttributeID.Shape, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.DistinctShape, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.RectangleRange, typeof(object[]), Dataset.Tec)
        };

        private static readonly AttributeDefinition[] manifoldAttributes =
        {
            A(ProductCustomAttrConstants.PRESSURE_LOSS_ARRAY, typeof(object[]), Dataset.Tec),
            A(ProductCustomAttrConstants.PIPING_LENGTH_ARRAY, typeof(object[]), Dataset.Tec),
            A(ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST, typeof(object[]), Dataset.Tec),
            A(QpdAttrConstants.QPD_SUBTYPE_CODE, typeof(List<short>)),
            A(QbaseInternalAttributeID.HvacHmGTDeviceDimData, typeof(HnDeviceDimData), Dataset.Tec),
            A(QbaseInternalAttributeID.ManifoldValveType, typeof(short)),
            A(QbaseInternalAttributeID.ManifoldValvePosition, typeof(short))
        };

        #endregion

        #region Classes

        private static readonly Dictionary<uint, ProductClass> classes = new Dictionary<uint, ProductClass>();

        static ProductClasses()
        {
            Register("fanCoils", () => new Product(), () => new Variant(), null, null, 4408899);
            Register("fans", () => new FanProduct(), () => new Variant(), fanAttributes, null, 4277825);
            Register("climateBeams", () => new ClimateBeamsProduct(), () => new ClimateBeamsVariant(), climateBeamAttributes, climateBeamVariantAttributes, 4342595);
            Register("manifolds", () => new ManifoldProduct(), () => new Variant(), manifoldAttributes, null, 4607304);
            Register("electricalProducts", () => new ElectricalProduct(), () => new Variant(), electricalAttributes, null,
                3158321, 3158577, 3158833, 3159089, 3159345, 3159601, 3159857, 3160369, 3485745, 3488049,
                3158579, 3158835, 3159091, 3159347, 3159603, 3159859, 3160371, 3225395, 3290931, 3356467, 3422003, 3485747, 3487027, 3487283);
            Register("cableTrayFittings", () => new CableTrayAndConduitFittingsProduct(), () => new Variant(), codeStructAttributes, null,
                4346947, 4871235, 5395523, 5461059, 5526595, 5657667, 5788739);
            Register("electricalConduitFittings", () => new CableTrayAndConduitFittingsProduct(), () => new Variant(), codeStructAttributes, null,
                5521987, 5522243, 5524035, 5526083, 5526339, 6247491);
            Register("pipeSeriesAndFittings", () => new PipeSeriesAndFittingsProduct(), () => new Variant(), null, null,
                5260880, 6242896, 6242899, 6243408, 6243411, 6244944, 6244947, 6245968, 6245971, 6246224, 6246227,
                6246480, 6246483, 6246992, 6246995, 6247504, 6247507, 6248528, 6248531, 6248784, 6248787);
        }

        /// <summary>
        /// The class with this id; a class not listed gets plain products and variants with the
        /// common attributes.
        /// </summary>
        public static ProductClass Get(uint classId)
        {
            return classes.TryGetValue(classId, out ProductClass productClass)
                ? productClass
                : new ProductClass(classId.ToString(), () => new Product(), () => new Variant(), commonProductAttributes, commonVariantAttributes);
        }

        private static void Register(string name, Func<Product> newProduct, Func<Variant> newVariant,
            AttributeDefinition[] productAttributes, AttributeDefinition[] variantAttributes, params uint[] classIds)
        {
            var productClass = new ProductClass(name, newProduct, newVariant,
                commonProductAttributes.Concat(productAttributes ?? new AttributeDefinition[0]),
                commonVariantAttributes.Concat(variantAttributes ?? new AttributeDefinition[0]));
            foreach (uint classId in classIds)
            {
                classes.Add(classId, productClass);
            }
        }

        private static AttributeDefinition A(Enum key, Type type, Dataset dataset = Dataset.ProductAttribute, bool isLight = false)
        {
            return new AttributeDefinition(key, type, dataset, isLight);
        }

        #endregion
    }
}
