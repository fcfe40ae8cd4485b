/*
 * Edits the duct-series and fittings variant of a product by turning its coded attributes into
 * bindable flags, rows and text fields. Most bool properties read one slot of the product's
 * "connectionTypeId" or "qpdSubTypeCode" short list and compare it with a code constant. Their
 * setters act only on true and go through SetQpdConnectionTypeValueAtIndex or
 * SetQpdSubTypeValueAtIndex, which write the list back and ask the shared CheckChanges tracker to
 * recompare attributes. SetVariantViewModels builds the angle-set and guided-vane rows from
 * product attributes, and UpdateGuidedVanes pushes guided-vane edits back as one array. RPerD and
 * Rin are alternative inputs: the IsUsing properties switch between them and set the flags that
 * ValidateRperD and ValidateRin consult, and CheckSummaryValidationErrors folds those results into
 * CheckChanges.IsValid and the tab and save-button styles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// Binds the fittings base class to DuctSeriesAngleSetVM rows and to the duct-series product
    /// and variant models. Product, AngleSetVMs, SelectedAngleRow, IsRemoveAngleSetRowEnabled and
    /// the tab flags used below are not declared here, so they are inherited from that base.
    /// </summary>
    public sealed class DuctSeriesAndFittingsVariantVM : FittingsVariantVMBase<DuctSeriesAngleSetVM,
        DuctSeriesAndFittingsProduct, DuctSeriesAndFittingsVariant>
    {
        /// <summary>
        /// Filled by an "as" cast in the constructor, so the constructor expects a
        /// DuctSeriesAndFittingsProductVM. ListHeader, SelectStartingTab and the connection-type
        /// getters dereference this field directly.
        /// </summary>
        private DuctSeriesAndFittingsProductVM ductSeriesAndFittingsProductVm;
        /// <summary>
        /// Change tracker taken from MainVM. Most attribute writes in this class are followed by
        /// CheckAttributeChanges on it, and CheckSummaryValidationErrors writes its IsValid flag.
        /// </summary>
        private CheckChanges checkChanges;


        #region validation error

        /// <summary>
        /// Last message produced by ValidateRperD. It is empty when there is no error or when RPerD
        /// validation is switched off. CheckSummaryValidationErrors reads it only while
        /// validateRPerD is true.
        /// </summary>
        private string rperdValidationErrors;
        /// <summary>
        /// Last message produced by ValidateRin, read by CheckSummaryValidationErrors only while
        /// validateRin is true.
        /// </summary>
        private string rinValidationErrors;
        /// <summary>
        /// Set by the IsUsingRPerD getter from the stored length class, and by both IsUsing
        /// setters. While it is false, ValidateRperD reports nothing.
        /// </summary>
        private bool validateRPerD;
        /// <summary>
        /// Set by the IsUsingRin getter and by both IsUsing setters. While it is false, ValidateRin
        /// reports nothing.
        /// </summary>
        private bool validateRin;

        #endregion

        #region constants

        /// <summary>
        /// Class ids compared directly against Product.ClassID to tell elbows, outlets, reductions
        /// and the three branch kinds apart.
        /// </summary>
        private const uint ClassIdElbow = 6242882u;
        private const uint ClassIdOutlet = 6246210u;
        private const uint ClassIdReduction = 6247234u;
        private const uint ClassIdTBranch = 6247490u;
        private const uint ClassIdXBranch = 6248514u;
        private const uint ClassIdYBranch = 6248770u;

        /// <summary>
        /// Codes stored per connection in the "connectionTypeId" list, with the first connection at
        /// index 0.
        /// </summary>
        private const short ConnectionTypeNotDefined = 0;
        private const short ConnectionTypeMale = 11;
        private const short ConnectionTypeFemale = 12;
        private const short ConnectionTypeFlange = 20;

        /// <summary>
        /// Stored in qpdSubTypeCode slot 2 (SubtypeIndexThirdConnection) by the differentPortSize
        /// properties.
        /// </summary>
        private const short DifferentPortSizeNotSupported = 0;
        private const short DifferentPortSizeSupported = 1;

        /// <summary>
        /// Stored in qpdSubTypeCode slot 1 by the rectangularShape properties.
        /// </summary>
        private const short RectangularShapeNotDefined = 0;
        private const short RectangularShapeInsideRoundedOutsideSharp = 1;
        private const short RectangularShapeInsideAndOutsideRounded = 2;
        private const short RectangularShapeInsideAndOutsideSharp = 3;
        private const short RectangularShapeInsideSharpOutsideRounded = 4;

        /// <summary>
        /// Stored in qpdSubTypeCode slot 4. RectangularLengthRinCustom is the value IsUsingRin
        /// writes and the only value deduceIsRin accepts; the others listed here count as
        /// RPerD-driven classes in deduceIsRPerD.
        /// </summary>
        private const short RectangularLengthDefault = 0;
        private const short RectangularLengthShort = 1;
        private const short RectangularLengthMedium = 2;
        private const short RectangularLengthLong = 3;
        private const short RectangularLengthRin100 = 10;
        private const short RectangularLengthRinCustom = 13;

        /// <summary>
        /// Stored in qpdSubTypeCode slot 3. HasVanes treats any value other than
        /// CircularShapeNotDefined as vanes being present.
        /// </summary>
        private const short CircularShapeNotDefined = 0;
        private const short CircularShapeSmooth = 1;
        private const short CircularShapeSegmented = 2;

        /// <summary>
        /// Stored in qpdSubTypeCode slot 1, unlike the rectangular length classes, which use slot
        /// 4. Here Medium is 1 and Short is 2, the reverse of the rectangular codes, so the two
        /// sets cannot be swapped for each other.
        /// </summary>
        private const short CircularLengthNotDefined = 0;
        private const short CircularLengthMedium = 1;
        private const short CircularLengthShort = 2;
        private const short CircularLengthLong = 3;

        /// <summary>
        /// Also written to slot 1, so joint length, circular length, rectangular shape and side
        /// duct shape overwrite each other, and only one of them can hold a value for a given
        /// product.
        /// </summary>
        private const short JointLengthNotDefined = 0;
        private const short JointLengthShort = 1;
        private const short JointLengthLong = 2;
        private const short JointLengthAdjustable = 3;

        /// <summary>
        /// Side duct shape in slot 1. The derived product-kind flags such as IsTBranchOrOutletRr
        /// and IsYBranchCc test these two values.
        /// </summary>
        private const short BranchOutletOrSPartSideDuctShapeCircular = 0;
        private const short BranchOutletOrSPartSideDuctShapeRectangular = 1;

        /// <summary>
        /// Branch, outlet or S-part shape codes in slot 2. Several constants in this and the
        /// following groups share a number (1, 2, 4) because each group serves a different product
        /// family, as the Apply to comments on the properties state. Properties whose codes are
        /// equal read true together.
        /// </summary>
        private const short BranchOutletOrSPartShapeNotDefined = 0;
        private const short BranchOutletOrSPartShapeSmallRoundingOrSharp = 1;
        private const short BranchOutletOrSPartShapeBeveled = 2;
        private const short BranchOutletOrSPartShapeBeveledOneSideCc = 4;

        // End of non-isCircularValues
		private const short BranchOutletOrSPartShapeSharp = 1;
        private const short BranchOutletOrSPartShapeBeveledOneSideRr = 2;

        // End of isTBranchOrOutletRr
		private const short BranchOutletOrSPartShapeBeveledOnBothSides = 3;

		/// <summary>
		/// Values 4 and 5 complete the rectangular-rectangular set. Value 4 equals
		/// BranchOutletOrSPartShapeBeveledOneSideCc from the circular set.
		/// </summary>
		private const short BranchOutletOrSPartShapeRoundedOrSegmentedOne = 4;
        private const short BranchOutletOrSPartShapeRoundedOrSegmentedBoth = 5;

        /// <summary>
        /// Unlike the other slot 2 shape codes, this one carries no Apply to note on its property.
        /// Its value, 21, matches no other constant here.
        /// </summary>
        private const short BranchOutletOrSPartShapeOtherType = 21;

        /// <summary>
        /// Y-branch shape codes. Both reuse value 1, and BranchOutletOrSPartShapeRoundedCorner
        /// below reuses 2.
        /// </summary>
        private const short BranchOutletOrSPartShapeSharpOrSmallRounding = 1;

        private const short BranchOutletOrSPartShapeSharpCorners = 1;
        private const short BranchOutletOrSPartShapeRoundedCorner = 2;

        /// <summary>
        /// Alignment codes in slot 3, the same slot the circular shape options and HasVanes use.
        /// </summary>
        private const short BranchOutletOrSPartAlignCenter = 0;
        private const short BranchOutletOrSPartAlignTopBottom = 1;
        private const short BranchOutletOrSPartAlignAdjustable = 2;

        /// <summary>
        /// Port-size codes. The equal-size option uses slot 3 for Y-branches and slot 4 otherwise;
        /// the supported-for options always use slot 4.
        /// </summary>
        private const short BranchOutletOrSPartPortSizeZeroOneAndTwoThreeEqual = 0;
        private const short BranchOutletOrSPartPortSizeSupportedForZeroOne = 1;
        private const short BranchOutletOrSPartPortSizeSupportedForTwoThree = 2;
        private const short BranchOutletOrSPartPortSizeSupportedForAll = 3;

        /// <summary>
        /// Reduction alignment codes in slot 2, the slot the branch shape options also write. The
        /// trailing comments give each code's reference-line mapping.
        /// </summary>
        private const short ReductionAlignmentNotDefined = 0;
        private const short ReductionAlignmentOne = 1; //Reference line On one side
        private const short ReductionAlignmentTwo = 2; //Reference line Center line
        private const short ReductionAlignmentThree = 3; //Reference line other side
        private const short ReductionAlignmentFour = 4; // 1->1, 2->2, 3->3
        private const short ReductionAlignmentFive = 5; // 1->3, 2->2, 3->1
        private const short ReductionAlignmentAdjustable = 7; // 1->1, 2->5, 3->1

        /// <summary>
        /// Positions in the qpdSubTypeCode list. The names give the position, not the content: slot
        /// 1 holds rectangular shape, circular length, joint length or side duct shape depending on
        /// the product, and slot 4 holds both length-class and port-size codes. The getters below
        /// assume the list has at least five entries.
        /// </summary>
        private const short SubtypeIndexFirstConnection = 0;
        private const short SubtypeIndexSecondConnection = 1;
        private const short SubtypeIndexThirdConnection = 2;
        private const short SubtypeIndexFourthConnection = 3;
        private const short SubtypeIndexLengthClass = 4;

        #endregion

        /// <summary>
        /// SetVariantViewModels fills AngleSetVMs and GuidedVanesVMs from product attributes before
        /// CheckIfButtonsEnabled derives the remove-button states from their counts and selections.
        /// </summary>
        public DuctSeriesAndFittingsVariantVM(ProductVM productVM, MainVM mainVM)
            : base(productVM, mainVM)
        {
            // Yields null when productVM is another ProductVM subtype.
            ductSeriesAndFittingsProductVm = productVM as DuctSeriesAndFittingsProductVM;
            checkChanges = mainVM.CheckChanges;

            // Each command refills its list with a single fresh row instead of leaving it empty.
            ClearAngleSetRows = new CRelayCommand(delegate { ClearAngleSetListExecute(); });
            ClearGuidedVanesRows = new CRelayCommand(delegate { ClearGuidedVanesExecute(); });

            SetVariantViewModels();
            SetAttributeVMs();
            CheckIfButtonsEnabled();
        }

        /// <summary>
        /// Reads and writes the "ProductCodeALL" attribute. The setter also copies the value to the
        /// product view model's attribute of the same name, so both show the same code.
        /// </summary>
        public override string ListHeader
        {
            get { return AttributeVMs["ProductCodeALL"].GetValue<string>(); }

            set
            {
                AttributeVMs["ProductCodeALL"].SetValue(value);
                NotifyPropertyChanged("ListHeader");

                ductSeriesAndFittingsProductVm.AttributeVMs["ProductCodeALL"].SetValue(value);
            }
        }

        /// <summary>
        /// True only when the product's class id equals ClassIdElbow.
        /// </summary>
        public bool IsElbow
        {
            get { return Product.ClassID == ClassIdElbow; }
        }

        // Optimization. Not possible to validate this late into the form rendering
        // Fields with negative values
        public bool IsNegativeValueErrors { get; set; }

        // Not possible as angle is the only thing we validate and caligulated rectangular DuctSeriesAndFittings has 0
        public bool IsAngleSetValidationErrors { get; set; }

        // Independent row validations
        public bool IsCountOfVanesValidationErrors
        {
            // True when any guided-vane row carries a per-row error. It is false while
            // GuidedVanesVMs is null, which is the case for products without a "GuidedVanes"
            // attribute.
            get
            {
                if (GuidedVanesVMs != null)
				{
                    // A row counts as failing when its IndependentRowError is neither null nor
                    // empty.
                    return GuidedVanesVMs.Any(x => string.IsNullOrEmpty(x.IndependentRowError) == false);
                }

                return false;
            }
        }

        /// <summary>
        /// Kept in the base property store, keyed by this property expression.
        /// CheckIfButtonsEnabled and AddGuidedVanesRow set it, and RemoveGuidedVanesRow does
        /// nothing while it is false.
        /// </summary>
        public bool IsRemoveGuidedVanesRowEnabled
        {
            get { return PropertyValue(() => IsRemoveGuidedVanesRowEnabled); }
            set { SetPropertyValue(() => IsRemoveGuidedVanesRowEnabled, value); }
        }

        /// <summary>
        /// Currently selected guided-vane row. RemoveGuidedVanesRow uses its position to choose the
        /// next selection, and CheckIfButtonsEnabled requires it to be non-null before enabling
        /// removal.
        /// </summary>
        public GuidedVanesVM SelectedGuidedVanesRow
        {
            get { return PropertyValue(() => SelectedGuidedVanesRow); }
            set { SetPropertyValue(() => SelectedGuidedVanesRow, value); }
        }


        // Models (M) / Variant View Model (VVM) -> Variant

        public ObservableCollection<GuidedVanesVM> GuidedVanesVMs { get; set; }

        /// <summary>
        /// Both commands are created in the constructor and call the matching Clear...Execute
        /// method.
        /// </summary>
        public CRelayCommand ClearAngleSetRows { get; set; }
        public CRelayCommand ClearGuidedVanesRows { get; set; }

        #region Methods

        /// <summary>
        /// Discards edits and resets the baseline. Change checking is switched off while original
        /// values are restored and the change list is cleared, so the restore itself is not
        /// recorded as an edit. Checking is then re-enabled before fresh originals are stored.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;

            // The product snapshot is taken before the variant snapshot, and both reflect the
            // values just restored.
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();

            // Reselects the first light variant, so VariantLightVMs must hold at least one entry
            // or the list indexer throws.
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
        }

        /// <summary>
        /// Overrides the base factory for angle rows. The angle defaults to 0, and each row is
        /// given this variant as its owner. SetVariantViewModels calls it once for each stored
        /// angle.
        /// </summary>
        public override DuctSeriesAngleSetVM CreateNew(short angle = 0)
        {
            return new DuctSeriesAngleSetVM(angle, this);
        }

        /// <summary>
        /// Recomputes validity in stages: tab-level errors first, then errors outside tabs, then
        /// RPerD and Rin when each is active. Each stage can rewrite checkChanges.IsValid and
        /// ValidationErrors, so the order of the stages decides the final result.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            // Reset on each run; the first block sets it again only when a negative value or a
            // guided-vane row error exists.
            IsTabErrors = false;
            // A negative weight counts as an error outside the tabs.
            IsErrorsOutsideTabs = IsWeightNegativeError;

            // Tab errors restyle the pressure tab and the save button, and they mark the state
            // invalid.
            if (IsNegativeValueErrors || IsCountOfVanesValidationErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                IsTabErrors = true;
            }
            else
            {
                ValidationErrors = string.Empty;
                checkChanges.IsValid = true;
                PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            }

            // Errors outside tabs force an invalid state whatever the tab result was. When there
            // are none, the valid state is written again only if no tab error was found, so a tab
            // error from the first block survives.
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }

            // RPERD and Rin validation can only be done if they are used
            // A valid value leaves IsValid following the earlier errors, as isNumbersOnly command in xaml already prevents any invalid string
            // value from entering product weight or air weight field
            if (validateRPerD == true)
            {
                // With RPerD active, a stored message forces an invalid state, and an empty
                // message recomputes IsValid from the two earlier flags. Example: no tab errors, a
                // weight error and an empty RPerD message give IsValid = !false && !true = false.
                if (!string.IsNullOrEmpty(rperdValidationErrors))
                {
                    checkChanges.IsValid = false;
                }
                else
                {
                    checkChanges.IsValid = !IsTabErrors && !IsErrorsOutsideTabs;
                }
            }

            // The Rin check runs last, so when its flag is on its outcome decides IsValid. The
            // IsUsing setters switch validateRPerD and validateRin on one at a time.
            if (validateRin == true)
            {
                if (!string.IsNullOrEmpty(rinValidationErrors))
                {
                    checkChanges.IsValid = false;
                }
                else
                {
                    checkChanges.IsValid = !IsTabErrors && !IsErrorsOutsideTabs;
                }
            }
        }

        /// <summary>
        /// Leaves the angle-set list holding the one row that AddAngleSetRow adds.
        /// </summary>
        public void ClearAngleSetListExecute()
        {
            AngleSetVMs.Clear();

            AddAngleSetRow();
        }

        /// <summary>
        /// Appends a blank guided-vane row, pushes the whole list to the product, and records the
        /// change. It then turns off row removal until CheckIfButtonsEnabled runs again.
        /// </summary>
        public void AddGuidedVanesRow()
        {
            var guidedVanes = new GuidedVanesVM(this, checkChanges, new CGuidedVanes());
            GuidedVanesVMs.Add(guidedVanes);

            UpdateGuidedVanes();

            checkChanges.CheckAttributeChanges();

            IsRemoveGuidedVanesRowEnabled = false;
        }

        /// <summary>
        /// Acts only when a row is selected and removal is enabled. The selected index is captured
        /// before removal so the selection can move to the row that slides into that position, or
        /// to the last row when the removed row was at the end. Example: with three rows and index
        /// 2 selected, two rows remain; 2 is not below the count, so index 1 is selected.
        /// </summary>
        public void RemoveGuidedVanesRow(GuidedVanesVM guidedVanesVm)
        {
            if (SelectedGuidedVanesRow != null && IsRemoveGuidedVanesRowEnabled)
            {
                var index = GuidedVanesVMs.IndexOf(SelectedGuidedVanesRow);
                GuidedVanesVMs.Remove(guidedVanesVm);

                // Always one row added otherwise the user has no chance of adding new rows
                if (GuidedVanesVMs.Count == 0)
                {
                    var newGuidedVanes = new GuidedVanesVM(this, checkChanges, new CGuidedVanes());
                    GuidedVanesVMs.Add(newGuidedVanes);
                }

                // The product's "GuidedVanes" array is rebuilt only after the placeholder row is
                // added, so this path never stores an empty array.
                UpdateGuidedVanes();

                checkChanges.CheckAttributeChanges();

                // The count is at least one here because of the placeholder added above.
                if (GuidedVanesVMs.Count > 0)
				{
                    if (GuidedVanesVMs.Count > index)
					{
                        SelectedGuidedVanesRow = GuidedVanesVMs[index];
                    }
                    else
					{
                        SelectedGuidedVanesRow = GuidedVanesVMs[GuidedVanesVMs.Count - 1];
                    }
                }

                // Recomputes the remove-button states now that the count and the selection have
                // changed.
                CheckIfButtonsEnabled();
            }
        }

        /// <summary>
        /// Ends with one blank row, which AddGuidedVanesRow also writes to the product and records
        /// as a change.
        /// </summary>
        public void ClearGuidedVanesExecute()
        {
            GuidedVanesVMs.Clear();
            AddGuidedVanesRow();
        }

        /// <summary>
        /// Copies each row's CGuidedVanes model, in list order, into a new array and stores that
        /// array in the "GuidedVanes" attribute, replacing the previous value.
        /// </summary>
        public void UpdateGuidedVanes()
        {
            var guidedVanes = new List<CGuidedVanes>();
            foreach (var guidedVanesVm in GuidedVanesVMs)
            {
                var guidedVane = guidedVanesVm.GuidedVane;
                guidedVanes.Add(guidedVane);
            }

            // Stored as object[] because SetVariantViewModels reads this attribute back with
            // GetValue<object[]>.
            object[] guideVaneArray = guidedVanes.ToArray();

            Product.Attributes["GuidedVanes"].SetValue(guideVaneArray);
        }

        /// <summary>
        /// Removal needs more than one row and a selected row, so the last remaining row cannot be
        /// removed. Each list is skipped while it is still null.
        /// </summary>
        public override void CheckIfButtonsEnabled()
        {
            if (AngleSetVMs != null)
            {
                IsRemoveAngleSetRowEnabled = AngleSetVMs.Count > 1 && SelectedAngleRow != null;
            }

            if (GuidedVanesVMs != null)
            {
                IsRemoveGuidedVanesRowEnabled = GuidedVanesVMs.Count > 1 && SelectedGuidedVanesRow != null;
            }
        }

        /// <summary>
        /// The base runs first. Then the technical data tab is selected when the product view model
        /// shows it, and the dimensions tab otherwise.
        /// </summary>
        public override void SelectStartingTab(int nextTab)
        {
            base.SelectStartingTab(nextTab); // should go first
            if (ductSeriesAndFittingsProductVm.IsTechnicalDataTabVisible)
            {
                IsSecondTabSelected = true; //! technical data
            }
            else
            {
                IsDimensionsTabSelected = true;
            }
        }

        /// <summary>
        /// Validation hook keyed by property name. Only "RPerD" and "Rin" are checked; any other
        /// name returns an empty string, meaning no error.
        /// </summary>
        protected  override string OnValidate(string propertyName)
        {
            string result = string.Empty;
            if (propertyName.Equals("RPerD"))
            {
                result = ValidateRperD();
            }
            else if (propertyName.Equals("Rin"))
            {
                result = ValidateRin();
            }
            return result;
        }
        /// <summary>
        /// Returns a message and also stores it in rperdValidationErrors for
        /// CheckSummaryValidationErrors. It reads the RPerD getter, meaning the stored float
        /// formatted back to text, so it checks the value the setter already saved. Example: 0.4
        /// stored gives "0.4", which is below 0.5, so the result is "&lt; 0.5". With validation
        /// off, both the result and the stored message are empty.
        /// </summary>
        public string ValidateRperD()
        {
            string result = string.Empty;
            if (validateRPerD == true)
            {
                if (!float.TryParse(RPerD.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                        out var propValue))
                {
                    result += App.LocalStr("Tooltip_Input_Number");
                }

                if (propValue < 0.5)
                {
                    result = "< 0.5";
                }
            }

            rperdValidationErrors = result;
            return result;
        }

        /// <summary>
        /// Same pattern for Rin, with a floor of zero instead of 0.5. Example: a stored -2 reads
        /// back as "-2" and yields the localized "Tooltip_Value_Negative" text, which is kept in
        /// rinValidationErrors.
        /// </summary>
        public string ValidateRin()
        {
            string result = string.Empty;
            if (validateRin == true)
            {
                if (!float.TryParse(Rin.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                        out var propValue))
                {
                    result += App.LocalStr("Tooltip_Input_Number");
                }

                if (propValue < 0.0)
                {
                    result += App.LocalStr("Tooltip_Value_Negative");
                }
            }

            rinValidationErrors = result;
            return result;
        }


        /// <summary>
        /// Rebuilds the row collections from product attributes, each only when its key exists. The
        /// angle list is cleared and refilled from the stored short list, with a single default row
        /// when that list is empty. The guided-vane collection is replaced by a new one, so it
        /// stays null for products without a "GuidedVanes" attribute; CheckIfButtonsEnabled and
        /// IsCountOfVanesValidationErrors check for that null.
        /// </summary>
        public override void SetVariantViewModels()
        {
            if (Product.Attributes.ContainsKey("angleSet"))
            {
                AngleSetVMs.Clear();
                Product.Attributes["angleSet"].GetValue<List<short>>().ForEach(x => AngleSetVMs.Add(CreateNew(x)));

                if (AngleSetVMs.Count == 0)
                {
                    AngleSetVMs.Add(CreateNew());
                }
            }

            if (Product.Attributes.ContainsKey("GuidedVanes"))
            {
                GuidedVanesVMs = new ObservableCollection<GuidedVanesVM>();

                var guidedVanes = Product.Attributes["GuidedVanes"].GetValue<object[]>();
                if (guidedVanes != null)
                {
                    // The foreach casts each array element to CGuidedVanes, so an element of
                    // another type throws InvalidCastException.
                    foreach (CGuidedVanes guidedVane in guidedVanes)
                    {
                        GuidedVanesVMs.Add(new GuidedVanesVM(this, checkChanges, guidedVane));
                    }
                }

                // A null or empty stored array still yields one blank row to edit. That row is not
                // written back to the product until UpdateGuidedVanes runs.
                if (GuidedVanesVMs.Count == 0)
                {
                    GuidedVanesVMs.Add(new GuidedVanesVM(this, checkChanges, new CGuidedVanes()));
                }
            }
        }

        public bool IsGuidedVaneChanges
        {
            get { return PropertyValue(() => IsGuidedVaneChanges); }
            set { SetPropertyValue(() => IsGuidedVaneChanges, value); }
        }

        /// <summary>
        /// Forwards the product's rectangle-duct flag. setLengthClassAccordingToRPerD uses it to
        /// choose between rectangular and circular length codes.
        /// </summary>
        public bool IsRectangleDuct
        {
            get { return Product.IsRectangleDuct; }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true for a round-duct T- or X-branch
        /// with a circular side duct, or for any outlet with a circular side duct whatever the main
        /// duct shape. Example: a rectangular main duct, the outlet class and slot 1 holding 0 give
        /// true.
        /// </summary>
        public bool IsTBranchOrXBranchOrOutletCcOrRc
        {
            get
            {
                return Product.IsRoundDuct && IsBranchOutletOrSPartSideDuctShapeCircular &&
                       (Product.ClassID == ClassIdTBranch || Product.ClassID == ClassIdXBranch) ||
                       IsBranchOutletOrSPartSideDuctShapeCircular && Product.ClassID == ClassIdOutlet;
            }
        }

        /// <summary>
        /// True for a T-branch or an outlet whose main duct is rectangular and whose side duct code
        /// in slot 1 is rectangular (1).
        /// </summary>
        public bool IsTBranchOrOutletRr
        {
            get
            {
                return (Product.ClassID == ClassIdTBranch || Product.ClassID == ClassIdOutlet) &&
                       (Product.IsRectangleDuct && IsBranchOutletOrSPartSideDuctShapeRectangular);
            }
        }

        /// <summary>
        /// IsYBranch and IsNotYBranch are exact complements of each other.
        /// </summary>
        public bool IsYBranch
        {
            get { return Product.ClassID == ClassIdYBranch; }
        }

        public bool IsNotYBranch
        {
            get { return Product.ClassID != ClassIdYBranch; }
        }

        /// <summary>
        /// True for a Y-branch with a round main duct and a side duct code of 0 in slot 1.
        /// </summary>
        public bool IsYBranchCc
        {
            get
            {
                return (Product.IsRoundDuct && IsBranchOutletOrSPartSideDuctShapeCircular &&
                        Product.ClassID == ClassIdYBranch);
            }
        }

        /// <summary>
        /// True for the reduction class when both the main duct and the slot 1 side duct code are
        /// rectangular.
        /// </summary>
        public bool IsSPartRr
        {
            get
            {
                return (Product.IsRectangleDuct && IsBranchOutletOrSPartSideDuctShapeRectangular &&
                        Product.ClassID == ClassIdReduction);
            }
        }

        /// <summary>
        /// True for any T-branch, X-branch or outlet, independent of duct shape.
        /// </summary>
        public bool IsTBranchXBranchOrCollar
        {
            get
            {
                return Product.ClassID == ClassIdTBranch || Product.ClassID == ClassIdXBranch ||
                       Product.ClassID == ClassIdOutlet;
            }
        }

        /// <summary>
        /// Shows the stored float as invariant text, so 1.25f reads as "1.25" in every culture. A
        /// null Product or a null attribute entry yields "0".
        /// </summary>
        public string RPerD
        {
            get
            {
                var rPerD = 0f;
                if (Product != null && Product.Attributes["RperD"] != null)
                {
                    rPerD = Product.Attributes["RperD"].GetValue<float>();
                }

                return rPerD.ToString(CultureInfo.InvariantCulture);
            }

            // Unparseable text, including the empty string that the IsUsingRin setter assigns,
            // stores 0 because TryParse leaves temp at 0. The length class is derived from the new
            // value before changes are checked, so the tracker sees both edits together.
            // Validation runs last, against the value just stored.
            set
            {
                float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var temp);
                Product.Attributes["RperD"].SetValue(temp);
                setLengthClassAccordingToRPerD();
                checkChanges.CheckAttributeChanges();
                ValidateRperD();
                CheckSummaryValidationErrors();
            }
        }

        /// <summary>
        /// Uses the same invariant text form as RPerD; for example 100f shows as "100".
        /// </summary>
        public string Rin
        {
            get
            {
                var rin = 0f;
                if (Product != null && Product.Attributes["Rin"] != null)
                {
                    rin = Product.Attributes["Rin"].GetValue<float>();
                }

                return rin.ToString(CultureInfo.InvariantCulture);
            }

            // Works like the RPerD setter but without a length-class update. The IsUsingRPerD
            // setter assigns "" here, which stores 0; because validateRin is already false at that
            // point, the Rin message is cleared.
            set
            {
                float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var temp);
                Product.Attributes["Rin"].SetValue(temp);
                checkChanges.CheckAttributeChanges();
                ValidateRin();
                CheckSummaryValidationErrors();
            }
        }

        /// <summary>
        /// These derived flags have no setters, so the side-duct-shape setters call this to make
        /// bindings reread all of them at once.
        /// </summary>
        public void NotifyShapeChanged()
        {
            NotifyPropertyChanged("IsTBranchOrXBranchOrOutletCcOrRc");
            NotifyPropertyChanged("IsTBranchOrOutletRr");
            NotifyPropertyChanged("IsYBranch");
            NotifyPropertyChanged("IsNotYBranch");
            NotifyPropertyChanged("IsYBranchCc");
            NotifyPropertyChanged("IsSPartRr");
            NotifyPropertyChanged("IsTBranchXBranchOrCollar");
        }

        /// <summary>
        /// Writes one connection code. When the stored list has one entry, a two-entry list is
        /// built. A non-zero index, including 2 or 3, keeps the old entry first and puts the new
        /// code second; index 0 puts the new code first and moves the old one second. Example: [11]
        /// with index 1 and value 20 becomes [11, 20], and [11] with index 0 and value 12 becomes
        /// [12, 11]. Otherwise the code is written in place, so the index must lie inside the list.
        /// </summary>
        public void SetQpdConnectionTypeValueAtIndex(short value, int index)
        {
            var valueList = Product.Attributes["connectionTypeId"].GetValue<List<short>>();

            var valueListTemp = Product.Attributes["connectionTypeId"].GetValue<List<short>>();

            // For example, if the user select a value on the second compo box (index=1), we must keep the value of the first one and modify the value of the second
            // In the main list we have the structure [FirstValueAlwaysSelected, SecondValue]

            // On to one connection, the structure been var connectionTypeId = new List<short>(), is dynamically set,this is because, always has to be an second value (the value has to be NotDefined)
            // To set this value was the only way I found.

            if (valueList.Count == 1)
            {
                var firstValue = Product.Attributes["connectionTypeId"].GetValue<List<short>>()[0];
                //The second connectionEndType is alway a notDefined value

                if (index != 0)
                {
                    valueListTemp = new List<short> { firstValue, value };
                }
                else
                {
                    valueListTemp = new List<short> { value, firstValue };
                }
            }
            else
            {
                valueListTemp[index] = value;
            }

            // The whole list is written back through SetValue before the change check runs.
            Product.Attributes["connectionTypeId"].SetValue(valueListTemp);

            checkChanges.CheckAttributeChanges();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the list has fewer than index + 1 entries.
        /// </summary>
        public short GetQpdConnectionTypeValueAtIndex(int index)
        {
            return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[index];
        }

        /// <summary>
        /// Overwrites one slot of the list returned by GetValue, writes the list back and rechecks
        /// changes. The index must lie inside the list; the option setters pass one of the
        /// SubtypeIndex constants, or 3 or 4.
        /// </summary>
        public void SetQpdSubTypeValueAtIndex(short value, int index)
        {
            var valueList = Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>();
            valueList[index] = value;
            Product.Attributes["qpdSubTypeCode"].SetValue(valueList);
            checkChanges.CheckAttributeChanges();
        }

        /// <summary>
        /// Cascades a NotDefined choice to all four connections. Each branch sets a flag only when
        /// it reads false, then raises that flag's change notification. An enabled setter writes 0
        /// and calls back into this method, and the nested call stops because the slots already
        /// written now read true. For a disabled second, third or fourth connection, the getter
        /// reads false and the setter does nothing, so only the notification is raised.
        /// </summary>
        public void SetAllConnectionsNotDefined()
        {
            if (!IsFirstNotDefinedConnectionType)
            {
                IsFirstNotDefinedConnectionType = true;
                NotifyPropertyChanged("IsFirstNotDefinedConnectionType");
            }

            if (!IsSecondNotDefinedConnectionType)
            {
                IsSecondNotDefinedConnectionType = true;
                NotifyPropertyChanged("IsSecondNotDefinedConnectionType");
            }

            if (!IsThirdNotDefinedConnectionType)
            {
                IsThirdNotDefinedConnectionType = true;
                NotifyPropertyChanged("IsThirdNotDefinedConnectionType");
            }

            if (!IsFourthNotDefinedConnectionType)
            {
                IsFourthNotDefinedConnectionType = true;
                NotifyPropertyChanged("IsFourthNotDefinedConnectionType");
            }
        }

        #region connectionEndType

        /// <summary>
        /// The first connection has no enabled check, so its getter and setter use index 0
        /// unconditionally. Choosing NotDefined here also clears the other enabled connections.
        /// </summary>
        public bool IsFirstNotDefinedConnectionType
        {
            get
            {
                return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[0]
                    .Equals(ConnectionTypeNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeNotDefined, 0);
                    SetAllConnectionsNotDefined();
                }
            }
        }

        /// <summary>
        /// With a one-entry list the second connection reads index 0, so both connections show the
        /// same code until the list grows. The getter returns false while the product view model
        /// disables this connection.
        /// </summary>
        public bool IsSecondNotDefinedConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    var index = Product.Attributes["connectionTypeId"].GetValue<List<short>>().Count == 1 ? 0 : 1;
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[index]
                        .Equals(ConnectionTypeNotDefined);
                }

                return false;
            }

            // Writes index 1. On a one-entry list, SetQpdConnectionTypeValueAtIndex first grows it
            // to two entries.
            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeNotDefined, 1);

                    SetAllConnectionsNotDefined();
                }
            }
        }

        /// <summary>
        /// Index 2 is read only when the third connection is enabled, so the list must have at
        /// least three entries by then.
        /// </summary>
        public bool IsThirdNotDefinedConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[2]
                        .Equals(ConnectionTypeNotDefined);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeNotDefined, 2);
                    SetAllConnectionsNotDefined();
                }
            }
        }

        /// <summary>
        /// Index 3 is read only when the fourth connection is enabled, so the list must have four
        /// entries by then.
        /// </summary>
        public bool IsFourthNotDefinedConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[3]
                        .Equals(ConnectionTypeNotDefined);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeNotDefined, 3);
                    SetAllConnectionsNotDefined();
                }
            }
        }

        /// <summary>
        /// The male, female and flange setters write only their own connection and, unlike the
        /// NotDefined setters, do not cascade to the others.
        /// </summary>
        public bool IsFirstMaleFittingConnectionType
        {
            get
            {
                return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[0]
                    .Equals(ConnectionTypeMale);
            }

            set
            {
                if (value)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeMale, 0);
                }
            }
        }

        /// <summary>
        /// Falls back to index 0 on a one-entry list, as the NotDefined getter does.
        /// </summary>
        public bool IsSecondMaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    var index = Product.Attributes["connectionTypeId"].GetValue<List<short>>().Count == 1 ? 0 : 1;

                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[index]
                        .Equals(ConnectionTypeMale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeMale, 1);
                }
            }
        }

        public bool IsThirdMaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[2]
                        .Equals(ConnectionTypeMale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeMale, 2);
                }
            }
        }

        /// <summary>
        /// A false value coming from the binding is ignored. The slot changes only when another
        /// option's setter writes it.
        /// </summary>
        public bool IsFourthMaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[3]
                        .Equals(ConnectionTypeMale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeMale, 3);
                }
            }
        }

        /// <summary>
        /// Female options follow the male pattern with code 12 and the same enabled checks.
        /// </summary>
        public bool IsFirstFemaleFittingConnectionType
        {
            get
            {
                return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[0]
                    .Equals(ConnectionTypeFemale);
            }

            set
            {
                if (value)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFemale, 0);
                }
            }
        }

        /// <summary>
        /// A one-entry list such as [12] makes this read true for the second connection as well,
        /// while it is enabled.
        /// </summary>
        public bool IsSecondFemaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    var index = Product.Attributes["connectionTypeId"].GetValue<List<short>>().Count == 1 ? 0 : 1;
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[index]
                        .Equals(ConnectionTypeFemale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsSecondConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFemale, 1);
                }
            }
        }

        public bool IsThirdFemaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[2]
                        .Equals(ConnectionTypeFemale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsThirdConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFemale, 2);
                }
            }
        }

        public bool IsFourthFemaleFittingConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[3]
                        .Equals(ConnectionTypeFemale);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsFourthConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFemale, 3);
                }
            }
        }

        public bool IsFirstFlangeConnectionType
        {
            get
            {
                return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[0]
                    .Equals(ConnectionTypeFlange);
            }

            set
            {
                if (value)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFlange, 0);
                }
            }
        }

        /// <summary>
        /// Flange on connections 2 to 4 is gated by separate flange-enabled flags on the product
        /// view model, which can differ from the general connection flags.
        /// </summary>
        public bool IsSecondFlangeConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsSecondFlangeConnectionTypeEnabled)
                {
                    var index = Product.Attributes["connectionTypeId"].GetValue<List<short>>().Count == 1 ? 0 : 1;
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[index]
                        .Equals(ConnectionTypeFlange);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsSecondFlangeConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFlange, 1);
                }
            }
        }

        public bool IsThirdFlangeConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsThirdFlangeConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[2]
                        .Equals(ConnectionTypeFlange);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsThirdFlangeConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFlange, 2);
                }
            }
        }

        public bool IsFourthFlangeConnectionType
        {
            get
            {
                if (ductSeriesAndFittingsProductVm.IsFourthFlangeConnectionTypeEnabled)
                {
                    return Product.Attributes["connectionTypeId"].GetValue<List<short>>()[3]
                        .Equals(ConnectionTypeFlange);
                }

                return false;
            }

            set
            {
                if (value && ductSeriesAndFittingsProductVm.IsFourthFlangeConnectionTypeEnabled)
                {
                    SetQpdConnectionTypeValueAtIndex(ConnectionTypeFlange, 3);
                }
            }
        }

        #endregion

        #region differentPortSize

        /// <summary>
        /// Two options share slot 2. Choosing one writes the slot, so the other then reads false.
        /// </summary>
        public bool IsDifferentPortSizeNotSupported
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(DifferentPortSizeNotSupported);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(DifferentPortSizeNotSupported, SubtypeIndexThirdConnection);
                }
            }
        }

        /// <summary>
        /// Reads true when slot 2 is 1, a value the slot 2 shape options also use.
        /// </summary>
        public bool IsDifferentPortSizeSupported
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(DifferentPortSizeSupported);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(DifferentPortSizeSupported, SubtypeIndexThirdConnection);
                }
            }
        }

        #endregion

        #region rectangularShape

        /// <summary>
        /// The rectangular shape options share slot 1 with circular length, joint length and side
        /// duct shape, so only one of those sets can hold its value at a time.
        /// </summary>
        public bool IsRectangularShapeNotDefined
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(RectangularShapeNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularShapeNotDefined, SubtypeIndexSecondConnection);
                }
            }
        }

        /// <summary>
        /// Reads true when slot 1 is 1, as do CircularLengthMedium, JointLengthShort and the
        /// rectangular side-duct code.
        /// </summary>
        public bool IsRectangularInsideRoundedOutsideSharp
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(RectangularShapeInsideRoundedOutsideSharp);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularShapeInsideRoundedOutsideSharp, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsRectangularInsideAndOutsideRounded
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(RectangularShapeInsideAndOutsideRounded);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularShapeInsideAndOutsideRounded, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsRectangularInsideOutsideSharp
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(RectangularShapeInsideAndOutsideSharp);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularShapeInsideAndOutsideSharp, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsRectangularInsideSharpOutsideRounded
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(RectangularShapeInsideSharpOutsideRounded);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularShapeInsideSharpOutsideRounded, SubtypeIndexSecondConnection);
                }
            }
        }

        #endregion

        #region rectangularLength

        /// <summary>
        /// Length class options in slot 4. Values 0 to 3 and 10 count as RPerD-driven in
        /// deduceIsRPerD, and setLengthClassAccordingToRPerD chooses among 0 to 3 for rectangular
        /// ducts.
        /// </summary>
        public bool IsRectangularLengthDefault
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(RectangularLengthDefault);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularLengthDefault, SubtypeIndexLengthClass);
                }
            }
        }

        /// <summary>
        /// Written automatically when a rectangular duct's RPerD is between 0.5 and 0.8 inclusive.
        /// </summary>
        public bool IsRectangularLengthShort
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(RectangularLengthShort);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularLengthShort, SubtypeIndexLengthClass);
                }
            }
        }

        public bool IsRectangularLengthMedium
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(RectangularLengthMedium);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularLengthMedium, SubtypeIndexLengthClass);
                }
            }
        }

        public bool IsRectangularLengthLong
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(RectangularLengthLong);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularLengthLong, SubtypeIndexLengthClass);
                }
            }
        }

        /// <summary>
        /// Rin100 (10) is written only by this setter; setLengthClassAccordingToRPerD never picks
        /// it. It still counts as RPerD-driven in deduceIsRPerD.
        /// </summary>
        public bool IsRectangularLengthRin100
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(RectangularLengthRin100);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(RectangularLengthRin100, SubtypeIndexLengthClass);
                }
            }
        }

        #endregion

        #region circularShape

        /// <summary>
        /// Circular shape in slot 3. HasVanes reads the same slot.
        /// </summary>
        public bool IsCircularShapeNotDefined
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection]
                    .Equals(CircularShapeNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularShapeNotDefined, SubtypeIndexFourthConnection);
                }
            }
        }

        /// <summary>
        /// Value 1 is also what HasVanes writes when set to true.
        /// </summary>
        public bool IsCircularShapeSmooth
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection].Equals(CircularShapeSmooth);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularShapeSmooth, SubtypeIndexFourthConnection);
                }
            }
        }

        public bool IsCircularShapeSegmented
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection]
                    .Equals(CircularShapeSegmented);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularShapeSegmented, SubtypeIndexFourthConnection);
                }
            }
        }

        #endregion

        #region circularLength

        /// <summary>
        /// Circular length in slot 1, while rectangular length uses slot 4.
        /// setLengthClassAccordingToRPerD writes here for non-rectangular ducts.
        /// </summary>
        public bool IsCircularLengthNotDefined
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(CircularLengthNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularLengthNotDefined, SubtypeIndexSecondConnection);
                }
            }
        }

        /// <summary>
        /// Written automatically when a round duct's RPerD is between 0.5 and 0.8 inclusive.
        /// </summary>
        public bool IsCircularLengthShort
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(CircularLengthShort);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularLengthShort, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsCircularLengthMedium
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(CircularLengthMedium);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularLengthMedium, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsCircularLengthLong
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(CircularLengthLong);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(CircularLengthLong, SubtypeIndexSecondConnection);
                }
            }
        }


        /// <summary>
        /// Reduces slot 3 to yes or no: smooth and segmented both read as true. Setting true writes
        /// Smooth and setting false writes NotDefined, so either write replaces a stored Segmented.
        /// It raises its own notification because SetQpdSubTypeValueAtIndex does not.
        /// </summary>
        public bool HasVanes
        {
            get
            {
                var circularShape = Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection];
                return circularShape != CircularShapeNotDefined;
            }

            // Unlike the option setters, this one also acts on false.
            set
            {
                var circularShape = value ? CircularShapeSmooth : CircularShapeNotDefined;
                SetQpdSubTypeValueAtIndex(circularShape, SubtypeIndexFourthConnection);
                NotifyPropertyChanged("HasVanes");
            }
        }

        #endregion

        #region usingRPERDValues

        // RPerD and Rin values cannot be calculated as in DuctSeries
        public bool IsUsingRPerD
        {
            // Reading this also sets validateRPerD, so each binding read brings the validation
            // flag into line with the stored length class.
            get
            {
                var lengthClass = Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass];

                var result = deduceIsRPerD(lengthClass);

                validateRPerD = result;
                return result;
            }

            // Switches to RPerD input. The flags are set before Rin is blanked, so the Rin
            // setter's own validation finds validateRin false and clears the Rin message. The Rin
            // attribute is then cleared, both texts are refreshed, the length class is rederived
            // from the stored RPerD, both mode flags are refreshed, and validity is recomputed.
            set
            {
                if (value)
                {
                    validateRPerD = true;
                    validateRin = false;
                    Rin = "";
                    Product.Attributes["Rin"].Clear();
                    NotifyPropertyChanged("RPerD");
                    NotifyPropertyChanged("Rin");
                    setLengthClassAccordingToRPerD();
                    NotifyPropertyChanged("IsUsingRPerD");
                    NotifyPropertyChanged("IsUsingRin");
                    ValidateRperD();
                    ValidateRin();
                    CheckSummaryValidationErrors();
                }
            }
        }

        public bool IsUsingRin
        {
            get
            {
                // Same side effect as IsUsingRPerD: reading this updates validateRin.
                var lengthClass = Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass];

                var result = deduceIsRin(lengthClass);

                validateRin = result;

                return result;
            }

            // Switches to Rin input. RPerD is blanked first through its setter, which stores 0,
            // derives a length class and, with validateRPerD already false, clears the RPerD
            // message. The following write of RectangularLengthRinCustom (13) to slot 4 is what
            // makes deduceIsRin, and so this getter, return true.
            set
            {
                if (value)
                {
                    validateRPerD = false;
                    validateRin = true;
                    RPerD = "";
                    Product.Attributes["RperD"].Clear();
                    NotifyPropertyChanged("RPerD");
                    NotifyPropertyChanged("Rin");
                    SetQpdSubTypeValueAtIndex(RectangularLengthRinCustom, SubtypeIndexLengthClass);
                    NotifyPropertyChanged("IsUsingRin");
                    NotifyPropertyChanged("IsUsingRPerD");
                    ValidateRin();
                    ValidateRperD();
                    CheckSummaryValidationErrors();
                }
            }
        }

        /// <summary>
        /// True for the codes 0, 1, 2, 3 and 10, the values listed below; 13 and any other number
        /// give false. Example: Rin100 (10) gives true and RinCustom (13) gives false.
        /// </summary>
        private static bool deduceIsRPerD(short lengthClass)
        {
            // The predefined length classes are derived from RPerD
            return (lengthClass.Equals(CircularLengthNotDefined) || lengthClass.Equals(RectangularLengthDefault) ||
                     lengthClass.Equals(CircularLengthShort) || lengthClass.Equals(CircularLengthMedium) ||
                     lengthClass.Equals(CircularLengthLong) || lengthClass.Equals(RectangularLengthShort) ||
                     lengthClass.Equals(RectangularLengthMedium) || lengthClass.Equals(RectangularLengthLong) ||
                     lengthClass.Equals(RectangularLengthRin100)) || lengthClass.Equals(RectangularLengthDefault);
        }

        /// <summary>
        /// Only code 13 selects Rin mode. For 13 this is true and deduceIsRPerD is false; for a
        /// code such as 5, both helpers return false.
        /// </summary>
        private static bool deduceIsRin(short lengthClass)
        {
            // If this proprety comes true then isUsingRin comes true

            return lengthClass.Equals(RectangularLengthRinCustom);
        }

        /// <summary>
        /// Maps the stored RPerD to a length class. From 0.5 to 0.8 inclusive it is short, above
        /// 0.8 and below 1.25 medium, and 1.25 or above long. Anything lower, including the 0 left
        /// by an empty entry, gives the default class. Rectangular ducts write slot 4 and others
        /// write slot 1. Example: 1.0 on a round duct writes CircularLengthMedium (1) to slot 1;
        /// the same value on a rectangular duct writes RectangularLengthMedium (2) to slot 4.
        /// </summary>
        private void setLengthClassAccordingToRPerD()
        {
            // Starts at 1 so that a null Product or a null attribute entry falls in the medium
            // band.
            var rPerD = 1f;
            if (Product != null && Product.Attributes["RperD"] != null)
            {
                rPerD = Product.Attributes["RperD"].GetValue<float>();
            }

            if (rPerD >= 0.5 && rPerD <= 0.8)
            {
                if (IsRectangleDuct)
                {
                    IsRectangularLengthShort = true;
                }
                else
                {
                    IsCircularLengthShort = true;
                }
            }
            else if (rPerD > 0.8 && rPerD < 1.25)
            {
                if (IsRectangleDuct)
                {
                    IsRectangularLengthMedium = true;
                }
                else
                {
                    IsCircularLengthMedium = true;
                }
            }
            else if (rPerD >= 1.25)
            {
                if (IsRectangleDuct)
                {
                    IsRectangularLengthLong = true;
                }
                else
                {
                    IsCircularLengthLong = true;
                }
            }
            else
            {
                // Reached for values below 0.5 and for NaN, which fails every comparison above.
                if (IsRectangleDuct)
                {
                    IsRectangularLengthDefault = true;
                }
                else
                {
                    IsCircularLengthNotDefined = true;
                }
            }
        }

        #endregion

        #region jointLength

        /// <summary>
        /// Joint length options also use slot 1, so they share their storage with circular length
        /// and rectangular shape.
        /// </summary>
        public bool IsJointLengthNotDefined
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(JointLengthNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(JointLengthNotDefined, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsJointLengthShort
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(JointLengthShort);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(JointLengthShort, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsJointLengthLong
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(JointLengthLong);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(JointLengthLong, SubtypeIndexSecondConnection);
                }
            }
        }

        public bool IsJointLengthAdjustable
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(JointLengthAdjustable);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(JointLengthAdjustable, SubtypeIndexSecondConnection);
                }
            }
        }

        #endregion

        #region ductShape

        /// <summary>
        /// Choosing a side duct shape writes slot 1, resets the branch shape in slot 2 to
        /// NotDefined, and raises notifications for both values and for every derived product-kind
        /// flag, since those flags depend on slot 1.
        /// </summary>
        public bool IsBranchOutletOrSPartSideDuctShapeCircular
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(BranchOutletOrSPartSideDuctShapeCircular);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartSideDuctShapeCircular, SubtypeIndexSecondConnection);
                    NotifyPropertyChanged("IsBranchOutletOrSPartSideDuctShapeCircular");

                    // Clears any slot 2 code that was chosen from the option set for the previous
                    // side duct shape.
                    IsBranchOutletOrSPartShapeNotDefined = true;
                    NotifyPropertyChanged("IsBranchOutletOrSPartShapeNotDefined");
                    NotifyShapeChanged();
                }
            }
        }

        public bool IsBranchOutletOrSPartSideDuctShapeRectangular
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexSecondConnection]
                    .Equals(BranchOutletOrSPartSideDuctShapeRectangular);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartSideDuctShapeRectangular, SubtypeIndexSecondConnection);
                    NotifyPropertyChanged("IsBranchOutletOrSPartSideDuctShapeRectangular");

                    IsBranchOutletOrSPartShapeNotDefined = true;
                    NotifyPropertyChanged("IsBranchOutletOrSPartShapeNotDefined");
                    NotifyShapeChanged();
                }
            }
        }

        #endregion

        #region ductShape

        // Apply to: isTBranchOrXBranchOrOutletCcOrRc.
        public bool IsBranchOutletOrSPartShapeNotDefined
        {
            // Slot 2 holds the branch shape; the Apply to notes give the family each option
            // belongs to.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeNotDefined, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrXBranchOrOutletCcOrRc.
        public bool IsBranchOutletOrSPartShapeSmallRoundingOrSharp
        {
            // Shares value 1 with the Sharp, SharpOrSmallRounding and SharpCorners options and
            // with ReductionAlignmentOne, so all of them read true together when slot 2 is 1.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeSmallRoundingOrSharp);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeSmallRoundingOrSharp,
                        SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrXBranchOrOutletCcOrRc.
        public bool IsBranchOutletOrSPartShapeBeveled
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeBeveled);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeBeveled, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrXBranchOrOutletCcOrRc.
        public bool IsBranchOutletOrSPartShapeBeveledOneSideCc
        {
            // Value 4 also matches RoundedOrSegmentedOne, so those two read true together.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeBeveledOneSideCc);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeBeveledOneSideCc, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrOutletRr.
        public bool IsBranchOutletOrSPartShapeSharp
        {
            // Value 1 is also written by the circular-family SmallRoundingOrSharp option.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeSharp);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeSharp, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrOutletRr.
        public bool IsBranchOutletOrSPartShapeBeveledOneSideRr
        {
            // Reads true when slot 2 is 2, which the Beveled and RoundedCorner options also match.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeBeveledOneSideRr);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeBeveledOneSideRr, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrOutletRr.
        public bool IsBranchOutletOrSPartShapeBeveledOnBothSides
        {
            // Value 3 also matches ReductionAlignmentThree, which uses the same slot.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeBeveledOnBothSides);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeBeveledOnBothSides, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrOutletRr, rounded(OS1).
        public bool IsBranchOutletOrSPartShapeRoundedOrSegmentedOne
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeRoundedOrSegmentedOne);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeRoundedOrSegmentedOne, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isTBranchOrOutletRr.
        public bool IsBranchOutletOrSPartShapeRoundedOrSegmentedBoth
        {
            // Value 5 also matches ReductionAlignmentFive.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeRoundedOrSegmentedBoth);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeRoundedOrSegmentedBoth, SubtypeIndexThirdConnection);
                }
            }
        }

        /// <summary>
        /// Code 21 matches no other slot 2 option.
        /// </summary>
        public bool IsBranchOutletOrSPartShapeOtherType
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeOtherType);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeOtherType, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isYBranch.
        public bool IsBranchOutletOrSPartShapeSharpOrSmallRounding
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeSharpOrSmallRounding);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeSharpOrSmallRounding, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isYBranch.
        public bool IsBranchOutletOrSPartShapeSharpCorners
        {
            // Value 1, shared with the other sharp options.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeSharpCorners);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeSharpCorners, SubtypeIndexThirdConnection);
                }
            }
        }

        // Apply to: isYBranch.
        public bool IsBranchOutletOrSPartShapeRoundedCorner
        {
            // Value 2, shared with Beveled and BeveledOneSideRr.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(BranchOutletOrSPartShapeRoundedCorner);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartShapeRoundedCorner, SubtypeIndexThirdConnection);
                }
            }
        }

        #endregion

        #region ductShape

        /// <summary>
        /// Alignment shares slot 3 with the circular shape and HasVanes.
        /// </summary>
        public bool IsBranchOutletOrSPartAlignCenter
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection]
                    .Equals(BranchOutletOrSPartAlignCenter);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartAlignCenter, SubtypeIndexFourthConnection);
                }
            }
        }

        /// <summary>
        /// Value 1 in slot 3 also makes IsCircularShapeSmooth and HasVanes read true.
        /// </summary>
        public bool IsBranchOutletOrSPartAlignTopBottom
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection]
                    .Equals(BranchOutletOrSPartAlignTopBottom);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartAlignTopBottom, SubtypeIndexFourthConnection);
                }
            }
        }

        public bool IsBranchOutletOrSPartAlignAdjustable
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexFourthConnection]
                    .Equals(BranchOutletOrSPartAlignAdjustable);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartAlignAdjustable, SubtypeIndexFourthConnection);
                }
            }
        }

        #endregion

        #region ductShape

        // Apply to: yBranch
        public bool IsBranchOutletOrSPartPortSizeZeroOneAndTwoThreeEqual
        {
            // Y-branches keep this choice in slot 3 and other products in slot 4, where it shares
            // value 0 with RectangularLengthDefault.
            get
            {
                int index = Product.ClassID == ClassIdYBranch ? 3 : 4;
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[index]
                    .Equals(BranchOutletOrSPartPortSizeZeroOneAndTwoThreeEqual);
            }

            set
            {
                if (value)
                {
                    int index = Product.ClassID == ClassIdYBranch ? 3 : 4;

                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartPortSizeZeroOneAndTwoThreeEqual, index);
                }
            }
        }

        // Apply to: isTBranchXBranchOrCollar.
        public bool IsBranchOutletOrSPartPortSizeSupportedForZeroOne
        {
            // Slot 4 is the same slot the length-class options and setLengthClassAccordingToRPerD
            // write.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(BranchOutletOrSPartPortSizeSupportedForZeroOne);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartPortSizeSupportedForZeroOne, SubtypeIndexLengthClass);
                }
            }
        }

        // Apply to: isTBranchXBranchOrCollar.
        public bool IsBranchOutletOrSPartPortSizeSupportedForTwoThree
        {
            // Value 2 in slot 4 also matches RectangularLengthMedium.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(BranchOutletOrSPartPortSizeSupportedForTwoThree);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartPortSizeSupportedForTwoThree, SubtypeIndexLengthClass);
                }
            }
        }

        // Apply to: isTBranchXBranchOrCollar.
        public bool IsBranchOutletOrSPartPortSizeSupportedForAll
        {
            // Value 3 in slot 4 also matches RectangularLengthLong.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexLengthClass]
                    .Equals(BranchOutletOrSPartPortSizeSupportedForAll);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(BranchOutletOrSPartPortSizeSupportedForAll, SubtypeIndexLengthClass);
                }
            }
        }


        // ReductionAlignment
        // Apply to: sPart
        public bool IsReductionAlignmentNotDefined
        {
            // Reduction alignment uses slot 2, the slot the branch shape options use.
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentNotDefined);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentNotDefined, SubtypeIndexThirdConnection);
                }
            }
        }

        public bool IsReductionAlignmentOne
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentOne);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentOne, SubtypeIndexThirdConnection);
                }
            }
        }

        /// <summary>
        /// Value 2 also matches the Beveled, BeveledOneSideRr and RoundedCorner shape options.
        /// </summary>
        public bool IsReductionAlignmentTwo
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentTwo);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentTwo, SubtypeIndexThirdConnection);
                }
            }
        }

        public bool IsReductionAlignmentThree
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentThree);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentThree, SubtypeIndexThirdConnection);
                }
            }
        }

        public bool IsReductionAlignmentFour
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentFour);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentFour, SubtypeIndexThirdConnection);
                }
            }
        }

        public bool IsReductionAlignmentFive
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentFive);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentFive, SubtypeIndexThirdConnection);
                }
            }
        }

        /// <summary>
        /// Code 7 matches none of the other slot 2 options.
        /// </summary>
        public bool IsReductionAlignmentAdjustable
        {
            get
            {
                return Product.Attributes["qpdSubTypeCode"].GetValue<List<short>>()[SubtypeIndexThirdConnection]
                    .Equals(ReductionAlignmentAdjustable);
            }

            set
            {
                if (value)
                {
                    SetQpdSubTypeValueAtIndex(ReductionAlignmentAdjustable, SubtypeIndexThirdConnection);
                }
            }
        }

        #endregion

        #endregion
    }
}
