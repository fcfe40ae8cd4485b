/*
 * Shared base for fitting variant view models that edit a product's list of angle rows. The
 * constructor takes the product and its first variant from the product view model, but only when
 * their types match the generic parameters. Adding or removing a row rewrites the product's
 * "angleSet" attribute from the rows' AngleSet values, in row order, and then runs the shared
 * change check. Subclasses supply row creation, button state and the list header.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public abstract class FittingsVariantVMBase<AngleSetVMType, ProductType, VariantType> : CodeStructVariantVM, IAngleSetParent
        where AngleSetVMType : AngleSetVMBase
        where ProductType : CodeStructProduct
        where VariantType : Variant
    {
        /// <summary>
        /// Set only when the product view model's product is a ProductType.
        /// </summary>
        public ProductType Product{ get; private set;}
        public CheckChanges CheckChanges { get; private set; }
        private AngleSetVMType _selectedAngleRow;
        public AngleSetVMType SelectedAngleRow
        {
            get => _selectedAngleRow;
            set => SetAndRaise(ref _selectedAngleRow, value, "SelectedAngleRow");
        }

        private bool _isRemoveAngleSetRowEnabled;
        public bool IsRemoveAngleSetRowEnabled
        {
            get => _isRemoveAngleSetRowEnabled;
            set => SetAndRaise(ref _isRemoveAngleSetRowEnabled, value, "IsRemoveAngleSetRowEnabled");
        }

        private bool _angleSetHasValidationErrors;
        public bool AngleSetHasValidationErrors
        {
            get => _angleSetHasValidationErrors;
            set => SetAndRaise(ref _angleSetHasValidationErrors, value, "AngleSetHasValidationErrors");
        }
        public abstract override string ListHeader { get; set; }
        public ObservableCollection<AngleSetVMType> AngleSetVMs { get; set; } = new ObservableCollection<AngleSetVMType>();

        public FittingsVariantVMBase(ProductVM productVM, MainVM mainVM) : base(productVM, mainVM)
        {
            CheckChanges = mainVM.CheckChanges;
            if (productVM.Product is ProductType product) Product = product;
            // Variant is replaced only if the product's first variant is a VariantType; an empty
            // variant list leaves the value the base constructor set.
            if (Product.Variants.FirstOrDefault() is VariantType variant) Variant = variant;
        }

        public abstract void SetVariantViewModels();

        /// <summary>
        /// The new row uses CreateNew's default angle of 0. The attribute is rewritten before the
        /// change check, so the check compares the updated list. Removal is switched off after each
        /// add.
        /// </summary>
        public virtual void AddAngleSetRow()
        {
            AngleSetVMType newRow = CreateNew();
            AngleSetVMs.Add(newRow);
            UpdateAngleSet();
            CheckChanges.CheckAttributeChanges();
            IsRemoveAngleSetRowEnabled = false;
        }

        /// <summary>
        /// Acts only when a row is selected and removal is enabled. The list never ends empty,
        /// because if the last row goes, a fresh row with angle 0 takes its place. Selection then
        /// moves to the same index, or to the last row if that index is past the end; e.g. removing
        /// index 2 of 3 rows selects index 1.
        /// </summary>
        public void RemoveAngleSetRow(AngleSetVMBase angleSetVm)
        {
            if (SelectedAngleRow != null && IsRemoveAngleSetRowEnabled)
            {
                // The index is taken before removal, because afterwards the selected row may no
                // longer be in the list.
                int selectedIndex = AngleSetVMs.IndexOf(SelectedAngleRow);

                AngleSetVMs.Remove(angleSetVm as AngleSetVMType);

                if (AngleSetVMs.Count == 0)
                {
                    var newRow = CreateNew();
                    AngleSetVMs.Add(newRow);
                }

                UpdateAngleSet();
                CheckChanges.CheckAttributeChanges();

                if (AngleSetVMs.Count > 0)
                {
                    if (AngleSetVMs.Count > selectedIndex)
                    {
                        SelectedAngleRow = AngleSetVMs[selectedIndex];
                    }
                    else
                    {
                        SelectedAngleRow = AngleSetVMs[AngleSetVMs.Count-1];
                    }
                }

                CheckIfButtonsEnabled();
            }
        }
        /// <summary>
        /// Replaces the whole "angleSet" attribute value with a new list of the rows' AngleSet
        /// objects, in row order.
        /// </summary>
        public virtual void UpdateAngleSet()
        {
            Product.Attributes["angleSet"].SetValue(AngleSetVMs.Select(x => x.AngleSet).ToList());
        }

        /// <summary>
        /// Runs the main view model's shared attribute change check.
        /// </summary>
        public void CheckAttributeChanges()
        {
            MainVM.CheckChanges.CheckAttributeChanges();
        }

        /// <summary>
        /// Subclasses build a row here; the angle defaults to 0 when it is omitted.
        /// </summary>
        public abstract AngleSetVMType CreateNew(short angle = 0);

        public abstract void CheckIfButtonsEnabled();

    }
}
