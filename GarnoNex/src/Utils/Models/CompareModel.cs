/*
 * Holds the full result of comparing the current database with an external one and, through the
 * CopyToClipboard command, copies it to the clipboard as a plain-text report. The report walks
 * CompareResults class by class. For each class it lists the items found in only one database,
 * then the items with attribute or variant differences. Variant differences are themselves
 * ClassCompareModel instances nested inside ItemCompareModel. Spaces at the start of a line mark
 * the nesting depth, and each section is written only when the matching Has* flag is true.
 * CompareResults must be set before HasDifferences or the command is used.
 */
using MCDatabaseController.Models;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
 
namespace GarnoNex.Utils.Models
{
    public class CompareModel
    {
        public CompareModel(ObservableCollection<ClassCompareModel> compareResults ,string currentDatabase, string externalDatabase)
        {
            CompareResults = compareResults;
            CurrentDatabase = currentDatabase;
            ExternalDatabase = externalDatabase;
            // The command ignores its parameter and only calls CopyToClipboardCmdExecute.
            CopyToClipboard = new CRelayCommand(o => CopyToClipboardCmdExecute());
        }

        public CRelayCommand CopyToClipboard { get; set; }

        public string CompareReportTxt => App.LocalStr("CompareDatabases_CompareReport");

        public string CompareDatabase1Txt => App.LocalStr("CompareDatabases_Database1");

        public string CompareDatabase2Txt => App.LocalStr("CompareDatabases_Database2");

        public string NoDifferencesTxt 
        {
            get { return App.LocalStr("CompareDatabases_NoDifferences"); }
        }

        public string CurrentDatabase { get; set; }

        public string ExternalDatabase { get; set; }

        public ObservableCollection<ClassCompareModel> CompareResults { get; set; }

        /// <summary>
        /// True as soon as one class result reports differences. An empty collection gives false,
        /// and a null CompareResults throws.
        /// </summary>
        public bool HasDifferences => CompareResults.FirstOrDefault(x => x.HasDifferences) != null;
        
        private void CopyToClipboardCmdExecute()
        {
            // The header appends each database name directly to its localized label, so any
            // spacing has to be part of the label text.
            var clipBoardString = new StringBuilder();
            clipBoardString.AppendLine(CompareReportTxt);
            clipBoardString.AppendLine(CompareDatabase1Txt + CurrentDatabase);
            clipBoardString.AppendLine(CompareDatabase2Txt + ExternalDatabase);
            clipBoardString.AppendLine("---------------------------------------------------------------------------------");

            // When no class shows differences, the report ends after the header with the localized
            // no-differences line.
            if (HasDifferences)
            {
                foreach (var classCompareModel in CompareResults)
                {
                    // A class without differences writes nothing, not even the closing separator.
                    if (classCompareModel.HasDifferences)
                    {
                        clipBoardString.AppendLine("      " + classCompareModel.QbaseClassName);
                        clipBoardString.AppendLine();

                        if (classCompareModel.HasItemsOnlyInCurrentDatabase)
                        {
                            // Exactly one of the three class flags is true, so each list gets
                            // exactly one heading line.
                            if (classCompareModel.IsGroupClass)
                            {
                                clipBoardString.AppendLine("      " + classCompareModel.GroupsOnlyInDatabase1Txt);
                            }

                            if (classCompareModel.Is3DModelClass)
                            {
                                clipBoardString.AppendLine("      " + classCompareModel.GeometryOnlyInDatabase1Txt);
                            }

                            if (classCompareModel.IsProductClass)
                            {
                                clipBoardString.AppendLine("      " + classCompareModel.ProductsOnlyInDatabase1Txt);
                            }

                            // Each line is the item name followed by its variant count text. For
                            // example, "Chair" with " (3 variants)" gives "Chair (3 variants)"
                            // when the localized word is "variants". Items without variant data
                            // add nothing after the name.
                            foreach (var productsOnlyInCurrentDatabase in classCompareModel.ItemsOnlyInCurrentDatabase)
                            {
                                clipBoardString.AppendLine("            " + productsOnlyInCurrentDatabase.Name + productsOnlyInCurrentDatabase.VariantCount);
                            }
                        }

                        if (classCompareModel.HasItemsOnlyInExternalDatabase)
                        {
                            if (classCompareModel.IsGroupClass)
                            {
                                clipBoardString.AppendLine("            " + classCompareModel.GroupsOnlyInDatabase2Txt);
                            }

                            if (classCompareModel.Is3DModelClass)
                            {
                                clipBoardString.AppendLine("            " + classCompareModel.GeometryOnlyInDatabase2Txt);
                            }

                            if (classCompareModel.IsProductClass)
                            {
                                clipBoardString.AppendLine("      " + classCompareModel.ProductsOnlyInDatabase2Txt);
                            }

                            foreach (var productsOnlyInExternalDatabase in classCompareModel.ItemsOnlyInExternalDatabase)
                            {
                                clipBoardString.AppendLine("            " + productsOnlyInExternalDatabase.Name + productsOnlyInExternalDatabase.VariantCount);
                            }
                        }
                    }

                    // Value differences follow the one-database lists. HasItemCompareModels
                    // already implies HasDifferences, so this output stays inside the same class
                    // section, before its separator.
                    if (classCompareModel.HasItemCompareModels)
                    {
                        clipBoardString.AppendLine();

                        foreach (var itemCompareModel in classCompareModel.ItemCompareModels)
                        {
                            // Items with neither attribute nor variant differences are skipped
                            // entirely, banner included.
                            if (itemCompareModel.HasCompareModels)
                            {
                                clipBoardString.AppendLine("            ------------------------------------------------------");
                                clipBoardString.AppendLine("            " + itemCompareModel.Name);
                                clipBoardString.AppendLine("            ------------------------------------------------------");

                                if (itemCompareModel.HasAttributeCompareModels)
                                {
                                    clipBoardString.AppendLine("            " + itemCompareModel.ValueDifferencesTxt);

                                    foreach (var attributeCompareModel in itemCompareModel.AttributeCompareModels)
                                    {
                                        // Only the attribute's readable label is written, not its
                                        // two values.
                                        clipBoardString.AppendLine("                " + attributeCompareModel.AttributeDesc);
                                    }
                                }

                                if (itemCompareModel.HasVariantCompareModels)
                                {
                                    // Each variant comparison is a nested ClassCompareModel. Its
                                    // own lists hold the variants found in only one database and
                                    // the variants whose values differ.
                                    foreach (var variantCompareModel in itemCompareModel.VariantCompareModels)
                                    {
                                        if (variantCompareModel.HasItemsOnlyInCurrentDatabase)
                                        {
                                            clipBoardString.AppendLine();
                                            // The heading text is taken from the outer class
                                            // model. Every ClassCompareModel returns the same
                                            // localized label, so the nested model would give the
                                            // same text.
                                            clipBoardString.AppendLine("                  " + classCompareModel.VariantsOnlyInDatabase1Txt);

                                            foreach (var variant in variantCompareModel.ItemsOnlyInCurrentDatabase)
                                            {
                                                clipBoardString.AppendLine("                  " + variant.Name);
                                            }
                                        }

                                        if (variantCompareModel.HasItemsOnlyInExternalDatabase)
                                        {
                                            clipBoardString.AppendLine();
                                            clipBoardString.AppendLine("                  " + classCompareModel.VariantsOnlyInDatabase2Txt);

                                            foreach (var variant in variantCompareModel.ItemsOnlyInExternalDatabase)
                                            {
                                                clipBoardString.AppendLine("                  " + variant.Name);
                                            }
                                        }

                                        if (variantCompareModel.HasItemCompareModels)
                                        {
                                            clipBoardString.AppendLine();
                                            clipBoardString.AppendLine("                      " + variantCompareModel.ValueDifferencesTxt);
                                            foreach (var variantsItemCompareModel in variantCompareModel.ItemCompareModels)
                                            {
                                                // A variant item is listed only when it has
                                                // attribute differences. Any variant comparisons
                                                // nested below it are not written.
                                                if (variantsItemCompareModel.HasAttributeCompareModels)
                                                {
                                                    clipBoardString.AppendLine("                      ---------------------------------------------");
                                                    clipBoardString.AppendLine("                      " + variantsItemCompareModel.Name);
                                                    clipBoardString.AppendLine("                      ---------------------------------------------");

                                                    foreach (var attributeCompareModel in variantsItemCompareModel.AttributeCompareModels)
                                                    {
                                                        clipBoardString.AppendLine("                      " + attributeCompareModel.AttributeDesc);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }                        
                    }

                    if (classCompareModel.HasDifferences)
                    {
                        // Closes each class section that had differences, so the sections stay
                        // apart in the pasted text.
                        clipBoardString.AppendLine("      ------------------------------------------------------------");
                    }
                }
            }
            else
            {
                clipBoardString.AppendLine();
                clipBoardString.AppendLine(NoDifferencesTxt);
            }
            try
            {
                // Clipboard access can fail with an ExternalException, for example when another
                // process holds the clipboard open. In that case the report is not copied.
                Clipboard.SetDataObject(clipBoardString.ToString());
            }
            catch (System.Runtime.InteropServices.ExternalException ex)
            {
                string innerEx = string.Empty;
                if (ex.InnerException?.Message != null)
                {
                    innerEx = ex.InnerException.Message;
                }

                // Shows the error message, plus the inner exception's message if there is one, in
                // a message box. This way a clipboard failure does not escape the command.
                MessageBox.Show(("Error in Clipboard.SetText() method" + ex.Message) + "\r\n" + innerEx, "BelviLix Create", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
