namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Which air sides use the octave correction (Koct) table: 1 uses it, 0 does not.
    /// </summary>
    public class CMcrUseKoct
    {
        /// <summary>
        /// Supply side.
        /// </summary>
        public int Supply;

        /// <summary>
        /// Outdoor side.
        /// </summary>
        public int Outdoor;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CMcrUseKoct other && Supply == other.Supply && Outdoor == other.Outdoor;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Supply, Outdoor);
        }
    }
}
