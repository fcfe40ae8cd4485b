/*
 * Three-port valve product view model that keeps a typed reference to its product. Its
 * InitializeIncludedViewModels override only calls the base.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using GarnoNex.Interfaces;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class ThreePortValveProductVM : ProductVM
    {
        private ThreePortValveProduct threePortValveProduct;
        private bool disableCheck = false;
        public ThreePortValveProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            // Null when the product passed in is not a ThreePortValveProduct.
            this.threePortValveProduct = product as ThreePortValveProduct;
        }
        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
        }
    }
}
