/*
 * Extends DataGrid so a Space press is marked handled, keeping later handlers from acting on it,
 * unless all selected cells share one column other than the first; the base handling still runs
 * either way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace GarnoNex.Utils
{
    public class DataGridExtended : DataGrid
    {
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = CheckSelectedColumns();
            }

            base.OnPreviewKeyDown(e);
        }

        private bool CheckSelectedColumns()
        {
            var selectedColumns = SelectedCells.Select(x => x.Column.DisplayIndex);
            var distinctColumns = selectedColumns.Distinct();
            return distinctColumns.Count() != 1 || distinctColumns.First() == 0;
        }
    }
}
