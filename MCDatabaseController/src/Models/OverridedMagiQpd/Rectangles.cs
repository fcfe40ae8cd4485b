using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Rectangular size entry of a code-structure product (width and height, mm), with the
    /// radiator values that belong to a size: water volume and the thermal output coefficients
    /// FiiN and n. Values are held as the text entered; -999 marks a value not entered and is
    /// held as empty text.
    /// </summary>
    public class Rectangles : Shape
    {
        /// <summary>
        /// Creates an entry without values.
        /// </summary>
        public Rectangles()
        {
            Width = string.Empty;
            Height = string.Empty;
            Volume = string.Empty;
            FiiN = string.Empty;
            NValue = string.Empty;
        }

        /// <summary>
        /// Creates an entry with width, height and volume.
        /// </summary>
        public Rectangles(long width, long height, double volume)
            : this()
        {
            Width = NumberText.FromLong(width);
            Height = NumberText.FromLong(height);
            VolumeAsFloat = volume;
        }

        /// <summary>
        /// Width (or diameter for radiators) as text.
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// Height as text.
        /// </summary>
        public string Height { get; set; }

        /// <summary>
        /// Water volume as text.
        /// </summary>
        public string Volume { get; set; }

        /// <summary>
        /// Thermal output coefficient FiiN as text.
        /// </summary>
        public string FiiN { get; set; }

        /// <summary>
        /// Thermal output exponent n as text.
        /// </summary>
        public string NValue { get; set; }

        /// <summary>
        /// Width as a whole number; -999 when not entered.
        /// </summary>
        public long WidthAsLong
        {
            get { return NumberText.ToLong(Width); }
        }

        /// <summary>
        /// Height as a whole number; -999 when not entered.
        /// </summary>
        public long HeightAsLong
        {
            get { return NumberText.ToLong(Height); }
        }

        /// <summary>
        /// Water volume as a number; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public double VolumeAsFloat
        {
            get { return NumberText.ToDouble(Volume); }
            set { Volume = NumberText.FromDouble(value); }
        }

        /// <summary>
        /// FiiN as a number; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float FiiNAsFloat
        {
            get { return NumberText.ToFloat(FiiN); }
            set { FiiN = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// n as a number; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float NValueAsFloat
        {
            get { return NumberText.ToFloat(NValue); }
            set { NValue = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// Equal when width, height, volume, FiiN and n are equal as numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Rectangles other
                && WidthAsLong == other.WidthAsLong
                && HeightAsLong == other.HeightAsLong
                && VolumeAsFloat.Equals(other.VolumeAsFloat)
                && FiiNAsFloat.Equals(other.FiiNAsFloat)
                && NValueAsFloat.Equals(other.NValueAsFloat);
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(WidthAsLong, HeightAsLong, VolumeAsFloat, FiiNAsFloat, NValueAsFloat);
        }
    }
}
