/*
 * Edits a manifold product's variant: the product is taken from the given ProductVM, a variant is
 * built from a template for it, and the variant is exposed with dimension, power-supply and A/Dp
 * curve sub-view-models. Curve rows live in two lists that are edited together, the product's
 * ADpCurvesPipingList as the model and ADpCurvesPipingVMs for the grid. Each add, remove or clear
 * updates both lists and then has the shared CheckADpCurvesProductChanges recheck the rows.
 * Balancing valves get a grid seeded with two rows and add, remove and clear buttons, while stop
 * valves get a single seeded row that can only be cleared. CheckSummaryValidationErrors turns the
 * error flags into tab and save-button styles and into the change tracker's IsValid flag.
 */
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.QbaseHandlers;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace GarnoNex.ViewModels.VariantViewModels
{
    public class ManifoldVariantVM : VariantVM, IHnDeviceDimDataDevice, IADpCurvesPipingDevice
    {
        /// <summary>
        /// Change tracker shared with MainVM, passed to every row view model and written by the
        /// validation methods; the as cast leaves it null when MainVM.CheckChanges is of another
        /// type.
        /// </summary>
        CheckADpCurvesProductChanges checkADpCurvesProductChanges;

        /// <summary>
        /// The base gets a null variant; the variant is built here from the product. It must exist
        /// before SetAttributeVMs runs, and its Dimensions must be set before SetDimensionVMs so
        /// those view models read the product's dimensions.
        /// </summary>
        public ManifoldVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {
            // Read first because SetVariantViewModels hands this tracker to each row view model it
            // creates.
            checkADpCurvesProductChanges = mainVM.CheckChanges as CheckADpCurvesProductChanges;
            ManifoldProduct = (ManifoldProduct)productVM.Product;
            VariantFactory variantFactory = new VariantFactory();
            Variant = variantFactory.GetVariantTemplate(4607304, ManifoldProduct, null);
            // The variant takes the product's ID, so both share one identifier.
            Variant.ID = ManifoldProduct.ID;
            SetAttributeVMs();
            Variant.Dimensions = ManifoldProduct.Dimensions;
            SetDimensionVMs();

            // The row collection is created empty here and filled by SetVariantViewModels; the
            // commands refer to it, so they are created after it exists.
            PowerSupplyVM = new PowerSupplyVM(this);
            ADpCurvesPipingVMs = new ObservableCollection<ADpCurvesPipingVM>();
            SetVariantViewModels();
            ClearADpCurvesRows = new CRelayCommand(param => ClearADpCurvesRowsCmdExecute());
            RemoveADpCurvesRow = new CRelayCommand(param => RemoveADpCurvesRowCmdExecute());
            ClearDpCurveRows = new CRelayCommand(param => ClearDpCurveRowsCmdExecute());

            // Validation is switched on only once all sub-view-models exist.
            IsValidationAllowed = true;
            // Both checks read the rows just built, so they must follow SetVariantViewModels. The
            // two flags are tested separately, so if both are true both sets of button states are
            // computed.
            if (ManifoldProduct.IsBalancingValve) { CheckIfADpCurvesButtonsEnabled(); };
            if (ManifoldProduct.IsStopValve) { CheckIfDpCurveButtonsEnabled(); };
        }

        public ManifoldProduct ManifoldProduct { get; set; }

        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get { return PropertyValue(() => HnDeviceDimDataVM); }
            set { SetPropertyValue(() => HnDeviceDimDataVM, value); }
        }

        public ObservableCollection<ADpCurvesPipingVM> ADpCurvesPipingVMs
        {
            get { return PropertyValue(() => ADpCurvesPipingVMs); }
            set { SetPropertyValue(() => ADpCurvesPipingVMs, value); }
        }

        /// <summary>
        /// Gives direct access to the product's list. Assigning a new list does not rebuild
        /// ADpCurvesPipingVMs, so the grid keeps showing the old rows until one of the Set methods
        /// runs again.
        /// </summary>
        public List<ADpCurvesPiping> VariantADpCurvesPipingList
        {
            get { return ManifoldProduct.ADpCurvesPipingList; }
            set { ManifoldProduct.ADpCurvesPipingList = value; }
        }

        /// <summary>
        /// Calculated by the product on every read; new blank rows get the same branch pipe
        /// diameter.
        /// </summary>
        public double Diameter
        {
            get { return ManifoldProduct.GetBranchPipeDiameter(); }
        }

        public bool IsMinimumValuePairs { get; set; }
        public bool IsSeparateAdjustments { get; set; }
        public bool IsSeparateKv { get; set; }

        /// <summary>
        /// Plain flags with no change notification; they are read only when
        /// CheckSummaryValidationErrors runs.
        /// </summary>
        public bool IsADpCurvesValidationErrors { get; set; }
        public bool IsHnDeviceDimDataValidationErrors { get; set; }

        public bool IsRemoveADpCurvesRowEnabled
        {
            get { return PropertyValue(() => IsRemoveADpCurvesRowEnabled); }
            set { SetPropertyValue(() => IsRemoveADpCurvesRowEnabled, value); }
        }

        public bool IsClearADpCurvesRowsEnabled
        {
            get { return PropertyValue(() => IsClearADpCurvesRowsEnabled); }
            set { SetPropertyValue(() => IsClearADpCurvesRowsEnabled, value); }
        }

        public bool IsClearDpCurveRowEnabled
        {
            get { return PropertyValue(() => IsClearDpCurveRowEnabled); }
            set { SetPropertyValue(() => IsClearDpCurveRowEnabled, value); }
        }

        public ADpCurvesPipingVM SelectedADpCurvesRow
        {
            get { return PropertyValue(() => SelectedADpCurvesRow); }
            set { SetPropertyValue(() => SelectedADpCurvesRow, value); }
        }

        public PowerSupplyVM PowerSupplyVM { get; set; }

        public CRelayCommand RemoveADpCurvesRow { get; set; }
        public CRelayCommand ClearADpCurvesRows { get; set; }
        public CRelayCommand ClearDpCurveRows { get; set; }

        /// <summary>
        /// After the base class handles the variant change, the sub-view-models are rebuilt so they
        /// point at the current Variant.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            SetVariantViewModels();
        }

        /// <summary>
        /// Replaces the dimension view model on each call and refills the curve rows for the
        /// product's valve kind; the old row view models are dropped by Clear.
        /// </summary>
        public void SetVariantViewModels()
        {
            HnDeviceDimDataVM = new HnDeviceDimDataVM(MainVM, Variant, MainVM.CheckChanges);

            if (ManifoldProduct.IsBalancingValve) { SetADpCurvesPipingVMs(); };
            if (ManifoldProduct.IsStopValve) { SetSingleADpCurvesManifoldVMs(); };
        }
        /// <summary>
        /// Starts with no tab errors and with the weight error as the only error outside the tabs.
        /// Dimension and curve errors are checked only while the second tab is selected; power
        /// errors are checked on any tab. The last block can overrule the tab blocks. Example:
        /// second tab selected, no curve errors, power errors set. The pressure tab is styled OK,
        /// then the power block sets the error style and IsTabErrors, and the final else leaves the
        /// error state in place.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;
            if (IsSecondTabSelected)
            {
                if (IsHnDeviceDimDataValidationErrors || IsADpCurvesValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkADpCurvesProductChanges.IsValid = false;
                    PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;
                    PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }
            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkADpCurvesProductChanges.IsValid = false;
                    PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;

                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;
                    PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }

            // An error outside the tabs always ends in the error state. With no error anywhere,
            // everything is reset to OK, including state a tab block set earlier.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkADpCurvesProductChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                    checkADpCurvesProductChanges.IsValid = true;
                }
            }
        }

        /// <summary>
        /// Hands the save preparation to the product, flagged as an update.
        /// </summary>
        public void UpdateBeforeSave()
        {
            ManifoldProduct.ProductUpdateBeforeSave(isUpdate: true);
        }

        /// <summary>
        /// An empty product list is seeded with two blank rows, each set to -999 with the branch
        /// diameter. Those rows go into the product list as well, so just showing the grid adds
        /// entries to the model. A non-empty list is wrapped row by row. The change event is raised
        /// because the collection instance stays the same.
        /// </summary>
        public void SetADpCurvesPipingVMs()
        {
            ADpCurvesPipingVMs.Clear();
            if (ManifoldProduct.ADpCurvesPipingList.Count == 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    ADpCurvesPiping adpcurvespiping = new ADpCurvesPiping(-999, -999, -999, ManifoldProduct.GetBranchPipeDiameter());
                        ManifoldProduct.ADpCurvesPipingList.Add(adpcurvespiping);
                        ADpCurvesPipingVM adpcurvespipingVM = new ADpCurvesPipingVM(adpcurvespiping, this, checkADpCurvesProductChanges);
                        ADpCurvesPipingVMs.Add(adpcurvespipingVM);
                }
            }
            else
            {
                foreach (ADpCurvesPiping adpcurvesPiping in ManifoldProduct.ADpCurvesPipingList)
                {
                    ADpCurvesPipingVM adpcurvesPipingVM = new ADpCurvesPipingVM(adpcurvesPiping, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adpcurvesPipingVM);
                }
            }
            NotifyPropertyChanged("ADpCurvesPipingVMs");
        }

        /// <summary>
        /// Same as SetADpCurvesPipingVMs, but an empty list is seeded with only one blank row. The
        /// change event is raised both after clearing and after filling.
        /// </summary>
        public void SetSingleADpCurvesManifoldVMs()
        {
            ADpCurvesPipingVMs.Clear();
            NotifyPropertyChanged("ADpCurvesPipingVMs");
            if (ManifoldProduct.ADpCurvesPipingList.Count == 0)
            {
                    ADpCurvesPiping adpcurvespiping = new ADpCurvesPiping(-999, -999, -999, ManifoldProduct.GetBranchPipeDiameter());
                    ManifoldProduct.ADpCurvesPipingList.Add(adpcurvespiping);
                    ADpCurvesPipingVM adpcurvespipingVM = new ADpCurvesPipingVM(adpcurvespiping, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adpcurvespipingVM);
            }
            else
            {
                foreach (ADpCurvesPiping adpcurvesPiping in ManifoldProduct.ADpCurvesPipingList)
                {
                    ADpCurvesPipingVM adpcurvesPipingVM = new ADpCurvesPipingVM(adpcurvesPiping, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adpcurvesPipingVM);
                }
            }
            NotifyPropertyChanged("ADpCurvesPipingVMs");
        }

        /// <summary>
        /// Order matters. Values are restored first, then pending changes and error flags are
        /// cleared, and only then are the original values stored again, so the restored state
        /// becomes the new baseline for change checks. After that the button states are refreshed
        /// and the first variant entry is selected.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            checkADpCurvesProductChanges.ReturnToOriginalValues();
            checkADpCurvesProductChanges.ClearOverallChanges();
            ClearValidationErrors();
            checkADpCurvesProductChanges.StoreOriginalProductValues();
            checkADpCurvesProductChanges.StoreOriginalVariantValues();
            if (ManifoldProduct.IsBalancingValve) { CheckIfADpCurvesButtonsEnabled(); };
            if (ManifoldProduct.IsStopValve) { CheckIfDpCurveButtonsEnabled(); };
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
        }

        /// <summary>
        /// Resets both flags before CheckSummaryValidationErrors so the summary reflects a clean
        /// state.
        /// </summary>
        public void ClearValidationErrors()
        {
            IsHnDeviceDimDataValidationErrors = false;
            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Adds enough blank rows to reach two, or a single row if two or more already exist, and
        /// returns how many were added. Example: 0 rows adds 2 and returns 2; 1 row adds 1; 3 rows
        /// gives needRowsToAdd = -1, so the else branch adds 1 and returns 1.
        /// </summary>
        public int AddADpCurvesRow()
        {
            int rowsAdded = 0;
            int needRowsToAdd = 2 - ADpCurvesPipingVMs.Count;
            if (needRowsToAdd > 0)
            {
                for (int i = 0; i < needRowsToAdd; i++)
                {
                    ADpCurvesPiping adpcurvesPiping = new ADpCurvesPiping(-999, -999, -999, ManifoldProduct.GetBranchPipeDiameter());
                    AddSingleADpCurvesRow(adpcurvesPiping);
                    rowsAdded++;
                }
            }
            else
            {
                ADpCurvesPiping adpcurvesPiping = new ADpCurvesPiping(-999, -999, -999, ManifoldProduct.GetBranchPipeDiameter());
                AddSingleADpCurvesRow(adpcurvesPiping);
                rowsAdded++;
            }
            CheckIfADpCurvesButtonsEnabled();
            return rowsAdded;
        }

        /// <summary>
        /// Remove is enabled only when more than two rows exist, so the grid never drops below two
        /// through the command. Clear is enabled above two rows, or with two or fewer when any row
        /// has a field other than -999. Example: two untouched rows keep Clear disabled.
        /// </summary>
        public void CheckIfADpCurvesButtonsEnabled()
        {
            IsRemoveADpCurvesRowEnabled = ADpCurvesPipingVMs.Count > 2;
            if (ADpCurvesPipingVMs != null)
            { 
                if (ADpCurvesPipingVMs.Count > 2)
                {
                    IsClearADpCurvesRowsEnabled = true;
                }
                else
                {
                    IsClearADpCurvesRowsEnabled = false;
                    foreach (ADpCurvesPipingVM adpvm in ADpCurvesPipingVMs)
                    {
                        // A value differing from -999, which every new row starts with, counts as
                        // entered. A, Dp, Qv, Kv and Zeta are all checked.
                        if ((adpvm.ADpCurvesPiping.AAsFloat != -999 || adpvm.ADpCurvesPiping.DpAsFloat != -999 || adpvm.ADpCurvesPiping.QvAsFloat != -999 || adpvm.ADpCurvesPiping.KvAsDouble != -999) || adpvm.ADpCurvesPiping.ZetaAsDouble != -999)
                        {
                            IsClearADpCurvesRowsEnabled = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first row is checked, and A is not among its fields. With no rows the flag
        /// keeps its previous value.
        /// </summary>
        public void CheckIfDpCurveButtonsEnabled()
        {
            if (ADpCurvesPipingVMs != null)
            {
                if (ADpCurvesPipingVMs.Count > 0)
                {
                    if (ADpCurvesPipingVMs[0].ADpCurvesPiping.DpAsFloat != -999 || ADpCurvesPipingVMs[0].ADpCurvesPiping.QvAsFloat != -999 || ADpCurvesPipingVMs[0].ADpCurvesPiping.KvAsDouble != -999 || ADpCurvesPipingVMs[0].ADpCurvesPiping.ZetaAsDouble != -999)
                    {
                        IsClearDpCurveRowEnabled = true;

                    }
                    else
                    {
                        IsClearDpCurveRowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the product list so SetSingleADpCurvesManifoldVMs seeds one blank row. The
        /// change check then runs against that row, and the Clear button is refreshed last.
        /// </summary>
        void ClearDpCurveRowsCmdExecute()
        {
            ManifoldProduct.ADpCurvesPipingList.Clear();
            SetSingleADpCurvesManifoldVMs();
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
            CheckIfDpCurveButtonsEnabled();
        }

        /// <summary>
        /// An empty string counts as valid and any other text as invalid. In both cases the overall
        /// change check reruns with false, and the pressure tab and save button styles are set to
        /// match.
        /// </summary>
        private void CheckValidity(string valid)
        {
            if (valid.Equals(string.Empty))
            {
                checkADpCurvesProductChanges.IsValid = true;
                checkADpCurvesProductChanges.CheckOverallChanges(false);
                PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");

            }
            else
            {
                checkADpCurvesProductChanges.IsValid = false;
                checkADpCurvesProductChanges.CheckOverallChanges(false);
                PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
        }

        /// <summary>
        /// Acts only when a row is selected and removal is enabled, meaning more than two rows
        /// existed, so at least two remain. The row is removed from both the product list and the
        /// grid before the change check. The first row's validation handler then reruns, followed
        /// by the summary and button states.
        /// </summary>
        private void RemoveADpCurvesRowCmdExecute()
        {
            if (SelectedADpCurvesRow != null)
            {
                if (IsRemoveADpCurvesRowEnabled)
                {
                    // The index is taken before removal so the selection can move to the row that
                    // slides into that position. Example: with 3 rows, removing index 2 leaves 2
                    // rows; 2 is not greater than 2, so the last row, index 1, is selected.
                    int index = ADpCurvesPipingVMs.IndexOf(SelectedADpCurvesRow);
                    ManifoldProduct.ADpCurvesPipingList.Remove(SelectedADpCurvesRow.ADpCurvesPiping);
                    ADpCurvesPipingVMs.Remove(SelectedADpCurvesRow);
                    checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
                    if (ADpCurvesPipingVMs.Count > 0) { ADpCurvesPipingVMs[0].ValidationHandler(); };
                    CheckSummaryValidationErrors();
                    CheckIfADpCurvesButtonsEnabled();
                    if (ADpCurvesPipingVMs.Count > index) { SelectedADpCurvesRow = ADpCurvesPipingVMs[index]; }
                    else { SelectedADpCurvesRow = ADpCurvesPipingVMs[ADpCurvesPipingVMs.Count - 1]; }
                }
            }
        }

        /// <summary>
        /// Clearing the product list makes SetADpCurvesPipingVMs seed two fresh blank rows. The
        /// curve error flag is reset before the summary so old row errors no longer count.
        /// </summary>
        private void ClearADpCurvesRowsCmdExecute()
        {
            ManifoldProduct.ADpCurvesPipingList.Clear();
            SetADpCurvesPipingVMs();
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
            CheckIfADpCurvesButtonsEnabled();
            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();
            CheckIfADpCurvesButtonsEnabled();
        }

        /// <summary>
        /// The model list is updated before the row view model is created, and the change check
        /// runs after both lists hold the row.
        /// </summary>
        private void AddSingleADpCurvesRow(ADpCurvesPiping adpcurvesPiping)
        {
            ManifoldProduct.ADpCurvesPipingList.Add(adpcurvesPiping);
            ADpCurvesPipingVM adpcurvesPipingVM = new ADpCurvesPipingVM(adpcurvesPiping, this, checkADpCurvesProductChanges);
            ADpCurvesPipingVMs.Add(adpcurvesPipingVM);
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
        }
    }
}
