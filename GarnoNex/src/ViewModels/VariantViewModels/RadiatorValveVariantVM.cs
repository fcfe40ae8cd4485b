/*
 * Binds a radiator valve variant to the editor. It builds child view models for dimension data,
 * pressure range, flow limits, power supply and the editable A–Dp curve rows, and keeps the row
 * collection in step with the variant's ADpCurvesPipingList. Edits are reported to the shared
 * change checker taken from MainVM. Command handlers change the model list and the view-model list
 * together, then rerun change checking, the validation summary and button enabling. Curve rows can
 * also be fitted to a quadratic whose coefficients are stored in the qpdVendorParams attribute.
 */
using MCDatabaseController.Models.Variants;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using MCDatabaseController.Models.OverridedMagiQpd;
using Microsoft.SolverFoundation.Services;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using GarnoNex.Interfaces;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class RadiatorValveVariantVM : VariantVM, IHnDeviceDimDataDevice, IADpCurvesPipingDevice
    {
        /// <summary>
        /// Read throughout for CurrentProductVM, the third-party flag, the diagram control and
        /// change checking.
        /// </summary>
        private MainVM mainVM;
        private CheckChanges checkChanges;
        /// <summary>
        /// This is the shared checker cast to the A–Dp curve specific type. It is handed to each
        /// row view model and used for resets and validity flags, while checkChanges handles plain
        /// attribute edits.
        /// </summary>
        private CheckADpCurvesProductChanges checkADpCurvesProductChanges;
        /// <summary>
        /// Looked up once in the constructor and not reassigned afterwards; SetVariantViewModels
        /// reads its pressure-independent flag from it.
        /// </summary>
        private RadiatorValveProductVM radiatorValveProductVM;

        public RadiatorValveVariantVM(RadiatorValveVariant radiatorValveVariant, MainVM mainVM) : base(radiatorValveVariant, mainVM)
        {
            this.checkChanges = mainVM.CheckChanges;
            this.checkADpCurvesProductChanges = mainVM.CheckChanges as CheckADpCurvesProductChanges;

            this.mainVM = mainVM;

            RadiatorValveVariant = radiatorValveVariant;

            // This must be set before SetVariantViewModels, which dereferences it to decide
            // whether QvDpLimitsVM is built.
            radiatorValveProductVM = this.mainVM.CurrentProductVM as RadiatorValveProductVM;

            PowerSupplyVM = new PowerSupplyVM(this);

            // Created empty before SetVariantViewModels, because its call to SetADpCurvesPipingVMs
            // clears and refills this collection.
            ADpCurvesPipingVMs = new ObservableCollection<ADpCurvesPipingVM>();

            SetVariantViewModels();

            ClearADpCurvesRows = new CRelayCommand(param => ClearADpCurvesRowsCmdExecute());
            RemoveADpCurvesRow = new CRelayCommand(param => RemoveADpCurvesRowCmdExecute());
            ClearPressureDropWorkArea = new CRelayCommand(param => ClearPressureDropWorkAreaExecute());

            IsValidationAllowed = true;

            // Button states are computed only once the rows and child view models exist. While
            // QvDpLimitsVM is null, the work-area button state is left unchanged.
            CheckIfADpCurvesButtonsEnabled();
            CheckIfClearPressureDropWorkAreaEnabled();

            // Third-party products get a connector-data view model. Any blank Qv/Dp limit in the
            // dimension data is filled in before the variant's class-specific initialisation runs.
            if (this.mainVM.IsThirdPartyProduct)
            {
                ThirdPartyPipingProductVM = new ThirdPartyPipingProductVM(this, this.mainVM.CheckChanges);

                // Each empty limit gets its default, for example Qv 0.5 to 10 and Dp 1 to 100.
                if (HnDeviceDimDataVM != null &&
                    (HnDeviceDimDataVM.DpMax == "" || HnDeviceDimDataVM.DpMin == "" || HnDeviceDimDataVM.QvMax == "" || HnDeviceDimDataVM.QvMin == ""))
                {
                    if (HnDeviceDimDataVM.QvMin == "") HnDeviceDimDataVM.QvMin = "0.5";
                    if (HnDeviceDimDataVM.QvMax == "") HnDeviceDimDataVM.QvMax = "10";
                    if (HnDeviceDimDataVM.DpMin == "") HnDeviceDimDataVM.DpMin = "1";
                    if (HnDeviceDimDataVM.DpMax == "") HnDeviceDimDataVM.DpMax = "100";
                }

                radiatorValveVariant.ClassSpecificInitializationOfVariant();
            }

            // InitializeVendorParams runs after the rows are built, and the row collection is then
            // announced again.
            if (radiatorValveProductVM != null)
            {
                radiatorValveProductVM.InitializeVendorParams();
                NotifyPropertyChanged(nameof(ADpCurvesPipingVMs));
            }
        }
        public RadiatorValveVariant RadiatorValveVariant
        {
            get => this.PropertyValue(() => RadiatorValveVariant);
            set => this.SetPropertyValue(() => RadiatorValveVariant, value);
        }

        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get => this.PropertyValue(() => HnDeviceDimDataVM);
            set => this.SetPropertyValue(() => HnDeviceDimDataVM, value);
        }
        public PressureRangeVM PressureRangeVM
        {
            get => this.PropertyValue(() => PressureRangeVM);
            set => this.SetPropertyValue(() => PressureRangeVM, value);
        }
        public ConstantPressureValveVM ConstantPressureValveVM
        {
            get => this.PropertyValue(() => ConstantPressureValveVM);
            set => this.SetPropertyValue(() => ConstantPressureValveVM, value);
        }
        public QvDpLimitsVM QvDpLimitsVM
        {
            get => this.PropertyValue(() => QvDpLimitsVM);
            set => this.SetPropertyValue(() => QvDpLimitsVM, value);
        }

        /// <summary>
        /// Shown as a percentage of the third vendor parameter, so a stored 0.25 reads as "25".
        /// With fewer than three parameters, the text "20" is returned.
        /// </summary>
        public string AdjustmentOverflow
        {
            get
            {
                var adjVendorParams = this.RadiatorValveVariant.Attributes["qpdVendorParams"];
                var vendorParams = adjVendorParams.GetValue<List<float>>();

                if (vendorParams != null && vendorParams.Count > 2)
                {
                    return (vendorParams[2] * 100).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return "20";
                }
            }
            set
            {

                // Commas become dots, so "12,5" parses as 12.5 and is passed on as 0.125. Text
                // that does not parse leaves val at 0, and that 0 is then written.
                float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float val);

                RadiatorValveVariant.UpdateCartridgeSettingsForVendorParams(0, val / 100);

                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
        }

        public ObservableCollection<ADpCurvesPipingVM> ADpCurvesPipingVMs
        {
            get => this.PropertyValue(() => ADpCurvesPipingVMs);
            set => this.SetPropertyValue(() => ADpCurvesPipingVMs, value);
        }
        /// <summary>
        /// Exposes the variant's own list, so edits made here act on the model without touching
        /// ADpCurvesPipingVMs.
        /// </summary>
        public List<ADpCurvesPiping> VariantADpCurvesPipingList
        {
            get { return RadiatorValveVariant.ADpCurvesPipingList; }
            set { RadiatorValveVariant.ADpCurvesPipingList = value; }
        }
        public ADpCurvesPipingVM SelectedADpCurvesRow
        {
            get => this.PropertyValue(() => SelectedADpCurvesRow);
            set => this.SetPropertyValue(() => SelectedADpCurvesRow, value);
        }

        /// <summary>
        /// Plain flags with no change notice. CheckSummaryValidationErrors reads them, and
        /// ClearValidationErrors resets both.
        /// </summary>
        public bool IsHnDeviceDimDataValidationErrors { get; set; }
        public bool IsADpCurvesValidationErrors { get; set; }

        /// <summary>
        /// Read from the variant on each access; new placeholder curve rows are created with this
        /// diameter.
        /// </summary>
        public double Diameter
        {
            get
            {
                return RadiatorValveVariant.GetDiameter();
            }
        }

        public bool IsRemoveADpCurvesRowEnabled
        {
            get => this.PropertyValue(() => IsRemoveADpCurvesRowEnabled);
            set => this.SetPropertyValue(() => IsRemoveADpCurvesRowEnabled, value);
        }
        public bool IsClearADpCurvesRowsEnabled
        {
            get => this.PropertyValue(() => IsClearADpCurvesRowsEnabled);
            set => this.SetPropertyValue(() => IsClearADpCurvesRowsEnabled, value);
        }
        public bool IsClearPressureRangeEnabled
        {
            get => this.PropertyValue(() => IsClearPressureRangeEnabled);
            set => this.SetPropertyValue(() => IsClearPressureRangeEnabled, value);
        }
        public bool IsClearPressureDropWorkAreaEnabled
        {
            get => this.PropertyValue(() => IsClearPressureDropWorkAreaEnabled);
            set => this.SetPropertyValue(() => IsClearPressureDropWorkAreaEnabled, value);
        }

        public override bool IsThirdPartyPipingProductConnectorDataVisible => mainVM.IsThirdPartyProduct;
        public ThirdPartyPipingProductVM ThirdPartyPipingProductVM { get; set; }
        public PowerSupplyVM PowerSupplyVM { get; set; }

        public CRelayCommand RemoveADpCurvesRow { get; set; }
        public CRelayCommand ClearADpCurvesRows { get; set; }
        /// <summary>
        /// Clears the pressure drop limits of the working area.
        /// </summary>
        public CRelayCommand ClearPressureDropWorkArea { get; set; }

        #region Method
        public override void InitializeWithOriginalValues()
        {
            // Reverts the variant to the checker's stored originals and clears its change record
            // before checking is re-enabled.
            checkADpCurvesProductChanges.ReturnToOriginalValues();

            checkADpCurvesProductChanges.ClearOverallChanges();

            checkADpCurvesProductChanges.IsDisableChangeChecking = false;

            // Rows are rebuilt from the restored curve list before the new baseline is stored. For
            // an empty list this adds two placeholder rows to the variant, so the baseline
            // includes them.
            SetADpCurvesPipingVMs();

            // Resets both error flags and reruns the summary with them cleared.
            ClearValidationErrors();

            checkADpCurvesProductChanges.StoreOriginalProductValues();
            checkADpCurvesProductChanges.StoreOriginalVariantValues();

            CheckIfADpCurvesButtonsEnabled();

            //  Diagram
            mainVM.DiagramControl.DrawDiagram(this);

            // QPD Power supply dimension data
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();

            // ThirdPartyPipingProductVM is only created for third-party products, so it is
            // reverted only in that case.
            if (mainVM.IsThirdPartyProduct)
            {
                ThirdPartyPipingProductVM.ReturnOriginalValues();
            }
        }

        /// <summary>
        /// The child view models are rebuilt for the newly selected variant after the base class
        /// handling.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();

            SetVariantViewModels();
        }

        /// <summary>
        /// Each call replaces the child view models with new instances bound to the current
        /// Variant. For a pressure-independent valve, the flow limits are parsed from the dimension
        /// data's Qv text with invariant culture: "0.5" gives 0.5, while "0,5" or blank text leaves
        /// the limit at 0.
        /// </summary>
        public void SetVariantViewModels()
        {
            HnDeviceDimDataVM = new HnDeviceDimDataVM(MainVM, Variant, MainVM.CheckChanges);
            PressureRangeVM = new PressureRangeVM(this, mainVM.CheckChanges);

            if (radiatorValveProductVM.IsPressureIndependentRadiatorValve)
            {
                QvDpLimitsVM = new QvDpLimitsVM(this, mainVM.CheckChanges);
                float.TryParse(HnDeviceDimDataVM.QvMin, NumberStyles.Float, CultureInfo.InvariantCulture, out float flowMin);
                QvDpLimitsVM.FlowMin = flowMin;
                float.TryParse(HnDeviceDimDataVM.QvMax, NumberStyles.Float, CultureInfo.InvariantCulture, out float flowMax);
                QvDpLimitsVM.FlowMax = flowMax;
            }
            SetADpCurvesPipingVMs();
        }

        /// <summary>
        /// Keeps ADpCurvesPipingVMs in the same order as the variant's list, with one row view
        /// model per entry. An empty list gets two placeholder rows (-999 for each value, plus the
        /// variant's diameter), which are added to the model as well, so an empty curve opens with
        /// two rows.
        /// </summary>
        public void SetADpCurvesPipingVMs()
        {
            ADpCurvesPipingVMs.Clear();

            if (RadiatorValveVariant.ADpCurvesPipingList.Count == 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    ADpCurvesPiping adpcurvePiping = new ADpCurvesPiping(-999, -999, -999, RadiatorValveVariant.GetDiameter());
                    RadiatorValveVariant.ADpCurvesPipingList.Add(adpcurvePiping);

                    ADpCurvesPipingVM adPCurvesVM = new ADpCurvesPipingVM(adpcurvePiping, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adPCurvesVM);
                }
            }
            else
            {
                foreach (ADpCurvesPiping adpCurvePiping in RadiatorValveVariant.ADpCurvesPipingList)
                {
                    ADpCurvesPipingVM adPCurvesVM = new ADpCurvesPipingVM(adpCurvePiping, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adPCurvesVM);
                }
            }

            NotifyPropertyChanged(nameof(ADpCurvesPipingVMs));
        }

        /// <summary>
        /// Delegates to the variant's own pre-save update.
        /// </summary>
        public void UpdateBeforeSave()
        {
            RadiatorValveVariant.VariantUpdateBeforeSave();
        }

        /// <summary>
        /// Errors outside the tabs come only from the negative-weight flag. The pressure block runs
        /// when the second tab is selected, and the power block when the third tab is selected or
        /// power errors exist. Each block sets ValidationErrors, IsValid and the save button style,
        /// so a later block overwrites an earlier one. The final block marks the product invalid
        /// for outside errors, and otherwise clears everything only when no tab reported errors.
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

                    PressureTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;

                    PressureTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }

            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkADpCurvesProductChanges.IsValid = false;

                    PowerTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;

                    PowerTabDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }

            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkADpCurvesProductChanges.IsValid = false;

                MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)System.Windows.Application.Current.FindResource("PMButton");
                    checkADpCurvesProductChanges.IsValid = true;
                }
            }
        }

        /// <summary>
        /// Remove is enabled only with more than two rows, so the command cannot take the grid
        /// below two. Clear is enabled with more than two rows. With two or fewer, it is enabled as
        /// soon as any row holds a value other than the -999 placeholder, so two untouched
        /// placeholder rows leave it disabled.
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

                    foreach (ADpCurvesPipingVM adpCurvesPipingVM in ADpCurvesPipingVMs)
                    {
                        if (adpCurvesPipingVM.ADpCurvesPiping.AAsFloat != -999 ||
                            adpCurvesPipingVM.ADpCurvesPiping.DpAsFloat != -999 ||
                            adpCurvesPipingVM.ADpCurvesPiping.QvAsFloat != -999 ||
                            adpCurvesPipingVM.ADpCurvesPiping.KvAsDouble != -999 ||
                            adpCurvesPipingVM.ADpCurvesPiping.ZetaAsDouble != -999)
                        {
                            IsClearADpCurvesRowsEnabled = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tops the grid up to two rows, or else adds one. With 0 rows the difference is 2 and two
        /// rows are added; with 1 row, or with 2 or more, one row is added. Each new placeholder
        /// goes into both lists, and the number added is returned.
        /// </summary>
        public int AddADpCurvesRow()
        {
            int addedRowsCount = 0;
            int difference = 2 - ADpCurvesPipingVMs.Count;

            if (difference > 0)
            {
                for (int i = 0; i < difference; i++)
                {
                    ADpCurvesPiping adpcurvesManifold = new ADpCurvesPiping(-999, -999, -999, RadiatorValveVariant.GetDiameter());
                    AddSingleADpCurvesRow(adpcurvesManifold);
                    addedRowsCount++;
                }
            }
            else
            {
                ADpCurvesPiping adpcurvesManifold = new ADpCurvesPiping(-999, -999, -999, RadiatorValveVariant.GetDiameter());
                AddSingleADpCurvesRow(adpcurvesManifold);
                addedRowsCount++;
            }

            CheckIfADpCurvesButtonsEnabled();
            return addedRowsCount;
        }

        /// <summary>
        /// Enabled when either pressure bound has text; nothing changes while PressureRangeVM is
        /// null.
        /// </summary>
        public void CheckIfClearPressureRangeEnabled()
        {
            if (PressureRangeVM != null)
            {
                IsClearPressureRangeEnabled = !string.IsNullOrEmpty(PressureRangeVM.PressureMin) || !string.IsNullOrEmpty(PressureRangeVM.PressureMax);
            }
        }

        /// <summary>
        /// Same rule as the pressure range, applied to the work-area bounds of QvDpLimitsVM.
        /// </summary>
        public void CheckIfClearPressureDropWorkAreaEnabled()
        {
            if (QvDpLimitsVM != null)
            {
                IsClearPressureDropWorkAreaEnabled = !string.IsNullOrEmpty(QvDpLimitsVM.PressureMin) || !string.IsNullOrEmpty(QvDpLimitsVM.PressureMax);
            }
        }

        /// <summary>
        /// Fits Qv = a·A² + b·A + c to the given rows by least squares with Solver Foundation,
        /// minimising the sum of squared differences. For rows (A 1, Qv 2), (2, 5) and (3, 10) the
        /// fit is exact with a 1, b 0, c 1, since 1+0+1, 4+0+1 and 9+0+1 give 2, 5 and 10. The
        /// coefficients go into qpdVendorParams slots 1 to 3, and 101 is written to slot 0.
        /// </summary>
        public void UpdateCoefficientsForVendorParams(List<ADpCurvesPiping> adpCurvesPipings)
        {
            var vendorParamsAttribute = this.RadiatorValveVariant.Attributes["qpdVendorParams"];

            // The list needs four slots before the indexed writes below. A null or shorter list is
            // replaced by four zeros, which drops any values it held.
            if (vendorParamsAttribute.GetValue<List<float>>() == null || vendorParamsAttribute.GetValue<List<float>>().Count < 4)
            {
                List<float> valueList = new List<float>()
                {
                    0,
                    0,
                    0,
                    0
                };

                vendorParamsAttribute.SetValue(valueList);
            }

            // The solver context is shared and holds one model at a time, so the previous model is
            // cleared before a new one is created.
            SolverContext context = SolverContext.GetContext();
            context.ClearModel();
            Model model = context.CreateModel();

            // With no rows the attribute becomes an empty list and no solve is attempted.
            if (adpCurvesPipings.Count <= 0)
            {
                vendorParamsAttribute.SetValue(new List<float>());
            }
            else
            {
                int count = adpCurvesPipings.Count;

                // Column 0 holds each row's A value and column 1 its Qv value.
                double[,] data = new double[count, 2];
                for (int i = 0; i < count; i++)
                {
                    data[i, 0] = adpCurvesPipings[i].AAsFloat;
                    data[i, 1] = adpCurvesPipings[i].QvAsFloat;
                }

                // Decision variables for f(x)
                Decision a = new Decision(Domain.Real, "AFactor");
                Decision b = new Decision(Domain.Real, "BFactor");
                Decision c = new Decision(Domain.Real, "CFactor");

                model.AddDecision(a);
                model.AddDecision(b);
                model.AddDecision(c);

                Term objective = 0;

                for (int i = 0; i < count; i++)
                {
                    // This is the squared residual of one row; summing these gives the
                    // least-squares goal.
                    var term = Model.Power(a * (data[i, 0] * data[i, 0]) + b * data[i, 0] + c - data[i, 1], 2);
                    objective += term;
                }

                model.AddGoal("Solve", GoalKind.Minimize, objective);
                context.Solve();

                // The list is fetched again for each write; the indices rely on the four-slot
                // guarantee above.
                vendorParamsAttribute.GetValue<List<float>>()[0] = 101;
                vendorParamsAttribute.GetValue<List<float>>()[1] = (float)a.GetDouble();
                vendorParamsAttribute.GetValue<List<float>>()[2] = (float)b.GetDouble();
                vendorParamsAttribute.GetValue<List<float>>()[3] = (float)c.GetDouble();

                // Prints each given Qv next to its fitted value and their difference, to the
                // console.
                for (int i = 0; i < count; i++)
                {
                    double calculatedValue = a.GetDouble() * data[i, 0] * data[i, 0] + b.GetDouble() * data[i, 0] + c.GetDouble();
                    double givenValue = data[i, 1];
                    double diff = calculatedValue - givenValue;

                    Console.WriteLine("Given: " + givenValue + "  Calculated: " + calculatedValue + "  difference: " + diff);
                }
            }
        }

        /// <summary>
        /// Uses each attribute's own Clear, whereas ClearPressureDropWorkAreaExecute sets
        /// QvDpLimits to null instead.
        /// </summary>
        public void ClearPressureIndependentValveAttributes()
        {
            var vendorParamsAttribute = this.RadiatorValveVariant.Attributes["qpdVendorParams"];

            vendorParamsAttribute.Clear();

            var QvDpLimitsAttribute = this.RadiatorValveVariant.Attributes["QvDpLimits"];

            QvDpLimitsAttribute.Clear();
        }

        public void ClearConstantPressureValveAttributes()
        {
            var constPressureValveAttribute = this.RadiatorValveVariant.Attributes["ConstPressureValve"];

            constPressureValveAttribute.Clear();
        }
        #endregion

        #region Command
        #region Command - Clear
        private void ClearValidationErrors()
        {
            IsHnDeviceDimDataValidationErrors = false;
            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties the variant's list, records the change, then rebuilds the rows. Because the list
        /// is now empty, SetADpCurvesPipingVMs adds two fresh placeholders, so Clear leaves two
        /// blank rows rather than none. Those placeholders reach the model after the change check
        /// has run.
        /// </summary>
        private void ClearADpCurvesRowsCmdExecute()
        {
            RadiatorValveVariant.ADpCurvesPipingList.Clear();
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();

            SetADpCurvesPipingVMs();
            CheckIfADpCurvesButtonsEnabled();

            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();
            CheckIfADpCurvesButtonsEnabled();
        }

        /// <summary>
        /// Appends to the model list and the view-model list together, then rechecks changes after
        /// each single row.
        /// </summary>
        private void AddSingleADpCurvesRow(ADpCurvesPiping adpcurvesManifold)
        {
            RadiatorValveVariant.ADpCurvesPipingList.Add(adpcurvesManifold);
            ADpCurvesPipingVM adPCurvesPipingVM = new ADpCurvesPipingVM(adpcurvesManifold, this, checkADpCurvesProductChanges);
            ADpCurvesPipingVMs.Add(adPCurvesPipingVM);
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
        }
        #endregion

        #region Command - Remove
        /// <summary>
        /// Does nothing without a selection or while removal is disabled, so at least two rows
        /// remain afterwards. The row is removed from both lists, and changes and validation are
        /// rechecked. The selection then moves to the row now at the same index, or to the last row
        /// if the removed row was last: removing index 3 of four rows selects index 2.
        /// </summary>
        private void RemoveADpCurvesRowCmdExecute()
        {
            if (SelectedADpCurvesRow == null || !IsRemoveADpCurvesRowEnabled)
                return;

            int selectedADpCurvesRowIndex = ADpCurvesPipingVMs.IndexOf(SelectedADpCurvesRow);

            RadiatorValveVariant.ADpCurvesPipingList.Remove(SelectedADpCurvesRow.ADpCurvesPiping);
            ADpCurvesPipingVMs.Remove(SelectedADpCurvesRow);

            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();

            if (ADpCurvesPipingVMs.Count > 0)
            {
                ADpCurvesPipingVMs[0].ValidationHandler();
            }
            CheckSummaryValidationErrors();
            CheckIfADpCurvesButtonsEnabled();

            if (ADpCurvesPipingVMs.Count > selectedADpCurvesRowIndex)
            {
                SelectedADpCurvesRow = ADpCurvesPipingVMs[selectedADpCurvesRowIndex];
            }
            else
            {
                SelectedADpCurvesRow = ADpCurvesPipingVMs[ADpCurvesPipingVMs.Count - 1];
            }
        }
        private void ClearPressureRangeExecute()
        {
            this.RadiatorValveVariant.Attributes["PressureRange"].SetValue<object>(null);
            this.PressureRangeVM.NotifyPressureRange();
            CheckIfClearPressureRangeEnabled();
            checkChanges.CheckAttributeChanges();
        }
        /// <summary>
        /// Bound to ClearPressureDropWorkArea. It nulls the QvDpLimits attribute and lets
        /// QvDpLimitsVM refresh the view, then recomputes the button state and records the change.
        /// </summary>
        private void ClearPressureDropWorkAreaExecute()
        {
            this.RadiatorValveVariant.Attributes["QvDpLimits"].SetValue<object>(null);
            this.QvDpLimitsVM.NotifyPressureDropWorkArea();
            CheckIfClearPressureDropWorkAreaEnabled();
            checkChanges.CheckAttributeChanges();
        }
        #endregion
        #endregion
    }
}
