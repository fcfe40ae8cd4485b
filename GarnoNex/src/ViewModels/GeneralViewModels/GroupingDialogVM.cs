using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model of the grouping dialog: the database's product groups as a tree under a root
    /// that stands for all products, and the products of the current class in the selected
    /// groups. Groups are added, removed, renamed and moved, and products moved between groups;
    /// the changes are made on the groups and products read and saved to the database by
    /// SaveChanges, in the order they were made, when the dialog is closed with OK.
    /// </summary>
    public class GroupingDialogVM : BaseVM
    {
        #region Fields
        /// <summary>
        /// The class of the database's groups.
        /// </summary>
        private const uint GroupClassID = Ecid.ecidLSymbol;

        /// <summary>
        /// The number of the tree's root, which is not stored: it shows every product.
        /// </summary>
        public const long RootGroupNumber = 99999999L;

        /// <summary>
        /// The number of the stored group that holds the products of no other group.
        /// </summary>
        public const long ProductListGroupNumber = 99999998L;

        private static readonly string ownerGroupName = CommonUtils.GetName(new { QpdAttributesNames.qpdOwnerGroupId });

        private readonly MainVM mainVM;
        private List<Product> classProducts;
        private string groupFilterString = string.Empty;
        private HashSet<long> groupNumbers = new HashSet<long>();

        /// <summary>
        /// The groups as the dialog has them: the stored groups read when it opened, with its
        /// changes.
        /// </summary>
        private readonly List<Group> groups = new List<Group>();

        /// <summary>
        /// The database writes of the changes made, run by SaveChanges.
        /// </summary>
        private readonly List<Action> pendingChanges = new List<Action>();
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Reads the groups and the products of the current class. A database without the
        /// product-list group gets it here (saved with the other changes).
        /// </summary>
        public GroupingDialogVM(MainVM mainVM)
        {
            this.mainVM = mainVM;
            ReadProducts();
            GroupProducts = new ObservableCollection<Product>();
            SelectedGroupProducts = new ObservableCollection<Product>();
            AddDatabaseGroupCmd = new CRelayCommand(param => AddDatabaseGroupCmdExecute());
            RemoveDatabaseGroupCmd = new CRelayCommand(param => RemoveDatabaseGroupCmdExecute());
            RenameDatabaseGroupCmd = new CRelayCommand(param => RenameDatabaseGroupCmdExecute());

            GroupFactory groupFactory = new GroupFactory();
            foreach (string id in mainVM.QbController.ReadAllIDs(GroupClassID, QbaseObjectType.Group).Keys)
            {
                Group group = groupFactory.GetGroupTemplate();
                if (mainVM.QbController.ReadGroup(GroupClassID, id, group))
                {
                    groups.Add(group);
                }
            }

            if (groups.All(g => g.IDNumber != ProductListGroupNumber))
            {
                Group productList = groupFactory.GetGroupTemplate();
                productList.IDNumber = ProductListGroupNumber;
                productList.Name = App.LocalStr("Grouping_ProductList");
                groups.Add(productList);
                pendingChanges.Add(() => mainVM.QbController.CreateGroup(productList));
            }

            ReadGroups();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// The tree; its one item is the root.
        /// </summary>
        public ObservableCollection<GroupVM> GroupVMs
        {
            get => PropertyValue(() => GroupVMs);
            set => SetPropertyValue(() => GroupVMs, value);
        }

        /// <summary>
        /// The products of the current class in the selected groups.
        /// </summary>
        public ObservableCollection<Product> GroupProducts
        {
            get => PropertyValue(() => GroupProducts);
            set => SetPropertyValue(() => GroupProducts, value);
        }

        /// <summary>
        /// The products selected in the product list.
        /// </summary>
        public ObservableCollection<Product> SelectedGroupProducts { get; set; }

        /// <summary>
        /// The products of the current class whose name holds the product filter.
        /// </summary>
        public IEnumerable<Product> FilteredProducts => classProducts.Where(product => product.Name.ToLower().Contains(ProductFilterString.ToLower()));

        /// <summary>
        /// The text typed in the product search.
        /// </summary>
        public string ProductFilterString { get; set; } = string.Empty;

        /// <summary>
        /// The group filter as typed, applied only when GroupFilterString is set.
        /// </summary>
        public string GroupFilterStringWithoutRefresh
        {
            get => groupFilterString;
            set => groupFilterString = value ?? string.Empty;
        }

        /// <summary>
        /// Shows only the groups whose name holds the text, with the groups they belong to.
        /// </summary>
        public string GroupFilterString
        {
            get => groupFilterString;
            set
            {
                groupFilterString = value ?? string.Empty;
                ReadGroups();
            }
        }

        /// <summary>
        /// The product chosen in the product search: its group becomes the selected one.
        /// </summary>
        public Product SelectedProduct
        {
            get => PropertyValue(() => SelectedProduct);
            set
            {
                SetPropertyValue(() => SelectedProduct, value);
                if (value != null)
                {
                    long groupNumber = GetGroupNumber(value);
                    GroupVM groupVM = AllGroupVMs().FirstOrDefault(g => g.DatabaseGroup.IDNumber == groupNumber)
                        ?? AllGroupVMs().First(g => g.DatabaseGroup.IDNumber == ProductListGroupNumber);
                    AllGroupVMs().ToList().ForEach(g => g.IsSelected = false);
                    IsSetFromViewModel = true;
                    groupVM.IsSelected = true;
                    DefineGroupProducts();
                }
            }
        }

        /// <summary>
        /// The group that products or a group are dropped on.
        /// </summary>
        public GroupVM DestinationGroupVM { get; set; }

        /// <summary>
        /// Set when the view model selects a group itself, so the view can bring it into view.
        /// </summary>
        public bool IsSetFromViewModel { get; set; }

        /// <summary>
        /// True when the last drag carried a group, false when it carried products.
        /// </summary>
        public bool IsLastDraggedObjectGroup { get; set; }

        /// <summary>
        /// True when groups are selected and none is the root or the product list.
        /// </summary>
        public bool IsRemoveDatabaseGroupEnabled
        {
            get => PropertyValue(() => IsRemoveDatabaseGroupEnabled);
            set => SetPropertyValue(() => IsRemoveDatabaseGroupEnabled, value);
        }

        public CRelayCommand AddDatabaseGroupCmd { get; }

        public CRelayCommand RemoveDatabaseGroupCmd { get; }

        public CRelayCommand RenameDatabaseGroupCmd { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Shows the products of the selected groups: the root shows every product, the product
        /// list the products of no other group, any other group its own products.
        /// </summary>
        public void DefineGroupProducts()
        {
            List<GroupVM> selectedGroups = AllGroupVMs().Where(g => g.IsSelected).ToList();
            GroupProducts = new ObservableCollection<Product>(classProducts.Where(product =>
            {
                long groupNumber = GetGroupNumber(product);
                return selectedGroups.Any(g => g.DatabaseGroup.IDNumber == RootGroupNumber
                    || g.DatabaseGroup.IDNumber == groupNumber
                    || (g.DatabaseGroup.IDNumber == ProductListGroupNumber && !groupNumbers.Contains(groupNumber)));
            }));
            IsRemoveDatabaseGroupEnabled = selectedGroups.Count > 0 && selectedGroups.All(g => !IsSpecialGroup(g));
        }

        /// <summary>
        /// Puts the products in the destination group (the product list when dropped on the
        /// root); they are saved on OK.
        /// </summary>
        public void MoveProductsToGroup(List<Product> products)
        {
            if (DestinationGroupVM == null)
            {
                return;
            }

            long groupNumber = DestinationGroupVM.DatabaseGroup.IDNumber == RootGroupNumber ? ProductListGroupNumber : DestinationGroupVM.DatabaseGroup.IDNumber;
            foreach (Product dropped in products)
            {
                // The dropped products are the light products of this dialog.
                Product product = classProducts.FirstOrDefault(p => p.ID == dropped.ID) ?? dropped;
                product.Attributes[ownerGroupName].SetValue(groupNumber);
                pendingChanges.Add(() => mainVM.QbController.SaveAttribute(product, new List<string> { ownerGroupName }));
            }

            DefineGroupProducts();
        }

        /// <summary>
        /// Makes the group belong to the destination (a top group when dropped on the root); it
        /// is saved on OK. A group is not moved into itself, below itself or into the product list.
        /// </summary>
        public void MoveGroupToAnotherGroup(GroupVM destinationGroupVM, GroupVM groupVM)
        {
            if (IsSpecialGroup(groupVM) || groupVM.Contains(destinationGroupVM)
                || destinationGroupVM.DatabaseGroup.IDNumber == ProductListGroupNumber || groupVM.Parent == destinationGroupVM)
            {
                return;
            }

            groupVM.DatabaseGroup.ParentGroupIDNumber = destinationGroupVM.DatabaseGroup.IDNumber == RootGroupNumber ? 0 : destinationGroupVM.DatabaseGroup.IDNumber;
            SaveGroup(groupVM);
            groupVM.Parent.Children.Remove(groupVM);
            groupVM.Parent = destinationGroupVM;
            destinationGroupVM.Children.Add(groupVM);
        }

        /// <summary>
        /// Removes the selected groups; their products and groups go to the group they belonged
        /// to (top groups' products to the product list), here as QbaseController.RemoveGroup
        /// does it in the database on OK.
        /// </summary>
        public void RemoveDatabaseGroupCmdExecute()
        {
            foreach (GroupVM groupVM in AllGroupVMs().Where(g => g.IsSelected && !IsSpecialGroup(g)).ToList())
            {
                Group removed = groupVM.DatabaseGroup;
                long parentNumber = removed.ParentGroupIDNumber;
                groups.Where(g => g.ParentGroupIDNumber == removed.IDNumber).ToList().ForEach(g => g.ParentGroupIDNumber = parentNumber);
                foreach (Product product in classProducts.Where(p => GetGroupNumber(p) == removed.IDNumber))
                {
                    product.Attributes[ownerGroupName].SetValue(parentNumber > 0 ? (object)parentNumber : null);
                }
                groups.Remove(removed);
                pendingChanges.Add(() => mainVM.QbController.RemoveGroup(removed));
            }

            ReadGroups();
        }

        /// <summary>
        /// Keeps a group whose name or place changed, to be saved on OK.
        /// </summary>
        public void SaveGroup(GroupVM groupVM)
        {
            Group group = groupVM.DatabaseGroup;
            pendingChanges.Add(() => mainVM.QbController.SaveGroup(group));
        }

        /// <summary>
        /// Writes the changes made in the dialog to the database (on OK), in the order they were
        /// made.
        /// </summary>
        public void SaveChanges()
        {
            pendingChanges.ForEach(change => change());
            pendingChanges.Clear();
        }

        /// <summary>
        /// Adds a group below the selected group (a top group when the root or the product list
        /// is selected, or nothing) and lets the user type its name.
        /// </summary>
        private void AddDatabaseGroupCmdExecute()
        {
            GroupVM parentVM = AllGroupVMs().FirstOrDefault(g => g.IsSelected && !IsSpecialGroup(g)) ?? GroupVMs[0];
            Group group = new GroupFactory().GetGroupTemplate();
            // The number is free in the database and among the groups added here (a number of a
            // group removed here is removed before the new group is created).
            group.IDNumber = mainVM.QbController.FindFirstFreeGroupNumber();
            while (groups.Any(g => g.IDNumber == group.IDNumber))
            {
                group.IDNumber++;
            }
            group.Name = App.LocalStr("Grouping_NewGroup");
            group.ParentGroupIDNumber = parentVM == GroupVMs[0] ? 0 : parentVM.DatabaseGroup.IDNumber;
            groups.Add(group);
            pendingChanges.Add(() => mainVM.QbController.CreateGroup(group));
            groupNumbers.Add(group.IDNumber);

            GroupVM groupVM = new GroupVM(group, parentVM, this);
            // The product list stays the root's last child.
            parentVM.Children.Insert(parentVM == GroupVMs[0] ? parentVM.Children.Count - 1 : parentVM.Children.Count, groupVM);
            AllGroupVMs().ToList().ForEach(g => g.IsSelected = false);
            groupVM.IsSelected = true;
            groupVM.IsInEditMode = true;
            DefineGroupProducts();
        }

        /// <summary>
        /// Lets the user type a new name for the selected group.
        /// </summary>
        private void RenameDatabaseGroupCmdExecute()
        {
            GroupVM groupVM = AllGroupVMs().FirstOrDefault(g => g.IsSelected && !IsSpecialGroup(g));
            if (groupVM != null)
            {
                groupVM.IsInEditMode = true;
            }
        }

        /// <summary>
        /// Builds the tree from the dialog's groups: the root, the top groups below it by name and
        /// the product list last, each group with the groups that belong to it. With a group
        /// filter, only the matching groups and the groups they belong to are shown.
        /// </summary>
        private void ReadGroups()
        {
            groupNumbers = new HashSet<long>(groups.Select(g => g.IDNumber));
            Group rootGroup = new Group { ClassID = GroupClassID, IDNumber = RootGroupNumber, Name = App.LocalStr("Grouping_AllProducts") };
            GroupVM rootVM = new GroupVM(rootGroup, null, this);
            AddChildren(rootVM, groups.Where(g => g.IDNumber != ProductListGroupNumber
                && (g.ParentGroupIDNumber == 0 || groups.All(parent => parent.IDNumber != g.ParentGroupIDNumber))).ToList(), groups);
            foreach (Group productList in groups.Where(g => g.IDNumber == ProductListGroupNumber))
            {
                rootVM.Children.Add(new GroupVM(productList, rootVM, this));
            }

            rootVM.IsSelected = true;
            GroupVMs = new ObservableCollection<GroupVM> { rootVM };
            DefineGroupProducts();
        }

        private void AddChildren(GroupVM parentVM, List<Group> children, List<Group> groups)
        {
            foreach (Group group in children.OrderBy(g => g.Name))
            {
                GroupVM groupVM = new GroupVM(group, parentVM, this);
                AddChildren(groupVM, groups.Where(g => g.ParentGroupIDNumber == group.IDNumber && g.IDNumber != ProductListGroupNumber).ToList(), groups);
                if (groupFilterString.Length == 0 || group.Name.ToLower().Contains(groupFilterString.ToLower()) || groupVM.Children.Count > 0)
                {
                    parentVM.Children.Add(groupVM);
                }
            }
        }

        /// <summary>
        /// Reads the products of the current class, with the groups they are in.
        /// </summary>
        private void ReadProducts()
        {
            classProducts = mainVM.QbController.ReadLightProducts(mainVM.CurrentClass.QbaseClass).OrderBy(product => product.Name).ToList();
        }

        private IEnumerable<GroupVM> AllGroupVMs()
        {
            return GroupVMs == null ? Enumerable.Empty<GroupVM>() : GroupVMs.SelectMany(Descendants);
        }

        private static IEnumerable<GroupVM> Descendants(GroupVM groupVM)
        {
            return new[] { groupVM }.Concat(groupVM.Children.SelectMany(Descendants));
        }

        private static bool IsSpecialGroup(GroupVM groupVM)
        {
            return groupVM.DatabaseGroup.IDNumber == RootGroupNumber || groupVM.DatabaseGroup.IDNumber == ProductListGroupNumber;
        }

        /// <summary>
        /// The number of the product's group; 0 for none.
        /// </summary>
        private static long GetGroupNumber(Product product)
        {
            return product.TryGetAttribute(ownerGroupName, out ProductAttribute group) && group.Value != null ? group.GetValue<long>() : 0;
        }
        #endregion Methods
    }
}
