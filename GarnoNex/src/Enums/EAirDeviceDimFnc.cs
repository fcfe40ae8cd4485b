namespace GarnoNex.Enums
{
    /// <summary>
    /// Sizing functions of an air device (AirDeviceDimData.Fnc): how its pressure data is given.
    /// </summary>
    public enum EAirDeviceDimFnc
    {
        /// <summary>Pressure drop by air flow (function 10, as the air terminal devices have).</summary>
        dppc = 10,

        /// <summary>Pressure drop by air velocity.</summary>
        dpv_pc = 11
    }
}
