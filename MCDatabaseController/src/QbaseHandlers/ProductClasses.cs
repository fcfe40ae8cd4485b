/*
 * Maps the database's numeric class ids to the factories for their products and variants and to
 * the attribute definitions their elements carry. The static fields build the attribute sets
 * first, some by concatenating sets declared above them; the static constructor then calls
 * Register for each class, which merges the common definitions with the class's own through
 * Combine and stores one shared ProductClass under each of the class's ids. Get hands out the
 * registered class, or a fallback with only the common sets, and ProductClass.AddAttributes puts a
 * set's definitions onto an element. TryGetAttributeName searches every definition for an id's
 * name and backs eaid.GetMCName, while ecid.GetClassName reads Get's Name; AttributeAliases maps
 * each alternative attribute name to the others of its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// One attribute of a class's attribute set: its id and name (taken from an attribute-name
    /// holder member), value type, dataset, and whether light templates carry it.
    /// </summary>
    internal class AttributeDefinition
    {
        /// <summary>
        /// Convert.ToInt16 turns the enum member into its numeric value, which becomes the id, and
        /// key.ToString() gives the member's name, so the id and the name always come from the same
        /// holder member. A member value outside the short range makes Convert.ToInt16 throw
        /// OverflowException; because the attribute sets are static fields, that would happen while
        /// ProductClasses is being initialized.
        /// </summary>
        public AttributeDefinition(Enum key, Type type, Dataset dataset, bool isLight)
            : this(Convert.ToInt16(key), key.ToString(), type, dataset, isLight)
        {
        }

        /// <summary>
        /// A definition that names the attribute of the id otherwise than its holder does.
        /// </summary>
        public AttributeDefinition(short id, string name, Type type, Dataset dataset, bool isLight)
        {
            ID = id;
            Name = name;
            Type = type;
            Dataset = dataset;
            IsLight = isLight;
        }

        /// <summary>
        /// Combine, Get's callers and TryGetAttributeName all match definitions by this id alone,
        /// never by name, so two definitions with equal ids count as the same attribute even when
        /// their names, types or datasets differ.
        /// </summary>
        public short ID { get; }

        /// <summary>
        /// AddAttributes passes this as the attribute's name when it adds the attribute to an
        /// element.
        /// </summary>
        public string Name { get; }

        public Type Type { get; }

        public Dataset Dataset { get; }

        public bool IsLight { get; }
    }

    /// <summary>
    /// A database class: its name, the types of its products and variants, and their attribute
    /// sets.
    /// </summary>
    internal class ProductClass
    {
        /// <summary>
        /// Both attribute sequences must be non-null, because ToList throws on null. Register
        /// always passes Combine results and Get passes the common arrays, so neither path ever
        /// gives null.
        /// </summary>
        public ProductClass(string name, Func<Product> newProduct, Func<Variant> newVariant, IEnumerable<AttributeDefinition> productAttributes, IEnumerable<AttributeDefinition> variantAttributes)
        {
            Name = name;
            NewProduct = newProduct;
            NewVariant = newVariant;
            // ToList runs the lazy Combine query once and keeps its result, so each later read of
            // the lists gets the merged set without filtering it again. The lists are new objects,
            // so changing them leaves the static arrays they came from unchanged.
            ProductAttributes = productAttributes.ToList();
            VariantAttributes = variantAttributes.ToList();
        }

        public string Name { get; }

        /// <summary>
        /// Each call to the factory gives a new element of the class's product type. Several
        /// registrations pass a plain Product here.
        /// </summary>
        public Func<Product> NewProduct { get; }

        /// <summary>
        /// Several registrations pass a plain Variant here, for example distributionBoxes,
        /// manifolds and radiators.
        /// </summary>
        public Func<Variant> NewVariant { get; }

        public List<AttributeDefinition> ProductAttributes { get; }

        public List<AttributeDefinition> VariantAttributes { get; }

        /// <summary>
        /// Adds the attributes of the definitions that the element lacks, and a description per
        /// language and a web link per market area.
        /// </summary>
        internal static void AddAttributes(BaseElement element, IEnumerable<AttributeDefinition> definitions)
        {
            // Definitions are added in the order of the sequence: in a Combine result, the
            // surviving common ones come first and the class's own follow.
            foreach (AttributeDefinition definition in definitions)
            {
                // The Dataset is set on the attribute that AddAttribute returns, after the add, so
                // the attribute always ends up with the definition's Dataset.
                element.AddAttribute(definition.ID, definition.Type, definition.Name, null).Dataset = definition.Dataset;
            }
            // GetLocalizedDescription is called only for its effect and its return value is
            // dropped; the loop covers every code that CommonUtils.LanguagesCodes returns.
            // GroupFactory does the same for groups.
            foreach (short languageCode in Utils.CommonUtils.LanguagesCodes())
            {
                element.GetLocalizedDescription(languageCode);
            }
            // GetMarketAreaWebLink is likewise called once per code from CommonUtils.WeblinkCodes,
            // and its return value is dropped.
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
    /// holder (Models/AttributeIds.cs) and register it below. A class's own definition of an
    /// attribute id replaces the common one.
    /// </summary>
    public static class ProductClasses
    {
        #region Attribute sets

        /// <summary>
        /// Combine merges this set into the product set of every registered class, and Get uses it
        /// unchanged for an unlisted class. Entries made by A without a dataset get
        /// Dataset.ProductAttribute, but every entry here passes Dataset.Attribute explicitly. Note
        /// that the QMODEL_SIZING_MODE definition here carries the holder's name.
        /// </summary>
        private static readonly AttributeDefinition[] commonProductAttributes =
        {
            A(QbaseInternalAttributeID.ProductMainmanufacturer, typeof(string), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.ProductCodeALL, typeof(string), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.VersionID, typeof(string), Dataset.Attribute, true),
            A(ProductGeneralAttrConstants.EXCLUDE_APPLICATION, typeof(string), Dataset.Attribute, true),
            A(ProductQmodelAttrConstants.QMODEL_SIZING_MODE, typeof(short), Dataset.Attribute, true),
            A(QpdAttributesNames.qpdOwnerGroupId, typeof(long), Dataset.Attribute, true),
            A(VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), Dataset.Attribute),
            A(HVAC_PARAMETER.QMODEL_RENDER_ID, typeof(string), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.McrCodeStruct, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.qpdRfaFileName, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.MarketArea, typeof(string), Dataset.Attribute),
            A(ProductAttributeId.ManufacturerABBR, typeof(string), Dataset.Attribute),
            A(ProductAttributeId.FrontView, typeof(string), Dataset.Attribute, true),
            A(ProductAttributeId.IsometricMesh, typeof(string), Dataset.Attribute, true),
            A(ProductAttributeId.Dimensions, typeof(string), Dataset.Attribute, true),
            A(ProductAttributeId.DirectoryPN, typeof(string), Dataset.Attribute, true),
            A(ProductAttributeId.Variants, typeof(List<string>), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.qmdMaterialProperties, typeof(CqmdMaterialProperties[]), Dataset.Attribute)
        };

        /// <summary>
        /// Every variant gets these definitions unless its class defines the same id.
        /// ProductCodeALL is light here while DirectoryPN is not, unlike in the product set, and
        /// Weight alone is in Dataset.VariantAttribute.
        /// </summary>
        private static readonly AttributeDefinition[] commonVariantAttributes =
        {
            A(QbaseInternalAttributeID.ProductCodeALL, typeof(string), Dataset.Attribute, true),
            A(ProductAttributeId.DirectoryPN, typeof(string), Dataset.Attribute),
            A(VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.McrUpdateQParams, typeof(byte), Dataset.Attribute),
            A(QbaseInternalAttributeID.MarketArea, typeof(string), Dataset.Attribute),
            A(QbaseInternalAttributeID.qmdMaterialProperties, typeof(CqmdMaterialProperties[]), Dataset.Attribute),
            A(QbaseInternalAttributeID.Weight, typeof(float), Dataset.VariantAttribute)
        };

        /// <summary>
        /// The electrical connection of a device's qmodel and its data.
        /// </summary>
        private static readonly AttributeDefinition[] electricalConnectionAttributes =
        {
            A(QbaseInternalAttributeID.ConnectionPortSizes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdElectConnDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.ElectricalPhase, typeof(short), Dataset.Tec)
        };

        /// <summary>
        /// Hydronic devices: device data and pressure drop curves.
        /// </summary>
        private static readonly AttributeDefinition[] hydronicAttributes =
        {
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.aDpCurves, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.DpCurve, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdHnDpExponent, typeof(float), Dataset.Tec)
        };

        /// <summary>
        /// Pressure-independent and constant-pressure valves.
        /// </summary>
        private static readonly AttributeDefinition[] valveAttributes =
        {
            A(QbaseInternalAttributeID.qpdVendorParams, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLimits, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.PressureRange, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.ConstPressureValve, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// The first entry is built directly rather than through A so that it can name the
        /// sizing-mode id "SizingMode". Combine then drops the common product definition with that
        /// id, so every class whose set starts from this array stores the attribute as
        /// "SizingMode". Those classes are the air products, duct, pipe and electrical fittings,
        /// and radiators. The array must stay declared above those sets, because static field
        /// initializers run in textual order and Concat on an array that is still null throws
        /// ArgumentNullException during type initialization.
        /// </summary>
        private static readonly AttributeDefinition[] codeStructAttributes =
        {
            new AttributeDefinition((short)ProductQmodelAttrConstants.QMODEL_SIZING_MODE, "SizingMode", typeof(short), Dataset.Attribute, true),
            A(QbaseInternalAttributeID.CodeStruct, typeof(string)),
            A(QbaseInternalAttributeID.CodeStructALL, typeof(string)),
            A(QbaseInternalAttributeID.McrShapes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrDistinctShapes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.RectangleRange, typeof(object[]), Dataset.Tec)
        };

        /// <summary>
        /// Air-side products; in sizing modes 3 to 5 the product holds the data its variants
        /// are made from.
        /// </summary>
        private static readonly AttributeDefinition[] airProductAttributes = codeStructAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.ConnectionPortSizes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.FncList, typeof(List<short>)),
            A(QbaseInternalAttributeID.KoctRecommedArry, typeof(List<short>), Dataset.Tec),
            A(QbaseInternalAttributeID.InvCode, typeof(string)),
            A(QbaseInternalAttributeID.AirDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.aDpCurves, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPoints66, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.AdLw, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.dLw, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrSoundPointsSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseKoct, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseSupExtrSData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdElectConnDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.SafetyDistanceRound, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.SafetyDistanceRect, typeof(List<float>), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Sizes of air-side devices.
        /// </summary>
        private static readonly AttributeDefinition[] airVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            new AttributeDefinition((short)QbaseInternalAttributeID.ElementName, "Name", typeof(string), Dataset.VariantAttribute, false),
            A(QbaseInternalAttributeID.AirDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.aDpCurves, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPoints66, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.dLw, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.AdLw, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.DpCurve, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpCurveAX, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvL02Points, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.kQvL02Points, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.L02Limits, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.Coanda, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.tempDiff_C, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.kLwcorr, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdAirDpExponent, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.dptoLwTable, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.QvL02PointsExp, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdHnDpExponent, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdCnDpExponent, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdL02Exponent, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.CnDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.HnDpCurve, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.CnDpCurve, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.SystemVolume, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.IsAdjustable, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.IsUsingFlow, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.IsConstantQvDamper, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.IsTotalPressureDrop, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseKoct, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseSupExtrSData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrSoundPointsSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.SafetyDistanceRound, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.SafetyDistanceRect, typeof(List<float>), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Only the fanCoils registration uses this, appending it to airVariantAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] fanCoilVariantAttributes =
        {
            A(QbaseInternalAttributeID.CoolingDependentData, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// Entries made by A without a dataset, such as FanTypeCode, deviceType and
        /// fanBackDraftQmodelId's neighbours, land in Dataset.ProductAttribute and are not light;
        /// fanBackDraftQmodelId is the one light entry here.
        /// </summary>
        private static readonly AttributeDefinition[] fanAttributes =
        {
            A(QbaseInternalAttributeID.FanTypeCode, typeof(short)),
            A(QbaseInternalAttributeID.FanNominalAirflow, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanMaxTotalPressure, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanMotorPower, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.FanSpeed, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.deviceType, typeof(string)),
            A(QpdAttributesNames.fanBackDraftQmodelId, typeof(string), Dataset.Attribute, true)
        };

        /// <summary>
        /// deviceType is in Dataset.VariantAttribute here, while fanAttributes keeps the same id in
        /// Dataset.ProductAttribute; products and variants are merged separately, so each keeps its
        /// own.
        /// </summary>
        private static readonly AttributeDefinition[] fanVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.deviceType, typeof(string), Dataset.VariantAttribute),
            A(QbaseInternalAttributeID.AirDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseKoct, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrUseSupExtrSData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctExtract, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctExhaust, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrKoctOutdoor, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPointsSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPointsExtract, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPointsExhaust, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpLwPointsOutdoor, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPointsSupply, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPointsExtract, typeof(object[]), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Built from airProductAttributes, so it must be declared after that array. The result
        /// holds the codeStruct entries, the air product entries and then the two climate-beam
        /// entries, in that order.
        /// </summary>
        private static readonly AttributeDefinition[] climateBeamAttributes = airProductAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.ClimateBeamType, typeof(short)),
            A(QbaseInternalAttributeID.ProductCodeHC, typeof(string), Dataset.Attribute)
        }).ToArray();

        /// <summary>
        /// Adds to the full air variant set the beam length and width as variant attributes and the
        /// capacities and airflow in Dataset.Tec.
        /// </summary>
        private static readonly AttributeDefinition[] climateBeamVariantAttributes = airVariantAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.ClimateBeamLength, typeof(short), Dataset.VariantAttribute),
            A(QbaseInternalAttributeID.ClimateBeamWidth, typeof(short), Dataset.VariantAttribute),
            A(QbaseInternalAttributeID.ClimateBeamCoolingCapacity, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.ClimateBeamHeatingCapacity, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.ClimateBeamAirflow, typeof(float), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The airTerminalDevices product set, which is the air product set plus InstallationDef.
        /// </summary>
        private static readonly AttributeDefinition[] airTerminalDeviceAttributes = airProductAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.InstallationDef, typeof(string))
        }).ToArray();

        /// <summary>
        /// The accessPanels registration passes this same array for both products and variants, so
        /// both end up with Shape and McrQMDParamsMapping on top of their common sets.
        /// </summary>
        private static readonly AttributeDefinition[] qmodelMappingAttributes =
        {
            A(QbaseInternalAttributeID.Shape, typeof(List<short>)),
            A(QbaseInternalAttributeID.McrQMDParamsMapping, typeof(string))
        };

        /// <summary>
        /// Only the distributionBoxes registration uses this, for products; its variants get only
        /// the common variant set.
        /// </summary>
        private static readonly AttributeDefinition[] distributionBoxAttributes =
        {
            A(QbaseInternalAttributeID.McrQMDParamsMapping, typeof(string)),
            A(QbaseInternalAttributeID.dLw, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// IPClass is a product attribute here and a variant attribute in
        /// electricalVariantAttributes; because products and variants are merged separately, the
        /// two definitions of the id never meet.
        /// </summary>
        private static readonly AttributeDefinition[] electricalAttributes =
        {
            A(QbaseInternalAttributeID.ElectricalLampsockeltype, typeof(string)),
            A(QbaseInternalAttributeID.ElectricalProductEOT_ELTypeCode, typeof(string)),
            A(QbaseInternalAttributeID.IPClass, typeof(string)),
            A(QbaseInternalAttributeID.RevitCategoryType, typeof(short))
        };

        /// <summary>
        /// Every variant of the electricalProducts ids gets the electrical connection trio plus
        /// IPClass.
        /// </summary>
        private static readonly AttributeDefinition[] electricalVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.IPClass, typeof(string), Dataset.VariantAttribute)
        }).ToArray();

        /// <summary>
        /// qpdSubTypeCode is typed List&lt;short&gt; here but short in electricalFittingAttributes;
        /// each class's elements get the type of their own definition.
        /// </summary>
        private static readonly AttributeDefinition[] ductFittingAttributes = codeStructAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.qpdSubTypeCode, typeof(List<short>)),
            A(QbaseInternalAttributeID.connectionTypeId, typeof(List<short>)),
            A(QbaseInternalAttributeID.angleSet, typeof(List<short>)),
            A(QbaseInternalAttributeID.GuidedVanes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.Rin, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.RperD, typeof(float), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Pipe series and fittings: the codeStruct entries plus material, roughness and
        /// fitting-loss data; these classes pass null for variants, so their variants carry only
        /// the common set.
        /// </summary>
        private static readonly AttributeDefinition[] pipeFittingAttributes = codeStructAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.angleSet, typeof(List<short>)),
            A(QbaseInternalAttributeID.FlexibleDuctP, typeof(short)),
            A(QbaseInternalAttributeID.ThermalConductivity, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.kHazenWilliams, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.kRoughness, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.materialCode, typeof(string)),
            A(QbaseInternalAttributeID.TubeSerieSize, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.FlexiblePipe, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.EquivalentLength, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.Zeta_Value, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.FittingParameters, typeof(object[]), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The cable tray and conduit fitting registrations share this set.
        /// </summary>
        private static readonly AttributeDefinition[] electricalFittingAttributes = codeStructAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.angleSet, typeof(List<short>)),
            A(QbaseInternalAttributeID.qpdSubTypeCode, typeof(short))
        }).ToArray();

        /// <summary>
        /// The manifold-specific entries are keyed by ProductCustomAttrConstants members, and
        /// HvacHmGTDeviceDimData is the one entry whose type is named by a concrete class rather
        /// than object.
        /// </summary>
        private static readonly AttributeDefinition[] manifoldAttributes =
        {
            A(ProductCustomAttrConstants.PRESSURE_LOSS_ARRAY, typeof(object), Dataset.Tec),
            A(ProductCustomAttrConstants.PIPING_LENGTH_ARRAY, typeof(object[]), Dataset.Tec),
            A(ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.qpdSubTypeCode, typeof(List<short>)),
            A(QbaseInternalAttributeID.HvacHmGTDeviceDimData, typeof(HnDeviceDimData), Dataset.Tec),
            A(QbaseInternalAttributeID.ManifoldValveType, typeof(short)),
            A(QbaseInternalAttributeID.ManifoldValvePosition, typeof(short))
        };

        /// <summary>
        /// The stop, other, three-way and mixing valves, the filters and the other pipe components
        /// start their product sets from this array.
        /// </summary>
        private static readonly AttributeDefinition[] pipeComponentAttributes =
        {
            A(QbaseInternalAttributeID.Shape, typeof(List<short>)),
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// This array serves as the variant set for several pipe-component classes and as the base
        /// for filterVariantAttributes and valveVariantAttributes, so changing it changes all of
        /// them.
        /// </summary>
        private static readonly AttributeDefinition[] pipeComponentVariantAttributes = electricalConnectionAttributes.Concat(hydronicAttributes).ToArray();

        /// <summary>
        /// The otherPipeComponents product set; its extra entry's key comes from
        /// OtherPipeCompponetVariantVMAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] otherPipeComponentAttributes = pipeComponentAttributes.Concat(new[]
        {
            A(OtherPipeCompponetVariantVMAttributes.ScopeShape, typeof(List<short>))
        }).ToArray();

        /// <summary>
        /// The filter variants extend the pipe-component variant set with the two filter basket
        /// entries.
        /// </summary>
        private static readonly AttributeDefinition[] filterVariantAttributes = pipeComponentVariantAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.AutomaticFilterBasket, typeof(string), Dataset.Tec),
            A(QbaseInternalAttributeID.SelectedFilterBasket, typeof(string), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The balancingValves product set, and the base of radiatorValveAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] valveProductAttributes =
        {
            A(QbaseInternalAttributeID.deviceType, typeof(string)),
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// The radiatorValves product set; both radiatorValves ids share it.
        /// </summary>
        private static readonly AttributeDefinition[] radiatorValveAttributes = valveProductAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.InterpolationAllowed, typeof(bool)),
            A(QbaseInternalAttributeID.IntegratedValve, typeof(bool))
        }).ToArray();

        /// <summary>
        /// The variant set of the balancingValves and radiatorValves classes, carrying
        /// qpdVendorParams, the List&lt;float&gt; attribute that VendorParams reads and writes.
        /// </summary>
        private static readonly AttributeDefinition[] valveVariantAttributes = pipeComponentVariantAttributes.Concat(valveAttributes).ToArray();

        /// <summary>
        /// The venturiValves variant set; their products use pumpAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] venturiValveVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.QvDpPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Shared by the pumps and venturiValves product sets.
        /// </summary>
        private static readonly AttributeDefinition[] pumpAttributes =
        {
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// HnDeviceDimData appears in both the pump product and the pump variant sets; they are
        /// merged separately, so each element kind gets its own.
        /// </summary>
        private static readonly AttributeDefinition[] pumpVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.HnDevicePush, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.aDpCurves, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPoints, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.QvDpPointsPump, typeof(object[]), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The substations product set; its variants get substationVariantAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] substationAttributes =
        {
            A(QbaseInternalAttributeID.deviceType, typeof(string)),
            A(QbaseInternalAttributeID.McrQMDParamsMapping, typeof(string)),
            A(QbaseInternalAttributeID.qpdPipeConnectionInfo, typeof(QpdPipeConnectionInfo[]), Dataset.Tec),
            A(QbaseInternalAttributeID.WnDpCurve, typeof(object), Dataset.Tec),
            A(QbaseInternalAttributeID.WnDeviceDimData, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// Substation variants repeat qpdPipeConnectionInfo and WnDpCurve from the product set,
        /// next to the electrical connection.
        /// </summary>
        private static readonly AttributeDefinition[] substationVariantAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.qpdPipeConnectionInfo, typeof(QpdPipeConnectionInfo[]), Dataset.Tec),
            A(QbaseInternalAttributeID.WnDpCurve, typeof(object), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Shunt stations are edited at product level: the function of each pipe connection of
        /// their qmodel (and the qmodel's names of the connectors) and their electrical connection.
        /// </summary>
        private static readonly AttributeDefinition[] shuntAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.McrQMDParamsMapping, typeof(string)),
            A(QbaseInternalAttributeID.qpdPipeConnectionInfo, typeof(QpdPipeConnectionInfo[]), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The otherDevices product set; its variants get otherDeviceVariantAttributes.
        /// </summary>
        private static readonly AttributeDefinition[] otherDeviceAttributes =
        {
            A(QbaseInternalAttributeID.DpCurve, typeof(object), Dataset.Tec)
        };

        /// <summary>
        /// The same content as pipeComponentVariantAttributes, built as a separate array, so
        /// changing one leaves the other as it is.
        /// </summary>
        private static readonly AttributeDefinition[] otherDeviceVariantAttributes = electricalConnectionAttributes.Concat(hydronicAttributes).ToArray();

        /// <summary>
        /// Both radiators ids use this set; they pass null for variants, so radiator variants carry
        /// only the common variant set.
        /// </summary>
        private static readonly AttributeDefinition[] radiatorAttributes = codeStructAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.Params, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.volumeParams, typeof(List<float>), Dataset.Tec),
            A(QbaseInternalAttributeID.EffectiveArea, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrWaterVolumes, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.McrThermalOutputs, typeof(object[]), Dataset.Tec),
            A(QbaseInternalAttributeID.ThermalOutputEN422, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.VolumeForSeparateHeights, typeof(bool), Dataset.Tec),
            A(QbaseInternalAttributeID.VolumeForSeparateSizes, typeof(bool), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// Gas devices and components are edited at product level, with their electrical
        /// connection.
        /// </summary>
        private static readonly AttributeDefinition[] gasAttributes = electricalConnectionAttributes.Concat(new[]
        {
            A(QbaseInternalAttributeID.HnDeviceDimData, typeof(object), Dataset.Tec)
        }).ToArray();

        /// <summary>
        /// The waterDevices product set; DistanceToOutlet_mm is a short.
        /// </summary>
        private static readonly AttributeDefinition[] waterDeviceAttributes =
        {
            A(QbaseInternalAttributeID.deviceType, typeof(string)),
            A(QbaseInternalAttributeID.DistanceToOutlet_mm, typeof(short))
        };

        /// <summary>
        /// The sewerDevices product set.
        /// </summary>
        private static readonly AttributeDefinition[] sewerDeviceAttributes =
        {
            A(QbaseInternalAttributeID.deviceType, typeof(string))
        };

        /// <summary>
        /// Only sewer device variants get deviceFlow, in Dataset.Tec.
        /// </summary>
        private static readonly AttributeDefinition[] sewerDeviceVariantAttributes =
        {
            A(QbaseInternalAttributeID.deviceFlow, typeof(float), Dataset.Tec)
        };

        /// <summary>
        /// The sprinklers product set; they pass null for variants.
        /// </summary>
        private static readonly AttributeDefinition[] sprinklerAttributes =
        {
            A(QbaseInternalAttributeID.InstallationDef, typeof(string)),
            A(QbaseInternalAttributeID.NomReleaseTemperature, typeof(float), Dataset.Tec),
            A(QbaseInternalAttributeID.ResponseClass, typeof(string), Dataset.Tec),
            A(QbaseInternalAttributeID.DpCurve, typeof(object), Dataset.Tec)
        };

        #endregion

        #region Names

        /// <summary>
        /// Other names the program uses for an attribute (holder identifiers, names of the same
        /// id): each group names one attribute, the first name being the usual one.
        /// BaseElement.TryGetAttribute finds an attribute by any name of its group.
        /// </summary>
        private static readonly string[][] attributeNameGroups =
        {
            new[] { "QMODEL_SIZING_MODE", "SizingMode", "SelectProduct", "IsSizingMode2" },
            new[] { "QMODEL_RENDER_ID", "fanQmodelAttrId", "AttributeID_Model_Attachement" },
            new[] { "Name", "ElementName" },
            new[] { "AirDeviceDimData", "Qmin_Qmax_dpmin_dpmax", "SODimensioning" },
            new[] { "qpdElectConnDimData", "QpdElectConnDimData" },
            new[] { "McrKoctSupply", "KoctSupplyList" },
            new[] { "McrSoundPointsSupply", "DLwList" },
            new[] { "aDpCurves", "ADpCurves" },
            new[] { "tempDiff_C", "TempDiffCoolHot_C" },
            new[] { "Coanda", "CoandaFunctionFlag" },
            new[] { "qpdSubTypeCode", "QPD_SUBTYPE_CODE" },
            new[] { "qpdOwnerGroupId", "qpdOwnerGroupID" },
            new[] { "ADDITIONAL_LENGTH_LIST", "BranchPressureLossInstance" },
            new[] { "PRESSURE_LOSS_ARRAY", "DpCurvesManifoldArray" },
            new[] { "CodeStruct", "GS_CODESTRUCT" },
            new[] { "CodeStructALL", "GS_ALLCODESTRUCT" },
            new[] { "McrCodeStruct", "GS_MCRCODESTRUCT" },
            new[] { "ProductCodeALL", "GS_PRODUCTCODE_ALL", "CodProdArt" }
        };

        /// <summary>
        /// For each name of a group, the other names of its group.
        /// </summary>
        public static readonly Dictionary<string, string[]> AttributeAliases = attributeNameGroups
            .SelectMany(group => group.Select(name => new KeyValuePair<string, string[]>(name, group.Where(other => other != name).ToArray())))
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        /// <summary>
        /// The name of the attribute with this id in the attribute sets; false when no class
        /// defines it.
        /// </summary>
        public static bool TryGetAttributeName(short attributeId, out string name)
        {
            // The scan order is the common product set, the common variant set, then each
            // registered class's product and variant lists in the dictionary's enumeration order,
            // and the first definition with a matching id wins. For the sizing-mode id the common
            // product definition is found first, so the holder's name is returned, never
            // "SizingMode". For the ElementName id only the air variant sets define it, so the
            // result is "Name". A class registered under several ids is scanned once per id, which
            // never changes the result.
            name = commonProductAttributes.Concat(commonVariantAttributes)
                .Concat(classes.Values.SelectMany(productClass => productClass.ProductAttributes.Concat(productClass.VariantAttributes)))
                .FirstOrDefault(definition => definition.ID == attributeId)?.Name;
            // FirstOrDefault yields null when no definition has the id, and ?. carries that null
            // into name, so false comes back with a null name; eaid.GetMCName then tries its
            // holder names.
            return name != null;
        }

        #endregion

        #region Classes

        /// <summary>
        /// The static constructor fills this after every static field initializer above has run, so
        /// the attribute arrays it reads are already built. Several keys point to the same
        /// ProductClass instance.
        /// </summary>
        private static readonly Dictionary<uint, ProductClass> classes = new Dictionary<uint, ProductClass>();

        /// <summary>
        /// The registration order matters only for TryGetAttributeName, which scans classes in
        /// enumeration order. Registering any id twice makes Dictionary.Add throw, which fails the
        /// type's initialization and leaves ProductClasses unusable.
        /// </summary>
        static ProductClasses()
        {
            // Only fanCoils appends fanCoilVariantAttributes to the air variant set, and the
            // result goes through Combine like any other own set.
            Register("fanCoils", () => new GeneralVentilationProduct(), () => new FanCoilVariant(), airProductAttributes, airVariantAttributes.Concat(fanCoilVariantAttributes).ToArray(), Helpers.WellknownIdentifier.ClassQBaseClassFanCoilUnit);
            Register("fans", () => new FanProduct(), () => new FanVariant(), fanAttributes, fanVariantAttributes, BaseClassBelvilix.Fan);
            Register("climateBeams", () => new ClimateBeamsProduct(), () => new ClimateBeamsVariant(), climateBeamAttributes, climateBeamVariantAttributes, 4342595);
            // All four ids share one ProductClass, so their products, variants and attribute lists
            // are the same objects.
            Register("airTerminalDevices", () => new AirTerminalDevicesProduct(), () => new AirTerminalDevicesVariant(), airTerminalDeviceAttributes, airVariantAttributes,
                BaseClassBelvilix.AirDevice, BaseClassBelvilix.AirDeviceWithIO, BaseClassBelvilix.AirTerminalDevice, BaseClassBelvilix.RadialFan);
            Register("ductComponents", () => new ComponentsProduct(), () => new ComponentsVariant(), airProductAttributes, airVariantAttributes,
                4474433, 4610113, 5462081, 5724225);
            Register("accessPanels", () => new AccessPanelProduct(), () => new AccessPanelVariant(), qmodelMappingAttributes, qmodelMappingAttributes, 4408129);
            // A null variant set makes Combine treat the own set as empty, so these variants get
            // exactly the common variant definitions.
            Register("distributionBoxes", () => new DistributionBoxProduct(), () => new Variant(), distributionBoxAttributes, null, 4342852);
            Register("ductSeriesAndFittings", () => new DuctSeriesAndFittingsProduct(), () => new DuctSeriesAndFittingsVariant(), ductFittingAttributes, null,
                6242882, 6243394, 6244930, 6246210, 6246466, 6246978, 6247234, 6247490, 6248514, 6248770);
            // Manifold variants are plain Variant objects that still carry the pipe-component
            // variant set.
            Register("manifolds", () => new ManifoldProduct(), () => new Variant(), manifoldAttributes, pipeComponentVariantAttributes, 4607304);
            Register("pumps", () => new PumpProduct(), () => new PumpVariant(), pumpAttributes, pumpVariantAttributes, CDataInfo.PressurizationUnits.ClassID);
            Register("stopValves", () => new Product(), () => new PipeComponentVariant(), pipeComponentAttributes, pipeComponentVariantAttributes, 5461576);
            Register("otherPipeComponents", () => new OtherPipeComponentProduct(), () => new OtherPipeComponentVariant(), otherPipeComponentAttributes, pipeComponentVariantAttributes, 5724232);
            Register("otherValves", () => new OtherValveProduct(), () => new OtherValveVariant(), pipeComponentAttributes, pipeComponentVariantAttributes, 6248008);
            Register("threeWayValves", () => new ThreePortValveProduct(), () => new ThreePortValveVariant(), pipeComponentAttributes, pipeComponentVariantAttributes, 5649224);
            Register("mixingValves", () => new MixingValveProduct(), () => new MixingValveVariant(), pipeComponentAttributes, pipeComponentVariantAttributes, 5655895);
            Register("filters", () => new Product(), () => new Filter(), pipeComponentAttributes, filterVariantAttributes, CDataInfo.Filter.ClassID);
            Register("balancingValves", () => new BalancingValveProduct(), () => new BalancingValveVariant(), valveProductAttributes, valveVariantAttributes, CDataInfo.BalancingValve.ClassID);
            // Both ids produce RadiatorValveVariant, whose vendor-parameter methods work on the
            // qpdVendorParams attribute from valveVariantAttributes.
            Register("radiatorValves", () => new RadiatorValveProduct(), () => new RadiatorValveVariant(), radiatorValveAttributes, valveVariantAttributes, 4411976, 5396040);
            Register("venturiValves", () => new Product(), () => new VenturiValveVariant(), pumpAttributes, venturiValveVariantAttributes, 5527126);
            Register("substations", () => new SubstationProduct(), () => new Variant(), substationAttributes, substationVariantAttributes, 5460808);
            Register("shuntStations", () => new Product(), () => new Variant(), shuntAttributes, null, 5591880);
            Register("otherDevices", () => new OtherDeviceProduct(), () => new Variant(), otherDeviceAttributes, otherDeviceVariantAttributes, 4479048);
            Register("radiators", () => new RadiatorsProduct(), () => new Variant(), radiatorAttributes, null, 4477527, 5392456);
            Register("gasDevices", () => new GasProduct(), () => new Variant(), gasAttributes, null, 4409160, 5457736);
            Register("gasValves", () => new GasProduct(), () => new GasValveVariant(), gasAttributes, electricalConnectionAttributes, 5654344);
            Register("waterDevices", () => new WaterDeviceProduct(), () => new Variant(), waterDeviceAttributes, null, 4478807);
            Register("sewerDevices", () => new SewerDeviceProduct(), () => new Variant(), sewerDeviceAttributes, sewerDeviceVariantAttributes, 5719635);
            // With both sets null, sewerComponents products and variants carry only the common
            // definitions, just like an unlisted class, but under the name "sewerComponents".
            Register("sewerComponents", () => new Product(), () => new SewerComponentVariant(), null, null, 5724243);
            Register("externalWells", () => new ExternalWellProduct(), () => new ExternalWellVariant(), null, null, 5721939);
            Register("sprinklers", () => new SprinklerProduct(), () => new Variant(), sprinklerAttributes, null, 5264215);
            Register("accessories", () => new AccessoriesProduct(), () => new AccessoriesVariant(), null, null, 5522241);
            Register("fireSeals", () => new FireSealProduct(), () => new FireSealVariant(), null, null, 5526342);
            // One ProductClass covers all of these ids, so every one of them gets
            // ElectricalProduct and GeneralElectricalVariant.
            Register("electricalProducts", () => new ElectricalProduct(), () => new GeneralElectricalVariant(), electricalAttributes, electricalVariantAttributes,
                3158321, 3158577, 3158833, 3159089, 3159345, 3159601, 3159857, 3160369, 3485745, 3488049,
                3158579, 3158835, 3159091, 3159347, 3159603, 3159859, 3160371, 3225395, 3290931, 3356467, 3422003, 3485747, 3487027, 3487283);
            Register("cableTrayFittings", () => new CableTrayFittingsProduct(), () => new CableTrayAndConduitFittingsVariant(), electricalFittingAttributes, null,
                4346947, 4871235, 5395523, 5461059, 5526595, 5657667, 5788739);
            Register("electricalConduitFittings", () => new ConduitFittingsProduct(), () => new CableTrayAndConduitFittingsVariant(), electricalFittingAttributes, null,
                5521987, 5522243, 5524035, 5526083, 5526339, 6247491);
            Register("pipeSeriesAndFittings", () => new PipeSeriesAndFittingsProduct(), () => new PipeSeriesAndFittingsVariant(), pipeFittingAttributes, null,
                5260880, 6242896, 6242899, 6243408, 6243411, 6244944, 6244947, 6245968, 6245971, 6246224, 6246227,
                6246480, 6246483, 6246992, 6246995, 6247504, 6247507, 6248528, 6248531, 6248784, 6248787);
        }

        /// <summary>
        /// The class with this id; a class not listed gets plain products and variants with the
        /// common attributes.
        /// </summary>
        internal static ProductClass Get(uint classId)
        {
            // An id that was never registered gets a new ProductClass on every call, named by the
            // id's digits; for example, Get(7) has the Name "7", which is what ecid.GetClassName
            // returns, and it makes plain Product and Variant objects with the common sets.
            // Nothing is cached, so each such call copies the two common arrays into new lists.
            return classes.TryGetValue(classId, out ProductClass productClass)
                ? productClass
                : new ProductClass(classId.ToString(), () => new Product(), () => new Variant(), commonProductAttributes, commonVariantAttributes);
        }

        /// <summary>
        /// Passing no ids builds the class and stores it nowhere. The class's name appears only as
        /// ProductClass.Name.
        /// </summary>
        private static void Register(string name, Func<Product> newProduct, Func<Variant> newVariant,
            AttributeDefinition[] productAttributes, AttributeDefinition[] variantAttributes, params uint[] classIds)
        {
            // Combine runs once per registration, not once per id, so every id in the list gets
            // the same merged lists.
            var productClass = new ProductClass(name, newProduct, newVariant,
                Combine(commonProductAttributes, productAttributes), Combine(commonVariantAttributes, variantAttributes));
            foreach (uint classId in classIds)
            {
                // Dictionary.Add, unlike the indexer, throws ArgumentException for an id that is
                // already present instead of replacing that class.
                classes.Add(classId, productClass);
            }
        }

        /// <summary>
        /// The common definitions and the class's own, one per id: the class's own definition of
        /// an id replaces the common one.
        /// </summary>
        private static IEnumerable<AttributeDefinition> Combine(AttributeDefinition[] common, AttributeDefinition[] own)
        {
            // A class that registered null for its own set gets the common definitions unchanged.
            own = own ?? new AttributeDefinition[0];
            // A common definition survives only if no own definition has its id, so a class's own
            // definition wins with its name, type, dataset and light flag; for example,
            // codeStructAttributes' "SizingMode" entry removes the common sizing-mode entry. Among
            // own definitions that repeat an id, GroupBy keeps the first in order. The surviving
            // common entries come before the own ones.
            return common.Where(definition => own.All(ownDefinition => ownDefinition.ID != definition.ID))
                .Concat(own.GroupBy(definition => definition.ID).Select(group => group.First()));
        }

        /// <summary>
        /// Without explicit arguments a definition goes to Dataset.ProductAttribute and is not
        /// light; for example, A(QbaseInternalAttributeID.CodeStruct, typeof(string)) gets both
        /// defaults.
        /// </summary>
        private static AttributeDefinition A(Enum key, Type type, Dataset dataset = Dataset.ProductAttribute, bool isLight = false)
        {
            return new AttributeDefinition(key, type, dataset, isLight);
        }

        #endregion
    }
}
