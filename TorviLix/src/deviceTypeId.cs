/*
 * Lists water, air and heating device kinds as enum values.
 */
namespace TorviLix
{
    public enum deviceTypeId
    {
        /// <summary>
        /// First member, so zero and the default for unset values.
        /// </summary>
        dtNone,
        dtFireHydrant,
        dtTapWithMixer,
        dtColdWaterTap,
        dtHotWaterTap,
        dtRoofFan,
        dtFan,
        dtAirHandlingUnit,
        dtValveInRadiatorCoupling,
        dtElectricHeater,
        dtGasHeater,
        dtHeatExchangerOrChiller
    }
}
