/*
 * Carries the data for a report of product items, either a change report or a validation report.
 * From the report type and the item count it derives which buttons and which column header to
 * show.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarnoNex.Utils.Models;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ReportVM
    {
        public enum ButtonOptions
        {
            AcceptDiscard,
            Ok
        }

        public enum ReportType
        {
            ChangeReport,
            ValidationReport
        }

        public ReportVM(string workSheetName, string title, string databaseName, ButtonOptions buttons, List<ProductReportItem> productReportItems, ReportType reportType)
        {
            WorkSheetName = workSheetName;
            Title = title;
            DatabaseName = databaseName;
            Buttons = buttons;
            // Copies the given items into a new observable collection, so later changes to the
            // passed list do not appear here.
            ProductReportItems = new ObservableCollection<ProductReportItem>(productReportItems);
            SelectedReportType = reportType;
        }

        public string WorkSheetName { get; set; }
        public string Title { get; set; }
        public string DatabaseName { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string Instructions { get; set; }
        public ReportType SelectedReportType { get; set; }
        public ButtonOptions Buttons { get; set; }
        public ObservableCollection<ProductReportItem> ProductReportItems { get; set; }

        /// <summary>
        /// True only for a change report with at least one item, and it does not read Buttons.
        /// </summary>
        public bool IsAcceptDiscardButtons => IsProductsChanged && SelectedReportType == ReportType.ChangeReport;

        public bool IsProductsChanged => ProductReportItems.Count > 0;

        /// <summary>
        /// Validation reports label the column as a message instead of a value.
        /// </summary>
        public string ValueHeader => SelectedReportType == ReportType.ChangeReport ? App.LocalStr("Report_Value") : App.LocalStr("Report_Message");
    }
}
