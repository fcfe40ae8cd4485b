/*
 * Backs one pipe-connection row of a product editor. It maps localized function texts to numeric
 * function ids, derives a connector type and a sub-item group from the id, and writes function,
 * sub-item, QvRef and DpRef values back into the "qpdPipeConnectionInfo" attribute array. An
 * instance is built for either a shunt variant or a substation variant; the substation path does
 * almost all the work, while the shunt path only asks the shunt view model to update and validate
 * its connections when a function is picked. Choosing a function flows from SelectedFunctionID to
 * FunctionID, which loads the connector type's function list, keeps or allocates a SubItemID in
 * that type's range, stores both in the attribute and reruns validation. Rows pair up by sharing a
 * SubItemID, and picking a linked connector moves sub-item ids between rows.
 */
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Each constructor sets only one of shuntVariantVM and substationVariantVM, so members branch
    /// on which one is non-null.
    /// </summary>
    public class QpdPipeConnectionInfoVM : BaseVM
    {
        /// <summary>
        /// Set while OnValidate raises a property notification, so a validation pass reached again
        /// through that notification does not raise it a second time.
        /// </summary>
        bool isValidationRunning;
        CheckChanges checkChanges;
        ShuntVariantVM shuntVariantVM;
        SubstationVariantVM substationVariantVM;
        /// <summary>
        /// Holds this row's pairing message, written by SetSubItemValidationError on whichever row
        /// it checks and returned by ValidateLinkedConnectors; empty means no error.
        /// </summary>
        public string SubItemValidationErrors
        {
            get => subItemValidationErrors;
            set => subItemValidationErrors = value;
        }
        /// <summary>
        /// The static lists are built once, when the type is first used, from the texts LocalStr
        /// gives at that moment; this one is offered as-is by ConnectorTypes.
        /// </summary>
        static ObservableCollection<string> connectorTypes = 
            new ObservableCollection<string> 
            { 
                App.LocalStr("PipeConInfo_Primary"), 
                App.LocalStr("PipeConInfo_Secondary"), 
                App.LocalStr("PipeConInfo_InternalTank"), 
                App.LocalStr("PipeConInfo_DomesticWater"), 
                App.LocalStr("PipeConInfo_Drainage"),
                App.LocalStr("PipeConInfo_Expansion")
            };
        /// <summary>
        /// Offered by AllowedFunctions when CircuitType is 0, that is, when FunctionID begins with
        /// the digit 1; the order differs from the ids, so index 0 is the hydronic supply inlet
        /// (10).
        /// </summary>
        static ObservableCollection<string> primaryFunctions = 
            new ObservableCollection<string> 
            { 
                App.LocalStr("PipeConInfo_HydronicSupplyInlet"),
                App.LocalStr("PipeConInfo_HeatingSupplyInlet"),
                App.LocalStr("PipeConInfo_CoolingSupplyInlet"),
                App.LocalStr("PipeConInfo_HydronicReturnOutlet"),
                App.LocalStr("PipeConInfo_HeatingReturnOutlet"),
                App.LocalStr("PipeConInfo_CoolingReturnOutlet")
            };
        /// <summary>
        /// Offered when CircuitType is 1; same order as primaryFunctions, with the secondary texts
        /// for ids 20 to 25.
        /// </summary>
        static ObservableCollection<string> secondaryFunctions = 
            new ObservableCollection<string> 
            { 
                App.LocalStr("PipeConInfo_HydronicSupplyOutlet"),
                App.LocalStr("PipeConInfo_HeatingSupplyOutlet"),
                App.LocalStr("PipeConInfo_CoolingSupplyOutlet"),
                App.LocalStr("PipeConInfo_HydronicReturnInlet"),
                App.LocalStr("PipeConInfo_HeatingReturnInlet"),
                App.LocalStr("PipeConInfo_CoolingReturnInlet")
            };
        /// <summary>
        /// Offered instead of the circuit lists when the substation variant reports IsConnId19; it
        /// holds all 24 function texts known to FunctionIDDictionary.
        /// </summary>
        static ObservableCollection<string> connId19Functions = 
            new ObservableCollection<string> 
            { 
                App.LocalStr("PipeConInfo_HydronicSupplyInlet"),
                App.LocalStr("PipeConInfo_HeatingSupplyInlet"),
                App.LocalStr("PipeConInfo_CoolingSupplyInlet"),
                App.LocalStr("PipeConInfo_HydronicReturnOutlet"),
                App.LocalStr("PipeConInfo_HeatingReturnOutlet"),
                App.LocalStr("PipeConInfo_CoolingReturnOutlet"),
                App.LocalStr("PipeConInfo_HydronicSupplyOutlet"),
                App.LocalStr("PipeConInfo_HeatingSupplyOutlet"),
                App.LocalStr("PipeConInfo_CoolingSupplyOutlet"),
                App.LocalStr("PipeConInfo_HydronicReturnInlet"),
                App.LocalStr("PipeConInfo_HeatingReturnInlet"),
                App.LocalStr("PipeConInfo_CoolingReturnInlet"),
                App.LocalStr("PipeConInfo_ColdTapWaterInlet"),
                App.LocalStr("PipeConInfo_ColdTapWaterOutlet"),
                App.LocalStr("PipeConInfo_HotTapWaterInlet"),
                App.LocalStr("PipeConInfo_HotTapWaterOutlet"),
                App.LocalStr("PipeConInfo_CirculationTapWaterInlet"),
                App.LocalStr("PipeConInfo_CirculationTapWaterOutlet"),
                App.LocalStr("PipeConInfo_ConnectionToInternalTankInHotArea"),
                App.LocalStr("PipeConInfo_ConnectionToInternalTankInColdArea"),
                App.LocalStr("PipeConInfo_ServiceConnection"),
                App.LocalStr("PipeConInfo_DrainageConnection"),
                App.LocalStr("PipeConInfo_ExpansionPipeInlet"),
                App.LocalStr("PipeConInfo_ExpansionPipeOutlet")
            };

        /// <summary>
        /// Maps each function text to its numeric id and is rebuilt, with fresh LocalStr calls, on
        /// every read. Texts taken from the static lists are looked up here, so they match only
        /// while LocalStr keeps returning the same text; the texts must also be distinct, because a
        /// duplicate key makes the collection initializer throw. Ids group by tens (1x primary, 2x
        /// secondary, 3x internal tank, 4x domestic water, 5x expansion, 6x drainage), which
        /// ConnectorType and the FunctionID switch rely on.
        /// </summary>
        public static Dictionary<string, short> FunctionIDDictionary
        {
            get => new Dictionary<string, short>
                {
                    { App.LocalStr("PipeConInfo_HydronicSupplyInlet"), 10},
                    { App.LocalStr("PipeConInfo_HydronicReturnOutlet"), 11},
                    { App.LocalStr("PipeConInfo_HeatingSupplyInlet"), 12},
                    { App.LocalStr("PipeConInfo_HeatingReturnOutlet"), 13},
                    { App.LocalStr("PipeConInfo_CoolingSupplyInlet"), 14},
                    { App.LocalStr("PipeConInfo_CoolingReturnOutlet"), 15},

                    { App.LocalStr("PipeConInfo_HydronicSupplyOutlet"), 20 },
                    { App.LocalStr("PipeConInfo_HydronicReturnInlet"), 21 },
                    { App.LocalStr("PipeConInfo_HeatingSupplyOutlet"), 22 },
                    { App.LocalStr("PipeConInfo_HeatingReturnInlet"), 23 },
                    { App.LocalStr("PipeConInfo_CoolingSupplyOutlet"), 24 },
                    { App.LocalStr("PipeConInfo_CoolingReturnInlet"), 25 },

                    { App.LocalStr("PipeConInfo_ColdTapWaterInlet"), 40 },
                    { App.LocalStr("PipeConInfo_ColdTapWaterOutlet"), 41 },
                    { App.LocalStr("PipeConInfo_HotTapWaterInlet"), 42 },
                    { App.LocalStr("PipeConInfo_HotTapWaterOutlet"), 43 },
                    { App.LocalStr("PipeConInfo_CirculationTapWaterInlet"), 44 },
                    { App.LocalStr("PipeConInfo_CirculationTapWaterOutlet"), 45 },
                    { App.LocalStr("PipeConInfo_ConnectionToInternalTankInHotArea"), 30 },
                    { App.LocalStr("PipeConInfo_ConnectionToInternalTankInColdArea"), 31 },

                    { App.LocalStr("PipeConInfo_ServiceConnection"), 60 },
                    { App.LocalStr("PipeConInfo_DrainageConnection"), 61},

                    { App.LocalStr("PipeConInfo_ExpansionPipeInlet"), 50 },
                    { App.LocalStr("PipeConInfo_ExpansionPipeOutlet"), 51}
                };
        }

        /// <summary>
        /// Supply ids of both circuits; IsSupply checks FunctionID against it so CircuitType's
        /// setter can keep the supply or return side when it switches circuit.
        /// </summary>
        List<short> supplyIDs = new List<short> { 10, 12, 14, 20, 22, 24 };
        /// <summary>
        /// Cleared by SwapLinkedConnectors while it rearranges rows, so writes to this row's
        /// LinkedConnectorID during the swap are ignored; other rows keep their own flag.
        /// </summary>
        bool allowSetLinkedConnectorID = true;
        /// <summary>
        /// Id/text pairs handed to ConnectorTypeExtentions for each connector type; each group's
        /// ids match the ones FunctionIDDictionary gives for the same texts.
        /// </summary>
        static List<KeyValuePair<short, string>> primaryFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(10, App.LocalStr("PipeConInfo_HydronicSupplyInlet")),
                new KeyValuePair<short, string>(11, App.LocalStr("PipeConInfo_HydronicReturnOutlet")),
                new KeyValuePair<short, string>(12, App.LocalStr("PipeConInfo_HeatingSupplyInlet")),
                new KeyValuePair<short, string>(13, App.LocalStr("PipeConInfo_HeatingReturnOutlet")),
                new KeyValuePair<short, string>(14, App.LocalStr("PipeConInfo_CoolingSupplyInlet")),
                new KeyValuePair<short, string>(15, App.LocalStr("PipeConInfo_CoolingReturnOutlet"))
            };
        static List<KeyValuePair<short, string>> secondaryFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(20, App.LocalStr("PipeConInfo_HydronicSupplyOutlet")),
                new KeyValuePair<short, string>(21, App.LocalStr("PipeConInfo_HydronicReturnInlet")),
                new KeyValuePair<short, string>(22, App.LocalStr("PipeConInfo_HeatingSupplyOutlet")),
                new KeyValuePair<short, string>(23, App.LocalStr("PipeConInfo_HeatingReturnInlet")),
                new KeyValuePair<short, string>(24, App.LocalStr("PipeConInfo_CoolingSupplyOutlet")),
                new KeyValuePair<short, string>(25, App.LocalStr("PipeConInfo_CoolingReturnInlet"))
            };
        static List<KeyValuePair<short, string>> domesticWaterFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(40, App.LocalStr("PipeConInfo_ColdTapWaterInlet")),
                new KeyValuePair<short, string>(41, App.LocalStr("PipeConInfo_ColdTapWaterOutlet")),
                new KeyValuePair<short, string>(42, App.LocalStr("PipeConInfo_HotTapWaterInlet")),
                new KeyValuePair<short, string>(43, App.LocalStr("PipeConInfo_HotTapWaterOutlet")),
                new KeyValuePair<short, string>(44, App.LocalStr("PipeConInfo_CirculationTapWaterInlet")),
                new KeyValuePair<short, string>(45, App.LocalStr("PipeConInfo_CirculationTapWaterOutlet"))
            };
        static List<KeyValuePair<short, string>> internalTankFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(30, App.LocalStr("PipeConInfo_ConnectionToInternalTankInHotArea")),
                new KeyValuePair<short, string>(31, App.LocalStr("PipeConInfo_ConnectionToInternalTankInColdArea"))
            };
        static List<KeyValuePair<short, string>> drainageFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(60, App.LocalStr("PipeConInfo_ServiceConnection")),
                new KeyValuePair<short, string>(61, App.LocalStr("PipeConInfo_DrainageConnection"))
            };
        static List<KeyValuePair<short, string>> expansionFunctionsForMapping =
            new List<KeyValuePair<short, string>>
            {
                new KeyValuePair<short, string>(50, App.LocalStr("PipeConInfo_ExpansionPipeInlet")),
                new KeyValuePair<short, string>(51, App.LocalStr("PipeConInfo_ExpansionPipeOutlet"))
            };
        /// <summary>
        /// Shunt constructor: substationVariantVM stays null, so the attribute write-back in QvRef,
        /// DpRef, FunctionID and SubItemID and the sub-item pairing logic are skipped for this row.
        /// </summary>
        public QpdPipeConnectionInfoVM(CheckChanges checkChanges, ShuntVariantVM shuntVariantVM)
        {
            this.checkChanges = checkChanges;
            this.shuntVariantVM = shuntVariantVM;
        }
        /// <summary>
        /// Substation constructor: enables attribute write-back and the sub-item pairing logic,
        /// while the shunt-only calls in SelectedFunctionID and CircuitType are skipped.
        /// </summary>
        public QpdPipeConnectionInfoVM(CheckChanges checkChanges, SubstationVariantVM substationVariantVM)
        {
            this.checkChanges = checkChanges;
            this.substationVariantVM = substationVariantVM;
        }
        /// <summary>
        /// Id/text pairs of the functions in the current connector type, set by
        /// SetConnectorTypeExtensions and SetSubItemId whenever FunctionID or ConnectorType
        /// changes.
        /// </summary>
        public List<KeyValuePair<short, string>> ConnectorTypeExtentions
        {
            get => PropertyValue(() => ConnectorTypeExtentions);
            set
            {
                SetPropertyValue(() => ConnectorTypeExtentions, value);
                NotifyPropertyChanged(nameof(ConnectorTypeExtentions));
            }
        }
        private string subItemValidationErrors = string.Empty;
        /// <summary>
        /// Last results of ValidateQvRef and ValidateDpRef; ValidateByClass treats the row as
        /// having an error when either is non-empty.
        /// </summary>
        string qvRefValidationErrors = string.Empty;
        string dpRefValidationErrors = string.Empty;

        /// <summary>
        /// Reads always recompute the list through SetAllowedLinkedConnectors, with null replaced
        /// by an empty list. Assigning stores the value and raises a change notification, which
        /// FunctionID uses to make every row's binding read its list again.
        /// </summary>
        public List<QpdPipeConnectionInfoVM> AllowedLinkedConnectors
        {
            get
            {
                var allowedlinkedconnectors = SetAllowedLinkedConnectors();
                return allowedlinkedconnectors == null ? new List<QpdPipeConnectionInfoVM>() : allowedlinkedconnectors;
            }
            set
            {
                SetPropertyValue(() => AllowedLinkedConnectors, value);
                NotifyPropertyChanged(nameof(AllowedLinkedConnectors));
            }
        }
        /// <summary>
        /// The getter builds a new QpdPipeConnectionInfo from the current ConnID, DN, FunctionID
        /// and SubItemID on each read, without qvRef or dpRef; those stored values come from
        /// StoredConnection instead.
        /// </summary>
        public QpdPipeConnectionInfo QpdPipeConnectionInfo
        {
            get
            {
                return new QpdPipeConnectionInfo { connId = ConnID, dn = DN, functionId = FunctionID, subItemId = SubItemID };
            }
            set
            {
                SetPropertyValue(() => QpdPipeConnectionInfo, value);
            }
        }

        /// <summary>
        /// Pushes this row's QvRef/DpRef error state into the substation summary. It acts only for
        /// a substation row whose main view model has a current class of type SUBSTATION; the flag
        /// reflects only this row's last two results, so each call overwrites what any other row's
        /// earlier call set.
        /// </summary>
        public void ValidateByClass()
        {
            // Concatenating the two messages gives a non-empty string when either check found a
            // negative value.
            bool dpQvPipeConnectionsHasErrors = !(qvRefValidationErrors + dpRefValidationErrors).Equals(string.Empty);
            if (substationVariantVM != null && substationVariantVM.MainVM.CurrentClass!= null)
            {
                uint subVarClass = substationVariantVM.MainVM.CurrentClass.QbaseClass;
                switch (subVarClass)
                {
                    case (uint)Enums.QbaseClass.SUBSTATION:
                        // Takes the current variant from the main view model rather than
                        // substationVariantVM, and skips the update when it is not a substation
                        // variant.
                        if (substationVariantVM.MainVM.CurrentProductVM.CurrentVariantVM is SubstationVariantVM subVar)
                        {
                            subVar.IsDpCurvesValidationErrors = dpQvPipeConnectionsHasErrors;
                            subVar.CheckSummaryValidationErrors();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rechecks the pairing of the row with id connId: it is valid when some other row has
        /// pairedFunction and the same SubItemID. Example: row 3 has function 10 and SubItemID 101;
        /// a row 4 with function 11 and SubItemID 101 clears row 3's message, while SubItemID 102
        /// on row 4 sets "3 needs to be paired". The message replaces earlier text and is written
        /// on row connId, not on this instance.
        /// </summary>
        void SetSubItemValidationError(short connId, short pairedFunction)
        {
            if (substationVariantVM != null)
            {
                var conn = substationVariantVM.PipeConnectionsForMapping?.FirstOrDefault(p => p.ConnID == connId);
                // Comparing ConnID keeps a row from counting itself as its own partner; the ==
                // true turns a null collection into false.
                bool connHasValidPair = substationVariantVM.PipeConnectionsForMapping?.Any(p => p.FunctionID == pairedFunction && p.SubItemID == conn.SubItemID && !(p.ConnID == conn.ConnID)) == true;

                if (!connHasValidPair)
                {
                    // Skips rewriting when the message is already there, so repeated validation
                    // leaves the text unchanged.
                    if (!conn.SubItemValidationErrors.Contains($"{conn.ConnID} needs to be paired"))
                    {
                        conn.SubItemValidationErrors = $"{conn.ConnID} needs to be paired{Environment.NewLine}";
                    }
                }
                else
                {
                    conn.SubItemValidationErrors = string.Empty;
                }
            }
        }
        /// <summary>
        /// Walks every mapped row and rechecks each supply/return pair: 10 with 11, 12 with 13, 14
        /// with 15, 20 with 21, 22 with 23, 24 with 25. Tap water, internal tank, drainage and
        /// expansion ids are not checked. The result is this instance's own message after the rows
        /// are processed.
        /// </summary>
        string ValidateLinkedConnectors()
        {
            if (substationVariantVM!=null)
            {
                if (substationVariantVM.PipeConnectionsForMapping == null)
                {
                    return string.Empty;
                }
                foreach (var p in substationVariantVM.PipeConnectionsForMapping)
                {
                    switch (p.FunctionID)
                    {
                        case 10:
                            SetSubItemValidationError(p.ConnID, 11);
                            continue;
                        case 11:
                            SetSubItemValidationError(p.ConnID, 10);
                            continue;
                        case 12:
                            SetSubItemValidationError(p.ConnID, 13);
                            continue;
                        case 13:
                            SetSubItemValidationError(p.ConnID, 12);
                            continue;
                        case 14:
                            SetSubItemValidationError(p.ConnID, 15);
                            continue;
                        case 15:
                            SetSubItemValidationError(p.ConnID, 14);
                            continue;
                        case 20:
                            SetSubItemValidationError(p.ConnID, 21);
                            continue;
                        case 21:
                            SetSubItemValidationError(p.ConnID, 20);
                            continue;
                        case 22:
                            SetSubItemValidationError(p.ConnID, 23);
                            continue;
                        case 23:
                            SetSubItemValidationError(p.ConnID, 22);
                            continue;
                        case 24:
                            SetSubItemValidationError(p.ConnID, 25);
                            continue;
                        case 25:
                            SetSubItemValidationError(p.ConnID, 24);
                            continue;
                        case 40:
                        case 41:
                            continue;
                        case 42:
                        case 43:
                        case 44:
                        case 45:
                            continue;
                        case 30:
                        case 31:
                            continue;
                        case 60:
                        case 61:
                            continue;
                        case 50:
                        case 51:
                            continue;
                        // An id outside every group, including 0 after ConnectorType clears
                        // FunctionID, ends the walk at once with no error, so rows after it in the
                        // list are not rechecked on this pass.
                        default:
                            return "";
                    }
                }
                return SubItemValidationErrors;
            }
            return string.Empty;
        }
        /// <summary>
        /// Dispatches validation for QvRef, DpRef and SubItemID; any other property name validates
        /// nothing itself and only refreshes the class-level summary through ValidateByClass, which
        /// runs on every call.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string errors = string.Empty;

            if (propertyName.Equals(nameof(QvRef)))
            {
                errors = ValidateQvRef();
                // The notification lets bound views re-query errors; if that leads back into
                // OnValidate for the same property, isValidationRunning is still true and the
                // second notification is skipped, which stops the loop.
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged(nameof(QvRef));
                    isValidationRunning = false;
                }
            }
            else if (propertyName.Equals(nameof(DpRef)))
            {
                errors = ValidateDpRef();
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged(nameof(DpRef));
                    isValidationRunning = false;
                }
            }
            else if (propertyName.Equals(nameof(SubItemID)))
            {
                errors = ValidateLinkedConnectors();
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged(nameof(SubItemID));
                    isValidationRunning = false;
                }
            }
            ValidateByClass();
            return errors;
        }
        /// <summary>
        /// Text that does not parse produces no error; only a parsed value below zero does. Commas
        /// become points and parsing uses the invariant culture, so "1,5" and "1.5" both read as
        /// 1.5.
        /// </summary>
        public string ValidateQvRef()
        {
            string errors = string.Empty;
            if (double.TryParse(QvRef.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                if (result < 0)
                {
                    errors = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            // Kept for ValidateByClass, which combines it with the DpRef result.
            qvRefValidationErrors = errors;
            return errors;
        }
        /// <summary>
        /// Same rule as ValidateQvRef, applied to DpRef and kept in dpRefValidationErrors.
        /// </summary>
        public string ValidateDpRef()
        {
            string errors = string.Empty;
            if (double.TryParse(DpRef.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                if (result < 0)
                {
                    errors = App.LocalStr("Tooltip_Value_Negative");
                }
            }
            dpRefValidationErrors = errors;
            return errors;
        }
        /// <summary>
        /// The function texts offered for this row: all 24 for a substation with IsConnId19,
        /// otherwise the primary or secondary six chosen by CircuitType. SelectedFunctionID falls
        /// back to element 0 of this list when given null.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> AllowedFunctions
        {
            get
            {
                if (substationVariantVM != null)
                {
                    if (substationVariantVM.IsConnId19)
                    {
                        return connId19Functions;
                    }
                }
                return CircuitType == 0 ? primaryFunctions : secondaryFunctions;
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<string> ConnectorTypes
        {
            get
            {
                return connectorTypes;
            }
        }
        /// <summary>
        /// The getter reads the first decimal digit of FunctionID: 12 gives "12" and circuit 0,
        /// while 22, 0 and any id outside 10 to 19 give circuit 1. The setter keeps the
        /// supply/return side but always lands on the hydronic function of the new circuit: from 22
        /// (a supply id) setting 0 selects the text for 10, from 23 it selects 11.
        /// </summary>
        public int CircuitType
        {
            get => FunctionID.ToString().StartsWith("1") ? 0 : 1;
            set
            {
                if (value == 0)
                {
                    // IsSupply reads FunctionID before SelectedFunctionID changes it, which is why
                    // the side is preserved.
                    SelectedFunctionID = IsSupply()
                        ? FunctionIDDictionary.SingleOrDefault(x => x.Value == 10).Key
                        : FunctionIDDictionary.SingleOrDefault(x => x.Value == 11).Key;
                }
                else
                {
                    SelectedFunctionID = IsSupply()
                        ? FunctionIDDictionary.SingleOrDefault(x => x.Value == 20).Key
                        : FunctionIDDictionary.SingleOrDefault(x => x.Value == 21).Key;
                }
                // AllowedFunctions depends on CircuitType, so its list is announced as changed
                // after the new function is in place.
                NotifyPropertyChanged(() => AllowedFunctions);
                NotifyPropertyChanged(() => SelectedFunctionID);
                shuntVariantVM?.ValidateConnections();
            }
        }
        /// <summary>
        /// The stored connection with this row's id: in the substation's variant or the shunt's
        /// product; null when there is none.
        /// </summary>
        private QpdPipeConnectionInfo StoredConnection()
        {
            // A substation row reads its variant's attribute and a shunt row its product's.
            // Entries of other types are skipped by OfType, and the first entry with a matching
            // connId wins.
            MCDatabaseController.Models.BaseElement element = substationVariantVM != null ? substationVariantVM.Variant : shuntVariantVM?.Product;
            return element != null && element.TryGetAttribute("qpdPipeConnectionInfo", out var attribute) && attribute.GetValue<object>() is object[] connections
                ? connections.OfType<QpdPipeConnectionInfo>().FirstOrDefault(p => p.connId == ConnID)
                : null;
        }
        /// <summary>
        /// Reads the stored qvRef as invariant-culture text, or empty when there is no stored
        /// entry. Writing only takes effect for a substation row: the parsed value is set on the
        /// stored entry with this ConnID and the attribute is given a new array of the same
        /// entries.
        /// </summary>
        public string QvRef
        {
            get => StoredConnection()?.qvRef.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            set
            {
                // Parsed before the branch; if parsing fails the stored value stays as it was, but
                // change checking, CheckIfClearAvailable and the notification still run.
                bool result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float res);
                if (substationVariantVM != null)
                {
                    var qpdPipeConnectionInfo = (object[])substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].Value;
                    var cons = qpdPipeConnectionInfo.Cast<QpdPipeConnectionInfo>().ToArray();
                    if (cons != null)
                    {
                        if (result)
                        {
                            // Requires a stored entry with this ConnID; FirstOrDefault otherwise
                            // yields null and the assignment throws.
                            cons.Where(p => p.connId == ConnID).FirstOrDefault().qvRef = res;
                            substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].SetValue<object[]>(cons);
                        }
                        // Change checking is skipped while IsDisableChangeChecking is set on the
                        // shared CheckChanges instance.
                        if (!checkChanges.IsDisableChangeChecking)
                        {
                            checkChanges.CheckAttributeChanges();
                        }
                        substationVariantVM.CheckIfClearAvailable();
                        NotifyPropertyChanged(nameof(QvRef));
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors QvRef for the dpRef field of the same stored entry, with the same parsing,
        /// write-back and notifications.
        /// </summary>
        public string DpRef
        {
            get => StoredConnection()?.dpRef.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            set
            {
                bool result = float.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float res);
                if (substationVariantVM != null)
                {
                    var qpdPipeConnectionInfo = (object[])substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].Value;
                    var cons = qpdPipeConnectionInfo.Cast<QpdPipeConnectionInfo>().ToArray();
                    if (cons != null)
                    {
                        if (result)
                        {
                            cons.Where(p => p.connId == ConnID).FirstOrDefault().dpRef = res;
                            substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].SetValue<object[]>(cons);
                        }
                        if (!checkChanges.IsDisableChangeChecking)
                        {
                            checkChanges.CheckAttributeChanges();
                        }
                        substationVariantVM.CheckIfClearAvailable();
                        NotifyPropertyChanged(nameof(DpRef));
                    }
                }
            }
        }

        /// <summary>
        /// Key that links this row to its entry in the stored attribute array; QvRef, DpRef,
        /// FunctionID and SubItemID all locate that entry by it.
        /// </summary>
        public short ConnID
        {
            get => PropertyValue(() => ConnID);
            set
            {
                SetPropertyValue(() => ConnID, value);
                if (QpdPipeConnectionInfo != null)
                    QpdPipeConnectionInfo.connId = value;
            }
        }
        public float DN
        {
            get => PropertyValue(() => DN);
            set
            {
                SetPropertyValue(() => DN, value);
                if (QpdPipeConnectionInfo != null)
                    QpdPipeConnectionInfo.dn = value;
            }
        }
        public string ConnIdLabel
        {
            get => PropertyValue(() => ConnIdLabel);
            set => SetPropertyValue(() => ConnIdLabel, value);
        }
        /// <summary>
        /// Derived from FunctionID's group whenever the id is in one, so the stored value shows
        /// only for ids outside all groups, such as 0. The setter compares with this derived value,
        /// stores and announces the new type, clears FunctionID to 0 so the stored value takes
        /// over, then loads that type's function list.
        /// </summary>
        public string ConnectorType
        {
            get => FunctionID switch
            {
                10 or 11 or 12 or 13 or 14 or 15 => "Primary",
                20 or 21 or 22 or 23 or 24 or 25 => "Secondary",
                40 or 41 or 42 or 43 or 44 or 45 => "Domestic water",
                30 or 31 => "Internal tank",
                60 or 61 => "Drainage",
                50 or 51 => "Expansion",
                _ => PropertyValue(() => ConnectorType)
            };
            set
            {
                if (ConnectorType != value)
                {
                    SetPropertyValue(() => ConnectorType, value);
                    NotifyPropertyChanged(nameof(ConnectorType));
                    // For a substation row this runs the full FunctionID setter with 0: the stored
                    // entry's functionId becomes 0 and no sub-item range is applied.
                    FunctionID = 0;
                    SetConnectorTypeExtensions(value);
                }
            }
        }
        /// <summary>
        /// Keeps SubItemID when it already lies in the connector type's range and otherwise takes a
        /// free id from GetNextSubItemID: Primary 101 to 129, Secondary 201 to 229, Domestic water
        /// 300 or 301 to 329, and 1 to 99 for the rest. Example: a primary row with SubItemID 205
        /// gets the lowest id from 101 upward that no mapped row uses. Each assignment runs the
        /// SubItemID setter, which writes the stored entry and revalidates pairing.
        /// </summary>
        void SetSubItemId(string connectorType)
        {
            switch (connectorType)
            {
                case "Primary":
                    if (SubItemID is < 101 or > 129) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = primaryFunctionsForMapping;
                    break;
                case "Secondary":
                    if (SubItemID is < 201 or > 229) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = secondaryFunctionsForMapping;
                    break;
                case "Internal tank":
                    if (SubItemID is < 1 or > 99) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = internalTankFunctionsForMapping;
                    break;
                case "Domestic water":
                    // Functions 40 and 41 always share SubItemID 300; the other domestic water
                    // functions keep or get an id in 301..329.
                    if (FunctionID == 40 || FunctionID == 41) SubItemID = 300;
                    else if (SubItemID is < 301 or > 329) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = domesticWaterFunctionsForMapping;
                    break;
                case "Drainage":
                    if (SubItemID is < 1 or > 99) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = drainageFunctionsForMapping;
                    break;
                case "Expansion":
                    if (SubItemID is < 1 or > 99) SubItemID = GetNextSubItemID();
                    ConnectorTypeExtentions = expansionFunctionsForMapping;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sets only the function list; the names match the literals ConnectorType's getter
        /// returns, and any other text leaves the current list in place.
        /// </summary>
        void SetConnectorTypeExtensions(string connectorType)
        {
            switch (connectorType)
            {
                case "Primary":
                    ConnectorTypeExtentions = primaryFunctionsForMapping;
                    break;
                case "Secondary":
                    ConnectorTypeExtentions = secondaryFunctionsForMapping;
                    break;
                case "Internal tank":
                    ConnectorTypeExtentions = internalTankFunctionsForMapping;
                    break;
                case "Domestic water":
                    ConnectorTypeExtentions = domesticWaterFunctionsForMapping;
                    break;
                case "Drainage":
                    ConnectorTypeExtentions = drainageFunctionsForMapping;
                    break;
                case "Expansion":
                    ConnectorTypeExtentions = expansionFunctionsForMapping;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Lists the rows this row may be linked to: for supply/return ids, rows with the opposite
        /// id (12 lists rows with 13); for 42 to 45, rows with the partner id; for internal tank,
        /// expansion and drainage, rows with the same id, this row included; for 40, 41, other ids
        /// or a shunt row, none. Returns null when the substation has no mapped rows, which callers
        /// turn into an empty list.
        /// </summary>
        List<QpdPipeConnectionInfoVM> SetAllowedLinkedConnectors()
        {
            
            if (substationVariantVM != null)
            {
                switch (FunctionID)
                {
                    case 10:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 11).ToList();
                    case 11:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 10).ToList();
                    case 12:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 13).ToList();
                    case 13:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 12).ToList();
                    case 14:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 15).ToList();
                    case 15:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 14).ToList();

                    case 20:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 21).ToList();
                    case 21:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 20).ToList();
                    case 22:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 23).ToList();
                    case 23:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 22).ToList();
                    case 24:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 25).ToList();
                    case 25:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 24).ToList();

                    case 40:
                        return new List<QpdPipeConnectionInfoVM>();
                    case 41:
                        return new List<QpdPipeConnectionInfoVM>();
                    case 42:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 43).ToList();
                    case 43:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 42).ToList();
                    case 44:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 45).ToList();
                    case 45:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 44).ToList();

                    case 30:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 30).ToList();
                    case 31:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 31).ToList();

                    case 50:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 50).ToList();
                    case 51:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 51).ToList();

                    case 60:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 60).ToList();
                    case 61:
                        return substationVariantVM.PipeConnectionsForMapping?.Where(p => p.FunctionID == 61).ToList();

                    default:
                        return new List<QpdPipeConnectionInfoVM>();
                }
            } 
            return new List<QpdPipeConnectionInfoVM>();
        }
        public string ConnTitle
        {
            get => PropertyValue(() => ConnTitle);
            set => SetPropertyValue(() => ConnTitle, value);
        }
        /// <summary>
        /// Turns a function text into FunctionID through FunctionIDDictionary; a text that is not a
        /// key throws KeyNotFoundException, and null picks the first allowed function. FunctionID
        /// is set before the text is stored, so its setter's work is done by the time the selection
        /// changes.
        /// </summary>
        public string SelectedFunctionID
        {
            get => PropertyValue(() => SelectedFunctionID);
            set
            {
                string newValue = value ?? AllowedFunctions[0];
                FunctionID = FunctionIDDictionary[newValue];
                SetPropertyValue(() => SelectedFunctionID, newValue);

                // Shunt rows hand the change to the shunt view model, but only once it has a
                // PipeConnections collection.
                if (shuntVariantVM != null)
                {
                    if (shuntVariantVM.PipeConnections != null)
                    {
                        shuntVariantVM.UpdateConnectionInfo();
                        checkChanges.CheckAttributeChanges();
                        shuntVariantVM.ValidateConnections();
                    }
                }

            }
        }
        /// <summary>
        /// Returns the lowest id in minAllowed..maxAllowed that usedIds does not contain, or -1
        /// when usedIds is null or every id is taken. Example: used {101, 102, 104} with 101..129
        /// gives 103. FirstOrDefault yields 0 when nothing is free, which is read as none; this
        /// holds because every caller passes a minimum of at least 1.
        /// </summary>
        short GetNextAvailableId(IEnumerable<short> usedIds, short minAllowed, short maxAllowed)
        {
            if (usedIds is null) return -1;

            var usedSet = usedIds.ToHashSet();

            int availableId = Enumerable.Range(minAllowed, maxAllowed - minAllowed + 1)
                                        .FirstOrDefault(id => !usedSet.Contains((short)id));

            return (short)(availableId == 0 ? -1 : availableId);
        }
        /// <summary>
        /// Picks a sub-item id for this row's FunctionID group from the ids used by all mapped
        /// rows, this one included. The range follows this row's FunctionID even when
        /// SwapLinkedConnectors assigns the result to another row. Functions 40 and 41 always get
        /// 300; an unknown id or a shunt row gives 0, and a full range gives -1.
        /// </summary>
        short GetNextSubItemID()
        {
            if (substationVariantVM != null)
            {
                switch (FunctionID)
                {
                    case 10 or 11 or 12 or 13 or 14 or 15:
                        var usedIdsPrimary = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIdsPrimary, 101, 129);

                    case 20 or 21 or 22 or 23 or 24 or 25:
                        var usedIdsSecondary = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIdsSecondary, 201, 229);

                    case 40 or 41:
                        return 300;

                    case 42 or 43 or 44 or 45:
                        var usedIdsDomesticWater = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIdsDomesticWater, 301, 329);

                    // Internal tank, expansion and drainage draw from one shared pool 1 to 99,
                    // since each checks against every mapped row's SubItemID.
                    case 30 or 31:
                        var usedIdsInternalTank = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIdsInternalTank, 1, 99);

                    case 50 or 51:
                        var usedIdsExpansion = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIdsExpansion, 1, 99);

                    case 60 or 61:
                        var usedIds = substationVariantVM.PipeConnectionsForMapping?.Select(i => i.SubItemID).ToHashSet();
                        return GetNextAvailableId(usedIds, 1, 99);

                    default:
                        return 0;
                }
            }
            return 0;
        }
        /// <summary>
        /// Central update of a substation row. Order: store the id, refresh this row's
        /// linked-connector list, load the type's function list and keep or allocate a SubItemID
        /// (which writes subItemId and revalidates pairing), refresh all rows' lists, then write
        /// functionId into the stored entry, run change checking and validate. For a shunt row only
        /// the value is stored.
        /// </summary>
        public short FunctionID
        {
            get => PropertyValue(() => FunctionID);
            set
            {
                SetPropertyValue(() => FunctionID, value);
                if (QpdPipeConnectionInfo != null)
                    QpdPipeConnectionInfo.functionId = value;
                if (substationVariantVM != null)
                {
                    AllowedLinkedConnectors = SetAllowedLinkedConnectors();
                    if (AllowedLinkedConnectors == null)
                    {
                        AllowedLinkedConnectors = new List<QpdPipeConnectionInfoVM>();
                    }
                    // Ids outside the groups, such as 0 from the ConnectorType setter, match no
                    // case, so the function list and SubItemID stay as they were.
                    switch (value)
                    {
                        case 10 or 11 or 12 or 13 or 14 or 15:
                            SetConnectorTypeExtensions("Primary");
                            SetSubItemId("Primary");
                            break;
                        case 20 or 21 or 22 or 23 or 24 or 25:
                            SetConnectorTypeExtensions("Secondary");
                            SetSubItemId("Secondary");
                            break;
                        case 40 or 41 or 42 or 43 or 44 or 45:
                            SetConnectorTypeExtensions("Domestic water");
                            SetSubItemId("Domestic water");
                            break;
                        case 30 or 31:
                            SetConnectorTypeExtensions("Internal tank");
                            SetSubItemId("Internal tank");
                            break;
                        case 50 or 51:
                            SetConnectorTypeExtensions("Expansion");
                            SetSubItemId("Expansion");
                            break;
                        case 60 or 61:
                            SetConnectorTypeExtensions("Drainage");
                            SetSubItemId("Drainage");
                            break;
                    }

                    if (substationVariantVM.PipeConnectionsForMapping != null)
                    {
                        // Each row is given a list computed for this row, but its getter
                        // recomputes from that row's own FunctionID, so the assignment serves to
                        // raise each row's change notification.
                        foreach (var p in substationVariantVM.PipeConnectionsForMapping)
                        {
                            p.AllowedLinkedConnectors = SetAllowedLinkedConnectors();
                        }
                    }
                    if (QpdPipeConnectionInfo != null)
                        QpdPipeConnectionInfo.functionId = value;
                    // Read afresh from the attribute after SetSubItemId may already have replaced
                    // it; the entry with this ConnID must exist, or the assignment below throws.
                    var qpdPipeConnectionInfo = (object[])substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].Value;
                    var cons = qpdPipeConnectionInfo.Cast<QpdPipeConnectionInfo>().ToArray();
                    if (cons != null)
                    {
                        cons.Where(p => p.connId == ConnID).FirstOrDefault().functionId = value;
                        substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].SetValue<object[]>(cons);
                        if (!checkChanges.IsDisableChangeChecking)
                        {
                            checkChanges.CheckAttributeChanges();
                        }
                        substationVariantVM.CheckIfClearAvailable();
                        NotifyPropertyChanged(nameof(FunctionID));
                        // FunctionID has no own check in OnValidate, so this only refreshes the
                        // class-level summary.
                        OnValidate(nameof(FunctionID));
                    }
                }
            }
        }
        /// <summary>
        /// The getter finds the first other row sharing this SubItemID and returns its ConnID, or 0
        /// when there is none or for a shunt row; it does not read the value the setter stores.
        /// </summary>
        public short LinkedConnectorID
        {
            get
            {
                if (substationVariantVM != null)
                {
                    var linkedConnector = substationVariantVM?.PipeConnectionsForMapping.Where(p => p.SubItemID == SubItemID && !(p.ConnID == ConnID)).FirstOrDefault();
                    if (linkedConnector != null)
                    {
                        return linkedConnector.ConnID;
                    }
                    return 0;
                }
                return 0;
            }
            set
            {
                if (allowSetLinkedConnectorID)
                {
                    SetPropertyValue(() => LinkedConnectorID, value);
                    NotifyPropertyChanged(nameof(LinkedConnectorID));
                    // Zero stores the value without moving any row. The second argument reads the
                    // getter, so it is the row currently sharing this SubItemID, not the value
                    // just stored.
                    if (value != 0)
                    {
                        SwapLinkedConnectors(value, LinkedConnectorID);
                    }
                }

            }
        }

        /// <summary>
        /// Makes linkingConnectorId the only partner of this row. The old partner and any other row
        /// in the linking row's group get fresh sub-item ids and a 0 link; then the linking row
        /// takes this row's SubItemID and links back. Example: rows 1 and 2 share 101, row 3 has
        /// 102; choosing 3 on row 1 gives row 2 a free id such as 103, and row 3 takes 101.
        /// Choosing the current partner returns at once.
        /// </summary>
        void SwapLinkedConnectors(short linkingConnectorId, short currentLinkedConnectorId)
        {
            if (substationVariantVM != null)
            {
                if (linkingConnectorId == currentLinkedConnectorId)
                    return;
                allowSetLinkedConnectorID = false;
                var linkingConnector = substationVariantVM?.PipeConnectionsForMapping.Where(p => p.ConnID == linkingConnectorId).FirstOrDefault();
                if (linkingConnector != null)
                {
                    var oldLinkedConnector = substationVariantVM?.PipeConnectionsForMapping.Where(p => p.ConnID == currentLinkedConnectorId).FirstOrDefault();
                    if (oldLinkedConnector != null)
                    {
                        oldLinkedConnector.SubItemID = GetNextSubItemID();
                        oldLinkedConnector.LinkedConnectorID = 0;
                    }
                    var currentConnector = substationVariantVM?.PipeConnectionsForMapping.Where(p => p.SubItemID == linkingConnector.SubItemID && p.ConnID != linkingConnectorId && !(p.ConnID == ConnID)).FirstOrDefault();
                    if (currentConnector != null)
                    {
                        currentConnector.SubItemID = GetNextSubItemID();
                        currentConnector.LinkedConnectorID = 0;
                    }
                    linkingConnector.SubItemID = SubItemID;
                    // Runs the linking row's own setter; its getter then finds this row as
                    // partner, so its nested swap returns at once.
                    linkingConnector.LinkedConnectorID = ConnID;
                }
                allowSetLinkedConnectorID = true;
            }
        }
        /// <summary>
        /// Writes the id into this row's stored entry, which must exist, and then reruns pairing
        /// validation over every mapped row, so changing one row's group can clear or set messages
        /// on others.
        /// </summary>
        public short SubItemID
        {
            get => PropertyValue(() => SubItemID);
            set
            {
                SetPropertyValue(() => SubItemID, value);
                if (QpdPipeConnectionInfo != null)
                    QpdPipeConnectionInfo.subItemId = value;
                if (substationVariantVM != null)
                {
                    var qpdPipeConnectionInfo = (object[])substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].Value;
                    var cons = qpdPipeConnectionInfo.Cast<QpdPipeConnectionInfo>().ToArray();
                    if (cons != null)
                    {
                        cons.Where(p => p.connId == ConnID).FirstOrDefault().subItemId = value;
                        substationVariantVM.Variant.Attributes["qpdPipeConnectionInfo"].SetValue<object[]>(cons);

                        if (!checkChanges.IsDisableChangeChecking)
                        {
                            checkChanges.CheckAttributeChanges();
                        }
                        substationVariantVM.CheckIfClearAvailable();
                        NotifyPropertyChanged(nameof(SubItemID));
                        OnValidate(nameof(SubItemID));
                    }
                }
            }
        }

        /// <summary>
        /// Maps ConnID 301 to 304 onto 1 to 4; every other ConnID gives 0.
        /// </summary>
        public short ID => ConnID switch { 301 => 1, 302 => 2, 303 => 3, 304 => 4, _ => 0 };

        bool IsSupply()
        {
            return supplyIDs.Contains(FunctionID);
        }
    }
}
