// Stand-in for the change model of the outside spreadsheet transfer library
// (MCDatabaseExcelTransferManager), which can't be had: what an import found for one product or
// variant.
using System.Collections.Generic;
using MCDatabaseController.Models;
using MCDatabaseValidator.Models;

namespace MCDatabaseExcelTransferManager.TransferModels
{
    /// <summary>
    /// The changes an import brings to one product or variant: the element with the imported
    /// values, its spreadsheet row, the changed attributes (name and spreadsheet column), the
    /// validation results per attribute id, and the adjustment (fan speed) column of its rows.
    /// </summary>
    public class BaseElementChangesModel
    {
        /// <summary>
        /// The element with the imported values.
        /// </summary>
        public BaseElement BaseElement { get; set; }

        /// <summary>
        /// The spreadsheet row the element was read from.
        /// </summary>
        public int BaseElementExcelRow { get; set; }

        /// <summary>
        /// The names of the changed attributes, with the column they were read from.
        /// </summary>
        public Dictionary<string, int> ChangedAttributes { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// The validation results of the imported values by attribute id.
        /// </summary>
        public Dictionary<short, List<ValidationItem>> AttributeValidationDictionary { get; set; } = new Dictionary<short, List<ValidationItem>>();

        /// <summary>
        /// The adjustment positions or fan speeds of the element's pressure and sound rows, in row
        /// order; null when the sheet has none.
        /// </summary>
        public List<string> AdjustmentList { get; set; }
    }
}
