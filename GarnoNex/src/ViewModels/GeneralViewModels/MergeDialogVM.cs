/*
 * A view model for a merge dialog. It copies display data from a MergeProgressEventArgs into
 * bindable properties and writes the user's choice back into that same args object. The
 * constructor reads the product name, both database names, the revision of each product, the
 * conflict count and QmodelId once, so later changes to the args do not show up here. Each command
 * stores one MergeOperation in SelectedOperation, and the checkbox property mirrors its value into
 * DontAskAnyMore. The decision therefore travels back through the shared args object rather than
 * through a return value.
 */
namespace GarnoNex.ViewModels.GeneralViewModels
{
    using System.Data;
    using System.Linq.Expressions;

    using GarnoNex.Utils;

    using MCDatabaseController.Models;

    public class MergeDialogVM : BaseVM
    {
        /// <summary>
        /// The args must not be null, because its members are read here without a check; only the
        /// two product references are tested for null.
        /// </summary>
        public MergeDialogVM(MergeProgressEventArgs mergeProgressEventArgs)
        {
            this.MergeProgressEventArgs = mergeProgressEventArgs;
            // When ProductExternal is null, ProductName keeps its unset default.
            if (mergeProgressEventArgs.ProductExternal != null)
            {
                this.ProductName = mergeProgressEventArgs.ProductExternal.Name;
            }

            this.NewName = mergeProgressEventArgs.NewName;
            this.ExternalDatabaseName = mergeProgressEventArgs.ExternalDatabaseName;
            this.CurrentDatabaseName = mergeProgressEventArgs.CurrentDatabaseName;
            if (mergeProgressEventArgs.ProductExternal != null)
            {
                // The revision attribute is looked up by the name that MCCommonUtils.GetName
                // returns for AttributeName.RevisionNumber. If no attribute comes back,
                // ExternalVersion stays unset.
                mergeProgressEventArgs.ProductExternal.TryGetAttribute(MCCommonUtils.GetName(() => AttributeName.RevisionNumber), out var attribute);

                if (attribute != null)
                {
                    this.ExternalVersion = attribute.GetValue<string>();
                }
            }

            if (mergeProgressEventArgs.ProductCurrent != null)
            {
                // This is the same lookup as for the external product. A null ProductCurrent or a
                // missing attribute leaves CurrentVersion unset.
                mergeProgressEventArgs.ProductCurrent.TryGetAttribute(MCCommonUtils.GetName(() => AttributeName.RevisionNumber), out var attribute);

                if (attribute != null)
                {
                    this.CurrentVersion = attribute.GetValue<string>();
                }
            }

            // The count is stored as text for display; for example, a count of 3 becomes "3".
            this.NumberOfConflicts = mergeProgressEventArgs.ConflictCount.ToString();

            this.QmodelId = mergeProgressEventArgs.QmodelId;

            // Each command ignores its parameter and only records a choice; none of them closes
            // the dialog itself.
            this.Cancel = new CRelayCommand(param => this.CancelCmdExecute());
            this.MergeAndReplace = new CRelayCommand(param => this.MergeAndReplaceCmdExecute());
            this.DontMerge = new CRelayCommand(param => this.DontMergeCmdExecute());
            this.MergeAndKeep = new CRelayCommand(param => this.MergeAndKeepCmdExecute());
        }

        /// <summary>
        /// The members carry explicit values starting at 1, so their numbers do not depend on their
        /// order.
        /// </summary>
        public enum MergeOperation
        {
            MergeAndReplace = 1,
            DoNotMerge = 2,
            MergeButKeepBothProducts = 3,
            Skip = 4,
            Cancel = 5,
        }

        public CRelayCommand MergeAndReplace { get; set; }

        public CRelayCommand DontMerge { get; set; }

        public CRelayCommand MergeAndKeep { get; set; }

        public CRelayCommand Cancel { get; set; }

        /// <summary>
        /// Every command and the IsChecked setter write into this object, so it must stay non-null
        /// for the lifetime of the view model.
        /// </summary>
        public MergeProgressEventArgs MergeProgressEventArgs { get; set; }

        public string ProductName
        {
            get
            {
                // Each property stores its value through BaseVM, keyed by the property lambda,
                // instead of using its own backing field.
                return this.PropertyValue(() => this.ProductName);
            }

            set
            {
                this.SetPropertyValue(() => this.ProductName, value);
            }
        }

        public string NewName
        {
            get
            {
                return this.PropertyValue(() => this.NewName);
            }

            set
            {
                this.SetPropertyValue(() => this.NewName, value);
            }
        }

        public string CurrentVersion
        {
            get
            {
                return this.PropertyValue(() => this.CurrentVersion);
            }

            set
            {
                this.SetPropertyValue(() => this.CurrentVersion, value);
            }
        }

        public string ExternalVersion
        {
            get
            {
                return this.PropertyValue(() => this.ExternalVersion);
            }

            set
            {
                this.SetPropertyValue(() => this.ExternalVersion, value);
            }
        }

        public string ExternalDatabaseName
        {
            get
            {
                return this.PropertyValue(() => this.ExternalDatabaseName);
            }

            set
            {
                this.SetPropertyValue(() => this.ExternalDatabaseName, value);
            }
        }

        public string CurrentDatabaseName
        {
            get
            {
                return this.PropertyValue(() => this.CurrentDatabaseName);
            }

            set
            {
                this.SetPropertyValue(() => this.CurrentDatabaseName, value);
            }
        }

        public string NumberOfConflicts
        {
            get
            {
                return this.PropertyValue(() => this.NumberOfConflicts);
            }

            set
            {
                this.SetPropertyValue(() => this.NumberOfConflicts, value);
            }
        }

        public string QmodelId
        {
            get
            {
                return this.PropertyValue(() => this.QmodelId);
            }

            set
            {
                this.SetPropertyValue(() => this.QmodelId, value);
            }
        }

        public bool IsChecked
        {
            get
            {
                return this.PropertyValue(() => this.IsChecked);
            }

            set
            {
                // The value is stored first and then copied into DontAskAnyMore. That flag follows
                // every toggle, so unchecking the box clears it again.
                this.SetPropertyValue(() => this.IsChecked, value);
                this.MergeProgressEventArgs.DontAskAnyMore = value;
            }
        }

        private void CancelCmdExecute()
        {
            // Only the selected operation changes; DontAskAnyMore keeps whatever IsChecked last
            // set.
            this.MergeProgressEventArgs.SelectedOperation = MergeOperation.Cancel;
        }

        private void MergeAndReplaceCmdExecute()
        {
            // Of the two merge choices, this command selects the one that replaces the product.
            this.MergeProgressEventArgs.SelectedOperation = MergeOperation.MergeAndReplace;
        }

        private void DontMergeCmdExecute()
        {
            this.MergeProgressEventArgs.SelectedOperation = MergeOperation.DoNotMerge;
        }

        private void MergeAndKeepCmdExecute()
        {
            // Of the two merge choices, this command selects the one that keeps both products.
            this.MergeProgressEventArgs.SelectedOperation = MergeOperation.MergeButKeepBothProducts;
        }
    }
}
