// Stand-in for the air systems of the outside calculation engine, which can't be had.
namespace TorviLix
{
    /// <summary>
    /// Air system (loop) of an air handling unit or fan. Codes follow declaration order from 0, so never
    /// reorder or insert. The later names are other spellings of the same four systems and share their
    /// codes.
    /// </summary>
    public enum systemTypeId
    {
        CL_AHU_LOOP_FAN_PRO_SUP,
        CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1,
        CL_AHU_LOOP_FAN_PRO_EXT,
        CL_AHU_LOOP_FAN_PRO_EXT_HRC,

        PQ_SYSTEM_SUPPLY = CL_AHU_LOOP_FAN_PRO_SUP,
        PQ_SYSTEM_OUTDOOR_INLET = CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1,
        PQ_SYSTEM_EXTRACT = CL_AHU_LOOP_FAN_PRO_EXT,
        PQ_SYSTEM_EXHAUST = CL_AHU_LOOP_FAN_PRO_EXT_HRC,

        Supply = CL_AHU_LOOP_FAN_PRO_SUP,
        Outdoor = CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1,
        Extract = CL_AHU_LOOP_FAN_PRO_EXT,
        Exhaust = CL_AHU_LOOP_FAN_PRO_EXT_HRC,

        supply = CL_AHU_LOOP_FAN_PRO_SUP,
        outside = CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1,
        extract = CL_AHU_LOOP_FAN_PRO_EXT,
        exhaust = CL_AHU_LOOP_FAN_PRO_EXT_HRC,

        /// <summary>
        /// Ventilation of a single air device, whose air is supply air.
        /// </summary>
        VENTR = CL_AHU_LOOP_FAN_PRO_SUP
    }
}
