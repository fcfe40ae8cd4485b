namespace TorviLix
{
    /// <summary>
    /// Product search: the language for product descriptions and the part class the search is
    /// limited to.
    /// </summary>
    public class CProductSearch
    {
        private string descriptionLanguage = string.Empty;
        private partClassId partClass;

        /// <summary>
        /// Sets the language product descriptions are given in, e.g. "English".
        /// </summary>
        public void setDescriptionLng(string language)
        {
            this.descriptionLanguage = language;
        }

        /// <summary>
        /// Limits the search to one part class.
        /// </summary>
        public void setPc(partClassId pc)
        {
            this.partClass = pc;
        }
    }
}
