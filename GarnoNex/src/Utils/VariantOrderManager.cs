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
    /// date: each product's variants are put in the order of their codes.
    /// </summary>
    public class VariantOrderManager
    {
        /// <summary>
        /// Puts the variants of every product of the program's classes in the database in the order
        /// of their codes and then enables the main view again (the caller disables it first).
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
        /// Reads the product with its variants and, when they are not in the order of their codes,
        /// stores them again in that order: the database lists a product's variants in the order
        /// they were stored.
        /// </summary>
        private static void OrderVariants(QbaseController qbController, Product product)
        {
            qbController.ReadProduct(product.ClassID, product.ID, product, false);
            List<Variant> orderedVariants = product.Variants
                .OrderBy(variant => GetCode(variant), StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (orderedVariants.SequenceEqual(product.Variants))
            {
                return;
            }

            foreach (Variant variant in orderedVariants)
            {
                qbController.RemoveProduct(variant);
                qbController.SaveVariant(variant, false);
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
