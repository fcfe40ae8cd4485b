using ClosedXML.Excel;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNex.Utils.Exporters
{
    /// <summary>
    /// Writes products to an .xlsx workbook: the sheet Products holds a row per product and the
    /// sheet Variants a row per variant, each with the element's id and name, the attributes of
    /// the chosen datasets and the descriptions. Below each product's variants come empty rows
    /// that carry only the product's id, for variants to be added in the spreadsheet.
    /// </summary>
    public class SpreadsheetExporter
    {
        private const string ProductIdHeader = "Product ID";
        private readonly QbaseController qbController;

        public SpreadsheetExporter(QbaseController qbController)
        {
            this.qbController = qbController;
        }

        /// <summary>
        /// Reads every product whole from the database and writes the workbook, replacing a file
        /// of that name.
        /// </summary>
        public void Export(IEnumerable<Product> products, ICollection<Dataset> datasets, short numberOfEmptyRows, string filePath)
        {
            ProductFactory productFactory = new ProductFactory();
            List<Product> fullProducts = new List<Product>();
            foreach (Product product in products)
            {
                Product fullProduct = productFactory.GetProductTemplate(product.ClassID);
                if (qbController.ReadProduct(product.ClassID, product.ID, fullProduct))
                {
                    fullProducts.Add(fullProduct);
                }
            }

            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet productSheet = workbook.Worksheets.Add("Products");
                List<string> productColumns = WriteHeader(productSheet, new[] { "ID", "Name" }, fullProducts, datasets);
                int row = 2;
                foreach (Product product in fullProducts)
                {
                    WriteRow(productSheet, row++, new[] { product.ID, product.Name }, productColumns, product, datasets);
                }

                IXLWorksheet variantSheet = workbook.Worksheets.Add("Variants");
                List<Variant> variants = fullProducts.SelectMany(p => p.Variants).ToList();
                List<string> variantColumns = WriteHeader(variantSheet, new[] { ProductIdHeader, "ID", "Name" }, variants, datasets);
                row = 2;
                foreach (Product product in fullProducts)
                {
                    foreach (Variant variant in product.Variants)
                    {
                        WriteRow(variantSheet, row++, new[] { product.ID, variant.ID, variant.Name }, variantColumns, variant, datasets);
                    }

                    for (int i = 0; i < numberOfEmptyRows; i++)
                    {
                        variantSheet.Cell(row++, 1).Value = product.ID;
                    }
                }

                workbook.SaveAs(filePath);
            }
        }

        /// <summary>
        /// Writes the fixed headers, then one per attribute of the chosen datasets that any of the
        /// elements has (in the order first met) and one per description language; returns the
        /// attribute names in column order.
        /// </summary>
        private static List<string> WriteHeader(IXLWorksheet sheet, string[] fixedHeaders, IEnumerable<BaseElement> elements, ICollection<Dataset> datasets)
        {
            List<string> attributeNames = elements.SelectMany(e => e.Attributes.Values)
                .Where(a => datasets.Contains(a.Dataset))
                .Select(a => a.AttributeName)
                .Distinct()
                .ToList();
            List<string> headers = fixedHeaders
                .Concat(attributeNames)
                .Concat(elements.SelectMany(e => e.LocalizedDescriptions).Select(d => d.Language).Distinct()
                    .Select(language => language + " " + App.LocalStr("Export_Description")))
                .ToList();
            for (int column = 0; column < headers.Count; column++)
            {
                sheet.Cell(1, column + 1).Value = headers[column];
            }
            sheet.Row(1).Style.Font.Bold = true;
            return attributeNames;
        }

        private static void WriteRow(IXLWorksheet sheet, int row, string[] fixedValues, List<string> attributeNames, BaseElement element, ICollection<Dataset> datasets)
        {
            int column = 1;
            foreach (string value in fixedValues)
            {
                sheet.Cell(row, column++).Value = value;
            }

            foreach (string attributeName in attributeNames)
            {
                if (element.TryGetAttribute(attributeName, out ProductAttribute attribute) && datasets.Contains(attribute.Dataset) && attribute.Value != null)
                {
                    sheet.Cell(row, column).Value = ToCellValue(attribute.Value);
                }
                column++;
            }

            // The description columns follow the languages of the header in the same order.
            int lastColumn = sheet.Row(1).LastCellUsed().Address.ColumnNumber;
            for (; column <= lastColumn; column++)
            {
                string header = sheet.Cell(1, column).GetString();
                LocalizedDescription description = element.LocalizedDescriptions.FirstOrDefault(d => header == d.Language + " " + App.LocalStr("Export_Description"));
                if (description?.Description != null)
                {
                    sheet.Cell(row, column).Value = description.Description;
                }
            }
        }

        /// <summary>
        /// Numbers, text and truth values go in as they are; a structured value (a list or a
        /// record) goes in as its JSON text.
        /// </summary>
        private static XLCellValue ToCellValue(object value)
        {
            switch (value)
            {
                case string text:
                    return text;
                case bool flag:
                    return flag;
                case DateTime date:
                    return date;
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                case float _:
                case double _:
                case decimal _:
                    return Convert.ToDouble(value);
                default:
                    return JsonConvert.SerializeObject(value);
            }
        }
    }
}
