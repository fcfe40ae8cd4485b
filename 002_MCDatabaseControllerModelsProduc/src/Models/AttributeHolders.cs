namespace MCDatabaseController.Models
{
    // More attribute-name holders, beside those of AttributeIds.cs and in the same form: a
    // member's value is the attribute's id in the database. Some holders name attributes that
    // AttributeIds.cs already has (AProduct.SizingMode, ProductAttributes.GS_*, AVariant.Name);
    // they carry the same ids, and CommonUtils.GetName(new { Holder.NAME }) gives the name that
    // goes with the id (see eaid.GetMCName). Members named in several variant holders have one id.

    /// <summary>
    /// Attributes of the air-side variants: pressure, sound, Koct and safety-distance data.
    /// </summary>
    public enum CVariant : short
    {
        ADpCurves = 7001,
        AdLw = 7002,
        CoandaFunctionFlag = 7003,
        dLw = 7004,
        DLwList = 7005,
        dptoLwTable = 7006,
        KoctSupplyList = 7007,
        McrUseKoct = 7008,
        McrUseSupExtrSData = 7009,
        QvDpLwPoints = 7010,
        QvDpPoints = 7011,
        QvDpPoints66 = 7012,
        QvL02PointsExp = 7013,
        SafetyDistanceRect = 7014,
        SafetyDistanceRound = 7015,
        TempDiffCoolHot_C = 7016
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
        Qmin_Qmax_dpmin_dpmax = 7017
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
        QpdElectConnDimData = 7018
    }

    /// <summary>
    /// Attributes that a variant's editor names directly.
    /// </summary>
    public enum AVariant : short
    {
        Name = (short)QbaseInternalAttributeID.ElementName,
        InvCode = 7019
    }

    /// <summary>
    /// Attributes of the air-side products.
    /// </summary>
    public enum AProduct : short
    {
        SizingMode = (short)ProductQmodelAttrConstants.QMODEL_SIZING_MODE,
        FncList = 7101,
        KoctRecommedArry = 7102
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
    /// Product attributes that editors name with nameof.
    /// </summary>
    public enum ProductAttributeName : short
    {
        IsSizingMode2 = 7301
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
