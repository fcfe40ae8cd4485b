using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Brings the variant order of a database written by an old version (before 2018.10) up to
    /// date: each product's list of variant ids is rewritten in the order of the variants' codes.
    /// </summary>
    public class VariantOrderManager
    {
        /// <summary>
        /// Rewrites the variant list of every product of the program's classes in the database and
        /// then enables the main view again (the caller disables it first).
        /// </summary>
        public void VariantOrderStart(QbaseController qbController, MainVM mainVM)
        {
            try
            {
                foreach (uint classId in MCCommonUtils.DistinctClassList())
                {
                    foreach (Product product in qbController.ReadLightProducts(classId))
                    {
                        OrderVariants(qbController, product);
                    }
                }
            }
            finally
            {
                if (mainVM != null)
                {
                    mainVM.IsDisableMainView = false;
                    if (mainVM.MainV != null)
                    {
                        mainVM.MainV.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the product with its variants and stores its variant ids in the order of the
        /// variants' codes.
        /// </summary>
        private static void OrderVariants(QbaseController qbController, Product product)
        {
            string variantsName = nameof(ProductAttributeId.Variants);
            qbController.ReadProduct(product.ClassID, product.ID, product, false);
            if (product.Variants.Count == 0 || !product.TryGetAttribute(variantsName, out ProductAttribute variantsAttribute))
            {
                return;
            }

            List<string> orderedIds = product.Variants
                .OrderBy(variant => GetCode(variant), StringComparer.OrdinalIgnoreCase)
                .Select(variant => variant.ID)
                .ToList();
            List<string> storedIds = variantsAttribute.GetValue<List<string>>();
            if (storedIds == null || !storedIds.SequenceEqual(orderedIds))
            {
                variantsAttribute.SetValue(orderedIds);
                qbController.SaveAttribute(product, new List<string> { variantsName });
            }
        }

        /// <summary>
        /// The variant's code, or its name when it has none.
        /// </summary>
        private static string GetCode(Variant variant)
        {
            return variant.TryGetAttribute("ProductCodeALL", out ProductAttribute code) && !string.IsNullOrEmpty(code.GetValue<string>())
                ? code.GetValue<string>()
                : variant.Name ?? string.Empty;
        }
    }
}
