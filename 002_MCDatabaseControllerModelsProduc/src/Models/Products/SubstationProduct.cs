using System;
using MCDatabaseController.Utils;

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
            get
            {
                return Enum.TryParse(GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType })), out DeviceType deviceType)
                    ? deviceType
                    : DeviceType.Heating;
            }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType }), value.ToString()); }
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
