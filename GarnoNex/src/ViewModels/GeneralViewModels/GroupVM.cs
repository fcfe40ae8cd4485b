using MCDatabaseController.Models;
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One node of the grouping dialog's group tree: a database group with the groups that belong
    /// to it.
    /// </summary>
    public class GroupVM : BaseVM
    {
        public GroupVM(Group databaseGroup, GroupVM parent, GroupingDialogVM groupingDialogVm)
        {
            DatabaseGroup = databaseGroup;
            Parent = parent;
            GroupingDialogVm = groupingDialogVm;
            Children = new ObservableCollection<GroupVM>();
        }

        /// <summary>
        /// The group as the database stores it (the root of the tree is not stored).
        /// </summary>
        public Group DatabaseGroup { get; }

        /// <summary>
        /// The node this one hangs under; null for the root.
        /// </summary>
        public GroupVM Parent { get; set; }

        public GroupingDialogVM GroupingDialogVm { get; }

        public ObservableCollection<GroupVM> Children { get; }

        public bool IsSelected
        {
            get => PropertyValue(() => IsSelected);
            set => SetPropertyValue(() => IsSelected, value);
        }

        /// <summary>
        /// True while the name is being typed; the tree then shows a text box instead of the name.
        /// </summary>
        public bool IsInEditMode
        {
            get => PropertyValue(() => IsInEditMode);
            set => SetPropertyValue(() => IsInEditMode, value);
        }

        /// <summary>
        /// The group's name. A new name ends the editing and is saved with the dialog's changes.
        /// </summary>
        public string Name
        {
            get => DatabaseGroup.Name;
            set
            {
                IsInEditMode = false;
                if (!string.IsNullOrWhiteSpace(value) && value != DatabaseGroup.Name)
                {
                    DatabaseGroup.Name = value;
                    GroupingDialogVm.SaveGroup(this);
                    NotifyPropertyChanged(nameof(DatabaseGroup));
                }
            }
        }

        /// <summary>
        /// True when the group is this node or one of the nodes below it.
        /// </summary>
        public bool Contains(GroupVM groupVM)
        {
            for (GroupVM node = groupVM; node != null; node = node.Parent)
            {
                if (node == this)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
