namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A balancing valve (class 5920328). Its valve type is kept by name in the deviceType
    /// attribute.
    /// </summary>
    public class BalancingValveProduct : Product
    {
        /// <summary>
        /// The kinds of balancing valve.
        /// </summary>
        public enum ValveType
        {
            BalancingValve,
            PressureIndependentValve,
            ConstantPressureValve,
            STAD_DN125
        }

        /// <summary>
        /// The valve type; a product without one is a plain balancing valve.
        /// </summary>
        public ValveType SelectedValveType
        {
            get { return GetDeviceType(ValveType.BalancingValve); }
            set { SetDeviceType(value); }
        }
    }
}
