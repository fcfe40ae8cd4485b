namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Effective area of one radiator size: the total length, height and depth of the size and
    /// the effective values used in their place (B and H, the effective length and height the
    /// product code takes, start as the total length and height). Values are held as the text
    /// entered.
    /// </summary>
    public class EffectiveArea
    {
        /// <summary>
        /// Creates an entry without values.
        /// </summary>
        public EffectiveArea()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Creates the entry of the size with the given total length and height.
        /// </summary>
        public EffectiveArea(string totalLength, string totalHeight)
        {
            TotalLength = totalLength;
            TotalHeight = totalHeight;
            TotalDepth = string.Empty;
            B = totalLength;
            H = totalHeight;
            EffectiveLength = string.Empty;
            EffectiveHeight = string.Empty;
            EffectiveDepth = string.Empty;
        }

        /// <summary>
        /// Effective length used for the product code.
        /// </summary>
        public string B { get; set; }

        /// <summary>
        /// Effective height used for the product code.
        /// </summary>
        public string H { get; set; }

        /// <summary>
        /// Total length of the size.
        /// </summary>
        public string TotalLength { get; set; }

        /// <summary>
        /// Total height of the size.
        /// </summary>
        public string TotalHeight { get; set; }

        /// <summary>
        /// Total depth of the size.
        /// </summary>
        public string TotalDepth { get; set; }

        /// <summary>
        /// Effective length.
        /// </summary>
        public string EffectiveLength { get; set; }

        /// <summary>
        /// Effective height.
        /// </summary>
        public string EffectiveHeight { get; set; }

        /// <summary>
        /// Effective depth.
        /// </summary>
        public string EffectiveDepth { get; set; }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is EffectiveArea other
                && B == other.B
                && H == other.H
                && TotalLength == other.TotalLength
                && TotalHeight == other.TotalHeight
                && TotalDepth == other.TotalDepth
                && EffectiveLength == other.EffectiveLength
                && EffectiveHeight == other.EffectiveHeight
                && EffectiveDepth == other.EffectiveDepth;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(B, H, TotalLength, TotalHeight, TotalDepth, EffectiveLength, EffectiveHeight, EffectiveDepth);
        }
    }
}
