namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A substation (class 5460808). Its kind is kept by name in the deviceType attribute; a
    /// district heating substation's pipe connections are in qpdPipeConnectionInfo.
    /// </summary>
    public class SubstationProduct : Product
    {
        /// <summary>
        /// The kinds of substation: a heating substation, a water (pressure increase) station,
        /// and a substation whose pipe connections are mapped to the qmodel connectors by id
        /// (ConnId19).
        /// </summary>
        public enum DeviceType
        {
            Heating,
            Water,
            ConnId19
        }

        /// <summary>
        /// The kind; a product without one is a heating substation.
        /// </summary>
        public DeviceType SubstationDeviceType
        {
            get { return GetDeviceType(DeviceType.Heating); }
            set { SetDeviceType(value); }
        }

        /// <summary>
        /// True for a water station.
        /// </summary>
        public bool IsWater
        {
            get { return SubstationDeviceType == DeviceType.Water; }
        }
    }
}
