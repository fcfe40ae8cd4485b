/*
 * Provides the shared view-model logic for electrical fitting variants on top of the fittings
 * variant base, using the CheckChanges instance held by MainVM. The constructor builds the
 * angle-set rows from the product's "angleSet" attribute, then the attribute view models, then the
 * remove-button state, in that order. The product code shown as the list header is written both
 * here and on the product view model. Validation combines negative-value errors from the pressure
 * tab with weight errors outside the tabs, and the result sets CheckChanges.IsValid, the tab style
 * and the save-button style.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System;
using System.Collections.Generic;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public abstract class ElectricalFittingsVariantVMBase<ProductType, VariantType, AngleSetVMType> : FittingsVariantVMBase<AngleSetVMType, ProductType, VariantType>
                                                                            where ProductType : ElectricalFittingProductBase
                                                                            where VariantType : Variant
                                                                            where AngleSetVMType : ElectricalAngleSetVM<ProductType, VariantType>
    {
        private CheckChanges checkChanges;

        public CableTrayAndConduitFittingsProductVM ProductVM { get; private set; }

        /// <summary>
        /// The setter writes the code into this variant's attributes and the product view model's
        /// attributes, but raises a change notification only on this view model.
        /// </summary>
        public override string ListHeader
        {
            get => AttributeVMs["ProductCodeALL"].GetValue<string>();
            set
            {
                AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                base.NotifyPropertyChanged(nameof(ListHeader));
                ProductVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
            }
        }

        /// <summary>
        /// True only when the product's ClassID equals this fixed class ID.
        /// </summary>
        public bool IsElbow => Product.ClassID == 6242882u;

        public bool IsNegativeValueErrors { get; set; }

        public bool IsAngleSetValidationErrors { get; set; }

        public CRelayCommand ClearAngleSetRows { get; set; }

        public ElectricalFittingsVariantVMBase(ProductVM productVM, MainVM mainVM) : base(productVM, mainVM)
        {
            // Expects a CableTrayAndConduitFittingsProductVM; for any other type the `as` cast
            // leaves ProductVM null, and ListHeader's setter and SelectStartingTab read it.
            ProductVM = productVM as CableTrayAndConduitFittingsProductVM;
            checkChanges = mainVM.CheckChanges;

            ClearAngleSetRows = new CRelayCommand(param => ClearAngleSetListExecute());

            SetVariantViewModels();
            SetAttributeVMs();
            CheckIfButtonsEnabled();
        }

        public override void CheckIfButtonsEnabled()
        {
            if (AngleSetVMs != null)
            {
                // Removal needs a selected row and at least two rows, so removing a row always
                // leaves at least one.
                IsRemoveAngleSetRowEnabled = AngleSetVMs.Count > 1 && SelectedAngleRow != null;
            }
        }

        public override void CheckSummaryValidationErrors()
        {
            // Re-reads MainVM.CheckChanges so the validity flag is written to the instance MainVM
            // holds now.
            checkChanges = MainVM.CheckChanges;
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            // Example: negative values and no weight error gives IsTabErrors true, so the else
            // branch below leaves IsValid false. No negative values but a weight error gives true
            // here, then false below.
            if (IsNegativeValueErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                IsTabErrors = true;
            }
            else
            {
                ValidationErrors = string.Empty;
                checkChanges.IsValid = true;
                PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            }



            // Errors outside the tabs override the outcome above; otherwise the ok state is
            // reapplied only when no tab error was found.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }

        }

        public void ClearAngleSetListExecute()
        {
            // Adding one empty row after clearing keeps the list at one row, matching the rule in
            // SetVariantViewModels.
            AngleSetVMs.Clear();
            AddAngleSetRow();
        }

        public override void InitializeWithOriginalValues()
        {
            // Change checking is off during the revert so restoring values is not recorded as user
            // edits; the snapshots are taken once it is back on.
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();

            checkChanges.IsDisableChangeChecking = false;
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            // Selects the first light variant; this throws if VariantLightVMs is empty.
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
        }

        public override void SelectStartingTab(int nextTab)
        {
            base.SelectStartingTab(nextTab);
            if (ProductVM.IsTechnicalDataTabVisible)
            {
                IsSecondTabSelected = true;
            }
            else
            {
                IsDimensionsTabSelected = true;
            }
        }

        protected override string OnValidate(string propertyName)
        {
            // Returns no per-property messages; errors are reported through the flags handled in
            // CheckSummaryValidationErrors.
            return String.Empty;
        }

        public override void SetVariantViewModels()
        {
            // ANGLE SET
            if (Product.Attributes.ContainsKey("angleSet"))
            {
                // Runs only when the attribute exists; without it the existing rows are left
                // untouched.
                AngleSetVMs.Clear();
                // Each stored angle becomes one row, in list order; for example, [45, 90] gives
                // two rows.
                Product.Attributes["angleSet"].GetValue<List<short>>().ForEach(x => AngleSetVMs.Add(CreateNew(x)));

                // Add empty row to ensure at least one instance exists
                if (AngleSetVMs.Count == 0)
                {
                    AngleSetVMs.Add(CreateNew(0));
                }
            }
        }
    }
}
