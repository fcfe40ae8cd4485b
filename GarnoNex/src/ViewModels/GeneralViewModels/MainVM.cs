/*
 * Defines the main view model's product catalogue and its selection and settings state. The
 * Disciplines getter builds five disciplines on each read. Each discipline holds categories of
 * ProductClass entries, and each entry is created with this view model, a class id, a localized
 * name and an icon file. The getter also stores five of those categories in shortcut properties
 * and adds four pipe and sewer classes only when IsAdminUser is true. Selection flows through
 * CurrentDiscipline and CurrentCategory: their setters store the value through SetPropertyValue
 * and then call the change handlers, and the category setter first selects the category's first
 * class. The localized description properties read and write entries of CurrentProductVM or its
 * current variant, matched on SelectedDescriptionLanguage. The remaining properties are stored
 * settings and command slots.
 */
#region Namespaces
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.Contracts;
using GarnoNex.ViewModels.ProductViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;
using System;
using System.Runtime.Remoting.Contexts;
using LineCap = System.Windows.Media.PenLineCap;

using System.Windows.Controls;
#endregion

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class MainVM : BaseVM, IMainViewModel
    {
        #region Public Properties
        /// <summary>
        /// Every read allocates all disciplines, categories and classes and calls App.LocalStr for
        /// each name, so keeping one returned list is cheaper than reading the property repeatedly.
        /// Because the objects are new each time, a Category held in CurrentCategory from an
        /// earlier read is not the same instance as the matching category in a later list.
        /// </summary>
        public List<Discipline> Disciplines
        {
            // IsAdminUser is read while the tree is being built, so a change to it shows up only
            // in the list returned by the next read.
            get
            {
                #region System Fans and Air-handling units
                // Builds a new tree on every read, so callers never share Category or ProductClass
                // instances between two reads. Each read also reassigns
                // DuctSeriesAndFittingsCategory, PipeSeriesAndFittingsCategory, ElecCategory,
                // TeleCategory and AccessoryCategory to the new objects, so older references go
                // stale after another read.
                var gVentWater = new Discipline("1", App.LocalStr("GroupingText_Ventilation"));

                // The order of the Add calls matters. The CurrentCategory setter selects
                // Classes[0], so choosing this category selects the exhaust class added first
                // below.
                var c2VentilationFans = new Category("1", App.LocalStr("CategoryText_ATD"))
                {
                    IsEnabled = true
                };
                // Each ProductClass gets this view model, a numeric class id, a localized display
                // name and an icon file name. Ids are kept exactly as written because products are
                // looked up by them.
                c2VentilationFans.Classes.Add(new ProductClass(this,
                    5784897u, App.LocalStr("Class_ExhaustATD"), "exhaust-32x32.png"));
                c2VentilationFans.Classes.Add(new ProductClass(this,
                    4474177u, App.LocalStr("Class_ExtractATD"), "extract-32x32.png"));
                c2VentilationFans.Classes.Add(new ProductClass(this,
                    4476737u, App.LocalStr("Class_OutdoorATD"), "outdoor-supply-32x32.png"));
                c2VentilationFans.Classes.Add(new ProductClass(this,
                    4477761u, App.LocalStr("Class_SupplyATD"), "supply-32x32.png"));
                // Categories are added to a discipline in the order they are built here, and that
                // sequence is the order of its Categories list.
                gVentWater.Categories.Add(c2VentilationFans);

                // Общий список вентиляционного оборудования
                var c5Fans = new Category("2", App.LocalStr("CategoryText_FansAirHandlingUnits")) { IsEnabled = true };

                // The single class here uses the category's own localization key for its name, so
                // the category and its class show the same text.
                c5Fans.Classes.Add(new ProductClass(this,
                    4277825u, App.LocalStr("CategoryText_FansAirHandlingUnits"), "fan32x32.png"));
                gVentWater.Categories.Add(c5Fans);

                // The category name key differs from the key used for its only class, so the two
                // can show different text. With one class, selecting this category always selects
                // the damper class.
                var c12Damper = new Category("3", App.LocalStr("CategoryText_FlowDampers")) { IsEnabled = true };
                c12Damper.Classes.Add(new ProductClass(this, 
                    4474433u, App.LocalStr("CategoryText_AirFlowDampers"), "air-flow-damper-32x32.png"));
                gVentWater.Categories.Add(c12Damper);

                var c14Climate = new Category("4", App.LocalStr("CategoryText_IndoorClimateDevices")) { IsEnabled = true };
                // The same two class ids appear again under the piping discipline, so one product
                // class can be reached from two disciplines.
                c14Climate.Classes.Add(new ProductClass(this,
                    4408899u,
                    App.LocalStr("Class_FanCoilUnits"),
                    "fan_coil.png"));
                c14Climate.Classes.Add(new ProductClass(this,
                    4342595u,
                    App.LocalStr("Class_ClimateBeams"),
                    "climate_beam.png"));
                gVentWater.Categories.Add(c14Climate);

                // The id string here repeats the one on the indoor climate category above, so the
                // id alone does not tell these two categories apart.
                var c29AccessoriesAndComponents = new Category("4", App.LocalStr("CategoryText_Components")) { IsEnabled = true };
                // Five classes follow. The fire damper class is added first, so it is the one
                // CurrentCategory selects for this category.
                c29AccessoriesAndComponents.Classes.Add(new ProductClass(this, 
                    4610113u, App.LocalStr("Class_FireDamper"), "fire-damper-32x32.png"));
                c29AccessoriesAndComponents.Classes.Add(new ProductClass(this,
                    5724225u,
                    App.LocalStr("Class_OtherDuctComponent"),
                    "DUCT_COMPONENT_32.png"));

                c29AccessoriesAndComponents.Classes.Add(new ProductClass(this, 
                    5462081u, App.LocalStr("Class_Silencer"), "silencer-32x32.png"));
                // Icon file names mix .png and .bmp extensions and are passed to ProductClass
                // exactly as written.
                c29AccessoriesAndComponents.Classes.Add(new ProductClass(this, 
                    4408129u, App.LocalStr("Class_AccessPanel"), "cleaning_cover_32.bmp"));
                c29AccessoriesAndComponents.Classes.Add(new ProductClass(this, 
                    4342852u, App.LocalStr("Class_DistributionBox"), "distribution_box_32.png"));

                // This is added right after the indoor climate category, so the two categories
                // that share id "4" sit next to each other in Categories.
                gVentWater.Categories.Add(c29AccessoriesAndComponents);

                #region Ductsegments 
                // Category id "15" stands apart from the "1" to "4" ids used by the other
                // ventilation categories.
                var ductSeriesAndFittings = new Category("15", App.LocalStr("CategoryText_DuctSeriesAndFittings")) { IsEnabled = true };
                // Stored so other code can reach this category directly instead of searching the
                // discipline tree.
                DuctSeriesAndFittingsCategory = ductSeriesAndFittings;
                // The bend class is added first, so selecting this category through
                // CurrentCategory selects duct bends.
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6242882u, App.LocalStr("Class_DuctBendType"), "ventilation_bend_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6243394u, App.LocalStr("Class_DuctType"), "ventilation_union_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246210u, App.LocalStr("Class_DuctTapType"), "ventilation_tap_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6247234u, App.LocalStr("Class_DuctSPartType"), "ventilation_s_part_32x32.png"));
                // This class and the plain duct class share one icon file, so an icon alone does
                // not tell them apart. Their numeric ids do differ.
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6244930u, App.LocalStr("Class_DuctJoingType"), "ventilation_union_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246978u, App.LocalStr("Class_DuctReducerType"), "ventilation_reducer_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6247490u, App.LocalStr("Class_DuctTBranchType"), "ventilation_tee_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6248514u, App.LocalStr("Class_DuctXBranchType"), "ventilation_cross_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this,
                    6248770u,
                    App.LocalStr("Class_DuctYBranch"),
                    "ventilation_y_part_32x32.png"));
                ductSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246466u, App.LocalStr("Class_DuctPlugType"), "ventilation__cap_32x32.png"));
                // This adds the sixth and last category of the ventilation discipline.
                gVentWater.Categories.Add(ductSeriesAndFittings);
                #endregion

                #endregion

                #region water products
                // Discipline id "2" follows ventilation's "1", and the category ids inside it
                // start again from "1".
                var gWater = new Discipline("2", App.LocalStr("GroupingText_Piping"));

                // This category uses the same localization key as the ventilation components
                // category, so both disciplines show a category with that name. The manifold class
                // is first and becomes the default selection.
                var c23SoilWaterEquipment = new Category("1", App.LocalStr("CategoryText_Components")) { IsEnabled = true };
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    4607304u, App.LocalStr("Class_Manifolds"), "manifol.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this,
                    5724232u,
                    App.LocalStr("Class_OtherPipeComponents"),
                    "other-component-32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    6248008u, App.LocalStr("Class_OtherValves"), "pipecomponent32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5461576u, App.LocalStr("Class_StopValve"), "stop-valve-32x2.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5920328u, App.LocalStr("Class_BalancingValve"), "zone-valve-32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5649224u, App.LocalStr("Class_ThreeWayValve"), "3-way-valve-32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5396040u, App.LocalStr("Class_RadiatorValve"), "radiator-valve-32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this,
                    4411976u,
                    App.LocalStr("Class_RadiatorConnectionSet"),
                    "radiator-connection-32x32.png"));
                // The mixing and venturi valves complete this category's ten classes, from
                // manifolds to venturi valves.
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5655895u, App.LocalStr("Class_MixingValve"), "mixing-valve-32x32.png"));
                c23SoilWaterEquipment.Classes.Add(new ProductClass(this, 
                    5527126u, App.LocalStr("Class_VenturiValve"), "venturi-valve-32x32.png"));
                gWater.Categories.Add(c23SoilWaterEquipment);

                // This is a single-class category, so selecting it always selects the sprinkler
                // class.
                var c26FireSuppressionSystems = new Category("2", App.LocalStr("CategoryText_FireSuppression")) { IsEnabled = true };
                c26FireSuppressionSystems.Classes.Add(new ProductClass(this, 
                    5264215u, App.LocalStr("Class_SprinklerDevice"), "sprinkler32x32.png"));
                gWater.Categories.Add(c26FireSuppressionSystems);

                // This category holds three gas classes. Gas components are added first and are
                // the default selection.
                var c22GasDevices = new Category("3", App.LocalStr("CategoryText_GasDevicesComponents")) { IsEnabled = true };
                c22GasDevices.Classes.Add(new ProductClass(this,
                    4409160u,
                    App.LocalStr("Class_GasComponents"),
                    "gas_component.png"));
                c22GasDevices.Classes.Add(new ProductClass(this,
                    5457736u,
                    App.LocalStr("Class_GasDevices"),
                    "gas_device.png"));
                c22GasDevices.Classes.Add(new ProductClass(this,
                    5654344u,
                    App.LocalStr("Class_GasValves"),
                    "gas_valve_32x32.png"));
                gWater.Categories.Add(c22GasDevices);

                // Heating radiators come before hot water radiators, so heating radiators are the
                // class chosen when this category is selected.
                var c24Heaters = new Category("4", App.LocalStr("CategoryText_Heaters")) { IsEnabled = true };
                c24Heaters.Classes.Add(new ProductClass(this, 
                    5392456u, App.LocalStr("Class_HeatingRadiators"), "radiator32x32.png"));
                c24Heaters.Classes.Add(new ProductClass(this, 
                    4477527u, App.LocalStr("Class_HotWaterRadiators"), "tapWaterRadiator32x32.png"));
                gWater.Categories.Add(c24Heaters);

                // The category name comes from a Class_ key, the same key as its only class, so
                // the category and its class show the same text.
                var c18pump = new Category("5", App.LocalStr("Class_Pumps")) { IsEnabled = true };
                c18pump.Classes.Add(new ProductClass(this, 
                    5591112u, App.LocalStr("Class_Pumps"), "pump_32.png"));
                gWater.Categories.Add(c18pump);

                // This category uses the ventilation indoor climate name key, but its id here is
                // "6" rather than "4".
                var c20ClimateDevices = new Category("6", App.LocalStr("CategoryText_IndoorClimateDevices")) { IsEnabled = true };
                // These are the same class ids and icons used under ventilation, so both entries
                // point at the same product class.
                c20ClimateDevices.Classes.Add(new ProductClass(this,
                    4408899u,
                    App.LocalStr("Class_FanCoilUnits"),
                    "fan_coil.png"));
                c20ClimateDevices.Classes.Add(new ProductClass(this,
                    4342595u,
                    App.LocalStr("Class_ClimateBeams"),
                    "climate_beam.png"));
                gWater.Categories.Add(c20ClimateDevices);

                // There are four classes. External wells are added first and so become
                // CurrentClass when this category is selected.
                var c27PlumbingFixtures = new Category("7", App.LocalStr("CategoryText_PlumbingTerminalsComponents")) { IsEnabled = true };
                c27PlumbingFixtures.Classes.Add(new ProductClass(this, 
                    5721939u, App.LocalStr("Class_ExternalWells"), "external_well_32.png"));
                c27PlumbingFixtures.Classes.Add(new ProductClass(this, 
                    5719635u, App.LocalStr("Class_SewerDevice"), "sewer-device-32x32.png"));
                c27PlumbingFixtures.Classes.Add(new ProductClass(this, 
                    4478807u, App.LocalStr("Class_WaterDevice"), "water-device-32x32.png"));
                c27PlumbingFixtures.Classes.Add(new ProductClass(this,
                    5724243u,
                    App.LocalStr("Class_SewerComponent"),
                    "sewerAccessory32x32.png"));

                gWater.Categories.Add(c27PlumbingFixtures);

                // This category has one class, so selecting it always selects the other device
                // class.
                var c25OtherDevices = new Category("8", App.LocalStr("CategoryText_OtherDevices")) { IsEnabled = true };
                c25OtherDevices.Classes.Add(new ProductClass(this, 
                    4479048u, App.LocalStr("Class_OtherDevice"), "otherPipedev32x32.png"));
                gWater.Categories.Add(c25OtherDevices);

                // This category holds only the substation class, whose icon is a .bmp file.
                var c28InsertIntoWall = new Category("9", App.LocalStr("CategoryText_Substations")) { IsEnabled = true };
                c28InsertIntoWall.Classes.Add(new ProductClass(this, 
                    5460808u, App.LocalStr("Class_Substation"), "SUBSTATION_INSERT_PRODUCT_32.bmp"));
                gWater.Categories.Add(c28InsertIntoWall);

                // This category has one class, so the shunt station class is always the one
                // selected with it.
                var c19ShuntStations = new Category("10", App.LocalStr("CategoryText_ShuntStations")) { IsEnabled = true };
                c19ShuntStations.Classes.Add(new ProductClass(this,
                    5591880u,
                    App.LocalStr("Class_ShuntStation"),
                    "SHUNT_32.png"));
                gWater.Categories.Add(c19ShuntStations);

                #region PipSegments            
                // Pipe and sewer fittings share this one category. Its Classes list has 17 entries
                // when IsAdminUser is false and 21 when it is true, because each of the two admin
                // blocks below adds two classes.
                var pipeSeriesAndFittings = new Category("11", App.LocalStr("CategoryText_PipeSeriesAndFittings")) { IsEnabled = true };
                // Stored so other code can reach this category directly. It is reassigned on every
                // read of Disciplines.
                PipeSeriesAndFittingsCategory = pipeSeriesAndFittings;
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6242896u, App.LocalStr("Class_PipeElbowType"), "elbow-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6243408u, App.LocalStr("Class_PipeType"), "water-pipe-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    5260880u, App.LocalStr("Class_PipeFlangePartType"), "flange-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6244944u, App.LocalStr("Class_PipeJointType"), "coupling-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246992u, App.LocalStr("Class_PipeReductionType"), "reducer-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6247504u, App.LocalStr("Class_PipeTBranchType"), "tee-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6248528u, App.LocalStr("Class_PipeXBranchType"), "cross-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246480u, App.LocalStr("Class_PipePlugType"), "end-cap-pipe-32x32.png"));
                // With IsAdminUser false, the next class after this one is the sewer bend. With it
                // true, the two admin-only branch classes come between them.
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246224u, App.LocalStr("Class_PipeOutletType"), "outlet-coupling-32x32.png"));
                // These branch classes are listed only for admin users. The "*" suffix on the name
                // marks them in the list.
                if (IsAdminUser)
                {
                    // Both admin-only pipe branches use the same cross icon as the X-branch class
                    // above.
                    pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                        6245968u, App.LocalStr("Class_PipeNBranchType") + "*", "cross-32x32.png"));
                    pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                        6248784u, App.LocalStr("Class_PipeYBranchType") + "*", "cross-32x32.png"));
                }
                // The sewer classes are appended after the pipe classes in the same category, so
                // the elbow class stays first and remains the default selection.
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6242899u, App.LocalStr("Class_SewerBendType"), "sewer-elbow-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6243411u, App.LocalStr("Class_SewerPipeType"), "drainage-pipe-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6244947u, App.LocalStr("Class_SewerJointType"), "sewer-coupling-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246483u, App.LocalStr("Class_SewerPlugType"), "sewer-pipe-cap-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6246995u, App.LocalStr("Class_SewerReductionType"), "sewer-reducer-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6247507u, App.LocalStr("Class_SewerTBranchType"), "sanitary-tee-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6248531u, App.LocalStr("Class_SewerXBranchType"), "double-sanitary-tee-32x32.png"));
                pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                    6245971u, App.LocalStr("Class_SewerNBranchType"), "sewer-N-part-32x32.png"));
                // These sewer classes are also limited to admin users and carry the same "*"
                // suffix.
                if (IsAdminUser)
                {
                    // The admin-only sewer classes use the generic Other.png icon, which the
                    // electrical other devices class uses too.
                    pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                        6248787u, App.LocalStr("Class_SewerYBranchType") + "*", "Other.png"));
                    pipeSeriesAndFittings.Classes.Add(new ProductClass(this, 
                        6246227u, App.LocalStr("Class_SewerOutletType") + "*", "Other.png"));
                }

                // This adds the eleventh and last piping category. Its ids run from "1" to "11".
                gWater.Categories.Add(pipeSeriesAndFittings);
                #endregion

                #endregion

                #region Electric
                // Discipline ids go from "2" to "4". The id is passed as written, and no
                // discipline with id "3" is built here.
                var gElectric = new Discipline("4", App.LocalStr("GroupingText_Electrical"));

                // The category uses the same GroupingText key as its discipline, so both show the
                // same name. The luminaire class, added first, is the default selection.
                var c30ElectSupply = new Category("1", App.LocalStr("GroupingText_Electrical")) { IsEnabled = true };
                // Kept for direct access to the electrical category. It is reassigned on every
                // read of Disciplines.
                ElecCategory = c30ElectSupply;
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3158321u,
                    App.LocalStr("Class_Luminaires"),
                    "luminaire.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3159089u,
                    App.LocalStr("Class_Boxes"),
                    "connection_box.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3158577u,
                    App.LocalStr("Class_Sockets"),
                    "socket_electric.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3158833u,
                    App.LocalStr("Class_Switches"),
                    "switch_electric.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3159345u,
                    App.LocalStr("Class_Heaters"),
                    "Heater.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3159601u,
                    App.LocalStr("Class_Equipment"),
                    "Equipment.png"));
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3160369u,
                    App.LocalStr("Class_OtherDevices"),
                    "Other.png"));
                // The combination box class is the eighth and last class added. Its icon is a .bmp
                // file.
                c30ElectSupply.Classes.Add(new ProductClass(this,
                    3159857u,
                    App.LocalStr("Class_CombinationBoxes"),
                    "COMBINATION_BOX_32.bmp"));
                gElectric.Categories.Add(c30ElectSupply);

                #region Elec Cable
                // Electrical category ids continue from "200" rather than "2", so they do not
                // follow the per-discipline count starting at "1" used elsewhere.
                var elecTray = new Category("200", App.LocalStr("CategoryText_CableTray")) { IsEnabled = true };
                // This cable tray category holds seven classes. The bend class is added first and
                // is the default selection.
                elecTray.Classes.Add(new ProductClass(this, 
                    4346947u, App.LocalStr("Class_CableTrayBend"), "cable_tray_bend_channel_32x32.png"));
                elecTray.Classes.Add(new ProductClass(this, 
                    5657667u, App.LocalStr("Class_CableTrayVerticalBend"), "cable_tray_vertical_bend_channel_32x32.png"));
                elecTray.Classes.Add(new ProductClass(this, 
                    5788739u, App.LocalStr("Class_CableTrayXBranch"), "cable_tray_cross_channel_32x32.png"));
                elecTray.Classes.Add(new ProductClass(this, 
                    5526595u, App.LocalStr("Class_CableTrayTBranch"), "cable_tray_tee_channel_32x32.png"));
                elecTray.Classes.Add(new ProductClass(this, 
                    5395523u, App.LocalStr("Class_CableTrayReducer"), "cable_tray_reducer_channel_32x32.png"));
                elecTray.Classes.Add(new ProductClass(this, 
                    4871235u, App.LocalStr("Class_CableTrayUnion"), "cable_tray_union_channel_32x32.png"));
                // The segment class uses the same union icon as the class above.
                elecTray.Classes.Add(new ProductClass(this, 
                    5461059u, App.LocalStr("Class_CableTraySegment"), "cable_tray_union_channel_32x32.png"));
                gElectric.Categories.Add(elecTray);

                // Category id "201" follows the cable tray's "200". It holds six classes, with the
                // bend first.
                var conduit = new Category("201", App.LocalStr("CategoryText_Conduit")) { IsEnabled = true };
                conduit.Classes.Add(new ProductClass(this, 
                    5521987u, App.LocalStr("Class_ConduitBend"), "conduit_bend_32x32.png"));
                // The X-branch class uses the union icon rather than a cross icon.
                conduit.Classes.Add(new ProductClass(this, 
                    5522243u, App.LocalStr("Class_ConduitXBranch"), "conduit_union_32x32.png"));
                conduit.Classes.Add(new ProductClass(this, 
                    6247491u, App.LocalStr("Class_ConduitTBranch"), "conduit_tee_32x32.png"));
                conduit.Classes.Add(new ProductClass(this, 
                    5526083u, App.LocalStr("Class_ConduitReducer"), "conduit_reducer_32x32.png"));
                conduit.Classes.Add(new ProductClass(this, 
                    5524035u, App.LocalStr("Class_ConduitUnion"), "conduit_union_32x32.png"));
                // The plain conduit class uses drainage-pipe-32x32.png, the same icon as the sewer
                // pipe class in the piping discipline.
                conduit.Classes.Add(new ProductClass(this, 
                    5526339u, App.LocalStr("Class_Conduit"), "drainage-pipe-32x32.png"));
                gElectric.Categories.Add(conduit);

                // Category "202" holds one class, so selecting it always selects back boxes.
                var elecOther = new Category("202", App.LocalStr("CategoryText_OtherElectrical")) { IsEnabled = true };
                elecOther.Classes.Add(new ProductClass(this,
                    3488049u,
                    App.LocalStr("Class_BackBoxes"),
                    "Back_box_32x32.png"));

                // Electrical ends with four categories: the general one with id "1" and the cable
                // categories "200" to "202".
                gElectric.Categories.Add(elecOther);
                #endregion
                #endregion

                #region BuildingAutomation
                // Discipline id "5" holds a single category.
                var gTelecom = new Discipline("5", App.LocalStr("GroupingText_TeleDataBuildingAutomation"));

                var c38BuildingAutomation = new Category("1", App.LocalStr("GroupingText_TeleDataBuildingAutomation")) { IsEnabled = true };
                // Kept for direct access to the building automation category. It is reassigned on
                // every read of Disciplines.
                TeleCategory = c38BuildingAutomation;
                // The fourteen classes here are added in the alphabetical order of their
                // localization keys. Actuators come first and are therefore selected by default.
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3422003u,
                    App.LocalStr("Class_Actuators"),
                    "actuator.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3487027u,
                    App.LocalStr("Class_AudioVideos"),
                    "speaker.png"));
                // The automations and others classes use their own icon files, Other_BA.png and
                // Other_TD.png, rather than the Other.png used elsewhere.
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3159859u,
                    App.LocalStr("Class_Automations"),
                    "Other_BA.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3290931u,
                    App.LocalStr("Class_Controllers"),
                    "controller.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3487283u,
                    App.LocalStr("Class_Fires"),
                    "fire_alarm.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3485747u,
                    App.LocalStr("Class_MainUnits"),
                    "main_unit.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3160371u,
                    App.LocalStr("Class_Others"),
                    "Other_TD.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3356467u,
                    App.LocalStr("Class_Probes"),
                    "button.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3159347u,
                    App.LocalStr("Class_Securities"),
                    "shield.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3158835u,
                    App.LocalStr("Class_Signals"),
                    "clock.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3158579u,
                    App.LocalStr("Class_SocketsData"),
                    "socket_data.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3225395u,
                    App.LocalStr("Class_SubStations"),
                    "router.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3159091u,
                    App.LocalStr("Class_SubUnits"),
                    "sub_unit.png"));
                c38BuildingAutomation.Classes.Add(new ProductClass(this,
                    3159603u,
                    App.LocalStr("Class_TeleDataDevices"),
                    "device.png"));
                gTelecom.Categories.Add(c38BuildingAutomation);
                #endregion
                #region Accessories
                // Discipline id "6" comes last in the returned list. Like building automation, it
                // holds one category.
                var gAccessories = new Discipline("6", App.LocalStr("GroupingText_Accessories"));
                var c31AccessoryList = new Category("1", App.LocalStr("CategoryText_Accessories")) { IsEnabled = true };
                // Kept for direct access to the accessories category. It is reassigned on every
                // read of Disciplines.
                AccessoryCategory = c31AccessoryList;
                // Accessories are added first in Classes, so this is the default class for the
                // category.
                c31AccessoryList.Classes.Add(new ProductClass(this,
                    5522241u,
                    App.LocalStr("Class_Accessories"),
                    "accessories-32x32.png"));
                c31AccessoryList.Classes.Add(new ProductClass(this,
                    5526342u,
                    App.LocalStr("Class_FireSeals"),
                    "fire-seal-32x32.png"));
                gAccessories.Categories.Add(c31AccessoryList);
                #endregion
                // The order in this list is the order in which the disciplines are returned.
                var disciplines = new List<Discipline>() { gVentWater, gWater, gElectric, gTelecom, gAccessories };

                #region Mark all Disciplines as Enabled

                // Every discipline is enabled after construction, while each category sets its own
                // IsEnabled in its initializer.
                gVentWater.IsEnabled = true;
                gWater.IsEnabled = true;
                gElectric.IsEnabled = true;
                gTelecom.IsEnabled = true;
                gAccessories.IsEnabled = true;
                #endregion

                // A new List is returned on each read, so adding or removing disciplines in it
                // does not change what a later read returns.
                return disciplines;
            }
        }

        /// <summary>
        /// The setter calls OnDisciplineChange after SetPropertyValue every time, whatever
        /// SetPropertyValue did with the value.
        /// </summary>
        public Discipline CurrentDiscipline
        {
            get { return PropertyValue<Discipline>(() => CurrentDiscipline); }
            // The value is stored before OnDisciplineChange runs, so the handler already sees the
            // new discipline.
            set
            {
                SetPropertyValue(() => CurrentDiscipline, value);
                OnDisciplineChange();
            }
        }
        /// <summary>
        /// This is a plain auto-property. Writing it raises no change notification and does not
        /// call OnDisciplineChange.
        /// </summary>
        public Discipline StartingDiscipline { get; set; }

        /// <summary>
        /// Assigning a category also overwrites CurrentClass with the category's first class. A
        /// caller that wants a different class must therefore set CurrentCategory first and
        /// CurrentClass after it.
        /// </summary>
        public Category CurrentCategory
        {
            get { return PropertyValue<Category>(() => CurrentCategory); }
            // The category is stored first, then its first class is selected, then
            // OnCategoryChange runs. The handler therefore sees both the new category and a class
            // from it.
            set
            {
                SetPropertyValue(() => CurrentCategory, value);

                // A null category leaves CurrentClass as it was. A non-null category must hold at
                // least one class, or indexing at zero throws. Every category built in Disciplines
                // adds one or more classes.
                if (CurrentCategory != null)
                {
                    // For example, setting the duct series category selects its first class, the
                    // duct bend class, before OnCategoryChange runs.
                    CurrentClass = CurrentCategory.Classes[0];
                }
                // OnCategoryChange is called even when the new category is null.
                OnCategoryChange();
            }
        }
        /// <summary>
        /// This is a plain auto-property. Unlike CurrentCategory, setting it does not touch
        /// CurrentClass or call OnCategoryChange.
        /// </summary>
        public Category StartingCategory { get; set; }

        /// <summary>
        /// The result depends on IsNotSingleProductMode at the moment of reading. The setter stores
        /// the name in every mode, and the getter only hides it rather than clearing it.
        /// </summary>
        public string FileNameWithoutExtension
        {
            get
            {
                // In single product mode this always returns an empty string, even when a name was
                // stored through the setter.
                return IsNotSingleProductMode ? PropertyValue<string>(() => FileNameWithoutExtension) : "";
            }
            set { SetPropertyValue(() => FileNameWithoutExtension, value); }
        }
        /// <summary>
        /// This is a stored string with change notification through SetPropertyValue. Nothing else
        /// reacts to it here.
        /// </summary>
        public string Title
        {
            get { return PropertyValue<string>(() => Title); }
            set { SetPropertyValue(() => Title, value); }
        }
        /// <summary>
        /// Both accessors match entries with Language.Equals(SelectedDescriptionLanguage), so each
        /// entry's Language must be non-null. When several entries share a language, FirstOrDefault
        /// uses the first. For example, with entries for two languages, only the one equal to
        /// SelectedDescriptionLanguage is read or written.
        /// </summary>
        public string DescriptionStringLocalized
        {
            get
            {
                // Reads the description for the selected language straight from the current
                // product view model. It returns null when there is no product or no entry for
                // that language.
                return CurrentProductVM?.LocalizedDescriptionVMs.FirstOrDefault(d => d.Language.Equals(SelectedDescriptionLanguage))?.Description;
            }
            set
            {
                // The text is written only into an existing entry for the selected language. No
                // entry is created when none matches.
                var currentLocalizedDescriptionVM =
                    CurrentProductVM?.LocalizedDescriptionVMs.FirstOrDefault(d =>
                        d.Language.Equals(SelectedDescriptionLanguage));
                if (currentLocalizedDescriptionVM != null) currentLocalizedDescriptionVM.Description = value;
                // Raises change notification for bindings. When no entry matched, the getter still
                // reads from the product and returns null, so the stored value is not shown.
                SetPropertyValue(() => DescriptionStringLocalized, value);
            }
        }
        /// <summary>
        /// This targets the current variant rather than the product, so the same language can hold
        /// different text at product level and at variant level.
        /// </summary>
        public string DescriptionStringLocalizedVariant
        {
            get
            {
                // Same lookup as DescriptionStringLocalized, but on the current variant. It
                // returns null when there is no product, no current variant or no entry for the
                // language.
                return CurrentProductVM?.CurrentVariantVM?.LocalizedDescriptionVMs.FirstOrDefault(
                    d => d.Language.Equals(SelectedDescriptionLanguage))?.Description;
            }
            // When CurrentProductVM or CurrentVariantVM is null, the lookup yields null and only
            // the notification below takes effect.
            set
            {
                var currentLocalizedDescriptionVM =
                    CurrentProductVM?.CurrentVariantVM?.LocalizedDescriptionVMs.FirstOrDefault(d =>
                        d.Language.Equals(SelectedDescriptionLanguage));
                // Updates only an existing entry for the selected language, as the product-level
                // setter does.
                if (currentLocalizedDescriptionVM != null) currentLocalizedDescriptionVM.Description = value;
                SetPropertyValue(() => DescriptionStringLocalizedVariant, value);
            }
        }
        /// <summary>
        /// A plain stored string, not tied to any product or language, unlike the two localized
        /// properties above.
        /// </summary>
        public string DescriptionString
        {
            get { return PropertyValue<string>(() => DescriptionString); }
            set { SetPropertyValue(() => DescriptionString, value); }
        }

        /// <summary>
        /// A plain auto-property, so changing it raises no change notification.
        /// </summary>
        public string SelectedUILanguage { get; set; }
        /// <summary>
        /// Both localized description properties read this value on every access. Changing it
        /// changes which entry they return and which entry their setters write.
        /// </summary>
        public string SelectedDescriptionLanguage
        {
            get { return PropertyValue<string>(() => SelectedDescriptionLanguage); }
            set { SetPropertyValue(() => SelectedDescriptionLanguage, value); }
        }
        /// <summary>
        /// The value is stored and notified with no check on its content.
        /// </summary>
        public string SelectedDatabaseLocation
        {
            get { return PropertyValue<string>(() => SelectedDatabaseLocation); }
            set { SetPropertyValue(() => SelectedDatabaseLocation, value); }
        }
        /// <summary>
        /// The flag is stored through PropertyValue. Nothing in this property acts on it.
        /// </summary>
        public bool CheckOldFileVersions
        {
            get { return PropertyValue<bool>(() => CheckOldFileVersions); }
            set { SetPropertyValue(() => CheckOldFileVersions, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification.
        /// </summary>
        public FanProduct.DeviceType FanDeviceType { get; set; }
        /// <summary>
        /// A plain auto-property with no change notification.
        /// </summary>
        public RadiatorValveProduct.RadiatorValveDeviceType RadiatorValveDeviceType { get; set; }

        #endregion
        #region Button Commands
        /// <summary>
        /// Each command is a plain auto-property that stays null until some code assigns it.
        /// Replacing one raises no change notification, so a bound control keeps the instance it
        /// read first.
        /// </summary>
        public CRelayCommand CreateQpd { get; set; }
        public CRelayCommand OpenQpd { get; set; }
        public CRelayCommand FindProducts { get; set; }
        public CRelayCommand PurgeUnusedModels { get; set; }
        public CRelayCommand PurgeOrphanVariants { get; set; }
        public CRelayCommand MergeDatabase { get; set; }
        public CRelayCommand CompareDatabases { get; set; }
        public CRelayCommand OpenInstructions { get; set; }
        public CRelayCommand OpenReleaseNotes { get; set; }

        /// <summary>
        /// These are three more command slots with the same auto-property behaviour: null until
        /// assigned and no notification when replaced.
        /// </summary>
        public CRelayCommand CreateNewQpd { get; set; }
        public CRelayCommand SaveQpdAsNewName { get; set; }
        public CRelayCommand DuplicateQpdWithNewIDs { get; set; }

        /// <summary>
        /// These last three command slots also stay null until assigned, and assigning them
        /// notifies no bindings.
        /// </summary>
        public CRelayCommand SaveChanges { get; set; }
        public CRelayCommand Cancel { get; set; }
        public CRelayCommand Defaults { get; set; }
        #endregion
    }
}
