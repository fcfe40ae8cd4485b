/*
 * Wraps a gas product in a variant view model. The constructor takes a template variant from a
 * factory and gives it the product's attributes and dimensions. It then builds view models for
 * them and a power supply view model. The list header reads and writes the product code attribute
 * and mirrors writes into the product's view model. Resetting works through the shared change
 * tracker, and summary validation turns power tab errors into tab and save button styles.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using PropertyChanged;
using System.Windows;


namespace GarnoNex.ViewModels.VariantViewModels
{
    public class GasVariantVM : VariantVM
    {
        private ProductVM productVM;
        private CheckChanges checkChanges;
        public GasVariantVM(ProductVM productVM, MainVM mainVM) : base(null, mainVM)
        {
            this.productVM = productVM;
            checkChanges = mainVM.CheckChanges;

            // The cast throws if the product view model does not hold a GasProduct.
            GasProduct product = (GasProduct)productVM.Product;

            VariantFactory f = new VariantFactory();
            Variant = f.GetVariantTemplate(4409160u, product, null);
            // Attributes and dimensions are set on the variant before the matching Set…VMs call
            // that follows each of them.
            Variant.Attributes = product.Attributes;
            SetAttributeVMs();

            //Dimensions
            Variant.Dimensions = product.Dimensions;
            SetDimensionVMs();

            PowerSupplyVM = new PowerSupplyVM(this);
        }

        [DependsOn("AttributeVMs")]
        public override string ListHeader
        {
            get
            {
                return AttributeVMs["ProductCodeALL"].GetValue<string>();
            }
            set
            {
                AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                NotifyPropertyChanged("ListHeader");
                // The same code is written to the product's attribute view model, so the product
                // and variant views show the same code.
                productVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
            }
        }        
        public PowerSupplyVM PowerSupplyVM { get; set; }

        public override void InitializeWithOriginalValues()
        {
            // Change checking is off while values are reverted and overall changes cleared. It is
            // turned back on before the current values are stored as the new originals.
            checkChanges.IsDisableChangeChecking = true;

            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            
            checkChanges.IsDisableChangeChecking = false;

            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();

            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
            checkChanges.IsDisableChangeChecking = false;
        }



        public override void CheckSummaryValidationErrors()
        {
            // The flag is cleared first so it ends true only when the power tab reports errors in
            // this pass.
            IsTabErrors = false;
            if (IsPowerTabValidationErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                IsTabErrors = true;
            }
            else
            {
                ValidationErrors = string.Empty;
                checkChanges.IsValid = true;
                PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            }
        }
    }
}
