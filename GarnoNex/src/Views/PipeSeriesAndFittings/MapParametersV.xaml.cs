/*
 * Dialog window that loads a CSV file, shows it in a grid built at run time, and lets the user
 * assign a parameter label to each column after the first through a ComboBox in that column's
 * header. The first column is always treated as the article number. Selections are checked as they
 * change: a label already used in another column is rejected, and numeric labels trigger a check
 * that every data value in that column is a positive number. Confirming gathers the chosen columns
 * into a jagged string array in MapParametersData and sets MockDialogResult to true before
 * closing, while cancelling closes with it left null. VisualTreeHelpers supplies the tree walks
 * used to find the header ComboBoxes, their grid and their header.
 */
using MCDatabaseExcelTransferManager.Utils;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for MapParametersV.xaml
    /// </summary>
    public partial class MapParametersV : Window
    {
        public bool? MockDialogResult { get; private set; }
        public string[][] MapParametersData { get; private set; }
        /// <summary>
        /// Grid built by the last successful CSV load; confirming does nothing while it is null.
        /// </summary>
        DataGrid importDataGrid = null;
        /// <summary>
        /// Column names from the first CSV line, shared by the grid builder, the header check and
        /// the export; index 0 is the article-number column.
        /// </summary>
        string[] headers = null;

        public MapParametersV()
        {
            InitializeComponent();
        }

        private void MapParameters_Click(object sender, RoutedEventArgs e)
        {
            if (importDataGrid != null)
            {
                ExportDataGridToFittingParameters(importDataGrid);
                // Set only after the export has filled MapParametersData.
                MockDialogResult = true;
                Close();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing the left mouse button on it.
            this.DragMove();
        }

        private void File_Selection_Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                Title = "Select a CSV file"
            };
            if (fileDialog.ShowDialog() == true)
            {
                FileInfo fileInfo = new FileInfo(fileDialog.FileName);
                // A locked file is handed to TransferCommonUtils to close its workbook. Focus then
                // goes back to the GarnoNex process window before reading.
                if (TransferCommonUtils.IsFileLocked(fileInfo))
                {
                    TransferCommonUtils.CloseExcelWorkbook(fileInfo.Name);
                    var all = Process.GetProcesses();
                    // The first running process named GarnoNex is used; if none matches, the focus
                    // step is skipped.
                    var garnoNexProcess = all.FirstOrDefault(x => x.ProcessName == "GarnoNex");
                    if (garnoNexProcess != null)
                    {
                        TransferCommonUtils.BringToFront(garnoNexProcess.MainWindowHandle);
                    }
                }
                FilePathTextBox.Text = fileDialog.FileName;
                LoadCsvAndBuildGrid(fileDialog.FileName);
            }
        }
        private void LoadCsvAndBuildGrid(string filePath)
        {
            // Each line is split on every comma with no quote handling, so a quoted field that
            // contains a comma becomes several values. With fewer than two lines a message is
            // shown and the previous grid and headers are kept.
            string[] lines = File.ReadAllLines(filePath);
            if (lines.Length < 2)
            {
                MessageBox.Show("CSV is empty or malformed.");
                return;
            }

            // Read header row
            headers = lines[0].Split(',');

            // Create dynamic items source
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                var values = line.Split(',');
                var rowDict = new Dictionary<string, string>();
                for (int j = 0; j < headers.Length; j++)
                {
                    rowDict[headers[j]] = (values.Length > j) ? values[j] : string.Empty;
                }
                rows.Add(rowDict);
            }

            // Create DataGrid
            DataGrid dataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                IsReadOnly = true,
                CanUserAddRows = false,
                ItemsSource = rows
            };

            // Column 0 is a plain text column bound to the first header; it never gets a ComboBox
            // and is always exported as the article number.
            dataGrid.Columns.Add(new DataGridTextColumn
            {
                Header = "Article Number",
                Binding = new Binding($"[{headers[0]}]")
            });
            dataGrid.CanUserSortColumns = false;
            // Index 0 means the column is not imported; the duplicate check and the export both
            // rely on that position, so the order of this array matters.
            string[] comboBoxNames = new string[] { "Not imported", "Angle", "Diameter 1", "Diameter 2", "Diameter 3", "Diameter 4", "Weight" };
            // Add dynamic columns
            for (int c = 1; c < headers.Length; c++)
            {
                string header = headers[c];
                var column = new DataGridTemplateColumn();

                //Normal cells - Only contain text
                var cellFactory = new FrameworkElementFactory(typeof(TextBlock));
                cellFactory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                cellFactory.SetBinding(TextBlock.TextProperty, new Binding($"[{header}]"));
                cellFactory.SetValue(TextBlock.MarginProperty, new Thickness(2));

                column.CellTemplate = new DataTemplate() { VisualTree = cellFactory };

                // Header template ComboBox
                var headerTemplate = new DataTemplate();

                var comboFactory = new FrameworkElementFactory(typeof(ComboBox));
                comboFactory.SetValue(WidthProperty, 100.0);
                comboFactory.SetValue(ComboBox.ItemsSourceProperty, comboBoxNames);
                var binding = new Binding()
                {
                    Source = comboBoxNames,
                    Path = new PropertyPath($"[{header}]"),
                    Mode = BindingMode.TwoWay
                };
                comboFactory.SetBinding(Selector.SelectedItemProperty, binding);
                // Each header ComboBox starts at index 0, so a freshly loaded file maps no columns
                // until the user picks labels.
                comboFactory.SetValue(Selector.SelectedIndexProperty, 0);
                comboFactory.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(ComboBox_SelectionChanged));

                headerTemplate.VisualTree = comboFactory;

                column.HeaderTemplate = headerTemplate;

                dataGrid.Columns.Add(column);
            }

            importDataGrid = dataGrid;
            // Replacing the scroll viewer content discards any grid from an earlier load, together
            // with its header selections.
            DataGridScrollViewer.Content = dataGrid;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                int newValue = comboBox.SelectedIndex;
                // Index 0 (not imported) and -1 (no selection) need no checks; this also ends the
                // event raised again by the reset to 0 below.
                if (newValue <= 0)
                    return;
                DependencyObject parent = comboBox;
                // Walks up from the ComboBox until the hosting DataGrid is reached, or until the
                // root if there is none.
                while (parent != null && !(parent is DataGrid))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }

                if (parent is DataGrid dataGrid)
                {
                    bool isDuplicate = false;

                    // Loop through all children ComboBoxes
                    foreach (var cb in VisualTreeHelpers.FindVisualChildren<ComboBox>(dataGrid))
                    {
                        // Any other header ComboBox already holding the same index is a duplicate,
                        // and after the warning this one is reset to not imported.
                        if (cb != comboBox && cb.SelectedIndex == newValue)
                        {
                            isDuplicate = true;
                            break;
                        }
                    }

                    if (isDuplicate)
                    {
                        MessageBox.Show("This field has already been selected in another column. Please choose a different one.", "Duplicate Selection", MessageBoxButton.OK, MessageBoxImage.Warning);
                        comboBox.SelectedIndex = 0;
                    }
                }

                // After a reset this holds the not-imported label, which is not in CheckHeaders,
                // so no value check runs.
                string value = comboBox?.SelectedItem as string;

                if (value != null)
                {
                    string[] CheckHeaders = new string[] { "Angle", "Diameter 1", "Diameter 2", "Diameter 3", "Diameter 4", "Reserved 1", "Weight" };
                    var headerItem = VisualTreeHelpers.FindParent<DataGridColumnHeader>(comboBox);
                    if (headerItem == null)
                        return;

                    // DisplayIndex is used as the header index, which matches while columns keep
                    // the order they were added in, since column c shows headers[c].
                    string bindingPath = headers[headerItem.DisplayIndex];

                    if (importDataGrid?.ItemsSource is IEnumerable<Dictionary<string, string>> data)
                    {
                        int lineNumber = 0;

                        foreach (var row in data)
                        {
                            // The first row is the CSV header line, so it is skipped.
                            if (lineNumber == 0)
                            {
                                lineNumber++;
                                continue;
                            }
                            lineNumber++;
                            if (CheckHeaders.Contains(value))
                            {
                                // A value must parse as an invariant-culture float greater than
                                // zero: "12.5" passes, while "0", "-3", "" or "12,5" fail. The
                                // first failing row shows a message and ends the check, but the
                                // selection itself is kept.
                                if (row.TryGetValue(bindingPath, out var val) &&
                                    (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float diameter) || diameter <= 0))
                                {
                                    MessageBox.Show($"Invalid value '{val}' for {value}. All values must be non-zero and positive numbers.");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        private void ExportDataGridToFittingParameters(DataGrid dataGrid)
        {
            if (headers == null)
                return;
            //Get headers which have been slected
            string[] selectedHeaders = new string[headers.Length];
            // Header ComboBoxes are taken to come back in column order, one per data column, so
            // counter lines them up with headers starting at 1. Slot 0 stays null for the article
            // number, and so do the slots of not-imported columns.
            int counter = 1;
            foreach (var comboBox in VisualTreeHelpers.FindVisualChildren<ComboBox>(dataGrid))
            {
                if (comboBox.SelectedIndex != 0)
                {
                    selectedHeaders[counter] = comboBox.SelectedValue.ToString();
                }
                counter++;
            }

            // One output row per grid item plus row 0 for the labels; each row has one cell for
            // the article number plus one per mapped column. Example: headers Art,A,B,C with
            // labels Angle, not imported, Weight give selectedHeaders [null, Angle, null, Weight],
            // three cells per row, and row 0 of Article Number, Angle, Weight.
            string[][] parsedData = new string[dataGrid.Items.Count + 1][];

            for (int i = 0; i < dataGrid.Items.Count + 1; i++)
            {
                parsedData[i] = new string[selectedHeaders.Count(hm => hm != null) + 1];
            }
            parsedData[0][0] = "Article Number";

            // Copy non-null values in the same order
            int headerIndex = 1;
            foreach (var header in selectedHeaders)
            {
                if (header != null)
                {
                    parsedData[0][headerIndex] = header.ToString();
                    headerIndex++;
                }
            }

            string[] csvHeaders = new string[selectedHeaders.Count(hm => hm != null)];
            int x = 0;
            int y = 0;

            List<Dictionary<string, string>> list = dataGrid.ItemsSource.Cast<Dictionary<string, string>>().ToList();
            // Copy non-null values in the same order
            foreach (var header in selectedHeaders)
            {
                if (header == null)
                {
                    x++;
                    continue;
                }
                // Each chosen label is mapped back to its CSV column name by position: x counts
                // every slot including nulls and y only the chosen ones, so the example gives
                // csvHeaders A, C. The name is the key at position x of the first row's
                // dictionary, whose keys were added in header order.
                csvHeaders[y] = list[0].ElementAt(x).Key;
                x++;
                y++;
            }

            int newY = 1;
            foreach (var item in dataGrid.ItemsSource)
            {
                if (item is Dictionary<string, string> row)
                {
                    // Each grid item, starting with the CSV header line, fills one output row from
                    // index 1, with the article number in cell 0 and then the mapped values in
                    // label order. A missing key leaves no gap: the next found value takes its
                    // cell.
                    if (row.TryGetValue(headers[0], out string val))
                    {
                        parsedData[newY][0] = val;
                    }
                    y = 0;
                    foreach (var header in csvHeaders)
                    {
                        if (row.TryGetValue(header, out string value))
                        {
                            parsedData[newY][y + 1] = value;
                            y++;
                        }
                    }
                    newY++;
                    // The loop stops once every item has been written, which is when newY exceeds
                    // the item count.
                    if (dataGrid.ItemsSource.Cast<object>().Count() < newY)
                    {
                        break;
                    }
                }
            }
            MapParametersData = parsedData;
        }
    }
    /// <summary>
    /// Generic visual-tree searches used by the dialog's handlers.
    /// </summary>
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// Depth-first, pre-order and lazy: each child is yielded before its own descendants, the
        /// start object itself is never returned, and a null start yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child is T t)
                        yield return t;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// Recurses upward and returns the nearest ancestor of type T, excluding the start element
        /// itself, or null when the root is reached without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
                return null;

            if (parentObject is T parent)
                return parent;

            return FindParent<T>(parentObject);
        }
    }
}
