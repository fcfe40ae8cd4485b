namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flexible pipe of a pipe series: the tube size (DN) it belongs to, its length and its
    /// equivalent length (mm). -999 marks a value not entered.
    /// </summary>
    public class FlexiblePipe
    {
        /// <summary>
        /// Creates a pipe with all values 0.
        /// </summary>
        public FlexiblePipe()
        {
        }

        /// <summary>
        /// Creates a pipe from size, length and equivalent length.
        /// </summary>
        public FlexiblePipe(short size, float length, float equivalentLength_mm)
        {
            Size = size;
            Length = length;
            EquivalentLength_mm = equivalentLength_mm;
        }

        /// <summary>
        /// Tube size (DN) the pipe belongs to.
        /// </summary>
        public short Size { get; set; }

        /// <summary>
        /// Length.
        /// </summary>
        public float Length { get; set; }

        /// <summary>
        /// Equivalent length in mm.
        /// </summary>
        public float EquivalentLength_mm { get; set; }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FlexiblePipe other
                && Size == other.Size
                && Length == other.Length
                && EquivalentLength_mm == other.EquivalentLength_mm;
        }

        /// <summary>
        /// Hash over the same values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Size, Length, EquivalentLength_mm);
        }
    }
}
