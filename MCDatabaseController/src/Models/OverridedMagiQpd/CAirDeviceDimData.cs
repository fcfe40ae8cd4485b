namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Sizing data of an air device as the qpd file holds it: the sizing function code, the two
    /// connection dimensions and the flow and pressure limits.
    /// </summary>
    public class CAirDeviceDimData
    {
        /// <summary>
        /// Sizing function code.
        /// </summary>
        public int Fnc;

        /// <summary>
        /// First dimension: diameter or width.
        /// </summary>
        public short d1;

        /// <summary>
        /// Second dimension: height, 0 for a round connection.
        /// </summary>
        public short d2;

        /// <summary>
        /// Smallest pressure drop.
        /// </summary>
        public float dpmin;

        /// <summary>
        /// Largest pressure drop.
        /// </summary>
        public float dpmax;

        /// <summary>
        /// Smallest air flow.
        /// </summary>
        public float qvmin;

        /// <summary>
        /// Largest air flow.
        /// </summary>
        public float qvmax;
    }
}
