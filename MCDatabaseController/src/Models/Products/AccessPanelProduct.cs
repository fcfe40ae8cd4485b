using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An access panel (cleaning cover) of a duct. Its type is the duct shape it fits, kept as
    /// the first shape code of the Shape attribute.
    /// </summary>
    public class AccessPanelProduct : Product
    {
        /// <summary>
        /// The duct shapes an access panel fits.
        /// </summary>
        public enum AccessPanelDeviceType
        {
            TypeDuctsideCircular,
            TypeDuctsideRectangle,
            TypeDuctsideOval
        }

        private static readonly Dictionary<AccessPanelDeviceType, short> deviceTypeDictionary = new Dictionary<AccessPanelDeviceType, short>
        {
            { AccessPanelDeviceType.TypeDuctsideCircular, 1 },
            { AccessPanelDeviceType.TypeDuctsideRectangle, 2 },
            { AccessPanelDeviceType.TypeDuctsideOval, 3 }
        };

        /// <summary>
        /// The shape code of each type.
        /// </summary>
        public Dictionary<AccessPanelDeviceType, short> DeviceTypeDictionary
        {
            get { return deviceTypeDictionary; }
        }

        /// <summary>
        /// The type, read from and written to the first shape code.
        /// </summary>
        public AccessPanelDeviceType DeviceType
        {
            get { return deviceTypeDictionary.FirstOrDefault(pair => pair.Value == ShapeCode).Key; }
            set { ShapeCode = deviceTypeDictionary[value]; }
        }

        /// <summary>
        /// True for a panel of round ducts.
        /// </summary>
        public bool IsCircular
        {
            get { return DeviceType == AccessPanelDeviceType.TypeDuctsideCircular; }
        }

        /// <summary>
        /// True for a panel of rectangular or oval ducts.
        /// </summary>
        public bool IsRectangle
        {
            get { return DeviceType == AccessPanelDeviceType.TypeDuctsideRectangle || DeviceType == AccessPanelDeviceType.TypeDuctsideOval; }
        }
    }
}
