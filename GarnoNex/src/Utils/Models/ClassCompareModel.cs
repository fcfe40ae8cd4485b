/*
 * Holds one class's comparison result between the current and an external database. This covers
 * the class id and its resolved name, an optional product, and lists of items found in only one of
 * the two databases. The Is* flags sort the class into group, 3D model or product. The Has* flags
 * let the GUI and the clipboard report skip empty sections.
 */
using MCDatabaseController.Models;
using System.Collections.Generic;

namespace GarnoNex.Utils.Models
{
    /// <summary>
    /// Model to show databases on GUI as rows
    /// By databases compare we mean three objects type group, 3d model or product
    /// </summary>
    public class ClassCompareModel
    {
        /// <summary>
        /// Only the class id is required. QbaseClassName is resolved once here, and
        /// ItemCompareModels is left null for the caller to fill.
        /// </summary>
        public ClassCompareModel(uint qbaseClass, BaseElement product = null, List<ItemCompareModel> itemsOnlyInCurrentDatabase = null, List<ItemCompareModel> itemsOnlyInExternalDatabase = null)
        {
            QbaseClass = qbaseClass;
            QbaseClassName = MCCommonUtils.GetQbaseClassName(qbaseClass);
            Product = product;
            ItemsOnlyInCurrentDatabase = itemsOnlyInCurrentDatabase;
            ItemsOnlyInExternalDatabase = itemsOnlyInExternalDatabase;
        }

        /// <summary>
        /// Each label is looked up again on every read, so it follows the current localization.
        /// </summary>
        public string ProductsOnlyInDatabase1Txt => App.LocalStr("CompareDatabases_ProductsOnlyInDatabase1");

        public string ProductsOnlyInDatabase2Txt => App.LocalStr("CompareDatabases_ProductsOnlyInDatabase2");

        public string GroupsOnlyInDatabase1Txt => App.LocalStr("CompareDatabases_GroupsOnlyInDatabase1");

        public string GroupsOnlyInDatabase2Txt => App.LocalStr("CompareDatabases_GroupsOnlyInDatabase2");

        public string GeometryOnlyInDatabase1Txt => App.LocalStr("CompareDatabases_3DGeometryOnlyInDatabase1");

        public string GeometryOnlyInDatabase2Txt => App.LocalStr("CompareDatabases_3DGeometryOnlyInDatabase2");

        public string VariantsOnlyInDatabase1Txt => App.LocalStr("CompareDatabases_VariantsOnlyInDatabase1");

        public string VariantsOnlyInDatabase2Txt => App.LocalStr("CompareDatabases_VariantsOnlyInDatabase2");

        public string ValueDifferencesTxt => App.LocalStr("CompareDatabases_ValueDifferences");

        public uint QbaseClass { get; set; }

        public string QbaseClassName { get; set; }

        public BaseElement Product { get; set; }

        public List<ItemCompareModel> ItemsOnlyInCurrentDatabase { get; set; }

        public List<ItemCompareModel> ItemsOnlyInExternalDatabase { get; set; }

        public List<ItemCompareModel> ItemCompareModels { get; set; }

        /// <summary>
        /// These three flags split every class id so that exactly one of them is true. Any id that
        /// is neither the group symbol nor the 3D model counts as a product class.
        /// </summary>
        public bool IsGroupClass => QbaseClass == Ecid.ecidLSymbol;

        public bool Is3DModelClass => QbaseClass == Ecid.ecid3DModel;

        public bool IsProductClass => (QbaseClass != Ecid.ecidLSymbol && QbaseClass != Ecid.ecid3DModel);

        /// <summary>
        /// A null list counts the same as an empty one, so a list that was never set never shows up
        /// as a difference.
        /// </summary>
        public bool HasItemsOnlyInCurrentDatabase => ItemsOnlyInCurrentDatabase != null && ItemsOnlyInCurrentDatabase.Count > 0;

        public bool HasItemsOnlyInExternalDatabase => ItemsOnlyInExternalDatabase != null && ItemsOnlyInExternalDatabase.Count > 0;

        public bool HasItemCompareModels => ItemCompareModels != null && ItemCompareModels.Count > 0;

        public bool HasDifferences => HasItemsOnlyInCurrentDatabase || HasItemsOnlyInExternalDatabase || HasItemCompareModels;   
    }
}
