namespace MCDatabaseController.Models
{
    // The class-id holders. A database class id is three characters read as one number
    // (4277825 is 0x414641, the fans; 4476241 is 0x444D51, "QMD", the 3D models).

    /// <summary>
    /// Class ids of the database's own members and the name of any class.
    /// </summary>
    public static class Ecid
    {
        /// <summary>
        /// The product groups, which reports name by their descriptions.
        /// </summary>
        public const uint ecidLSymbol = 4673584;

        /// <summary>
        /// The 3D models (qmodel attachments) of a database.
        /// </summary>
        public const uint ecid3DModel = 4476241;

        /// <summary>
        /// The model inside a .qmd stream.
        /// </summary>
        public const uint cid3DModel = 0x3030;

        /// <summary>
        /// The attribute that lists a product's variants.
        /// </summary>
        public const ProductAttributeId ecidVariantProductData = ProductAttributeId.Variants;

        /// <summary>
        /// The name of the class with this id.
        /// </summary>
        public static string GetClassName(uint classId)
        {
            return ecid.GetClassName(classId);
        }
    }

    /// <summary>
    /// Classes of the database's own data.
    /// </summary>
    public static class EstabConst
    {
        /// <summary>
        /// The file header.
        /// </summary>
        public const uint HeaderQCls = 3158064;

        /// <summary>
        /// The 3D models.
        /// </summary>
        public const uint QBloc = Ecid.ecid3DModel;
    }

    /// <summary>
    /// Attachment types and class ids that the merge of databases uses.
    /// </summary>
    public static class CONSTANS
    {
        /// <summary>
        /// The kinds of attachment; the kind is the class the attachments are kept in.
        /// </summary>
        public enum PRODUCT_ATTACH_OBJ_TYPE : uint
        {
            QMODEL = Ecid.ecid3DModel
        }

        /// <summary>
        /// Product classes whose 3D models need their group set with care.
        /// </summary>
        public enum PROD_CLASS_IDS : uint
        {
            FAN = 4277825,

            // Silencers, whose models may have 90-degree duct angles.
            EIE = 5462081
        }
    }

    /// <summary>
    /// Product class codes. The codes of classes this program edits are their class ids; the
    /// others belong to product lines that it doesn't show.
    /// </summary>
    public enum eProductClassCode : uint
    {
        FanProduct = 4277825,
        GeneralVentilationProduct = 4342595,
        ManifoldProduct = 4607304,
        FanSimpleProduct = 0x534641,
        GeneralVentilationSimpleProduct = 0x535641,
        ElectricalPanelProduct = 0x504C45,
        ElectricalPanelSimpleProduct = 0x534C45,
        RevitElectricalPanelProduct = 0x524C45,
        ElectricalBoxProduct = 0x424C45,
        ElectricFanHeaterProduct = 0x484645,
        RevitFanProduct = 0x524641,
        MplusProduct = 0x50504D,
        MplusExhProduct = 0x45504D,
        MplusModularProduct = 0x4D504D,
        MalliProduct = 0x4C414D,
        EmsProduct = 0x534D45,
        RGEProduct = 0x454752,
        RGFanProduct = 0x464752,
        VPBoxProduct = 0x425056,
        PFProduct = 0x534650,
        CProduct = 0x524F43,
        APPAProduct = 0x415041,
        APPKProduct = 0x4B5041,
        VavTerminalProduct = 0x545641
    }

    /// <summary>
    /// Class ids of hydronic classes that copies between classes treat specially.
    /// </summary>
    public static class CDataInfo
    {
        /// <summary>
        /// Filters.
        /// </summary>
        public static class Filter
        {
            public const uint ClassID = 0x494648;
        }

        /// <summary>
        /// Balancing valves.
        /// </summary>
        public static class BalancingValve
        {
            public const uint ClassID = 5920328;
        }

        /// <summary>
        /// Pumps and pressurization units.
        /// </summary>
        public static class PressurizationUnits
        {
            public const uint ClassID = 5591112;
        }
    }
}
