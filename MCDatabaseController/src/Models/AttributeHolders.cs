namespace MCDatabaseController.Models
{
    // More attribute-name holders, beside those of AttributeIds.cs and in the same form: a
    // member's name is a name of an attribute and its value is the attribute's id in the
    // database. Most of them give other names to attributes of AttributeIds.cs and carry their
    // ids; BaseElement.TryGetAttribute finds an attribute by any of its names
    // (ProductClasses.AttributeAliases).

    /// <summary>
    /// Attributes of the air-side variants: pressure, sound, Koct and safety-distance data.
    /// </summary>
    public enum CVariant : short
    {
        ADpCurves = (short)QbaseInternalAttributeID.aDpCurves,
        AdLw = (short)QbaseInternalAttributeID.AdLw,
        CoandaFunctionFlag = (short)QbaseInternalAttributeID.Coanda,
        dLw = (short)QbaseInternalAttributeID.dLw,
        DLwList = (short)QbaseInternalAttributeID.McrSoundPointsSupply,
        dptoLwTable = (short)QbaseInternalAttributeID.dptoLwTable,
        KoctSupplyList = (short)QbaseInternalAttributeID.McrKoctSupply,
        McrUseKoct = (short)QbaseInternalAttributeID.McrUseKoct,
        McrUseSupExtrSData = (short)QbaseInternalAttributeID.McrUseSupExtrSData,
        QvDpLwPoints = (short)QbaseInternalAttributeID.QvDpLwPoints,
        QvDpPoints = (short)QbaseInternalAttributeID.QvDpPoints,
        QvDpPoints66 = (short)QbaseInternalAttributeID.QvDpPoints66,
        QvL02PointsExp = (short)QbaseInternalAttributeID.QvL02PointsExp,
        SafetyDistanceRect = (short)QbaseInternalAttributeID.SafetyDistanceRect,
        SafetyDistanceRound = (short)QbaseInternalAttributeID.SafetyDistanceRound,
        TempDiffCoolHot_C = (short)QbaseInternalAttributeID.tempDiff_C
    }

    /// <summary>
    /// Attributes of the air-side variants by their ids, with the flow and pressure range.
    /// </summary>
    public enum CVariantAttrId : short
    {
        DLwList = (short)CVariant.DLwList,
        KoctSupplyList = (short)CVariant.KoctSupplyList,
        McrUseKoct = (short)CVariant.McrUseKoct,
        McrUseSupExtrSData = (short)CVariant.McrUseSupExtrSData,
        QvDpPoints = (short)CVariant.QvDpPoints,
        SafetyDistanceRect = (short)CVariant.SafetyDistanceRect,
        SafetyDistanceRound = (short)CVariant.SafetyDistanceRound,
        Qmin_Qmax_dpmin_dpmax = (short)QbaseInternalAttributeID.AirDeviceDimData
    }

    /// <summary>
    /// Variant attributes shared by the air-side and electrical variants.
    /// </summary>
    public enum VariantAttributeID : short
    {
        ADpCurves = (short)CVariant.ADpCurves,
        AdLw = (short)CVariant.AdLw,
        dLw = (short)CVariant.dLw,
        QvDpLwPoints = (short)CVariant.QvDpLwPoints,
        QvDpPoints66 = (short)CVariant.QvDpPoints66,
        QpdElectConnDimData = (short)QbaseInternalAttributeID.qpdElectConnDimData
    }

    /// <summary>
    /// Attributes that a variant's editor names directly.
    /// </summary>
    public enum AVariant : short
    {
        Name = (short)QbaseInternalAttributeID.ElementName,
        InvCode = (short)QbaseInternalAttributeID.InvCode
    }

    /// <summary>
    /// Attributes of the air-side products.
    /// </summary>
    public enum AProduct : short
    {
        SizingMode = (short)ProductQmodelAttrConstants.QMODEL_SIZING_MODE,
        FncList = (short)QbaseInternalAttributeID.FncList,
        KoctRecommedArry = (short)QbaseInternalAttributeID.KoctRecommedArry
    }

    /// <summary>
    /// The code structure attributes under the names the code structure editor uses.
    /// </summary>
    public enum ProductAttributes : short
    {
        GS_CODESTRUCT = (short)QbaseInternalAttributeID.CodeStruct,
        GS_ALLCODESTRUCT = (short)QbaseInternalAttributeID.CodeStructALL,
        GS_MCRCODESTRUCT = (short)QbaseInternalAttributeID.McrCodeStruct,
        GS_PRODUCTCODE_ALL = (short)QbaseInternalAttributeID.ProductCodeALL
    }

    /// <summary>
    /// Product attributes of the 3D model and its pictures, and the product's variant list.
    /// </summary>
    public enum ProductAttributeId : short
    {
        Dimensions = 7201,
        DirectoryPN = 7202,
        FrontView = 7203,
        IsometricMesh = 7204,

        // The ids of the product's variants, filled by QbaseController when products are read.
        Variants = 7205,

        // The database manufacturer's abbreviation, written to every product by
        // QbaseController.UpdateManufacturerABBR.
        ManufacturerABBR = 7206
    }

    /// <summary>
    /// Product attributes that editors name with nameof (other names of attributes of
    /// AttributeIds.cs).
    /// </summary>
    public enum ProductAttributeName : short
    {
        IsSizingMode2 = (short)ProductQmodelAttrConstants.QMODEL_SIZING_MODE
    }

    /// <summary>
    /// Attributes of the database's product groups.
    /// </summary>
    public enum GroupAttributeID : short
    {
        // The group the group belongs to (0 or none for a top group).
        qpdOwnerGroupID = (short)QpdAttributesNames.qpdOwnerGroupId
    }

    /// <summary>
    /// Attributes that QbaseController keeps on the database's own members: the file header and
    /// the 3D model attachments.
    /// </summary>
    public enum QbaseStoreAttributeID : short
    {
        HeaderManufacturer = 1401,
        HeaderManufacturerABBR = 1402,
        HeaderWeblink = 1403,
        HeaderDatabasePassword = 1404,
        HeaderDatabaseLocation = 1405,
        HeaderLocalDatabase = 1406,
        HeaderVersionID = 1407,
        HeaderProductInfo = 1408,

        // 1 for a project file, 0 for a product database.
        HeaderQpdType = 1409,

        // The model's bytes (the .qmd stream).
        AttachmentData = 1411,

        // The attachment's group: the class it is for, the fan device type and whether the duct
        // angle of the model is 90 degrees.
        AttachmentGroupClass = 1412,
        AttachmentDeviceType = 1413,
        AttachmentAngle90Degrees = 1414
    }

    /// <summary>
    /// Attribute names that editors use as text.
    /// </summary>
    public static class AttributeName
    {
        public const string McrUseKoct = nameof(CVariant.McrUseKoct);
        public const string qpdAirDpExponent = "qpdAirDpExponent";
        public const string RevisionNumber = "RevisionNumber";
        public const string SODimensioning = "SODimensioning";
    }
}
