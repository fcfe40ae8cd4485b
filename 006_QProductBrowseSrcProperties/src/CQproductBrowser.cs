// Stand-in for the product server's browser, which can't be had: the user picks a product database
// file in the settings' folder and names the product in it; the choice is handed to the product search
// (CProductSearch.getSelectedProduct).
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorviLix;

namespace QProductBrowse
{
    /// <summary>
    /// The product browser dialog.
    /// </summary>
    public static class CQproductBrowser
    {
        /// <summary>
        /// Shows the browser. True when a product was picked; false when the user cancelled.
        /// </summary>
        public static bool show(CQproductBrowserSettings settings)
        {
            CProductSearch.setSelectedProduct(null, null);

            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = "Product databases (*.qpd)|*.qpd";
                fileDialog.InitialDirectory = settings.ProductFolder;
                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                string filters = string.Join(", ", settings.AttributeFilters.Select(f => f.Key + " = " + f.Value));
                string productId = askProductId(Path.GetFileName(fileDialog.FileName), filters);
                if (string.IsNullOrEmpty(productId))
                {
                    return false;
                }

                CProductSearch.setSelectedProduct(productId, File.ReadAllBytes(fileDialog.FileName));
                return true;
            }
        }

        /// <summary>
        /// Asks for the id of the product in the database; null when cancelled.
        /// </summary>
        private static string askProductId(string databaseName, string filters)
        {
            using (Form form = new Form())
            using (Label label = new Label())
            using (TextBox textBox = new TextBox())
            using (Button okButton = new Button())
            using (Button cancelButton = new Button())
            {
                form.Text = databaseName;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new System.Drawing.Size(360, 110);
                form.MinimizeBox = false;
                form.MaximizeBox = false;

                label.Text = filters.Length == 0 ? "Product id:" : "Product id (attributes " + filters + "):";
                label.SetBounds(10, 10, 340, 20);
                textBox.SetBounds(10, 35, 340, 20);
                okButton.Text = "OK";
                okButton.DialogResult = DialogResult.OK;
                okButton.SetBounds(190, 70, 75, 25);
                cancelButton.Text = "Cancel";
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.SetBounds(275, 70, 75, 25);

                form.Controls.AddRange(new Control[] { label, textBox, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;

                return form.ShowDialog() == DialogResult.OK ? textBox.Text.Trim() : null;
            }
        }
    }
}
