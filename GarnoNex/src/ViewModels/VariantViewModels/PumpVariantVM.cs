/*
 * Presents one pump variant for editing. It wraps the variant's flow/pressure-drop point lists in
 * two observable row collections: plain rows and rows that also carry an rpm value. It exposes the
 * min/max entries of the ADp piping curve list as editable strings, runs the add, remove and clear
 * row commands, and turns the validation flags into tab styles, save-button styles and a validity
 * flag. All edits share one change checker taken from MainVM. After each model change the code
 * calls the matching Check… method on it, and the A/Dp property setters skip that call while
 * checking is disabled.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using Magnum.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// The variant's parent PumpProduct decides the row layout: a FREEDI pump keeps plain rows in
    /// sync with rpm rows, and every other pump type edits the rpm rows alone.
    /// </summary>
    public class PumpVariantVM : VariantVM, IHnDeviceDimDataDevice
    {
        /// <summary>
        /// Obtained with an `as` cast from MainVM.CheckChanges, so it is null when the main view
        /// model's checker is not a CheckPumpChanges.
        /// </summary>
        private CheckPumpChanges checkPumpChanges;
        /// <summary>
        /// Private mirror of QvDpPointsPumpWithRpmVMs; the property setter and
        /// SetQvDpPointsExtensionVMs reassign it whenever the collection instance changes.
        /// </summary>
        private ObservableCollection<QvDpPointsPumpWithRpmVM> qvDpPointsPumpWithRpmVMs;

        /// <summary>
        /// Both row collections are created before SetQvDpPointsExtensionVMs runs, because that
        /// method calls Clear on them and would throw on null.
        /// </summary>
        public PumpVariantVM(PumpVariant pumpVariant, MainVM mainVM) : base(pumpVariant, mainVM)
        {
            checkPumpChanges = mainVM.CheckChanges as CheckPumpChanges;
            QvDpPointsPumpVMs = new ObservableCollection<QvDpPointsPumpVM>();
            QvDpPointsPumpWithRpmVMs = new ObservableCollection<QvDpPointsPumpWithRpmVM>();
            SetQvDpPointsExtensionVMs();
            HnDeviceDimDataVM = new HnDeviceDimDataVM(mainVM, pumpVariant, mainVM.CheckChanges);
            PowerSupplyVM = new PowerSupplyVM(this);
            ClearQvDpRows = new CRelayCommand(param => ClearQvDpRowsCmdExecute());
            RemoveQvDpRow = new CRelayCommand(param => RemoveQvDpRowCmdExecute());
            ClearQvDpRpmRows = new CRelayCommand(param => ClearQvDpRpmRowsCmdExecute());
            RemoveQvDpRpmRow = new CRelayCommand(param => RemoveQvDpRpmRowCmdExecute());
            IsValidationAllowed = true;
            // The pump type chooses which button set is evaluated at start: FREEDI pumps get the
            // plain-row check, all others the rpm-row check.
            PumpProduct pumpParent = (PumpProduct)Variant.Parent;
            if (pumpParent.PumpType == PumpType.FREEDI)
                CheckIfQvDpButtonsEnabled();
            else
                CheckIfQvDpWithRpmButtonsEnabled();
            // Both remove buttons start disabled whatever the row count, which overrides the value
            // the check above may have set.
            IsRemoveQvDpRowEnabled = false;
            IsRemoveQvDpRpmRowEnabled = false;
        }

        #region PROPERTIES
        /// <summary>
        /// Returns null when the base Variant is not a PumpVariant.
        /// </summary>
        public PumpVariant PumpVariant { get => Variant as PumpVariant; set => Variant = value; }
        public PowerSupplyVM PowerSupplyVM { get; set; }
        public HnDeviceDimDataVM HnDeviceDimDataVM { get => PropertyValue<HnDeviceDimDataVM>(() => HnDeviceDimDataVM); set => SetPropertyValue(() => HnDeviceDimDataVM, value); }
        public ObservableCollection<QvDpPointsPumpVM> QvDpPointsPumpVMs { get => PropertyValue<ObservableCollection<QvDpPointsPumpVM>>(() => QvDpPointsPumpVMs); set => SetPropertyValue(() => QvDpPointsPumpVMs, value); }
        /// <summary>
        /// The setter also copies the new instance into the private field, so the two never point
        /// at different collections.
        /// </summary>
        public ObservableCollection<QvDpPointsPumpWithRpmVM> QvDpPointsPumpWithRpmVMs { get => PropertyValue<ObservableCollection<QvDpPointsPumpWithRpmVM>>(() => QvDpPointsPumpWithRpmVMs); set { SetPropertyValue(() => QvDpPointsPumpWithRpmVMs, value); qvDpPointsPumpWithRpmVMs = value; } }

        /// <summary>
        /// These four flags are recomputed by CheckIfQvDpButtonsEnabled and
        /// CheckIfQvDpWithRpmButtonsEnabled after rows change.
        /// </summary>
        public bool IsRemoveQvDpRowEnabled { get => PropertyValue<bool>(() => IsRemoveQvDpRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpRowEnabled, value); }
        public bool IsRemoveQvDpRpmRowEnabled { get => PropertyValue<bool>(() => IsRemoveQvDpRpmRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpRpmRowEnabled, value); }
        public bool IsClearQvDpRowEnabled { get => PropertyValue<bool>(() => IsClearQvDpRowEnabled); set => SetPropertyValue(() => IsClearQvDpRowEnabled, value); }
        public bool IsClearQvDpRpmRowEnabled { get => PropertyValue<bool>(() => IsClearQvDpRpmRowEnabled); set => SetPropertyValue(() => IsClearQvDpRpmRowEnabled, value); }

        /// <summary>
        /// Read by the remove commands to find the row to delete, then moved to a neighbouring row
        /// once it is gone.
        /// </summary>
        public QvDpPointsPumpVM SelectedQvDpRow { get => PropertyValue<QvDpPointsPumpVM>(() => SelectedQvDpRow); set => SetPropertyValue(() => SelectedQvDpRow, value); }
        public QvDpPointsPumpWithRpmVM SelectedQvDpWithRpmRow { get => PropertyValue<QvDpPointsPumpWithRpmVM>(() => SelectedQvDpWithRpmRow); set => SetPropertyValue(() => SelectedQvDpWithRpmRow, value); }

        /// <summary>
        /// This element corresponds to PumpVariant.ADpCurvesPipingList element
        /// </summary>
        public List<ADpCurvesPiping> VariantADpCurvesPipingList { get => PumpVariant.ADpCurvesPipingList; set => PumpVariant.ADpCurvesPipingList = value; }
        /// <summary>
        /// Reads Qv from the first list element whose A equals "0" and returns an empty string when
        /// no such element exists. The setter writes that same element, runs the ADp change check
        /// unless checking is disabled, and raises the notification. When no element matches, the
        /// new value is dropped and no notification fires.
        /// </summary>
        public string AdpMinQv
        {
            get
            {
                string val = string.Empty;
                foreach (ADpCurvesPiping element in VariantADpCurvesPipingList)
                {
                    if (element.A.Equals("0"))
                    {
                        val = element.Qv;
                        break;
                    }
                }
                return val;
            }
            set
            {
                foreach (ADpCurvesPiping element in VariantADpCurvesPipingList)
                {
                    if (element.A.Equals("0"))
                    {
                        element.Qv = value;
                        if (!checkPumpChanges.IsDisableChangeChecking)
                            checkPumpChanges.CheckADpCurvesPipingChanges();
                        NotifyPropertyChanged("AdpMinQv");
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same lookup as AdpMinQv, but on the first element whose A equals "1"; with no match, the
        /// getter returns an empty string and the setter does nothing.
        /// </summary>
        public string AdpMaxQv
        {
            get
            {
                string val = string.Empty;
                foreach (ADpCurvesPiping element in VariantADpCurvesPipingList)
                {
                    if (element.A.Equals("1"))
                    {
                        val = element.Qv;
                        break;
                    }
                }
                return val;
            }
            set
            {
                foreach (ADpCurvesPiping element in VariantADpCurvesPipingList)
                {
                    if (element.A.Equals("1"))
                    {
                        element.Qv = value;
                        if (!checkPumpChanges.IsDisableChangeChecking)
                            checkPumpChanges.CheckADpCurvesPipingChanges();
                        NotifyPropertyChanged("AdpMaxQv");
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reads and writes Dp on the first element whose A is "0". It reaches the list through
        /// PumpVariant directly, which is the same list that VariantADpCurvesPipingList returns.
        /// </summary>
        public string AdpMinDp
        {
            get
            {
                string val = string.Empty;
                foreach (ADpCurvesPiping element in PumpVariant.ADpCurvesPipingList)
                {
                    if (element.A.Equals("0"))
                    {
                        val = element.Dp;
                        break;
                    }
                }
                return val;
            }
            set
            {
                foreach (ADpCurvesPiping element in PumpVariant.ADpCurvesPipingList)
                {
                    if (element.A.Equals("0"))
                    {
                        element.Dp = value;
                        if (!checkPumpChanges.IsDisableChangeChecking)
                            checkPumpChanges.CheckADpCurvesPipingChanges();
                        NotifyPropertyChanged("AdpMinDp");
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Dp counterpart of AdpMaxQv: it works on the first element whose A equals "1", and a
        /// missing element leaves the setter silent.
        /// </summary>
        public string AdpMaxDp
        {
            get
            {
                string val = string.Empty;
                foreach (ADpCurvesPiping element in PumpVariant.ADpCurvesPipingList)
                {
                    if (element.A.Equals("1"))
                    {
                        val = element.Dp;
                        break;
                    }
                }
                return val;
            }
            set
            {
                foreach (ADpCurvesPiping element in PumpVariant.ADpCurvesPipingList)
                {
                    if (element.A.Equals("1"))
                    {
                        element.Dp = value;
                        if (!checkPumpChanges.IsDisableChangeChecking)
                            checkPumpChanges.CheckADpCurvesPipingChanges();
                        NotifyPropertyChanged("AdpMaxDp");
                        break;
                    }
                }
            }
        }
        public bool IsMinimumValuePairs { get; set; }
        /// <summary>
        /// Together with IsQvdpValidationErrors, this flag decides the second tab's error state in
        /// CheckSummaryValidationErrors.
        /// </summary>
        public bool IsHnDeviceDimDataValidationErrors { get; set; }
        public bool IsQvdpValidationErrors { get; set; }
        /// <summary>
        /// These commands are created in the constructor, each bound to one of the private
        /// …CmdExecute methods below.
        /// </summary>
        public CRelayCommand RemoveQvDpRow { get; set; }
        public CRelayCommand RemoveQvDpRpmRow { get; set; }
        public CRelayCommand ClearQvDpRows { get; set; }
        public CRelayCommand ClearQvDpRpmRows { get; set; }
        #endregion

        #region OTHER METHODS
        /// <summary>
        /// When another variant is selected, the row view models are rebuilt from its lists and the
        /// stale validation flags are reset.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            SetQvDpPointsExtensionVMs();
            ClearValidationErrors();
        }
        /// <summary>
        /// The order matters. Values are restored and changes cleared first, then checking is
        /// re-enabled, the view models are rebuilt and the diagram is redrawn.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            checkPumpChanges.ReturnToOriginalValues();
            checkPumpChanges.ClearOverallChanges();
            checkPumpChanges.IsDisableChangeChecking = false;
            HnDeviceDimDataVM = new HnDeviceDimDataVM(MainVM, PumpVariant, MainVM.CheckChanges);
            SetQvDpPointsExtensionVMs();
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
            MainVM.DiagramControl.DrawDiagram(this);
            ClearValidationErrors();
            // The original snapshots are stored last, so later change comparisons start from the
            // just-restored state.
            checkPumpChanges.StoreOriginalProductValues();
            checkPumpChanges.StoreOriginalVariantValues();
        }

        /// <summary>
        /// Resets the three tab error flags, then recomputes the summary so the styles and the
        /// validity flag match the cleared state.
        /// </summary>
        public void ClearValidationErrors()
        {
            IsQvdpValidationErrors = false;
            IsHnDeviceDimDataValidationErrors = false;
            IsPowerTabValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Works in three passes. The second tab reflects dimension and Qv/Dp errors, the power tab
        /// reflects power errors, and a final pass handles errors outside the tabs. IsTabErrors
        /// records whether any tab pass found an error, so the final pass does not wipe that
        /// result. For example, with no tab selected and IsWeightNegativeError true, only the last
        /// pass acts: it sets the error tooltip, the error button style and IsValid false.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            // The weight-negative flag is the only source of errors outside the tabs.
            IsErrorsOutsideTabs = IsWeightNegativeError;
            if (IsSecondTabSelected)
            {
                if (IsHnDeviceDimDataValidationErrors || IsQvdpValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkPumpChanges.IsValid = false;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkPumpChanges.IsValid = true;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }
            // This block also runs when the power tab is not selected but has errors, so a power
            // error still restyles the tab and the save button.
            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkPumpChanges.IsValid = false;
                    PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkPumpChanges.IsValid = true;
                    PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }
            // Outside-tab errors always force an invalid state. Otherwise the message and styles
            // are reset only when no tab pass recorded an error.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkPumpChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                    checkPumpChanges.IsValid = true;
                }
            }
        }
        #endregion

        #region ExtensionVMs & Buttons methods
        /// <summary>
        /// Rebuilds the row view models from the variant's lists and seeds empty lists with three
        /// rows of -999 values, writing them into the variant too. For FREEDI pumps the two
        /// collections are then reconciled. Filled rpm rows replace the plain rows and
        /// QvDpPointsList. When there are more plain rows than rpm rows, rpm rows are rebuilt from
        /// the plain rows with Rpm 0.
        /// </summary>
        public void SetQvDpPointsExtensionVMs()
        {
            PumpProduct pumpParent = (PumpProduct)Variant.Parent;
            if (pumpParent.PumpType == PumpType.FREEDI)
            {
                // For non-FREEDI pumps the plain-row collection is left as it was.
                QvDpPointsPumpVMs.Clear();
                if (PumpVariant.QvDpPointsList.Count == 0)
                {
                    // An empty list gets exactly three placeholder rows. The button checks treat
                    // -999 as an unfilled value, so these rows do not enable Clear.
                    for (int i = 0; i < 3; i++)
                    {
                        QvDpPoints qvDpPoints = new QvDpPoints() { Qv = -999f, Dp = -999f };
                        QvDpPointsExtension qvDpPointsExtension = new QvDpPointsExtension(qvDpPoints);
                        PumpVariant.QvDpPointsList.Add(qvDpPointsExtension);
                        QvDpPointsPumpVM qvDpPointsPumpVM = new QvDpPointsPumpVM(qvDpPointsExtension, this, checkPumpChanges);
                        QvDpPointsPumpVMs.Add(qvDpPointsPumpVM);
                    }
                }
                else
                {
                    foreach (QvDpPointsExtension qvDpPointsExtension in PumpVariant.QvDpPointsList)
                    {
                        QvDpPointsPumpVM qvDpPointsPumpVM = new QvDpPointsPumpVM(qvDpPointsExtension, this, checkPumpChanges);
                        QvDpPointsPumpVMs.Add(qvDpPointsPumpVM);
                    }
                }
            }
            // The rpm rows are rebuilt for every pump type, not only FREEDI.
            QvDpPointsPumpWithRpmVMs.Clear();
            if (PumpVariant.QvDpPointsPumpList.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    QvDpPointsPump qvDpPointsPump = new QvDpPointsPump() { Qv = -999f, dP = -999f, Rpm = -999f };
                    QvDpPointsPumpExtension qvDpPointsPumpExtension = new QvDpPointsPumpExtension(qvDpPointsPump);
                    PumpVariant.QvDpPointsPumpList.Add(qvDpPointsPumpExtension);
                    QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM = new QvDpPointsPumpWithRpmVM(qvDpPointsPumpExtension, this, checkPumpChanges);
                    QvDpPointsPumpWithRpmVMs.Add(qvDpPointsPumpWithRpmVM);
                }
            }
            else
            {
                foreach (QvDpPointsPumpExtension qvDpPointsPumpExtension in PumpVariant.QvDpPointsPumpList)
                {
                    QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM = new QvDpPointsPumpWithRpmVM(qvDpPointsPumpExtension, this, checkPumpChanges);
                    QvDpPointsPumpWithRpmVMs.Add(qvDpPointsPumpWithRpmVM);
                }
            }
            qvDpPointsPumpWithRpmVMs = QvDpPointsPumpWithRpmVMs;
            if (pumpParent.PumpType == PumpType.FREEDI)
            {
                // First() cannot fail here, because the rpm collection was just filled with at
                // least three rows when the list was empty.
                if (!QvDpPointsPumpWithRpmVMs.First().Flow.IsEmpty())
                {
                    List<QvDpPointsPumpVM> qvDpPointsPumpVMList = new List<QvDpPointsPumpVM>();
                    List<QvDpPointsExtension> qvDpPointsExtensionList = new List<QvDpPointsExtension>();
                    foreach (QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM in QvDpPointsPumpWithRpmVMs)
                    {
                        QvDpPointsExtension qvDpPointsExtension = new QvDpPointsExtension()
                        {
                            AirFlow = qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension.Flow,
                            PressureDrop = qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension.PressureDrop
                        };
                        qvDpPointsExtensionList.Add(qvDpPointsExtension);
                        QvDpPointsPumpVM qvDpPointsPumpVM = new QvDpPointsPumpVM(qvDpPointsExtension, this, checkPumpChanges);
                        qvDpPointsPumpVMList.Add(qvDpPointsPumpVM);
                    }
                    // This assigns a new collection through the property setter instead of editing
                    // in place, and QvDpPointsList is replaced with matching new extensions.
                    QvDpPointsPumpVMs = new ObservableCollection<QvDpPointsPumpVM>(qvDpPointsPumpVMList);
                    PumpVariant.QvDpPointsList = qvDpPointsExtensionList;
                }
            }
            if (pumpParent.PumpType == PumpType.FREEDI)
            {
                // For example, 3 rpm rows and 5 plain rows give 5 new rpm rows that copy each
                // plain row's AirFlow and PressureDrop, with Rpm 0.
                if (qvDpPointsPumpWithRpmVMs.Count < QvDpPointsPumpVMs.Count)
                {
                    List<QvDpPointsPumpWithRpmVM> qvDpPointsPumpWithRpmVMList = new List<QvDpPointsPumpWithRpmVM>();
                    List<QvDpPointsPumpExtension> qvDpPointsPumpExtensionList = new List<QvDpPointsPumpExtension>();
                    foreach (QvDpPointsPumpVM qvDpPointsPumpVM in QvDpPointsPumpVMs)
                    {
                        QvDpPointsPumpExtension qvDpPointsPumpExtension = new QvDpPointsPumpExtension()
                        {
                            Flow = qvDpPointsPumpVM.QvDpPointsExtension.AirFlow,
                            PressureDrop = qvDpPointsPumpVM.QvDpPointsExtension.PressureDrop,
                            Rpm = 0f
                        };
                        qvDpPointsPumpExtensionList.Add(qvDpPointsPumpExtension);
                        QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM = new QvDpPointsPumpWithRpmVM(qvDpPointsPumpExtension, this, checkPumpChanges);
                        qvDpPointsPumpWithRpmVMList.Add(qvDpPointsPumpWithRpmVM);
                    }
                    QvDpPointsPumpWithRpmVMs = new ObservableCollection<QvDpPointsPumpWithRpmVM>(qvDpPointsPumpWithRpmVMList);
                    qvDpPointsPumpWithRpmVMs = QvDpPointsPumpWithRpmVMs;
                }
            }
        }

        /// <summary>
        /// Tops the plain rows up to three, or adds a single row when three or more already exist.
        /// It returns the number added: 1 existing row gives 2 added rows, and 4 existing rows give
        /// 1.
        /// </summary>
        public int AddQvDpRow()
        {
            int rowsAdded = 0;
            int nrOfRows = 3 - QvDpPointsPumpVMs.Count;
            if (nrOfRows > 0)
            {
                for (int i = 0; i < nrOfRows; i++)
                {
                    QvDpPoints qvDpPoints = new QvDpPoints() { Qv = -999f, Dp = -999f };
                    QvDpPointsExtension qvDpPointsExtension = new QvDpPointsExtension(qvDpPoints);
                    AddSingleQvDpRow(qvDpPointsExtension);
                    rowsAdded++;
                }
            }
            else
            {
                QvDpPoints qvDpPoints = new QvDpPoints() { Qv = -999f, Dp = -999f };
                QvDpPointsExtension qvDpPointsExtension = new QvDpPointsExtension(qvDpPoints);
                AddSingleQvDpRow(qvDpPointsExtension);
                rowsAdded++;
            }
            CheckIfQvDpButtonsEnabled();
            return rowsAdded;
        }

        /// <summary>
        /// Rpm-row counterpart of AddQvDpRow: it fills up to three rows, or adds one when three or
        /// more exist, and returns the count added.
        /// </summary>
        public int AddQvDpRpmRow()
        {
            int rowsAdded = 0;
            int nrOfRows = 3 - QvDpPointsPumpWithRpmVMs.Count;
            if (nrOfRows > 0)
            {
                for (int i = 0; i < nrOfRows; i++)
                {
                    QvDpPointsPump qvDpPoints = new QvDpPointsPump() { Qv = -999f, dP = -999f, Rpm = -999f };
                    QvDpPointsPumpExtension qvDpPointsExtension = new QvDpPointsPumpExtension(qvDpPoints);
                    AddSingleQvDpRpmRow(qvDpPointsExtension);
                    rowsAdded++;
                }
            }
            else
            {
                QvDpPointsPump qvDpPoints = new QvDpPointsPump() { Qv = -999f, dP = -999f, Rpm = -999f };
                QvDpPointsPumpExtension qvDpPointsExtension = new QvDpPointsPumpExtension(qvDpPoints);
                AddSingleQvDpRpmRow(qvDpPointsExtension);
                rowsAdded++;
            }
            CheckIfQvDpButtonsEnabled();
            return rowsAdded;
        }

        /// <summary>
        /// Remove is enabled only above three rows. Clear is enabled above three rows, or when any
        /// of the three or fewer rows holds a Qv or Dp other than -999. For example, three rows all
        /// at -999 disable both buttons.
        /// </summary>
        public void CheckIfQvDpButtonsEnabled()
        {
            IsRemoveQvDpRowEnabled = QvDpPointsPumpVMs.Count > 3;
            if (QvDpPointsPumpVMs.Count > 3)
                IsClearQvDpRowEnabled = true;
            else
            {
                IsClearQvDpRowEnabled = false;
                foreach (QvDpPointsPumpVM qvDpPointsVM in QvDpPointsPumpVMs)
                {
                    if (!qvDpPointsVM.QvDpPointsExtension.Dp.Equals(-999f) || !qvDpPointsVM.QvDpPointsExtension.Qv.Equals(-999f))
                    {
                        IsClearQvDpRowEnabled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as CheckIfQvDpButtonsEnabled, except that a row also counts as filled when its
        /// Rpm differs from -999.
        /// </summary>
        public void CheckIfQvDpWithRpmButtonsEnabled()
        {
            IsRemoveQvDpRpmRowEnabled = QvDpPointsPumpWithRpmVMs.Count > 3;
            if (QvDpPointsPumpWithRpmVMs.Count > 3)
                IsClearQvDpRpmRowEnabled = true;
            else
            {
                IsClearQvDpRpmRowEnabled = false;
                foreach (QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM in QvDpPointsPumpWithRpmVMs)
                {
                    if (!qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension.dP.Equals(-999f) ||
                        !qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension.Qv.Equals(-999f) ||
                        !qvDpPointsPumpWithRpmVM.QvDpPointsPumpExtension.Rpm.Equals(-999f))
                    {
                        IsClearQvDpRpmRowEnabled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The model list and the view-model collection get the new row in the same step, so their
        /// order stays aligned. The change check then runs on the updated list.
        /// </summary>
        private void AddSingleQvDpRow(QvDpPointsExtension qvdpPointsExtension)
        {
            PumpVariant.QvDpPointsList.Add(qvdpPointsExtension);
            QvDpPointsPumpVM qvDpPointsPumpVM = new QvDpPointsPumpVM(qvdpPointsExtension, this, checkPumpChanges);
            QvDpPointsPumpVMs.Add(qvDpPointsPumpVM);
            checkPumpChanges.CheckQvDpPointsChangesPump();
        }

        /// <summary>
        /// Rpm-row counterpart of AddSingleQvDpRow: it updates the variant's pump list, then the
        /// view-model collection, then the rpm change check.
        /// </summary>
        private void AddSingleQvDpRpmRow(QvDpPointsPumpExtension qvdpPointsExtension)
        {
            PumpVariant.QvDpPointsPumpList.Add(qvdpPointsExtension);
            QvDpPointsPumpWithRpmVM qvDpPointsPumpWithRpmVM = new QvDpPointsPumpWithRpmVM(qvdpPointsExtension, this, checkPumpChanges);
            QvDpPointsPumpWithRpmVMs.Add(qvDpPointsPumpWithRpmVM);
            checkPumpChanges.CheckQvDpRpmPointsChangesPump();
        }

        /// <summary>
        /// The row's index is taken before removal so the row now at that position can be selected;
        /// removing the last row selects the new last row instead. For example, removing index 4 of
        /// 5 leaves 4 rows and selects index 3. The enabled flag requires more than three rows, so
        /// at least three remain afterwards.
        /// </summary>
        private void RemoveQvDpRowCmdExecute()
        {
            if (SelectedQvDpRow != null && IsRemoveQvDpRowEnabled)
            {
                int index = QvDpPointsPumpVMs.IndexOf(SelectedQvDpRow);
                PumpVariant.QvDpPointsList.Remove(SelectedQvDpRow.QvDpPointsExtension);
                QvDpPointsPumpVMs.Remove(SelectedQvDpRow);
                checkPumpChanges.CheckQvDpPointsChangesPump();

                // Validation is re-run through the first remaining row's ValidationHandler, and
                // only then is the summary recomputed.
                if(QvDpPointsPumpVMs.Count > 0)
                    QvDpPointsPumpVMs[0].ValidationHandler();
                CheckSummaryValidationErrors();
                CheckIfQvDpButtonsEnabled();
                if (QvDpPointsPumpVMs.Count > index)
                    SelectedQvDpRow = QvDpPointsPumpVMs[index];
                else
                    SelectedQvDpRow = QvDpPointsPumpVMs[QvDpPointsPumpVMs.Count - 1];
            }
        }

        /// <summary>
        /// Same flow as RemoveQvDpRowCmdExecute: removal from the variant's pump list and from the
        /// rpm row collection, the rpm change check, revalidation, and reselection by the saved
        /// index.
        /// </summary>
        private void RemoveQvDpRpmRowCmdExecute()
        {
            if (SelectedQvDpWithRpmRow != null && IsRemoveQvDpRpmRowEnabled)
            {
                int index = QvDpPointsPumpWithRpmVMs.IndexOf(SelectedQvDpWithRpmRow);
                PumpVariant.QvDpPointsPumpList.Remove(SelectedQvDpWithRpmRow.QvDpPointsPumpExtension);
                QvDpPointsPumpWithRpmVMs.Remove(SelectedQvDpWithRpmRow);
                checkPumpChanges.CheckQvDpRpmPointsChangesPump();

                if (QvDpPointsPumpWithRpmVMs.Count > 0)
                    QvDpPointsPumpWithRpmVMs[0].ValidationHandler();
                CheckSummaryValidationErrors();
                CheckIfQvDpWithRpmButtonsEnabled();
                if (QvDpPointsPumpWithRpmVMs.Count > index)
                    SelectedQvDpWithRpmRow = QvDpPointsPumpWithRpmVMs[index];
                else
                    SelectedQvDpWithRpmRow = QvDpPointsPumpWithRpmVMs[QvDpPointsPumpWithRpmVMs.Count - 1];
            }
        }

        /// <summary>
        /// Empties both of the variant's point lists but only the plain view-model collection. With
        /// zero rows, AddQvDpRow then seeds three -999 rows, and the Qv/Dp error flag is reset
        /// before the summary is recomputed.
        /// </summary>
        private void ClearQvDpRowsCmdExecute()
        {
            PumpVariant.QvDpPointsList.Clear();
            PumpVariant.QvDpPointsPumpList.Clear();
            QvDpPointsPumpVMs.Clear();
            checkPumpChanges.CheckQvDpPointsChangesPump();
            AddQvDpRow();
            CheckIfQvDpButtonsEnabled();
            CheckIfQvDpWithRpmButtonsEnabled();
            IsQvdpValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties all four lists and collections, then seeds three rpm rows through AddQvDpRpmRow.
        /// Both collections were edited in place without their setters, so change notifications are
        /// raised explicitly at the end.
        /// </summary>
        private void ClearQvDpRpmRowsCmdExecute()
        {
            PumpVariant.QvDpPointsList.Clear();
            PumpVariant.QvDpPointsPumpList.Clear();
            QvDpPointsPumpVMs.Clear();
            QvDpPointsPumpWithRpmVMs.Clear();
            checkPumpChanges.CheckQvDpRpmPointsChangesPump();
            AddQvDpRpmRow();
            CheckIfQvDpWithRpmButtonsEnabled();
            IsQvdpValidationErrors = false;
            CheckSummaryValidationErrors();
            NotifyPropertyChanged("QvDpPointsPumpVMs");
            NotifyPropertyChanged("QvDpPointsPumpWithRpmVMs");
        }
        #endregion
    }
}
