/*
 * Sewer component product view model that adds nothing to ProductVM. Its constructor passes the
 * product and main view model straight to the base.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class SewerComponentProductVM : ProductVM
    {
        public SewerComponentProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
        }
    }
}
