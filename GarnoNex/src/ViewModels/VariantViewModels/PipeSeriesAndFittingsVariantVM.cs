/*
 * Presents a pipe-series-and-fittings product for editing: its tube series, flexible pipes,
 * equivalent lengths, zeta values, fitting parameters and angle set become row view models in
 * observable collections, and scalar attributes such as roughness and material code become
 * bindable properties. Most rows share their model object with Product, so add, remove and clear
 * operations change both the collection and the matching product list, then rerun the shared
 * CheckChanges tracker. Flexible pipe rows show only the product's pipes whose Size equals the
 * selected tube series' DN, and they are rebuilt whenever that selection changes. Validation flags
 * from every list are merged into one tab and save-button style by CheckSummaryValidationErrors.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// Row type parameters are passed to the fittings base class, which owns the angle set
    /// collection and the generic product and variant plumbing used here.
    /// </summary>
    public sealed class PipeSeriesAndFittingsVariantVM : FittingsVariantVMBase<PipeSeriesAngleSetVM,
        PipeSeriesAndFittingsProduct, PipeSeriesAndFittingsVariant>
    {
        /// <summary>
        /// The product's ClassID is compared against these constants to drive the Is...Type flags
        /// that the view binds to.
        /// </summary>
        private const uint ElbowClassID = 6242896;
        private const uint PipeClassID = 6243408;
        private const uint SewerPipeClassID = 6243411;
        private const uint PipeJointClassID = 6244944;
        private const uint ReductionClassID = 6246992;
        private const uint TBranchClassID = 6247504;
        /// <summary>
        /// Passed as all three constructor arguments whenever a new flexible pipe model is created.
        /// </summary>
        private const short InitialValue = -999;

        /// <summary>
        /// Kept so the list header can be written through to the owning product view model as well.
        /// </summary>
        private ProductVM _productVM;
        /// <summary>
        /// Taken from MainVM at construction and used for every change check made by this view
        /// model and the row view models it creates.
        /// </summary>
        private CheckChanges checkChanges;

        public PipeSeriesAndFittingsVariantVM(ProductVM productVM, MainVM mainVM) : base(productVM, mainVM)
        {
            this._productVM = productVM;
            // Null when the product has no variants.
            this.Variant = Product.Variants.FirstOrDefault();
            checkChanges = mainVM.CheckChanges;

            #region Initialize Attribute RelayCommands

            // Each clear command resets its list to a single blank row rather than leaving it
            // empty.
            ClearTubeSeriesRows = new CRelayCommand(param => ClearTubeSeriesListExecute());
            ClearFlexiblePipeRows = new CRelayCommand(param => ClearFlexiblePipeListExecute());
            ClearAngleSetRows = new CRelayCommand(param => ClearAngleSetListExecute());
            ClearEquivalentLengthRows = new CRelayCommand(param => ClearEquivalentLengthListExecute());
            ClearZetaValueRows = new CRelayCommand(param => ClearZetaValuesListExecute());

            #endregion Initialize Attribute RelayCommands

            // Order matters: the tube series list must exist before flexible pipes are filtered by
            // the selected tube series, and all collections must exist before
            // CheckIfButtonsEnabled reads their counts.
            SetVariantViewModels();
            SetFlexiblePipeViewModels();
            SetAttributeVMs();
            CheckIfButtonsEnabled();
        }

        //------------------------------------------------------------------------------------------
        #region Custom Properties

        public override string ListHeader
        {
            // The header shown in the variant list is the ProductCodeALL attribute of this view
            // model.
            get
            {
                return AttributeVMs["ProductCodeALL"].GetValue<string>();
            }
            // Writes the code to both this view model and the product view model so the two
            // displays stay in step.
            set
            {
                AttributeVMs["ProductCodeALL"].SetValue(value, false);
                NotifyPropertyChanged("ListHeader");
                _productVM.AttributeVMs["ProductCodeALL"].SetValue(value, false);
            }
        }

        /// <summary>
        /// Appends the selected tube series' Size to the label, so the caption names the size whose
        /// pipes are listed.
        /// </summary>
        public string FlexiblePipeHeader
        {
            get
            {
                if (SelectedTubeSeriesRow == null)
                {
                    return App.LocalStr("Label_EquivalentLength");
                }
                return App.LocalStr("Label_EquivalentLength") + " " +
                       SelectedTubeSeriesRow.TubeSeries.Size;
            }
        }

        public TubeSeriesVM SelectedTubeSeriesRow
        {
            get { return PropertyValue(() => SelectedTubeSeriesRow); }
            set
            {
                // Only a non-null selection rebuilds the flexible pipe rows; clearing the
                // selection keeps the current rows, but editing is still re-evaluated below.
                SetPropertyValue(() => SelectedTubeSeriesRow, value);
                if (value != null)
                {
                    // Rebuilding here keeps the flexible pipe list filtered to the newly selected
                    // row's DN.
                    SetFlexiblePipeViewModels();
                    CheckIfButtonsEnabled();
                    NotifyPropertyChanged("FlexiblePipeHeader");
                }
                NotifyPropertyChanged("IsFlexiblePipesEditingEnabled");
            }
        }

        public FlexiblePipeVM SelectedFlexiblePipeRow
        {
            get { return PropertyValue(() => SelectedFlexiblePipeRow); }
            set
            {
                // Selecting a row only refreshes button states; unlike the tube series selection,
                // nothing is rebuilt.
                SetPropertyValue(() => SelectedFlexiblePipeRow, value);
                if (value != null)
                {
                    CheckIfButtonsEnabled();
                }
            }
        }

        public EquivalentLengthVM SelectedEquivalentLengthRow
        {
            get { return PropertyValue(() => SelectedEquivalentLengthRow); }
            set
            {
                SetPropertyValue(() => SelectedEquivalentLengthRow, value);
            }
        }

        public ZetaValueVM SelectedZetaValueRow
        {
            get { return PropertyValue(() => SelectedZetaValueRow); }
            set
            {
                SetPropertyValue(() => SelectedZetaValueRow, value);
            }
        }

        public ObservableCollection<TubeSeriesVM> TubeSeriesVMs { get; set; }

        public ObservableCollection<FlexiblePipeVM> FlexiblePipeVMs { get; set; }

        public ObservableCollection<EquivalentLengthVM> EquivalentLengthVMs { get; set; }

        public ObservableCollection<ZetaValueVM> ZetaValueVMs { get; set; }

        /// <summary>
        /// Replaced as a whole by SetVariantViewModels, so the setter raises change notification
        /// for the new collection.
        /// </summary>
        public ObservableCollection<FittingParametersVM> FittingParameterVMs
        {
            get { return PropertyValue(() => FittingParameterVMs); }
            set
            {
                SetPropertyValue(() => FittingParameterVMs, value);
                NotifyPropertyChanged("FittingParameterVMs");
            }
        }

        /// <summary>
        /// These flags are true only when ClassID equals the named constant, so exactly one of
        /// IsElbow, IsReduction, IsTBranch, IsPipeType and IsPipeJointType can hold at a time.
        /// </summary>
        public bool IsReduction
        {
            get
            {
                return Product.ClassID == ReductionClassID;
            }
        }

        public bool IsElbowOrReduction
        {
            get
            {
                return Product.ClassID == ElbowClassID ||
                    Product.ClassID == ReductionClassID;
            }
        }

        public bool IsElbow
        {
            get
            {
                return Product.ClassID == ElbowClassID;
            }
        }

        public bool IsTBranch
        {
            get
            {
                return Product.ClassID == TBranchClassID;
            }
        }

        public bool IsPipeType
        {
            get
            {
                return Product.ClassID == PipeClassID;
            }
        }

        public bool IsPipeJointType
        {
            get
            {
                return Product.ClassID == PipeJointClassID;
            }
        }

        /// <summary>
        /// Unlike the other flags, this is a negation: true for every ClassID except the sewer pipe
        /// constant.
        /// </summary>
        public bool IsNotSewerPipeType
        {
            get
            {
                return Product.ClassID != SewerPipeClassID;
            }
        }

        public bool IsOtherType
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Editing flexible pipes requires a selected tube series whose Size, Din and Dout are each
        /// different from "0"; this value also drives IsAddFlexiblePipeRowEnabled.
        /// </summary>
        public bool IsFlexiblePipesEditingEnabled
        {
            get
            {
                return SelectedTubeSeriesRow != null &&
                   !SelectedTubeSeriesRow.Size.Equals("0") &&
                   !SelectedTubeSeriesRow.Din.Equals("0") &&
                   !SelectedTubeSeriesRow.Dout.Equals("0");
            }

        }

        public bool IsTBranchOrReduction
        {
            get
            {
                return Product.ClassID == TBranchClassID || Product.ClassID == ReductionClassID;
            }
        }


        /// <summary>
        /// Set by CheckIfButtonsEnabled and cleared after each add; a remove request is ignored
        /// while this is false.
        /// </summary>
        public bool IsRemoveTubeSeriesRowEnabled
        {
            get { return PropertyValue(() => IsRemoveTubeSeriesRowEnabled); }
            set { SetPropertyValue(() => IsRemoveTubeSeriesRowEnabled, value); }
        }

        public bool IsRemoveFlexiblePipeRowEnabled
        {
            get { return PropertyValue(() => IsRemoveFlexiblePipeRowEnabled); }
            set { SetPropertyValue(() => IsRemoveFlexiblePipeRowEnabled, value); }
        }

        public bool IsRemoveEquivalentLengthRowEnabled
        {
            get { return PropertyValue(() => IsRemoveEquivalentLengthRowEnabled); }
            set { SetPropertyValue(() => IsRemoveEquivalentLengthRowEnabled, value); }
        }

        public bool IsRemoveZetaValueRowEnabled
        {
            get { return PropertyValue(() => IsRemoveZetaValueRowEnabled); }
            set { SetPropertyValue(() => IsRemoveZetaValueRowEnabled, value); }
        }

        public bool IsAddFlexiblePipeRowEnabled
        {
            get { return PropertyValue(() => IsAddFlexiblePipeRowEnabled); }
            set { SetPropertyValue(() => IsAddFlexiblePipeRowEnabled, value); }
        }

        /// <summary>
        /// True when any tube series row reports a non-empty row error; the four flags below apply
        /// the same test to their own lists.
        /// </summary>
        public bool IsTubeSeriesValidationErrors
        {
            get
            {
                return TubeSeriesVMs.Any(x => !string.IsNullOrEmpty(x.IndependentRowError));
            }
        }

        public bool IsFlexiblePipeValidationErrors
        {
            get
            {
                return FlexiblePipeVMs.Any(x => !string.IsNullOrEmpty(x.IndependentRowError));
            }
        }

        public bool IsEquivalentLengthsValidationErrors
        {
            get
            {
                return EquivalentLengthVMs.Any(x => !string.IsNullOrEmpty(x.IndependentRowError));
            }
        }

        public bool IsZetaValueValidationErrors
        {
            get
            {
                return ZetaValueVMs.Any(x => !string.IsNullOrEmpty(x.IndependentRowError));
            }
        }

        public bool IsFittingParameterValidationErrors
        {
            get
            {
                return FittingParameterVMs.Any(x => !string.IsNullOrEmpty(x.IndependentRowError));
            }
        }

        /// <summary>
        /// Plain auto-properties set from outside this class; CheckSummaryValidationErrors reads
        /// them together with the computed flags.
        /// </summary>
        public bool IsAngleSetValidationErrors
        {
            get;
            set;
        }

        public bool IsNegativeValueErrors
        {
            get;
            set;
        }

        public bool IsTubeSeriesChanges
        {
            get { return PropertyValue(() => IsTubeSeriesChanges); }
            set { SetPropertyValue(() => IsTubeSeriesChanges, value); }
        }

        public bool IsFlexiblePipeChanges
        {
            get { return PropertyValue(() => IsFlexiblePipeChanges); }
            set { SetPropertyValue(() => IsFlexiblePipeChanges, value); }
        }

        public bool IsEquivalentLengthChanges
        {
            get { return PropertyValue(() => IsEquivalentLengthChanges); }
            set { SetPropertyValue(() => IsEquivalentLengthChanges, value); }
        }
        public bool IsZetaValueChanges
        {
            get { return PropertyValue(() => IsZetaValueChanges); }
            set { SetPropertyValue(() => IsZetaValueChanges, value); }
        }

        public bool IsSprinklerDataExpanded
        {
            get { return PropertyValue(() => IsSprinklerDataExpanded); }
            set { SetPropertyValue(() => IsSprinklerDataExpanded, value); }
        }

        public bool IsFittingParameterChanges
        {
            get { return PropertyValue(() => IsFittingParameterChanges); }
            set { SetPropertyValue(() => IsFittingParameterChanges, value); }
        }

        public string MaterialCode
        {
            get
            {
                // Returns an empty string when the attribute has no value, so bindings never
                // receive null from here.
                return Product.Attributes["materialCode"].IsValueSet
                    ? Product.Attributes["materialCode"].GetValue<string>() : string.Empty;
            }
            set
            {
                Product.Attributes["materialCode"].SetValue(value);
                NotifyPropertyChanged("MaterialCode");
                // When change checking is disabled the value is still written but not compared;
                // otherwise attribute changes are rechecked and the overall state is recomputed
                // with the current tube series change flag. The setters below follow the same
                // pattern.
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        public float RoughnessForPiping
        {
            get
            {
                // kRoughness is a list of floats: entry 0 is the piping roughness, entry 1 the
                // fresh water roughness, so the list needs at least two entries.
                return Product.Attributes["kRoughness"].GetValue<List<float>>()[0];
            }
            set
            {
                // The list is read, one entry replaced, and the list written back through SetValue
                // so the attribute registers the change.
                var kRoughness = Product.Attributes["kRoughness"].GetValue<List<float>>();
                kRoughness[0] = value;
                Product.Attributes["kRoughness"].SetValue(kRoughness);
                NotifyPropertyChanged("RoughnessForPiping");
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        public float RoughnessForFreshWater
        {
            get
            {
                // Reads entry 1 of the same kRoughness list that RoughnessForPiping uses.
                return Product.Attributes["kRoughness"].GetValue<List<float>>()[1];
            }
            set
            {
                var kRoughness = Product.Attributes["kRoughness"].GetValue<List<float>>();
                kRoughness[1] = value;
                Product.Attributes["kRoughness"].SetValue(kRoughness);
                NotifyPropertyChanged("RoughnessForPiping");
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        public float HazenWilliamsFactor
        {
            get
            {
                return Product.Attributes["kHazenWilliams"].GetValue<float>();
            }
            set
            {
                Product.Attributes["kHazenWilliams"].SetValue(value);
                NotifyPropertyChanged("HazenWilliamsFactor");
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        public float ThermalConductivity
        {
            get
            {
                return Product.Attributes["ThermalConductivity"].GetValue<float>();
            }
            set
            {
                Product.Attributes["ThermalConductivity"].SetValue(value);
                NotifyPropertyChanged("ThermalConductivity");
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        public bool IsFlexiblePipe
        {
            get
            {
                // The attribute is stored as a short: only 1 reads as true, and any other value,
                // including 2 or -1, reads as false.
                var value = Product.Attributes["FlexibleDuctP"].GetValue<short>();
                return value == 1;
            }
            set
            {
                // Writes back 1 or 0 only, so the stored value stays within the two states the
                // getter understands.
                var flag = value ? (short)1 : (short)0;
                Product.Attributes["FlexibleDuctP"].SetValue(flag);
                NotifyPropertyChanged("IsFlexiblePipe");
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                    MainVM.CheckChanges.CheckOverallChanges(IsTubeSeriesChanges);
                }
            }
        }

        /// <summary>
        /// Commands wired in the constructor; each calls the matching Clear...Execute method and
        /// ignores its parameter.
        /// </summary>
        public CRelayCommand ClearTubeSeriesRows { get; set; }

        public CRelayCommand ClearFlexiblePipeRows { get; set; }

        public CRelayCommand ClearAngleSetRows { get; set; }

        public CRelayCommand ClearEquivalentLengthRows { get; set; }

        public CRelayCommand ClearZetaValueRows { get; set; }

        #endregion Custom Properties

        /// <summary>
        /// Restores saved values and then snapshots them again as the new originals, so later
        /// comparisons start from a clean state.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // Restoring values triggers change checks of its own, so overall changes are cleared
            // only after it and checking is re-enabled before the snapshot.
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;
            // because of ReturnToOriginalValues -> CheckOverallChanges
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            // Moves the selection to the first light variant, so VariantLightVMs must contain at
            // least one item.
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
        }

        /// <summary>
        /// Merges two sources of error: tab errors from the list and negative-value flags, and
        /// errors outside tabs from the weight check. Example: a negative weight with clean tabs
        /// leaves the pressure tab styled OK but the save button styled as an error and IsValid
        /// false.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            // Reset first so the second block below sees only the result of this call.
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;

            // Any one of the seven flags marks the pressure tab and the save button as invalid.
            if (IsTubeSeriesValidationErrors
                || IsNegativeValueErrors
                || IsAngleSetValidationErrors
                || IsEquivalentLengthsValidationErrors
                || IsFlexiblePipeValidationErrors
                || IsZetaValueValidationErrors
                || IsFittingParameterValidationErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                PressureTabDynamicStyle =
                    (Style)Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle =
                    (Style)Application.Current.FindResource("ValidationErrorButton");
                IsTabErrors = true;
            }
            else
            {
                ValidationErrors = string.Empty;
                checkChanges.IsValid = true;
                PressureTabDynamicStyle =
                    (Style)Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle =
                    (Style)Application.Current.FindResource("PMButton");
            }
            // Errors outside tabs override the save button style and validity set above, whatever
            // the tab result was.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle =
                    (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                // Without outside errors, validity is restored only when the tab check also
                // passed, so a tab error set above is not overwritten.
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle =
                       (Style)Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }
        }

        /// <summary>
        /// Appends a blank tube series row, registers it in the product, and recomputes the tube
        /// series change flag against the full row list under the TubeSerieSize key.
        /// </summary>
        public void AddTubeSeriesRow()
        {
            var tubeSeries = new TubeSeries();
            var tubeSeriesVm = new TubeSeriesVM(this, checkChanges, tubeSeries);
            TubeSeriesVMs.Add(tubeSeriesVm);
            // Adding the same model object that the row wraps keeps edits made in the row visible
            // in Product.
            Product.TubeSeries.Add(tubeSeriesVm.TubeSeries);
            IsTubeSeriesChanges = checkChanges.RunCustomAttributeChangeCheck<List<TubeSeries>>(
                TubeSeriesVM.CheckCustomAttributeChanges,
                "TubeSerieSize",
                TubeSeriesVMs.Select(x => x.TubeSeries).ToList());
            checkChanges.CheckOverallChanges(IsTubeSeriesChanges);

            // The new row is not selected, so remove stays disabled until CheckIfButtonsEnabled
            // runs again.
            IsRemoveTubeSeriesRowEnabled = false;
        }

        /// <summary>
        /// Requires a selected tube series, since its DN becomes the new pipe's Size; the add
        /// button is enabled only when IsFlexiblePipesEditingEnabled, which requires a selection.
        /// </summary>
        public void AddFlexiblePipeRow()
        {
            // Setting Size to the selected row's DN makes the new pipe match the filter in
            // SetFlexiblePipeViewModels when the list is rebuilt.
            var flexiblePipe = new FlexiblePipe(InitialValue, InitialValue, InitialValue)
            {
                Size = SelectedTubeSeriesRow.TubeSeries.DN
            };
            var flexiblePipeVm = new FlexiblePipeVM(this, checkChanges, flexiblePipe);
            FlexiblePipeVMs.Add(flexiblePipeVm);
            Product.FlexiblePipes.Add(flexiblePipeVm.FlexiblePipe);
            // The check uses the product's full list, because FlexiblePipeVMs holds only the pipes
            // for the selected size.
            IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<List<FlexiblePipe>>(
                FlexiblePipeVM.CheckCustomAttributeChanges,
                "FlexiblePipe",
                Product.FlexiblePipes);
            checkChanges.CheckOverallChanges(IsFlexiblePipeChanges);

            IsRemoveFlexiblePipeRowEnabled = false;
        }

        public void AddEquivalentLengthRow()
        {
            var equivalentLength = new EquivalentLength();
            var equivalentLengthVm = new EquivalentLengthVM(this, checkChanges, equivalentLength);
            EquivalentLengthVMs.Add(equivalentLengthVm);
            Product.EquivalentLengths.Add(equivalentLengthVm.EquivalentLength);
            IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<List<EquivalentLength>>(
               EquivalentLengthVM.CheckCustomAttributeChanges,
               "EquivalentLength",
               EquivalentLengthVMs.Select(x => x.EquivalentLength).ToList());
            checkChanges.CheckOverallChanges(IsEquivalentLengthChanges);

            IsRemoveEquivalentLengthRowEnabled = false;
        }

        public void AddZetaValueRow()
        {
            var zetaValue = new ZetaValue();
            var zetaValueVm = new ZetaValueVM(this, checkChanges, zetaValue);
            ZetaValueVMs.Add(zetaValueVm);
            Product.ZetaValues.Add(zetaValueVm.ZetaValue);
            IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck<List<ZetaValue>>(
               ZetaValueVM.CheckCustomAttributeChanges,
               "Zeta_Value",
               ZetaValueVMs.Select(x => x.ZetaValue).ToList());
            checkChanges.CheckOverallChanges(IsZetaValueChanges);

            IsRemoveZetaValueRowEnabled = false;
        }

        /// <summary>
        /// Wraps a supplied model rather than creating one, and adds the same object to the product
        /// list.
        /// </summary>
        public void AddFittingParametersRow(FittingParameters fittingParameters)
        {
            var newFittingParameterVm = new FittingParametersVM(this, checkChanges, fittingParameters);
            FittingParameterVMs.Add(newFittingParameterVm);
            Product.FittingParameters.Add(newFittingParameterVm.FittingParameterValue);
            // Passing true records a change unconditionally instead of comparing against stored
            // values.
            checkChanges.CheckOverallChanges(true);
        }

        /// <summary>
        /// Clears only the product list; FittingParameterVMs still holds its rows.
        /// </summary>
        public void RemoveFittingParameters()
        {
            Product.FittingParameters.Clear();
        }

        /// <summary>
        /// Runs only when a row is selected and removal is enabled, which CheckIfButtonsEnabled
        /// allows only with more than one row.
        /// </summary>
        public void RemoveTubeSeriesRow(TubeSeriesVM tubeSeriesVm)
        {
            if (SelectedTubeSeriesRow != null && IsRemoveTubeSeriesRowEnabled)
            {
                // The flexible pipes currently shown belong to the selected tube series' size, and
                // they are taken out of the product together with the row.
                foreach (var fp in FlexiblePipeVMs)
                {
                    Product.FlexiblePipes.Remove(fp.FlexiblePipe);
                }

                // The index comes from the selected row, while the row actually removed is the
                // argument, so the two are expected to be the same object.
                var foundItemIndex = TubeSeriesVMs.IndexOf(SelectedTubeSeriesRow);
                TubeSeriesVMs.Remove(tubeSeriesVm);
                Product.TubeSeries.Remove(tubeSeriesVm.TubeSeries);
                // Keeps at least one row in the list, with a matching blank model in the product.
                if (TubeSeriesVMs.Count == 0)
                {
                    var tubeSeries = new TubeSeries();
                    TubeSeriesVMs.Add(new TubeSeriesVM(this, checkChanges, tubeSeries));
                    Product.TubeSeries.Add(tubeSeries);
                }

                IsTubeSeriesChanges = checkChanges.RunCustomAttributeChangeCheck<List<TubeSeries>>(
                    TubeSeriesVM.CheckCustomAttributeChanges,
                    "TubeSerieSize",
                    TubeSeriesVMs.Select(x => x.TubeSeries).ToList());
                checkChanges.CheckOverallChanges(IsTubeSeriesChanges);

                // Reselects the row that moved into the removed position, or the last row if the
                // removed one was at the end. Example: three rows with index 2 removed leaves two,
                // and since 2 is not below 2, index 1 is selected. Setting the selection also
                // rebuilds the flexible pipes for the new row's DN.
                if (TubeSeriesVMs.Count > 0)
                {
                    if (TubeSeriesVMs.Count > foundItemIndex)
                    {
                        SelectedTubeSeriesRow = TubeSeriesVMs[foundItemIndex];
                    }
                    else
                    {
                        SelectedTubeSeriesRow = TubeSeriesVMs[TubeSeriesVMs.Count - 1];
                    }
                }
                CheckIfButtonsEnabled();
            }
        }

        /// <summary>
        /// Same steps as RemoveTubeSeriesRow, except only the removed pipe leaves the product and
        /// the list is rechecked under the FlexiblePipe key.
        /// </summary>
        public void RemoveFlexiblePipeRow(FlexiblePipeVM flexiblePipeVm)
        {
            if (SelectedFlexiblePipeRow != null && IsRemoveFlexiblePipeRowEnabled)
            {
                var foundItemIndex = FlexiblePipeVMs.IndexOf(SelectedFlexiblePipeRow);
                FlexiblePipeVMs.Remove(flexiblePipeVm);
                Product.FlexiblePipes.Remove(flexiblePipeVm.FlexiblePipe);
                // The placeholder pipe added here gets no Size, so it does not match any tube
                // series DN until Size is set elsewhere.
                if (FlexiblePipeVMs.Count == 0)
                {
                    var flexiblePipe = new FlexiblePipe(InitialValue, InitialValue, InitialValue);
                    FlexiblePipeVMs.Add(new FlexiblePipeVM(this, checkChanges, flexiblePipe));
                    Product.FlexiblePipes.Add(flexiblePipe);
                }

                IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<List<FlexiblePipe>>(
                    FlexiblePipeVM.CheckCustomAttributeChanges,
                    "FlexiblePipe",
                    FlexiblePipeVMs.Select(x => x.FlexiblePipe).ToList());
                checkChanges.CheckOverallChanges(IsFlexiblePipeChanges);

                if (FlexiblePipeVMs.Count > 0)
                {
                    if (FlexiblePipeVMs.Count > foundItemIndex)
                    {
                        SelectedFlexiblePipeRow = FlexiblePipeVMs[foundItemIndex];
                    }
                    else
                    {
                        SelectedFlexiblePipeRow = FlexiblePipeVMs[FlexiblePipeVMs.Count - 1];
                    }
                }
                CheckIfButtonsEnabled();
            }
        }

        /// <summary>
        /// Removes a row and reselects a neighbour in the same way as RemoveTubeSeriesRow, keeping
        /// at least one equivalent length row.
        /// </summary>
        public void RemoveEquivalentLengthRow(EquivalentLengthVM equivalentLengthVm)
        {
            if (SelectedEquivalentLengthRow != null && IsRemoveEquivalentLengthRowEnabled)
            {
                var foundItemIndex = EquivalentLengthVMs.IndexOf(SelectedEquivalentLengthRow);
                EquivalentLengthVMs.Remove(equivalentLengthVm);
                Product.EquivalentLengths.Remove(equivalentLengthVm.EquivalentLength);
                if (EquivalentLengthVMs.Count == 0)
                {
                    var equivalentLength = new EquivalentLength();
                    EquivalentLengthVMs.Add(new EquivalentLengthVM(this, checkChanges, equivalentLength));
                    Product.EquivalentLengths.Add(equivalentLength);
                }
                IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<List<EquivalentLength>>(
                    EquivalentLengthVM.CheckCustomAttributeChanges,
                    "EquivalentLength",
                    EquivalentLengthVMs.Select(x => x.EquivalentLength).ToList());
                checkChanges.CheckOverallChanges(IsEquivalentLengthChanges);

                if (EquivalentLengthVMs.Count > 0)
                {
                    if (EquivalentLengthVMs.Count > foundItemIndex)
                    {
                        SelectedEquivalentLengthRow = EquivalentLengthVMs[foundItemIndex];
                    }
                    else
                    {
                        SelectedEquivalentLengthRow = EquivalentLengthVMs[EquivalentLengthVMs.Count - 1];
                    }
                }
                CheckIfButtonsEnabled();
            }
        }

        /// <summary>
        /// Removes a row and reselects a neighbour in the same way as RemoveTubeSeriesRow, keeping
        /// at least one zeta value row.
        /// </summary>
        public void RemoveZetaValueRow(ZetaValueVM zetaValueVM)
        {
            if (SelectedZetaValueRow != null && IsRemoveZetaValueRowEnabled)
            {
                var foundItemIndex = ZetaValueVMs.IndexOf(SelectedZetaValueRow);
                ZetaValueVMs.Remove(zetaValueVM);
                Product.ZetaValues.Remove(zetaValueVM.ZetaValue);
                if (ZetaValueVMs.Count == 0)
                {
                    var zetaValue = new ZetaValue();
                    ZetaValueVMs.Add(new ZetaValueVM(this, checkChanges, zetaValue));
                    Product.ZetaValues.Add(zetaValue);
                }
                IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck<List<ZetaValue>>(
                    ZetaValueVM.CheckCustomAttributeChanges,
                    "Zeta_Value",
                    ZetaValueVMs.Select(x => x.ZetaValue).ToList());
                checkChanges.CheckOverallChanges(IsZetaValueChanges);
                if (ZetaValueVMs.Count > 0)
                {
                    if (ZetaValueVMs.Count > foundItemIndex)
                    {
                        SelectedZetaValueRow = ZetaValueVMs[foundItemIndex];
                    }
                    else
                    {
                        SelectedZetaValueRow = ZetaValueVMs[ZetaValueVMs.Count - 1];
                    }
                }
                CheckIfButtonsEnabled();
            }
        }

        /// <summary>
        /// Leaves exactly one blank tube series, then resets the flexible pipe rows as well.
        /// </summary>
        public void ClearTubeSeriesListExecute()
        {
            TubeSeriesVMs.Clear();
            Product.TubeSeries.Clear();
            // AddTubeSeriesRow also reruns the tube series change check, so clearing does not need
            // its own.
            AddTubeSeriesRow();
            ClearFlexiblePipeListExecute(); // To reset FlexiblePipe ObservableCollection because "saved list" doesn't have this check
        }

        /// <summary>
        /// Removes from the product only the pipes currently shown, so pipes stored for other tube
        /// series sizes are kept.
        /// </summary>
        public void ClearFlexiblePipeListExecute()
        {
            foreach (var fp in FlexiblePipeVMs)
            {
                Product.FlexiblePipes.Remove(fp.FlexiblePipe);
            }
            FlexiblePipeVMs.Clear();
            // Compared against the whole product list, which may still hold pipes of other sizes.
            IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<List<FlexiblePipe>>(
                FlexiblePipeVM.CheckCustomAttributeChanges,
                "FlexiblePipe",
                Product.FlexiblePipes);
            checkChanges.CheckOverallChanges(IsFlexiblePipeChanges);
            // The rebuild finds no matching pipes and adds one placeholder row, which also goes
            // into the product when a tube series is selected.
            SetFlexiblePipeViewModels();
        }

        /// <summary>
        /// Resets to one blank row; AddEquivalentLengthRow performs the change check. The zeta
        /// value clear below works the same way.
        /// </summary>
        public void ClearEquivalentLengthListExecute()
        {
            EquivalentLengthVMs.Clear();
            Product.EquivalentLengths.Clear();
            AddEquivalentLengthRow();
        }

        public void ClearZetaValuesListExecute()
        {
            ZetaValueVMs.Clear();
            Product.ZetaValues.Clear();
            AddZetaValueRow();
        }

        /// <summary>
        /// Factory the base class uses to build angle set rows; SetVariantViewModels also uses it
        /// when loading the angleSet attribute.
        /// </summary>
        public override PipeSeriesAngleSetVM CreateNew(short angle = 0)
        {
            return new PipeSeriesAngleSetVM(angle, this);
        }

        /// <summary>
        /// Replaces all angle rows with the single row that the base class's AddAngleSetRow adds.
        /// </summary>
        public void ClearAngleSetListExecute()
        {
            AngleSetVMs.Clear();
            AddAngleSetRow();
        }

        /// <summary>
        /// Called after tube series rows are edited to copy row order and contents back to the
        /// product.
        /// </summary>
        public void UpdateTubeSeries()
        {
            // Replaces the product's list with a new list of the same model objects, in the order
            // shown.
            Product.TubeSeries = TubeSeriesVMs.Select(x => x.TubeSeries).ToList();
            // When any flexible pipe rows exist, a tube series must be selected, since its Size is
            // written to each shown pipe.
            FlexiblePipeVMs?.ForEach(x => x.FlexiblePipe.Size = SelectedTubeSeriesRow.TubeSeries.Size);
            NotifyPropertyChanged("FlexiblePipeHeader");
            NotifyPropertyChanged("IsFlexiblePipesEditingEnabled");
        }

        /// <summary>
        /// Replaces the product's list with the row models in display order; UpdateZetaValue does
        /// the same for zeta values.
        /// </summary>
        public void UpdateEquivalentLength()
        {
            Product.EquivalentLengths = EquivalentLengthVMs.Select(x => x.EquivalentLength).ToList();
        }

        public void UpdateZetaValue()
        {
            Product.ZetaValues = ZetaValueVMs.Select(x => x.ZetaValue).ToList();
        }

        /// <summary>
        /// Copies rows back to the product and, as with adding, records a change without
        /// comparison.
        /// </summary>
        public void UpdateFittingParameterValue()
        {
            Product.FittingParameters = FittingParameterVMs.Select(x => x.FittingParameterValue).ToList();
            checkChanges.CheckOverallChanges(true);
        }

        /// <summary>
        /// Stores the angles as a new list taken from the rows in display order.
        /// </summary>
        public void UpdateAngleSet()
        {
            Product.Attributes["angleSet"].SetValue(AngleSetVMs.Select(x => x.AngleSet).ToList());
        }

        /// <summary>
        /// Sets each remove flag and the add-pipe flag from the current rows and selections.
        /// </summary>
        public override void CheckIfButtonsEnabled()
        {
            // Lists that do not exist yet are skipped, so their flags keep their previous values.
            if (TubeSeriesVMs != null)
            {
                // Removal needs more than one row and a selection, so the remove methods can never
                // empty a list through the button.
                IsRemoveTubeSeriesRowEnabled = TubeSeriesVMs.Count > 1 && SelectedTubeSeriesRow != null;
            }

            if (EquivalentLengthVMs != null)
            {
                IsRemoveEquivalentLengthRowEnabled = EquivalentLengthVMs.Count > 1 && SelectedEquivalentLengthRow != null;
            }
            if (ZetaValueVMs != null)
            {
                IsRemoveZetaValueRowEnabled = ZetaValueVMs.Count > 1 && SelectedZetaValueRow != null;
            }
            if (AngleSetVMs != null)
            {
                IsRemoveAngleSetRowEnabled = AngleSetVMs.Count > 1 && SelectedAngleRow != null;
            }
            if (FlexiblePipeVMs != null)
            {
                IsRemoveFlexiblePipeRowEnabled = FlexiblePipeVMs.Count > 1 && SelectedFlexiblePipeRow != null;
            }
            // Adding a flexible pipe follows the same rule as editing flexible pipes.
            IsAddFlexiblePipeRowEnabled = IsFlexiblePipesEditingEnabled;
        }

        /// <summary>
        /// Returns the error for the property being validated, but also refreshes the shared
        /// negative-value flag and the summary.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            // Validation rules for Pipe UCs are done outside of the XML. (code validation)
            string validationError = string.Empty;
            // All three values are validated on every call, regardless of which property is asked
            // for.
            var validationErrorRoughnessForPiping = GeneralValidations
                .ValidateForNegativeValue(RoughnessForPiping, "");
            var validationErrorRoughnessForFreshWater = GeneralValidations
                .ValidateForNegativeValue(RoughnessForFreshWater, "");
            var validationErrorHazenWilliamsFactor = GeneralValidations
               .ValidateForNegativeValue(HazenWilliamsFactor, "");

            // Properties not listed here return an empty string.
            switch (propertyName)
            {
                case "RoughnessForPiping":
                    validationError = validationErrorRoughnessForPiping.GetValidationError();
                    break;
                case "RoughnessForFreshWater":
                    validationError = validationErrorRoughnessForFreshWater.GetValidationError();
                    break;
                case "HazenWilliamsFactor":
                    validationError = validationErrorHazenWilliamsFactor.GetValidationError();
                    break;
            }

            // A negative value in any of the three fields flags the whole tab, even when a
            // different property is being validated.
            IsNegativeValueErrors = validationErrorRoughnessForPiping.HasErrors ||
                validationErrorRoughnessForFreshWater.HasErrors ||
                validationErrorHazenWilliamsFactor.HasErrors;
            // Rerun after every validation so styles and IsValid track the latest state.
            CheckSummaryValidationErrors();
            return validationError;
        }

        #region Initialize

        /// <summary>
        /// Rebuilds every row collection from the product; the angle set is rebuilt only when the
        /// product has that attribute.
        /// </summary>
        public override void SetVariantViewModels()
        {
            TubeSeriesVMs = new ObservableCollection<TubeSeriesVM>();
            if (Product.TubeSeries.Count > 0)
            {
                // Each row wraps the product's own object, so edits in a row change the product
                // directly.
                Product.TubeSeries.ForEach(x => TubeSeriesVMs.Add(new TubeSeriesVM(this, checkChanges, x)));
            }
            else
            {
                // The blank row shown for an empty product is not added to Product.TubeSeries; the
                // same holds for equivalent lengths and zeta values below.
                TubeSeriesVMs.Add(new TubeSeriesVM(this, checkChanges, new TubeSeries()));
            }

            EquivalentLengthVMs = new ObservableCollection<EquivalentLengthVM>();
            if (Product.EquivalentLengths.Count > 0)
            {
                Product.EquivalentLengths.ForEach(x => EquivalentLengthVMs.Add(new EquivalentLengthVM(this, checkChanges, x)));
            }
            else
            {
                EquivalentLengthVMs.Add(new EquivalentLengthVM(this, checkChanges, new EquivalentLength()));
            }

            ZetaValueVMs = new ObservableCollection<ZetaValueVM>();
            if (Product.ZetaValues.Count > 0)
            {
                Product.ZetaValues.ForEach(x => ZetaValueVMs.Add(new ZetaValueVM(this, checkChanges, x)));
            }
            else
            {
                ZetaValueVMs.Add(new ZetaValueVM(this, checkChanges, new ZetaValue()));
            }

            // Unlike the other lists, fitting parameters get no blank row when the product has
            // none.
            FittingParameterVMs = new ObservableCollection<FittingParametersVM>();
            if (Product.FittingParameters.Count > 0)
            {
                Product.FittingParameters.ForEach(x => FittingParameterVMs.Add(new FittingParametersVM(this, checkChanges, x)));
            }

            // Products without an angleSet attribute keep whatever rows the base class already
            // holds.
            if (Product.Attributes.ContainsKey("angleSet"))
            {
                AngleSetVMs.Clear();
                Product.Attributes["angleSet"].GetValue<List<short>>().ForEach(x => AngleSetVMs.Add(CreateNew(x)));
                // An empty stored angle list still shows one row with angle 0.
                if (AngleSetVMs.Count == 0)
                {
                    AngleSetVMs.Add(CreateNew(0));
                }
            }
        }

        #endregion Initialize

        /// <summary>
        /// Fills the flexible pipe rows with the product's pipes whose Size equals the selected
        /// tube series' DN, adding a placeholder when none match, and sets the sprinkler panel's
        /// expanded state.
        /// </summary>
        private void SetFlexiblePipeViewModels()
        {
            // The existing collection is cleared rather than replaced, so bindings to it stay
            // attached.
            if (FlexiblePipeVMs != null)
            {
                FlexiblePipeVMs.Clear();
            }
            else
            {
                FlexiblePipeVMs = new ObservableCollection<FlexiblePipeVM>();
            }
            // With no selection, no stored pipe is shown and the placeholder path below runs.
            if (Product.FlexiblePipes.Count > 0 && SelectedTubeSeriesRow != null)
            {
                // Example: with pipes of Size 20, 20 and 25 and a selected DN of 20, two rows are
                // shown.
                IEnumerable<FlexiblePipe> selectedFlexiblePipes = Product.FlexiblePipes.Where(x => x.Size == SelectedTubeSeriesRow.TubeSeries.DN);
                selectedFlexiblePipes.ForEach(x => FlexiblePipeVMs.Add(new FlexiblePipeVM(this, checkChanges, x)));
            }

            // A placeholder always ensures at least one row is shown.
            if (FlexiblePipeVMs.Count == 0)
            {
                var flexiblePipe = new FlexiblePipe(InitialValue, InitialValue, InitialValue);
                // The placeholder is added to the product only when it can be tied to a selected
                // size; otherwise it exists only as a row.
                if (SelectedTubeSeriesRow != null)
                {
                    flexiblePipe.Size = SelectedTubeSeriesRow.TubeSeries.DN;
                    Product.FlexiblePipes.Add(flexiblePipe);
                }
                var flexiblePipeVm = new FlexiblePipeVM(this, checkChanges, flexiblePipe);
                FlexiblePipeVMs.Add(flexiblePipeVm);
            }

            // The sprinkler section is expanded when any pipe in the product, shown or not, has a
            // non-zero EquivalentLength_mm or Length.
            if (Product.FlexiblePipes.FindAll(x => x.EquivalentLength_mm != 0 || x.Length != (float)0.0).Count > 0)
            {
                IsSprinklerDataExpanded = true;
            }
            else
            {
                IsSprinklerDataExpanded = false;
            }
        }
    }
}
