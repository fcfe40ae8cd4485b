namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point as the qpd file holds it. -999 marks a value not entered.
    /// </summary>
    public class CQvDpPoints
    {
        /// <summary>
        /// Flow.
        /// </summary>
        public float Qv;

        /// <summary>
        /// Pressure drop.
        /// </summary>
        public float Dp;
    }
}
