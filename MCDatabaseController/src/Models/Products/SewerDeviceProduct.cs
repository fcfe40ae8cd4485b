namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A sewer device (class 5719635). Its kind is kept by name in the deviceType attribute.
    /// </summary>
    public class SewerDeviceProduct : Product
    {
        /// <summary>
        /// The kinds of sewer device.
        /// </summary>
        public enum SewerDeviceType
        {
            FloorDrain,
            SewerPoint
        }

        /// <summary>
        /// The kind; a product without one is a floor drain.
        /// </summary>
        public SewerDeviceType DeviceType
        {
            get { return GetDeviceType(SewerDeviceType.FloorDrain); }
            set { SetDeviceType(value); }
        }
    }
}
