namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// A range of rectangular sizes of a code-structure product: widths from MinWidth to MaxWidth
    /// by WidthStep and heights from MinHeight to MaxHeight by HeightStep (mm). Values are held
    /// as the text entered; -999 marks a value not entered and is held as empty text.
    /// </summary>
    public class RectangleRange
    {
        /// <summary>
        /// Creates a range without values.
        /// </summary>
        public RectangleRange()
        {
            MinWidth = string.Empty;
            MaxWidth = string.Empty;
            WidthStep = string.Empty;
            MinHeight = string.Empty;
            MaxHeight = string.Empty;
            HeightStep = string.Empty;
        }

        /// <summary>
        /// Creates a range from its bounds and steps.
        /// </summary>
        public RectangleRange(long minWidth, long maxWidth, long widthStep, long minHeight, long maxHeight, long heightStep)
        {
            MinWidth = NumberText.FromLong(minWidth);
            MaxWidth = NumberText.FromLong(maxWidth);
            WidthStep = NumberText.FromLong(widthStep);
            MinHeight = NumberText.FromLong(minHeight);
            MaxHeight = NumberText.FromLong(maxHeight);
            HeightStep = NumberText.FromLong(heightStep);
        }

        /// <summary>
        /// Smallest width as text.
        /// </summary>
        public string MinWidth { get; set; }

        /// <summary>
        /// Largest width as text.
        /// </summary>
        public string MaxWidth { get; set; }

        /// <summary>
        /// Width step as text.
        /// </summary>
        public string WidthStep { get; set; }

        /// <summary>
        /// Smallest height as text.
        /// </summary>
        public string MinHeight { get; set; }

        /// <summary>
        /// Largest height as text.
        /// </summary>
        public string MaxHeight { get; set; }

        /// <summary>
        /// Height step as text.
        /// </summary>
        public string HeightStep { get; set; }

        /// <summary>
        /// Smallest width; -999 when not entered.
        /// </summary>
        public long MinWidthAsLong
        {
            get { return NumberText.ToLong(MinWidth); }
        }

        /// <summary>
        /// Largest width; -999 when not entered.
        /// </summary>
        public long MaxWidthAsLong
        {
            get { return NumberText.ToLong(MaxWidth); }
        }

        /// <summary>
        /// Width step; -999 when not entered.
        /// </summary>
        public long WidthStepAsLong
        {
            get { return NumberText.ToLong(WidthStep); }
        }

        /// <summary>
        /// Smallest height; -999 when not entered.
        /// </summary>
        public long MinHeightAsLong
        {
            get { return NumberText.ToLong(MinHeight); }
        }

        /// <summary>
        /// Largest height; -999 when not entered.
        /// </summary>
        public long MaxHeightAsLong
        {
            get { return NumberText.ToLong(MaxHeight); }
        }

        /// <summary>
        /// Height step; -999 when not entered.
        /// </summary>
        public long HeightStepAsLong
        {
            get { return NumberText.ToLong(HeightStep); }
        }

        /// <summary>
        /// Equal when all six bounds and steps are equal as numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is RectangleRange other
                && MinWidthAsLong == other.MinWidthAsLong
                && MaxWidthAsLong == other.MaxWidthAsLong
                && WidthStepAsLong == other.WidthStepAsLong
                && MinHeightAsLong == other.MinHeightAsLong
                && MaxHeightAsLong == other.MaxHeightAsLong
                && HeightStepAsLong == other.HeightStepAsLong;
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(MinWidthAsLong, MaxWidthAsLong, WidthStepAsLong, MinHeightAsLong, MaxHeightAsLong, HeightStepAsLong);
        }
    }
}
