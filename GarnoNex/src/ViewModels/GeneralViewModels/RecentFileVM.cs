using GarnoNex.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One entry of the start dialog's recent-file list: a .qpd path read from the registry slot
    /// File{index}.
    /// </summary>
    public class RecentFileVM
    {
        public RecentFileVM(int index, string path, QpdFileHandler qpdFileHandler)
        {
            Index = index;
            SortName = path;
            QpdFileHandler = qpdFileHandler;
        }

        /// <summary>
        /// The registry slot the entry was read from.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// The full path of the file; the list shows it, opens it and writes it back.
        /// </summary>
        public string SortName { get; }

        /// <summary>
        /// The handler that opens the file.
        /// </summary>
        public QpdFileHandler QpdFileHandler { get; }
    }
}
