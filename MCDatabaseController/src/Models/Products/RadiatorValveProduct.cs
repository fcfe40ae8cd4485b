using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A radiator valve or radiator connection set (classes 5396040, 4411976). Its kind is kept by
    /// name in the deviceType attribute; whether a pressure-independent valve may interpolate
    /// between adjustments and whether the valve is integrated in the radiator are attributes of
    /// their own.
    /// </summary>
    public class RadiatorValveProduct : Product
    {
        /// <summary>
        /// The kinds of radiator valve.
        /// </summary>
        public enum RadiatorValveDeviceType
        {
            NormalRadiatorValve,
            PressureIndependentRadiatorValve,
            WithoutValve
        }

        /// <summary>
        /// The kind; a product without one is a normal radiator valve.
        /// </summary>
        public RadiatorValveDeviceType DeviceType
        {
            get { return GetDeviceType(RadiatorValveDeviceType.NormalRadiatorValve); }
            set { SetDeviceType(value); }
        }

        /// <summary>
        /// True for a normal radiator valve; setting it true makes the valve one.
        /// </summary>
        public bool IsNormalRadiatorValve
        {
            get { return DeviceType == RadiatorValveDeviceType.NormalRadiatorValve; }
            set { SetKind(RadiatorValveDeviceType.NormalRadiatorValve, value); }
        }

        /// <summary>
        /// True for a pressure-independent radiator valve; setting it true makes the valve one.
        /// </summary>
        public bool IsPressureIndependentRadiatorValve
        {
            get { return DeviceType == RadiatorValveDeviceType.PressureIndependentRadiatorValve; }
            set { SetKind(RadiatorValveDeviceType.PressureIndependentRadiatorValve, value); }
        }

        /// <summary>
        /// True for a connection set without a valve; setting it true makes the set one.
        /// </summary>
        public bool IsWithoutValve
        {
            get { return DeviceType == RadiatorValveDeviceType.WithoutValve; }
            set { SetKind(RadiatorValveDeviceType.WithoutValve, value); }
        }

        /// <summary>
        /// True when a pressure-independent valve may interpolate between its adjustments.
        /// </summary>
        public bool IsInterpolationAllowed
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.InterpolationAllowed })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.InterpolationAllowed }), value); }
        }

        /// <summary>
        /// True for a valve integrated in the radiator.
        /// </summary>
        public bool IsIntegratedValve
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.IntegratedValve })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.IntegratedValve }), value); }
        }

        private void SetKind(RadiatorValveDeviceType kind, bool isKind)
        {
            if (isKind)
            {
                DeviceType = kind;
            }
            else if (DeviceType == kind)
            {
                DeviceType = RadiatorValveDeviceType.NormalRadiatorValve;
            }
        }
    }
}
