/*
 * Fills the main window's detail and technical areas with class-specific WPF views each time the
 * modelling view is loaded. LoadModellingView reads the current class id from MainVM and empties
 * the MainV grids and the variant 3D grids it stored last time. It then adds either a product
 * layout or a variant layout. Three private switch methods map a class id to the product details,
 * variant basic details and variant details views, and some branches also test the current
 * product's sizing mode. Shared 3D geometry views owned by MainVM move into each new layout, so
 * clearing must come before adding.
 */
using GarnoNex.Utils.TemplateSelectors;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.AccessPanel;
using GarnoNex.Views.Accessories;
using GarnoNex.Views.AirTerminalDevices;
using GarnoNex.Views.BalancingValves;
using GarnoNex.Views.CableTrayAndConduitFittings;
using GarnoNex.Views.ClimateBeams;
using GarnoNex.Views.CombinationBoxes;
using GarnoNex.Views.Components;
using GarnoNex.Views.DistributionBox;
using GarnoNex.Views.DuctSeriesAndFittings;
using GarnoNex.Views.Electricals;
using GarnoNex.Views.ExternalWell;
using GarnoNex.Views.Fan;
using GarnoNex.Views.FanCoil;
using GarnoNex.Views.Gas;
using GarnoNex.Views.GeneralViews;
using GarnoNex.Views.Manifold;
using GarnoNex.Views.OtherDevice;
using GarnoNex.Views.OtherPipeComponents;
using GarnoNex.Views.OtherValve;
using GarnoNex.Views.PipeComponents;
using GarnoNex.Views.PipeSeriesAndFittings;
using GarnoNex.Views.Pump;
using GarnoNex.Views.Radiators;
using GarnoNex.Views.RadiatorValves;
using GarnoNex.Views.Shunt;
using GarnoNex.Views.SewerComponent;
using GarnoNex.Views.SewerDevice;
using GarnoNex.Views.Sprinkler;
using GarnoNex.Views.Substation;
using GarnoNex.Views.ThreePortValve;
using GarnoNex.Views.VenturiValve;
using GarnoNex.Views.WaterDevice;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Main view loader - handles loading different views based on product class
    /// </summary>
    public class ViewLoader
    {
        /// <summary>
        /// Main window whose DetailsGrid and TechnicalGrid receive the generated views.
        /// </summary>
        private GarnoNex.Views.GeneralViews.MainV mainV;
        /// <summary>
        /// Supplies the current class and product and owns the shared 3D geometry views that are
        /// moved into each new layout; most view constructors also receive it.
        /// </summary>
        private GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM;
        private TabItem currentTabItem;
        /// <summary>
        /// Grid inside the last variant details view that hosts Vari3DGeometryV. It is kept so the
        /// next load can empty it and release that shared view before the view is added again.
        /// </summary>
        private Grid currentVariantGrid;
        /// <summary>
        /// Counterpart of currentVariantGrid for Vari3DGeometryServiceAreaV, kept for the same
        /// reason.
        /// </summary>
        private Grid currentVariantServiceAreaGrid;
        /// <summary>
        /// Collects fatal errors for class ids that the switch methods do not recognise.
        /// </summary>
        private MCErrorHandler eh;

        public ViewLoader(GarnoNex.Views.GeneralViews.MainV mainV, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM)
        {
            this.mainV = mainV;
            this.mainVM = mainVM;
            currentTabItem = null;
            eh = new MCErrorHandler();
        }

        /// <summary>
        /// Loads the modelling view based on the current product class and variant state
        /// </summary>
        public void LoadModellingView(bool isVariant)
        {
            // Without the main window there is nowhere to place views, so nothing is cleared or
            // loaded.
            if (mainV == null)
                return;

            // Get the current class ID safely
            uint qBaseClass = 0;
            // With no current class the id stays 0, which the first check in each branch below
            // excludes from the not-possible-yet placeholder.
            if (mainVM.CurrentClass != null)
                qBaseClass = mainVM.CurrentClass.QbaseClass;

            // Clear existing content
            mainV.DetailsGrid.Children.Clear();
            mainV.TechnicalGrid.Children.Clear();

            // Clear tab content if needed
            if (currentTabItem != null)
                currentTabItem.Content = null;

            // Clear variant grids if they exist
            if (currentVariantGrid != null)
                currentVariantGrid.Children.Clear();

            // These grids belong to the previous variant view, which is no longer shown but may
            // still hold the shared variant 3D views.
            if (currentVariantServiceAreaGrid != null)
                currentVariantServiceAreaGrid.Children.Clear();

            // Load appropriate view
            if (!isVariant)
            {
                // Product view
                if (!MCCommonUtils.IsSupportedClass(qBaseClass) && qBaseClass != 0)
                {
                    // Known but unsupported classes get a placeholder view. An id of 0 skips the
                    // placeholder, so an empty selection leaves both grids blank unless
                    // IsSupportedClass accepts 0.
                    mainV.DetailsGrid.Children.Add(new ModelingNotPossibleYetV());
                }
                else if (MCCommonUtils.IsSupportedClass(qBaseClass))
                {
                    // Add product details view
                    if (mainVM.CurrentProductVM != null)
                    {
                        // Product details are added only when a product is selected.
                        // GetProductDetailsV depends on that for the component ids, which read
                        // CurrentProductVM.Product.
                        mainV.DetailsGrid.Children.Add(GetProductDetailsV(qBaseClass));
                        // Prod3DGeometryV can be added here only because TechnicalGrid was emptied
                        // above, which detached it from any earlier parent.
                        mainV.TechnicalGrid.Children.Add(mainVM.Prod3DGeometryV);
                    }
                }
            }
            else
            {
                // Variant view
                if (!MCCommonUtils.IsSupportedClass(qBaseClass) && qBaseClass != 0)
                {
                    // Same placeholder rule as the product branch: an unsupported non-zero id
                    // shows ModelingNotPossibleYetV and nothing else.
                    mainV.DetailsGrid.Children.Add(new ModelingNotPossibleYetV());
                }
                else if (MCCommonUtils.IsSupportedClass(qBaseClass))
                {
                    // Add variant basic details
                    mainV.DetailsGrid.Children.Add(GetVariantBasicDetailsV(qBaseClass));

                    // Add variant details
                    Control variantDetailsV = GetVariantDetailsV(qBaseClass);
                    // The result is typed as Control so that FindName can search the view's XAML
                    // namescope for the named parts below.
                    mainV.TechnicalGrid.Children.Add(variantDetailsV);

                    // The 3D hosts sit inside a nested user control named GeometryAndParams. For
                    // views without it, such as the empty Control returned for id 0 or an unknown
                    // id, both grid fields keep the grids stored by the previous load, which were
                    // already emptied above.
                    UserControl geometryAndParams = variantDetailsV.FindName("GeometryAndParams") as UserControl;
                    if (geometryAndParams != null)
                    {
                        // Both grids are remembered so the next LoadModellingView call can detach
                        // the shared 3D views from them.
                        currentVariantGrid = geometryAndParams.FindName("D3GeometryForVariant") as Grid;
                        currentVariantServiceAreaGrid = geometryAndParams.FindName("D3GeometryForVariantServiceArea") as Grid;
                    }


                    // Add 3D geometry views
                    if (currentVariantGrid != null)
                        currentVariantGrid.Children.Add(mainVM.Vari3DGeometryV);

                    // Each host grid is optional, so a view that names only one of them receives
                    // only the matching 3D view.
                    if (currentVariantServiceAreaGrid != null)
                        currentVariantServiceAreaGrid.Children.Add(mainVM.Vari3DGeometryServiceAreaV);
                }
            }
        }

        /// <summary>
        /// Gets the appropriate product details view based on class ID
        /// </summary>
        private UIElement GetProductDetailsV(uint classId)
        {
            // Ids that share a view are stacked as case labels. The bool passed to
            // GeneralProductDetailsV and CableTrayProductDetailsV is fixed per group. For example,
            // 4474177 falls into the four-label group and returns ATDProductDetailsV built with
            // mainVM.
            switch (classId)
            {
                // Fan Coil
                case 4408899:  // Fan Coils
                    return new FanCoilProductDetailsV(mainVM);

                // Fan
                case 4277825:  // Fans
                    return new FanProductDetailsV(mainVM);

                // Air Terminal Devices
                case 4474177:
                case 4476737:
                case 4477761:
                case 5784897:
                    return new ATDProductDetailsV(mainVM);

                case 4342595:
                    return new GeneralProductDetailsV(mainVM, false);

                // Components
                case 4474433:
                case 4610113:
                case 5462081:
                case 5724225:
                    // These ids get the Mode45 layout when IsNotSModeTwo is true for the current
                    // product, and otherwise GeneralProductDetailsV with false. The product is
                    // read without a null check; the caller has already confirmed that
                    // CurrentProductVM is set.
                    if (mainVM.CurrentProductVM.Product.IsNotSModeTwo())
                        return new Mode45GeneralProductDetailsV(mainVM);
                    return new GeneralProductDetailsV(mainVM, false);

                // Radiators
                case 4477527:
                case 5392456:
                    return new Mode45GeneralProductDetailsV(mainVM);

                // Classes that use Mode 0 Product Details V
                case 4408129:
                case 4342852:
                case 4409160:
                case 5457736:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5719635:
                    return new Mode0GeneralProductDetailsV(mainVM);

                // Manifold
                case 4607304:  // Manifold
                    return new ManifoldProductDetailsV(mainVM);

                // Pump
                case 5591112:
                    // PumpProductDetailsV is the only view in this switch built without mainVM.
                    return new PumpProductDetailsV();

                // Sewers
                case 5721939:
                    return new OtherSewerDeviceProductV(mainVM);

                // 0-Modes
                case 4479048:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5264215:  // Sprinkler
                    return new SprinklerProductDetailsV(mainVM);

                // Radiator Valve
                case 4411976:
                case 5396040:
                    return new RadiatorValveProductDetailsV(mainVM);

                case 5460808:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5461576:
                    return new GeneralProductDetailsV(mainVM, false);

                case 5527126:  // Venturi Valve
                    return new GeneralProductDetailsV(mainVM, false);

                case 5920328:  // Balancing Valve
                    return new BalancingValveProductDetailsV(mainVM);

                // Water Device
                case 4478807:  // Water Device
                    return new WaterDeviceProductDetailsV(mainVM);

                // Shunt
                case 5591880:  // Shunt
                    return new ShuntProductDetailsV(mainVM);

                // Pipe Components
                case 5724232:
                    return new OtherPipeComponentsProductDetailsV(mainVM);

                // Other Valve
                case 6248008:
                    return new OtherValveProductDetailsV(mainVM);

                // Three Port Valve
                case 5649224:
                case 5655895:
                    return new ThreePortValveProductDetailsV(mainVM);

                case 5724243:
                case 5654344:
                    return new GeneralProductDetailsV(mainVM, false);

                // Pipe Series and Fittings
                case 5260880:
                case 6242882:
                case 6242896:
                case 6242899:
                case 6244930:
                case 6244944:
                case 6244947:
                case 6245968:
                case 6245971:
                case 6246210:
                case 6246224:
                case 6246227:
                case 6246466:
                case 6246480:
                case 6246483:
                case 6246978:
                case 6246992:
                case 6246995:
                case 6247234:
                case 6247490:
                case 6247504:
                case 6247507:
                case 6248514:
                case 6248528:
                case 6248531:
                case 6248770:
                case 6248784:
                case 6248787:
                    // These pipe series ids pass true, while 6243394, 6243408 and 6243411 just
                    // below pass false to the same view.
                    return new GeneralProductDetailsV(mainVM, true);

                case 6243394:
                case 6243408:
                case 6243411:
                    return new GeneralProductDetailsV(mainVM, false);

                // Cable Tray and Conduit Fittings
                case 4346947:
                case 4871235:
                case 5395523:
                case 5461059:
                case 5526595:
                case 5657667:
                case 5788739:
                    return new CableTrayProductDetailsV(mainVM, true);

                // Electrical-related
                case 3158321:
                case 3158577:
                case 3158833:
                case 3159089:
                case 3159345:
                case 3159601:
                // 3159857 shares the electrical product view here but gets CombinationBoxDetailsV
                // in GetVariantDetailsV.
                case 3159857:
                case 3160369:
                case 3488049:
                    return new ElectricalProductDetailsV(mainVM);   // Electrical

                case 5521987:
                case 5522243:
                case 5524035:
                case 5526083:
                case 5526339:
                case 6247491:
                    return new GeneralProductDetailsV(mainVM, true);

                case 3158579:
                case 3158835:
                case 3159091:
                case 3159347:
                case 3159603:
                case 3159859:
                case 3160371:
                case 3225395:
                case 3290931:
                case 3356467:
                case 3422003:
                case 3485747:
                case 3487027:
                case 3487283:
                    return new ElectricalProductDetailsV(mainVM);

                case 5522241:
                case 5526342:
                    return new AccessoriesProductDetailsV(mainVM);   // Accessories

                default:
                    // An unknown id is logged as a fatal error, and a bare UIElement is returned
                    // so that DetailsGrid.Children.Add still receives a non-null element.
                    eh.AddFatalError(new PException("Unknown class id: " + classId.ToString()));
                    return new UIElement();
            }
        }

        /// <summary>
        /// Gets the appropriate variant basic details view based on class ID
        /// </summary>
        private Control GetVariantBasicDetailsV(uint classId)
        {
            // This check only logs an error and the switch still runs. An unsupported id with no
            // label below therefore reaches default and gets VariantBasicDetailsV.
            if (!MCCommonUtils.IsSupportedClass(classId))
                eh.AddFatalError(new PException("Unknown class id in GetVariantBasicDetailsV method: " + classId.ToString()));

            // C# tests explicit case labels before default wherever default is written, so the
            // default here catches only ids that have no label in this switch. For example,
            // 4408899 has no label and gets VariantBasicDetailsV through default, while 4408129
            // gets the same view through its own label.
            switch (classId)
            {
                // Id 0 breaks out of the switch to the empty Control returned after it; this
                // switch logs nothing for 0.
                case 0:
                    break;

                default:
                    return new VariantBasicDetailsV(mainVM);

                // Electrical related
                case 3158321:
                case 3158577:
                case 3158833:
                case 3159089:
                case 3159345:
                case 3159601:
                case 3159857:
                case 3160369:
                case 3488049:
                    return new ElectricalVariantBasicDetailsV(mainVM);

                // Series And Fittings
                case 4346947:
                case 4871235:
                case 5395523:
                case 5461059:
                case 5521987:
                case 5522243:
                case 5526339:
                case 5526595:
                case 5657667:
                case 5788739:
                case 6247491:
                    return new SeriesAndFittingsBasicDetailsV(mainVM);

                // Several ids reuse product detail views as their variant basic details, namely
                // Mode0GeneralProductDetailsV, ManifoldProductDetailsV, SprinklerProductDetailsV
                // and ShuntProductDetailsV.
                case 5457736:
                case 4409160:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 4607304:
                    return new ManifoldProductDetailsV(mainVM);

                case 5719635:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5264215:
                    return new SprinklerProductDetailsV(mainVM);

                case 5524035:
                case 5526083:
                    return new SeriesAndFittingsBasicDetailsV(mainVM);

                case 4477527:
                case 5392456:
                    // Both radiator ids share RadiatorsProductDetailsV here, although
                    // GetVariantDetailsV gives them different views.
                    return new RadiatorsProductDetailsV(mainVM);

                case 4479048:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 4478807: // Water Device
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5460808:
                    return new Mode0GeneralProductDetailsV(mainVM);

                case 5591880: // Shunt
                    return new ShuntProductDetailsV(mainVM);

                case 4277825: // Fan
                    // When IsNotSModeTwo is true the fan product view doubles as the variant basic
                    // view, and otherwise the generic view is used. CurrentProductVM must be set,
                    // or the property read throws NullReferenceException.
                    if (mainVM.CurrentProductVM.Product.IsNotSModeTwo())
                        return new FanProductDetailsV(mainVM);
                    return new VariantBasicDetailsV(mainVM);

                case 4474177:
                case 4474433:
                case 4476737:
                case 4477761:
                case 4610113:
                case 5462081:
                case 5724225:
                case 5784897:

                    // These ids branch on sizing mode. When IsSizingMode3Or4Or5 is true they get
                    // ComponentsProductDetailsV, and any other mode gets the generic
                    // VariantBasicDetailsV.
                    MCDatabaseController.Models.Product selectedProd = mainVM.CurrentProductVM.Product;

                    if (selectedProd.IsSizingMode3Or4Or5())
                        return new ComponentsProductDetailsV(mainVM);
                    else
                        return new VariantBasicDetailsV(mainVM);

                case 4408129:
                    return new VariantBasicDetailsV(mainVM);

                case 4342852:
                    return new Mode0GeneralProductDetailsV(mainVM);

                // Mode 0 and Above
                case 6242882:
                case 6243394:
                case 6244930:
                case 6246210:
                case 6246466:
                case 6246978:
                case 6247234:
                case 6247490:
                case 6248514:
                case 6248770:
                    // The Series And Fittings ids are split over two label lists, but both lists
                    // return the same view.
                    return new SeriesAndFittingsBasicDetailsV(mainVM);  // Series And Fittings

                case 5260880:
                case 6242896:
                case 6242899:
                case 6243408:
                case 6243411:
                case 6244944:
                case 6244947:
                case 6245968:
                case 6245971:
                case 6246224:
                case 6246227:
                case 6246480:
                case 6246483:
                case 6246992:
                case 6246995:
                case 6247504:
                case 6247507:
                case 6248528:
                case 6248531:
                case 6248784:
                case 6248787:
                    return new SeriesAndFittingsBasicDetailsV(mainVM);  // Series And Fittings

                case 3158579:
                case 3158835:
                case 3159091:
                case 3159347:
                case 3159603:
                case 3159859:
                case 3160371:
                case 3225395:
                case 3290931:
                case 3356467:
                case 3422003:
                case 3485747:
                case 3487027:
                case 3487283:
                    return new ElectricalVariantBasicDetailsV(mainVM);
            }

            // Only case 0 reaches this line, because every other path, default included, returns
            // inside the switch.
            return new Control();
        }

        /// <summary>
        /// Gets the appropriate variant details view based on class ID
        /// </summary>
        private Control GetVariantDetailsV(uint classId)
        {
            // The caller searches the returned view for a GeometryAndParams part to host the
            // variant 3D views. Every path returns a non-null Control, so FindName can always be
            // called on the result.
            switch (classId)
            {
                case 0:
                    // Id 0 returns an empty Control without logging, unlike unknown ids, which
                    // reach the error after the switch.
                    return new Control();

                // Fan Coil
                case 4408899:  // Fan Coils
                    return new FanCoilDetailsV();

                // Fan
                case 4277825:  // Fans
                    return new FanDetailsV();

                // Climate Beams
                case 4342595:
                    return new ClimateBeamsDetailsV();

                // Air Terminal Devices
                case 4474177:
                case 4476737:
                case 4477761:
                case 5784897:

                    // Same sizing-mode test as on the product side: IsNotSModeTwo true selects
                    // ATDDetailsMode5V, and otherwise ATDDetailsV. CurrentProductVM must be set.
                    if (mainVM.CurrentProductVM.Product.IsNotSModeTwo())
                        return new ATDDetailsMode5V();

                    else
                        return new ATDDetailsV();

                // Components
                case 4474433:
                case 4610113:
                case 5462081:
                case 5724225:
                    // Components follow the same pattern: IsNotSModeTwo true selects
                    // ComponentsDetailsMode45V, and otherwise ComponentsDetailsV.
                    if (mainVM.CurrentProductVM.Product.IsNotSModeTwo())
                        return new ComponentsDetailsMode45V();

                    else return new ComponentsDetailsV();

                // Access Panel
                case 4408129:
                    return new AccessPanelDetailsV();

                // Distribution Box
                case 4342852:
                    return new DistributionBoxDetailsV();

                // Duct Series And Fittings
                case 6242882:
                case 6243394:
                case 6244930:
                case 6246210:
                case 6246466:
                case 6246978:
                case 6247234:
                case 6247490:
                case 6248514:
                case 6248770:
                    return new DuctSeriesAndFittingsDetailsV();

                // Manifold
                case 4607304:  // Manifold
                    return new ManifoldDetailsV();

                // Pump
                case 5591112:
                    return new PumpDetailsV();

                // Gas
                case 4409160:
                case 5457736:
                case 5654344:
                    // 5654344 joins the gas ids here, although its product view is
                    // GeneralProductDetailsV with false.
                    return new GasDetailsV();

                // External Well
                case 5721939:
                    return new ExternalWellDetailsV();

                // Sewer Device
                case 5719635:
                    return new SewerDeviceDetailsV();

                case 4478807:  // Water Device
                    return new WaterDeviceDetailsV();

                // Other Device
                case 4479048:
                    return new OtherDeviceDetailsV();

                // Substation
                case 5460808:
                    return new SubstationDetailsV();

                case 5591880:  // Shunt
                    return new ShuntDetailsV();

                // Pipe Components
                case 5461576:
                // Ids with distinct product views, such as three port valve, other valve and other
                // pipe components, all share PipeComponentDetailsV for variants.
                case 5649224:
                case 5655895:
                case 5724232:
                case 6248008:
                    return new PipeComponentDetailsV();

                case 5527126:  // Venturi Valve
                    return new VenturiValveDetailsV();

                // Sewer Component
                case 5724243:
                    return new SewerComponentDetailsV();

                // Radiator Valves
                case 4411976:
                case 5396040:
                    return new RadiatorValveDetailsV();

                case 5920328:  // Balancing Valve
                    return new BalancingValveDetailsV();

                case 5264215:  // Sprinkler
                    return new SprinklerDetailsV();

                // Radiators
                case 5392456:
                    // The two radiator ids share views in the other methods but split here:
                    // 5392456 gets RadiatorsDetailsV and 4477527 gets WRadiatorsDetailsV.
                    return new RadiatorsDetailsV();

                case 4477527:
                    return new WRadiatorsDetailsV();

                // Pipe Series And Fittings
                case 5260880:
                case 6242896:
                case 6242899:
                case 6243408:
                case 6243411:
                case 6244944:
                case 6244947:
                case 6245968:
                case 6245971:
                case 6246224:
                case 6246227:
                case 6246480:
                case 6246483:
                case 6246992:
                case 6246995:
                case 6247504:
                case 6247507:
                case 6248528:
                case 6248531:
                case 6248784:
                case 6248787:
                    return new PipeSeriesAndFittingsDetailsV();

                // Electricals
                case 3158321:
                case 3158577:
                case 3158833:
                case 3159089:
                case 3159345:
                case 3159601:
                case 3160369:
                case 3488049:
                    return new ElectricalDetailsV();

                // Combination Boxes
                case 3159857:
                    // 3159857 is left out of the electrical list above and gets its own
                    // combination box view.
                    return new CombinationBoxDetailsV();

                // Cable Tray and Conduit Fittings
                case 4346947:
                // This list joins the cable tray ids with 5521987, 5522243, 5524035, 5526083,
                // 5526339 and 6247491, which use GeneralProductDetailsV with true on the product
                // side.
                case 4871235:
                case 5395523:
                case 5461059:
                case 5521987:
                case 5522243:
                case 5524035:
                case 5526083:
                case 5526339:
                case 5526595:
                case 5657667:
                case 5788739:
                case 6247491:
                    return new CableTrayAndConduitFittingsDetailsV();

                case 3158579:
                case 3158835:
                case 3159091:
                case 3159347:
                case 3159603:
                case 3159859:
                case 3160371:
                case 3225395:
                case 3290931:
                case 3356467:
                case 3422003:
                case 3485747:
                case 3487027:
                case 3487283:

                    return new ElectricalDetailsV();

                // Accessories
                case 5522241:
                case 5526342:
                    return new AccessoriesDetailsV();
            }

            // Any id without a label is logged as fatal and gets an empty Control. The caller's
            // FindName then finds no GeometryAndParams part, so no new 3D hosts are stored.
            eh.AddFatalError(new PException("Unknown class id: " + classId.ToString()));
            return new Control();
        }
    }
}
