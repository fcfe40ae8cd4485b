namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Parameters of one fitting of a pipe series; equal when every field is equal.
    /// </summary>
    public class FittingParameters : CFittingParameters
    {
        /// <summary>
        /// Field-by-field comparison (the article number byte by byte).
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FittingParameters other
                && Diameter1 == other.Diameter1
                && Diameter2 == other.Diameter2
                && Diameter3 == other.Diameter3
                && Diameter4 == other.Diameter4
                && Angle == other.Angle
                && Weight == other.Weight
                && ValueHash.SameBytes(ArticleNro, other.ArticleNro);
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Diameter1, Diameter2, Diameter3, Diameter4, Angle, Weight, ValueHash.OfBytes(ArticleNro));
        }
    }
}
