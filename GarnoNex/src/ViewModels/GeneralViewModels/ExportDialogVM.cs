using GarnoNex.Utils;
using GarnoNex.Utils.Exporters;
using GarnoNex.Utils.Telemetry;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController;
using MCDatabaseController.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model of the export dialog: the products to export and the datasets the user picks.
    /// Export writes them to spreadsheets, one per product class.
    /// </summary>
    public class ExportDialogVM : BaseVM
    {
        private readonly MainVM mainVM;

        /// <summary>
        /// Every dataset starts picked.
        /// </summary>
        public ExportDialogVM(MainVM mainVM, List<Product> products)
        {
            this.mainVM = mainVM;
            Products = products;
            Datasets = new ObservableCollection<SelectableDataset>(Enum.GetValues(typeof(Dataset)).Cast<Dataset>()
                .Select(dataset => new SelectableDataset { Dataset = dataset, IsSelected = true }));
        }

        /// <summary>
        /// The products to export.
        /// </summary>
        public List<Product> Products { get; }

        /// <summary>
        /// The datasets whose attributes are exported.
        /// </summary>
        public ObservableCollection<SelectableDataset> Datasets { get; }

        /// <summary>
        /// Asks where to save and writes the products with the picked datasets and the given
        /// number of empty variant rows per product. Products of several classes go to one
        /// spreadsheet per class, named after the chosen file and the class.
        /// </summary>
        public void Export(short numberOfEmptyRows)
        {
            if (Products.Count == 0)
            {
                ShowMessage(new ConfirmRemoveDialogV(ConfirmQuestion.EXPORT_NO_PRODUCTS_SELECTED, false));
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "Excel (.xlsx)|*.xlsx",
                FileName = Path.GetFileNameWithoutExtension(mainVM.QbasePath),
                Title = App.LocalStr("Caption_SaveAs")
            };
            if (saveFileDialog.ShowDialog() != true)
            {
                SendExportEvent("Canceled");
                return;
            }

            List<IGrouping<uint, Product>> productsByClass = Products.GroupBy(product => product.ClassID).ToList();
            if (productsByClass.Count > 1)
            {
                ShowMessage(new ConfirmRemoveDialogV(ConfirmQuestion.SEPARATE_SPREADSHEETS_WILL_BE_EXPORTED, false));
            }

            List<Dataset> datasets = Datasets.Where(d => d.IsSelected).Select(d => d.Dataset).ToList();
            SpreadsheetExporter exporter = new SpreadsheetExporter(mainVM.QbController);
            foreach (IGrouping<uint, Product> classProducts in productsByClass)
            {
                string filePath = productsByClass.Count == 1
                    ? saveFileDialog.FileName
                    : Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName),
                        Path.GetFileNameWithoutExtension(saveFileDialog.FileName) + "_" + ecid.GetClassName(classProducts.Key) + ".xlsx");
                exporter.Export(classProducts, datasets, numberOfEmptyRows, filePath);
            }

            SendExportEvent("OK");
            ConfirmRemoveDialogV completeDialog = new ConfirmRemoveDialogV(ConfirmQuestion.EXPORT_COMPLETE, false);
            completeDialog.ConfirmBlock.Text = App.LocalStr("Message_ExportComplete");
            completeDialog.OkButton.Content = App.LocalStr("Message_OK");
            ShowMessage(completeDialog);
        }

        private void ShowMessage(ConfirmRemoveDialogV dialog)
        {
            mainVM.PositionDialog(dialog);
            dialog.ShowDialog();
        }

        private void SendExportEvent(string result)
        {
            TelemetryWrapper.SendEvent(MCTelemetryEvents.MagiCreateExportEventName, new MCTelemetryEvents.MagiCreateExportEvent
            {
                MagiCreateVersion = App.MagiCreateVersion,
                Type = "Technicaldata",
                Name = Path.GetFileName(mainVM.QbasePath),
                Result = result,
                TechnicalData = string.Join(",", Datasets.Where(d => d.IsSelected).Select(d => d.Dataset))
            });
        }
    }
}
