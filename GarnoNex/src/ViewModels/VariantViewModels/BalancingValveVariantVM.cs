/*
 * Provides the editing state for one balancing valve variant. The constructor builds child view
 * models that depend on the product kind. Constant pressure valves get a single constant-pressure
 * editor. Other valves get dimension data, a pressure range and a table of flow/pressure rows,
 * plus Qv/Dp limits for pressure-independent valves. Row edits are applied to both the variant's
 * ADpCurvesPipingList and the parallel ADpCurvesPipingVMs collection, and each edit is followed by
 * a manual change check. CheckSummaryValidationErrors combines the per-section error flags into
 * the tab style, the save button style and the shared IsValid flag.
 */
using System.Collections.ObjectModel;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using Microsoft.SolverFoundation.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// View model for a balancing valve variant
    /// </summary>
    public class BalancingValveVariantVM : VariantVM, IHnDeviceDimDataDevice, IADpCurvesPipingDevice
    {
        private readonly MainVM mainVM;

        // manages page level attribute changes and notifies error label
        private readonly CheckChanges checkChanges;

        /// <summary>
        /// The same change tracker as checkChanges, viewed as the type that also tracks the
        /// flow/pressure rows.
        /// </summary>
        private readonly CheckADpCurvesProductChanges checkADpCurvesProductChanges;
        /// <summary>
        /// Product-level view model that decides which valve kind, and so which child editors, this
        /// variant uses.
        /// </summary>
        private readonly BalancingValveProductVM balancingValveProductVM;

        public BalancingValveVariantVM(BalancingValveVariant balancingValveVariant, MainVM mainVM) : base(balancingValveVariant, mainVM)
        {
            checkChanges = mainVM.CheckChanges;
            checkADpCurvesProductChanges = mainVM.CheckChanges as CheckADpCurvesProductChanges;
            this.mainVM = mainVM;
            BalancingValveVariant = balancingValveVariant;
            balancingValveProductVM = this.mainVM.CurrentProductVM as BalancingValveProductVM;
            PowerSupplyVM = new PowerSupplyVM(this);
            // Must exist before SetVariantViewModels runs, because that call clears and refills
            // this collection.
            ADpCurvesPipingVMs = [];

            // Builds the child view models before the commands and the button-state checks below,
            // which read them.
            SetVariantViewModels();

            ClearADpCurvesRows = new CRelayCommand((param) => ClearADpCurvesRowsCmdExecute());
            ClearPressureRange = new CRelayCommand((param) => ClearPressureRangeExecute());
            ClearPressureDropWorkArea = new CRelayCommand((param) => ClearPressureDropWorkAreaExecute());
            RemoveADpCurvesRow = new CRelayCommand((param) => RemoveADpCurvesRowCmdExecute());
            
            IsValidationAllowed = true;

            // These checks set the initial enabled state of the clear and remove buttons from the
            // data just loaded.
            CheckIfADpCurvesButtonsEnabled();
            CheckIfClearPressureRangeEnabled();
            CheckIfClearPressureDropWorkAreaEnabled();

            if (balancingValveProductVM.Product.IsThirdPartyProduct())
            {
                ThirdPartyPipingProductVM = new ThirdPartyPipingProductVM(this, this.mainVM.CheckChanges);
                // For third-party products, each empty limit gets its default value.
                if (HnDeviceDimDataVM != null &&
                    (HnDeviceDimDataVM.DpMax == "" ||
                     HnDeviceDimDataVM.DpMin == "" ||
                     HnDeviceDimDataVM.QvMax == "" ||
                     HnDeviceDimDataVM.QvMin == ""))
                {
                    // Each limit is filled on its own, so a limit the user already entered keeps
                    // its value. For example, with only QvMax empty, only QvMax becomes "10".
                    if (HnDeviceDimDataVM.QvMin == "") HnDeviceDimDataVM.QvMin = "0.5";
                    if (HnDeviceDimDataVM.QvMax == "") HnDeviceDimDataVM.QvMax = "10";
                    if (HnDeviceDimDataVM.DpMin == "") HnDeviceDimDataVM.DpMin = "1";
                    if (HnDeviceDimDataVM.DpMax == "") HnDeviceDimDataVM.DpMax = "100";
                }
            }
        }

        #region Properties

        public BalancingValveVariant BalancingValveVariant
        {
            get => PropertyValue(() => BalancingValveVariant);
            set => SetPropertyValue(() => BalancingValveVariant, value);
        }

        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get => PropertyValue(() => HnDeviceDimDataVM);
            set => SetPropertyValue(() => HnDeviceDimDataVM, value);
        }

        public PressureRangeVM PressureRangeVM
        {
            get => PropertyValue(() => PressureRangeVM);
            set => SetPropertyValue(() => PressureRangeVM, value);
        }

        public ConstantPressureValveVM ConstantPressureValveVM
        {
            get => PropertyValue(() => ConstantPressureValveVM);
            set => SetPropertyValue(() => ConstantPressureValveVM, value);
        }

        public QvDpLimitsVM QvDpLimitsVM
        {
            get => PropertyValue(() => QvDpLimitsVM);
            set => SetPropertyValue(() => QvDpLimitsVM, value);
        }

        public string AdjustmentOverflow
        {
            get
            {
                // Reads the stored vendor parameter list. Index 2 is where
                // UpdateCoefficientsForVendorParams writes the fitted B coefficient.
                Dictionary<string, ProductAttribute> prodAttr = ((BaseElement)BalancingValveVariant).Attributes;
                // retrieve attribute
                ProductAttribute attribute = prodAttr["qpdVendorParams"];

                List<float> vendorParams = attribute.GetValue<List<float>>();
                if (vendorParams != null && vendorParams.Count > 2)
                {
                    // Shown as a percentage: a stored 0.25 is displayed as "25". A list with fewer
                    // than three entries shows an empty field.
                    return (vendorParams[2] * 100f).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Accepts a comma or a dot as the decimal separator, so "12,5" parses as 12.5 and
                // is stored as 0.125. Text that does not parse leaves newValue at 0.
                float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float newValue);
                BalancingValveVariant.UpdateCartridgeSettingsForVendorParams(0, newValue / 100);
                // Change checking is skipped while the tracker has it disabled, for example during
                // a restore.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
        }

        public ObservableCollection<ADpCurvesPipingVM> ADpCurvesPipingVMs
        {
            get => PropertyValue(() => ADpCurvesPipingVMs);
            set => SetPropertyValue(() => ADpCurvesPipingVMs, value);
        }

        public List<ADpCurvesPiping> VariantADpCurvesPipingList
        {
            // Passes straight through to the variant, so reads and writes act on the model list
            // itself and not on the row view models.
            get => BalancingValveVariant.ADpCurvesPipingList;
            set => BalancingValveVariant.ADpCurvesPipingList = value;
        }

        public ADpCurvesPipingVM SelectedADpCurvesRow
        {
            get => PropertyValue(() => SelectedADpCurvesRow);
            set => SetPropertyValue(() => SelectedADpCurvesRow, value);
        }

        public CRelayCommand RemoveADpCurvesRow { get; set; }

        public CRelayCommand ClearADpCurvesRows { get; set; }

        public CRelayCommand ClearPressureRange { get; set; }

        public CRelayCommand ClearPressureDropWorkArea { get; set; }

        public bool IsHnDeviceDimDataValidationErrors { get; set; }

        public bool IsADpCurvesValidationErrors { get; set; }

        public bool IsPressureRangeValidationErrors { get; set; }

        public bool IsConstantPressureValveValidationErrors { get; set; }

        /// <summary>
        /// Valve-kind flags are taken from the product view model, not from the variant.
        /// </summary>
        public bool IsConstantPressureValve => balancingValveProductVM.IsConstantPressureValve;

        public bool IsNotConstantPressureValve => balancingValveProductVM.IsNotConstantPressureValve;

        public double Diameter => BalancingValveVariant.GetDiameter();

        public bool IsRemoveADpCurvesRowEnabled
        {
            get => PropertyValue(() => IsRemoveADpCurvesRowEnabled);
            set => SetPropertyValue(() => IsRemoveADpCurvesRowEnabled, value);
        }

        public bool IsClearPressureRangeEnabled
        {
            get => PropertyValue(() => IsClearPressureRangeEnabled);
            set => SetPropertyValue(() => IsClearPressureRangeEnabled, value);
        }

        public bool IsClearPressureDropWorkAreaEnabled
        {
            get => PropertyValue(() => IsClearPressureDropWorkAreaEnabled);
            set => SetPropertyValue(() => IsClearPressureDropWorkAreaEnabled, value);
        }

        public bool IsClearADpCurvesRowsEnabled
        {
            get => PropertyValue(() => IsClearADpCurvesRowsEnabled);
            set => SetPropertyValue(() => IsClearADpCurvesRowsEnabled, value);
        }

        public override bool IsThirdPartyPipingProductConnectorDataVisible => mainVM.IsThirdPartyProduct;

        public ThirdPartyPipingProductVM ThirdPartyPipingProductVM { get; set; }

        public PowerSupplyVM PowerSupplyVM { get; set; }

        #endregion Properties

        /// <summary>
        /// Restore the original values and reset change tracking
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // Reverts the tracked values and clears the accumulated change state, then turns
            // checking back on before the rows are rebuilt.
            checkADpCurvesProductChanges.ReturnToOriginalValues();
            checkADpCurvesProductChanges.ClearOverallChanges();
            checkADpCurvesProductChanges.IsDisableChangeChecking = false;

            // Rows are rebuilt from the restored list so the grid matches the reverted model.
            SetADpCurvesPipingVMs();
            ClearValidationErrors();
            // Stores the restored state as the new baseline, so later edits are compared against
            // it.
            checkADpCurvesProductChanges.StoreOriginalProductValues();
            checkADpCurvesProductChanges.StoreOriginalVariantValues();

            CheckIfADpCurvesButtonsEnabled();
            CheckIfClearPressureRangeEnabled();

            // The diagram is redrawn only after the restored rows are in place.
            mainVM.DiagramControl.DrawDiagram(this);
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();

            if (mainVM.IsThirdPartyProduct)
            {
                ThirdPartyPipingProductVM.ReturnOriginalValues();
            }
        }

        public override void OnVariantChange()
        {
            // The base class switches the variant first; the child editors are then rebuilt to
            // match it.
            base.OnVariantChange();
            SetVariantViewModels();
        }

        public void SetVariantViewModels()
        {
            // A constant pressure valve gets only its own editor. The dimension, pressure range
            // and row editors are built only in the other branch.
            if (balancingValveProductVM.IsConstantPressureValve)
            {
                ConstantPressureValveVM = new ConstantPressureValveVM(this, mainVM.CheckChanges);
            }
            else
            {
                HnDeviceDimDataVM = new HnDeviceDimDataVM(MainVM, Variant, MainVM.CheckChanges);
                PressureRangeVM = new PressureRangeVM(this, mainVM.CheckChanges);
                if (balancingValveProductVM.IsPressureIndependentValve)
                {
                    QvDpLimitsVM = new QvDpLimitsVM(this, mainVM.CheckChanges);
                    // The flow limits are copied from the dimension data text. A null or
                    // unparsable text gives 0, so "0,5" becomes 0.5 while an empty field becomes
                    // 0.
                    float.TryParse(HnDeviceDimDataVM.QvMin?.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float flowMin);
                    QvDpLimitsVM.FlowMin = flowMin;
                    float.TryParse(HnDeviceDimDataVM.QvMax?.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float flowMax);
                    QvDpLimitsVM.FlowMax = flowMax;
                }

                // Row view models are built only for valves that are not constant pressure valves.
                SetADpCurvesPipingVMs();
            }
        }

        public void SetADpCurvesPipingVMs()
        {
            // Removes every row view model before the rows are rebuilt from the model list, so no
            // stale rows stay in the grid.
            ADpCurvesPipingVMs.Clear();

            // Normal and pressure-independent valves show all rows, with at least two. Other
            // valves show only the first row.
            if (balancingValveProductVM.IsNormalOrPressureIndependentValve)
            {
                SetADpCurvesPipingVMsBalancingValve();
            }
            else
            {
                SetADpCurvesPipingVMsAutomaticBalancingValve();
            }

            // Raised explicitly because the collection instance is kept and only its contents
            // change.
            NotifyPropertyChanged("ADpCurvesPipingVMs");
        }

        public void UpdateBeforeSave()
        {
            BalancingValveVariant.VariantUpdateBeforeSave();
        }

        /// <summary>
        ///     Update the validation state and styles for the selected tab
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            // Recomputed from scratch on each call: the error flags start clear and are set again
            // by the branches below.
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            if (IsSecondTabSelected)
            {
                // On the pressure tab, an error in any of the four sections marks the tab, the
                // save button and the tracker as invalid.
                if (IsHnDeviceDimDataValidationErrors ||
                    IsADpCurvesValidationErrors ||
                    IsPressureRangeValidationErrors ||
                    IsConstantPressureValveValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkADpCurvesProductChanges.IsValid = false;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }

            // Only the selected tab is evaluated, except that power errors are applied even while
            // another tab is open.
            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                // Power errors are checked whenever they exist, even if the power tab is not the
                // one open.
                if (IsPowerTabValidationErrors)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkADpCurvesProductChanges.IsValid = false;
                    PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkADpCurvesProductChanges.IsValid = true;
                    PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }

            // Applied last so it overrides the tab branches. For example, a clean pressure tab
            // with a negative weight still ends with the error button and IsValid false.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkADpCurvesProductChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else if (!IsTabErrors)
            {
                ValidationErrors = string.Empty;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                checkADpCurvesProductChanges.IsValid = true;
            }
        }

        public void CheckIfADpCurvesButtonsEnabled()
        {
            // Removing a row is allowed only above two rows, which keeps the two-row minimum that
            // validation needs.
            IsRemoveADpCurvesRowEnabled = ADpCurvesPipingVMs.Count > 2;
            if (ADpCurvesPipingVMs != null)
            {
                // Three or more rows always allow a reset. With two rows, reset is allowed only if
                // a row differs from the -999 placeholder. For example, two untouched rows leave
                // it disabled.
                if (ADpCurvesPipingVMs.Count > 2)
                {
                    // affects reset button: enabled if more than 2 rows OR any row has values different from default
                    IsClearADpCurvesRowsEnabled = true;
                }
                else
                {
                    IsClearADpCurvesRowsEnabled = false;
                    foreach (ADpCurvesPipingVM dpcurvesVM in ADpCurvesPipingVMs)
                    {
                        if (dpcurvesVM.ADpCurvesPiping.AAsFloat != -999 ||
                            dpcurvesVM.ADpCurvesPiping.DpAsFloat != -999 ||
                            dpcurvesVM.ADpCurvesPiping.QvAsFloat != -999 ||
                            dpcurvesVM.ADpCurvesPiping.KvAsDouble != -999 ||
                            dpcurvesVM.ADpCurvesPiping.ZetaAsDouble != -999)
                        {
                            // affects reset button: enabled if any of the rows have values different from default
                            IsClearADpCurvesRowsEnabled = true;
                            // One edited row is enough to enable reset, so the remaining rows are
                            // not checked.
                            break;
                        }
                    }
                }
            }
        }

        public void ClearPressureRangeData()
        {
            // Does nothing when no pressure range editor exists, as for constant pressure valves.
            PressureRangeVM?.ClearPressureRangeData();
        }

        /// <summary>
        ///     Calls the ClearADpCurvesRowsCmdExecute method.
        /// </summary>
        public void ClearPressureDropRows()
        {
            ClearADpCurvesRowsCmdExecute();
        }

        /// <summary>
        ///     Add rows of default values until there are 2, otherwise add a single row.
        /// </summary>
        public int AddADpCurvesRow()
        {
            int rowAdded = 0;
            // Tops the table up to two rows, otherwise adds one row. For example, 0 rows adds 2
            // and returns 2; 1 row or 3 rows adds 1 and returns 1.
            int needRowsToAdd = 2 - ADpCurvesPipingVMs.Count;

            ADpCurvesPiping adpcurves;
            if (needRowsToAdd > 0)
            {
                for (int i = 0; i < needRowsToAdd; i++)
                {
                    // New rows use -999 placeholders for their three values and take the variant's
                    // current diameter.
                    adpcurves = new ADpCurvesPiping(-999, -999, -999, BalancingValveVariant.GetDiameter());
                    AddSingleADpCurvesRow(adpcurves);
                    rowAdded += 1;
                }
            }
            else
            {
                adpcurves = new ADpCurvesPiping(-999, -999, -999, BalancingValveVariant.GetDiameter());
                AddSingleADpCurvesRow(adpcurves);
                rowAdded += 1;
            }

            // Refreshes the remove and reset buttons, since the row count has changed.
            CheckIfADpCurvesButtonsEnabled();
            return rowAdded;
        }

        public void CheckIfClearPressureRangeEnabled()
        {
            // When the editor is absent, the button flag keeps its previous value.
            if (PressureRangeVM != null)
            {
                // Reset is enabled when either bound has text.
                IsClearPressureRangeEnabled = !string.IsNullOrEmpty(PressureRangeVM.PressureMin) ||
                                              !string.IsNullOrEmpty(PressureRangeVM.PressureMax);
            }
        }

        public void CheckIfClearPressureDropWorkAreaEnabled()
        {
            if (QvDpLimitsVM != null)
            {
                IsClearPressureDropWorkAreaEnabled = !string.IsNullOrEmpty(QvDpLimitsVM.PressureMin) ||
                                                     !string.IsNullOrEmpty(QvDpLimitsVM.PressureMax);
            }
        }

        public void UpdateCoefficientsForVendorParams(List<ADpCurvesPiping> adpCurvesPipings)
        {
            // retrieve product attributes & retrieve attribute
            Dictionary<string, ProductAttribute> prodAttr = BalancingValveVariant.Attributes;
            ProductAttribute attribute = prodAttr["qpdVendorParams"];
            // ensure attribute values are initialized
            if (attribute.GetValue<List<float>>() == null ||
                attribute.GetValue<List<float>>().Count < 4)
            {
                List<float> vendorParams = [0, 0, 0, 0];
                attribute.SetValue(vendorParams);
            }

            // The solver context is shared, so any previous model is cleared before a new one is
            // created.
            SolverContext context = SolverContext.GetContext();
            context.ClearModel();
            Model model = context.CreateModel();
            if (adpCurvesPipings.Count > 0)
            {
                int count = adpCurvesPipings.Count;
                double[,] coords = new double[count, 2];
                for (int i = 0; i < count; i++)
                {
                    // Each point pairs a row's A value (x) with its Qv value (y).
                    coords[i, 0] = adpCurvesPipings[i].AAsFloat;
                    coords[i, 1] = adpCurvesPipings[i].QvAsFloat;
                }
                
                // decisions
                Decision A = new(Domain.Real, "AFactor");
                Decision B = new(Domain.Real, "BFactor");
                Decision C = new(Domain.Real, "CFactor");

                model.AddDecision(A);
                model.AddDecision(B);
                model.AddDecision(C);


                // Sum of squared residuals; minimising it gives the best-fitting coefficients. For
                // example, the points (1,2), (2,5) and (3,10) fit exactly with A=1, B=0 and C=1,
                // giving a sum of 0.
                Term sumSqrs = (Term)0d;

                for (int row = 0; row < count; row++)
                {
                    Term eq = Model.Power(
                        ((Term)A * (Term)(coords[row, 0] * coords[row, 0])) + ((Term)B * (Term)coords[row, 0]) + (Term)C - (Term)coords[row, 1]
                              , (Term)2d);

                    sumSqrs += eq;
                }

                // goals
                model.AddGoal("Solve", GoalKind.Minimize, sumSqrs);

                // solve
                var solution = context.Solve();

                // Slot 0 gets the fixed value 101 and slots 1 to 3 get A, B and C. Slot 2 is what
                // AdjustmentOverflow shows.
                attribute.GetValue<List<float>>()[0] = 101;
                attribute.GetValue<List<float>>()[1] = (float)A.GetDouble();
                attribute.GetValue<List<float>>()[2] = (float)B.GetDouble();
                attribute.GetValue<List<float>>()[3] = (float)C.GetDouble();

                // Writes each point's given value, fitted value and residual to the console, so
                // the fit can be checked. Nothing is stored from this loop.
                for (int i = 0; i < count; i++)
                {
                    double calculated = A.GetDouble()
                                      * coords[i, 0] * coords[i, 0]
                                      + B.GetDouble()
                                      * coords[i, 0]
                                      + C.GetDouble();
                    double given = coords[i, 1];
                    double difference = calculated - given;

                    Console.WriteLine("Given: " + given + "  Calculated: "
                                      + calculated + "  difference: " + difference);
                }
            }
            else
            {
                // With no rows, the parameter list is replaced by an empty list, even if four
                // zeros were just written above.
                attribute.SetValue(new List<float>());
            }
        }

        public void ClearPressureIndependentValveAttributes()
        {
            Dictionary<string, ProductAttribute> prodAttr = BalancingValveVariant.Attributes;
            ProductAttribute attribute = prodAttr["qpdVendorParams"];
            // Clears the fitted vendor parameters and the pressure drop work area together.
            attribute.Clear();

            ProductAttribute attr = prodAttr["QvDpLimits"];
            attr.Clear();
        }

        public void ClearConstantPressureValveAttributes()
        {
            Dictionary<string, ProductAttribute> prodAttr = BalancingValveVariant.Attributes;

            ProductAttribute attr = prodAttr["ConstPressureValve"];
            attr.Clear();
        }

        /// <summary>
        ///     Reset the validation error flags
        /// </summary>
        private void ClearValidationErrors()
        {
            // Only the dimension-data and row flags are reset. The pressure range and
            // constant-pressure flags keep their values before the summary is recomputed.
            IsHnDeviceDimDataValidationErrors = false;
            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        #region ADpCurves

        /// <summary>
        ///     Set the ADpCurves collection, based on num rows, to display in the datagrid
        /// </summary>
        private void SetADpCurvesPipingVMsAutomaticBalancingValve()
        {
            // An empty list gets one placeholder row, added to both the model and the view. This
            // keeps the two collections in step.
            if (BalancingValveVariant.ADpCurvesPipingList.Count == 0)
            {
                ADpCurvesPiping adpcurves = new(-999, -999, -999, BalancingValveVariant.GetDiameter());
                BalancingValveVariant.ADpCurvesPipingList.Add(adpcurves);
                ADpCurvesPipingVM adpcurvespipingVM = new(adpcurves, this, checkADpCurvesProductChanges);
                ADpCurvesPipingVMs.Add(adpcurvespipingVM);
            }
            else
            {
                // add the single ADpCurvesPipingVM to ADpCurvesPipingVMs
                ADpCurvesPiping adpcurves = BalancingValveVariant.ADpCurvesPipingList[0];
                ADpCurvesPipingVM adpcurvespipingVM = new(adpcurves, this, checkADpCurvesProductChanges);
                ADpCurvesPipingVMs.Add(adpcurvespipingVM);
            }
        }

        /// <summary>
        ///     Set the ADpCurves collection, based on num rows, to display in the datagrid (2+ rows)
        /// </summary>
        private void SetADpCurvesPipingVMsBalancingValve()
        {
            // Fewer than two rows are discarded. A single row with values is replaced by two -999
            // rows, because validation needs at least two rows.
            if (BalancingValveVariant.ADpCurvesPipingList.Count < 2)
            {
                BalancingValveVariant.ADpCurvesPipingList.Clear();
                for (int i = 0; i < 2; i++)
                {
                    // hardcoded 2 rows minimum for validation
                    ADpCurvesPiping adpcurves = new(-999, -999, -999, BalancingValveVariant.GetDiameter());
                    BalancingValveVariant.ADpCurvesPipingList.Add(adpcurves);
                    ADpCurvesPipingVM adpcurvespipingVM = new(adpcurves, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adpcurvespipingVM);
                }
            }
            else
            {
                // add the ADpCurvesPipingVMs to ADpCurvesPipingVMs
                foreach (ADpCurvesPiping adpcurves in BalancingValveVariant.ADpCurvesPipingList)
                {
                    ADpCurvesPipingVM adpcurvespipingVM = new(adpcurves, this, checkADpCurvesProductChanges);
                    ADpCurvesPipingVMs.Add(adpcurvespipingVM);
                }
            }
        }

        /// <summary>
        ///     Add a single row with the given ADpCurvesPiping value
        /// </summary>
        private void AddSingleADpCurvesRow(ADpCurvesPiping adpcurvesPiping)
        {
            // The row goes to the model list and to the view collection in the same order, keeping
            // both collections parallel.
            BalancingValveVariant.ADpCurvesPipingList.Add(adpcurvesPiping);
            ADpCurvesPipingVM adpcurvespipingVM = new(adpcurvesPiping, this, checkADpCurvesProductChanges);
            ADpCurvesPipingVMs.Add(adpcurvespipingVM);

            // manually check for changes since no row view model was modified
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges();
        }

        /// <summary>
        ///     Remove the selected row (only when there are more than two rows)
        /// </summary>
        private void RemoveADpCurvesRowCmdExecute()
        {
            // remove if a row is selected
            // if remove button is enabled
            if (SelectedADpCurvesRow != null && IsRemoveADpCurvesRowEnabled)
            {
                // The index is read before removal so the selection can stay near the removed row.
                int index = ADpCurvesPipingVMs.IndexOf(SelectedADpCurvesRow);

                // Removed from the model list and from the view collection so the two stay in
                // step.
                BalancingValveVariant.ADpCurvesPipingList.Remove(SelectedADpCurvesRow.ADpCurvesPiping);
                ADpCurvesPipingVMs.Remove(SelectedADpCurvesRow);

                checkADpCurvesProductChanges.CheckADpCurvesPipingChanges(); // manually check for changes since no row view model was modified

                if (ADpCurvesPipingVMs.Count > 0)
                {
                    // revalidate the first row
                    ADpCurvesPipingVMs[0].ValidationHandler();
                }

                // Recomputed after the row checks so the tab and save button reflect the new
                // table.
                CheckSummaryValidationErrors();

                CheckIfADpCurvesButtonsEnabled();

                // select the row now at the removed index, otherwise the last row
                if (ADpCurvesPipingVMs.Count > index)
                {
                    SelectedADpCurvesRow = ADpCurvesPipingVMs[index];
                }
                else
                {
                    SelectedADpCurvesRow = ADpCurvesPipingVMs[ADpCurvesPipingVMs.Count - 1];
                }
            }
        }

        /// <summary>
        ///     Reverts the ADpCurves datagrid tableview to default values: -999 rows
        /// </summary>
        private void ClearADpCurvesRowsCmdExecute()
        {
            // The model list is emptied first, so SetADpCurvesPipingVMs refills it with
            // placeholders: two rows for normal and pressure-independent valves, one row
            // otherwise.
            BalancingValveVariant.ADpCurvesPipingList.Clear();
            checkADpCurvesProductChanges.CheckADpCurvesPipingChanges(); // manually check for changes since no row view model was modified

            SetADpCurvesPipingVMs();

            CheckIfADpCurvesButtonsEnabled();

            // Placeholder rows are not treated as errors, so the row error flag is cleared before
            // the summary is recomputed.
            IsADpCurvesValidationErrors = false;
            CheckSummaryValidationErrors();

            CheckIfADpCurvesButtonsEnabled();
        }

        #endregion ADpCurves

        #region PressureRange

        /// <summary>
        ///     Reverts the Pressure Range to default values (null)
        /// </summary>
        private void ClearPressureRangeExecute()
        {
            // update attribute
            Dictionary<string, ProductAttribute> prodAttr = BalancingValveVariant.Attributes;
            // A null attribute is the cleared state. The editor is then told to re-read it so both
            // bounds show as empty.
            prodAttr["PressureRange"].SetValue<object>(null);

            // update visual list
            PressureRangeVM.NotifyPressureRange();
            
            // reset button
            CheckIfClearPressureRangeEnabled();

            // update error label
            checkChanges.CheckAttributeChanges();
        }

        #endregion PressureRange

        #region PressureMin/Max for Pressure Independent Valve

        /// <summary>
        ///     Reverts the Pressure Drop work area to default values (null)
        /// </summary>
        private void ClearPressureDropWorkAreaExecute()
        {
            // update attribute
            Dictionary<string, ProductAttribute> prodAttr = BalancingValveVariant.Attributes;
            // Nulls the Qv/Dp limits attribute as a whole. After the reset, the editor, the button
            // state and the change tracker all read the cleared value.
            prodAttr["QvDpLimits"].SetValue<object>(null);
            
            // update visual list
            QvDpLimitsVM.NotifyPressureDropWorkArea();
            
            // reset button
            CheckIfClearPressureDropWorkAreaEnabled();

            // update error label
            checkChanges.CheckAttributeChanges();
        }

        #endregion PressureMin/Max for Pressure Independent Valve
    }
}
