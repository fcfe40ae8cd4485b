using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// Another pipe component (class 5724232). Its device type is kept as the first shape code of
    /// the Shape attribute; a third-party component without a shape code is a
    /// <see cref="ComponentDeviceType.ThirdPartyOtherPipeComponent"/>.
    /// </summary>
    public class OtherPipeComponentProduct : Product
    {
        /// <summary>
        /// The kinds of component.
        /// </summary>
        public enum ComponentDeviceType
        {
            Accumulator,
            AirSeparator,
            ExpansionVessel,
            Filter,
            FlowMeter,
            Joint,
            OtherSingleResistance,
            Combined2Valves,
            Combined3Valves,
            ThirdPartyOtherPipeComponent
        }

        private static readonly Dictionary<ComponentDeviceType, short> deviceTypeDictionary = new Dictionary<ComponentDeviceType, short>
        {
            { ComponentDeviceType.FlowMeter, 500 },
            { ComponentDeviceType.ExpansionVessel, 505 },
            { ComponentDeviceType.Accumulator, 506 },
            { ComponentDeviceType.AirSeparator, 510 },
            { ComponentDeviceType.Joint, 520 },
            { ComponentDeviceType.Filter, 530 },
            { ComponentDeviceType.Combined2Valves, 540 },
            { ComponentDeviceType.Combined3Valves, 541 },
            { ComponentDeviceType.OtherSingleResistance, 590 }
        };

        /// <summary>
        /// The shape code of each kind.
        /// </summary>
        public Dictionary<ComponentDeviceType, short> DeviceTypeDictionary
        {
            get { return deviceTypeDictionary; }
        }

        /// <summary>
        /// The kind, read from and written to the first shape code.
        /// </summary>
        public ComponentDeviceType DeviceType
        {
            get
            {
                KeyValuePair<ComponentDeviceType, short> match = deviceTypeDictionary.FirstOrDefault(pair => pair.Value == ShapeCode);
                return match.Value == 0 ? ComponentDeviceType.ThirdPartyOtherPipeComponent : match.Key;
            }
            set
            {
                if (deviceTypeDictionary.TryGetValue(value, out short code))
                {
                    ShapeCode = code;
                }
            }
        }
    }
}
