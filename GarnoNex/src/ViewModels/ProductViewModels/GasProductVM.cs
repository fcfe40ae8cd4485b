/*
 * Gas products get the shared ProductVM behaviour unchanged; the constructor only forwards the
 * product and MainVM.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class GasProductVM : ProductVM
    {
        public GasProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {

        }
    }
}
