/*
 * Wraps an accessories variant for editing and keeps its product code, validation state and change
 * tracking in step with the main view model. A variant is built in one of two ways: from a product
 * view model, when a new variant is made from the product's template, attributes and dimensions,
 * or from an existing AccessoriesVariant. Only the first way keeps a link back to the product view
 * model. The shared CheckChanges object from MainVM carries the validity flag and the stored
 * original values that the methods here read and reset.
 */
namespace GarnoNex.ViewModels.VariantViewModels
{
    using System.Windows;
    using MCDatabaseController.Models.Products;
    using MCDatabaseController.Models.Variants;
    using MCDatabaseController.QbaseHandlers;
    using ViewModels.GeneralViewModels;
    using ViewModels.ProductViewModels;

    public class AccessoriesVariantVM : VariantVM
    {
        private readonly ProductVM productVM;
        private readonly CheckChanges checkChanges;

        /// <summary>
        /// Builds a new variant for the given product: the base gets no variant, and the template
        /// from VariantFactory fills it in. The attributes and dimensions are assigned before their
        /// view models are built, so those view models show the product's values.
        /// </summary>
        public AccessoriesVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {
            this.productVM = productVM;
            this.checkChanges = mainVM.CheckChanges;
            var product = (AccessoriesProduct)productVM.Product;
            VariantFactory variantFactory = new VariantFactory();
            Variant = variantFactory.GetVariantTemplate(5522241, product);
            Variant.Attributes = product.Attributes;
            SetAttributeVMs();
            Variant.Dimensions = product.Dimensions;
            this.SetDimensionVMs();
        }

        /// <summary>
        /// Wraps an existing variant, so productVM stays null and ListHeader edits reach only this
        /// variant.
        /// </summary>
        public AccessoriesVariantVM(AccessoriesVariant variant, MainVM mainVM)
            : base(variant, mainVM)
        {
            this.checkChanges = mainVM.CheckChanges;
        }

        /// <summary>
        /// The list header is the variant's ProductCodeALL attribute.
        /// </summary>
        public override string ListHeader
        {
            get
            {
                return this.AttributeVMs["ProductCodeALL"].GetValue<string>();
            }

            set
            {
                // If the variant came from a product, the same code is also written to the
                // product's ProductCodeALL attribute so both show the same value.
                if (this.productVM is not null)
                {
                    this.AttributeVMs["ProductCodeALL"].SetValue(value, false);
                    this.NotifyPropertyChanged("ListHeader");
                    this.productVM.AttributeVMs["ProductCodeALL"].SetValue(value, false);
                }
                else
                {
                    this.AttributeVMs["ProductCodeALL"].SetValue(value, false);
                    this.NotifyPropertyChanged("ListHeader");
                }
            }
        }

        /// <summary>
        /// Decides whether saving is allowed and styles the save button to match.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            this.IsTabErrors = false;
            // Tab errors are cleared just above, so only a negative weight makes the variant
            // invalid; otherwise the else branch always runs and marks it valid.
            this.IsErrorsOutsideTabs = this.IsWeightNegativeError;
            if (this.IsErrorsOutsideTabs)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else if (!this.IsTabErrors)
            {
                this.ValidationErrors = string.Empty;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                this.checkChanges.IsValid = true;
            }
        }

        /// <summary>
        /// Discards edits and makes the restored values the new baseline for change tracking.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // Change checking is off while values are restored, so reverting is not counted as a
            // user edit.
            this.checkChanges.IsDisableChangeChecking = true;
            this.checkChanges.ClearOverallChanges();
            this.checkChanges.ReturnToOriginalValues();
            this.checkChanges.IsDisableChangeChecking = false;
            this.MainVM.DiagramControl.DrawDiagram(this);
            // The originals are stored again after the revert and redraw, so later comparisons
            // start from the restored state.
            this.checkChanges.StoreOriginalProductValues();
            this.checkChanges.StoreOriginalVariantValues();
            // Selects the first light variant, so at least one must exist.
            this.MainVM.CurrentProductVM.CurrentVariantLightVM = this.MainVM.CurrentProductVM.VariantLightVMs[0];
            this.checkChanges.IsDisableChangeChecking = false;
        }
    }
}
