/*
 * Presents a product to the view as a mixing valve, holding a typed reference when the product is
 * a MixingValveProduct; any other behaviour, including setting up included view models, comes from
 * ProductVM.
 */
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views;
using GarnoNex.Views.Dialog;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using Product = MCDatabaseController.Models.Product;

namespace GarnoNex.ViewModels.ProductViewModels
{
#pragma warning disable CS0659, CS0661

    public class MixingValveProductVM : ProductVM
    {
        private MixingValveProduct mixingValveProduct;
        private bool disableCheck;

        public MixingValveProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            // The field is null when the product is not a MixingValveProduct.
            mixingValveProduct = product as MixingValveProduct;
        }

        /// <summary>
        /// Adds no steps of its own, so included view models are set up exactly as ProductVM does.
        /// </summary>
        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
        }
    }
}
