namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Round size entry of a code-structure product. The diameter is held as the text entered;
    /// -999 marks an entry without a diameter yet and is held as empty text.
    /// </summary>
    public class Cylinder : Shape
    {
        /// <summary>
        /// Creates an entry without a diameter.
        /// </summary>
        public Cylinder()
        {
            Diameter = string.Empty;
        }

        /// <summary>
        /// Creates an entry with the given diameter (mm).
        /// </summary>
        public Cylinder(long diameter)
        {
            Diameter = NumberText.FromLong(diameter);
        }

        /// <summary>
        /// Diameter (mm) as text.
        /// </summary>
        public string Diameter { get; set; }

        /// <summary>
        /// Diameter as a whole number; -999 when not entered.
        /// </summary>
        public long DiameterAsLong
        {
            get { return NumberText.ToLong(Diameter); }
        }

        /// <summary>
        /// Equal when the diameters are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Cylinder other && DiameterAsLong == other.DiameterAsLong;
        }

        /// <summary>
        /// Hash of the diameter.
        /// </summary>
        public override int GetHashCode()
        {
            return DiameterAsLong.GetHashCode();
        }
    }
}
