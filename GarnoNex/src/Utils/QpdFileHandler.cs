/*
 * Runs the file-level commands on .qpd databases: creating one, opening, saving under a new name,
 * duplicating through a merge, and purging unused models or orphan variants. Each command talks to
 * the user through file dialogs and ConfirmRemoveDialogV messages. It stores its outcome on the
 * shared MainVM, whose QbasePath, QbController and DatabaseDefaultsDialogVM it reads and replaces.
 * The int commands return 0 on success, 1 when the file dialog is dismissed and -1 when a check on
 * the chosen file stops them, with the exceptions noted at their returns. Creating a file reuses
 * the open path with the version check turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using MCDatabaseController.QbaseHandlers;

using System.Windows;
using System.Linq.Expressions;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using System.Security.Cryptography;
using System.Dynamic;
using MCDatabaseController.Models;
using System.Globalization;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Windows.Media.Animation;
using System.Runtime.ConstrainedExecution;
using MCDatabaseController;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views;
using GarnoNex.Views.GeneralViews;


namespace GarnoNex.Utils
{
    public class QpdFileHandler : Interfaces.IFileHandler
    {
        /// <summary>
        /// The shared view model that every command reads and updates; the handler keeps no other
        /// state.
        /// </summary>
        private MainVM mainVM;
        public QpdFileHandler( MainVM mainVM )
        {
            this.mainVM = mainVM;
        }

        public int CreateNewQpdExecute()
        {
            // CheckFileExists is off so the user can type a name that does not exist yet; an
            // existing file is then refused instead of being overwritten.
            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "qpd files (.qpd)|*.qpd",
                Title = App.LocalStr( "Caption_New" ),
                CheckFileExists = false
            };
            if ( dlg.ShowDialog() == true )
            {
                if ( File.Exists( dlg.FileName ) )
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.FILE_ALREADY_EXISTS, true )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    dialog.ShowDialog();
                    return -1;
                }

                // Only the file name part is checked, so these characters are still allowed in
                // directory names. For example "a#b.qpd" is refused because IndexOfAny returns 1.
                char[] invalidFileChar = "+#%'[]*?".ToCharArray();
                string fileName = System.IO.Path.GetFileName( dlg.FileName );
                int index = fileName.IndexOfAny( invalidFileChar );
                if ( index > -1 )
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.INVALID_CHARACTERS_IN_FILE_NAME, true )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    dialog.ShowDialog();
                    return -1;
                }

                // The temporary controller is built on the chosen path first. If it fails to
                // initialize, the method returns 1, the same code as a dismissed dialog.
                QbaseController tmpQbController = new QbaseController( dlg.FileName, true, null, new MCErrorHandler() );
                if ( !tmpQbController.IsInitialized )
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.CANT_OPEN_FILE, true )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    dialog.ShowDialog();
                    return 1;
                }
                // The version check is turned off only for this open call and turned back on
                // whatever the open returns; its return value is not checked.
                mainVM.CheckOldFileVersions = false;
                OpenQpdCmdExecute( dlg.FileName );
                mainVM.CheckOldFileVersions = true;
                mainVM.DatabaseDefaultsDialogVM.ClearDatabaseDefaults();
                // CreateNewDatabase runs after the open above and after the defaults were cleared.
                // The temporary controller is closed before the defaults are read back from the
                // file.
                tmpQbController.CreateNewDatabase();
                tmpQbController.CloseQbaseFile();

                // Defaults are read again from the new file, and its password is blanked before
                // the header is written through the main controller.
                mainVM.DatabaseDefaultsDialogVM.ReadDefaults( dlg.FileName, mainVM );
                mainVM.DatabaseDefaultsDialogVM.DatabasePassword = string.Empty;

                mainVM.QbController.UpdateFileHeader( (mainVM.DatabaseDefaultsDialogVM.DatabaseHeader) );

                if ( mainVM.ViewLoader != null ) mainVM.ViewLoader.LoadModellingView( false );

                mainVM.QbasePath = dlg.FileName;

                // Telemetry goes out only for non-admin users, and any exception from it is
                // swallowed so the command still returns 0.
                try
                {
                    var magiCreateDbCreateEvent = new MCTelemetryEvents.MagiCreateDatabaseCreateEvent
                    {
                        MagiCreateVersion = App.MagiCreateVersion
                    };

                    if (!mainVM.IsAdminUser)
						MagiTelemetry.Lib.MagiTelemetryClient.SendEvent( MCTelemetryEvents.MagiCreateDatabaseCreateEventName, magiCreateDbCreateEvent );
				}
                catch ( Exception )
                {
                }

                return 0;
            }
            return 1;
        }

        public int SaveQpdAsNewNameQpdExecute()
        {
            // A save dialog is used here, but an existing target is still refused instead of being
            // replaced.
            SaveFileDialog dlg = new SaveFileDialog
            {
                Filter = "qpd files (.qpd)|*.qpd",
                Title = App.LocalStr( "Caption_SaveAs" ),
                CheckFileExists = false
            };
            if ( dlg.ShowDialog() == true )
            {
                if ( File.Exists( dlg.FileName ) )
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.FILE_ALREADY_EXISTS, true )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    dialog.ShowDialog();
                    return -1;
                }

                // The current database file is copied as it is on disk, and ChangeQbaseFile then
                // makes the copy the working file.
                File.Copy( mainVM.QbasePath, dlg.FileName );
                ChangeQbaseFile( dlg.FileName );
                return 0;
            }
            return 1;
        }

        public int DuplicateQpdWithNewIDsExecute( string path )
        {
            // The source path is kept before the create command runs, and the merge happens only
            // when a new file was created; any other result, including -1, is reported as 1.
            var mergeFilePath = path;
            var ret = CreateNewQpdExecute();
            if ( ret == 0 )
            {
                var mergeManager = new MergeManager();
                mergeManager.MergeDatabase( null, true, mergeFilePath );
                return 0;
            }
            return 1;
        }

        public int OpenQpdCmdExecute()
        {
            // The save prompt and the cloud draft are handled before the dialog opens, so they
            // happen even if the user then cancels.
            mainVM.AskForSave();
            mainVM.AcceptCloudDraft( null );

            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "qpd files (.qpd)|*.qpd"
            };
            if ( dlg.ShowDialog() == true )
            {
                return OpenQpdCmdExecute( dlg.FileName );
            }
            return 1;
        }

        public int OpenQpdCmdExecute( string fileName )
        {
            if ( !File.Exists( fileName ) )
            {
                // show a dialog that says the file cant be opened
                ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.FILE_DOES_NOT_EXISTS, true )
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                dialog.ShowDialog();
                return -1;
            }

            // Accepts only names ending in .qpd in any letter case. "a.qpd" (5 characters) gives
            // ".QPD" and passes; ".qpd" alone is shorter than 5 and is refused.
            if ( fileName.Length < 5 || fileName
                    .Substring( fileName.Length - 4 )
                    .ToUpper()
                    .CompareTo( ".QPD" ) != 0 )
            {
                ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.CANT_OPEN_FILE, true )
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                dialog.ShowDialog();
                return -1;
            }

            // Cleared before the new file's defaults are read; it is set to empty again once the
            // checks below pass.
            this.mainVM.PromptPasswordVM.UserPassword = null;

            mainVM.DatabaseDefaultsDialogVM.ReadDefaults( fileName, mainVM );

            // Project files are refused before any version or password check.
            if ( mainVM.DatabaseDefaultsDialogVM.IsProjectQPD )
            {
                ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.CANNOT_EDIT_BELVILIX_PROJECT_FILES, true );
                mainVM.PositionDialog( dialog );
                dialog.ShowDialog();
                return -1;
            }

            // Commas become periods and the text is parsed with the invariant culture. When
            // parsing fails the value stays 0, and a file version of 0 skips both upgrade steps
            // further down.
            long.TryParse( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader.VersionIDFromDatabase.Replace( ",", "." ),
                NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                out long fileVerId );
            long.TryParse( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader.VersionID.Replace( ",", "." ),
                NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                out long buildVerId );

            // A file newer than this build is always refused. An older one asks for confirmation
            // unless in single product mode, and anything but an explicit yes returns -1. Equal
            // versions pass straight through.
            if ( mainVM.CheckOldFileVersions )
            {
                if ( fileVerId > buildVerId )
                {
                    ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.DATABASE_HAS_BEEN_EDITED_WITH_NEWER_VERSION, true );
                    mainVM.PositionDialog( dialog );
                    dialog.ShowDialog();
                    return -1;
                }
                else if ( buildVerId > fileVerId && !mainVM.IsSingleProductMode )
                {
                    {
                        ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.DATABASE_HAS_BEEN_EDITED_WITH_OLDER_VERSION, true );
                        mainVM.PositionDialog( dialog );
                        dialog.ShowDialog();
                        if ( !dialog.DialogResult.HasValue || !dialog.DialogResult.Value )
                        {
                            return -1;
                        }
                    }
                }
            }

            // From here UserPassword starts empty, so a database without a password matches it in
            // the comparison below.
            this.mainVM.PromptPasswordVM.DatabasePathOpening = fileName;
            this.mainVM.PromptPasswordVM.UserPassword = string.Empty;

            // Non-domain users must enter the password of a protected file; cancelling clears the
            // defaults read above.
            if ( mainVM.DatabaseDefaultsDialogVM.DatabasePassword != string.Empty && !App.IsDomainUser )
            {
                var promptPass = new PromptPasswordV( mainVM.PromptPasswordVM );
                promptPass.ShowDialog();
                if ( promptPass.DialogResult == null || !(bool)promptPass.DialogResult )
                {
                    mainVM.DatabaseDefaultsDialogVM.ClearDatabaseDefaults();
                    return -1;
                }
            }
            // password did not exist and we have an internal domain user
            else if ( mainVM.DatabaseDefaultsDialogVM.DatabasePassword == string.Empty && App.IsDomainUser 
                && !mainVM.DatabaseDefaultsDialogVM.Manufacturer.Equals( "Generic" ) 
                && !mainVM.DatabaseDefaultsDialogVM.Manufacturer.Equals( "Standard") 
                && !mainVM.DatabaseDefaultsDialogVM.Manufacturer.Equals( "Generic China" ) )
            {
                // Domain users opening a file without a password, whose manufacturer is not one of
                // the three listed, are offered to add one. Only on OK is the path set and, if the
                // password changed, the header rewritten.
                var addPassw = new AddPasswordV();
                addPassw.ShowDialog();
                if ( addPassw.DialogResult != null && (bool)addPassw.DialogResult )
                {
                    // The assignment is read back, and if QbasePath does not end up equal to
                    // fileName the command stops with -1.
                    this.mainVM.QbasePath = fileName;
                    if ( this.mainVM.QbasePath != fileName )
                    {
                        return -1;
                    }

                    if ( mainVM.DatabaseDefaultsDialogVM.DatabasePassword != addPassw.NewPassword )
                    {
                        mainVM.DatabaseDefaultsDialogVM.DatabasePassword = addPassw.NewPassword;
                        mainVM.QbController.UpdateFileHeader( ( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader ) );
                    }
                }
            }

            // Guards the Equals call below against a null UserPassword.
            if ( this.mainVM.PromptPasswordVM.UserPassword == null )
            {
                this.mainVM.PromptPasswordVM.UserPassword = string.Empty;
            }

            // Domain users skip the comparison. Otherwise the entered text must equal the stored
            // password exactly, with empty matching empty for an unprotected file.
            if ( App.IsDomainUser || this.mainVM.PromptPasswordVM.UserPassword.Equals( this.mainVM.DatabaseDefaultsDialogVM.DatabasePassword ) )
            {
                this.mainVM.QbasePath = fileName;
                if ( this.mainVM.QbasePath != fileName )
                {
                    return -1;
                }
            }
            else
            {
                ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.WRONG_DATABASE_PASSWORD, true )
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                dialog.ShowDialog();
                return -1;
            }

            // The upgrade steps depend on the file version: below 2015060 attachment groups are
            // reordered, and below 2018100 the variant order step runs, so a file below 2015060
            // gets both. Each step opens its own controller on the same path.
            if ( fileVerId < 2015060 && fileVerId > 0 )
            {
                var qpdController = new QbaseController( this.mainVM.QbasePath, false, null, new MCErrorHandler() )
                {
                    Manufacturer = this.mainVM.DatabaseDefaultsDialogVM.Manufacturer,
                    ManufacturerABBR = this.mainVM.DatabaseDefaultsDialogVM.ManufacturerABBR,
                };
                qpdController.ReorderQmodelAttachmentGroups();
                qpdController.UpdateFileHeader( ( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader ) );
            }

            if ( fileVerId < 2018100 && fileVerId > 0 )
            {
                var qpdController = new QbaseController( this.mainVM.QbasePath, false, null, new MCErrorHandler() )
                {
                    Manufacturer = this.mainVM.DatabaseDefaultsDialogVM.Manufacturer,
                    ManufacturerABBR = this.mainVM.DatabaseDefaultsDialogVM.ManufacturerABBR,
                };
                qpdController.UpdateFileHeader( ( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader ) );
                if ( mainVM != null )
                {
                    // The main view is disabled before the variant order step is started with both
                    // the controller and MainVM.
                    this.mainVM.IsDisableMainView = true;
                    if ( this.mainVM.MainV != null )
                    {
                        this.mainVM.MainV.IsEnabled = false;
                    }
                }
                var variantOrderManager = new VariantOrderManager();
                variantOrderManager.VariantOrderStart( qpdController, this.mainVM );
            }

            if ( this.mainVM.ViewLoader != null )
            {
                this.mainVM.ViewLoader.LoadModellingView( false );
            }

            // Send failures are swallowed so they cannot change the result of a completed open.
            try
            {
                var magiCreateOpenEvent = new MCTelemetryEvents.MagiCreateDatabaseOpenEvent
                {
                    MagiCreateVersion = App.MagiCreateVersion,
                    DatabaseVersionID = this.mainVM.DatabaseDefaultsDialogVM.DatabaseHeader.VersionIDFromDatabase
                };

                Telemetry.TelemetryWrapper.SendEvent( MCTelemetryEvents.MagiCreateDatabaseOpenEventName, magiCreateOpenEvent );
            }
            catch ( Exception )
            {
            }
            return 0;
        }

        public void PurgeUnusedModelsCmdExecute()
        {
            // CheckQmodelAttachments fills three sets: attachments in use, unused ones, and IDs
            // that are referenced but do not exist in the database, as the dialog text below
            // reports them.
            SortedSet<string> attachmentIds = new SortedSet<string>();
            SortedSet<string> unusedAttachments = new SortedSet<string>();
            SortedSet<string> missingAttachmentIds = new SortedSet<string>();
            mainVM.QbController.CheckQmodelAttachments( attachmentIds, unusedAttachments, missingAttachmentIds );
            string debugStr = string.Empty;
            // Each missing ID goes on its own line after a newline; for missing {"A", "B"} the
            // text is newline, A, newline, B.
            foreach ( string missingId in missingAttachmentIds )
            {
                debugStr += Environment.NewLine;
                debugStr += missingId;
            }

            // The second argument is true only when there is something to purge.
            var dialog = new ConfirmRemoveDialogV( ConfirmQuestion.MODELS_PURGED, unusedAttachments.Count != 0 );
            dialog.ConfirmBlock.Inlines.Add( attachmentIds.Count + " " + App.LocalStr( "Message_ModelsInUse" ) );
            dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
            dialog.ConfirmBlock.Inlines.Add( unusedAttachments.Count == 0 ? string.Empty : unusedAttachments.Count + " " + App.LocalStr( "Message_UnusedModels" ) );
            dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
            dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
            dialog.ConfirmBlock.Inlines.Add( unusedAttachments.Count == 0 ?
                App.LocalStr( "Message_NoModelsToPurge" ) :
                unusedAttachments.Count + " " + App.LocalStr( "Message_ModelsPurgeConfirm" ) );
            // When IDs are missing, the dialog grows to a height of 450 with a 350 text row, and
            // the IDs are appended in italics after a warning.
            if ( missingAttachmentIds.Count > 0 )
            {
                dialog.ConfirmBlock.VerticalAlignment = VerticalAlignment.Top;
                dialog.ConfirmBlock.FontFamily = new FontFamily( "pack://application:,,,/Fonts/#Open Sans Light" );
                dialog.ConfirmBlock.TextWrapping = TextWrapping.Wrap;
                dialog.Height = 450;
                dialog.TextBlockRow.Height = new GridLength( 350 );
                dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
                dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
                dialog.ConfirmBlock.Inlines.Add( " Warning! The following models do not exist in the database: " );
                dialog.ConfirmBlock.Inlines.Add( new Italic( new Run( debugStr ) ) );
            }

            mainVM.PositionDialog( dialog );
            dialog.ShowDialog();
            // Nothing is removed unless the user confirms and at least one unused model exists.
            if ( dialog.DialogResult == true && unusedAttachments.Count > 0 )
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                mainVM.QbController.RemoveUnusedAttachments( unusedAttachments );

                // container copy
                var tempPath = Path.GetDirectoryName( mainVM.QbasePath ) + @"\magicreatetemp.qpd";
                // All data is copied into a temporary file named magicreatetemp.qpd in the
                // database's own directory.
                QbaseController newQController = new QbaseController( tempPath, true, null, new MCErrorHandler() );
                newQController.CopyAllDataFrom( mainVM.QbController.CurrentQBaseFile );
                newQController.CloseQbaseFile();

                // The main controller is closed before its file is deleted; the temporary copy
                // then takes the file's place and is deleted itself.
                mainVM.QbController.CloseQbaseFile();
                File.Delete( mainVM.QbasePath );
                File.Copy( tempPath, mainVM.QbasePath );
                File.Delete( tempPath );

                // re-open
                mainVM.QbController = new QbaseController( mainVM.QbasePath, false, null, new MCErrorHandler() ) { Manufacturer = mainVM.DatabaseDefaultsDialogVM.Manufacturer, ManufacturerABBR = mainVM.DatabaseDefaultsDialogVM.ManufacturerABBR };

                // The wait cursor is reset only on this path, since it was set only here.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        public void PurgeOrphanVariantsCmdExecute( QbaseController qpdController )
        {
            // The wait cursor covers the search, the dialog and the purge.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Orphans are found through the main controller, while the purge below runs on the
            // controller passed in.
            var orphanVariants = mainVM.QbController.FindVariantsWithoutParent();
            var orphanVariantsByClass = new Dictionary<string, List<string>>();

            foreach ( var variant in orphanVariants )
            {
                // Each orphan's Value gives its class name and its Key its ID. IDs are grouped by
                // class, and a list is created the first time a class is seen.
                var className = MCCommonUtils.GetQbaseClassName( variant.Value );

                orphanVariantsByClass.TryGetValue( className, out var orphanVariantIds );
                if ( orphanVariantIds == null )
                {
                    orphanVariantIds = new List<string>();
                }

                orphanVariantIds.Add( variant.Key );

                orphanVariantsByClass[className] = orphanVariantIds;
            }

            var debugStr = string.Empty;

            // Writes one line per class, followed by its IDs indented six spaces. Two orphans V1
            // and V2 of class X give newline X, then newline and six spaces before V1, then the
            // same before V2.
            foreach ( var orphVarClass in orphanVariantsByClass )
            {
                debugStr += Environment.NewLine;
                debugStr += orphVarClass.Key;

                foreach ( var orphVar in orphVarClass.Value )
                {
                    debugStr += Environment.NewLine;
                    debugStr += "      ";
                    debugStr += orphVar;
                }
            }

            var dialog = new ConfirmRemoveDialogV( ConfirmQuestion.MODELS_PURGED, orphanVariantsByClass.Count != 0 );

            if ( orphanVariantsByClass.Count > 0 )
            {
                dialog.ConfirmBlock.VerticalAlignment = VerticalAlignment.Top;
                dialog.ConfirmBlock.FontFamily = new FontFamily( "pack://application:,,,/Fonts/#Open Sans Light" );
                dialog.ConfirmBlock.TextWrapping = TextWrapping.Wrap;
                dialog.Height = 450;
                dialog.TextBlockRow.Height = new GridLength( 350 );
                dialog.ConfirmBlock.Inlines.Add( "These orphan variants will be purged." );
                dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
                dialog.ConfirmBlock.Inlines.Add( "Are you sure you want to continue?" );
                dialog.ConfirmBlock.Inlines.Add( Environment.NewLine );
                dialog.ConfirmBlock.Inlines.Add( new Italic( new Run( debugStr ) ) );
            }
            else
            {
                dialog.ConfirmBlock.Inlines.Add( "No orphan variants to purge." );
            }

            dialog.ShowDialog();

            // Purges only on confirmation and when at least one orphan was found.
            if ( dialog.DialogResult == true && orphanVariants.Count > 0 )
            {
                qpdController.PurgeVariantsWithoutParent();
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void ChangeQbaseFile( string fileName )
        {
            // A missing file shows a message, but a name not ending in .qpd returns without any
            // message.
            if ( !File.Exists( fileName ) )
            {
                ConfirmRemoveDialogV dialog = new ConfirmRemoveDialogV( ConfirmQuestion.FILE_DOES_NOT_EXISTS, true )
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                dialog.ShowDialog();
                return;
            }

            if ( fileName.Length < 5 || fileName
                    .Substring( fileName.Length - 4 )
                    .ToUpper()
                    .CompareTo( ".QPD" ) != 0 )
            {
                return;
            }

            // Defaults are read from the new file before QbasePath is switched to it and the
            // header is written through QbController.
            this.mainVM.DatabaseDefaultsDialogVM.ReadDefaults( fileName, mainVM );
            this.mainVM.QbasePath = fileName;
            this.mainVM.QbController.UpdateFileHeader( ( mainVM.DatabaseDefaultsDialogVM.DatabaseHeader ) );
        }
    }
}
