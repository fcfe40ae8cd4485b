/*
 * Code-behind for a grid of a product's material colours whose rows hold MaterialVM items, edited
 * by pasting an RGB triple, by a colour picker opened on double-click or Enter, by copying to all
 * variants, or by resetting to the model's defaults. Copy and reset ask for confirmation first,
 * and paste, picker and reset all finish by calling CheckMaterialChanges on the main view model so
 * change tracking sees the edit.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ColorDialog = System.Windows.Forms.ColorDialog;
using Clipboard = System.Windows.Clipboard;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ColorGrid.xaml
    /// </summary>
    public partial class ColorGrid : UserControl
    {
        #region Fields
        ProductVM ProductVM;
        #endregion Fields

        #region Constructors

        #region ColorGridV

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="productVM">A reference to the CurrentProductVM.</param>
        public ColorGrid(ProductVM productVM)
        {
            ProductVM = productVM;
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // the product from the start.
            DataContext = productVM;
            InitializeComponent();
        }

        #endregion ColorGridV

        #endregion Constructors

        #region Events

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            ConfirmRemoveDialogV copyToAllVariantsDialog = new ConfirmRemoveDialogV(ConfirmQuestion.COPY_TO_ALL_VARIANTS, true);
            copyToAllVariantsDialog.ShowDialog();
            // Closing the dialog with any result other than true leaves the variants unchanged.
            if (copyToAllVariantsDialog.DialogResult == true)
            {
                ProductVM.SetMaterialsToAllVariants();
            }
        }

        private void VariantColorGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Only left Ctrl is checked, both keys must be down at the time of this KeyDown, and a
            // paste applies only when exactly one row is selected.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.V))
            {
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid.SelectedItems.Count == 1)
                {
                    // Everything but digits, commas and dots is stripped, so "rgb(12, 200, 7)"
                    // becomes "12,200,7" and splits into 12, 200 and 7.
                    string stringOfColor = new string(Clipboard.GetText().ToList().Where(c => char.IsDigit(c) || c == ',' || c == '.').ToArray());
                    string[] substrings = stringOfColor.Split(',', '.');
                    // Commas and dots both separate values. Anything other than exactly three
                    // parts, or an empty part, a part longer than three digits or above 255, is ignored.
                    if (substrings.Any(x => x.Length == 0 || x.Length > 3 || Int16.Parse(x) > 255) || substrings.Length != 3)
                    {
                        return;
                    }
                    // The length test runs before Int16.Parse in the check above, so parsing only
                    // ever sees one to three digits and cannot fail here.
                    var rgb = substrings.ToList().ConvertAll(x => Int16.Parse(x)).ToArray();
                    MaterialVM materialVM = dataGrid.SelectedItem as MaterialVM;
                    materialVM.SetValues(rgb[0], rgb[1], rgb[2]);
                    ProductVM.MainVM.CheckChanges.CheckMaterialChanges();
                }                
            }           
        }
        /// <summary>
        /// Enter on a cell opens the colour picker for the row containing it, just as a
        /// double-click does.
        /// </summary>
        private void DataGridHeader_MouseDoubleClick(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DataGridCell datagridcell = sender as DataGridCell;
                DataGridRow dataGridRow = DataGridRow.GetRowContainingElement(datagridcell);
                OpenColorPicker(dataGridRow);
            }
        }

        private void DataGridHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridCell datagridcell = sender as DataGridCell;
            DataGridRow dataGridRow = DataGridRow.GetRowContainingElement(datagridcell);
            OpenColorPicker(dataGridRow);
        }

        private void OpenColorPicker(DataGridRow row)
        {
            ColorDialog colorDlg = new ColorDialog();
            // Cancelling the dialog changes nothing; System.Drawing.Color channels are bytes, so
            // no range check is needed.
            if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Color color = colorDlg.Color;
                // Rows whose item is not a MaterialVM are ignored.
                if (row.Item is MaterialVM material)
                {
                    material.SetValues(color.R, color.G, color.B);
                    ProductVM.MainVM.CheckChanges.CheckMaterialChanges();
                }
            }
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            ConfirmRemoveDialogV resetMaterialsDialog = new ConfirmRemoveDialogV(ConfirmQuestion.RESET_MATERIALS_FROM_QMODEL, true);
            resetMaterialsDialog.ShowDialog();
            if (resetMaterialsDialog.DialogResult == true)
            {
                // Defaults are copied by index, so the current variant must have at least as many
                // materials as there are defaults; unlike paste and the picker, reset also passes
                // shininess and transparency.
                for (int i = 0; i < ProductVM.DefaultMaterialsFromQmodel.Count; i++)
                {
                    ProductVM.CurrentVariantVM.MaterialVMs[i].SetValues(ProductVM.DefaultMaterialsFromQmodel[i].Red,
                        ProductVM.DefaultMaterialsFromQmodel[i].Green, ProductVM.DefaultMaterialsFromQmodel[i].Blue,
                        ProductVM.DefaultMaterialsFromQmodel[i].Shininess, ProductVM.DefaultMaterialsFromQmodel[i].Transparency);
                }
                // Change tracking runs once after the whole loop rather than once per material.
                ProductVM.MainVM.CheckChanges.CheckMaterialChanges();
            }
        }

        #endregion Events
    }
}
