namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// The base classes of the calculation library's air devices, as class ids of this database:
    /// the fans and the air-side classes edited as general ventilation devices.
    /// </summary>
    public static class BaseClassBelvilix
    {
        public const uint Fan = 4277825;
        public const uint AirDevice = 4474177;
        public const uint AirDeviceWithIO = 4476737;
        public const uint AirTerminalDevice = 4477761;
        public const uint RadialFan = 5784897;
        public const uint Group = 4474433;
        public const uint Silencer = 5462081;
    }
}
