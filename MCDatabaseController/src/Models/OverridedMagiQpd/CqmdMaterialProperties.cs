namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One material of a 3D model: id, colour (0-255 per channel) and shininess and transparency
    /// (per cent).
    /// </summary>
    public class CqmdMaterialProperties
    {
        /// <summary>Material id.</summary>
        public short mtrId;

        /// <summary>Red channel.</summary>
        public byte red;

        /// <summary>Green channel.</summary>
        public byte green;

        /// <summary>Blue channel.</summary>
        public byte blue;

        /// <summary>Shininess in per cent.</summary>
        public byte shinessPrs;

        /// <summary>Transparency in per cent.</summary>
        public byte transparencyPrs;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CqmdMaterialProperties other
                && mtrId == other.mtrId
                && red == other.red
                && green == other.green
                && blue == other.blue
                && shinessPrs == other.shinessPrs
                && transparencyPrs == other.transparencyPrs;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(mtrId, red, green, blue, shinessPrs, transparencyPrs);
        }
    }
}
