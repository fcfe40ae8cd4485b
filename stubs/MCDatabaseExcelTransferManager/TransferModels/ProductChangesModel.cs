// Stand-in for the product change model of the outside spreadsheet transfer library
// (MCDatabaseExcelTransferManager), which can't be had.
using System.Collections.Generic;

namespace MCDatabaseExcelTransferManager.TransferModels
{
    /// <summary>
    /// The changes an import brings to a product, with those of its variants.
    /// </summary>
    public class ProductChangesModel : BaseElementChangesModel
    {
        /// <summary>
        /// The changes of the product's variants.
        /// </summary>
        public List<BaseElementChangesModel> VariantChangesModels { get; set; } = new List<BaseElementChangesModel>();
    }
}
