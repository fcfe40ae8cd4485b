/*
 * Passes the product and main view model to ProductVM and declares no members of its own.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class DistributionBoxProductVM:ProductVM
    {
        public DistributionBoxProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {

        }
    }
}
