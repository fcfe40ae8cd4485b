using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using BelviLixGroup.WcfAPI.MagiCreate;
using GarnoNex.Utils;
using GarnoNex.Utils.Telemetry;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Models;
using Newtonsoft.Json;

namespace GarnoNex
{
    /// <summary>
    /// The program: its start, its interface strings and the facts about the running program that
    /// the rest of the code reads.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The program's name, as shown in titles and written into the database header.
        /// </summary>
        public static string Name { get; } = "GarnoNex";

        /// <summary>
        /// The program's version, from the assembly version (for example "2026.1.0.0").
        /// </summary>
        public static string MagiCreateVersion { get; } = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// The database version of this build (see GetDataBaseVersion), written into the header of
        /// the databases it saves and compared with the version of the databases it opens.
        /// </summary>
        public static string DatabaseVersionId { get; } = GetDataBaseVersion(MagiCreateVersion);

        /// <summary>
        /// The registry key, below HKEY_CURRENT_USER, under which the program keeps its
        /// preferences (recent files, languages, window placement ...).
        /// </summary>
        public static string RegistryFolder { get; } = @"Software\GarnoNex";

        /// <summary>
        /// The folder of the program's data files (the database definition MagiQpd.ddq): the
        /// program folder.
        /// </summary>
        public static string PluginDataFolder { get; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');

        /// <summary>
        /// Whether the user is one of the program maker's own staff, who open password-protected
        /// databases without the password. This build knows no such staff domain, so no user is
        /// one and database passwords are always asked for.
        /// </summary>
        public static bool IsDomainUser { get; } = false;

        /// <summary>
        /// The program's error handler.
        /// </summary>
        public static MCErrorHandler ErrorH { get; } = new MCErrorHandler();

        /// <summary>
        /// The interface text for the key, from the string dictionary that App.xaml merges
        /// (Resources/Strings.xaml).
        /// </summary>
        public static string LocalStr(string key)
        {
            return (string)Current.FindResource(key);
        }

        /// <summary>
        /// The database version for a program version: the year, the minor number as two digits and
        /// the patch number (0 when there is none), so "2021.6" gives "2021060" and "2020.10.2"
        /// gives "2020102". Only the digits at the start of the minor and patch parts count, so a
        /// suffix such as "beta" or " beta23" is ignored.
        /// </summary>
        public static string GetDataBaseVersion(string version)
        {
            string[] parts = version.Split('.');
            string minor = LeadingDigits(parts[1]).PadLeft(2, '0');
            string patch = parts.Length > 2 ? LeadingDigits(parts[2]) : string.Empty;
            return parts[0] + minor + (patch == string.Empty ? "0" : patch);
        }

        /// <summary>
        /// Opens the database and the main window; the program ends when that window closes. With no
        /// arguments the start dialog opens, where a database is created or opened. The host program
        /// starts the program with its mode and the .qpd file, which is opened without the start
        /// dialog: "WPF file.qpd" (host mode: the host's message naming the file is what the
        /// channel's callback holds) or "SingleProduct file.qpd classId productId" (single product
        /// edit mode: the mode's message is shown and the product selected). Without an open
        /// database, the program ends.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            MainVM mainVM = MainVM.Instance;
            var qpdFileHandler = new QpdFileHandler(mainVM);
            if (e.Args.Length > 1)
            {
                mainVM.Mode = e.Args[0];
                if (mainVM.Mode == OperationMode.WPF.ToString())
                {
                    mainVM.MessageParams = new MessageParams { Status = MessageStatus.Opening, QpdFile = e.Args[1] };
                    mainVM.WcfClientHandler.Callback.MessageFromServer = JsonConvert.SerializeObject(mainVM.MessageParams);
                }
                qpdFileHandler.OpenQpdCmdExecute(e.Args[1]);
            }
            else
            {
                mainVM.Mode = "MultipleProducts";
                new StartDialogV(new StartDialogVM(qpdFileHandler)).ShowDialog();
            }

            if (string.IsNullOrEmpty(mainVM.QbasePath))
            {
                Shutdown();
                return;
            }

            TelemetryWrapper.SendEvent(MCTelemetryEvents.MagiCreateStartEventName, new MCTelemetryEvents.MagiCreateStartEvent
            {
                ParentSolution = "DOT_NET_LIB",
                MagiCreateVersion = MagiCreateVersion,
                AutoUpdateOn = mainVM.DatabaseDefaultsDialogVM.IsAutoUpdate,
                UILanguage = new CultureInfo(mainVM.SelectedUILanguage).Parent.EnglishName,
                OnLineDBLocations = string.Join(",", mainVM.DatabaseDefaultsDialogVM.DatabaseLocations.Keys),
                OperatingSystem64bit = RuntimeInformation.OSArchitecture == Architecture.X64,
                ApplicationMode = mainVM.Mode,
                SingleProductModeProductClass = mainVM.IsSingleProductMode ? e.Args[2] : null
            });

            MainWindow = new MainV();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();

            if (mainVM.IsSingleProductMode)
            {
                mainVM.Confirm(ConfirmQuestion.MAGICREATE_STARTS_IN_SINGLE_PRODUCT_EDIT_MODE);
                Product product = mainVM.QbController.ReadLightProducts(uint.Parse(e.Args[2])).FirstOrDefault(x => x.ID == e.Args[3]);
                if (product != null)
                {
                    mainVM.GoToProduct(product);
                }
            }
        }

        private static string LeadingDigits(string text)
        {
            return new string(text.TakeWhile(char.IsDigit).ToArray());
        }
    }
}
