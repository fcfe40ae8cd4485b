/*
 * Compares the open database with a second .qpd file that the user picks, and shows the
 * differences in a report window. CompareDatabasesStart gets the path from OpenQpd, which runs
 * ValidateQpd's existence, extension, project-file and password checks. It then opens both
 * databases through their own QbaseController instances and runs CompareDatabases on a worker
 * task. The worker fills one shared collection in a fixed order: header fields, groups, Qmodels
 * with their 3D geometry, then products per class, each with a nested variant comparison. Within
 * each category, items are matched by ID into "only in current", "only in external" and "common
 * with differences" lists.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using GarnoNex.Views.GeneralViews;
using GarnoNex.Views;
using System.Windows.Forms;
using Qbase;
using MCDatabaseController.Utils;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Models;
using GarnoNex.Utils.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarnoNex.Utils.Exporters;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Keeps two view-model references as fields. CompareDatabasesStart must set both before any
    /// comparison method runs, because those methods write to the progress window and pass mainVm
    /// into every ItemCompareModel they build.
    /// </summary>
    public class CompareManager
    {
        /// <summary>
        /// Placeholder maximum used while a stage is still reading IDs and does not yet know its
        /// item count. Reporting 0 against it keeps the bar near empty until the stage sets the
        /// real count.
        /// </summary>
        private const int InitialProgressBarMax = 999999;
        /// <summary>
        /// Class ID passed to both ReadAllIDs and ReadGroup, and written into every group template,
        /// so CompareGroups reads and labels only groups of this class.
        /// </summary>
        private const uint GroupClassID = Ecid.ecidLSymbol;

        /// <summary>
        /// Created by CompareDatabasesStart once a file passes validation. The compare methods set
        /// Title and ProgressBarMax on it directly, while Progress changes arrive through the
        /// IProgress callback.
        /// </summary>
        private ProgressBarVM progressBarVm;
        /// <summary>
        /// Set from MainVM.Instance at the start of each comparison. ValidateQpd and OpenQpd read
        /// it, so they depend on CompareDatabasesStart having assigned it first.
        /// </summary>
        private MainVM mainVm;

        /// <summary>
        /// Starts the process to compare the opened database with another one by opening a .qpd file.
        /// </summary>
        public async void CompareDatabasesStart(object mergeLayer)
        {
            // Refreshed on every call so that validation and the report models use the current
            // main view model.
            mainVm = MainVM.Instance;

            // An empty result means the dialog was cancelled or ValidateQpd rejected the file. In
            // that case no database is opened and the method ends.
            string externalFilePath = OpenQpd();

            if (!externalFilePath.Equals(string.Empty))
            {
                // Read on the UI thread before the worker starts. CompareProducts then loads
                // products of each of these classes from both databases.
                List<uint> qbaseClassList = MCCommonUtils.DistinctClassList();
                // Set before both databases are opened, since opening and reading them can take a
                // while.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                Qbase.CQbaseFile externalQbaseFile = new CQbaseFile();
                // Both databases are opened with the same .ddq file from the application's base
                // directory, so both are read under the same definitions.
                externalQbaseFile.openDatabase($"{AppDomain.CurrentDomain.BaseDirectory}\\MagiQpd.ddq", externalFilePath, false);
                // The external side uses an MCErrorHandler with default settings, unlike the
                // current side below, whose messages are switched off.
                QbaseController externalQbaseController = new QbaseController(externalQbaseFile, new MCErrorHandler());

                CQbaseFile currentQbaseFile = new CQbaseFile();
                // The current side is read from the file at mainVm.QbasePath through its own
                // CQbaseFile, so the comparison sees what is saved on disk. That is why OpenQpd
                // calls AskForSave before any file is chosen.
                currentQbaseFile.openDatabase($"{AppDomain.CurrentDomain.BaseDirectory}\\MagiQpd.ddq", mainVm.QbasePath, false);
                MCErrorHandler mcErrorHandler = new MCErrorHandler() { ShowErrorMessages = false }; // Disable showing any error messages that could occur.
                QbaseController currentQbaseController = new QbaseController(currentQbaseFile, mcErrorHandler);

                // Title and maximum are placeholders here. CompareDatabases sets the first real
                // title, and each stage sets its own title and maximum.
                progressBarVm = new ProgressBarVM()
                {
                    Title = string.Empty,
                    WindowTitle = string.Empty,
                    Progress = 0,
                    ProgressBarMax = 100
                };

                // Create a new CancellationTokenSource.
                CancellationTokenSource tokenSource = new CancellationTokenSource();

                // Shown with Show rather than ShowDialog, so the UI thread stays free during the
                // await to handle the Cancel button and the posted progress updates.
                ProgressBarV progressBarV = new ProgressBarV(progressBarVm);
                progressBarV.Show();

                // Assign the CancellationTokenSource's Cancel method to the progress bar window's Cancel button.
                progressBarV.CancelButton.Click += (object sender, RoutedEventArgs args) =>
                {
                    // Cancellation is cooperative. Each stage loop checks the token after
                    // finishing an item and returns early; a stage that returns this way adds no
                    // class entry of its own. CompareDatabases still calls the later stages, and
                    // each of those reads its ID lists and stops after its first common item.
                    tokenSource.Cancel();
                };

                // Define the behavior for reporting progress.
                var progressReport = new Progress<int>((int i) => progressBarVm.Progress = i);

                // Filled only by the worker task. The report is built after the await, so nothing
                // bound to it sees the collection while it changes.
                var compareResults = new ObservableCollection<ClassCompareModel>();

                // Runs the whole comparison off the UI thread. When it finishes, either completely
                // or after cancellation, execution resumes here on the UI thread.
                await Task.Run(() => CompareDatabases(currentQbaseController, externalQbaseController, compareResults, qbaseClassList, progressReport, tokenSource.Token));

                // Closed whether the comparison ran to the end or was cancelled, so a cancelled
                // run still shows the report of what was gathered.
                progressBarV.Close();

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The report model receives the collected results together with the paths of both
                // files.
                CompareModel compareModel = new CompareModel(compareResults, mainVm.QbasePath, externalFilePath);
                CompareReportV compareReportV = new CompareReportV(compareModel);

                // Modal, so this method only ends once the report window is closed.
                compareReportV.ShowDialog();
            }
        }


        /// <summary>
        /// Check if the chosen file for comparison is valid and enables the user to open it.
        /// </summary>
        /// <param name="fileName">The file to be examined.</param>
        /// <returns>Returns 0, if the file is a valid Qpd file or the configuration for the database password matches. If any of these conditions fail, the return value is -1.</returns>
        public int ValidateQpd(string fileName)
        {
            #region Validate mother file

            // The checks run in this order: file exists, extension, project flag, then password.
            // The first check that fails shows its own dialog and returns -1.
            if (!File.Exists(fileName))
            {
                ConfirmRemoveDialogV dlg = new ConfirmRemoveDialogV(ConfirmQuestion.FILE_DOES_NOT_EXISTS, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                dlg.ShowDialog();
                return -1;
            }
            else if (fileName.Length >= 5 && string.Compare(fileName.Substring(fileName.Length - 4).ToUpper(), ".QPD", StringComparison.Ordinal) == 0)
            {
                // Reached only for names of at least five characters ending in ".qpd" in any
                // letter case. For example "a.QpD" upper-cases to end in ".QPD" and passes, while
                // the bare name ".qpd" has only four characters and goes to the CANT_OPEN_FILE
                // branch.
                DatabaseDefaultsDialogVM dddvm = new DatabaseDefaultsDialogVM(mainVm);
                // UserPassword starts as null here. The later null check turns a missing value
                // into an empty string before the comparison.
                PromptPasswordVM ppvm = new PromptPasswordVM() { UserPassword = null };
                 

                // Loads the candidate file's defaults into dddvm, which fills the IsProjectQPD
                // flag and the DatabasePassword used by the checks below.
                dddvm.ReadDefaults(fileName, mainVm);

                // BelviLix project files are not editable by MagiCreate. QPD-files can contain BelviLix project info
                if (dddvm.IsProjectQPD)
                {
                    // A QPD flagged as a project file is refused outright, before any password
                    // handling.
                    ConfirmRemoveDialogV ccpddlg = new ConfirmRemoveDialogV(ConfirmQuestion.CANNOT_EDIT_BELVILIX_PROJECT_FILES, true);
                    mainVm.PositionDialog(ccpddlg);
                    ccpddlg.ShowDialog();
                    return -1;
                }

                // The prompt view model is given the candidate path, and its password is reset to
                // empty so an unprompted run compares against "".
                ppvm.DatabasePathOpening = fileName;
                ppvm.UserPassword = string.Empty;

                // If we are on a domain register we ignore password
                // Users can still use passwords to save changes on corporate registers.
                if (App.IsDomainUser || mainVm.DatabaseDefaultsDialogVM.DatabasePassword.Equals(dddvm.DatabasePassword))
                {
                    // Accepted without a prompt when the user is a domain user, or when the
                    // candidate's password equals the one configured for the open database; two
                    // empty passwords also count as equal.
                    return 0;
                }

                // A non-empty stored password means the user must type it. Cancelling or closing
                // the prompt rejects the file.
                if (dddvm.DatabasePassword != string.Empty)
                {
                    PromptPasswordV dlg = new PromptPasswordV(ppvm);
                    dlg.ShowDialog();

                    // DialogResult is nullable, so only an explicit true counts as OK. Both false
                    // and null lead to the reject branch.
                    if (dlg.DialogResult.HasValue && dlg.DialogResult.Value)
                    {
                        // OK clicked
                    }
                    else
                    {
                        // Drops the defaults just read from the rejected file before returning.
                        dddvm.ClearDatabaseDefaults();
                        return -1;
                    }
                }

                // Makes sure the Equals call below has a non-null receiver if the prompt left
                // UserPassword null.
                if (null == ppvm.UserPassword)
                {
                    ppvm.UserPassword = string.Empty;
                }

                if (!App.IsDomainUser)
                {
                    // Without a prompt UserPassword is "", so this test passes only when the
                    // file's password is empty too. After a prompt, it compares the typed text
                    // ordinally with the stored password.
                    if (!ppvm.UserPassword.Equals(dddvm.DatabasePassword))
                    {
                        ConfirmRemoveDialogV dlg = new ConfirmRemoveDialogV(ConfirmQuestion.WRONG_DATABASE_PASSWORD, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                        dlg.ShowDialog();
                        return -1;
                    }
                }

                // Every check passed, so the caller may open the file.
                return 0;
            }
            else
            {
                // Names that are too short or do not end in .qpd are rejected here.
                ConfirmRemoveDialogV dlg = new ConfirmRemoveDialogV(ConfirmQuestion.CANT_OPEN_FILE, true) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                dlg.ShowDialog();
                return -1;
            }
            #endregion
        }

        /// <summary>
        /// Runs on the worker task and calls the stages in a fixed order, each appending its
        /// entries to compareResults. The header stage ignores the token; the others check it per
        /// item.
        /// </summary>
        private void CompareDatabases(QbaseController currentQbaseController, QbaseController externalQbaseController, ObservableCollection<ClassCompareModel> compareResults, List<uint> qbaseClasses, IProgress<int> progressReport, CancellationToken cancellationToken = default)
        {
            // Only the header stage's title is set here; the group, 3D and product stages set
            // their own.
            progressBarVm.Title = App.LocalStr("CompareDatabaseHeaders_ProgressBarTitle");
            CompareHeaders(currentQbaseController, externalQbaseController, compareResults);

            CompareGroups(currentQbaseController, externalQbaseController, compareResults, progressReport, cancellationToken);

            Compare3DGeometry(currentQbaseController, externalQbaseController, compareResults, progressReport, cancellationToken);

            CompareProducts(currentQbaseController, externalQbaseController, compareResults, qbaseClasses, progressReport, cancellationToken);
        }

        /// <summary>
        /// Reads the file header of each database and records every differing field as a
        /// current/external pair of ProductAttribute values. All pairs go under one item of class
        /// EstabConst.HeaderQCls. Only manufacturer, MNA, password, website and version ID are
        /// compared.
        /// </summary>
        private void CompareHeaders(QbaseController currentQbaseController, QbaseController externalQbaseController, ObservableCollection<ClassCompareModel> compareResults)
        {
            string curManu = string.Empty;
            string curMNA = string.Empty;
            string curPwd = string.Empty;
            string curWeb = string.Empty;
            string curExpFile = string.Empty;
            bool curUse3D = false;
            string curVersionID = string.Empty;

            // The argument order is manufacturer, MNA, web, password, export file, 3D flag,
            // version ID. The external call below uses the same order, so fields line up by
            // position.
            currentQbaseController.ReadFileHeader(ref curManu, ref curMNA, ref curWeb, ref curPwd, ref curExpFile, out curUse3D, ref curVersionID);

            string extManu = string.Empty;
            string extMNA = string.Empty;
            string extPwd = string.Empty;
            string extWeb = string.Empty;
            string extExpFile = string.Empty;
            string extVersionID = string.Empty;

            externalQbaseController.ReadFileHeader(ref extManu, ref extMNA, ref extWeb, ref extPwd, ref extExpFile, out curUse3D, ref extVersionID);

            // All header differences go into this single class entry.
            var classCompareModel = new ClassCompareModel(EstabConst.HeaderQCls);
            // Stays empty unless some field differs. The entry is added to the results only when
            // HasItemCompareModels is true.
            classCompareModel.ItemCompareModels = new List<ItemCompareModel>();
            var attributeCompareModels = new List<AttributeCompareModel>();

            // string.Equals is ordinal and case-sensitive, so "abc" against "ABC" is reported as a
            // difference.
            if (!curManu.Equals(extManu))
            {
                // Each difference becomes a pair with the same localized label on both sides,
                // current value first, external value second.
                var currentProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Export_DescManufacturers")
                };
                currentProductAttribute.SetValue(curManu);
                var externalProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Export_DescManufacturers")
                };
                externalProductAttribute.SetValue(extManu);

                attributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
            }
            // Same pattern for MNA: a pair is recorded only when the two strings differ.
            if (!curMNA.Equals(extMNA))
            {
                var currentProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("CompareDatabases_ManufacturerNameAbbreviation")
                };
                currentProductAttribute.SetValue(curMNA);
                var externalProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("CompareDatabases_ManufacturerNameAbbreviation")
                };
                externalProductAttribute.SetValue(extMNA);

                attributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
            }
            // Same pattern for the database password field.
            if (!curPwd.Equals(extPwd))
            {
                var currentProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("CompareDatabases_DatabasePassword")
                };
                currentProductAttribute.SetValue(curPwd);
                var externalProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("CompareDatabases_DatabasePassword")
                };
                externalProductAttribute.SetValue(extPwd);

                attributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
            }
            // Same pattern for the website field.
            if (!curWeb.Equals(extWeb))
            {
                var currentProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Export_Website")
                };
                currentProductAttribute.SetValue(curWeb);
                var externalProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Export_Website")
                };
                externalProductAttribute.SetValue(extWeb);

                attributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
            }
            // Same pattern for the version ID.
            if (!curVersionID.Equals(extVersionID))
            {
                var currentProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Attribute_VersionID")
                };
                currentProductAttribute.SetValue(curVersionID);
                var externalProductAttribute = new ProductAttribute
                {
                    AttributeName = App.LocalStr("Attribute_VersionID")
                };
                externalProductAttribute.SetValue(extVersionID);

                attributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
            }
            // The header is shown as a BaseElement whose ID is a localized label, since header
            // fields have no record ID of their own.
            BaseElement baseElement = new BaseElement()
            {
                ClassID = EstabConst.HeaderQCls,
                ID = App.LocalStr("Class_QpdHeader")
            };
            var productCompareModel = new ItemCompareModel(baseElement, mainVm)
            {
                AttributeCompareModels = attributeCompareModels
            };
            // The single header item is attached only when at least one field differed.
            if (productCompareModel.AttributeCompareModels.Count > 0)
            {
                classCompareModel.ItemCompareModels = new List<ItemCompareModel>() { productCompareModel };
            }
            if (classCompareModel.HasItemCompareModels)
            {
                compareResults.Add(classCompareModel);
            }
        }

        /// <summary>
        /// Loads every group of class GroupClassID from both databases in ID order and splits the
        /// groups by ID into current-only and external-only lists. For groups present in both, it
        /// compares localized descriptions pair by pair. The class entry is added when either
        /// database has any groups.
        /// </summary>
        private void CompareGroups(QbaseController currentQbaseController, QbaseController externalQbaseController, ObservableCollection<ClassCompareModel> compareResults, IProgress<int> progressReport, CancellationToken cancellationToken = default)
        {
            // Resets the bar to 0 against the placeholder maximum while both full group lists are
            // read.
            int progress = 0;
            progressBarVm.ProgressBarMax = InitialProgressBarMax;
            progressReport.Report(progress);
            progressBarVm.Title = App.LocalStr("CompareDatabaseGroups_ProgressBarTitle");

            var groupFactory = new GroupFactory();

            var currentOwnerGroups = new List<Group>();

            // ReadAllIDs yields key/value pairs, and only the key is used as the group ID.
            // Ordering by key makes groups appear in ID order in every list built from them.
            var currentOwnerGroupIDs = currentQbaseController.ReadAllIDs(GroupClassID, null);
            foreach (var ownerGroup in currentOwnerGroupIDs.OrderBy(kvp => kvp.Key))
            {
                // A fresh template for each group; ClassID is set before ReadGroup fills the rest.
                var currentProductGroup = groupFactory.GetGroupTemplate();
                currentProductGroup.ClassID = GroupClassID;
                currentQbaseController.ReadGroup(GroupClassID, ownerGroup.Key, currentProductGroup);
                currentOwnerGroups.Add(currentProductGroup);
            }

            var externalOwnerGroups = new List<Group>();
            var externalOwnerGroupIDs = externalQbaseController.ReadAllIDs(GroupClassID, null);
            foreach (var ownerGroup in externalOwnerGroupIDs.OrderBy(kvp => kvp.Key))
            {
                var externalProductGroup = groupFactory.GetGroupTemplate();
                externalProductGroup.ClassID = GroupClassID;
                externalQbaseController.ReadGroup(GroupClassID, ownerGroup.Key, externalProductGroup);
                externalOwnerGroups.Add(externalProductGroup);
            }

            var commonOwnerGroups = new List<Group>();
            // A group is common when some external group has the same ID. The match is a linear
            // FirstOrDefault, so with 1,000 groups per side each of these lists does up to
            // 1,000,000 ID checks.
            commonOwnerGroups.AddRange(currentOwnerGroups.FindAll(ge => externalOwnerGroups.FirstOrDefault(gc => gc.ID.Equals(ge.ID)) != null));

            var currentOwnerGroupsNotInCommon = new List<Group>();
            // Current groups whose ID has no match in the external list.
            currentOwnerGroupsNotInCommon.AddRange(currentOwnerGroups.FindAll(gc => externalOwnerGroups.FirstOrDefault(ge => ge.ID.Equals(gc.ID)) == null));
            var groupsOnlyInCurrentDatabase = new List<ItemCompareModel>();

            foreach (var groupNotInCommon in currentOwnerGroupsNotInCommon)
            {
                // One-sided groups are wrapped without any attribute comparison.
                var productCompareModel = new ItemCompareModel(groupNotInCommon, mainVm);
                groupsOnlyInCurrentDatabase.Add(productCompareModel);
            }


            var externalOwnerGroupsNotInCommon = new List<Group>();
            // The mirror image of the above: external groups whose ID has no match in the current
            // list.
            externalOwnerGroupsNotInCommon.AddRange(externalOwnerGroups.FindAll(ge => currentOwnerGroups.FirstOrDefault(gc => gc.ID.Equals(ge.ID)) == null));

            var groupsOnlyInExternalDatabase = new List<ItemCompareModel>();
            foreach (var groupNotInCommon in externalOwnerGroupsNotInCommon)
            {
                var productCompareModel = new ItemCompareModel(groupNotInCommon, mainVm);
                groupsOnlyInExternalDatabase.Add(productCompareModel);
            }
            // The one-sided lists are fixed at construction. ItemCompareModels collects only
            // common groups that show differences.
            var classCompareModel = new ClassCompareModel(GroupClassID, null, groupsOnlyInCurrentDatabase, groupsOnlyInExternalDatabase)
            {
                ItemCompareModels = new List<ItemCompareModel>()
            };


            // From here the bar counts common groups, one step per group.
            progressBarVm.ProgressBarMax = commonOwnerGroups.Count;
            foreach (var commonOwnerGroup in commonOwnerGroups)
            {
                var groupAttributeCompareModels = new List<AttributeCompareModel>();
                var groupCompareModel = new ItemCompareModel(commonOwnerGroup, mainVm)
                {
                    AttributeCompareModels = groupAttributeCompareModels
                };

                var currentElement = commonOwnerGroup;
                // The external counterpart is read again from the external database by the current
                // group's ID into a fresh template.
                var externalCandidateElement = groupFactory.GetGroupTemplate();
                externalCandidateElement.ClassID = GroupClassID;
                externalQbaseController.ReadGroup(GroupClassID, currentElement.ID, externalCandidateElement);

                // j steps through the external descriptions in step with the current ones, so
                // descriptions are paired by position rather than matched by Language.
                var j = 0;
                if (currentElement.LocalizedDescriptions != null)
                    foreach (var currentLocalizedDescription in currentElement.LocalizedDescriptions)
                    {
                        if (!currentLocalizedDescription
                            .IsValueEqual(externalCandidateElement.LocalizedDescriptions.ElementAt(j)))
                        {
                            #region Compare dictionary descriptions

                            // Each label combines that side's Language with the localized
                            // description text, so a pair from different positions shows two
                            // different languages.
                            var currentLocDesc = new ProductAttribute
                            {
                                AttributeName = $"{currentLocalizedDescription.Language} {App.LocalStr("Export_Description")}"
                            };
                            currentLocDesc.SetValue(currentLocalizedDescription.Description);

                            var externalLocDesc = new ProductAttribute
                            {
                                AttributeName = $"{externalCandidateElement.LocalizedDescriptions.ElementAt(j).Language} {App.LocalStr("Export_Description")}"
                            };
                            externalLocDesc.SetValue(externalCandidateElement.LocalizedDescriptions.ElementAt(j).Description);


                            groupAttributeCompareModels.Add(new AttributeCompareModel(currentLocDesc, externalLocDesc));

                            #endregion
                        }
                        j++;
                    }

                groupCompareModel.AttributeCompareModels = groupAttributeCompareModels;

                // A common group is listed only when at least one description pair differed.
                if (groupCompareModel.AttributeCompareModels.Count > 0)
                {
                    classCompareModel.ItemCompareModels.Add(groupCompareModel);
                }

                // Progress advances once per common group, whether or not it differed.
                progress++;
                progressReport.Report(progress);

                // Returning here skips the Add below, so a cancelled group stage adds nothing to
                // the results.
                if (cancellationToken.IsCancellationRequested)
                    return;
            }

            // Added whenever either side has any groups, even if nothing differs, so the report
            // can still show the group category.
            if (currentOwnerGroups.Count > 0 || externalOwnerGroups.Count > 0)
            {
                compareResults.Add(classCompareModel);
            }
        }

        /// <summary>
        /// Collects Qmodel IDs from each database through CheckQmodelAttachments, merging the used
        /// and unused sets into one list per side. Matching is therefore by ID alone, regardless of
        /// attachment status. Common Qmodels are read in full from both databases, their attributes
        /// are compared by position, and their raw 3D geometry streams are compared.
        /// </summary>
        private void Compare3DGeometry(QbaseController currentQbaseController, QbaseController externalQbaseController, ObservableCollection<ClassCompareModel> compareResults, IProgress<int> progressReport, CancellationToken cancellationToken = default)
        {
            var qmodelFactory = new QmodelFactory();

            var currentQmodels = new List<Qmodel>();
            var currentUsedQmodelIds = new SortedSet<string>();
            var currentUnusedQmodelIds = new SortedSet<string>();
            // Fills both sets for the current database. SortedSet keeps each set ordered and free
            // of duplicates.
            currentQbaseController.CheckQmodelAttachments(currentUsedQmodelIds, currentUnusedQmodelIds, null);

            int progress = 0;
            // The bar is reset to 0 against the placeholder maximum only after the current side's
            // attachment scan.
            progressBarVm.ProgressBarMax = InitialProgressBarMax;
            progressReport.Report(progress);
            progressBarVm.Title = App.LocalStr("Compare3DGeometry_ProgressBarTitle");

            foreach (var usedId in currentUsedQmodelIds)
            {
                // A template carrying just the ID is enough for matching. Full records are read
                // later, and only for common IDs.
                Qmodel currentQmodelElement = qmodelFactory.GetQmodelTemplate();
                currentQmodelElement.ID = usedId;
                currentQmodels.Add(currentQmodelElement);
            }

            foreach (var unusedId in currentUnusedQmodelIds)
            {
                Qmodel currentQmodelElement = qmodelFactory.GetQmodelTemplate();
                currentQmodelElement.ID = unusedId;
                currentQmodels.Add(currentQmodelElement);
            }


            var externalQmodels = new List<Qmodel>();
            
            var externalUsedQmodelIds = new SortedSet<string>();
            var externalUnusedQmodelIds = new SortedSet<string>();
            // Same attachment scan for the external database.
            externalQbaseController.CheckQmodelAttachments(externalUsedQmodelIds, externalUnusedQmodelIds, null);


            foreach (var usedId in externalUsedQmodelIds)
            {
                Qmodel externalQmodel = qmodelFactory.GetQmodelTemplate();
                externalQmodel.ID = usedId;
                externalQmodels.Add(externalQmodel);
            }

            foreach (var unusedId in externalUnusedQmodelIds)
            {
                Qmodel externalQmodel = qmodelFactory.GetQmodelTemplate();
                externalQmodel.ID = unusedId;
                externalQmodels.Add(externalQmodel);
            }

            var commonQmodels = new List<Qmodel>();
            // A Qmodel is common when an external Qmodel has the same ID, using the same linear
            // match as for groups.
            commonQmodels.AddRange(currentQmodels.FindAll(me => externalQmodels.FirstOrDefault(mc => mc.ID.Equals(me.ID)) != null));

            var CurrentQmodelsNotInCommon = new List<Qmodel>();
            // Current Qmodels whose ID has no external match.
            CurrentQmodelsNotInCommon.AddRange(currentQmodels.FindAll(mc => externalQmodels.FirstOrDefault(me => me.ID.Equals(mc.ID)) == null));
            var qModelsOnlyInCurrentDatabase = new List<ItemCompareModel>();

            foreach (var qmodelNotInCommon in CurrentQmodelsNotInCommon)
            {
                var productCompareModel = new ItemCompareModel(qmodelNotInCommon, mainVm);
                qModelsOnlyInCurrentDatabase.Add(productCompareModel);
            }


            var externalQmodelsNotInCommon = new List<Qmodel>();
            // External Qmodels whose ID has no current match.
            externalQmodelsNotInCommon.AddRange(externalQmodels.FindAll(me => currentQmodels.FirstOrDefault(mc => mc.ID.Equals(me.ID)) == null));

            var qModelsOnlyInExternalDatabase = new List<ItemCompareModel>();
            foreach (var qmodelNotInCommon in externalQmodelsNotInCommon)
            {
                var productCompareModel = new ItemCompareModel(qmodelNotInCommon, mainVm);
                qModelsOnlyInExternalDatabase.Add(productCompareModel);
            }
            // The Qmodel results are filed under class EstabConst.QBloc.
            var classCompareModel = new ClassCompareModel(EstabConst.QBloc, null, qModelsOnlyInCurrentDatabase, qModelsOnlyInExternalDatabase);

            // From here the bar counts common Qmodels.
            progressBarVm.ProgressBarMax = commonQmodels.Count;
            classCompareModel.ItemCompareModels = new List<ItemCompareModel>();
            foreach (var commonQmodel in commonQmodels)
            {
                // A fresh template per side. ReadQmodel is passed the template's own ClassID and
                // the shared ID.
                Qmodel currentElement = qmodelFactory.GetQmodelTemplate();
                currentElement.ID = commonQmodel.ID;
                
                currentQbaseController.ReadQmodel(currentElement.ClassID, currentElement.ID, currentElement);

                Qmodel externalCandidateElement = qmodelFactory.GetQmodelTemplate();
                externalCandidateElement.ID = commonQmodel.ID;
                externalQbaseController.ReadQmodel(externalCandidateElement.ClassID, externalCandidateElement.ID, externalCandidateElement);

                var qmodelAttributeCompareModels = new List<AttributeCompareModel>();
                var qmodelCompareModel = new ItemCompareModel(commonQmodel, mainVm);
                qmodelCompareModel.AttributeCompareModels = qmodelAttributeCompareModels;

                #region Compare ProductAttributes

                // Both elements come from GetQmodelTemplate, and k pairs attributes by position in
                // Values order: the k-th current attribute is compared with the k-th external one.
                var k = 0;
                foreach (var currentAttribute in currentElement.Attributes.Values)
                {
                    if (!currentAttribute.Equals(externalCandidateElement.Attributes.Values.ElementAt(k)))
                    {
                        qmodelAttributeCompareModels.Add(new AttributeCompareModel(currentAttribute, externalCandidateElement.Attributes.Values.ElementAt(k)));
                    }
                    k++;
                }

                #endregion

                #region Compare 3D geometry

                // Geometry is fetched by the same ID from each database into memory streams; a
                // stream left null means none was returned.
                MemoryStream extGeometryGeom = null;
                externalQbaseController.Get3DGeometry(currentElement.ID, ref extGeometryGeom);
                MemoryStream curGeometryGeom = null;
                currentQbaseController.Get3DGeometry(currentElement.ID, ref curGeometryGeom);
                bool isEqual = MCCommonUtils.AreMemoryStreamsEqual(extGeometryGeom, curGeometryGeom);

                // A geometry difference is recorded only when both sides returned a stream and the
                // streams differ. Geometry present on one side only adds no entry here.
                if (extGeometryGeom != null)
                    if (!isEqual)
                    {
                        if (curGeometryGeom != null)
                        { 
                            // Both attributes carry only the label and no value, so the report
                            // shows that the geometry differs, not how.
                            var currentProductAttribute = new ProductAttribute
                            {
                                AttributeName = App.LocalStr("CompareDatabases_3DGeometryData")
                            };
                            var externalProductAttribute = new ProductAttribute
                            {
                                AttributeName = App.LocalStr("CompareDatabases_3DGeometryData")
                            };

                            qmodelAttributeCompareModels.Add(new AttributeCompareModel(currentProductAttribute, externalProductAttribute));
                        }
                    }

                    #endregion


                // A common Qmodel is listed only when an attribute or its geometry differed.
                if (qmodelCompareModel.AttributeCompareModels.Count > 0)
                {
                    classCompareModel.ItemCompareModels.Add(qmodelCompareModel);
                }

                progress++;
                progressReport.Report(progress);

                // Returning here skips the Add below, so a cancelled 3D stage contributes nothing.
                if (cancellationToken.IsCancellationRequested)
                    return;
            }

            // Added whenever either side has Qmodels, even with no differences.
            if (currentQmodels.Count > 0 || externalQmodels.Count > 0)
            {
                compareResults.Add(classCompareModel);
            }
        }

        /// <summary>
        /// For each class, reads light products from both databases and splits them by ID. Common
        /// products are read in full and compared on attributes, localized descriptions,
        /// market-area weblinks and variants. One class entry is added for every class that has
        /// products on either side.
        /// </summary>
        private void CompareProducts(QbaseController currentQbaseController, QbaseController externalQbaseController, ObservableCollection<ClassCompareModel> compareResults, List<uint> qbaseClasses, IProgress<int> progressReport, CancellationToken cancellationToken = default)
        {
            int progress = 0;

            // The first pass counts external light products over all classes to set the bar
            // maximum, while progress later counts only common products. For example, 100 external
            // products of which 80 are common leave the bar at 80 of 100.
            var itemCount = 0;
            foreach (var qbaseClass in qbaseClasses)
            {
                // Each class's external product list is read here and read again in the loop
                // below.
                itemCount += externalQbaseController.ReadLightProducts(qbaseClass).ToList().Count;
            }

            progressReport.Report(progress);
            progressBarVm.ProgressBarMax = itemCount;
            progressBarVm.Title = App.LocalStr("CompareProducts_ProgressBarTitle");

            foreach (var qbaseClass in qbaseClasses)
            {
                // Light products give the IDs used for matching; full records are read only for
                // common IDs.
                var lightProductsExternal = externalQbaseController.ReadLightProducts(qbaseClass).ToList();
                var lightProductsCurrent = currentQbaseController.ReadLightProducts(qbaseClass).ToList();

                var commonLightProducts = new List<Product>();
                // A product is common when the other side has the same ID within the same class.
                commonLightProducts.AddRange(lightProductsCurrent.FindAll(pe => lightProductsExternal.FirstOrDefault(pc => pc.ID.Equals(pe.ID)) != null));

                var productsNotInCommon = new List<Product>();
                // Current products whose ID has no external match in this class.
                productsNotInCommon.AddRange(lightProductsCurrent.FindAll(pc => lightProductsExternal.FirstOrDefault(pe => pe.ID.Equals(pc.ID)) == null));

                var currentItemsNotInCommon = new List<ItemCompareModel>();
                foreach (var productNotInCommon in productsNotInCommon)
                {
                    var productCompareModel = new ItemCompareModel(productNotInCommon, mainVm);
                    currentItemsNotInCommon.Add(productCompareModel);
                }

                var externalProductsNotInCommon = new List<Product>();
                // External products whose ID has no current match in this class.
                externalProductsNotInCommon.AddRange(lightProductsExternal.FindAll(pe => lightProductsCurrent.FirstOrDefault(pc => pc.ID.Equals(pe.ID)) == null));
                var externalItemsNotInCommon = new List<ItemCompareModel>();
                foreach (var productNotInCommon in externalProductsNotInCommon)
                {
                    var productCompareModel = new ItemCompareModel(productNotInCommon, mainVm);
                    externalItemsNotInCommon.Add(productCompareModel);
                }

                var classCompareModel = new ClassCompareModel(qbaseClass, null, currentItemsNotInCommon, externalItemsNotInCommon) // Product isn't really used in this case, so it is given as null.
                {
                    ItemCompareModels = new List<ItemCompareModel>()
                };

                

                foreach (var commonCurrentProduct in commonLightProducts)
                {
                    var productAttributeCompareModels = new List<AttributeCompareModel>();
                    var productCompareModel = new ItemCompareModel(commonCurrentProduct, mainVm);
                    // Empty shells carrying only ID and ClassID, for ReadProduct to fill. Both
                    // reads use the current product's keys, which equal the external product's
                    // keys because of the ID match.
                    var currentProduct = new Product()
                    {
                        ID = commonCurrentProduct.ID,
                        ClassID = commonCurrentProduct.ClassID
                    };

                    var externalProduct = new Product()
                    {
                        ID = commonCurrentProduct.ID,
                        ClassID = commonCurrentProduct.ClassID
                    };

                    currentQbaseController.ReadProduct(currentProduct.ClassID, currentProduct.ID, currentProduct, false);
                    externalQbaseController.ReadProduct(currentProduct.ClassID, currentProduct.ID, externalProduct, false);

                    #region Compare ProductAttributes

                    // k pairs the attributes of the two full products by position in Values order.
                    var k = 0;
                    foreach (var currentAttribute in currentProduct.Attributes.Values)
                    {
                        // SizeList_ is compared as a set of strings rather than with Equals.
                        // Current [S, M, L] against external [L, M, S] counts as equal, and so do
                        // [S, S] against [S]; [S, M] against [S, M, XL] finds XL only externally
                        // and records the pair with both full lists.
                        if (currentAttribute.AttributeName.Equals("SizeList_"))
                        {
                            var currentAttributeList = currentAttribute.GetValue<List<string>>();
                            var externalAttributeList = externalProduct.Attributes.Values.ElementAt(k).GetValue<List<string>>();
                            // When either list is null, no SizeList_ difference is recorded, even
                            // if the other list has values.
                            if (currentAttributeList != null && externalAttributeList != null)
                            {
                                var attributesOnlyInCurrentList = currentAttributeList.Except(externalAttributeList).ToList();
                                var attributesOnlyInExternalList = externalAttributeList.Except(currentAttributeList).ToList();

                                if (attributesOnlyInCurrentList.Count > 0 || attributesOnlyInExternalList.Count > 0)
                                {
                                    // If the SizeList_ attribute is different, show the attributes that are only in either of the two lists and show the whole list that they are different. 
                                    // We could make something more complicated to find which values in the common list of Variants are different, but that is less informative for the user, so no point to do so.
                                    productAttributeCompareModels.Add(new AttributeCompareModel(currentAttribute, externalProduct.Attributes.Values.ElementAt(k)));
                                }
                            }
                        }
                        else
                        {
                            // Every other attribute is compared with Equals against the external
                            // attribute at the same position.
                            if (!currentAttribute.Equals(externalProduct.Attributes.Values.ElementAt(k)))
                            {
                                
                                productAttributeCompareModels.Add(new AttributeCompareModel(currentAttribute, externalProduct.Attributes.Values.ElementAt(k)));
                            }
                        }

                        k++;
                    }

                    // Compare localized descriptions
                    var j = 0;
                    // Descriptions are paired by position. The loop stops at the end of the
                    // shorter list, so with 3 current and 2 external descriptions only positions 0
                    // and 1 are compared.
                    if (currentProduct.LocalizedDescriptions != null)
                        foreach (var currentLocalizedDescription in currentProduct.LocalizedDescriptions)
                        {
                            // Also stops at once when the external product has no description list
                            // at all.
                            if (externalProduct.LocalizedDescriptions == null || j >= externalProduct.LocalizedDescriptions.Count())
                                break;
                            if (!currentLocalizedDescription
                                .IsValueEqual(externalProduct.LocalizedDescriptions.ElementAt(j)))
                            {
                                #region Compare description

                                var currentLocDesc = new ProductAttribute
                                {
                                    AttributeName =
                                        $"{currentLocalizedDescription.Language} {App.LocalStr("Export_Description")}"
                                };
                                currentLocDesc.SetValue(currentLocalizedDescription.Description);

                                var externalLocDesc = new ProductAttribute
                                {
                                    AttributeName =
                                        $"{externalProduct.LocalizedDescriptions.ElementAt(j).Language} {App.LocalStr("Export_Description")}"
                                };
                                externalLocDesc.SetValue(externalProduct.LocalizedDescriptions.ElementAt(j)
                                    .Description);

                                productAttributeCompareModels.Add(new AttributeCompareModel(currentLocDesc, externalLocDesc));

                                #endregion
                            }
                            j++;
                        }

                    // Compare Market area weblinks
                    if (currentProduct.MarketAreaWebLinks != null)
                    {
                        // i pairs weblinks by position in the same way, and each label combines
                        // the country with the localized website text.
                        var i = 0;
                        foreach (var currentMarketAreaLink in currentProduct.MarketAreaWebLinks)
                        {
                            if (!currentMarketAreaLink
                                .IsValueEqual(externalProduct.MarketAreaWebLinks.ElementAt(i)))
                            {
                                var currentLocDesc = new ProductAttribute
                                {
                                    AttributeName =
                                        $"{currentMarketAreaLink.Country} {App.LocalStr("Export_Website")}"
                                };
                                currentLocDesc.SetValue(currentMarketAreaLink.MarketAreaWeblinkString);

                                var externalLocDesc = new ProductAttribute
                                {
                                    AttributeName =
                                        $"{externalProduct.MarketAreaWebLinks.ElementAt(i).Country} {App.LocalStr("Export_Website")}"
                                };
                                externalLocDesc.SetValue(externalProduct.MarketAreaWebLinks.ElementAt(i)
                                    .MarketAreaWeblinkString);

                                productAttributeCompareModels.Add(new AttributeCompareModel(currentLocDesc, externalLocDesc));
                            }
                            i++;
                        }
                    }
                    #endregion

                    // Assigned before CompareVariants, which then adds a variant entry to the same
                    // model.
                    productCompareModel.AttributeCompareModels = productAttributeCompareModels;

                    CompareVariants(qbaseClass, currentProduct, externalProduct, productCompareModel);

                    // A common product is listed when an attribute or a variant differed.
                    if (productCompareModel.AttributeCompareModels.Count > 0 || (productCompareModel.VariantCompareModels != null && productCompareModel.VariantCompareModels.Count > 0))
                    {
                        classCompareModel.ItemCompareModels.Add(productCompareModel);
                    }

                    // Progress advances once per common product.
                    progress++;
                    progressReport.Report(progress);

                    // This return leaves the whole method: the current class's entry and every
                    // remaining class are dropped.
                    if (cancellationToken.IsCancellationRequested)
                        return;
                }

                // Added whenever either side has products in this class, even with no differences.
                if (lightProductsCurrent.Count > 0 || lightProductsExternal.Count > 0)
                {
                    compareResults.Add(classCompareModel);
                }
            }
        }

        /// <summary>
        /// Splits the two products' variants by ID. Common variants are paired by ID lookup rather
        /// than position; their attributes are then compared by position and their localized
        /// descriptions up to the shorter list. productCompareModel.VariantCompareModels is always
        /// replaced with a new list, which receives at most one class entry.
        /// </summary>
        private void CompareVariants(uint qbaseClass, Product currentProduct, Product externalProduct, ItemCompareModel productCompareModel)
        {
            var variantsNotInCommonCurrent = new List<BaseElement>();
            var variantsNotInCommonExternal = new List<BaseElement>();

            var commonCurrentVariants = new List<Variant>();
            var commonExternalVariants = new List<Variant>();

            // The external common list exists so the loop below can look up each current variant's
            // counterpart by ID.
            commonCurrentVariants.AddRange(currentProduct.Variants.FindAll(pe => externalProduct.Variants.FirstOrDefault(pc => pc.ID.Equals(pe.ID)) != null));
            commonExternalVariants.AddRange(externalProduct.Variants.FindAll(pe => currentProduct.Variants.FirstOrDefault(pc => pc.ID.Equals(pe.ID)) != null));

            // Current variants with no external variant of the same ID.
            variantsNotInCommonCurrent.AddRange(currentProduct.Variants.FindAll(pc => externalProduct.Variants.FirstOrDefault(pe => pe.ID.Equals(pc.ID)) == null));

            var variantsNotInCommonEstablished = new List<ItemCompareModel>();
            foreach (var currentVariant in variantsNotInCommonCurrent)
            {
                ItemCompareModel variantCompareModel = new ItemCompareModel(currentVariant, mainVm);
                variantsNotInCommonEstablished.Add(variantCompareModel);
            }

            // External variants with no current variant of the same ID.
            variantsNotInCommonExternal.AddRange(externalProduct.Variants.FindAll(pc => currentProduct.Variants.FirstOrDefault(pe => pe.ID.Equals(pc.ID)) == null));

            var variantsNotInCommonExternalCompareModels = new List<ItemCompareModel>();
            foreach (var externalVariant in variantsNotInCommonExternal)
            {
                var variantCompareModel = new ItemCompareModel(externalVariant, mainVm);
                variantsNotInCommonExternalCompareModels.Add(variantCompareModel);
            }

            productCompareModel.VariantCompareModels = new List<ClassCompareModel>();

            // Unlike the per-class entries, this entry is given currentProduct as its product.
            var classCompareModel = new ClassCompareModel(qbaseClass, currentProduct, variantsNotInCommonEstablished, variantsNotInCommonExternalCompareModels)
            {
                ItemCompareModels = new List<ItemCompareModel>()
            };

            foreach (var commonCurrentVariant in commonCurrentVariants)
            {
                var variantCompareModel = new ItemCompareModel(commonCurrentVariant, mainVm);

                var variantAttributeCompareModels = new List<AttributeCompareModel>();

                // Looked up by ID, so the two databases may list variants in different orders.
                var commonExternalVariant = commonExternalVariants.FirstOrDefault(ve => ve.ID.Equals(commonCurrentVariant.ID));
                
                var j = 0;
                // Both common lists come from the same ID match, so a counterpart is found for
                // every common current variant.
                if (commonExternalVariant != null)
                {
                    // j pairs the two variants' attributes by position, as for products.
                    foreach (var currentAttribute in commonCurrentVariant.Attributes.Values)
                    {
                        if (!currentAttribute.Equals(commonExternalVariant.Attributes.Values.ElementAt(j)))
                        {
                            variantAttributeCompareModels.Add(new AttributeCompareModel(currentAttribute, commonExternalVariant.Attributes.Values.ElementAt(j)));
                        }
                        j++;
                    }

                    // Compare localized descriptions
                    var i = 0;
                    if (commonCurrentVariant.LocalizedDescriptions != null)
                        foreach (var currentLocalizedDescription in commonCurrentVariant.LocalizedDescriptions)
                        {
                            // The description comparison stops at the end of the shorter list, or
                            // at once when the external variant has none.
                            if (commonExternalVariant.LocalizedDescriptions == null || i >= commonExternalVariant.LocalizedDescriptions.Count())
                                break;
                            if (!currentLocalizedDescription.IsValueEqual(commonExternalVariant.LocalizedDescriptions.ElementAt(i)))
                            {
                                var currentLocDesc = new ProductAttribute
                                {
                                    AttributeName =
                                        $"{currentLocalizedDescription.Language} {App.LocalStr("Export_Description")}"
                                };
                                currentLocDesc.SetValue(currentLocalizedDescription.Description);

                                var externalLocDesc = new ProductAttribute();
                                externalLocDesc.SetValue(commonExternalVariant.LocalizedDescriptions.ElementAt(i).Description);
                                externalLocDesc.AttributeName = $"{commonExternalVariant.LocalizedDescriptions.ElementAt(i).Language} {App.LocalStr("Export_Description")}";
                                variantAttributeCompareModels.Add(new AttributeCompareModel(currentLocDesc, externalLocDesc));
                            }
                            i++;
                        }

                    variantCompareModel.AttributeCompareModels = variantAttributeCompareModels;
                }
                
                // Variants get an empty nested list; no deeper level is compared.
                variantCompareModel.VariantCompareModels = new List<ClassCompareModel>();

                // A common variant is listed only when some attribute or description differed.
                if (variantCompareModel.AttributeCompareModels.Count > 0)
                {
                    classCompareModel.ItemCompareModels.Add(variantCompareModel);
                }
            }
            // The variant entry is attached only when something differs on either side.
            if (classCompareModel.HasItemsOnlyInCurrentDatabase || classCompareModel.HasItemsOnlyInExternalDatabase || classCompareModel.ItemCompareModels.Count > 0)
            {
                productCompareModel.VariantCompareModels.Add(classCompareModel);
            }
        }

        /// <summary>
        /// Asks the user to save pending changes and calls AcceptCloudDraft before showing an open
        /// dialog filtered to .qpd files. It returns the chosen path only if ValidateQpd accepts
        /// it, and an empty string otherwise.
        /// </summary>
        private string OpenQpd()
        {


            // Empty means "no file"; the caller checks for exactly this value.
            string qpd = string.Empty;
            // ask for saving changes
            // user cancels current file changes
            mainVm.AskForSave();

            //WCF draft banner accepted/timed out during ask for save
            mainVm.AcceptCloudDraft(null);

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "qpd files (.qpd)|*.qpd"
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as cancel.
            if (true == openFileDialog.ShowDialog())
            {
                qpd = openFileDialog.FileName;
            }

            if (qpd != string.Empty)
            {
                // Validation may show its own dialogs, and any non-zero result leaves the caller
                // an empty path.
                if (ValidateQpd(openFileDialog.FileName) == 0)
                {
                    qpd = openFileDialog.FileName;
                }
                else
                {
                    qpd = string.Empty;
                }
            }
            return qpd;
        }
    }
}
