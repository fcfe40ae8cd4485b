using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// A balancing valve product. Its valve type (kept in the product's deviceType attribute)
    /// decides what its variants edit: a plain or pressure independent valve has an adjustment
    /// table of two rows or more (and a pressure independent valve its flow limits), a constant
    /// pressure valve works automatically and has its own data.
    /// </summary>
    public class BalancingValveProductVM : ProductVM
    {
        public BalancingValveProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
        }

        /// <summary>
        /// The balancing valve product.
        /// </summary>
        public BalancingValveProduct BalancingValveProduct => Product as BalancingValveProduct;

        /// <summary>
        /// The valve type; a product that is no balancing valve counts as a plain valve.
        /// Setting it writes the type into the product and shows the properties it decides.
        /// </summary>
        public BalancingValveProduct.ValveType SelectedValveType
        {
            get => BalancingValveProduct?.SelectedValveType ?? BalancingValveProduct.ValveType.BalancingValve;
            set
            {
                if (BalancingValveProduct == null || BalancingValveProduct.SelectedValveType == value)
                {
                    return;
                }
                BalancingValveProduct.SelectedValveType = value;
                NotifyValveTypeProperties();
                if (CheckChanges != null && !CheckChanges.IsDisableChangeChecking)
                {
                    CheckChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// A pressure independent valve: it keeps the flow it is set to whatever the pressure
        /// difference, within its flow limits.
        /// </summary>
        public bool IsPressureIndependentValve => SelectedValveType == BalancingValveProduct.ValveType.PressureIndependentValve;

        /// <summary>
        /// A constant (differential) pressure valve.
        /// </summary>
        public bool IsConstantPressureValve => SelectedValveType == BalancingValveProduct.ValveType.ConstantPressureValve;

        public bool IsNotConstantPressureValve => !IsConstantPressureValve;

        /// <summary>
        /// A valve whose adjustment table is edited: a plain balancing valve (STAD DN125 too) or a
        /// pressure independent valve.
        /// </summary>
        public bool IsNormalOrPressureIndependentValve => !IsConstantPressureValve;

        /// <summary>
        /// A valve that balances by itself (the constant pressure valve): its table has a single
        /// row, so the check for a minimum number of adjustment rows does not apply to it.
        /// </summary>
        public bool IsAutomaticBalancingValve => !IsNormalOrPressureIndependentValve;

        /// <summary>
        /// Raises the change of every property the valve type decides.
        /// </summary>
        private void NotifyValveTypeProperties()
        {
            NotifyPropertyChanged(nameof(SelectedValveType));
            NotifyPropertyChanged(nameof(IsPressureIndependentValve));
            NotifyPropertyChanged(nameof(IsConstantPressureValve));
            NotifyPropertyChanged(nameof(IsNotConstantPressureValve));
            NotifyPropertyChanged(nameof(IsNormalOrPressureIndependentValve));
            NotifyPropertyChanged(nameof(IsAutomaticBalancingValve));
        }
    }
}
