/*
 * Merges products and their 3D model attachments from another .qpd database into the open one, or
 * copies every listed product of a given database when isDuplicateDatabase is set. MergeDatabase
 * drives the run on the UI thread: it gets a validated source path through OpenQpd and
 * ValidateQpd, collects class IDs from the chosen layer, lets the user pick products and confirm,
 * then awaits MergeQmodels and MergeProducts on worker threads behind a progress window. Both
 * worker methods raise ProgressUpdateHandler; its ProgressUpdate handler sets the progress bar
 * maximum and, for a conflict, shows a blocking dialog on its own STA thread. The user's answer
 * comes back in the same event args object. For whole-database runs, groups are merged between the
 * two phases by MergeProductGroups, and SetDatabaseGroup then rewrites each product's owner group
 * from that result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using GarnoNex.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using Microsoft.Win32;
using Qbase;
using String = System.String;
using ProductClass = GarnoNex.Models.ProductClass;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using GarnoNex.Views;
using GarnoNex.Views.GeneralViews;
using System.Threading.Tasks;

namespace GarnoNex.Utils
{
    /// <summary>
    /// A run keeps its state in fields: MergeDatabase sets them before starting the worker tasks,
    /// and the tasks and ProgressUpdate read or set them afterwards.
    /// </summary>
    public class MergeManager
    {
        /// <summary>
        /// Progress window model of the phase now running. It is replaced for the product phase,
        /// and ProgressUpdate sets the maximum on whichever instance is current when the event
        /// fires.
        /// </summary>
        private ProgressBarVM progressBarVm;
        /// <summary>
        /// Set from MainVM.Instance at the start of MergeDatabase. OpenQpd, ValidateQpd,
        /// ProgressUpdate and the merge methods all read it, so they depend on MergeDatabase having
        /// run first.
        /// </summary>
        private MainVM mainVm;
        /// <summary>
        /// Set by MergeQmodels on the worker thread when Cancel is chosen in a model conflict
        /// dialog. MergeDatabase resets it before the task and reads it after the await to decide
        /// whether the product phase runs.
        /// </summary>
        private bool qmodelMergeCanceledInDialog;
        /// <summary>
        /// Raised from the worker threads of MergeQmodels and MergeProducts. Each handler runs on
        /// that worker thread and may block it until a dialog closes.
        /// </summary>
        public event Action<MergeProgressEventArgs> ProgressUpdateHandler;

        /// <summary>
        /// Runs the whole merge from the UI thread. With isDuplicateDatabase, fromDatabase is the
        /// source and no file or product dialog appears: all products the dialog model lists are
        /// taken, and each gets a new ID. Otherwise the user picks a file and products. mergeLayer
        /// selects the classes whose current products are checked for ID conflicts, and null means
        /// all classes.
        /// </summary>
        public async void MergeDatabase(object mergeLayer, bool isDuplicateDatabase, string fromDatabase)
        {
            mainVm = MainVM.Instance;
            var qmodelMergeCanceled = false;
            // ProgressUpdate must be attached before the tasks start, because both merge methods
            // raise the event to set the bar maximum and to ask about conflicts.
            ProgressUpdateHandler += ProgressUpdate;

            // OpenQpd returns an empty string when the dialog is cancelled or the file fails
            // ValidateQpd, and that ends the run here.
            var externalFilePath = isDuplicateDatabase ? fromDatabase : OpenQpd();

            if (externalFilePath.Equals(String.Empty)) return;
            var qbaseClassList = new List<uint>();

            // A null layer means a whole-database merge: every distinct class is checked, and only
            // this case later merges groups.
            if (mergeLayer == null)
            {
                // get distict class list
                qbaseClassList = MCCommonUtils.DistinctClassList();
            }

            // A class adds its own ID, a category the IDs of its classes, and a discipline the
            // classes of all its categories. For any other non-null layer the list stays empty, so
            // no current products are loaded and every selected product is treated as new.
            if (mergeLayer is ProductClass)
            {
                var qbaseClass = ((ProductClass)mergeLayer).QbaseClass;
                qbaseClassList.Add(qbaseClass);
            }
            else if (mergeLayer is Category)
            {
                foreach (var productClass in ((Category)mergeLayer).Classes)
                {
                    qbaseClassList.Add(productClass.QbaseClass);
                }
            }
            else if (mergeLayer is Discipline)
            {
                foreach (var category in ((Discipline)mergeLayer).Categories)
                {
                    foreach (ProductClass productClass in category.Classes)
                    {
                        qbaseClassList.Add(productClass.QbaseClass);
                    }
                }
            }

            // The wait cursor covers opening both databases and reading the current products.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            var externalQbaseFile = new CQbaseFile();
            // Both databases are opened with the same .ddq definition file from the application
            // base directory. The external one is the chosen source; the current one is
            // mainVm.QbasePath.
            externalQbaseFile.openDatabase(AppDomain.CurrentDomain.BaseDirectory + "\\MagiQpd.ddq", externalFilePath, false);
            var externalQbaseController = new QbaseController(externalQbaseFile, new MCErrorHandler());

            var currentQbaseFile = new CQbaseFile();
            currentQbaseFile.openDatabase(AppDomain.CurrentDomain.BaseDirectory + "\\MagiQpd.ddq", mainVm.QbasePath,
                false);
            // Only the current controller suppresses error messages; the external one uses a
            // default MCErrorHandler.
            var mcerrorHandler = new MCErrorHandler() { ShowErrorMessages = false };
            var currentQbaseController = new QbaseController(currentQbaseFile, mcerrorHandler);

            List<Product> currentLightProducts = new List<Product>();
            // In copy mode the current products are not read, so currentLightProducts stays empty.
            // No product then counts as a conflict, and MergeProducts gives every copied product a
            // new ID.
            if (!isDuplicateDatabase)
            {
                foreach (uint qbaseClass in qbaseClassList)
                {
                    foreach (Product currentLightProduct in currentQbaseController.ReadLightProducts(qbaseClass))
                    {
                        currentLightProducts.Add(currentLightProduct);
                    }
                }
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;

            // The dialog model is built in both modes, because copy mode takes its Products list
            // as the selection.
            var selectProductsDialogVm = new SelectProductsDialogVM(externalQbaseController, mergeLayer);
            var selectProductsDialogV = new SelectProductsDialogV(selectProductsDialogVm);
            if (!isDuplicateDatabase)
            {
                selectProductsDialogV.ShowDialog();
            }
            // && binds tighter than ||, so copy mode passes whatever the dialog state is. A merge
            // needs an OK result and at least one selected item.
            if (selectProductsDialogV.DialogResult != null && selectProductsDialogV.DialogResult.Value && selectProductsDialogV.ListBox1.SelectedItems.Count > 0 || isDuplicateDatabase)
            {                
                List<Product> selectedExternalProducts;
                if (isDuplicateDatabase)
                {
                    selectedExternalProducts = selectProductsDialogVm.Products.ToList();
                }
                else
                {
                    selectedExternalProducts = selectProductsDialogV.ListBox1.SelectedItems.Cast<Product>().ToList();
                }

                // nofProd and nofConflicts go to MergeProducts for its first event, which sets the
                // bar maximum to nofProd. A conflict is a selected product whose ID matches a
                // current one. For example, 10 selected products of which 3 IDs already exist give
                // nofProd 10 and nofConflicts 3.
                int nofProd = selectedExternalProducts.Count;
                var commonProducts = from ext in selectedExternalProducts
                                     where currentLightProducts.Any(cur => ext.ID.Equals(cur.ID))
                                     select ext;
                int nofConflicts = commonProducts.Count();

                System.Windows.Forms.Cursor.Current = Cursors.Default;

                ConfirmRemoveDialogV confirmDialog;
                // The two texts differ only in their copy or merge wording. With no products a
                // no-products message is shown, and nofProd != 0 is passed as the second argument.
                if (isDuplicateDatabase)
                    confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.MODELS_PURGED, nofProd != 0)
                { ConfirmBlock = { Text = Environment.NewLine + (nofProd == 0 ? App.LocalStr("Message_NoProductsToMerge") : nofProd + " " + App.LocalStr("Message_ProductsCopyConfirm")) } };
                else
                    confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.MODELS_PURGED, nofProd != 0)
                { ConfirmBlock = { Text = Environment.NewLine + (nofProd == 0 ? App.LocalStr("Message_NoProductsToMerge") : nofProd + " " + App.LocalStr("Message_ProductsMergeConfirm")) } };
                mainVm.PositionDialog(confirmDialog);
                confirmDialog.ShowDialog();

                // Nothing is written unless the user confirms and at least one product was
                // selected.
                if (confirmDialog.DialogResult == true && nofProd > 0)
                {
                    //Merge groups from external MagiQpd
                    if (isDuplicateDatabase)
                    {
                        // Only the title differs between the copy and merge progress windows.
                        progressBarVm = new ProgressBarVM()
                        {
                            Title = App.LocalStr("Copy3DGeometry_ProgressBarTitle"),
                            WindowTitle = string.Empty,
                            Progress = 0,
                            ProgressBarMax = 100
                        };
                    }
                    else
                    {
                        progressBarVm = new ProgressBarVM()
                        {
                            Title = App.LocalStr("Merge3DGeometry_ProgressBarTitle"),
                            WindowTitle = string.Empty,
                            Progress = 0,
                            ProgressBarMax = 100
                        };
                    }
                    var progressBarV = new ProgressBarV(progressBarVm);
                    // Show is modeless, so the method goes on to the await while the window stays
                    // open.
                    progressBarV.Show();

                    // The first cancel button does two things. It cancels the token, which
                    // MergeQmodels checks after each model, and it sets qmodelMergeCanceled, so
                    // the product phase never starts.
                    var tokenSource = new CancellationTokenSource();
                    progressBarV.CancelButton.Click += delegate
                    {
                        tokenSource.Cancel();
                        qmodelMergeCanceled = true;
                    };

                    // Progress<int> is created on the UI thread, so Report calls from the worker
                    // are posted back to that thread before Progress is set.
                    var progressReport = new Progress<int>(i => progressBarVm.Progress = i);

                    qmodelMergeCanceledInDialog = false;
                    // MergeQmodels runs on a thread-pool thread. Its conflict dialogs are shown
                    // through ProgressUpdate on separate STA threads while this method waits at
                    // the await.
                    await Task.Run(() => MergeQmodels(currentQbaseController, externalQbaseController,
                       mainVm.QbasePath, externalFilePath, selectedExternalProducts, progressReport, tokenSource.Token));

                    // A Cancel chosen in a model conflict dialog stops the run the same way as the
                    // cancel button.
                    if (qmodelMergeCanceledInDialog) qmodelMergeCanceled = true;
                    progressBarV.Close();

                    // The product phase runs only if neither the cancel button nor a dialog Cancel
                    // stopped the model phase.
                    if (qmodelMergeCanceled == false)
                    {
                        List<Group> groupsWithNewId = new List<Group>();
                        // Merge Products
                        bool isGroupsInCurrentDatabase = false;
                        bool isMergeGroups = false;
                        // Groups are merged only for a whole-database merge. Otherwise
                        // groupsWithNewId stays empty and both flags stay false, so
                        // SetDatabaseGroup clears each product's owner group.
                        if (mergeLayer == null)
                        {
                            // This runs on the UI thread because it may show a yes/no dialog. Its
                            // ref flags and the renumbered groups feed SetDatabaseGroup inside
                            // MergeProducts.
                            MergeProductGroups(currentQbaseController, externalQbaseController,
                                               groupsWithNewId, ref isGroupsInCurrentDatabase, ref isMergeGroups, isDuplicateDatabase);
                        }

                        if (isDuplicateDatabase)
                        {
                            progressBarVm = new ProgressBarVM()
                            {
                                Title = App.LocalStr("CopyProducts_ProgressBarTitle"),
                                WindowTitle = string.Empty,
                                Progress = 0,
                                ProgressBarMax = 100
                            };
                        }
                        else
                        {
                            progressBarVm = new ProgressBarVM()
                            {
                                Title = App.LocalStr("MergeProducts_ProgressBarTitle"),
                                WindowTitle = string.Empty,
                                Progress = 0,
                                ProgressBarMax = 100
                            };
                        }
                      
                        progressBarV = new ProgressBarV(progressBarVm);
                        progressBarV.Show();
                 
                        // This token only stops MergeProducts. Models and groups merged before it
                        // was cancelled are not removed.
                        var tokenSource2 = new CancellationTokenSource();
                        progressBarV.CancelButton.Click += delegate
                        {
                            tokenSource2.Cancel();
                        };

                        var progressReport2 = new Progress<int>(i => progressBarVm.Progress = i);

                        // Runs on a worker thread like the model phase; product conflicts are
                        // resolved through ProgressUpdate dialogs.
                        await Task.Run(() => MergeProducts(currentQbaseController, externalQbaseController,
                            mainVm.QbasePath, externalFilePath, currentLightProducts, selectedExternalProducts, progressReport2,
                            nofProd, nofConflicts, groupsWithNewId, isGroupsInCurrentDatabase, isMergeGroups, isDuplicateDatabase, tokenSource2.Token));


                        progressBarV.Close();
                        // The view is refreshed after the product phase, even if it was cancelled
                        // midway. The current class is kept, PreviousClass is reset to 0 before
                        // the same class is assigned again, and the image cache is cleared and
                        // reloaded for that class when one is selected.
                        ProductClass pc = mainVm.CurrentClass;
                        mainVm.NotifyProductCount(true);
                        mainVm.PreviousClass = 0;
                        mainVm.CurrentClass = pc;
                        CImageManager.Instance.ClearCache();
                        if (mainVm.CurrentClass !=  null)
                        CImageManager.Instance.LoadProductImages(mainVm.ProductVMs.ToList(), mainVm.CurrentClass.QbaseClass);
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns 0 when fileName is an existing .qpd file that may be opened. It returns -1 after
        /// showing a message for a missing file, a wrong extension, a project file, a cancelled
        /// password prompt or a wrong password.
        /// </summary>
        public int ValidateQpd(string fileName)
        {
            if (!File.Exists(fileName))
            {
                var confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.FILE_DOES_NOT_EXISTS, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                confirmDialog.ShowDialog();
                return -1;
            }

            // The test compares the last four characters upper-cased, so "a.qpd" and "A.QPD" both
            // pass. The length check needs at least one character before the extension.
            if (fileName.Length >= 5 && 0 == string.Compare(fileName.Substring(fileName.Length - 4).ToUpper(), ".QPD", StringComparison.Ordinal))
            {
                var ddVM = new DatabaseDefaultsDialogVM(mainVm);
                var pwdVM = new PromptPasswordVM { UserPassword = null};
                // ReadDefaults fills ddVM from the file's header, which supplies IsProjectQPD and
                // DatabasePassword for the checks below.
                ddVM.ReadDefaults(fileName, mainVm);

                if (ddVM.IsProjectQPD)
                {
                    var confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.CANNOT_EDIT_BELVILIX_PROJECT_FILES, true);
                    mainVm.PositionDialog(confirmDialog);
                    confirmDialog.ShowDialog();
                    return -1;
                }
               
                long versionIDFromDB;
                long.TryParse(ddVM.DatabaseHeader.VersionIDFromDatabase.Replace(",", "."), NumberStyles.Any,
                              NumberFormatInfo.InvariantInfo, out versionIDFromDB);

                long versionID;
                long.TryParse(ddVM.DatabaseHeader.VersionID.Replace(",", "."), NumberStyles.Any,
                              NumberFormatInfo.InvariantInfo, out versionID);

                pwdVM.DatabasePathOpening = fileName;
                pwdVM.UserPassword = string.Empty;

                // Domain users are accepted without any password check.
                if (App.IsDomainUser)
                {
                    return 0;
                }
                else if (ddVM.DatabasePassword != string.Empty)
                {
                    // A prompt appears only when the database has a password. Closing it without
                    // OK clears the defaults read above and rejects the file.
                    var promptPasswordDialog = new PromptPasswordV(pwdVM);
                    promptPasswordDialog.ShowDialog();
                    if (promptPasswordDialog.DialogResult != null && promptPasswordDialog.DialogResult.Value)
                    { }
                    else
                    {
                        ddVM.ClearDatabaseDefaults();
                        return -1;
                    }
                }

                // Without a prompt the entry stays empty, so it matches a database that has no
                // password. With a prompt, the typed value must equal DatabasePassword exactly,
                // case included.
                if (pwdVM.UserPassword == null)
                {
                    pwdVM.UserPassword = string.Empty;
                }
                if (pwdVM.UserPassword != null && !pwdVM.UserPassword.Equals(ddVM.DatabasePassword))
                {
                    var confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.WRONG_DATABASE_PASSWORD, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    confirmDialog.ShowDialog();
                    return -1;
                }

                return 0;
            }
            else
            {
                var confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.CANT_OPEN_FILE, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                confirmDialog.ShowDialog();
                return -1;
            }

        }

        /// <summary>
        /// Handles the event on whichever worker thread raised it. Args with a product show the
        /// product conflict dialog, and args with a model ID show the model conflict dialog. The
        /// first event of each phase carries neither, so it only sets the bar maximum. The merge
        /// methods read SelectedOperation and DontAskAnyMore back from the same args object after
        /// this returns.
        /// </summary>
        private void ProgressUpdate(MergeProgressEventArgs mergeProgressEventArgs)
        {
            if (mergeProgressEventArgs.ProductExternal != null)
            {        
                //Open the dialog before copying products
                var manualResetEvent = new ManualResetEvent(false);

                var mergeDialogVM = new MergeDialogVM(mergeProgressEventArgs);
                // The dialog gets its own STA thread, as a WPF window needs, with the user's UI
                // language. The worker then blocks on the event until the dialog closes, so the
                // merge waits for the answer.
                var thread = new Thread(() =>
                {
                    var mergeDialogV = new MergeDialogV(mergeDialogVM);
                    mergeDialogV.ShowDialog();
                    manualResetEvent.Set();
                });

                thread.CurrentUICulture = new CultureInfo(mainVm.SelectedUILanguage);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                manualResetEvent.WaitOne();
            }

            if (mergeProgressEventArgs.QmodelId != string.Empty)
            {
                //Open the dialog before copying products
                var manualResetEvent = new ManualResetEvent(false);

                var mergeDialogVM = new MergeDialogVM(mergeProgressEventArgs);
                var thread = new Thread(() =>
                {
                    var mergeDialogV = new MergeQmodelDialogV(mergeDialogVM);
                    mergeDialogV.ShowDialog();
                    manualResetEvent.Set();
                });

                thread.CurrentUICulture = new CultureInfo(mainVm.SelectedUILanguage);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                manualResetEvent.WaitOne();
            }

            // Every event resets the maximum to the total the merge method passed. In the model
            // phase a DoNotMerge lowers totalProdCount, so a later prompt sets a smaller maximum,
            // for example 4 instead of 5.
            progressBarVm.ProgressBarMax = mergeProgressEventArgs.ProductCount;

        }

        /// <summary>
        /// Copies the 3D model attachments named by the selected products from the external
        /// database into the current one. Models missing in the source or identical in both are
        /// skipped. New ones are copied without asking, and differing ones are prompted for until
        /// the user asks not to be asked again. Returns early on a Cancel choice or a cancelled
        /// token.
        /// </summary>
        private void MergeQmodels(QbaseController currentQbaseController, QbaseController externalQbaseController,
                                      string currentFilePath, string externalFilePath,
                                      List<Product> selectedExternalProducts,
                                      IProgress<int> progressReport,
                                      CancellationToken cancellationToken = default(CancellationToken))
        {
            int nofProd = 0;
            bool mergeAll = false;
            //Product qmodels from  Fan, Plug_Fan and Accessories
            Dictionary<string, uint> qmodelIds = new Dictionary<string, uint>();
            // Each non-empty model ID from the two attributes maps to the class of the product
            // naming it. An ID named by several products keeps the class of the last one.
            foreach (var product in selectedExternalProducts)
            {
                MCDatabaseController.Models.ProductAttribute fanQmodelId;
                product.TryGetAttribute(MCCommonUtils.GetName(new { QpdAttributesNames.fanQmodelAttrId }), out fanQmodelId);
                if (fanQmodelId != null && fanQmodelId.GetValue<string>() != null && !fanQmodelId.GetValue<string>().Equals(string.Empty))
                {
                    qmodelIds[fanQmodelId.GetValue<string>()] = product.ClassID;
                }

                MCDatabaseController.Models.ProductAttribute fanBackDraftQmodelId;
                product.TryGetAttribute(MCCommonUtils.GetName(new { QpdAttributesNames.fanBackDraftQmodelId }), out fanBackDraftQmodelId);
                if (fanBackDraftQmodelId != null && fanBackDraftQmodelId.GetValue<string>() != null && !fanBackDraftQmodelId.GetValue<string>().Equals(string.Empty))
                {
                    qmodelIds[fanBackDraftQmodelId.GetValue<string>()] = product.ClassID;
                }
            }

            var totalProdCount = qmodelIds.Count;
            int nofConflicts = 0;
            // This first pass only counts conflicts, meaning models present in both databases with
            // different content. Both streams are read again in the main loop.
            foreach (var fanQmodelIdKey in qmodelIds.Keys)
            {
                MemoryStream externalQmodelStream = null;
                externalQbaseController.Get3DGeometry(fanQmodelIdKey, ref externalQmodelStream);
                MemoryStream currentQmodelStream = null;
                currentQbaseController.Get3DGeometry(fanQmodelIdKey, ref currentQmodelStream);
                bool areMemoryStreamsEqual = MCCommonUtils.AreMemoryStreamsEqual(externalQmodelStream, currentQmodelStream);
                if (externalQmodelStream != null)
                {
                    if (!areMemoryStreamsEqual && currentQmodelStream != null)
                    {
                        //Get confirmation from the user
                        nofConflicts++;
                    }
                }
            }

            // This event carries no product and no model ID, so ProgressUpdate only sets the bar
            // maximum to the number of collected model IDs.
            MergeProgressEventArgs mergeProgressEventArgs = new MergeProgressEventArgs(totalProdCount, nofConflicts, currentFilePath, externalFilePath, null, null, string.Empty, string.Empty);
            mergeProgressEventArgs.SelectedOperation = MergeDialogVM.MergeOperation.MergeAndReplace;
            ProgressUpdateHandler?.Invoke(mergeProgressEventArgs);            

            //create qmodel fan types
            int allIterationsCount = 0;
            // Model names of the external FAN class are read per fan type, so a FAN model can be
            // saved with its type below. FAN models not listed here get None.
            var fanTypes = new Dictionary<string, MCDatabaseController.Models.Products.FanProduct.UserDeviceType>();
            var attachmentNames = new List<string>();
            externalQbaseController.ReadQmodelAttachments(attachmentNames, (uint)CONSTANS.PROD_CLASS_IDS.FAN, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.BackDraftFan);
            attachmentNames.ForEach(qm => fanTypes.Add(qm, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.BackDraftFan));
            attachmentNames.Clear();
            externalQbaseController.ReadQmodelAttachments(attachmentNames, (uint)CONSTANS.PROD_CLASS_IDS.FAN, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.PlugFan);
            attachmentNames.ForEach(qm => fanTypes.Add(qm, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.PlugFan));
            attachmentNames.Clear();
            externalQbaseController.ReadQmodelAttachments(attachmentNames, (uint)CONSTANS.PROD_CLASS_IDS.FAN, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.StandardFan);
            attachmentNames.ForEach(qm => fanTypes.Add(qm, (MCDatabaseController.Models.Products.FanProduct.UserDeviceType)MCDatabaseController.Models.Products.FanProduct.fanTypeCode.StandardFan));


            // Worked example: five model IDs, of which one is missing in the source, one is
            // identical in both, one is new and two differ and are answered with replace. The bar
            // maximum is 5 and allIterationsCount ends at 3, since only copied or replaced models
            // are counted.
            foreach (var fanQmodelIdKey in qmodelIds.Keys)
            {
                uint classId;
                qmodelIds.TryGetValue(fanQmodelIdKey, out classId);

                MemoryStream externalQmodelStream = null;
                externalQbaseController.Get3DGeometry(fanQmodelIdKey, ref externalQmodelStream);
                MemoryStream currentQmodelStream = null;
                currentQbaseController.Get3DGeometry(fanQmodelIdKey, ref currentQmodelStream);
                bool areMemoryStreamsEqual = MCCommonUtils.AreMemoryStreamsEqual(externalQmodelStream, currentQmodelStream);
                if (externalQmodelStream != null)
                {
                    if (!areMemoryStreamsEqual)
                    {                        
                        // Once mergeAll is set, the operation from the last dialog is reused for
                        // every later conflict.
                        if (!mergeAll && currentQmodelStream != null)
                        {
                            //Get confirmation from the user                      
                            mergeProgressEventArgs = new MergeProgressEventArgs(totalProdCount, nofProd, currentFilePath, externalFilePath, null, null, string.Empty, fanQmodelIdKey);
                            ProgressUpdateHandler?.Invoke(mergeProgressEventArgs); //<--Dialog is opend here ...
                            mergeAll = mergeProgressEventArgs.DontAskAnyMore;
                        }

                        // A model absent from the current database is always copied, whatever was
                        // chosen before.
                        switch (currentQmodelStream == null ? MergeDialogVM.MergeOperation.MergeAndReplace : mergeProgressEventArgs.SelectedOperation)
                        {
                            case MergeDialogVM.MergeOperation.Cancel:
                                // The flag tells MergeDatabase, after the await, to skip the
                                // product phase; models already copied stay.
                                qmodelMergeCanceledInDialog = true;
                                return;

                            case MergeDialogVM.MergeOperation.DoNotMerge:
                                    totalProdCount--;
                                break;

                            case MergeDialogVM.MergeOperation.MergeAndReplace:
                                currentQbaseController.SetAttachment(
                                    (uint)CONSTANS.PRODUCT_ATTACH_OBJ_TYPE.QMODEL, fanQmodelIdKey, externalQmodelStream);
                                bool canConnectEieAverage90Degrees = false;
                                // For the EIE class the 90-degree duct check reads the model
                                // stream itself. For FAN the type found above is used. Other
                                // classes keep false and None.
                                if (classId == (uint)CONSTANS.PROD_CLASS_IDS.EIE)
                                {
                                    MCDatabaseController.Models.Products.ComponentsProduct ce = new MCDatabaseController.Models.Products.ComponentsProduct() { ClassID = classId };
                                    canConnectEieAverage90Degrees = ce.IsDuctAngle90Degrees(null, externalQmodelStream);
                                }
                                MCDatabaseController.Models.Products.FanProduct.UserDeviceType fanType = MCDatabaseController.Models.Products.FanProduct.UserDeviceType.None;
                                if (classId == (uint)CONSTANS.PROD_CLASS_IDS.FAN)
                                {
                                    if (!fanTypes.TryGetValue(fanQmodelIdKey, out fanType))
                                    {
                                        fanType = MCDatabaseController.Models.Products.FanProduct.UserDeviceType.None;
                                    }
                                }
                                currentQbaseController.SetQmodelAttachmentGroupNumber(fanQmodelIdKey, classId, fanType, canConnectEieAverage90Degrees); //we need to set group number directly in the b#-database !
                                allIterationsCount++;
                                break;
                        }
                    }
                }
                
                //Update progress bar value.
                progressReport.Report(allIterationsCount);

                // Abort if API call was cancelled
                if (cancellationToken.IsCancellationRequested)
                {
                    // The token is checked only after a model is finished and reported, so a
                    // started model is always completed before stopping.
                    return;
                }
            }
        }

        /// <summary>
        /// Brings the ecidLSymbol groups of the external database into the current one. The ref
        /// flags report whether the current database already has the product-list group and whether
        /// groups are merged. Every external group other than the product-list group is created
        /// under a new number and returned in groupsWithNewId, with OldIDNumber kept for later
        /// mapping.
        /// </summary>
        private void MergeProductGroups(QbaseController currentQbaseController, QbaseController externalQbaseController, List<Group> groupsWithNewId, ref bool isGroupsInCurrentDatabase, ref bool isMergeGroups, bool isDuplicateDatabase)
        {
            //db object factory
            GroupFactory groupFactory = new GroupFactory();
            //Read all current database groups
            var currentGroupIds = currentQbaseController.ReadAllIDs(Ecid.ecidLSymbol, null);
            // Check if group with Number 99999998 already exist in current db - if yes they are already initialized
            var productListGroupIds = currentGroupIds.Where(e => e.Key == GroupingDialogVM.ProductListGroupNumber.ToString());
            // ReadAllIDs keys are strings, so the product-list number is compared as text.
            isGroupsInCurrentDatabase = productListGroupIds.Any();

            //Read all external database groups
            Dictionary<string, uint> externalDbGroups = externalQbaseController.ReadAllIDs(
                      Ecid.ecidLSymbol, null);
            bool groupsInExternalDbExist = externalDbGroups.Count > 0;

            isMergeGroups = false;
            // Copying merges groups without asking whenever the source has any. A merge asks the
            // user, and No leaves isMergeGroups false.
            if (isDuplicateDatabase)
            {
                if (groupsInExternalDbExist)
                {
                    isMergeGroups = true;
                }
            }
            else
            {
                //Ask for merging groups if they exist

                if (groupsInExternalDbExist)
                {
                    var confirmDialog = new ConfirmRemoveDialogV(ConfirmQuestion.NOT_DEFINED_IN_CONSTRUCTOR, true)
                    {
                        ConfirmBlock = { Text = App.LocalStr("Message_MergeDatabaseGroups") },
                        CancelButton = { Content = App.LocalStr("Message_NO") },
                        OkButton = { Content = App.LocalStr("Message_YES") }
                    };
                    mainVm.PositionDialog(confirmDialog);
                    confirmDialog.ShowDialog();
                    if (confirmDialog.DialogResult == true)
                    {
                        isMergeGroups = true;
                    }
                }
            }

            if (isMergeGroups)
            {
                //Create groups in the current db if they don't exist
                foreach (var kvp in externalDbGroups.OrderBy(kvp => kvp.Key))
                {
                    Group group = groupFactory.GetGroupTemplate();
                    group.ClassID = Ecid.ecidLSymbol;
                    externalQbaseController.ReadGroup(Ecid.ecidLSymbol, kvp.Key, group);

                    // qpdOwnerGroupID holds the parent's number in the source; 0 or less means no
                    // parent and keeps the template value.
                    var dbOwnerGroupId = group.Attributes["qpdOwnerGroupID"].GetValue<long>();
                    if (dbOwnerGroupId > 0)
                    {
                        group.ParentGroupIDNumber = dbOwnerGroupId;
                    }
                    //create ext backdraft groups in the current db
                    if (!isGroupsInCurrentDatabase && group.IDNumber == GroupingDialogVM.ProductListGroupNumber)
                    {
                        // The product-list group keeps its number and is created only when the
                        // current database lacks it.
                        currentQbaseController.CreateGroup(group);
                    }
                    //create ext groups with new id number in the current db
                    if (group.IDNumber != GroupingDialogVM.ProductListGroupNumber)
                    {
                        // Free numbers come from mainVm.QbController rather than
                        // currentQbaseController. The source number is kept in OldIDNumber so
                        // parents and products can be mapped to the new one.
                        long freeGroupNumber = mainVm.QbController.FindFirstFreeGroupNumber();
                        group.OldIDNumber = group.IDNumber;
                        group.IDNumber = freeGroupNumber;
                        groupsWithNewId.Add(group);
                        currentQbaseController.CreateGroup(group);
                    }
                }

                //update inherit parent group for groups with new id
                foreach (Group group in groupsWithNewId)
                {
                    // Groups without a parent were created correctly in the first pass and are not
                    // saved again.
                    if (group.ParentGroupIDNumber > 0)
                    {
                        // Find returns null when the parent is 99999998 or another group that was
                        // not renumbered; the parent number is then kept.
                        var parentGroup = groupsWithNewId.Find(g => g.OldIDNumber == group.ParentGroupIDNumber);
                        if (parentGroup != null) group.ParentGroupIDNumber = parentGroup.IDNumber;
                        currentQbaseController.SaveGroup(group);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected external products into the current database. ID conflicts with
        /// current products, which never occur in copy mode, are resolved per product through a
        /// dialog or a remembered choice. All other products are read in full, given new IDs when
        /// needed, and created. The manufacturer fields are written only when the loop ends without
        /// Cancel or cancellation.
        /// </summary>
        private void MergeProducts(QbaseController currentQbaseController, QbaseController externalQbaseController,
                                       string currentFilePath, string externalFilePath,
                                       List<Product> currentProducts, List<Product> selectedExternalProducts,
                                       IProgress<int> progressReport, int nofProd, int nofConflicts, List<Group> groupsWithNewId,
                                       bool isGroupsInCurrentDatabase, bool isMergeGroups, bool isDuplicateDatabase,

                                       CancellationToken cancellationToken = default(CancellationToken))

        {
            bool mergeAll = false;
            // The first event has no product, so ProgressUpdate only sets the bar maximum to
            // nofProd.
            MergeProgressEventArgs mergeProgressEventArgs = new MergeProgressEventArgs(nofProd, nofConflicts, currentFilePath, externalFilePath,null, null, string.Empty, string.Empty);
         
            //Dialog here:
            ProgressUpdateHandler?.Invoke(mergeProgressEventArgs); 
     
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            int allIterationsCount = 0;

            //Create merge products without qmodels
            foreach (var lightProductExternal in  selectedExternalProducts)
            {
                string newName = string.Empty;

                // currentProducts holds only light products of the layer's classes, so a matching
                // ID in another class is not seen as a conflict.
                var lightProductCurrent = currentProducts.FirstOrDefault(x => x.ID.Equals(lightProductExternal.ID));                

                //Main - topLevel Class products which have conflicts
                if (lightProductCurrent != null && !isDuplicateDatabase)
                {
                  

                    // A numbered name is prepared only when both names are equal, and only
                    // MergeButKeepBothProducts uses it. With "X" and "X (1)" present, the loop
                    // tries "X (1)", finds it, and settles on "X (2)". Names are looked up only in
                    // currentProducts, and the suffix stays below 1000.
                    if (lightProductCurrent.Name == lightProductExternal.Name)
                    {
                        //set newName
                        bool isNewName = false;
                        int appendName = 1;
                        while (!isNewName && appendName < 1000)
                        {
                            newName = lightProductCurrent.Name + " (" + appendName + ")";
                            var dupProdName = currentProducts.FirstOrDefault(x => x.Name == newName);
                            if (dupProdName == null)
                            {
                                isNewName = true;
                            }
                            else
                            {
                                appendName += 1;
                            }
                        }
                    }

                    //Ask user what to do with conficted products...
                    if (!mergeAll)
                    {
                        //Dialog when names are matching...
                        mergeProgressEventArgs = new MergeProgressEventArgs(nofProd, nofConflicts, currentFilePath, externalFilePath, lightProductExternal, lightProductCurrent, newName, string.Empty);
                        // The args carry both products and the prepared name, and the dialog's
                        // choice is read back from them.
                        ProgressUpdateHandler?.Invoke(mergeProgressEventArgs); 
                        mergeAll = mergeProgressEventArgs.DontAskAnyMore;
                    }

                    // With mergeAll set, the operation from the last dialog answer also applies to
                    // this product.
                    switch (mergeProgressEventArgs.SelectedOperation)
                    {
                        case MergeDialogVM.MergeOperation.Cancel:
                            // Cancel returns at once and skips the manufacturer update at the end;
                            // products handled so far stay.
                            return;
                        case MergeDialogVM.MergeOperation.DoNotMerge:
                            break;
                        case MergeDialogVM.MergeOperation.MergeAndReplace:
                            // Delete products
                            currentQbaseController.ReadProductWithLightVariants(lightProductExternal.ClassID,
                                                          lightProductExternal.ID, lightProductExternal);
                            // The current product's variants are read into the external object
                            // first. For IsSModeTwo products they are removed one by one, then the
                            // same object is overwritten with the full external product before it
                            // is saved.
                            if (lightProductExternal.IsSModeTwo())
                            {
                                lightProductExternal.Variants.ForEach(Variant => currentQbaseController.RemoveProduct(Variant));
                            }

                            externalQbaseController.ReadProduct(lightProductExternal.ClassID, lightProductExternal.ID,
                                                                lightProductExternal);
                            SetDatabaseGroup(lightProductExternal, isGroupsInCurrentDatabase, isMergeGroups, groupsWithNewId);
                            mainVm.SaveProductWithVariants(lightProductExternal, false, true);                        
                            break;

                        case MergeDialogVM.MergeOperation.MergeButKeepBothProducts:
                            externalQbaseController.ReadProduct(lightProductExternal.ClassID, lightProductExternal.ID,
                                                                lightProductExternal);

                            SetDatabaseGroup(lightProductExternal, isGroupsInCurrentDatabase, isMergeGroups, groupsWithNewId);

                            // Keeping both needs a fresh ID: the first 30 hex characters of a new
                            // GUID in N format, which has 32.
                            lightProductExternal.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
                            // For the five listed class IDs, when the product is not IsSModeTwo,
                            // all variants share the product's new ID; otherwise each variant gets
                            // its own new ID.
                            if ((lightProductExternal.ClassID == 4277825u ||
                                 lightProductExternal.ClassID == 5462081u ||
                                 lightProductExternal.ClassID == 4610113u ||
                                 lightProductExternal.ClassID == 5724225u ||
                                 lightProductExternal.ClassID == 4474433u)
                                && lightProductExternal.IsNotSModeTwo())
                            {
                                foreach (var variant in lightProductExternal.Variants)
                                {
                                    variant.ID = lightProductExternal.ID;
                                }
                            }
                            else
                            {

                                foreach (var variant in lightProductExternal.Variants)
                                {
                                    variant.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
                                }
                            }
                            // newName is empty when the names differed; the external name is then
                            // kept.
                            if (newName != string.Empty) lightProductExternal.Name = newName;

                            // Unlike the unconflicted branch, CreateProduct gets true here; the
                            // product is then saved with its variants.
                            currentQbaseController.CreateProduct(lightProductExternal, true);
                            mainVm.SaveProductWithVariants(lightProductExternal, false, true);
                            
                            break;
                    }
                    nofConflicts--;
                    // Every handled conflict, including DoNotMerge, advances the progress count.
                    allIterationsCount++;
                    progressReport.Report(allIterationsCount);

                    // Abort if API call was cancelled
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                }
                else
                {
                    //Merge all products without conflicts
                    externalQbaseController.ReadProduct(lightProductExternal.ClassID, lightProductExternal.ID, lightProductExternal);
                    SetDatabaseGroup(lightProductExternal, isGroupsInCurrentDatabase, isMergeGroups, groupsWithNewId);
                    // This branch sees a matched current product only in copy mode, where
                    // currentProducts is empty. So when called from MergeDatabase, new IDs are
                    // given exactly when copying, and merged products without a conflict keep
                    // their source ID.
                    if (lightProductCurrent != null || isDuplicateDatabase)
                    {
                        //Products with the same ID but different names will be created with creating new IDs---> duplicated
                        lightProductExternal.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
                    }
                    //Do not change the IDs of Fans, Vent.Valv, and multi-mode components
                    if ((lightProductExternal.ClassID == 4277825u ||
                         lightProductExternal.ClassID == 5462081u ||
                         lightProductExternal.ClassID == 4610113u ||
                         lightProductExternal.ClassID == 5724225u ||
                         lightProductExternal.ClassID == 4474433u) 
                        && lightProductExternal.IsNotSModeTwo())
                    {
                        // Variants of the listed classes always take the product's ID, new or
                        // kept. Other variants get new IDs only along with a new product ID.
                        foreach (var variant in lightProductExternal.Variants)
                        {
                            variant.ID = lightProductExternal.ID;
                        }
                    }
                    else
                    {
                        if (lightProductCurrent != null || isDuplicateDatabase)
                        {
                            foreach (var variant in lightProductExternal.Variants)
                            {
                                variant.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
                            }
                        }
                    }
          
                    // Both calls get false here, unlike the conflict branch.
                    currentQbaseController.CreateProduct(lightProductExternal, false);
                    mainVm.SaveProductWithVariants(lightProductExternal, false, false);
                    allIterationsCount++;

                    //Update progress bar value.
                    progressReport.Report(allIterationsCount);

                    // Abort if API call was cancelled
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                }
            }            
            // Reached only after every product is handled. Both values come from the current
            // database's header held in mainVm.
            currentQbaseController.UpdateManufacturer(mainVm.DatabaseDefaultsDialogVM.DatabaseHeader.Manufacturer);
            currentQbaseController.UpdateManufacturerABBR(mainVm.DatabaseDefaultsDialogVM.DatabaseHeader.ManufacturerABBR);
        }


        /// <summary>
        /// Rewrites a product's owner group attribute for the target database and leaves products
        /// without the attribute unchanged. When groups were merged, a positive owner other than
        /// the product-list group is mapped from its source number to its new number. Otherwise the
        /// owner becomes the product-list group if the current database has it, or is cleared.
        /// Example: owner 12, renumbered to 40 by MergeProductGroups, is saved as 40.
        /// </summary>
        private void SetDatabaseGroup(Product product, bool isGroupsInCurrentDatabase, bool isMergeGroups, List<Group> groupsWithNewId)
        {

            if (isMergeGroups)
            {
                //Merge all groups from ext to current db
              
                if (product.TryGetAttribute(CommonUtils.GetName(new { QpdAttributesNames.qpdOwnerGroupId }), out MCDatabaseController.Models.ProductAttribute ownerGroupId))
                {
                    var gID = ownerGroupId.GetValue<long>();
                    if (gID > 0 && gID != GroupingDialogVM.ProductListGroupNumber)
                    {
                        ownerGroupId.SetValue<long>(groupsWithNewId.Find(g => g.OldIDNumber == gID).IDNumber);//map id number if group has new id number
                    }                    
                }
            }
            else
            {
                if (isGroupsInCurrentDatabase)
                {
                   if (product.TryGetAttribute(CommonUtils.GetName(new { QpdAttributesNames.qpdOwnerGroupId }), out MCDatabaseController.Models.ProductAttribute ownerGroupId))
                   {
                            ownerGroupId.SetValue<long>(GroupingDialogVM.ProductListGroupNumber);
                   }
                }
                else
                {
                    if (product.TryGetAttribute(CommonUtils.GetName(new { QpdAttributesNames.qpdOwnerGroupId }), out MCDatabaseController.Models.ProductAttribute ownerGroupId))
                    {
                        ownerGroupId.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Asks the user to save the open database and handles a cloud draft before showing the
        /// file dialog. Returns the chosen path only if ValidateQpd accepts it, otherwise an empty
        /// string.
        /// </summary>
        private string OpenQpd()
        {
            var filePath = string.Empty;
            mainVm.AskForSave();
            mainVm.AcceptCloudDraft(null);

            var fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "qpd files (.qpd)|*.qpd",
            };
            var result = fileDialog.ShowDialog();
            if (result != null && result.Value)
            {
                filePath = fileDialog.FileName;
            }

            if (filePath != String.Empty)
            {
                if (ValidateQpd(fileDialog.FileName) == 0)
                    filePath = fileDialog.FileName;
                else
                    filePath = string.Empty;
            }
            return filePath;
        }
    }
}
