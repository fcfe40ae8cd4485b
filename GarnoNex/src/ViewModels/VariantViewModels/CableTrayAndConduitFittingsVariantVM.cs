/*
 * View model for the variant of a cable tray and conduit fitting product. It edits the product's
 * "angleSet" attribute as a list of AngleSetVM rows and writes each change back into the product.
 * It drives the add, remove and clear row actions, and the tab and save-button error styling. The
 * constructor must build the rows before CheckIfButtonsEnabled runs. The product-code header is
 * kept the same on the variant and on the product view model.
 */
using System.Collections.ObjectModel;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public sealed class CableTrayAndConduitFittingsVariantVM : CodeStructVariantVM
    {
        private CableTrayAndConduitFittingsProductVM cableTrayAndConduitFittingsProductVM;
        /// <summary>
        /// Hides the base member of the same name with the typed product, so attribute access here
        /// goes to the cable tray product.
        /// </summary>
        private new CableTrayAndConduitFittingsProduct product;
        private new CheckChanges checkChanges;
        public CableTrayAndConduitFittingsVariantVM(ProductVM productVM, MainVM mainVM)
            : base(productVM, mainVM)
        {
            this.cableTrayAndConduitFittingsProductVM = productVM as CableTrayAndConduitFittingsProductVM;
            if (this.cableTrayAndConduitFittingsProductVM != null)
            {
                this.product = (CableTrayAndConduitFittingsProduct)this.cableTrayAndConduitFittingsProductVM.Product;
            }
            // The variant edited here is always the product's first variant.
            CableTrayAndConduitFittingsVariant variant = (CableTrayAndConduitFittingsVariant)this.product.Variants[0];
            this.Variant = variant;
            this.checkChanges = mainVM.CheckChanges;
            this.ClearAngleSetRows
                = new CRelayCommand(param => this.ClearAngleSetListExecute());
            // Rows are built before the button check, and SelectedAngleRow is still null here, so
            // the remove button starts disabled.
            this.SetVariantViewModels();
            this.SetAttributeVMs();
            this.CheckIfButtonsEnabled();
        }

        public override string ListHeader
        {
            get => this.AttributeVMs["ProductCodeALL"].GetValue<string>();
            // Writes the code to both the variant's and the product view model's attribute so the
            // list header and the product stay the same.
            set
            {
                this.AttributeVMs["ProductCodeALL"].SetValue(value, false);
                this.NotifyPropertyChanged("ListHeader");
                this.cableTrayAndConduitFittingsProductVM.AttributeVMs["ProductCodeALL"].SetValue(value, false);
            }
        }

        /// <summary>
        /// True only when the product's class ID equals this constant.
        /// </summary>
        public bool IsElbow => this.product.ClassID == 6242882u;

        public bool IsNegativeValueErrors { get; set; }

        public bool IsAngleSetValidationErrors { get; set; }
        public bool IsRemoveAngleSetRowEnabled
        {
            get => this.PropertyValue(() => IsRemoveAngleSetRowEnabled);
            set => this.SetPropertyValue(() => IsRemoveAngleSetRowEnabled, value);
        }
        public AngleSetVM SelectedAngleRow
        {
            get => this.PropertyValue(() => SelectedAngleRow);
            set => this.SetPropertyValue(() => SelectedAngleRow, value);
        }
        public ObservableCollection<AngleSetVM> AngleSetVMs { get; set; }
        public CRelayCommand ClearAngleSetRows { get; set; }
        public override void InitializeWithOriginalValues()
        {
            // Change checking is off while values are restored, so the restore itself is not
            // recorded as user changes; originals are then stored again from the restored state.
            this.checkChanges.IsDisableChangeChecking = true;
            this.checkChanges.ReturnToOriginalValues();
            this.checkChanges.ClearOverallChanges();
            this.checkChanges.IsDisableChangeChecking = false;
            this.checkChanges.StoreOriginalProductValues();
            this.checkChanges.StoreOriginalVariantValues();

            this.MainVM.CurrentProductVM.CurrentVariantLightVM = this.MainVM.CurrentProductVM.VariantLightVMs[0];
        }

        public override void CheckSummaryValidationErrors()
        {
            this.IsTabErrors = false;
            // Errors outside the tabs start from the negative-weight flag only.
            this.IsErrorsOutsideTabs = this.IsWeightNegativeError;
            // Variant Tabs
            // Pressure tab
            if (this.IsNegativeValueErrors)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                this.IsTabErrors = true;
            }
            else
            {
                this.ValidationErrors = string.Empty;
                this.checkChanges.IsValid = true;
                this.PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            }
            // Product Tabs
            if (this.IsErrorsOutsideTabs)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else if (this.IsTabErrors == false)
            {
                this.ValidationErrors = string.Empty;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                this.checkChanges.IsValid = true;
            }
        }
        public void AddAngleSetRow()
        {
            // New rows start at angle 0.
            AngleSetVM angleSetItem = new AngleSetVM(this, 0);
            this.AngleSetVMs.Add(angleSetItem);
            this.UpdateAngleSet();
            this.checkChanges.CheckAttributeChanges();
            this.IsRemoveAngleSetRowEnabled = false;
        }
        public void RemoveAngleSetRow(AngleSetVM angleSetVm)
        {
            if (this.SelectedAngleRow != null
                && this.IsRemoveAngleSetRowEnabled)
            {
                // Index is taken before removal so the selection can move to the row that takes
                // its place.
                int index = this.AngleSetVMs.IndexOf(this.SelectedAngleRow);
                this.AngleSetVMs.Remove(angleSetVm);
                // The list never stays empty: removing the last row leaves a single 0 row.
                if (this.AngleSetVMs.Count == 0)
                {
                    AngleSetVM angleSetItem = new AngleSetVM(this, 0);
                    this.AngleSetVMs.Add(angleSetItem);
                }
                this.UpdateAngleSet();
                this.checkChanges.CheckAttributeChanges();
                if (this.AngleSetVMs.Count > 0)
                {
                    // Example: with three rows and index 2 removed, two rows remain, so the last
                    // row (index 1) is selected.
                    if (this.AngleSetVMs.Count > index)
                    {
                        this.SelectedAngleRow = this.AngleSetVMs[index];
                    }
                    else
                    {
                        this.SelectedAngleRow = this.AngleSetVMs[this.AngleSetVMs.Count - 1];
                    }
                }
                this.CheckIfButtonsEnabled();
            }
        }
        public void ClearAngleSetListExecute()
        {
            this.AngleSetVMs.Clear();
            // Leaves exactly one 0 row and pushes it to the product through AddAngleSetRow.
            this.AddAngleSetRow();
        }
        public void UpdateAngleSet()
        {
            // Replaces the whole attribute with the rows' angles in row order; callers run it
            // after each collection change so the product matches the grid.
            this.product.Attributes["angleSet"].SetValue<List<short>>(this.AngleSetVMs.Select(x => x.AngleSet).ToList());
        }
        public void CheckIfButtonsEnabled()
        {
            // AngleSetVMs stays null when the product has no "angleSet" attribute.
            if (this.AngleSetVMs != null)
            {
                // Removing needs a selection and at least two rows, so the last remaining row
                // cannot be removed through this path.
                this.IsRemoveAngleSetRowEnabled = this.AngleSetVMs.Count > 1 && this.SelectedAngleRow != null;
            }
        }
        public override void SelectStartingTab(int nextTab)
        {
            base.SelectStartingTab(nextTab);

            // Picks the second tab when technical data is shown, otherwise the dimensions tab,
            // overriding the base selection.
            if (this.cableTrayAndConduitFittingsProductVM.IsTechnicalDataTabVisible)
            {
                this.IsSecondTabSelected = true;
            }
            else
            {
                this.IsDimensionsTabSelected = true;
            }
        }
        protected override string OnValidate(string propertyName)
        {
            // No per-property messages; errors are reported through the flags read by
            // CheckSummaryValidationErrors.
            return string.Empty;
        }
        private void SetVariantViewModels()
        {
            if (this.product.Attributes.ContainsKey("angleSet"))
            {
                this.AngleSetVMs = new ObservableCollection<AngleSetVM>();
                // Each stored angle becomes one row in stored order.
                this.product.Attributes["angleSet"].GetValue<List<short>>()
                    .ForEach(x => this.AngleSetVMs.Add(new AngleSetVM(this, x)));
                if (this.AngleSetVMs.Count == 0)
                {
                    this.AngleSetVMs.Add(new AngleSetVM(this, 0));
                }
            }
        }
    }
}
