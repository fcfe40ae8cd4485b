/*
 * Keeps the start dialog's recent-file list in step with nine registry values named File0 to File8
 * under the RecentFileList key. The constructor stores the file handler before loading because
 * each RecentFileVM built while reading receives it, and WriteRecentFileList saves the list back.
 */
using GarnoNex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class StartDialogVM
    {
        public StartDialogVM(QpdFileHandler qpdFileHandler)
        {
            QpdFileHandler = qpdFileHandler;
            RecentFileList = new ObservableCollection<RecentFileVM>();
            ReadRecentFileList();
        }

        public QpdFileHandler QpdFileHandler { get; set; }

        public ObservableCollection<RecentFileVM> RecentFileList { get; set; }

        public void WriteRecentFileList()
        {
            // Drops everything past the ninth entry, e.g. 12 items lose indexes 9 to 11, so no
            // more than nine slots are written.
            if (RecentFileList.Count > 9)
            {
                RecentFileList.ToList().GetRange(9, RecentFileList.Count - 9)
                    .ForEach(item => RecentFileList.Remove(item));
            }

            RecentFileList.ToList().ForEach(item => 
                CRegistry.WriteStringToRegistry(App.RegistryFolder + @"\RecentFileList",
                    "File" + RecentFileList.IndexOf(item).ToString(), item.SortName));

            // Blanks the unused slots, e.g. with four files File4 to File8 become empty, so
            // entries from an earlier, longer list do not return on the next read.
            for (int i = RecentFileList.Count; i < 9; i++)
            {
                CRegistry.WriteStringToRegistry(App.RegistryFolder + @"\RecentFileList", "File" + i.ToString(), String.Empty);
            }
        }

        private void ReadRecentFileList()
        {
            RecentFileList.Clear();

            for (int i = 0; i < 9; i++)
            {
                string sFile = String.Empty;
                CRegistry.ReadStringFromRegistry(App.RegistryFolder + @"\RecentFileList", "File" + i, ref sFile);
                // Empty or too-short values and paths whose file no longer exists are skipped; the
                // slot number i is kept, so it can differ from the list position when an earlier
                // slot was skipped.
                if ((sFile.Length >= 5) && (File.Exists(sFile)))
                {
                    RecentFileList.Add(new RecentFileVM(i, sFile, QpdFileHandler));
                }
            }
        }
    }
}
