/*
 * Shows and imports fitting parameter rows (diameters, angle, weight, article number) for the
 * current pipe series variant in a WPF grid. When the grid loads, its Diameter 1–4 and Angle
 * columns are shown or hidden by the flags on the variant's first fitting row. The map button
 * opens one modal MapParametersV dialog at a time. When that dialog closes with a true result and
 * data, LoadGridData replaces the variant's fitting rows with rows parsed from the returned string
 * table. It then resets the column headers and visibility from the imported header row.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for FittingParametersV.xaml
    /// </summary>
    public partial class FittingParametersV : UserControl
    {
        /// <summary>
        /// Replaced by a new collection on every import; the same records also reach the variant
        /// through AddFittingParametersRow.
        /// </summary>
        public ObservableCollection<FittingParametersVM> GridData { get; set; }

        /// <summary>
        /// Set just before ShowDialog and cleared in the dialog's Closed handler, so a second open
        /// while one is showing only gets a warning.
        /// </summary>
        private bool mapParametersOpened = false;
        public FittingParametersV()
        {
            InitializeComponent();
            // Columns 1 to 5 map to Diameter 1–4 and Angle. Column 6 (Weight) is never hidden
            // here. The cast throws if DataContext is a non-null object of another type.
            MapParametersDataGrid.Loaded += (s, e) =>
            {
                MainVM vm = (MainVM)DataContext;
                if (vm != null && vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null && ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs.Count > 0)
                {
                    MapParametersDataGrid.Columns[1].Visibility = ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs[0].Diameter1ColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                    MapParametersDataGrid.Columns[2].Visibility = ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs[0].Diameter2ColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                    MapParametersDataGrid.Columns[3].Visibility = ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs[0].Diameter3ColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                    MapParametersDataGrid.Columns[4].Visibility = ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs[0].Diameter4ColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                    MapParametersDataGrid.Columns[5].Visibility = ((PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM).FittingParameterVMs[0].AngleColumnVisible ? Visibility.Visible : Visibility.Collapsed;
                }
            };
        }

        private void Value_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next element and is marked handled, so the grid does not
            // also apply its own Enter handling.
            if (e.Key == Key.Return)
            {
                UIElement uiElement = (e.OriginalSource as UIElement);
                if (uiElement != null)
                {
                    uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
            }
        }

        private void MapParameters_Click(object sender, RoutedEventArgs e)
        {
            if (mapParametersOpened)
            {
                MessageBox.Show("Map Parameters dialog is already opened.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            MapParametersV mapParametersV = new MapParametersV();

            var mainVM = DataContext as MainVM;
            mapParametersV.Owner = Application.Current.MainWindow;
            if (mainVM != null)
            {
                mainVM.PositionDialog(mapParametersV);
            }

            mapParametersV.WindowStartupLocation = WindowStartupLocation.CenterOwner;


            // Subscribed before ShowDialog. The flag is cleared on every close, but the grid is
            // reloaded only for a true MockDialogResult with non-null data.
            mapParametersV.Closed += (s, args) =>
            {
                mapParametersOpened = false;
                if (mapParametersV.MockDialogResult == true)
                {
                    if (mapParametersV.MapParametersData != null)
                    {
                        LoadGridData(mapParametersV.MapParametersData);
                    }
                }
            };

            mapParametersOpened = true;
            // Blocks until the dialog closes, by which time the Closed handler has already run.
            mapParametersV.ShowDialog();
        }



        private void LoadGridData(string[][] receivedData)
        {
            // Row 0 holds the column names; each name decides which field its column fills, and
            // unknown names are ignored by the switch below.
            var headerResult = receivedData[0].ToList();

            MainVM mainVM = (MainVM)DataContext;
            PipeSeriesAndFittingsVariantVM pipeSeriesAndFittingsVariantVM = (PipeSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
            // Existing rows are dropped from both the VM list and the variant before any new row
            // is parsed, so a table with no data rows leaves the variant empty.
            pipeSeriesAndFittingsVariantVM.FittingParameterVMs.Clear();
            pipeSeriesAndFittingsVariantVM.RemoveFittingParameters();

            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                GridData = new ObservableCollection<FittingParametersVM>();

                // Data starts at index 2; row 1 is skipped. For example, a 5-row table yields 3
                // fittings.
                for (int row = 2; row < receivedData.Length; row++)
                {
                    // Declared dynamic, so the field assignments below are bound at run time.
                    dynamic mapItem = new FittingParameters();
                    for (int col = 0; col < headerResult.Count; col++)
                    {
                        var header = headerResult[col];
                        // A row shorter than the header row gets "" for its missing cells. For
                        // example, with 4 headers and a 3-cell row, column 3 reads "".
                        string value = (col < receivedData[0].Length && col < receivedData[row].Length) ? receivedData[row][col] : "";
                        if (header == "Weight" && (col >= receivedData[row].Length || receivedData[0].Length <= col)) value = "";
                        switch (header)
                        {
                            case "Article Number":
                                // Always yields exactly 32 bytes: "A-100" becomes 5 bytes plus 27
                                // spaces, and longer text is cut at 32. Encoding.ASCII turns
                                // non-ASCII characters into '?'.
                                mapItem.ArticleNro = Encoding.ASCII.GetBytes((value ?? "").PadRight(32)).Take(32).ToArray();
                                break;
                            case "Diameter 1":
                                // The invariant culture with NumberStyles.Any accepts "12.5" in
                                // any locale and reads "1,000" as 1000. Empty or unparseable text
                                // leaves the field at the value FittingParameters starts with.
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float d1))
                                    mapItem.Diameter1 = d1;
                                break;
                            case "Diameter 2":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float d2))
                                    mapItem.Diameter2 = d2;
                                break;
                            case "Diameter 3":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float d3))
                                    mapItem.Diameter3 = d3;
                                break;
                            case "Diameter 4":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float d4))
                                    mapItem.Diameter4 = d4;
                                break;
                            case "Angle":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float angle))
                                    mapItem.Angle = angle;
                                break;
                            case "Weight":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float weight))
                                    mapItem.Weight = weight;
                                break;
                        }
                    }
                    // Each row's VM is tied to the variant and its CheckChanges callback.
                    FittingParametersVM fittingParametersVM = new FittingParametersVM(pipeSeriesAndFittingsVariantVM, pipeSeriesAndFittingsVariantVM.CheckChanges, mapItem);
                    GridData.Add(fittingParametersVM);

                    if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        pipeSeriesAndFittingsVariantVM.AddFittingParametersRow(mapItem);

                    }
                }
            }
            // Headers are reset to fixed names whatever the imported header text was.
            this.MapParametersDataGrid.Columns[1].Header = "Diameter 1";
            this.MapParametersDataGrid.Columns[2].Header = "Diameter 2";
            this.MapParametersDataGrid.Columns[3].Header = "Diameter 3";
            this.MapParametersDataGrid.Columns[4].Header = "Diameter 4";
            this.MapParametersDataGrid.Columns[5].Header = "Angle";
            this.MapParametersDataGrid.Columns[6].Header = "Weight";

            // A column is shown only if its name appears in the imported header row. For example,
            // a table with no "Angle" header hides column 5. The Weight column's visibility is not
            // changed.
            this.MapParametersDataGrid.Columns[1].Visibility = headerResult.Contains("Diameter 1") ? Visibility.Visible : Visibility.Collapsed;
            this.MapParametersDataGrid.Columns[2].Visibility = headerResult.Contains("Diameter 2") ? Visibility.Visible : Visibility.Collapsed;
            this.MapParametersDataGrid.Columns[3].Visibility = headerResult.Contains("Diameter 3") ? Visibility.Visible : Visibility.Collapsed;
            this.MapParametersDataGrid.Columns[4].Visibility = headerResult.Contains("Diameter 4") ? Visibility.Visible : Visibility.Collapsed;
            this.MapParametersDataGrid.Columns[5].Visibility = headerResult.Contains("Angle") ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MapParametersDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void MapParametersDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Cancels the current cell or row edit. The key is not marked handled, so it
                    // keeps routing.
                    MapParametersDataGrid.CancelEdit();
                    break;
            }
        }
    }
}
