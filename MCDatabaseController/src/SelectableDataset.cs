namespace MCDatabaseController
{
    /// <summary>
    /// A dataset the user can pick, as for an export.
    /// </summary>
    public class SelectableDataset
    {
        /// <summary>
        /// The dataset.
        /// </summary>
        public Dataset Dataset { get; set; }

        /// <summary>
        /// True when the dataset is picked.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
