namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pump curve point as the qpd file holds it: flow, pressure and revolutions per minute.
    /// -999 marks a value not entered.
    /// </summary>
    public class CQvDpPointsPump
    {
        /// <summary>
        /// Flow.
        /// </summary>
        public float Qv;

        /// <summary>
        /// Pressure.
        /// </summary>
        public float dP;

        /// <summary>
        /// Revolutions per minute.
        /// </summary>
        public float Rpm;
    }
}
