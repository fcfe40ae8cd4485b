#region Namespaces
using BelviLixGroup.WcfAPI;
using BelviLixGroup.WcfAPI.MagiCreate;
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.Utils.Telemetry;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views;
using GarnoNex.Views.Fan;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using PropertyChanged;
using QProductBrowse;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using ProductClass = GarnoNex.Models.ProductClass;
#endregion

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The main view model's state and work: the open database, the class and product being
    /// browsed, the product and variant view models, saving and cancelling edits, and the jobs
    /// behind the main window's buttons and menu.
    /// </summary>
    public partial class MainVM
    {
        #region Fields

        private static MainVM instance;

        /// <summary>
        /// The most variants one product may hold; the code structure's size list stops at the same
        /// number.
        /// </summary>
        private const int MaximumNumberOfVariants = 932;

        /// <summary>
        /// The program's website, as the start dialog links to it. The code names no other address
        /// for the instructions or the release notes, so both open this one.
        /// </summary>
        private const string WebsiteAddress = "https://www.product.example";

        private readonly QpdFileHandler qpdFileHandler;
        private MainV mainV;
        private CheckChanges checkChanges;
        private ObservableCollection<ProductVM> productVMs;
        private Product3DGeometryV prod3DGeometryV;
        private Product3DGeometryV vari3DGeometryV;
        private Product3DGeometryV vari3DGeometryServiceAreaV;

        /// <summary>
        /// Set when something was saved that the host program has not yet been told to read.
        /// </summary>
        private bool isDraftPending;

        #endregion

        #region Constructor

        private MainVM()
        {
            Mode = "MultipleProducts";
            CheckOldFileVersions = true;
            TopCanvas = true;
            SelectedUILanguage = ReadUILanguage();
            qpdFileHandler = new QpdFileHandler(this);
            DatabaseDefaultsDialogVM = new DatabaseDefaultsDialogVM(this);
            PromptPasswordVM = new PromptPasswordVM();
            DiagramControl = new DiagramControl();
            WcfClientHandler = new WcfClientHandler();
            ProductVMs = new ObservableCollection<ProductVM>();
            SelectedVariantVMs = new ObservableCollection<VariantLightVM>();

            CreateQpd = new CRelayCommand(param => CreateQpdCmdExecute());
            CreateNewQpd = new CRelayCommand(param => CreateQpdCmdExecute());
            OpenQpd = new CRelayCommand(param => OpenQpdCmdExecute());
            SaveQpdAsNewName = new CRelayCommand(param => SaveQpdAsNewNameCmdExecute());
            DuplicateQpdWithNewIDs = new CRelayCommand(param => DuplicateQpdWithNewIDsCmdExecute());
            PurgeUnusedModels = new CRelayCommand(param => PurgeUnusedModelsCmdExecute());
            PurgeOrphanVariants = new CRelayCommand(param => PurgeOrphanVariantsCmdExecute());
            MergeDatabase = new CRelayCommand(param => MergeDatabaseCmdExecute(param));
            CompareDatabases = new CRelayCommand(param => CompareDatabasesCmdExecute(param));
            FindProducts = new CRelayCommand(param => FindProductsCmdExecute(param));
            OpenInstructions = new CRelayCommand(param => OpenAddress(WebsiteAddress));
            OpenReleaseNotes = new CRelayCommand(param => OpenAddress(WebsiteAddress));
            SaveChanges = new CRelayCommand(param => SaveChangesCmdExecute(param));
            Cancel = new CRelayCommand(param => CancelCmdExecute());
            Defaults = new CRelayCommand(param => DefaultsCmdExecute());
            CreateProduct = new CRelayCommand(param => CreateProductCmdExecute());
            CreateVariant = new CRelayCommand(param => CreateVariantCmdExecute());
            RemoveCurrentProduct = new CRelayCommand(param => RemoveCurrentProductCmdExecute());
            CopyProducts = new CRelayCommand(param => CopyProductsCmdExecute());
            CopyVariant = new CRelayCommand(param => CopyVariantCmdExecute());
            ExportProducts = new CRelayCommand(param => ExportProductsCmdExecute());
            Grouping = new CRelayCommand(param => GroupingCmdExecute());
            Update3DGeometry = new CRelayCommand(param => Update3DGeometryCmdExecute());
            OpenAdditionalData = new CRelayCommand(param => OpenAdditionalDataCmdExecute());
            OpenProductDescriptions = new CRelayCommand(param => OpenDescriptionsCmdExecute(false));
            OpenVariantDescriptions = new CRelayCommand(param => OpenDescriptionsCmdExecute(true));
        }

        #endregion

        #region Program and mode

        /// <summary>
        /// The one main view model of the program.
        /// </summary>
        public static MainVM Instance
        {
            get { return instance ?? (instance = new MainVM()); }
        }

        /// <summary>
        /// Whether the user is an administrator, who sees the classes marked with "*" and sends no
        /// telemetry. Administrators are the program maker's own staff (see App.IsDomainUser).
        /// </summary>
        public static bool IsAdmin
        {
            get { return App.IsDomainUser; }
        }

        /// <summary>
        /// Whether the user is an administrator (see IsAdmin).
        /// </summary>
        public bool IsAdminUser
        {
            get { return IsAdmin; }
        }

        /// <summary>
        /// Whether the code runs inside a test host rather than the program itself; the program's
        /// own resources (class icons) are then not at hand.
        /// </summary>
        public bool IsTest
        {
            get { return Assembly.GetEntryAssembly() != typeof(MainVM).Assembly; }
        }

        /// <summary>
        /// How the program runs: "MultipleProducts" (a whole database), "SingleProduct" (one product
        /// handed in by the host program) or OperationMode.WPF (started and connected by the host
        /// program over WCF).
        /// </summary>
        public string Mode
        {
            get { return PropertyValue<string>(() => Mode); }
            set
            {
                SetPropertyValue(() => Mode, value);
                NotifyPropertyChanged(() => IsSingleProductMode);
                NotifyPropertyChanged(() => IsNotSingleProductMode);
            }
        }

        /// <summary>
        /// Whether one product handed in by the host program is edited.
        /// </summary>
        public bool IsSingleProductMode
        {
            get { return "SingleProduct".Equals(Mode); }
        }

        public bool IsNotSingleProductMode
        {
            get { return !IsSingleProductMode; }
        }

        /// <summary>
        /// Whether the host program started this program and is connected to it.
        /// </summary>
        public bool IsHostMode
        {
            get { return OperationMode.WPF.ToString().Equals(Mode); }
        }

        /// <summary>
        /// The program's error handler.
        /// </summary>
        public MCErrorHandler ErrorH
        {
            get { return App.ErrorH; }
        }

        /// <summary>
        /// The channel to the host program.
        /// </summary>
        public WcfClientHandler WcfClientHandler { get; }

        /// <summary>
        /// The last message between the host program and this one: the host's message that started
        /// it, then the last one sent back.
        /// </summary>
        public MessageParams MessageParams { get; set; }

        /// <summary>
        /// The units in which code structures can give sizes (mm, cm, dm).
        /// </summary>
        public IEnumerable<string> Units
        {
            get { return Enum.GetNames(typeof(CodeStructUnit)); }
        }

        #endregion

        #region Database

        /// <summary>
        /// The controller of the open database.
        /// </summary>
        public QbaseController QbController { get; set; }

        /// <summary>
        /// The open database. Setting a path opens it (the controller takes the manufacturer read
        /// into the database defaults), makes it the first of the recent files and reloads the
        /// class being browsed. A file that can't be opened leaves the path as it was.
        /// </summary>
        [DoNotCheckEquality]
        public string QbasePath
        {
            get { return PropertyValue<string>(() => QbasePath); }
            set
            {
                var controller = new QbaseController(value, false, null, new MCErrorHandler())
                {
                    Manufacturer = DatabaseDefaultsDialogVM.Manufacturer ?? string.Empty,
                    ManufacturerABBR = DatabaseDefaultsDialogVM.ManufacturerABBR ?? string.Empty
                };
                if (!controller.IsInitialized)
                {
                    return;
                }

                if (QbController != null && QbController != controller)
                {
                    QbController.CloseQbaseFile();
                }
                QbController = controller;
                SetPropertyValue(() => QbasePath, value);

                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(value);
                Title = App.Name + " " + App.MagiCreateVersion + " - " + Path.GetFileName(value);
                AddToRecentFiles(value);

                // The products shown belong to the file that was open before.
                PreviousClass = 0;
                CurrentClass = CurrentClass;
                NotifyProductCount(true);
            }
        }

        /// <summary>
        /// The database defaults (header, manufacturer, languages, password) of the open file.
        /// </summary>
        public DatabaseDefaultsDialogVM DatabaseDefaultsDialogVM { get; }

        /// <summary>
        /// The password typed in when a protected database is opened.
        /// </summary>
        public PromptPasswordVM PromptPasswordVM { get; }

        #endregion

        #region Browsing

        /// <summary>
        /// The class whose products are listed. Setting a class other than the one loaded reads its
        /// products; setting the same class again after PreviousClass was cleared reads them again.
        /// </summary>
        [DoNotCheckEquality]
        public ProductClass CurrentClass
        {
            get { return PropertyValue<ProductClass>(() => CurrentClass); }
            set
            {
                if (value != CurrentClass)
                {
                    AskForSave();
                }
                SetPropertyValue(() => CurrentClass, value);
                OnClassChange();
            }
        }

        /// <summary>
        /// The class first shown in the main window.
        /// </summary>
        public ProductClass StartingClass { get; set; }

        /// <summary>
        /// The duct series and fittings category of the last tree Disciplines built.
        /// </summary>
        public Category DuctSeriesAndFittingsCategory { get; set; }

        /// <summary>
        /// The pipe series and fittings category of the last tree Disciplines built.
        /// </summary>
        public Category PipeSeriesAndFittingsCategory { get; set; }

        /// <summary>
        /// The electrical category of the last tree Disciplines built.
        /// </summary>
        public Category ElecCategory { get; set; }

        /// <summary>
        /// The tele, data and building automation category of the last tree Disciplines built.
        /// </summary>
        public Category TeleCategory { get; set; }

        /// <summary>
        /// The accessories category of the last tree Disciplines built.
        /// </summary>
        public Category AccessoryCategory { get; set; }

        /// <summary>
        /// The id of the class whose products are loaded; 0 when none is.
        /// </summary>
        public uint PreviousClass { get; set; }

        /// <summary>
        /// The products of the current class.
        /// </summary>
        public ObservableCollection<ProductVM> ProductVMs
        {
            get { return productVMs; }
            set
            {
                if (productVMs != null)
                {
                    productVMs.CollectionChanged -= ProductVMs_CollectionChanged;
                }
                productVMs = value;
                if (productVMs != null)
                {
                    productVMs.CollectionChanged += ProductVMs_CollectionChanged;
                }
                NotifyPropertyChanged(() => ProductVMs);
                FilterProductVMs();
            }
        }

        /// <summary>
        /// The products of the current class whose name or code contains the filter text.
        /// </summary>
        public ObservableCollection<ProductVM> FilteredProductVMs
        {
            get { return PropertyValue<ObservableCollection<ProductVM>>(() => FilteredProductVMs); }
            set { SetPropertyValue(() => FilteredProductVMs, value); }
        }

        /// <summary>
        /// The text the product list is filtered by (case is ignored).
        /// </summary>
        public string FilterString
        {
            get { return PropertyValue<string>(() => FilterString); }
            set
            {
                SetPropertyValue(() => FilterString, value);
                FilterProductVMs();
            }
        }

        /// <summary>
        /// The products selected in the list.
        /// </summary>
        public List<ProductVM> SelectedProductVMs { get; private set; } = new List<ProductVM>();

        public bool IsMultipleProductsSelected
        {
            get { return PropertyValue<bool>(() => IsMultipleProductsSelected); }
            set { SetPropertyValue(() => IsMultipleProductsSelected, value); }
        }

        /// <summary>
        /// The variants selected in the current product's variant list.
        /// </summary>
        public ObservableCollection<VariantLightVM> SelectedVariantVMs
        {
            get { return PropertyValue<ObservableCollection<VariantLightVM>>(() => SelectedVariantVMs); }
            set { SetPropertyValue(() => SelectedVariantVMs, value); }
        }

        public bool IsMultipleVariantsSelected
        {
            get { return PropertyValue<bool>(() => IsMultipleVariantsSelected); }
            set { SetPropertyValue(() => IsMultipleVariantsSelected, value); }
        }

        /// <summary>
        /// The product being edited. Leaving a product with unsaved edits asks whether to save them;
        /// the new product is read in full, its variants listed and its views loaded.
        /// </summary>
        public ProductVM CurrentProductVM
        {
            get { return PropertyValue<ProductVM>(() => CurrentProductVM); }
            set
            {
                if (value != CurrentProductVM)
                {
                    AskForSave();
                }
                SetPropertyValue(() => CurrentProductVM, value);
                OnProductChange();
            }
        }

        /// <summary>
        /// Whether the current product is a third-party product, whose products and variants are
        /// not added or deleted here.
        /// </summary>
        public bool IsThirdPartyProduct
        {
            get { return CurrentProductVM != null && CurrentProductVM.IsThirdPartyProduct; }
        }

        /// <summary>
        /// Whether a variant can be added to the current product: one in sizing mode 2.
        /// </summary>
        public bool IsCreateVariantEnabled
        {
            get { return CurrentProductVM != null && CurrentProductVM.Product.IsSModeTwo() && !IsThirdPartyProduct; }
        }

        /// <summary>
        /// The user device type (axial or centrifugal fan) of the open fan, from its stored fan
        /// type code; None with no fan open. It picks the 3D models listed, offered and grouped
        /// for the product.
        /// </summary>
        public FanProduct.UserDeviceType SelectedUserDeviceType { get; set; }

        /// <summary>
        /// Whether the current product's 3D model has materials whose colours can be set.
        /// </summary>
        public bool IsMaterialMappingEnabled
        {
            get { return CurrentProductVM?.DefaultMaterialsFromQmodel != null && CurrentProductVM.DefaultMaterialsFromQmodel.Count > 0; }
        }

        #endregion

        #region Edits

        /// <summary>
        /// The change tracking for the current class's products; each kind of product has its own.
        /// </summary>
        public CheckChanges CheckChanges
        {
            get { return checkChanges ?? (checkChanges = new CheckChanges()); }
            set { checkChanges = value; }
        }

        /// <summary>
        /// Whether the current product has unsaved edits.
        /// </summary>
        public bool IsModified
        {
            get { return PropertyValue<bool>(() => IsModified); }
            set
            {
                SetPropertyValue(() => IsModified, value);
                IsSaveEnabled = value && CheckChanges.IsValid;
            }
        }

        /// <summary>
        /// Whether the edits can be saved: there are some and they are valid.
        /// </summary>
        public bool IsSaveEnabled
        {
            get { return PropertyValue<bool>(() => IsSaveEnabled); }
            set { SetPropertyValue(() => IsSaveEnabled, value); }
        }

        /// <summary>
        /// The save button's look, which shows whether the edits have validation errors.
        /// </summary>
        public Style SaveButtonDynamicStyle
        {
            get { return PropertyValue<Style>(() => SaveButtonDynamicStyle); }
            set { SetPropertyValue(() => SaveButtonDynamicStyle, value); }
        }

        /// <summary>
        /// Draws the diagrams of the current variant.
        /// </summary>
        public DiagramControl DiagramControl { get; }

        #endregion

        #region Views

        /// <summary>
        /// The main window. Setting it makes the view loader for it and picks the first class
        /// shown.
        /// </summary>
        public MainV MainV
        {
            get { return mainV; }
            set
            {
                mainV = value;
                ViewLoader = new ViewLoader(mainV, this);
                if (StartingDiscipline == null)
                {
                    StartingDiscipline = Disciplines[0];
                    StartingCategory = StartingDiscipline.Categories[0];
                    StartingClass = StartingCategory.Classes[0];
                }
            }
        }

        /// <summary>
        /// Loads the editor views of the current product or variant into the main window.
        /// </summary>
        public ViewLoader ViewLoader { get; private set; }

        /// <summary>
        /// The 3D view of the current product, whose 3D geometry is chosen there.
        /// </summary>
        public Product3DGeometryV Prod3DGeometryV
        {
            get
            {
                if (prod3DGeometryV == null)
                {
                    prod3DGeometryV = new Product3DGeometryV(this, true, true);
                    prod3DGeometryV.Product3DGeometryVM.IsSelect3DShown = true;
                }
                return prod3DGeometryV;
            }
        }

        /// <summary>
        /// The 3D view of the current variant.
        /// </summary>
        public Product3DGeometryV Vari3DGeometryV
        {
            get { return vari3DGeometryV ?? (vari3DGeometryV = new Product3DGeometryV(this, false, true)); }
        }

        /// <summary>
        /// The 3D view of the current variant with its service area.
        /// </summary>
        public Product3DGeometryV Vari3DGeometryServiceAreaV
        {
            get
            {
                if (vari3DGeometryServiceAreaV == null)
                {
                    vari3DGeometryServiceAreaV = new Product3DGeometryV(this, false, true);
                    vari3DGeometryServiceAreaV.Product3DGeometryVM.IsServiceAreaVisible = true;
                }
                return vari3DGeometryServiceAreaV;
            }
        }

        /// <summary>
        /// Whether the 3D view is enlarged over the details.
        /// </summary>
        public bool IsLarge { get; set; }

        /// <summary>
        /// Whether the lists of disciplines, categories and classes are shown at the top.
        /// </summary>
        public bool TopCanvas
        {
            get { return PropertyValue<bool>(() => TopCanvas); }
            set { SetPropertyValue(() => TopCanvas, value); }
        }

        /// <summary>
        /// Whether the details' column widths before the first enlargement are kept.
        /// </summary>
        public bool IsInitialGeometrySizeSaved { get; set; }

        public double InitialLengthForDetailsFirstColumn { get; set; }

        public double InitialLengthForDetailsSecondColumn { get; set; }

        /// <summary>
        /// Whether the variant's 3D view shows the dimension labels.
        /// </summary>
        public bool IsLabelsShown { get; set; }

        /// <summary>
        /// Whether the main window is disabled while a long job runs.
        /// </summary>
        public bool IsDisableMainView { get; set; }

        #endregion

        #region Commands

        public CRelayCommand CreateProduct { get; set; }
        public CRelayCommand CreateVariant { get; set; }
        public CRelayCommand RemoveCurrentProduct { get; set; }

        /// <summary>
        /// Copies the selected products (the product list's menu).
        /// </summary>
        public CRelayCommand CopyProducts { get; set; }

        /// <summary>
        /// Copies the current variant (the variant list's menu).
        /// </summary>
        public CRelayCommand CopyVariant { get; set; }

        /// <summary>
        /// Exports the selected products to a spreadsheet (the product list's menu).
        /// </summary>
        public CRelayCommand ExportProducts { get; set; }

        /// <summary>
        /// Shows the database's product groups with the products of the current class (the product
        /// list's menu).
        /// </summary>
        public CRelayCommand Grouping { get; set; }

        /// <summary>
        /// Replaces a 3D geometry by another across products (the product list's menu).
        /// </summary>
        public CRelayCommand Update3DGeometry { get; set; }

        /// <summary>
        /// Shows the additional data of the current product or variant (the additional-data
        /// button).
        /// </summary>
        public CRelayCommand OpenAdditionalData { get; set; }

        /// <summary>
        /// Shows the current product's descriptions, market-area codes and web links.
        /// </summary>
        public CRelayCommand OpenProductDescriptions { get; set; }

        /// <summary>
        /// Shows the current variant's descriptions.
        /// </summary>
        public CRelayCommand OpenVariantDescriptions { get; set; }

        #endregion

        #region Files

        /// <summary>
        /// Asks where to create a new database, creates and opens it.
        /// </summary>
        private void CreateQpdCmdExecute()
        {
            AskForSave();
            AcceptCloudDraft(null);
            qpdFileHandler.CreateNewQpdExecute();
        }

        /// <summary>
        /// Asks for a database and opens it. A file that is refused has had its header read into
        /// the database defaults, so those of the open database are read back.
        /// </summary>
        private void OpenQpdCmdExecute()
        {
            if (qpdFileHandler.OpenQpdCmdExecute() != 0 && !string.IsNullOrEmpty(QbasePath))
            {
                DatabaseDefaultsDialogVM.ReadDefaults(QbasePath, this);
            }
        }

        private void SaveQpdAsNewNameCmdExecute()
        {
            AskForSave();
            qpdFileHandler.SaveQpdAsNewNameQpdExecute();
        }

        /// <summary>
        /// Creates a new database and copies every product, 3D model and group of the open one into
        /// it with new IDs.
        /// </summary>
        private void DuplicateQpdWithNewIDsCmdExecute()
        {
            AskForSave();
            AcceptCloudDraft(null);
            qpdFileHandler.DuplicateQpdWithNewIDsExecute(QbasePath);
        }

        /// <summary>
        /// Removes the 3D models no product uses; the file is rewritten, so the products are read
        /// again.
        /// </summary>
        private void PurgeUnusedModelsCmdExecute()
        {
            AskForSave();
            qpdFileHandler.PurgeUnusedModelsCmdExecute();
            ReloadCurrentClass();
        }

        private void PurgeOrphanVariantsCmdExecute()
        {
            AskForSave();
            qpdFileHandler.PurgeOrphanVariantsCmdExecute(QbController);
            ReloadCurrentClass();
        }

        /// <summary>
        /// Merges products of another database into the open one: all of them when layer is null,
        /// or those of a class, category or discipline.
        /// </summary>
        private void MergeDatabaseCmdExecute(object layer)
        {
            new MergeManager().MergeDatabase(layer, false, null);
        }

        private void CompareDatabasesCmdExecute(object layer)
        {
            new CompareManager().CompareDatabasesStart(layer);
        }

        /// <summary>
        /// Adds the path to the top of the recent files that the start dialog offers.
        /// </summary>
        private void AddToRecentFiles(string path)
        {
            var startDialogVM = new StartDialogVM(qpdFileHandler);
            var existing = startDialogVM.RecentFileList.Where(item => string.Equals(item.SortName, path, StringComparison.OrdinalIgnoreCase)).ToList();
            existing.ForEach(item => startDialogVM.RecentFileList.Remove(item));
            startDialogVM.RecentFileList.Insert(0, new RecentFileVM(0, path, qpdFileHandler));
            startDialogVM.WriteRecentFileList();
        }

        /// <summary>
        /// The interface language (a culture name) stored in the registry, or the system's.
        /// </summary>
        private static string ReadUILanguage()
        {
            string uiLanguage = string.Empty;
            CRegistry.ReadStringFromRegistry(App.RegistryFolder + "\\InterfaceLng", "InterfaceLng", ref uiLanguage);
            return string.IsNullOrEmpty(uiLanguage) ? CultureInfo.CurrentUICulture.Name : uiLanguage;
        }

        /// <summary>
        /// Shows the database defaults (manufacturer, languages, location, templates, password,
        /// updates). OK writes the header into the file and the preferences into the registry;
        /// Cancel reads the defaults back from the file.
        /// </summary>
        private void DefaultsCmdExecute()
        {
            AskForSave();
            DatabaseDefaultsDialogVM.ReadDefaults(QbasePath, this);
            var dialog = new DatabaseDefaultsDialogV(DatabaseDefaultsDialogVM);
            PositionDialog(dialog);
            if (dialog.ShowDialog() != true)
            {
                DatabaseDefaultsDialogVM.ReadDefaults(QbasePath, this);
                return;
            }

            QbController.UpdateFileHeader(DatabaseDefaultsDialogVM.DatabaseHeader);

            string uiLanguage = CommonUtils.UILanguages().FirstOrDefault(x => x.Value == DatabaseDefaultsDialogVM.SelectedUILanguage).Key;
            CRegistry.WriteStringToRegistry(App.RegistryFolder + "\\DefaultLanguage", "DefaultLanguage", DatabaseDefaultsDialogVM.SelectedLanguage);
            CRegistry.WriteStringToRegistry(App.RegistryFolder + "\\InterfaceLng", "InterfaceLng", uiLanguage ?? string.Empty);
            CRegistry.WriteStringToRegistry(App.RegistryFolder + "\\LocalDatabase", "LocalDatabase", DatabaseDefaultsDialogVM.LocalDatabase ? "True" : "False");
            CRegistry.WriteStringToRegistry(App.RegistryFolder + "\\DatabaseLocation", "DatabaseLocation", DatabaseDefaultsDialogVM.SelectedDatabaseLocation);
            CRegistry.WriteStringToRegistry(App.RegistryFolder + "\\AutoUpdate", "AutoUpdate", DatabaseDefaultsDialogVM.IsAutoUpdate.ToString());

            // Reading the file and registry again puts the new languages and location into this
            // view model.
            DatabaseDefaultsDialogVM.ReadDefaults(QbasePath, this);
            if (!string.IsNullOrEmpty(uiLanguage))
            {
                SelectedUILanguage = uiLanguage;
            }
            NotifyPropertyChanged(() => DescriptionStringLocalized);
            NotifyPropertyChanged(() => DescriptionStringLocalizedVariant);
            // The products read before hold the manufacturer they had then.
            ReloadCurrentClass();
            NotifyProductCount(true);
        }

        /// <summary>
        /// The product browser's settings: it opens in the database location of the defaults and
        /// offers the products of the current class.
        /// </summary>
        public CQproductBrowserSettings InitializeQpdServer()
        {
            return new CQproductBrowserSettings(SelectedDatabaseLocation, CurrentClass.QbaseClass);
        }

        private static void OpenAddress(string address)
        {
            Process.Start(new ProcessStartInfo(address));
        }

        #endregion

        #region Host program

        /// <summary>
        /// Tells the host program to read the database again when something was saved since it was
        /// last told (the draft it shows is then accepted). The message handed in, if any, is the
        /// one sent. Nothing happens without a host.
        /// </summary>
        public void AcceptCloudDraft(MessageParams draft)
        {
            if (!IsHostMode || !isDraftPending)
            {
                return;
            }

            var message = draft ?? new MessageParams { QpdFile = QbasePath };
            message.Status = MessageStatus.Refreshing;
            WcfClientHandler.SendMessageFromClient(message);
            isDraftPending = false;
        }

        /// <summary>
        /// Before the product is handed to the host program: unsaved edits are saved if the user
        /// agrees. Returns false when the insert may go on, true when it may not (the user cancelled,
        /// or no host program is connected).
        /// </summary>
        public bool AskForSaveBeforeInsert()
        {
            if (!IsHostMode)
            {
                return true;
            }

            if (IsModified)
            {
                if (!Confirm(ConfirmQuestion.SAVE_CHANGES))
                {
                    return true;
                }
                SaveChangesCmdExecute(null);
            }
            return false;
        }

        /// <summary>
        /// Asks whether to leave the single product edit mode; true when the user agrees.
        /// </summary>
        public bool ConfirmExitInSingleProductMode()
        {
            return Confirm(ConfirmQuestion.CONFIRM_EXIT_IN_SINGLE_PRODUCT_EDIT_MODE);
        }

        #endregion

        #region Window helpers

        /// <summary>
        /// Centres the dialog over the main window, or on the screen while it isn't shown.
        /// </summary>
        public void PositionDialog(Window dialog)
        {
            if (MainV != null && MainV.IsLoaded && dialog != MainV)
            {
                dialog.Owner = MainV;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        /// <summary>
        /// Shows or hides the lists of disciplines, categories and classes at the top.
        /// </summary>
        public void EnlargeMinimizeTopCanvas()
        {
            TopCanvas = !TopCanvas;
        }

        /// <summary>
        /// Gives the details and the 3D view equal widths again.
        /// </summary>
        public void SetDefaultDetailsColumnWidths()
        {
            if (MainV != null)
            {
                Prod3DGeometryV.Product3DGeometryVM.SetDefaultDetailsColumnWidths();
            }
        }

        #endregion

        #region Class ids

        private static readonly uint[] AirTerminalDeviceClassIds = { 4474177, 4476737, 4477761, 5784897 };
        private static readonly uint[] DuctComponentClassIds = { 4474433, 4610113, 5462081, 5724225 };
        private static readonly uint[] DuctSeriesClassIds = { 6242882, 6243394, 6244930, 6246210, 6246466, 6246978, 6247234, 6247490, 6248514, 6248770 };
        private static readonly uint[] PipeSeriesClassIds =
        {
            5260880, 6242896, 6242899, 6243408, 6243411, 6244944, 6244947, 6245968, 6245971, 6246224, 6246227,
            6246480, 6246483, 6246992, 6246995, 6247504, 6247507, 6248528, 6248531, 6248784, 6248787
        };
        private static readonly uint[] CableTrayClassIds = { 4346947, 4871235, 5395523, 5461059, 5526595, 5657667, 5788739 };
        private static readonly uint[] ConduitClassIds = { 5521987, 5522243, 5524035, 5526083, 5526339, 6247491 };
        private static readonly uint[] ElectricalClassIds = { 3158321, 3158577, 3158833, 3159089, 3159345, 3159601, 3159857, 3160369, 3488049 };
        private static readonly uint[] BuildingAutomationClassIds =
        {
            3158579, 3158835, 3159091, 3159347, 3159603, 3159859, 3160371, 3225395, 3290931, 3356467, 3422003, 3485747, 3487027, 3487283
        };

        #endregion

        #region Browsing the tree

        private void OnDisciplineChange()
        {
            CurrentDiscipline?.NotifyProductCount();
        }

        private void OnCategoryChange()
        {
            CurrentCategory?.NotifyProductCount();
        }

        /// <summary>
        /// Reads the products of the current class when they aren't loaded yet.
        /// </summary>
        private void OnClassChange()
        {
            ProductClass productClass = CurrentClass;
            if (productClass == null || productClass.QbaseClass == PreviousClass)
            {
                return;
            }

            PreviousClass = productClass.QbaseClass;
            CurrentProductVM = null;
            CheckChanges = CreateCheckChanges(productClass.QbaseClass);
            IsModified = false;

            IEnumerable<Product> lightProducts = QbController != null ? QbController.ReadLightProducts(productClass.QbaseClass) : Enumerable.Empty<Product>();
            ProductVMs = new ObservableCollection<ProductVM>(lightProducts
                .OrderBy(product => product.Name)
                .Select(product => GetProductViewModel(product, productClass.QbaseClass)));

            if (MainV != null)
            {
                CImageManager.Instance.LoadProductImages(ProductVMs.ToList(), productClass.QbaseClass);
            }
            productClass.NotifyProductCount();
            ViewLoader?.LoadModellingView(false);
        }

        /// <summary>
        /// Reads the products of the current class again.
        /// </summary>
        private void ReloadCurrentClass()
        {
            PreviousClass = 0;
            CurrentClass = CurrentClass;
        }

        /// <summary>
        /// Refreshes the product counts shown for the current class and, when isAllLevels is set,
        /// for its category and discipline.
        /// </summary>
        public void NotifyProductCount(bool isAllLevels)
        {
            CurrentClass?.NotifyProductCount();
            if (isAllLevels)
            {
                CurrentCategory?.NotifyProductCount();
                CurrentDiscipline?.NotifyProductCount();
            }
        }

        private void ProductVMs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FilterProductVMs();
        }

        private void FilterProductVMs()
        {
            string filter = FilterString;
            IEnumerable<ProductVM> products = ProductVMs ?? Enumerable.Empty<ProductVM>();
            if (!string.IsNullOrEmpty(filter))
            {
                products = products.Where(productVM => ContainsText(productVM.Product.Name, filter) || ContainsText(productVM.ListHeader, filter));
            }
            FilteredProductVMs = new ObservableCollection<ProductVM>(products);
        }

        private static bool ContainsText(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Takes the products selected in the list: one selected product is opened for editing;
        /// none or several leave no product open.
        /// </summary>
        public void UpdateSelectedProducts()
        {
            SelectedProductVMs = (FilteredProductVMs ?? ProductVMs).Where(productVM => productVM.IsSelected).ToList();
            IsMultipleProductsSelected = SelectedProductVMs.Count > 1;
            CurrentProductVM = SelectedProductVMs.Count == 1 ? SelectedProductVMs[0] : null;
        }

        /// <summary>
        /// Selects the product in the main window's list (clearing a filter that hides it), which
        /// opens it.
        /// </summary>
        private void SelectProduct(ProductVM productVM)
        {
            if (MainV != null)
            {
                if (!FilteredProductVMs.Contains(productVM))
                {
                    MainV.Filter.Text = string.Empty;
                }
                MainV.ProductDgd.SelectedItem = productVM;
                MainV.ProductDgd.ScrollIntoView(productVM);
            }
            else
            {
                CurrentProductVM = productVM;
            }
        }

        /// <summary>
        /// Finds products by name, in the given class, category or discipline or (null) in all
        /// classes, and goes to the one chosen.
        /// </summary>
        private void FindProductsCmdExecute(object layer)
        {
            AskForSave();
            var findProductsDialogVM = new FindProductsDialogVM(this, layer);
            var dialog = new FindProductsDialogV(findProductsDialogVM);
            PositionDialog(dialog);
            if (dialog.ShowDialog() == true && findProductsDialogVM.SelectedProduct != null)
            {
                GoToProduct(findProductsDialogVM.SelectedProduct);
            }
        }

        /// <summary>
        /// Shows the product's discipline, category and class, and opens the product (the product
        /// found, or the one the host program hands in single product edit mode).
        /// </summary>
        public void GoToProduct(Product product)
        {
            foreach (Discipline discipline in Disciplines)
            {
                foreach (Category category in discipline.Categories)
                {
                    ProductClass productClass = category.Classes.FirstOrDefault(x => x.QbaseClass == product.ClassID);
                    if (productClass == null)
                    {
                        continue;
                    }

                    CurrentDiscipline = discipline;
                    CurrentCategory = category;
                    CurrentClass = productClass;

                    ProductVM productVM = ProductVMs.FirstOrDefault(x => x.Product.ID == product.ID);
                    if (productVM != null)
                    {
                        SelectProduct(productVM);
                    }
                    return;
                }
            }
        }

        #endregion

        #region Opening a product

        /// <summary>
        /// Reads the current product in full, lists its variants, and loads its views.
        /// </summary>
        private void OnProductChange()
        {
            ProductVM productVM = CurrentProductVM;
            IsMultipleVariantsSelected = false;
            SelectedVariantVMs = new ObservableCollection<VariantLightVM>();

            if (productVM != null)
            {
                Product product = productVM.Product;
                CheckChanges.IsDisableChangeChecking = true;
                QbController.ReadProduct(product.ClassID, product.ID, product, true);
                productVM.VariantLightVMs.Clear();
                productVM.VariantVMs.Clear();
                // The product's own view models first: the variants' view models read them (the
                // 3D model's materials, the product's kind).
                productVM.InitializeIncludedViewModels();
                PopulateVariantVms();
                CheckChanges.StoreOriginalProductValues();
                CheckChanges.ClearOverallChanges();
                CheckChanges.IsDisableChangeChecking = false;

                if (MainV != null)
                {
                    Prod3DGeometryV.Product3DGeometryVM.GeometryViewControl.Display(product, null, QbController, true);
                }
            }

            SelectedUserDeviceType = GetUserDeviceType(productVM?.Product);
            NotifyPropertyChanged(() => IsCreateVariantEnabled);
            NotifyPropertyChanged(() => IsThirdPartyProduct);
            NotifyPropertyChanged(() => DescriptionStringLocalized);
            ViewLoader?.LoadModellingView(false);
            productVM?.AfterProductSelectedAndLoaded();
        }

        /// <summary>
        /// Lists the current product's variants: each variant of a product in sizing mode 2, or the
        /// product itself for the other modes; VariantVMs gets the view model of each, index for
        /// index, so that product-level changes reach every variant.
        /// </summary>
        public void PopulateVariantVms()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            if (productVM.Product.IsSModeTwo())
            {
                foreach (Variant variant in productVM.Product.Variants)
                {
                    productVM.VariantLightVMs.Add(new VariantLightVM(variant, this));
                    productVM.VariantVMs.Add(GetVariantViewModel(variant));
                }
            }
            else
            {
                productVM.VariantLightVMs.Add(new VariantLightVM(productVM.Product, this));
                productVM.VariantVMs.Add(GetVariantViewModelForProduct(productVM));
            }
        }

        /// <summary>
        /// The user device type of a fan as its stored fan type code gives it (the codes map to
        /// UserDeviceType as in MergeManager and the library's 3D model groups); None for other
        /// products and for none.
        /// </summary>
        private static FanProduct.UserDeviceType GetUserDeviceType(Product product)
        {
            return product is FanProduct && product.TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.FanTypeCode }), out ProductAttribute fanTypeCode)
                ? (FanProduct.UserDeviceType)fanTypeCode.GetValue<short>()
                : FanProduct.UserDeviceType.None;
        }

        /// <summary>
        /// Shows the current product's and variant's codes again in the lists, after an edit.
        /// </summary>
        public void UpdateProductVariantHeaderData()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            productVM.NotifyProperties();
            productVM.CurrentVariantVM?.NotifyListHeader();
            productVM.CurrentVariantLightVM?.NotifyListHeader();
        }

        /// <summary>
        /// The view model of the product, by its class.
        /// </summary>
        public ProductVM GetProductViewModel(Product product, uint classId = 0)
        {
            if (classId == 0)
            {
                classId = product.ClassID;
            }

            switch (classId)
            {
                case uint id when AirTerminalDeviceClassIds.Contains(id):
                    return new ATDProductVM(product, this);
                case 4277825:
                    return new FanProductVM(product, this);
                case 4408899:
                    return new FancoilProductVM(product, this);
                case 4408129:
                    return new AccessPanelProductVM(product, this);
                case 4342852:
                    return new DistributionBoxProductVM(product, this);
                case uint id when DuctSeriesClassIds.Contains(id):
                    return new DuctSeriesAndFittingsProductVM(product, this);
                case uint id when PipeSeriesClassIds.Contains(id):
                    return new PipeSeriesAndFittingsProductVM(product, this);
                case uint id when CableTrayClassIds.Contains(id) || ConduitClassIds.Contains(id):
                    return new CableTrayAndConduitFittingsProductVM(product, this);
                case 5392456:
                case 4477527:
                    return new RadiatorsProductVM(product, this);
                case 4411976:
                case 5396040:
                    return new RadiatorValveProductVM(product, this);
                case 5920328:
                    return new BalancingValveProductVM(product, this);
                case 4607304:
                    return new ManifoldProductVM(product, this);
                case 5591112:
                    return new PumpProductVM(product, this);
                case 5649224:
                    return new ThreePortValveProductVM(product, this);
                case 5655895:
                    return new MixingValveProductVM(product, this);
                case 5724232:
                    return new OtherPipeComponentProductVM(product, this);
                case 6248008:
                    return new OtherValveProductVM(product, this);
                case 4409160:
                case 5457736:
                    return new GasProductVM(product, this);
                case 4478807:
                    return new WaterDeviceProductVM(product, this);
                case 4479048:
                    return new OtherDeviceProductVM(product, this);
                case 5719635:
                    return new SewerDeviceProductVM(product, this);
                case 5724243:
                    return new SewerComponentProductVM(product, this);
                case 5721939:
                    return new ExternalWellProductVM(product, this);
                case 5460808:
                    return new SubstationProductVM(product, this);
                case uint id when ElectricalClassIds.Contains(id) || BuildingAutomationClassIds.Contains(id):
                    return new ElectricalProductVM(product, this);
                case 5522241:
                    return new AccessoriesProductVM(product, this);
                case 5526342:
                    return new FireSealProductVM(product, this);
                default:
                    return new ProductVM(product, this);
            }
        }

        /// <summary>
        /// The view model of a variant of the current product: of the variant itself for a product
        /// in sizing mode 2, otherwise of the product's data (see GetVariantViewModelForProduct).
        /// </summary>
        public VariantVM GetVariantViewModel(Variant variant)
        {
            ProductVM productVM = CurrentProductVM;
            if (variant == null || productVM.Product.IsNotSModeTwo())
            {
                return GetVariantViewModelForProduct(productVM);
            }
            return CreateVariantViewModel(productVM, variant);
        }

        /// <summary>
        /// The view model of a product that is not in sizing mode 2: its data are edited as one
        /// variant.
        /// </summary>
        public VariantVM GetVariantViewModelForProduct(ProductVM productVM)
        {
            return CreateVariantViewModel(productVM, null);
        }

        /// <summary>
        /// The variant handed in or, for a product edited as one variant, the product's first
        /// variant; a product without one gets one from the class's template.
        /// </summary>
        private static Variant OwnVariant(ProductVM productVM, Variant variant)
        {
            if (variant != null)
            {
                return variant;
            }

            Product product = productVM.Product;
            variant = product.Variants.FirstOrDefault();
            if (variant == null)
            {
                variant = new VariantFactory().GetVariantTemplate(product.ClassID, product);
                variant.ID = product.ID;
                product.Variants.Add(variant);
            }
            return variant;
        }

        /// <summary>
        /// The variant view model that fits the product's class: of the variant handed in, or
        /// (variant null) of the product's data.
        /// </summary>
        private VariantVM CreateVariantViewModel(ProductVM productVM, Variant variant)
        {
            bool isOwnVariant = variant != null;
            switch (productVM.Product.ClassID)
            {
                case uint id when AirTerminalDeviceClassIds.Contains(id):
                    return new ATDVariantVM(productVM, (AirTerminalDevicesVariant)OwnVariant(productVM, variant), this);
                case uint id when DuctComponentClassIds.Contains(id):
                    return new ComponentsVariantVM(productVM, (ComponentsVariant)OwnVariant(productVM, variant), this);
                case 4342595:
                    return new ClimateBeamsVariantVM(productVM, (ClimateBeamsVariant)OwnVariant(productVM, variant), this);
                case 4408899:
                    return new FanCoilVariantVM(productVM, (FanCoilVariant)OwnVariant(productVM, variant), this);
                case 4277825:
                    return new FanVariantVM((FanVariant)OwnVariant(productVM, variant), this);
                case 4408129:
                    return new AccessPanelVariantVM((AccessPanelVariant)OwnVariant(productVM, variant), this);
                case 4342852:
                    return new DistributionBoxVariantVM(productVM, this);
                case uint id when DuctSeriesClassIds.Contains(id):
                    return new DuctSeriesAndFittingsVariantVM(productVM, this);
                case uint id when PipeSeriesClassIds.Contains(id):
                    return new PipeSeriesAndFittingsVariantVM(productVM, this);
                case uint id when CableTrayClassIds.Contains(id):
                    return new CableTrayFittingsVariantVM(productVM, this);
                case uint id when ConduitClassIds.Contains(id):
                    return new ConduitFittingsVariantVM(productVM, this);
                case 5392456:
                case 4477527:
                    return new RadiatorsVariantVM(productVM, this, productVM.Product.ClassID);
                case 4411976:
                case 5396040:
                    return new RadiatorValveVariantVM((RadiatorValveVariant)OwnVariant(productVM, variant), this);
                case 5920328:
                    return new BalancingValveVariantVM((BalancingValveVariant)OwnVariant(productVM, variant), this);
                case 4607304:
                    return new ManifoldVariantVM(productVM, this);
                case 5591112:
                    return new PumpVariantVM((PumpVariant)OwnVariant(productVM, variant), this);
                case 5461576:
                    return new PipeComponentVariantVM(productVM, this, (PipeComponentVariant)OwnVariant(productVM, variant));
                case 5649224:
                    return new ThreePortValveVariantVM((ThreePortValveVariant)OwnVariant(productVM, variant), this);
                case 5655895:
                    return new MixingValveVariantVM((MixingValveVariant)OwnVariant(productVM, variant), this);
                case 5724232:
                    return new OtherPipeComponentVariantVM((OtherPipeComponentVariant)OwnVariant(productVM, variant), this);
                case 6248008:
                    return new OtherValveVariantVM((OtherValveVariant)OwnVariant(productVM, variant), this);
                case 5527126:
                    return new VenturiValveVariantVM((VenturiValveVariant)OwnVariant(productVM, variant), this);
                case 4409160:
                case 5457736:
                    return new GasVariantVM(productVM, this);
                case 5654344:
                    return new GasValveVariantVM((GasValveVariant)OwnVariant(productVM, variant), this);
                case 4479048:
                    return new OtherDeviceVariantVM(productVM, this);
                case 5719635:
                    return new SewerDeviceVariantVM(productVM, this);
                case 5724243:
                    return new SewerComponentVariantVM((SewerComponentVariant)OwnVariant(productVM, variant), this);
                case 5264215:
                    return new SprinklerVariantVM(productVM, this);
                case 5460808:
                    return new SubstationVariantVM(productVM, this);
                case 5591880:
                    return new ShuntVariantVM(productVM, this);
                case 5721939:
                    return isOwnVariant ? new ExternalWellVariantVM((ExternalWellVariant)variant, this) : new ExternalWellVariantVM(productVM, this);
                case 5522241:
                    return isOwnVariant ? new AccessoriesVariantVM((AccessoriesVariant)variant, this) : new AccessoriesVariantVM(productVM, this);
                case 5526342:
                    return isOwnVariant ? new FireSealVariantVM((FireSealVariant)variant, this) : new FireSealVariantVM(productVM, this);
                case uint id when ElectricalClassIds.Contains(id) || BuildingAutomationClassIds.Contains(id):
                    return new ElectricalVariantVM((GeneralElectricalVariant)OwnVariant(productVM, variant), this);
                default:
                    return new VariantVM(OwnVariant(productVM, variant), this);
            }
        }

        /// <summary>
        /// The change tracking that fits the class's products.
        /// </summary>
        private static CheckChanges CreateCheckChanges(uint classId)
        {
            switch (classId)
            {
                case 4277825:
                    return new CheckFanChanges();
                case 5591112:
                    return new CheckPumpChanges();
                case 4411976:
                case 5396040:
                case 4607304:
                case 5920328:
                    return new CheckADpCurvesProductChanges();
                case 5461576:
                case 5649224:
                case 5655895:
                case 5724232:
                case 6248008:
                    return new CheckPipeComponentChanges();
                case 5392456:
                case 4477527:
                    return new CheckRadiatorsChanges();
                case uint id when AirTerminalDeviceClassIds.Contains(id) || DuctComponentClassIds.Contains(id) || id == 4342595 || id == 4408899:
                    return new CheckVentilationChanges();
                case uint id when DuctSeriesClassIds.Contains(id) || PipeSeriesClassIds.Contains(id) || CableTrayClassIds.Contains(id) || ConduitClassIds.Contains(id):
                    return new CheckCodeStructChanges();
                default:
                    return new CheckChanges();
            }
        }

        /// <summary>
        /// Lets the user pick the current product's 3D model among those of the database (adding
        /// one from a file or the product browser if needed). The product then shows the chosen
        /// model; saving stores it.
        /// </summary>
        public void SelectQmodel()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            var preview = new Product3DGeometryV(this, true, false);
            var selectQmodelVM = new SelectQmodelVM(this) { Selection3DGeometryVM = preview.Product3DGeometryVM };
            var dialog = new SelectQmodelV(selectQmodelVM);
            dialog.SelectQmodelGrid.Children.Add(preview);
            PositionDialog(dialog);
            if (dialog.ShowDialog() != true || string.IsNullOrEmpty(selectQmodelVM.TemporaryProductQmodelId))
            {
                return;
            }

            if (productVM.Product.TryGetAttribute(nameof(Properties.Settings.Default.AttributeID_Model_Attachement), out ProductAttribute qmodelAttribute))
            {
                qmodelAttribute.SetValue(selectQmodelVM.TemporaryProductQmodelId);
                CheckChanges.CheckAttributeChanges();
                Prod3DGeometryV.Product3DGeometryVM.GeometryViewControl.Display(productVM.Product, null, QbController, true);
                CImageManager.Instance.ChangeProductImage(productVM, productVM.Product.ClassID);
            }
        }

        #endregion

        #region Saving and cancelling

        /// <summary>
        /// Saves the current product's edits: with SaveChanges.Attributes only the product's own
        /// attributes, otherwise (null or 99) the product with its variants and
        /// the changed material colours.
        /// </summary>
        public void SaveChangesCmdExecute(object saveChanges = null)
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            // A pump's new type is written first (after confirmation when its data goes); declined,
            // nothing is saved.
            if (CheckChanges.IsPumpTypeModified && productVM is PumpProductVM pumpProductVM && !pumpProductVM.SavePumpType())
            {
                return;
            }

            Product product = productVM.Product;
            CheckChanges.IsDisableChangeChecking = true;
            if (saveChanges is GarnoNex.ViewModels.GeneralViewModels.SaveChanges kind && kind == GarnoNex.ViewModels.GeneralViewModels.SaveChanges.Attributes)
            {
                QbController.SaveProduct(product, true, false);
                isDraftPending = true;
                CheckChanges.StoreOriginalProductValues();
                CheckChanges.IsDisableChangeChecking = false;
                CheckChanges.CheckAttributeChanges();
            }
            else
            {
                WriteMaterials(productVM);
                SaveProductWithVariants(product);
                CheckChanges.StoreOriginalProductValues();
                CheckChanges.StoreOriginalVariantValues();
                CheckChanges.ClearOverallChanges();
                CheckChanges.IsDisableChangeChecking = false;
            }
            UpdateProductVariantHeaderData();
        }

        /// <summary>
        /// Writes the current variant's material colours, when they were changed, into the
        /// product and into the variant (a product in sizing mode 2) or all its variants (the
        /// other modes, whose variants share the product's model).
        /// </summary>
        private void WriteMaterials(ProductVM productVM)
        {
            VariantVM variantVM = productVM.CurrentVariantVM;
            if (variantVM?.MaterialVMs == null || variantVM.MaterialVMs.Count == 0 || !CheckChanges.IsMaterialPropertiesModified)
            {
                return;
            }

            CqmdMaterialProperties[] materials = variantVM.MaterialVMs.Select(x => MaterialVM.ConvertToMaterialProp(x.CQmdMaterialColor)).ToArray();
            IEnumerable<BaseElement> elements = productVM.Product.IsSModeTwo()
                ? new BaseElement[] { variantVM.Variant }
                : productVM.Product.Variants.Cast<BaseElement>().Prepend(productVM.Product);
            foreach (BaseElement element in elements)
            {
                if (element.TryGetAttribute(VariantVM.MaterialsAttributeName, out ProductAttribute materialAttribute))
                {
                    materialAttribute.SetValue(materials);
                }
            }
        }

        /// <summary>
        /// Saves the product with all its variants. save runs the product's update before saving;
        /// saveImages renders its picture in the list again; saveClassCode first writes the code
        /// structure being edited into the product.
        /// </summary>
        public void SaveProductWithVariants(Product product, bool save = true, bool saveImages = true, bool saveClassCode = false)
        {
            if (saveClassCode && CurrentProductVM?.Product == product && CurrentProductVM.CurrentVariantVM is CodeStructVariantVM codeStructVariantVM
                && codeStructVariantVM.CodeStructVM != null)
            {
                codeStructVariantVM.CodeStructVM.EncodeCodeStructString();
            }

            QbController.SaveProduct(product, save, true);
            isDraftPending = true;

            if (saveImages && MainV != null)
            {
                ProductVM productVM = ProductVMs.FirstOrDefault(x => x.Product.ID == product.ID);
                if (productVM != null)
                {
                    CImageManager.Instance.ChangeProductImage(productVM, product.ClassID);
                }
            }
        }

        /// <summary>
        /// Drops the current product's edits: its values go back to those read or last saved.
        /// </summary>
        public void CancelCmdExecute()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            CheckChanges.IsDisableChangeChecking = true;
            CheckChanges.ReturnToOriginalValues();
            CheckChanges.StoreOriginalProductValues();
            CheckChanges.StoreOriginalVariantValues();
            CheckChanges.ClearOverallChanges();
            CheckChanges.IsDisableChangeChecking = false;
            CheckChanges.IsValid = true;
            UpdateProductVariantHeaderData();
            ViewLoader?.LoadModellingView(productVM.CurrentVariantVM != null);
        }

        /// <summary>
        /// When the current product has unsaved edits, asks whether to save them; they are saved
        /// (if valid) or dropped.
        /// </summary>
        public void AskForSave()
        {
            if (!IsModified || CurrentProductVM == null)
            {
                return;
            }

            if (Confirm(ConfirmQuestion.SAVE_CHANGES) && CheckChanges.IsValid)
            {
                SaveChangesCmdExecute(null);
            }
            else
            {
                CancelCmdExecute();
            }
        }

        #endregion

        #region Adding and removing

        /// <summary>
        /// A new id for a product or variant.
        /// </summary>
        private static string NewElementId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 30);
        }

        /// <summary>
        /// Asks the question over the main window; true when the user accepts.
        /// </summary>
        public bool Confirm(ConfirmQuestion question)
        {
            var dialog = new ConfirmRemoveDialogV(question, true);
            PositionDialog(dialog);
            return dialog.ShowDialog() == true;
        }

        /// <summary>
        /// Adds a product to the current class: from the template database of the database
        /// location when templates are in use and it has one for the class, otherwise from the
        /// class's template after asking what kind of product it is. The new product is opened.
        /// </summary>
        public void CreateProductCmdExecute()
        {
            if (CurrentClass == null || QbController == null || IsThirdPartyProduct)
            {
                return;
            }

            AskForSave();
            uint classId = CurrentClass.QbaseClass;
            Product product = CreateProductFromTemplate(classId, out bool isCancelled, out bool isOnly3DUsed);
            if (isCancelled)
            {
                return;
            }

            bool isTemplateUsed = product != null;
            if (product == null)
            {
                product = new ProductFactory().GetProductTemplate(classId);
                if (!AskProductKind(product))
                {
                    return;
                }
                product.SetSizingMode();
                product.ProductSpecificInitializationOnCreate(true, QbController);
            }

            string code = MCCommonUtils.IncrementNumberUntilUnique(
                ProductVMs.Select(x => x.Product.Attributes["ProductCodeALL"].GetValue<string>()).ToList(), CurrentClass.ShortText);
            product.ID = NewElementId();
            product.Name = code;
            product.Attributes["ProductCodeALL"].SetValue(code);
            if (!QbController.CreateProduct(product, true))
            {
                return;
            }
            isDraftPending = true;

            ProductVM productVM = GetProductViewModel(product, classId);
            ProductVMs.Add(productVM);
            NotifyProductCount(true);
            SelectProduct(productVM);
            if (MainV != null)
            {
                CImageManager.Instance.ChangeProductImage(productVM, classId);
            }

            product.TryGetAttribute(nameof(Properties.Settings.Default.AttributeID_Model_Attachement), out ProductAttribute qmodelAttribute);
            TelemetryWrapper.SendEvent(MCTelemetryEvents.MagiCreateProductCreateEventName, new MCTelemetryEvents.MagiCreateProductCreateEvent
            {
                MagiCreateVersion = App.MagiCreateVersion,
                ProductClass = MCCommonUtils.GetQbaseClassName(classId),
                ProductCode = code,
                QmodelID = qmodelAttribute?.GetValue<string>(),
                TemplateUsed = isTemplateUsed,
                Only3DUsed = isOnly3DUsed
            });
        }

        /// <summary>
        /// Asks what kind of product is created where the class has kinds: the fan's system, the
        /// device type of other pipe components, other valves and sewer devices, and whether an air
        /// terminal device or duct component has one variant or a range of sizes. False when the
        /// user cancels.
        /// </summary>
        private bool AskProductKind(Product product)
        {
            switch (product.ClassID)
            {
                case 4277825:
                    var fanTypeSelectionVM = new DuctFanTypeSelectionVM();
                    var fanTypeDialog = new DuctFanTypeSelectionDialogV(fanTypeSelectionVM);
                    PositionDialog(fanTypeDialog);
                    if (fanTypeDialog.ShowDialog() != true)
                    {
                        return false;
                    }
                    FanDeviceType = fanTypeSelectionVM.SelectedDeviceType;
                    ((FanProduct)product).FanDeviceType = fanTypeSelectionVM.SelectedDeviceType;
                    return true;

                case 5724232:
                    Enum componentType = AskDeviceType(OtherPipeComponentProductVM.DeviceTypeDictionary, OtherPipeComponentProductVM.DefaultDeviceType);
                    if (componentType == null)
                    {
                        return false;
                    }
                    ((OtherPipeComponentProduct)product).DeviceType = (OtherPipeComponentProduct.ComponentDeviceType)componentType;
                    return true;

                case 6248008:
                    Enum valveType = AskDeviceType(OtherValveProductVM.DeviceTypeDictionary, OtherValveProductVM.DefaultDeviceType);
                    if (valveType == null)
                    {
                        return false;
                    }
                    var otherValveProduct = (OtherValveProduct)product;
                    otherValveProduct.Attributes["Shape"].SetValue(new List<short> { otherValveProduct.DeviceTypeDictionary[(OtherValveProduct.ValveDeviceType)valveType] });
                    otherValveProduct.DeviceType = (OtherValveProduct.ValveDeviceType)valveType;
                    return true;

                case 5719635:
                    Enum sewerType = AskDeviceType(SewerDeviceProductVM.DeviceTypeDictionary, SewerDeviceProductVM.DefaultDeviceType);
                    if (sewerType == null)
                    {
                        return false;
                    }
                    ((SewerDeviceProduct)product).DeviceType = (SewerDeviceProduct.SewerDeviceType)sewerType;
                    return true;

                case uint id when AirTerminalDeviceClassIds.Contains(id) || DuctComponentClassIds.Contains(id):
                    var sizingModeDialog = new SizingModeSelectionDialogV();
                    PositionDialog(sizingModeDialog);
                    bool isSizeRange = sizingModeDialog.ShowDialog() == true;
                    if (product.TryGetAttribute(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), out ProductAttribute sizingMode))
                    {
                        sizingMode.SetValue<short>(isSizeRange ? (short)5 : (short)2);
                    }
                    return true;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Asks for a device type; null when the user cancels.
        /// </summary>
        private Enum AskDeviceType(Dictionary<Enum, string> deviceTypes, Enum defaultDeviceType)
        {
            var deviceTypeSelectionVM = new DeviceTypeSelectionVM(deviceTypes, defaultDeviceType);
            var dialog = new DeviceTypeSelectionDialogV(deviceTypeSelectionVM);
            PositionDialog(dialog);
            return dialog.ShowDialog() == true ? deviceTypeSelectionVM.SelectedDeviceType : null;
        }

        /// <summary>
        /// With templates in use, the template product of the class from the template database of
        /// the database location (its first .qpd file holding one): the user picks its variants
        /// and whether its technical data are taken, and gets a copy with its 3D models. Null when
        /// templates are not in use or there is no template; isCancelled when the user cancels.
        /// </summary>
        private Product CreateProductFromTemplate(uint classId, out bool isCancelled, out bool isOnly3DUsed)
        {
            isCancelled = false;
            isOnly3DUsed = false;
            if (DatabaseDefaultsDialogVM.LocalDatabase || string.IsNullOrEmpty(SelectedDatabaseLocation) || !Directory.Exists(SelectedDatabaseLocation))
            {
                return null;
            }

            foreach (string templateFile in Directory.GetFiles(SelectedDatabaseLocation, "*.qpd").OrderBy(x => x))
            {
                var templateQbaseFile = new Qbase.CQbaseFile();
                templateQbaseFile.openDatabase(App.PluginDataFolder + "\\MagiQpd.ddq", templateFile, false);
                var templateController = new QbaseController(templateQbaseFile, new MCErrorHandler());
                Product template = templateController.ReadLightProducts(classId).FirstOrDefault();
                if (template == null)
                {
                    templateQbaseFile.closeDatabase();
                    continue;
                }

                templateController.ReadProduct(classId, template.ID, template, true);
                var templateSelectionVM = new TemplateSelectionVM(template);
                var dialog = new TemplateSelectionDialogV(templateSelectionVM);
                PositionDialog(dialog);
                if (dialog.ShowDialog() != true)
                {
                    templateQbaseFile.closeDatabase();
                    isCancelled = true;
                    return null;
                }

                var unselectedNames = templateSelectionVM.Variants.Where(x => !x.IsSelected).Select(x => x.Name).ToList();
                template.Variants.RemoveAll(x => unselectedNames.Contains(x.Name));
                var ignoredDatasets = templateSelectionVM.IsTechnicalDataSelected ? new List<MCDatabaseController.Dataset>() : new List<MCDatabaseController.Dataset> { MCDatabaseController.Dataset.Tec };
                Product product = template.Clone(null, null, ignoredDatasets);
                product.Variants.ForEach(x => x.ID = NewElementId());
                QbController.CopyAttachmentsFrom(templateQbaseFile, classId, GetUserDeviceType(template), false);
                templateQbaseFile.closeDatabase();
                isOnly3DUsed = !templateSelectionVM.IsTechnicalDataSelected;
                return product;
            }
            return null;
        }

        /// <summary>
        /// Adds a variant to the current product (in sizing mode 2) and opens it.
        /// </summary>
        private void CreateVariantCmdExecute()
        {
            ProductVM productVM = CurrentProductVM;
            if (!IsCreateVariantEnabled)
            {
                return;
            }

            Product product = productVM.Product;
            if (product.Variants.Count >= MaximumNumberOfVariants)
            {
                Confirm(ConfirmQuestion.MAXIMUM_AMOUNT_OF_VARIANTS_REACHED);
                return;
            }

            AskForSave();
            Variant variant = new VariantFactory().GetVariantTemplate(product.ClassID, product);
            string code = MCCommonUtils.IncrementNumberUntilUnique(
                product.Variants.Select(x => x.Attributes["ProductCodeALL"].GetValue<string>()).ToList(), App.LocalStr("DefaultText_NewVariant"));
            variant.ID = NewElementId();
            variant.Name = code;
            variant.Attributes["ProductCodeALL"].SetValue(code);
            product.Variants.Add(variant);
            product.SetQModelParams(variant);
            QbController.SaveVariant(variant, true);
            isDraftPending = true;

            var variantLightVM = new VariantLightVM(variant, this);
            productVM.VariantLightVMs.Add(variantLightVM);
            productVM.VariantVMs.Add(GetVariantViewModel(variant));
            productVM.CurrentVariantLightVM = variantLightVM;
        }

        /// <summary>
        /// Removes, after confirmation, the selected variants of the current product (sizing mode
        /// 2), or else the selected products.
        /// </summary>
        private void RemoveCurrentProductCmdExecute()
        {
            ProductVM productVM = CurrentProductVM;
            if (IsThirdPartyProduct)
            {
                return;
            }

            if (productVM != null && productVM.Product.IsSModeTwo() && (IsMultipleVariantsSelected || productVM.CurrentVariantLightVM != null))
            {
                List<VariantLightVM> variants = IsMultipleVariantsSelected ? SelectedVariantVMs.ToList() : new List<VariantLightVM> { productVM.CurrentVariantLightVM };
                ConfirmQuestion variantQuestion = variants.Count == productVM.VariantLightVMs.Count ? ConfirmQuestion.REMOVE_ALL_VARIANTS
                    : variants.Count > 1 ? ConfirmQuestion.REMOVE_SELECTED_VARIANTS : ConfirmQuestion.REMOVE_VARIANT;
                if (!Confirm(variantQuestion))
                {
                    return;
                }

                CheckChanges.ClearOverallChanges();
                productVM.CurrentVariantLightVM = null;
                foreach (VariantLightVM variantLightVM in variants)
                {
                    QbController.RemoveProduct(variantLightVM.Variant);
                    productVM.Product.Variants.Remove((Variant)variantLightVM.Variant);
                    productVM.VariantLightVMs.Remove(variantLightVM);
                    productVM.VariantVMs.Where(x => x.Variant == variantLightVM.Variant).ToList().ForEach(x => productVM.VariantVMs.Remove(x));
                }
                isDraftPending = true;
                IsMultipleVariantsSelected = false;
                SelectedVariantVMs = new ObservableCollection<VariantLightVM>();
                if (MainV != null)
                {
                    CImageManager.Instance.ChangeProductImage(productVM, productVM.Product.ClassID);
                }
                ViewLoader?.LoadModellingView(false);
                return;
            }

            List<ProductVM> products = ProductsToActOn();
            if (products.Count == 0 || !Confirm(products.Count > 1 ? ConfirmQuestion.REMOVE_SELECTED_PRODUCTS : ConfirmQuestion.REMOVE_PRODUCT))
            {
                return;
            }

            CheckChanges.ClearOverallChanges();
            CurrentProductVM = null;
            foreach (ProductVM removed in products)
            {
                QbController.RemoveProduct(removed.Product);
                ProductVMs.Remove(removed);
            }
            isDraftPending = true;
            IsMultipleProductsSelected = false;
            SelectedProductVMs = new List<ProductVM>();
            NotifyProductCount(true);
        }

        #endregion

        #region Product jobs

        /// <summary>
        /// The products the product list's jobs act on: the selected ones, or the current one.
        /// </summary>
        private List<ProductVM> ProductsToActOn()
        {
            return IsMultipleProductsSelected ? SelectedProductVMs.ToList()
                : CurrentProductVM != null ? new List<ProductVM> { CurrentProductVM } : new List<ProductVM>();
        }

        /// <summary>
        /// Copies the selected products as many times as the copy dialog says, within their class
        /// or (for the classes that allow it) into another class. The last copy made in the
        /// current class is opened.
        /// </summary>
        private void CopyProductsCmdExecute()
        {
            List<ProductVM> products = ProductsToActOn();
            if (products.Count == 0 || QbController == null)
            {
                return;
            }

            AskForSave();
            var copyDialogVM = new CopyDialogVM(products[0], products.Count == 1);
            var dialog = new CopyDialogV(copyDialogVM);
            PositionDialog(dialog);
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            ProductVM lastCopy = null;
            for (int i = 0; i < dialog.NumberOfCopies; i++)
            {
                foreach (ProductVM productVM in products)
                {
                    lastCopy = CopyManager.Instance.CopySingleProduct(productVM, copyDialogVM) ?? lastCopy;
                }
            }
            isDraftPending = true;
            NotifyProductCount(true);
            if (lastCopy != null && ProductVMs.Contains(lastCopy))
            {
                SelectProduct(lastCopy);
            }
        }

        /// <summary>
        /// Copies the current variant into its product (in sizing mode 2; the product of another
        /// mode is copied whole) and opens the copy.
        /// </summary>
        private void CopyVariantCmdExecute()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM?.CurrentVariantVM == null)
            {
                return;
            }

            AskForSave();
            VariantLightVM copy = CopyManager.Instance.CopySingleVariant(productVM);
            isDraftPending = true;
            if (copy != null)
            {
                productVM.CurrentVariantLightVM = copy;
            }
            else
            {
                NotifyProductCount(true);
            }
        }

        /// <summary>
        /// Exports the selected products to a spreadsheet with the datasets the user picks.
        /// </summary>
        private void ExportProductsCmdExecute()
        {
            if (QbController == null)
            {
                return;
            }

            AskForSave();
            var exportDialogVM = new ExportDialogVM(this, ProductsToActOn().Select(x => x.Product).ToList());
            var dialog = new ExportDialogV(exportDialogVM);
            PositionDialog(dialog);
            if (dialog.ShowDialog() == true)
            {
                exportDialogVM.Export(dialog.NumberOfEmptyRows);
            }
        }

        /// <summary>
        /// Shows the database's product groups; OK saves the dialog's changes, and the products
        /// of the current class, whose groups may have changed, are read again. Cancel drops them.
        /// </summary>
        private void GroupingCmdExecute()
        {
            if (CurrentClass == null || QbController == null)
            {
                return;
            }

            AskForSave();
            var groupingDialogVM = new GroupingDialogVM(this);
            var dialog = new GroupingDialogV(groupingDialogVM);
            PositionDialog(dialog);
            if (dialog.ShowDialog() == true)
            {
                groupingDialogVM.SaveChanges();
                ReloadCurrentClass();
            }
        }

        /// <summary>
        /// Replaces a 3D geometry of the current class by another in the products chosen, each
        /// shown in its preview; the products are then read again.
        /// </summary>
        private void Update3DGeometryCmdExecute()
        {
            if (CurrentClass == null || QbController == null)
            {
                return;
            }

            AskForSave();
            var previewFrom = new Product3DGeometryV(this, true, false);
            var previewTo = new Product3DGeometryV(this, true, false);
            var dialog = new Update3DGeometryV(new Update3DGeometryVM(this)
            {
                Selection3DGeometryVMFrom = previewFrom.Product3DGeometryVM,
                Selection3DGeometryVMTo = previewTo.Product3DGeometryVM
            });
            dialog.SelectQmodelGridFrom.Children.Add(previewFrom);
            dialog.SelectQmodelGridTo.Children.Add(previewTo);
            PositionDialog(dialog);
            if (dialog.ShowDialog() == true)
            {
                ReloadCurrentClass();
            }
        }

        /// <summary>
        /// Shows the additional data of the variant shown (of a product in sizing mode 2) or else
        /// of the current product.
        /// </summary>
        private void OpenAdditionalDataCmdExecute()
        {
            ProductVM productVM = CurrentProductVM;
            if (productVM == null)
            {
                return;
            }

            BaseElement element = productVM.Product.IsSModeTwo() && productVM.CurrentVariantVM != null
                ? (BaseElement)productVM.CurrentVariantVM.Variant
                : productVM.Product;
            var dialog = new AdditionalDataV(new AdditionalDataVM(this, element));
            PositionDialog(dialog);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the descriptions (and for the product the market-area codes and web links) of
        /// the current product or variant; they are edited in place and saved with the product's
        /// other edits. Cancel drops the edits made in the dialog.
        /// </summary>
        private void OpenDescriptionsCmdExecute(bool isVariant)
        {
            if (CurrentProductVM == null || (isVariant && CurrentProductVM.CurrentVariantVM == null))
            {
                return;
            }

            AskForSave();
            Window dialog = isVariant ? new VariantDescriptionsV(this) : (Window)new ProductMarketAreaCodesWeblinksV(this);
            PositionDialog(dialog);
            if (dialog.ShowDialog() != true)
            {
                CancelCmdExecute();
            }
        }

        #endregion
    }

    /// <summary>
    /// What MainVM.SaveChangesCmdExecute saves.
    /// </summary>
    public enum SaveChanges
    {
        /// <summary>
        /// The product's own attributes.
        /// </summary>
        Attributes = 1
    }
}
