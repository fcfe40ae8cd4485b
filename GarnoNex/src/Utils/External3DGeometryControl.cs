/*
 * Brings 3D model (.qmd) attachments into the open Qbase database and writes a stored model back
 * out to a file. Models come either from files picked on disk or from a product chosen in the
 * product browser. Both add paths derive a model id and ask through CheckIfExistingIsReplaced
 * before overwriting an attachment already stored for the current class. They then hand the data
 * to the shared MainVM's QbController, which also sets the attachment group from the current
 * class, the selected user device type and, for EIE products, whether the duct angle is 90
 * degrees. Each add command returns the added model id, or an empty string when nothing was added.
 */
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Utils;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.GeneralViews;
using TorviLix;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using QProductBrowse;
using Qbase;

namespace GarnoNex.Utils
{
    public class External3DGeometryControl
    {
        /// <summary>
        /// Shared view model that supplies the database controller, the current product class and
        /// the selected user device type used by every command here.
        /// </summary>
        private MainVM mainVm;

        public External3DGeometryControl(MainVM mainVm)
        {
            this.mainVm = mainVm;

        }

        /// <summary>
        /// Adds the 3D geometry from file
        /// </summary>
        public string Add3DGeometryFromFileCmdExecute(string[] fileNames = null, bool updateModelGrp = true)
        {
            // resultCode starts as an error, so the method returns an empty string unless a
            // replace actually runs and succeeds. result starts as true, so names passed in by the
            // caller get past the dialog check.
            var resultCode = ResultCode.UnspecifiedError;
            bool? result = true;
            string qmodelId = null;
            if (fileNames == null)
            {
                // Without caller-supplied names the user picks one or more .qmd files; a cancelled
                // dialog leaves result not true and the method returns an empty string.
                SelectQModelFilesToAddDialog(out fileNames, out result);
            }

            if (result != true)
            {
                return string.Empty;
            }

            // Files are handled in the order given, and an old-format file stops the whole batch
            // at once, although attachments already written for earlier files stay. The returned
            // value is built from the last file processed.
            foreach (var fileName in fileNames)
            {
                int oldVersion = ReadVersionValueFromAttachmentFile(fileName);
                if (CommonUtils.IsOldQmodel(oldVersion))
                {
                    ShowOldQModelError();
                    return string.Empty;
                }

                using (var ms = new MemoryStream())
                {
                    WriteAttachmentToMemoryStream(fileName, ms);
                    // The model id is the upper-cased file name without folder or extension, e.g.
                    // C:\models\duct_a.qmd gives DUCT_A.
                    qmodelId = Path.GetFileNameWithoutExtension(fileName).ToUpper();
                    // Ids longer than 30 characters are refused with a message, and that file is
                    // not stored.
                    if (qmodelId.Length > 30)
                    {
                        resultCode = ShowModelIdLengthError();
                    }
                    else
                    {
                        // If the user declines to replace an existing attachment with the same id,
                        // the file is skipped and resultCode keeps its previous value.
                        if (CheckIfExistingIsReplaced(qmodelId))
                        {
                            resultCode = ReplaceAttachment(updateModelGrp, qmodelId, ms);
                        }
                    }

                }
            }

            // The id is returned only when the last recorded result is OK.
            return resultCode != ResultCode.OK ? string.Empty : qmodelId;

        }

        /// <summary>
        /// Reads the long value with id 1204 from the first 3D model member of the file into a
        /// variable that starts at 0. The CQbaseFile is disposed before the value is returned.
        /// </summary>
        private static int ReadVersionValueFromAttachmentFile(string fileName)
        {
            int oldVersion = 0;
            using (CQbaseFile qbFile = new CQbaseFile())
            {
                qbFile.readStreamFile(fileName);
                qbFile.fetchFirstMember(Ecid.cid3DModel);
                qbFile.getLong(1204, ref oldVersion); // Get the version of the old qmodel file
            }
            return oldVersion;
        }

        /// <summary>
        /// Shows a multi-select open dialog filtered to .qmd files with localized captions. result
        /// is the dialog's nullable outcome and fileNames holds every chosen path.
        /// </summary>
        private static void SelectQModelFilesToAddDialog(out string[] fileNames, out bool? result)
        {
            var openFileDialog = new OpenFileDialog();
            var fileType = App.LocalStr("Caption_3DGeometryFiles");
            openFileDialog.Filter = fileType + " (.qmd)|*.qmd";
            openFileDialog.Multiselect = true;
            openFileDialog.Title = App.LocalStr("Caption_Add3DGeometry");
            result = openFileDialog.ShowDialog();
            fileNames = openFileDialog.FileNames;
        }
        /// <summary>
        /// Stores the stream as the 3D model attachment under qmodelId and returns the result of
        /// that call; the group number update that follows does not change it.
        /// </summary>
        private ResultCode ReplaceAttachment(bool updateModelGrp, string qmodelId, MemoryStream ms)
        {
            ResultCode resultCode;
            resultCode = mainVm.QbController.SetAttachment(Ecid.ecid3DModel, qmodelId, ms);
            bool isAngle90degrees = false;
            // Only EIE components check the model stream for a 90-degree duct angle; every other
            // class keeps false.
            if (mainVm.CurrentClass.QbaseClass == (uint)CONSTANS.PROD_CLASS_IDS.EIE)
            {
                var product = new ComponentsProduct()
                {
                    ClassID = mainVm.CurrentClass.QbaseClass
                };
                isAngle90degrees = product.IsDuctAngle90Degrees(null, ms);
            }

            // Skipped when the caller passes updateModelGrp as false, which leaves the
            // attachment's group number untouched.
            if (updateModelGrp)
                mainVm.QbController.SetQmodelAttachmentGroupNumber(qmodelId, mainVm.CurrentClass.QbaseClass, mainVm.SelectedUserDeviceType, isAngle90degrees);
            return resultCode;
        }

        private static void ShowOldQModelError()
        {
            var dialogView = new ConfirmRemoveDialogV(ConfirmQuestion.OLD_QMODEL, true)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            dialogView.ShowDialog();
        }

        /// <summary>
        /// Copies the whole file into ms through one buffer sized to the file length.
        /// </summary>
        private static void WriteAttachmentToMemoryStream(string fileName, MemoryStream ms)
        {
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, (int)fileStream.Length);
                ms.Write(buffer, 0, (int)fileStream.Length);
            }
        }

        /// <summary>
        /// Shows the too-long-id message and always returns UnspecifiedError, so the caller's final
        /// check treats the file as not added.
        /// </summary>
        private static ResultCode ShowModelIdLengthError()
        {
            var resultCode = ResultCode.UnspecifiedError;
            var dialogView = new ConfirmRemoveDialogV(ConfirmQuestion.MAXIMUM_FILENAME_LENGTH_EXCEEDED, true)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            dialogView.ShowDialog();
            return resultCode;
        }

        /// <summary>
        /// Lets the user pick a product in the product browser and copies its attachments into the
        /// database. The browser reopens until a product with a model id is picked, the user gives
        /// up on an old model, or the browser is closed.
        /// </summary>
        public string Add3DGeometryFromBrowserCmdExecute()
        {
            var qpdSettings = mainVm.InitializeQpdServer();
            // For the fan class, attribute filter 1517 is set to the device type name when it is
            // axial or centrifugal, or to FAN_ for any other fan type.
            if (mainVm.CurrentClass.QbaseClass == (uint)CONSTANS.PROD_CLASS_IDS.FAN)
            {
                var tempDeviceType = ((mainVm.SelectedUserDeviceType == FanProduct.UserDeviceType.AxialFan) ||
                    (mainVm.SelectedUserDeviceType == FanProduct.UserDeviceType.CentrifugalFan))
                    ? mainVm.SelectedUserDeviceType.ToString()
                    : "FAN_";
                qpdSettings.addAttributeFilter(1517, tempDeviceType);
            }
            bool isSelecting = true;
            // The loop repeats when no product is returned, or when the user declines the
            // old-model message, and the browser is then shown again.
            while (isSelecting)
            {
                if (!CQproductBrowser.show(qpdSettings))
                {
                    return string.Empty;
                }
                var result = 1;
                var memStream = new MemoryStream();
                var searchItemData = string.Empty;
                // The selected product arrives as a Qbase stream, which is read into a template
                // for the current class so its render id can be checked.
                if (CProductSearch.getSelectedProduct(ref result, ref searchItemData, ref memStream))
                {
                    var readFile = new CQbaseFile();
                    readFile.readStreamBuffer(memStream);
                    var lightProduct = new QbaseController(readFile, new MCErrorHandler());
                    var productFactory = new ProductFactory();
                    var product = productFactory.GetProductTemplate(mainVm.CurrentClass.QbaseClass);
                    lightProduct.ReadProduct(mainVm.CurrentClass.QbaseClass, searchItemData, product);
                    product.TryGetAttribute(nameof(HVAC_PARAMETER.QMODEL_RENDER_ID), out var renderIDAtt);
                    product.IsEditEnabled = true; // If not, values cannot be read in Qbase
                    // A render id attribute that exists but is empty marks an old model.
                    // Confirming the message ends the command, while declining it reopens the
                    // browser.
                    if (renderIDAtt != null && (renderIDAtt.GetValue<string>() == null || renderIDAtt.GetValue<string>() == string.Empty))
                    {
                        var dialogView = new ConfirmRemoveDialogV(ConfirmQuestion.OLD_QMODEL_NOT_ADDED, true);
                        mainVm.PositionDialog(dialogView);
                        dialogView.ShowDialog();
                        if (dialogView.DialogResult != null && (bool)dialogView.DialogResult)
                        {
                            lightProduct.CloseQbaseFile();
                            return string.Empty;
                        }
                    }
                    else
                    {
                        // From here the loop ends whatever happens, so declining the replace or a
                        // failed fetch returns an empty string.
                        isSelecting = false;
                        var qmodelId = renderIDAtt?.GetValue<string>();
                        if (CheckIfExistingIsReplaced(qmodelId))
                        {
                            // Attachments are copied from the first member of the current class;
                            // for EIE the 90-degree flag comes from the browsed product.
                            var success = readFile.fetchFirstMember(mainVm.CurrentClass.QbaseClass);
                            if (success)
                            {
                                var isAngle90degrees = false;
                                if (mainVm.CurrentClass.QbaseClass == (uint)CONSTANS.PROD_CLASS_IDS.EIE)
                                {
                                    var componentsProduct = (ComponentsProduct)product;
                                    isAngle90degrees = componentsProduct.IsDuctAngle90Degrees(lightProduct);
                                }
                                mainVm.QbController.CopyAttachmentsFrom(readFile, mainVm.CurrentClass.QbaseClass, mainVm.SelectedUserDeviceType, isAngle90degrees);
                                lightProduct.CloseQbaseFile();
                                return qmodelId;
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Does nothing for a null or empty id. Otherwise it loads the stored model and offers to
        /// save it as a .qmd file named after the id in the database folder, e.g. id DUCT_A with
        /// the database at C:\db\prod.qbase suggests C:\db\DUCT_A.
        /// </summary>
        public void Extract3DGeometryCmdExecute(string qmodelId)
        {
            if (qmodelId != null && !qmodelId.Equals(string.Empty))
            {
                MemoryStream ms = null;
                mainVm.QbController.Get3DGeometry(qmodelId, ref ms);

                var saveFileDialog = new SaveFileDialog()
                {
                    Filter = "qmd files (.qmd)|*.qmd",
                    FileName = Path.GetDirectoryName(mainVm.QbasePath) + "\\" + qmodelId,
                    Title = App.LocalStr("Caption_SaveAs"),
                    CheckFileExists = false
                };

                var result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    // FileMode.Create overwrites an existing file that has the same name.
                    using (FileStream file = new FileStream(saveFileDialog.FileName, FileMode.Create, System.IO.FileAccess.Write))
                    {
                        ms.CopyTo(file);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when an attachment with the same id already exists for the current
        /// class and the user declines to replace it. Every other case returns true after the
        /// version ids are updated.
        /// </summary>
        public bool CheckIfExistingIsReplaced(string qmodelId)
        {
            var itemsInUse = new List<string>();
            mainVm.QbController.ReadQmodelAttachments(itemsInUse, mainVm.CurrentClass.QbaseClass);
            foreach (var attachment in itemsInUse)
            {
                // The comparison is exact and case-sensitive, and the first match decides the
                // outcome.
                if (attachment.Equals(qmodelId))
                {
                    var dialogView = new ConfirmRemoveDialogV(ConfirmQuestion.REPLACE_EXISTING_QMODEL, true);
                    mainVm.PositionDialog(dialogView);
                    dialogView.ShowDialog();
                    if (dialogView.DialogResult != null && (bool)dialogView.DialogResult)
                    {
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Every light product whose QMODEL_RENDER_ID equals qmodelId gets UpdateVersionId;
            // products with no render id value do not match.
            var allProducts = mainVm.QbController.ReadLightProducts();
            var matchingRenderIds = allProducts.Where(x => x.Attributes[nameof(HVAC_PARAMETER.QMODEL_RENDER_ID)].GetValue<string>()?.Equals(qmodelId) == true);
            matchingRenderIds.ForEach(p => mainVm.QbController.UpdateVersionId(p));
            return true;
        }
    }
}
