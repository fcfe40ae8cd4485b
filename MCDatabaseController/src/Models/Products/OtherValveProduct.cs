using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// Another valve (class 6248008). Its device type is kept as the first shape code of the
    /// Shape attribute; a valve without a known shape code is <see cref="ValveDeviceType.Other"/>.
    /// </summary>
    public class OtherValveProduct : Product
    {
        /// <summary>
        /// The kinds of valve.
        /// </summary>
        public enum ValveDeviceType
        {
            CheckValve,
            MagneticValve,
            PneumaticValve,
            PressureReducingValve,
            SafetyValve,
            ThreeWayValve,
            ThreeWayValveWithMotor,
            TwoWayValveManual,
            TwoWayValveWithMotor,
            Other
        }

        private static readonly Dictionary<ValveDeviceType, short> deviceTypeDictionary = new Dictionary<ValveDeviceType, short>
        {
            { ValveDeviceType.CheckValve, 600 },
            { ValveDeviceType.MagneticValve, 601 },
            { ValveDeviceType.PneumaticValve, 602 },
            { ValveDeviceType.PressureReducingValve, 603 },
            { ValveDeviceType.SafetyValve, 604 },
            { ValveDeviceType.ThreeWayValve, 605 },
            { ValveDeviceType.ThreeWayValveWithMotor, 606 },
            { ValveDeviceType.TwoWayValveManual, 607 },
            { ValveDeviceType.TwoWayValveWithMotor, 608 }
        };

        /// <summary>
        /// The shape code of each kind.
        /// </summary>
        public Dictionary<ValveDeviceType, short> DeviceTypeDictionary
        {
            get { return deviceTypeDictionary; }
        }

        /// <summary>
        /// The kind, read from and written to the first shape code.
        /// </summary>
        public ValveDeviceType DeviceType
        {
            get
            {
                KeyValuePair<ValveDeviceType, short> match = deviceTypeDictionary.FirstOrDefault(pair => pair.Value == ShapeCode);
                return match.Value == 0 ? ValveDeviceType.Other : match.Key;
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
