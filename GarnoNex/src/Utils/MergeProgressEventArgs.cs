/*
 * Carries one merge conflict between a current and an external database to a handler, along with
 * the handler's answer. It holds the product and conflict counts, both database names, the two
 * conflicting products, a proposed new name and an id. The settable DontAskAnyMore and
 * SelectedOperation properties let the handler return its choice.
 */
using System;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.Utils
{
    public class MergeProgressEventArgs : EventArgs
    {
        public MergeProgressEventArgs(int productCount, int conflictCount, string currentDatabaseName, string externalDatabaseName, Product lightProductExternal, Product lightProductCurrent, string newName, string qmodelId)
        {
            ProductCount = productCount;
            ConflictCount = conflictCount;
            CurrentDatabaseName = currentDatabaseName;
            ExternalDatabaseName = externalDatabaseName;
            // The lightProduct parameters become ProductExternal and ProductCurrent.
            ProductExternal = lightProductExternal;
            ProductCurrent = lightProductCurrent;
            NewName = newName;
            QmodelId = qmodelId;
            // The default is Cancel, so a handler that picks nothing cancels.
            SelectedOperation = MergeDialogVM.MergeOperation.Cancel;
        }

        public int ProductCount { get; set; }
        public int ConflictCount { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts false.
        /// </summary>
        public bool DontAskAnyMore { get; set; }
        public string CurrentDatabaseName { get; set; }
        public string ExternalDatabaseName { get; set; }
        public Product ProductExternal { get; set; }
        public Product ProductCurrent { get; set; }
        public string NewName { get; set; }
        public string QmodelId { get; set; }

        public MergeDialogVM.MergeOperation SelectedOperation { get; set; }
    }
}
