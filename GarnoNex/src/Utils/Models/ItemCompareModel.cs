/*
 * Wraps one product, variant, group or 3D model from a database comparison and gives it a display
 * name and a variant-count suffix. The caller fills AttributeCompareModels with value differences
 * and VariantCompareModels with nested per-variant comparisons. CompareModel then walks both to
 * build its report.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNex.Utils.Models
{
    /// <summary>
    /// Model to show products compare model on GUI as columns
    /// </summary>
    public class ItemCompareModel
    {
        /// <summary>
        /// Read for the selected description language when naming group items, so it must not be
        /// null for those.
        /// </summary>
        private MainVM mainVM;

        public ItemCompareModel(BaseElement productOrVariant, MainVM mainVm)
        {
            ProductOrVariant = productOrVariant;
            mainVM = mainVm;
        }

        public string Name 
        { 
            get 
            {
                // Groups are named by their description in the language selected in MainVM. If
                // that description is missing or empty, "?" is shown instead.
                if (ProductOrVariant.ClassID == Ecid.ecidLSymbol)
                {
                    string grpName = ProductOrVariant.LocalizedDescriptions.FirstOrDefault(d => d.Language.Equals(mainVM.SelectedDescriptionLanguage))?.Description;
                    if (grpName is null || grpName.Equals(string.Empty))
                    {
                        grpName = "?";
                    }
                    return grpName;
                }
                else if (ProductOrVariant.ClassID == Ecid.ecid3DModel || ProductOrVariant.ClassID == Ecid.cid3DModel)
                {
                    // 3D models are shown by their ID, under either of the two class ids checked
                    // here.
                    return ProductOrVariant.ID;
                }
                else
                {
                    return ProductOrVariant.Name;
                }
            } 
        }

        public string VariantCount
        {
            get
            {
                string variantCount = string.Empty;
                // 3D models and header classes carry no variant count. Every other class reads the
                // variant product data attribute as a list of strings.
                if (ProductOrVariant.ClassID != Ecid.ecid3DModel && ProductOrVariant.ClassID != EstabConst.HeaderQCls && ProductOrVariant.ClassID != EstabConst.HeaderQCls)
                {
                    if (ProductOrVariant.TryGetAttribute(MCCommonUtils.GetName(Ecid.ecidVariantProductData), out ProductAttribute variantsAttr))
                    {
                        List<string> variants = variantsAttr.GetValue<List<string>>();
                        if (variants != null && variants.Count > 0)
                        {
                            // Example: a list of 3 entries gives " (3 variants)" when the
                            // localized word is "variants". The leading space lets the caller
                            // append this text directly to Name.
                            variantCount = " (" + variants.Count + " " + App.LocalStr("CompareDatabases_variants") + ")";
                        }
                    }

                }
                return variantCount;
            }
        }

        public string ValueDifferencesTxt => App.LocalStr("CompareDatabases_ValueDifferences");

        public BaseElement ProductOrVariant { get; set; }

        public List<AttributeCompareModel> AttributeCompareModels { get; set; }

        public List<ClassCompareModel> VariantCompareModels { get; set; }

        /// <summary>
        /// A null list counts as empty, so unset lists leave HasCompareModels false.
        /// </summary>
        public bool HasVariantCompareModels => VariantCompareModels != null && VariantCompareModels.Count > 0;

        public bool HasAttributeCompareModels => AttributeCompareModels != null && AttributeCompareModels.Count > 0;        
        
        public bool HasCompareModels => HasVariantCompareModels || HasAttributeCompareModels;
    }
}
