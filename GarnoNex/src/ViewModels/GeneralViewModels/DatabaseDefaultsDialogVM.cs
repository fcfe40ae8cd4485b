/*
 * Backs a dialog for a database's default settings. Header fields (manufacturer, abbreviation,
 * weblink, password, version) live in one MCDatabaseHeader, while the language, location,
 * auto-update and local/general choices are notifying properties. ReadDefaults fills both groups:
 * it clears them and opens the given file through a QbaseController, stopping if the file is a
 * project QPD. Otherwise it copies the file header into the properties, reads the other choices
 * from the registry, and pushes the description language and location to the main view model. The
 * manufacturer setters forward each change to the main view model's QbController when one exists,
 * and the two Update methods push the header values into its products.
 */
using GarnoNex.Utils;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using Qbase;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DatabaseDefaultsDialogVM : BaseVM
    {
        MainVM mainVM { get; set; }
        /// <summary>
        /// Several properties below read and write this header directly without SetPropertyValue,
        /// unlike the PropertyValue-backed ones.
        /// </summary>
        MCDatabaseHeader databaseHeader;
        public DatabaseDefaultsDialogVM(MainVM mainVM)
        {
            this.mainVM = mainVM;
            databaseHeader = new MCDatabaseHeader() { ProductInfo = App.Name + " " + App.MagiCreateVersion, VersionID = App.DatabaseVersionId };
        }

        public MCDatabaseHeader DatabaseHeader
        {
            get { return databaseHeader; }
        }
        public string Manufacturer
        {
            get => databaseHeader.Manufacturer;
            set
            {
                databaseHeader.Manufacturer = value;
                // Mirrors the change into the open controller; with no controller only the header
                // changes.
                if (mainVM.QbController != null) mainVM.QbController.Manufacturer = databaseHeader.Manufacturer;
            }
        }
        public string ManufacturerABBR
        {
            get => databaseHeader.ManufacturerABBR;
            set
            {
                // Keeps at most three characters: "ABCDE" is stored as "ABC" and "AB" stays as it
                // is, and the controller gets the shortened value.
                databaseHeader.ManufacturerABBR = value.Length > 3 ? value.Substring(0, 3) : value;
                if (mainVM.QbController != null) mainVM.QbController.ManufacturerABBR = databaseHeader.ManufacturerABBR;
            }
        }
        /// <summary>
        /// Set only in ReadDefaults to the values read from the file, so they stay as read while
        /// Manufacturer and ManufacturerABBR are edited.
        /// </summary>
        public string OriginalManufacturer { get; set; }
        public string OriginalManufacturerABBR { get; set; }
        public string DatabasePassword { get => databaseHeader.DatabasePassword; set => databaseHeader.DatabasePassword = value; }
        public string VersionIDFromDatabase { get => databaseHeader.VersionIDFromDatabase; set => databaseHeader.VersionIDFromDatabase = value; }
        public string Weblink { get => databaseHeader.Weblink; set => databaseHeader.Weblink = value; }
        public string SelectedLanguage { get => PropertyValue(() => SelectedLanguage); set => SetPropertyValue(() => SelectedLanguage, value); }
        public string SelectedUILanguage { get => PropertyValue(() => SelectedUILanguage); set => SetPropertyValue(() => SelectedUILanguage, value); }
        public bool LocalDatabase { get => PropertyValue(() => LocalDatabase); set => SetPropertyValue(() => LocalDatabase, value); }
        public bool IsProjectQPD { get; set; }
        public bool IsAutoUpdate { get => PropertyValue(() => IsAutoUpdate); set => SetPropertyValue(() => IsAutoUpdate, value); }
        public bool GeneralDatabase { get => PropertyValue(() => GeneralDatabase); set => SetPropertyValue(() => GeneralDatabase, value); }
        public List<string> UILanguages
        {
            get
            {
                // A new list is built on each get from the dictionary's values, so changing it
                // does not touch the source dictionary.
                List<string> list = new List<string>();
                list.AddRange(CommonUtils.UILanguages().Values);

                return list;
            }
        }
        public string SelectedDatabaseLocation
        {
            get => PropertyValue(() => SelectedDatabaseLocation);
            set => SetPropertyValue(() => SelectedDatabaseLocation, value);
        }
        public Dictionary<string, string> DatabaseLocations => MCCommonUtils.DatabaseLocations();
        /// <summary>
        /// Resets to a general, non-local database with no description language;
        /// SelectedUILanguage, IsAutoUpdate and SelectedDatabaseLocation keep their values.
        /// </summary>
        public void ClearDatabaseDefaults()
        {
            GeneralDatabase = true;
            LocalDatabase = false;
            SelectedLanguage = string.Empty;
            databaseHeader.Clear();
        }
        /// <summary>
        /// Both Update methods call QbController without the null check the setters use, so a
        /// controller must be set before calling them.
        /// </summary>
        public void UpdateManufacturerDataToProducts()
        {
            mainVM.QbController.UpdateManufacturer(databaseHeader.Manufacturer);
        }
        public void UpdateManufacturerABBRDataToProducts()
        {
            mainVM.QbController.UpdateManufacturerABBR(databaseHeader.ManufacturerABBR);
        }
        public void ReadDefaults(string fileName, MainVM mainViewModel)
        {
            // Clearing first means a project QPD, which returns below, leaves the dialog at its
            // cleared defaults rather than the previous file's values.
            ClearDatabaseDefaults();
            CQbaseFile qFile = new CQbaseFile();
            qFile.openDatabase(App.PluginDataFolder + "\\MagiQpd.ddq", fileName, false);
            QbaseController qController = new QbaseController(qFile, new Utils.MCErrorHandler());
            IsProjectQPD = qController.IsProjectQPD();
            // For a project QPD neither the header nor the registry values are read.
            if (IsProjectQPD) return;
            string manufacturer = string.Empty;
            string abbreviation = string.Empty;
            string weblink = string.Empty;
            string dataBasePassword = string.Empty;
            string databaseLocation = string.Empty;
            bool local;
            string databaseLocationName = string.Empty;
            string versionID = string.Empty;

            qController.ReadFileHeader(ref manufacturer, ref abbreviation, ref weblink, ref dataBasePassword, ref databaseLocation, out local, ref versionID);
            // Going through the setters truncates the abbreviation and forwards both values to
            // mainVM.QbController if it is set.
            Manufacturer = manufacturer;
            ManufacturerABBR = abbreviation;
            OriginalManufacturer = manufacturer;
            OriginalManufacturerABBR = abbreviation;
            Weblink = weblink;
            VersionIDFromDatabase = versionID;
            DatabasePassword = dataBasePassword;

            string descLanguage = string.Empty;
            string localDatabaseText = string.Empty;
            string uilanguage = string.Empty;
            string auto = string.Empty;

            CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\DefaultLanguage", "DefaultLanguage", ref descLanguage);
            CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\InterfaceLng", "InterfaceLng", ref uilanguage);
            CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\LocalDatabase", "LocalDatabase", ref localDatabaseText);
            CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\DatabaseLocation", "DatabaseLocation", ref databaseLocationName);
            // A missing AutoUpdate value counts as enabled; the other reads keep their empty start
            // value, and some of those are replaced by fallbacks below.
            if (!CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\AutoUpdate", "AutoUpdate", ref auto))
            {
                auto = "true";
            }
            App.ErrorH.AddDebug("Defaults values are read in registry.");
            if (descLanguage.Equals(string.Empty)) descLanguage = "English";
            if (databaseLocationName.Equals(string.Empty)) databaseLocationName = "Europe";

            SelectedDatabaseLocation = databaseLocationName;

            mainViewModel.DescriptionString = "Description (" + descLanguage + ")";
            // The descriptions are kept by culture name ("en-GB"); the registry keeps the
            // language's name ("English").
            mainViewModel.SelectedDescriptionLanguage = CommonUtils.UILanguages().FirstOrDefault(x => x.Value == descLanguage).Key ?? descLanguage;
            // databaseLocationName, from the registry or the "Europe" fallback, is used as a key
            // of DatabaseLocations, and the main view model gets the mapped value.
            mainViewModel.SelectedDatabaseLocation = DatabaseLocations[databaseLocationName];
            SelectedLanguage = descLanguage;
            // bool.Parse accepts "true" or "false" in any letter case, so the registry text must
            // be one of these.
            IsAutoUpdate = bool.Parse(auto);

            string uilngKey;
            // The registry keeps the UI language by key, and TryGetValue leaves uilngKey null on a
            // miss, so the selection becomes empty; a found value is a language name, matching the
            // items of UILanguages.
            CommonUtils.UILanguages().TryGetValue(uilanguage, out uilngKey);

            SelectedUILanguage = uilngKey ?? string.Empty;

            // Only the exact text "True" selects a local database; any other value, including
            // "true" or an empty read, selects the general one, and the two flags are always set
            // opposite.
            if (localDatabaseText.Equals("True"))
            {
                LocalDatabase = true;
                GeneralDatabase = false;
            }
            else
            {
                LocalDatabase = false;
                GeneralDatabase = true;
            }
        }
    }
}
