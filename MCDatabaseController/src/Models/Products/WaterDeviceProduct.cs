using System;
using System.Collections.Generic;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A water device (tap, shower, fire hydrant ..., class 4478807). Its kind is a short code in
    /// the deviceType attribute: W cold and hot water, WC cold water, WH hot water, F fire
    /// hydrant; a constant-flow device has the code with a C in front. Only a fire hydrant has a
    /// distance to its outlet.
    /// </summary>
    public class WaterDeviceProduct : Product
    {
        /// <summary>
        /// The code of each kind, by the kind's text key.
        /// </summary>
        public static readonly Dictionary<string, string> deviceTypeDictionary = new Dictionary<string, string>
        {
            { "DeviceType_ColdAndHotWater", "W" },
            { "DeviceType_ColdWater", "WC" },
            { "DeviceType_HotWater", "WH" },
            { "DeviceType_FireHydrant", "F" }
        };

        /// <summary>
        /// The code of each kind of constant-flow device, by the kind's text key.
        /// </summary>
        public static readonly Dictionary<string, string> constantFlowDeviceTypeDictionary = new Dictionary<string, string>
        {
            { "DeviceType_ColdAndHotWater", "CW" },
            { "DeviceType_ColdWater", "CWC" },
            { "DeviceType_HotWater", "CWH" },
            { "DeviceType_FireHydrant", "CF" }
        };

        /// <summary>
        /// Called when the distance to the outlet is cleared, before a device that isn't a fire
        /// hydrant is saved.
        /// </summary>
        public Action ClearDistanceToOutletCallBack { get; set; }

        /// <summary>
        /// A device that isn't a fire hydrant keeps no distance to its outlet.
        /// </summary>
        public override void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            string distance = CommonUtils.GetName(new { QbaseInternalAttributeID.DistanceToOutlet_mm });
            if (GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType })) != "F"
                && TryGetAttribute(distance, out ProductAttribute attribute) && attribute.Value != null)
            {
                attribute.Clear();
                ClearDistanceToOutletCallBack?.Invoke();
            }
            base.ProductUpdateBeforeSave(andUpdateMainAttributes);
        }
    }
}
