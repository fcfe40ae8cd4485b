/*
 * Builds the rows of two import reports from parsed product changes: a validation report listing
 * each attribute's error messages, and a change report comparing imported values with those stored
 * in the database. Both public methods add a product or group row first and then its variant rows,
 * so the caller can render parent and children in list order. The change report reads the stored
 * element through QbaseController.Current. It then routes each changed attribute key, by substring
 * match, to a helper that appends either old and new values or a single localized changed marker.
 * GetAttributeDescription turns attribute keys into display labels for both reports.
 */
using MCDatabaseController.Models;
using Mct = MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using MCDatabaseExcelTransferManager.TransferModels;
using MCDatabaseValidator.Models;
using GarnoNex.Utils.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GarnoNex.Utils
{
    public static class ReportManager
    {
        /// <summary>
        /// Maps an attribute's runtime Type to a converter that reads its value for display. The
        /// getter builds a new dictionary on every access. List values are concatenated with no
        /// separator, so a List&lt;short&gt; of 1 and 23 reads as "123". Numbers use ToString with
        /// the current culture. The object and object[] entries return the raw value unchanged. A
        /// Type missing from this table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<Type, Func<ProductAttribute, object>> BaseElementReadDictionary
        {
            get
            {
                return new Dictionary<Type, Func<ProductAttribute, object>>()
                {
                    { typeof(string[]), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();
                            // Null elements are skipped; the rest are appended back to back.
                            attribute.GetValue<string[]>().ToList().ForEach(x => { if (x != null) sb.Append(x); } );
                            return sb.ToString();
                        }
                    },
                    { typeof(List<string>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            // StringBuilder.Append ignores a null string, so null entries add
                            // nothing here either.
                            attribute.GetValue<List<string>>().ForEach(x => sb.Append(x));
                            return sb.ToString();
                        }
                    },
                    { typeof(string), attribute => attribute.GetValue<string>() },
                    { typeof(byte), attribute =>  attribute.GetValue<byte>().ToString() },
                    { typeof(List<byte>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            attribute.GetValue<List<byte>>().ForEach(x => sb.Append(x.ToString()));
                            return sb.ToString();
                        }
                    },
                    { typeof(short), attribute =>  attribute.GetValue<short>().ToString() },
                    { typeof(List<short>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            attribute.GetValue<List<short>>().ForEach(x => sb.Append(x.ToString()));
                            return sb.ToString();
                        }
                    },
                    { typeof(long), attribute =>  attribute.GetValue<long>().ToString() },
                    { typeof(List<long>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            attribute.GetValue<List<long>>().ForEach(x => sb.Append(x.ToString()));
                            return sb.ToString();
                        }
                    },
                    { typeof(List<float>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            attribute.GetValue<List<float>>().ForEach(x => sb.Append(x.ToString()));
                            return sb.ToString();
                        }
                    },
                    { typeof(float), attribute =>  attribute.GetValue<float>().ToString() },
                    { typeof(List<double>), attribute =>
                        {
                            StringBuilder sb = new StringBuilder();                           
                            attribute.GetValue<List<double>>().ForEach(x => sb.Append(x.ToString()));
                            return sb.ToString();
                        }
                    },
                    { typeof(double), attribute =>  attribute.GetValue<double>().ToString() },
                    { typeof(object), attribute =>  attribute.GetValue<object>() },
                    { typeof(object[]), attribute =>  attribute.GetValue<object[]>() },
                };
            }
        }

        /// <summary>
        /// Builds the validation report. For each product, attribute keys with at least one
        /// non-empty error message become ValidationData rows. Variants are handled the same way,
        /// but only items with HasErrors count and repeated messages are dropped. A product appears
        /// only if it or at least one of its variants has errors. It is then followed directly by
        /// those variants, so input with no errors gives an empty list.
        /// </summary>
        public static List<ProductReportItem> GetProductValidationReport(List<ProductChangesModel> importedProducts)
        {
            // Maps class names to display names; used below to set the product's ClassName before
            // its row is built.
            Dictionary<string, string> classNamesDictionary = MCCommonUtils.ClassTypeDictionary();
            var reportItemsList = new List<ProductReportItem>();

            foreach (ProductChangesModel product in importedProducts)
            {
                var variantReportItems = new List<ProductReportItem>();
                var productAttributesList = new List<AttributeReportItem>();
                
                // A null or empty dictionary means no product-level errors, but the variants are
                // still checked.
                if (product.AttributeValidationDictionary != null && product.AttributeValidationDictionary.Count > 0)
                {
                    foreach (KeyValuePair<short, List<ValidationItem>> attributeValidationItem in product.AttributeValidationDictionary)
                    {
                        List<string> errorMessages = new List<string>();
                        // Every item is passed to GetValidationError regardless of HasErrors. Only
                        // a non-empty result is kept, and equal messages are kept as often as they
                        // occur.
                        foreach (ValidationItem validationItem in attributeValidationItem.Value)
                        {
                            string errorMessage = ValidationUtils.GetValidationError(validationItem);
                            if (!string.IsNullOrEmpty(errorMessage))
                                errorMessages.Add(errorMessage);
                        }

                        if (errorMessages.Count > 0)
                        {
                            // The short key goes through eaid.GetMCName and then
                            // GetAttributeDescription to form the row label; the row carries all
                            // messages for that attribute.
                            AttributeReportItem productValidationReportItem = new AttributeReportItem(GetAttributeDescription(eaid.GetMCName(attributeValidationItem.Key)),
                                errorMessages, AttributeReportItem.AttributeReportItemType.ValidationData);
                            productAttributesList.Add(productValidationReportItem);
                        }
                    }
                }

                foreach (BaseElementChangesModel variant in product.VariantChangesModels)
                {
                    var variantAttributesList = new List<AttributeReportItem>();

                    if (variant.AttributeValidationDictionary != null && variant.AttributeValidationDictionary.Count > 0)
                    {
                        foreach (KeyValuePair<short, List<ValidationItem>> attributeValidationItem in variant.AttributeValidationDictionary)
                        {
                            List<string> errorMessages = new List<string>();
                            foreach (ValidationItem validationItem in attributeValidationItem.Value)
                            {
                                if (validationItem.HasErrors)
                                {
                                    string errorMessage = ValidationUtils.GetValidationError(validationItem);

                                    // New Dictionary attributeValidationItem.Value has some duplicated items, so only appendnew items to error message
                                    if (!string.IsNullOrEmpty(errorMessage) && !errorMessages.Contains(errorMessage))
                                        errorMessages.Add(errorMessage);
                                }
                            }
                            
                            if (errorMessages.Count > 0)
                            {
                                AttributeReportItem variantValidationReportItem = new AttributeReportItem(GetAttributeDescription(eaid.GetMCName(attributeValidationItem.Key)),
                                    errorMessages, AttributeReportItem.AttributeReportItemType.ValidationData);
                                variantAttributesList.Add(variantValidationReportItem);
                            }
                        }
                    }
                    // A variant row is kept only when at least one of its attributes has errors.
                    if (variantAttributesList.Count > 0)
                    {
                        variantReportItems.Add(new ProductReportItem(variant.BaseElement, variantAttributesList, false, variant.BaseElementExcelRow));
                    }
                }
                // Products with no errors of their own and no failing variants are left out
                // entirely.
                if (productAttributesList.Count > 0 || variantReportItems.Count > 0)
                {
                    // Writes the display class name onto the caller's BaseElement. The key must
                    // exist in the dictionary, or the indexer throws.
                    product.BaseElement.ClassName = classNamesDictionary[ecid.GetClassName(product.BaseElement.ClassID)];
                    // The third argument flags that variant rows follow this product row.
                    var productReportItem = new ProductReportItem(product.BaseElement, productAttributesList, variantReportItems.Count > 0, product.BaseElementExcelRow);
                    reportItemsList.Add(productReportItem);
                    // Variant rows go right after their product row, keeping the
                    // parent-then-children order.
                    variantReportItems.ForEach(vri => reportItemsList.Add(vri));
                }
            }
            return reportItemsList;
        }

        /// <summary>
        /// Builds the change report. For each imported product or group, the stored version is read
        /// into a fresh template with the same ClassID. Each changed attribute key is turned into a
        /// row by one of the Add helpers. The element's row is added, followed by one row per
        /// changed variant. Elements with no detectable change still get a row, holding a single
        /// no-changes entry.
        /// </summary>
        public static List<ProductReportItem> GetProductChangeReport(List<BaseElementChangesModel> importedBaseElements)
        {
            var reportItemsList = new List<ProductReportItem>();
            foreach (BaseElementChangesModel importedBaseElement in importedBaseElements)
            {
                BaseElement baseElement = importedBaseElement.BaseElement;
                Product baseProduct = importedBaseElement.BaseElement as Product;
                List<AttributeReportItem> productAttributesList = new List<AttributeReportItem>();

                // Both a product and a group template are prepared; only the one matching the
                // imported element's runtime type is filled by the read below.
                Product storedProduct = new Product();
                GroupFactory groupFactory = new GroupFactory();
                Group storedGroup = groupFactory.GetGroupTemplate();

                storedProduct.ClassID = baseElement.ClassID;
                storedGroup.ClassID = baseElement.ClassID;

                // currentBaseElement is the stored counterpart handed to every helper; any element
                // that is not a Product is compared against the group template.
                BaseElement currentBaseElement = (baseProduct != null) ? (BaseElement)storedProduct : storedGroup;
                // Pattern match on the runtime type; an element that is neither Product nor Group
                // is not read, so the helpers see a template that was not loaded from the
                // database.
                switch (importedBaseElement.BaseElement)
                {
                    case Product currentProduct:
                        // The later variant lookup by index reads these stored variants.
                        QbaseController.Current.ReadProduct(baseElement.ClassID, baseElement.ID, storedProduct, false);
                        break;
                    case Group currentGroup:                
                        QbaseController.Current.ReadGroup(baseElement.ClassID, baseElement.ID, storedGroup);
                        break;
                }

                // Handle report item properties
                foreach (KeyValuePair<string, int> changedAttribute in importedBaseElement.ChangedAttributes)
                {
                    // The checks run in this order with substring tests, and the first match wins;
                    // a key containing both MarketArea and Description is treated as a market-area
                    // change.
                    if (changedAttribute.Key.Contains("MarketArea"))
                    {
                        // Market areas are compared as a whole list, so the key text itself is not
                        // passed on.
                        AddMarketAreaReportItem(baseElement, productAttributesList, currentBaseElement);
                        continue;
                    }
                    if (changedAttribute.Key.Contains("Description"))
                    {
                        AddDescriptionReportItem(baseElement, productAttributesList, currentBaseElement, changedAttribute);
                        continue;
                    }
                    // Per-market keys such as qpdWeblinkDE go to the web-link helper. The bare
                    // qpdWeblink key falls through to AddCommonReportItem, which treats it as a
                    // value-compared key.
                    if (changedAttribute.Key.Contains("qpdWeblink") && !changedAttribute.Key.Equals("qpdWeblink"))
                    {
                        AddWebLinkReportItem(baseElement, productAttributesList, currentBaseElement, changedAttribute);
                        continue;
                    }
                    // ProductCodeALL is excluded here and handled as a common attribute; other
                    // ProductCode keys carry a market suffix.
                    if (changedAttribute.Key.Contains("ProductCode") && !changedAttribute.Key.Equals("ProductCodeALL"))
                    {
                        AddLocalProductCodeReportItem(baseElement, productAttributesList, currentBaseElement, changedAttribute);
                        continue;
                    }
                    AddCommonReportItem(baseElement, baseProduct, productAttributesList, currentBaseElement, changedAttribute);
                }
                // A row is always emitted for the element. When no entry was produced, for example
                // a market-area key whose sorted lists match, a single Report_NoChanges entry is
                // added.
                if (productAttributesList.Count == 0)
                {
                    AttributeReportItem productReportItem = new AttributeReportItem(string.Empty, new List<string> { App.LocalStr("Report_NoChanges") }, AttributeReportItem.AttributeReportItemType.TechnicalData);
                    productAttributesList.Add(productReportItem);
                }

                bool hasVariantsWithChangedAttributes = false;
                List<BaseElementChangesModel> variantChangesModelsList = new List<BaseElementChangesModel>();                
                // Only ProductChangesModel carries variants; for other models the list stays empty
                // and the flag stays false.
                if (importedBaseElement is ProductChangesModel importedProductChanges)
                {
                    variantChangesModelsList = importedProductChanges.VariantChangesModels;
                    if (variantChangesModelsList.Count > 0)
                        hasVariantsWithChangedAttributes = true;
                }
                reportItemsList.Add(new ProductReportItem(baseElement, productAttributesList, hasVariantsWithChangedAttributes, importedBaseElement.BaseElementExcelRow));

                // Position counter that pairs each imported variant with the stored variant at the
                // same index.
                int variantItemNumber = 0;

                // Handle variant items
                foreach (BaseElementChangesModel importedVariant in variantChangesModelsList)
                {
                    BaseElement variantBaseElement = importedVariant.BaseElement;
                    List<AttributeReportItem> variantAttributesList = new List<AttributeReportItem>();

                    foreach (KeyValuePair<string, int> changedAttribute in importedVariant.ChangedAttributes)
                    {
                        // Handle dp curves
                        string changedAttributeDescription = GetAttributeDescription(changedAttribute.Key);
                        // For balancing valves whose HnDeviceDimData has Func equal to 40, the
                        // label comes from the aDpCurves_ABV description key instead. Null dim
                        // data keeps the normal label.
                        if (changedAttribute.Key == "aDpCurves")
                        {
                            if (importedVariant.BaseElement.ClassID == CDataInfo.BalancingValve.ClassID)
                            {
                                var deviceDimData = importedVariant.BaseElement.Attributes["HnDeviceDimData"].GetValue<Mct.HnDeviceDimData>();
                                if (deviceDimData?.Func == 40)
                                {
                                    changedAttributeDescription = GetAttributeDescription("aDpCurves_ABV");
                                }
                            }
                        }

                        Variant currentBaseVariant = null;
                        // When the stored product has no variant at this index, currentBaseVariant
                        // stays null.
                        if (storedProduct.Variants.Count > variantItemNumber)
                        {
                            currentBaseVariant = storedProduct.Variants[variantItemNumber];
                        }

                        // Description changes are compared only when a stored variant exists at
                        // this position. Otherwise, and for every other key, the row shows just
                        // the localized Report_Changed marker.
                        if (changedAttribute.Key.Contains("Description") && currentBaseVariant != null)
                        {
                            AddDescriptionReportItem(importedVariant.BaseElement, variantAttributesList, currentBaseVariant, changedAttribute);
                        }
                        else
                        {
                            AttributeReportItem productReportItem = new AttributeReportItem(changedAttributeDescription, new List<string> { App.LocalStr("Report_Changed") }, AttributeReportItem.AttributeReportItemType.TechnicalData);
                            variantAttributesList.Add(productReportItem);
                        }
                    }
                    // A variant row is added even if its changed attributes produced no entries,
                    // and it never flags children.
                    reportItemsList.Add(new ProductReportItem(importedVariant.BaseElement, variantAttributesList, false, importedVariant.BaseElementExcelRow));
                    variantItemNumber++;
                }
            }
            return reportItemsList;
        }

        /// <summary>
        /// Appends one row for a changed attribute. The attribute is looked up on the stored
        /// element first and, if missing there, on the first variant of both the stored and
        /// imported products. Old and new values appear, as FamilyData, only when both attributes
        /// were found and the key is a basic or forced attribute of the stored element, or is
        /// qpdWeblink. Otherwise the row holds only the localized Report_Changed text, as
        /// TechnicalData.
        /// </summary>
        private static void AddCommonReportItem(BaseElement importedBaseElement, Product importedProduct, List<AttributeReportItem> attributeReportItems, BaseElement existingBaseElement, KeyValuePair<string, int> changedAttribute)
        {
            ProductAttribute existingAttribute = null;
            ProductAttribute importedAttribute = null;

            var productVariant = existingBaseElement as Product;

            if (existingBaseElement.Attributes.ContainsKey(changedAttribute.Key))
            {
                existingAttribute = existingBaseElement.Attributes[changedAttribute.Key];
                // The imported element must also contain this key, since the indexer throws
                // otherwise.
                importedAttribute = importedBaseElement.Attributes[changedAttribute.Key];
            }
            else if (productVariant != null && productVariant.Variants.Count > 0 && productVariant.Variants[0].Attributes.ContainsKey(changedAttribute.Key) &&
                     importedProduct != null && importedProduct.Variants.Count > 0 && importedProduct.Variants[0].Attributes.ContainsKey(changedAttribute.Key))
            {
                existingAttribute = productVariant.Variants[0].Attributes[changedAttribute.Key];
                importedAttribute = importedProduct.Variants[0].Attributes[changedAttribute.Key];
            }

            List<string> attributes = new List<string>();
            AttributeReportItem.AttributeReportItemType itemType;

            if (existingAttribute != null && importedAttribute != null && (existingBaseElement.BasicAttributes.Contains(changedAttribute.Key) ||
                existingBaseElement.ForcedAttributes.Contains(changedAttribute.Key) || changedAttribute.Key == "qpdWeblink"))
            {
                // Each side is converted by its own Type, so both types must appear in
                // BaseElementReadDictionary. The list holds the stored value first and the
                // imported value second.
                object existingValue = BaseElementReadDictionary[existingAttribute.Type].Invoke(existingAttribute);
                object importedValue = BaseElementReadDictionary[importedAttribute.Type].Invoke(importedAttribute);

                // A null value becomes a null entry rather than text.
                attributes.Add(existingValue?.ToString());
                attributes.Add(importedValue?.ToString());
                itemType = AttributeReportItem.AttributeReportItemType.FamilyData;
            }
            else
            {
                attributes.Add(App.LocalStr("Report_Changed"));
                itemType = AttributeReportItem.AttributeReportItemType.TechnicalData;
            }

            AttributeReportItem attributeReportItem = new AttributeReportItem(GetAttributeDescription(changedAttribute.Key), attributes, itemType );
            attributeReportItems.Add(attributeReportItem);
        }

        /// <summary>
        /// Compares the set of market areas rather than the attribute text. The new value joins,
        /// with commas, the Country of every imported link with MarketAreaInUse. In the stored
        /// value, each code is replaced by its country using the stored links. Both sides are
        /// split, empty entries dropped, sorted and rejoined, so order does not count. Example:
        /// stored "B,A" with links A→Aland and B→Bland becomes "Aland,Bland". Imported in-use Bland
        /// then Aland sorts to the same text, so no row is added.
        /// </summary>
        private static void AddMarketAreaReportItem(BaseElement importedBaseElement, List<AttributeReportItem> attributeReportItems, BaseElement existingBaseElement)
        {
            // The stored MarketArea attribute must exist and hold the comma-separated code string.
            string currentMarketAreaValue = existingBaseElement.Attributes["MarketArea"].GetValue<string>();
            
            MarketAreaWebLink lastItem  = null;
            // lastItem marks the final in-use link so no trailing comma is written. It stays null
            // when none is in use, which gives an empty new value.
            if (importedBaseElement.MarketAreaWebLinks.Any(x => x.MarketAreaInUse))
            {
                lastItem = importedBaseElement.MarketAreaWebLinks.Last(x => x.MarketAreaInUse);
            }
            StringBuilder newMarketAreaValueBuilder = new StringBuilder();
            importedBaseElement.MarketAreaWebLinks.ForEach(x =>
                                                            {
                                                                if (x.MarketAreaInUse)
                                                                {
                                                                    newMarketAreaValueBuilder.Append(x.Country);
                                                                    if (x != lastItem)
                                                                        newMarketAreaValueBuilder.Append(",");
                                                                }
                                                            });
            string newMarketAreaValue = newMarketAreaValueBuilder.ToString();
            
            // Codes are replaced as plain substrings, in the order of the stored links.
            existingBaseElement.MarketAreaWebLinks.ForEach(x => { currentMarketAreaValue = currentMarketAreaValue.Replace(x.MarketAreaCodeString, x.Country); });

            currentMarketAreaValue = string.Join(",", currentMarketAreaValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().OrderBy(x => x));
            newMarketAreaValue = string.Join(",", newMarketAreaValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList().OrderBy(x => x));

            // Only a real difference produces a row, with the stored list first and the new list
            // second.
            if (newMarketAreaValue != currentMarketAreaValue)
            {
                AttributeReportItem itemAttributeReportItem = new AttributeReportItem(App.LocalStr("Export_DescMarketArea"),
                                                                new List<string> { currentMarketAreaValue, newMarketAreaValue },
                                                                AttributeReportItem.AttributeReportItemType.FamilyData);
                attributeReportItems.Add(itemAttributeReportItem);
            }
        }

        /// <summary>
        /// The key's suffix after its first ten characters, the length of qpdWeblink, is the market
        /// code: qpdWeblinkDE gives DE. The code selects the matching link on each side. A side
        /// without one contributes null, and a missing imported link leaves the label without a
        /// country.
        /// </summary>
        private static void AddWebLinkReportItem(BaseElement importedBaseElement, List<AttributeReportItem> attributeReportItems, BaseElement existingBaseElement, KeyValuePair<string, int> changedAttribute)
        {
            string language = changedAttribute.Key.Substring(10);
            MarketAreaWebLink importedLocalizedWebLink = importedBaseElement.MarketAreaWebLinks.FirstOrDefault(z => z.MarketAreaCodeString == language);
            MarketAreaWebLink existingLocalizedWebLink = existingBaseElement.MarketAreaWebLinks.FirstOrDefault(z => z.MarketAreaCodeString == language);
            string description = $"{importedLocalizedWebLink?.Country} {App.LocalStr("Export_Website")}";

            AttributeReportItem attributeReportItem = new AttributeReportItem(description,
                                                    new List<string> { existingLocalizedWebLink?.WebLink, importedLocalizedWebLink?.WebLink },
                                                    AttributeReportItem.AttributeReportItemType.FamilyData);
            attributeReportItems.Add(attributeReportItem);
        }

        /// <summary>
        /// Works like the web-link helper but skips eleven characters, the length of ProductCode,
        /// and compares Code values; ProductCodeDE gives DE.
        /// </summary>
        private static void AddLocalProductCodeReportItem(BaseElement importedBaseElement, List<AttributeReportItem> attributeReportItems, BaseElement existingBaseElement, KeyValuePair<string, int> changedAttribute)
        {
            string language = changedAttribute.Key.Substring(11);
            MarketAreaWebLink importedLocalizedWebLink = importedBaseElement.MarketAreaWebLinks.FirstOrDefault(z => z.MarketAreaCodeString == language);
            MarketAreaWebLink existingLocalizedWebLink = existingBaseElement.MarketAreaWebLinks.FirstOrDefault(z => z.MarketAreaCodeString == language);
            string description = $"{importedLocalizedWebLink?.Country} {App.LocalStr("Export_DescLocalProductCode")}";

            AttributeReportItem attributeReportItem = new AttributeReportItem(description,
                                                    new List<string> { existingLocalizedWebLink?.Code, importedLocalizedWebLink?.Code },
                                                    AttributeReportItem.AttributeReportItemType.FamilyData);
            attributeReportItems.Add(attributeReportItem);
        }

        /// <summary>
        /// Skips the eleven characters of Description to get a country code, maps it to a language
        /// through CountryCodeLanguage, and compares the descriptions in that language. US is
        /// rewritten to USA before the lookup, so DescriptionUS uses the USA entry. An unmapped
        /// code gives an empty language string, and either description may come out null.
        /// </summary>
        private static void AddDescriptionReportItem(BaseElement importedBaseElement, List<AttributeReportItem> attributeReportItems, BaseElement existingBaseElement, KeyValuePair<string, int> changedAttribute)
        {
            string countryCode = changedAttribute.Key.Substring(11);
            if (countryCode == "US") countryCode = "USA"; 
            string language = MCDatabaseController.Utils.CommonUtils.CountryCodeLanguage.ContainsKey(countryCode) ? MCDatabaseController.Utils.CommonUtils.CountryCodeLanguage[countryCode] : string.Empty;

            LocalizedDescription importedLocalizedDescription = importedBaseElement.LocalizedDescriptions.FirstOrDefault(z => z.Language == language);
            LocalizedDescription existingLocalizedDescription = existingBaseElement.LocalizedDescriptions.FirstOrDefault(z => z.Language == language);

            // The label is fixed English text built from the imported language, not a localized
            // resource.
            string description = $"{importedLocalizedDescription?.Language} description";

            AttributeReportItem attributeReportItem = new AttributeReportItem(description,
                                                    new List<string> { existingLocalizedDescription?.Description, importedLocalizedDescription?.Description },
                                                    AttributeReportItem.AttributeReportItemType.FamilyData);
            attributeReportItems.Add(attributeReportItem);
        }

        /// <summary>
        /// Returns the display text for an attribute key, or the key itself when the dictionary has
        /// no entry, so unknown keys still label their rows. The dictionary is fetched on every
        /// call.
        /// </summary>
        private static string GetAttributeDescription(string key)
        {
            Dictionary<string, string> attributeDescriptionDictionary = MCCommonUtils.AttributeToDescriptionDictionary();
            return attributeDescriptionDictionary.ContainsKey(key) ? attributeDescriptionDictionary[key] : key;
        }
    }
}
