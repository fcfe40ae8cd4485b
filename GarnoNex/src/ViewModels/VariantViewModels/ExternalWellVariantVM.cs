/*
 * Builds the editing model for an external-well variant. It either fills a new variant from a
 * factory template with the product's attribute and dimension collections, or takes an existing
 * variant. The change tracker shared through MainVM holds Save validity, which here depends only
 * on the weight error. It is reset and given new original values when those values are restored.
 */
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class ExternalWellVariantVM : VariantVM
    {
        #region fields
        private CheckChanges checkChanges;
        /// <summary>
        /// The owning product view model. Only the product constructor sets it, so it stays null
        /// for an existing variant.
        /// </summary>
        private ProductVM productVM;
        #endregion fields
        #region constructors 
        /// <summary>
        /// productVM must hold an ExternalWellProduct, or the cast throws. SetAttributeVMs and
        /// SetDimensionVMs run after each assignment, so the view models reflect the product's
        /// values.
        /// </summary>
        public ExternalWellVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {
            checkChanges = mainVM.CheckChanges;
            this.productVM = productVM;

            ExternalWellProduct product = (ExternalWellProduct)productVM.Product;

            VariantFactory factory = new VariantFactory();
            this.Variant = factory.GetVariantTemplate(5721939, product);
            this.Variant.Attributes = product.Attributes;
            SetAttributeVMs();

            this.Variant.Dimensions = product.Dimensions;
            SetDimensionVMs();
        }

        public ExternalWellVariantVM(ExternalWellVariant variant, MainVM mainVM)
            : base(variant, mainVM)
        {
            checkChanges = mainVM.CheckChanges;
        }
        #endregion constructors

        #region properties
        public override string ListHeader
        {
            get
            {
                return this.AttributeVMs["ProductCodeALL"].GetValue<string>();
            }
            set
            {
                // Both branches update the variant's code. The same value is copied to the product
                // only when there is an owning product.
                if (productVM != null)
                {
                    this.AttributeVMs["ProductCodeALL"].SetValue<string>(value);
                    this.NotifyPropertyChanged("ListHeader");
                    this.productVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value);
                }
                else
                {
                    this.AttributeVMs["ProductCodeALL"].SetValue<string>(value);
                    this.NotifyPropertyChanged("ListHeader");
                }

            }
        }
        #endregion properties

        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                // IsTabErrors was just set to false, so this branch always runs when there is no
                // weight error.
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }
        }

        public override void InitializeWithOriginalValues()
        {
            // Change checking is off while values are restored, so the restore is not recorded as
            // edits. The restored values then become the new originals, and selecting entry 0
            // needs VariantLightVMs to hold at least one item.
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ClearOverallChanges();
            checkChanges.ReturnToOriginalValues();
            checkChanges.IsDisableChangeChecking = false;
            MainVM.DiagramControl.DrawDiagram(this);
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
        }
    }
}
