namespace MCDatabaseController.Models
{
    /// <summary>
    /// A product's web link and local product code for one market area, and whether the product
    /// is sold there.
    /// </summary>
    public class MarketAreaWebLink
    {
        /// <summary>
        /// The product's local code in the market area.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The market area's country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// The attribute id of the in-use flag.
        /// </summary>
        public short MarketAreaCodeShort { get; set; }

        /// <summary>
        /// The attribute name of the in-use flag.
        /// </summary>
        public string MarketAreaCodeString { get; set; }

        /// <summary>
        /// True when the product is sold in the market area.
        /// </summary>
        public bool MarketAreaInUse { get; set; }

        /// <summary>
        /// The attribute id of the web link.
        /// </summary>
        public short MarketAreaWeblinkShort { get; set; }

        /// <summary>
        /// The attribute name of the web link.
        /// </summary>
        public string MarketAreaWeblinkString { get; set; }

        /// <summary>
        /// The web link.
        /// </summary>
        public string WebLink { get; set; }

        /// <summary>
        /// True when the area, its use, its link and the local code are the same.
        /// </summary>
        public bool IsValueEqual(MarketAreaWebLink other)
        {
            return other != null && MarketAreaWeblinkShort == other.MarketAreaWeblinkShort && MarketAreaInUse == other.MarketAreaInUse
                && (WebLink ?? string.Empty) == (other.WebLink ?? string.Empty) && (Code ?? string.Empty) == (other.Code ?? string.Empty);
        }
    }
}
