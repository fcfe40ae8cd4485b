/*
 * Wraps a fire seal product as an editable variant view model whose validity depends only on
 * weight errors. Built from a product view model, it creates a template variant from the factory,
 * takes the product's attributes and dimensions, and keeps the product code mirrored to the
 * product view model. Built from an existing variant, it has no product view model, and the
 * product code is stored only locally.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.QbaseHandlers;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class FireSealVariantVM : VariantVM
    {
        /// <summary>
        /// Set only by the product-based constructor; in the variant-based constructor it stays
        /// null, which selects the local-only branch of ListHeader.
        /// </summary>
        ProductVM productVM;
        private CheckChanges checkChanges;

        /// <summary>
        /// Passes null to the base constructor and assigns Variant afterwards from the factory
        /// template.
        /// </summary>
        public FireSealVariantVM(ProductVM productVM, MainVM mainVM) : base(null, mainVM)
        {
            this.productVM = productVM;
            checkChanges = mainVM.CheckChanges;

            var fireSealProduct = (FireSealProduct)productVM.Product;
            VariantFactory variantFactory = new VariantFactory();
            Variant = variantFactory.GetVariantTemplate(5526342u, fireSealProduct, null);
            // Attributes must be set before SetAttributeVMs, and dimensions before
            // SetDimensionVMs, because each builds its view models from the values present at that
            // moment.
            Variant.Attributes = fireSealProduct.Attributes;
            SetAttributeVMs();
            Variant.Dimensions = fireSealProduct.Dimensions;
            SetDimensionVMs();
        }

        public FireSealVariantVM(FireSealVariant variant, MainVM mainVM) : base(variant, mainVM)
        {
            checkChanges = mainVM.CheckChanges;
        }

        #region PROPERTIES
        public override string ListHeader
        {
            get => AttributeVMs["ProductCodeALL"].GetValue<string>();

            set
            {
                if (productVM != null)
                {
                    AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                    base.NotifyPropertyChanged(nameof(ListHeader));
                    productVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                }
                else
                {
                    AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                    base.NotifyPropertyChanged(nameof(ListHeader));
                }
            }
        }
        #endregion

        public override void CheckSummaryValidationErrors()
        {
            // Nothing here sets IsTabErrors, so only IsWeightNegativeError decides the outcome.
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }

        }

        public override void InitializeWithOriginalValues()
        {
            checkChanges.IsDisableChangeChecking = true;
            // Runs with change checking off so the revert is not recorded; checking is switched
            // back on before the diagram is redrawn and the new originals are stored.
            checkChanges.ClearOverallChanges();
            checkChanges.ReturnToOriginalValues();
            checkChanges.IsDisableChangeChecking = false;

            MainVM.DiagramControl.DrawDiagram(this);
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            // Selects the first light variant; this throws if VariantLightVMs is empty.
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
            checkChanges.IsDisableChangeChecking = false;
        }
    }
}
