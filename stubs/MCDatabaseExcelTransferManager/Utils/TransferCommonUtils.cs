// Stand-in for the file helpers of the outside spreadsheet transfer library
// (MCDatabaseExcelTransferManager), which can't be had. They do the work plainly: a file is
// locked when it can't be opened alone, a workbook is closed through the running spreadsheet
// program's automation object, and a window comes to the front through the Windows API.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MCDatabaseExcelTransferManager.Utils
{
    /// <summary>
    /// Helpers for the files a transfer reads.
    /// </summary>
    public static class TransferCommonUtils
    {
        /// <summary>
        /// True when another program holds the file open.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Closes, without saving, the workbook of this file name in the running spreadsheet
        /// program. False when no such program or workbook is open.
        /// </summary>
        public static bool CloseExcelWorkbook(string fileName)
        {
            try
            {
                dynamic excel = Marshal.GetActiveObject("Excel.Application");
                foreach (dynamic workbook in excel.Workbooks)
                {
                    if (string.Equals((string)workbook.Name, fileName, StringComparison.OrdinalIgnoreCase))
                    {
                        workbook.Close(false);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // No spreadsheet program runs (or it has no automation object here).
                return false;
            }
        }

        /// <summary>
        /// Brings the window to the front.
        /// </summary>
        public static bool BringToFront(IntPtr hwnd)
        {
            return SetForegroundWindow(hwnd);
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);
    }
}
