namespace MCDatabaseController.Models
{
    // The attribute-name holders. Each member's name is an attribute's key in
    // BaseElement.Attributes (CommonUtils.GetName(new { Holder.NAME }) gives "NAME") and its value
    // is the attribute's id in the database. The attribute sets of the product classes are in
    // QbaseHandlers.ProductClasses.

    /// <summary>
    /// Attribute ids of the database.
    /// </summary>
    public enum QbaseInternalAttributeID : short
    {
        // Kept in BaseElement.ID, Name and Variant.Parent rather than among the attributes.
        ElementID = 1000,
        ElementName = 1001,
        ParentID = 1002,

        ProductMainmanufacturer = 1010,
        ProductCodeALL = 1011,
        McrCodeStruct = 1012,
        qpdRfaFileName = 1013,
        McrUpdateQParams = 1014,
        VersionID = 1504,

        ElectricalLampsockeltype = 3101,
        ElectricalProductEOT_ELTypeCode = 3102,
        IPClass = 3103,
        RevitCategoryType = 3104,

        CodeStruct = 3201,
        CodeStructALL = 3202,
        Shape = 3203,
        DistinctShape = 3204,
        RectangleRange = 3205,

        FanTypeCode = 4001,
        FanNominalAirflow = 4002,
        FanMaxTotalPressure = 4003,
        FanMotorPower = 4004,
        FanSpeed = 4005,

        ClimateBeamType = 4301,
        ClimateBeamLength = 4302,
        ClimateBeamWidth = 4303,
        ClimateBeamCoolingCapacity = 4304,
        ClimateBeamHeatingCapacity = 4305,
        ClimateBeamAirflow = 4306,

        HvacHmGTDeviceDimData = 4604,
        ManifoldValveType = 4605,
        ManifoldValvePosition = 4606,

        // The block of market-area web links in product XML (not an attribute of its own).
        MarketAreaWebLinks = 20006
    }

    /// <summary>
    /// General product attributes.
    /// </summary>
    public enum ProductGeneralAttrConstants : short
    {
        EXCLUDE_APPLICATION = 1101
    }

    /// <summary>
    /// Product attributes of the qmodel (the 3D model).
    /// </summary>
    public enum ProductQmodelAttrConstants : short
    {
        QMODEL_SIZING_MODE = 1201
    }

    /// <summary>
    /// Hvac attributes of the qmodel.
    /// </summary>
    public enum HVAC_PARAMETER : short
    {
        QMODEL_RENDER_ID = 1202
    }

    /// <summary>
    /// Qmodel attributes of variants (products have them too, as the qmodel's defaults).
    /// </summary>
    public enum VariantQModelAttrConstants : short
    {
        QMODEL_CALCULATION_PARAMETERS = 1203
    }

    /// <summary>
    /// Attributes that tie products to the database's groups.
    /// </summary>
    public enum QpdAttributesNames : short
    {
        qpdOwnerGroupId = 1301
    }

    /// <summary>
    /// Attributes of the product data exchange.
    /// </summary>
    public enum QpdAttrConstants : short
    {
        QPD_SUBTYPE_CODE = 1302
    }

    /// <summary>
    /// Class-specific product attributes.
    /// </summary>
    public enum ProductCustomAttrConstants : short
    {
        PRESSURE_LOSS_ARRAY = 4601,
        PIPING_LENGTH_ARRAY = 4602,
        ADDITIONAL_LENGTH_LIST = 4603
    }
}
