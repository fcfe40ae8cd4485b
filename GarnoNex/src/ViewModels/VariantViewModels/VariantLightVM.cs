using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// An entry of a product's variant list: a variant, or, for a product that is not in sizing
    /// mode 2 and so is edited as one variant, the product itself.
    /// </summary>
    public class VariantLightVM : BaseVM
    {
        private readonly MainVM mainVM;

        /// <summary>
        /// An entry for a variant of the product.
        /// </summary>
        public VariantLightVM(Variant variant, MainVM mainVM)
        {
            Variant = variant;
            this.mainVM = mainVM;
        }

        /// <summary>
        /// The entry of a product that is edited as one variant.
        /// </summary>
        public VariantLightVM(Product product, MainVM mainVM)
        {
            Variant = product;
            this.mainVM = mainVM;
        }

        /// <summary>
        /// The variant, or the product edited as one variant.
        /// </summary>
        public BaseElement Variant { get; }

        /// <summary>
        /// The main view model.
        /// </summary>
        public MainVM MainVM => mainVM;

        /// <summary>
        /// The code the variant list shows (attribute ProductCodeALL), or the name when there is no
        /// code.
        /// </summary>
        public string ListHeader
        {
            get
            {
                return Variant.TryGetAttribute("ProductCodeALL", out ProductAttribute code) && !string.IsNullOrEmpty(code.GetValue<string>())
                    ? code.GetValue<string>()
                    : Variant.Name;
            }
        }

        /// <summary>
        /// Tells the variant list that the code has changed.
        /// </summary>
        public void NotifyListHeader()
        {
            NotifyPropertyChanged(nameof(ListHeader));
        }
    }
}
