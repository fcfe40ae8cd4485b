namespace MCDatabaseController.Models
{
    // The attribute-name holders. Each member's name is an attribute's key in
    // BaseElement.Attributes (CommonUtils.GetName(new { Holder.NAME }) gives "NAME") and its value
    // is the attribute's id in the database. The attribute sets of the product classes are in
    // QbaseHandlers.ProductClasses; other names the program uses for the same attributes are in
    // ProductClasses.AttributeAliases.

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

        // The second product code of chilled beams (Constants.C_Q_PRODUCT_CODE_HC), which the
        // program keeps across the update it makes before drawing their diagrams.
        ProductCodeHC = 1015,
        VersionID = 1504,

        // The market areas the element is sold in, their codes joined by commas.
        MarketArea = 1102,

        // The material colours of the element's qmodel and the element's weight (kg).
        qmdMaterialProperties = 1103,
        Weight = 1104,

        // Shape codes of a product (first entry: the device's shape), the mapping of the
        // product's sizes to qmodel parameters, the device type and the installation directions.
        Shape = 1110,
        McrQMDParamsMapping = 1111,
        deviceType = 1112,
        InstallationDef = 1113,

        ElectricalLampsockeltype = 3101,
        ElectricalProductEOT_ELTypeCode = 3102,
        IPClass = 3103,
        RevitCategoryType = 3104,

        CodeStruct = 3201,
        CodeStructALL = 3202,
        McrShapes = 3203,
        McrDistinctShapes = 3204,
        RectangleRange = 3205,

        // Fittings: sub type, connection types per connection and the angle set.
        qpdSubTypeCode = 1303,
        connectionTypeId = 1304,
        angleSet = 1305,
        GuidedVanes = 1306,
        Rin = 1307,
        RperD = 1308,
        FlexibleDuctP = 1309,
        ThermalConductivity = 1310,
        kHazenWilliams = 1311,
        kRoughness = 1312,
        materialCode = 1313,
        TubeSerieSize = 1314,
        FlexiblePipe = 1315,
        EquivalentLength = 1316,
        Zeta_Value = 1317,
        FittingParameters = 1318,

        // Air devices.
        SafetyDistanceRect = 1302,
        SafetyDistanceRound = 1365,
        CnDeviceDimData = 1648,
        HnDeviceDimData = 1649,
        AirDeviceDimData = 1650,
        QvDpPoints = 1651,
        aDpCurves = 1652,
        QvDpPoints66 = 1653,
        dLw = 1654,
        AdLw = 1655,
        DpCurve = 1656,
        QvDpLwPoints = 1657,
        QvDpCurveAX = 1658,
        QvL02Points = 1659,
        kQvL02Points = 1660,
        L02Limits = 1661,
        Coanda = 1662,
        tempDiff_C = 1663,
        kLwcorr = 1664,
        qpdAirDpExponent = 1665,
        dptoLwTable = 1666,
        QvL02PointsExp = 1667,
        qpdHnDpExponent = 1668,
        qpdCnDpExponent = 1669,
        qpdL02Exponent = 1681,
        ConnectionPortSizes = 1670,
        SystemVolume = 1671,
        IsAdjustable = 1672,
        IsUsingFlow = 1673,
        IsConstantQvDamper = 1674,
        IsTotalPressureDrop = 1675,
        HnDpCurve = 1679,
        CnDpCurve = 1680,
        FncList = 1676,
        KoctRecommedArry = 1677,
        InvCode = 1678,
        CoolingDependentData = 1632,
        qpdElectConnDimData = 1694,
        ElectricalPhase = 1695,

        // Fans: sound and Koct data per air stream, and the supply/extract sound data flag.
        McrUseKoct = 6600,
        McrUseSupExtrSData = 6601,
        McrKoctSupply = 6602,
        McrKoctExtract = 6603,
        McrKoctExhaust = 6604,
        McrKoctOutdoor = 6605,
        McrSoundPointsSupply = 6606,
        QvDpLwPointsSupply = 6607,
        QvDpLwPointsExtract = 6608,
        QvDpLwPointsExhaust = 6609,
        QvDpLwPointsOutdoor = 6610,
        QvDpPointsSupply = 6611,
        QvDpPointsExtract = 6612,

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

        // Hydronic devices.
        qpdVendorParams = 4701,
        QvDpLimits = 4702,
        PressureRange = 4703,
        ConstPressureValve = 4704,
        QvDpPointsPump = 4705,
        HnDevicePush = 4706,
        InterpolationAllowed = 4708,
        IntegratedValve = 4709,
        qpdPipeConnectionInfo = 4710,
        WnDpCurve = 4711,
        WnDeviceDimData = 4712,
        AutomaticFilterBasket = 4713,
        SelectedFilterBasket = 4714,
        DistanceToOutlet_mm = 4715,
        deviceFlow = 4716,
        NomReleaseTemperature = 4717,
        ResponseClass = 4718,

        // Radiators.
        Params = 4801,
        volumeParams = 4802,
        EffectiveArea = 4803,
        McrWaterVolumes = 4804,
        McrThermalOutputs = 4805,
        ThermalOutputEN422 = 4806,
        VolumeForSeparateHeights = 4807,
        VolumeForSeparateSizes = 4808,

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
    /// Attributes that tie products to the database's groups and to their 3D models:
    /// fanQmodelAttrId is the product's qmodel (QMODEL_RENDER_ID), fanBackDraftQmodelId the
    /// qmodel of a fan's back-draft damper.
    /// </summary>
    public enum QpdAttributesNames : short
    {
        qpdOwnerGroupId = 1301,
        fanQmodelAttrId = (short)HVAC_PARAMETER.QMODEL_RENDER_ID,
        fanBackDraftQmodelId = 4006
    }

    /// <summary>
    /// Attributes of the product data exchange; QPD_SUBTYPE_CODE is the attribute qpdSubTypeCode.
    /// </summary>
    public enum QpdAttrConstants : short
    {
        QPD_SUBTYPE_CODE = 1303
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

    /// <summary>
    /// Attributes of external wells: SelectProduct is the well's sizing mode (0 one size, 2 a
    /// variant per size).
    /// </summary>
    public enum ExternalWellAttributes : short
    {
        SelectProduct = 1201
    }

    /// <summary>
    /// Attributes of other pipe components: ScopeShape holds the shape code of a third-party
    /// component.
    /// </summary>
    public enum OtherPipeCompponetVariantVMAttributes : short
    {
        ScopeShape = 5702
    }
}
