using System;
using MCDatabaseController.Utils;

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
            get
            {
                return Enum.TryParse(GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType })), out SewerDeviceType deviceType)
                    ? deviceType
                    : SewerDeviceType.FloorDrain;
            }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType }), value.ToString()); }
        }
    }
}
