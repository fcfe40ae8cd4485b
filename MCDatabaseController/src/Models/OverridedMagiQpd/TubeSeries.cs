using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One tube size of a pipe series: nominal size (DN, also read and written as Size) and
    /// inner and outer diameter.
    /// </summary>
    public class TubeSeries
    {
        /// <summary>
        /// Nominal size.
        /// </summary>
        public short DN;

        /// <summary>
        /// Inner diameter.
        /// </summary>
        public float Din;

        /// <summary>
        /// Outer diameter.
        /// </summary>
        public float Dout;

        /// <summary>
        /// The tube size, DN.
        /// </summary>
        [XmlIgnore]
        public short Size
        {
            get { return DN; }
            set { DN = value; }
        }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TubeSeries other && DN == other.DN && Din == other.Din && Dout == other.Dout;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(DN, Din, Dout);
        }
    }
}
