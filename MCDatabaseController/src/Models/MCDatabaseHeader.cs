namespace MCDatabaseController.Models
{
    /// <summary>
    /// The header of a database file: its manufacturer, web link and password, the database
    /// version it was last written with, and the program and database version that write it now.
    /// </summary>
    public class MCDatabaseHeader
    {
        /// <summary>
        /// The program that writes the header, with its version.
        /// </summary>
        public string ProductInfo { get; set; } = string.Empty;

        /// <summary>
        /// The database version of the program, written with the header.
        /// </summary>
        public string VersionID { get; set; } = string.Empty;

        /// <summary>
        /// The database version the file was last written with, as read from it.
        /// </summary>
        public string VersionIDFromDatabase { get; set; } = string.Empty;

        public string Manufacturer { get; set; } = string.Empty;

        public string ManufacturerABBR { get; set; } = string.Empty;

        public string Weblink { get; set; } = string.Empty;

        public string DatabasePassword { get; set; } = string.Empty;

        /// <summary>
        /// Empties the values read from a file; the program's own values stay.
        /// </summary>
        public void Clear()
        {
            VersionIDFromDatabase = string.Empty;
            Manufacturer = string.Empty;
            ManufacturerABBR = string.Empty;
            Weblink = string.Empty;
            DatabasePassword = string.Empty;
        }
    }
}
