// Stand-in for the product server's browser, which can't be had: the user picks a product database
// file in the settings' folder and names a product of the settings' class in it; a product database
// holding just that product, its variants and the 3D models they name is handed to the product search
// (CProductSearch.getSelectedProduct). An id that names no such product, or one holding a filter's
// attribute with another value, is refused and asked again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Qbase;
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

                string databaseName = Path.GetFileName(fileDialog.FileName);
                string filters = string.Join(", ", settings.AttributeFilters.Select(f => f.Key + " = " + f.Value));
                while (true)
                {
                    string productId = askProductId(databaseName, filters);
                    if (string.IsNullOrEmpty(productId))
                    {
                        return false;
                    }

                    byte[] database = copyProduct(fileDialog.FileName, settings, productId);
                    if (database != null)
                    {
                        CProductSearch.setSelectedProduct(productId, database);
                        return true;
                    }
                    MessageBox.Show("The database has no product " + productId + " of class " + settings.ClassId
                        + (filters.Length == 0 ? "." : " with the attributes " + filters + "."), databaseName);
                }
            }
        }

        /// <summary>
        /// A product database holding just the product of the settings' class with this id, its
        /// variants and the 3D models whose ids their values name, copied member by member through
        /// the database engine into a new file; null when the file has no such product or the
        /// product holds a filter's attribute with another value.
        /// </summary>
        private static byte[] copyProduct(string databasePath, CQproductBrowserSettings settings, string productId)
        {
            string copyPath = Path.GetTempFileName();
            using (CQbaseFile source = new CQbaseFile())
            using (CQbaseFile copy = new CQbaseFile())
            {
                if (!source.openDatabase(null, databasePath, false) || !source.fetchMember(settings.ClassId, QbaseObjectType.Product, productId)
                    || settings.AttributeFilters.Any(f => source.getValue((short)f.Key) is object value && Convert.ToString(value, CultureInfo.InvariantCulture) != f.Value)
                    || !copy.openDatabase(null, copyPath, true))
                {
                    File.Delete(copyPath);
                    return null;
                }

                var modelIds = new HashSet<string>();
                for (bool found = source.fetchFirstMember(settings.ClassId); found; found = source.fetchNextMember())
                {
                    if ((source.getObjectType() == QbaseObjectType.Product && source.getId() == productId)
                        || (source.getObjectType() == QbaseObjectType.Variant && productId.Equals(source.getValue((short)QbaseInternalAttributeID.ParentID))))
                    {
                        copyMember(source, copy, settings.ClassId, modelIds);
                    }
                }
                for (bool found = source.fetchFirstMember(Ecid.ecid3DModel); found; found = source.fetchNextMember())
                {
                    if (modelIds.Contains(source.getId()))
                    {
                        copyMember(source, copy, Ecid.ecid3DModel, modelIds);
                    }
                }
                copy.saveDatabase();
            }

            byte[] database = File.ReadAllBytes(copyPath);
            File.Delete(copyPath);
            return database;
        }

        /// <summary>
        /// Copies the member under the source's cursor, with all its values, into the class of the
        /// copy, and adds its text values to the ids of the models named.
        /// </summary>
        private static void copyMember(CQbaseFile source, CQbaseFile copy, uint classId, ISet<string> modelIds)
        {
            copy.createMember(classId, source.getObjectType(), source.getId());
            foreach (short attributeId in source.getAttributeIds())
            {
                object value = source.getValue(attributeId);
                copy.setValue(attributeId, value);
                if (value is string text)
                {
                    modelIds.Add(text);
                }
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
