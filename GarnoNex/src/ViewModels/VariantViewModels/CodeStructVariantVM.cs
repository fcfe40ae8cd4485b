/*
 * Builds and maintains the size lists of a code-structured product variant: sizes entered row by
 * row, ranges expanded into a grid of sizes, and a preview grouped by height. The constructor
 * decodes the code structure first. It then builds view-model collections from the product's
 * DistinctShapeList and RectangleRangeList, and DefineSizes merges both into a sorted ShapeList
 * that feeds ShapeVMs and the preview. The cached sizingMode picks rectangles (modes 3 and 5) or
 * cylinders (mode 4), and a mode 3 product is rewritten and saved as mode 5 during construction.
 * Add and remove handlers change the product list and its view-model collection together, refill
 * an emptied list with one -999 placeholder row that the size checks skip, and then rerun the
 * CheckCodeStructChanges checks and button states.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// CodeStruct element type classes ie product and service boxes variants viemodels
    /// </summary>
    public abstract class CodeStructVariantVM : VariantVM
    {
        #region Constructors

        /// <summary>
        /// The base constructor receives null as its first argument, and the product is read from
        /// productVM. The sizing mode is cached before anything else because every later branch
        /// reads the field. Products outside the accepted sizing modes get no CodeStructVM and no
        /// collections, so members that use them must not be reached for such products.
        /// </summary>
        public CodeStructVariantVM(ProductVM productVM, MainVM mainVM) : base(null, mainVM)
        {
            CodeStructProduct = (CodeStructProduct)productVM.Product;
            sizingMode = CodeStructProduct.GetSizingMode();

            // The code structure is set up when the product reports mode 3, 4 or 5 through
            // IsSizingMode3Or4Or5, or when the cached mode is exactly 15 or 99.
            if (productVM.Product.IsSizingMode3Or4Or5() || sizingMode == 15 || sizingMode == 99)
            {
                CodeStructVM = new CodeStructVM(mainVM.CurrentProductVM);

                // CodeStructVM must exist first, because InitializeCodeStruct decodes, encodes and
                // initializes through it.
                InitializeCodeStruct();

                // Pipe-series products stop here, so ShapeVMs, DistinctShapesVMs,
                // RectangleRangeVMs and the commands stay null. The null checks in
                // IsShareSameDataEnabled and in the button-state methods cover this case.
                if (productVM is PipeSeriesAndFittingsProductVM) return;

                // Each collection is created just before its Set method, because those methods
                // start by clearing the collection.
                ShapeVMs = new ObservableCollection<ShapeVM>();
                // This first pass wraps the ShapeList as loaded with the product. Passing false
                // also clears a radiator's PowerDiagram.
                SetRectanglesVMs(false);
                DistinctShapesVMs = new ObservableCollection<ShapeVM>();
                SetDistinctRectanglesVMs();
                RectangleRangeVMs = new ObservableCollection<RectangleRangeVM>();
                // Both row collections must be filled before DefineSizes, because DefineRangeSizes
                // reads RectangleRangeVMs and DefineDistinctSizes reads DistinctShapesVMs.
                SetRectangleRangeVMs();
                ClearRectanglesRows = new CRelayCommand(param => ClearRectanglesRowsCmdExecute());
                RemoveRectanglesRow = new CRelayCommand(param => RemoveRectanglesRowCmdExecute());
                RemoveRectangleRangeRow = new CRelayCommand(param => RemoveRectangleRangeRowCmdExecute());
                // Both remove buttons start disabled and are recomputed by the two check calls
                // just below.
                IsRemoveRectanglesRowEnabled = false;
                IsRemoveRectangleRangeRowEnabled = false;
                // Define Heigth and depth sizes
                DefineSizes();
                CheckIfRectanglesButtonsEnabled();
                CheckIfRectangleRangeButtonsEnabled();

                // Conversion runs last, after the sizes are built, because it rebuilds ShapeVMs
                // from the finished ShapeList and then saves the product as mode 5.
                if (sizingMode == 3)
                {
                    ConvertSMode3ProductToSMode5(false);
                }
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Tags passed to RectanglesVM to mark which list a row belongs to. FinalPreview is set to
        /// 1, so the later members follow as 2, 3 and 4.
        /// </summary>
        public enum RectangleTypes
        {
            FinalPreview = 1,
            Distinct,
            Thermal,
            Volume,
        }


        public CodeStructVM CodeStructVM { get; set; }
        public CodeStructProduct CodeStructProduct { get; set; }
        /// <summary>
        /// Holds one view model per entry of CodeStructProduct.ShapeList, rebuilt by
        /// SetRectanglesVMs.
        /// </summary>
        public ObservableCollection<ShapeVM> ShapeVMs { get => PropertyValue(() => ShapeVMs); set => SetPropertyValue(() => ShapeVMs, value); }
        /// <summary>
        /// Replaced with a new list on every DefineRangeSizes call, and holds only the rectangles
        /// generated from ranges.
        /// </summary>
        public List<Shape> ShapesDefinedByRangeList { get; set; }

        public ObservableCollection<ShapeVM> DistinctShapesVMs
        {
            // Each read also raises a change notice for IsTooManyRectangles, so a bound warning is
            // re-evaluated whenever the UI reads this list.
            get
            {
                NotifyPropertyChanged("IsTooManyRectangles");
                return PropertyValue(() => DistinctShapesVMs);
            }
            set => SetPropertyValue(() => DistinctShapesVMs, value);
        }
        public ObservableCollection<ShapeVM> SelectedDistinctShapesVMs { get => PropertyValue(() => SelectedDistinctShapesVMs); set => SetPropertyValue(() => SelectedDistinctShapesVMs, value); }

        public ObservableCollection<RectangleRangeVM> RectangleRangeVMs
        {
            // Like DistinctShapesVMs, each read raises the IsTooManyRectangles notice.
            get
            {
                NotifyPropertyChanged("IsTooManyRectangles");
                return PropertyValue(() => RectangleRangeVMs);
            }
            set => SetPropertyValue(() => RectangleRangeVMs, value);
        }
        public ObservableCollection<ShapePreviewVM> ShapePreviewVMs { get => PropertyValue(() => ShapePreviewVMs); set => SetPropertyValue(() => ShapePreviewVMs, value); }
        public virtual ShapeVM SelectedShapeTechDataRow { get; set; }
        #region Override Properties

        /// <summary>
        /// Depends on CodeStructVM, which the constructor creates only in its sizing-mode branch.
        /// </summary>
        public override string ListHeader => CodeStructVM.CodeStructString;

        #endregion Override Properties

        public Style DimensionsTabDynamicStyle { get => PropertyValue(() => DimensionsTabDynamicStyle); set => SetPropertyValue(() => DimensionsTabDynamicStyle, value); }





        public bool IsRectanglesValidationErrors { get; set; }
        public bool IsRectangleRangeValidationErrors { get; set; }

        /// <summary>
        /// The limits of 2000 for radiators and 5000 for other products match the caps in
        /// DefineRangeSizes. The check is false while the product's ShapeList is missing or empty.
        /// For example, a radiator with 2001 sizes returns true, and a non-radiator with 2001 sizes
        /// returns false.
        /// </summary>
        public bool IsTooManyRectangles
        {
            get
            {
                if (CodeStructProduct is not null && CodeStructProduct.ShapeList != null && CodeStructProduct.ShapeList.Count > 0)
                {
                    if (IsRadiator)
                    {
                        return ShapeVMs.Count > 2000;
                    }
                    else
                    {
                        return ShapeVMs.Count > 5000;
                    }
                }
                return false;
            }
        }
        public ShapeVM SelectedDistinctRectangleRow { get => PropertyValue(() => SelectedDistinctRectangleRow); set => SetPropertyValue(() => SelectedDistinctRectangleRow, value); }
        public RectangleRangeVM SelectedRectangleRangeRow { get; set; }

        public ShapeVM SelectedRectangles3DDataRow
        {
            // Each read has a side effect: the selected row's dimensions are pushed to both 3D
            // views, and both views are redrawn.
            get
            {
                ShapeVM shapeVM = PropertyValue(() => SelectedRectangles3DDataRow);

                if (shapeVM != null)
                {
                    List<Dimension> dimensions = new List<Dimension>();

                    // Modes 5 and 3 send width as B and height as H. Mode 4 sends the diameter as
                    // D. Any other mode sends an empty dimension list. The casts assume that the
                    // row type matches the mode.
                    if (sizingMode == 5 || sizingMode == 3)
                    {
                        Dimension dimension1 = new Dimension
                        {
                            Name = "B",
                            Value = (shapeVM as RectanglesVM).Rectangles.Width
                        };
                        dimensions.Add(dimension1);
                        Dimension dimension2 = new Dimension
                        {
                            Name = "H",
                            Value = (shapeVM as RectanglesVM).Rectangles.Height
                        };
                        dimensions.Add(dimension2);
                    }
                    else if (sizingMode == 4)
                    {
                        Dimension dimension3 = new Dimension
                        {
                            Name = "D",
                            Value = (shapeVM as CylinderVM).Cylinder.Diameter
                        };
                        dimensions.Add(dimension3);
                    }

                    MainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl.SetQmodelParametersFromDimensions(dimensions);
                    MainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl.SetQmodelParametersFromDimensions(dimensions);

                    // Both views are drawn with or without labels according to the IsLabelsShown
                    // setting of the main 3D view only.
                    if (MainVM.Vari3DGeometryV.Product3DGeometryVM.IsLabelsShown)
                    {
                        MainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl.DrawModel(Qdraw.viewMode.shadingWithLabels, false);
                        MainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl.DrawModel(Qdraw.viewMode.shadingWithLabels, false);
                    }
                    else
                    {
                        MainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl.DrawModel(Qdraw.viewMode.shading, false);
                        MainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl.DrawModel(Qdraw.viewMode.shading, false);
                    }
                }

                return shapeVM;
            }
            set => SetPropertyValue(() => SelectedRectangles3DDataRow, value);
        }
        public bool IsRemoveRectanglesRowEnabled { get => PropertyValue(() => IsRemoveRectanglesRowEnabled); set => SetPropertyValue(() => IsRemoveRectanglesRowEnabled, value); }
        public bool IsClearRectanglesRowsEnabled { get => PropertyValue(() => IsClearRectanglesRowsEnabled); set => SetPropertyValue(() => IsClearRectanglesRowsEnabled, value); }
        public bool IsRemoveRectangleRangeRowEnabled { get => PropertyValue(() => IsRemoveRectangleRangeRowEnabled); set => SetPropertyValue(() => IsRemoveRectangleRangeRowEnabled, value); }
        /// <summary>
        /// Cached from the product in the constructor and changed afterwards only by
        /// ConvertSMode3ProductToSMode5, which sets it to 5. The rectangle, cylinder and
        /// placeholder branches throughout the class all depend on it.
        /// </summary>
        private short sizingMode;
        public bool IsSizingMode5
        {
            // Falls back to the current product in MainVM when CodeStructProduct has not been set.
            get
            {
                if (CodeStructProduct is not null)
                {
                    return CodeStructProduct.IsSizingMode5();
                }
                else
                {
                    return MainVM.CurrentProductVM.Product.IsSizingMode5();
                }
            }
        }
        public bool IsSizingMode4
        {
            get
            {
                if (CodeStructProduct is not null)
                {
                    return CodeStructProduct.IsSizingMode4();
                }
                else
                {
                    return MainVM.CurrentProductVM.Product.IsSizingMode4();
                }
            }
        }
        /// <summary>
        /// These flags test the runtime type of the derived variant view model.
        /// </summary>
        public bool IsRadiator => this is RadiatorsVariantVM;
        public bool IsEffectiveAreaCheckBoxVisible => Variant.ClassID == 5392456;
        public bool IsComponent => this is ComponentsVariantVM;
        public bool IsATD => this is ATDVariantVM;
        public bool IsPipeSeriesAndFittings => this is PipeSeriesAndFittingsVariantVM;
        public bool IsDuctSeriesAndFittings => this is DuctSeriesAndFittingsVariantVM;
        public bool IsCableTrayAndConduitFittings => this is ConduitFittingsVariantVM || this is CableTrayFittingsVariantVM;
        /// <summary>
        /// The as-cast yields null when MainVM.CheckChanges is not a CheckCodeStructChanges.
        /// </summary>
        public CheckCodeStructChanges CheckCodeStructChanges => MainVM.CheckChanges as CheckCodeStructChanges;
        public bool IsShareSameDataEnabled
        {
            // Returns true only when ShapeVMs exists and the change checker reports the variant as
            // valid.
            get
            {
                if (ShapeVMs is not null)
                {
                    if (CheckCodeStructChanges.IsValid)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public string SizeListHeader
        {
            get
            {
                // The radiator check takes precedence, so a radiator gets the height/length label
                // even in mode 4.
                if (IsRadiator)
                {
                    return App.LocalStr("Label_HeightLength");
                }
                else if (IsSizingMode4)
                {
                    return App.LocalStr("Label_Diameter");
                }
                else
                {
                    return App.LocalStr("Label_HeightWidth");
                }
            }
        }

        public string HeightWidthHeader => IsRadiator ? App.LocalStr("CodeStruct_Length") : App.LocalStr("CodeStruct_Width");
        public string HeightWidthHeaderSymbols => IsRadiator ? App.LocalStr("CodeStruct_Length") + " (B)" : App.LocalStr("CodeStruct_Width") + " (B)";
        public string NumberOfSizesTooHigh => IsRadiator ? App.LocalStr("NumberOfSizesExceeds2000") : App.LocalStr("NumberOfSizesExceeds932");

        public CRelayCommand ClearRectanglesRows { get; set; }
        public CRelayCommand RemoveRectanglesRow { get; set; }
        public CRelayCommand RemoveRectangleRangeRow { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Rebuilds ShapeList from scratch: range-generated rectangles come first (outside mode 4),
        /// then the valid distinct rows, and the result is then replaced by a sorted list.
        /// ShapeVMs, validation, notifications and the preview are refreshed from that final list.
        /// </summary>
        public virtual void DefineSizes()
        {
            if (CodeStructProduct.ShapeList != null)
            {
                // The Define methods only append, so without this clear every call would stack
                // another copy of all sizes onto the list.
                CodeStructProduct.ShapeList.Clear();

                if (sizingMode == 4)
                {
                    DefineDistinctSizes();
                    var list = CodeStructProduct.GetCylinderList().DistinctBy(r => new { r.DiameterAsLong }); ;
                    CodeStructProduct.ShapeList = new List<Shape>(list);

                    var sortedList = new List<Cylinder>();
                    // In mode 4 the final ShapeList is the product's cylinder list sorted by
                    // DiameterAsLong, ascending.
                    sortedList.AddRange(CodeStructProduct.GetCylinderList().OrderBy(x => x.DiameterAsLong));

                    CodeStructProduct.ShapeList = new List<Shape>(sortedList);
                }
                else
                {
                    DefineRangeSizes();
                    DefineDistinctSizes();
                    var list = CodeStructProduct.GetRectangleList().DistinctBy(r => new { r.WidthAsLong, r.HeightAsLong });
                    CodeStructProduct.ShapeList = new List<Shape>(list);

                    var sortedList = new List<Rectangles>();
                    // Sorting by height first groups equal heights together, which the preview
                    // grouping relies on. For example, (W500,H300), (W400,H300) and (W600,H200)
                    // come out as (600,200), (400,300), (500,300).
                    sortedList.AddRange(CodeStructProduct.GetRectangleList().OrderBy(x => x.HeightAsLong).ThenBy(x => x.WidthAsLong));
                    CodeStructProduct.ShapeList = new List<Shape>(sortedList);
                }

                // ShapeVMs is rebuilt from the new list, and passing false also clears a
                // radiator's PowerDiagram.
                SetRectanglesVMs(false);
                // Summary validation is skipped for radiators, duct series and conduit fittings,
                // but it still runs for cable tray fittings.
                if (!(this is RadiatorsVariantVM || IsDuctSeriesAndFittings || this is ConduitFittingsVariantVM))
                {
                    CheckSummaryValidationErrors();
                }
                if (!IsRadiator && !IsDuctSeriesAndFittings && !IsCableTrayAndConduitFittings)
                {
                    NotifyPropertyChanged("IsShareSameDataEnabled");
                }
                // The preview is regrouped last because it reads the ShapeVMs rebuilt above.
                UpdatePreviewList();
            }
        }

        /// <summary>
        /// Restores the dimensions from the product, rebuilds every row collection from the
        /// product's lists, refreshes the visible code structure, and then recomputes sizes and
        /// button states in that order.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            Variant.Dimensions = CodeStructProduct.Dimensions;
            SetDimensionVMs();
            SetRectanglesVMs(false);
            SetDistinctRectanglesVMs();
            SetRectangleRangeVMs();
            CodeStructVM.UpdateVisibleCodeStruct();
            // Define Heigth and depth sizes
            DefineSizes();
            CheckIfRectanglesButtonsEnabled();
        }

        /// <summary>
        /// Clears ShapeVMs and wraps each ShapeList entry according to the mode, so ShapeList must
        /// hold only Rectangles in modes 3 and 5 and only Cylinders in mode 4, or the cast throws.
        /// Any other mode leaves ShapeVMs empty.
        /// </summary>
        public void SetRectanglesVMs(bool isVolumeCalculation)
        {
            ShapeVMs.Clear();
            if (sizingMode == 5 || sizingMode == 3)
            {
                foreach (Shape shape in CodeStructProduct.ShapeList)
                {
                    Rectangles newRectangles = (Rectangles)shape;
                    RectanglesVM newRectanglesVM = new RectanglesVM(newRectangles, this, CheckCodeStructChanges, RectangleTypes.FinalPreview);
                    ShapeVMs.Add(newRectanglesVM);
                }
                // The PowerDiagram is kept only when this is a volume calculation and at least one
                // row exists.
                if (ShapeVMs.Count == 0 || !isVolumeCalculation)  // resetuje score dijagram ako je count 0 ili ako nije thermal ili volume
                {
                    if (this is RadiatorsVariantVM radiatorsVariantVM)
                    {
                        radiatorsVariantVM.PowerDiagram = null;
                    }
                }
            }
            else if (sizingMode == 4)
            {
                foreach (Shape shape in CodeStructProduct.ShapeList)
                {
                    Cylinder newCylinder = (Cylinder)shape;
                    CylinderVM newCylinderVM = new CylinderVM(newCylinder, this, CheckCodeStructChanges);
                    ShapeVMs.Add(newCylinderVM);
                }
            }
        }

        /// <summary>
        /// Rebuilds DistinctShapesVMs from the product's DistinctShapeList. When that list is
        /// empty, one placeholder shape is created, added to the product list and wrapped, so the
        /// grid always offers at least one editable row.
        /// </summary>
        public void SetDistinctRectanglesVMs()
        {
            DistinctShapesVMs.Clear();
            if (sizingMode == 5 || sizingMode == 3)
            {
                if (CodeStructProduct.DistinctShapeList.Count > 0)
                {
                    foreach (Shape shape in CodeStructProduct.DistinctShapeList)
                    {
                        Rectangles newRectangles = (Rectangles)shape;
                        RectanglesVM newRectanglesVM = new RectanglesVM(newRectangles, this, CheckCodeStructChanges, RectangleTypes.Distinct);

                        DistinctShapesVMs.Add(newRectanglesVM);
                    }
                }
                else
                {
                    // All fields are -999. DefineDistinctSizes and CheckValueForZeroOrDummy treat
                    // -999 as "not entered", so this row never becomes a size.
                    Rectangles newRectangles = new Rectangles(-999, -999, -999);
                    CodeStructProduct.DistinctShapeList.Add(newRectangles);
                    RectanglesVM newRectanglesVM = new RectanglesVM(newRectangles, this, CheckCodeStructChanges, RectangleTypes.Distinct);
                    DistinctShapesVMs.Add(newRectanglesVM);
                }
            }
            else if (sizingMode == 4)
            {
                if (CodeStructProduct.DistinctShapeList.Count > 0)
                {
                    foreach (Shape shape in CodeStructProduct.DistinctShapeList)
                    {
                        Cylinder newCylinder = (Cylinder)shape;
                        CylinderVM newCylinderVM = new CylinderVM(newCylinder, this, CheckCodeStructChanges);
                        DistinctShapesVMs.Add(newCylinderVM);
                    }
                }
                else
                {
                    Cylinder newCylinder = new Cylinder(-999);
                    CodeStructProduct.DistinctShapeList.Add(newCylinder);
                    CylinderVM newCylinderVM = new CylinderVM(newCylinder, this, CheckCodeStructChanges);
                    DistinctShapesVMs.Add(newCylinderVM);
                }
            }
        }

        /// <summary>
        /// Rebuilds the range rows and labels each one with the localized range label plus its
        /// 1-based position; for example, the third range gets the suffix 3. An empty product list
        /// gets a placeholder range with all six values at -999.
        /// </summary>
        public void SetRectangleRangeVMs()
        {
            RectangleRangeVMs.Clear();
            if (CodeStructProduct.RectangleRangeList.Count > 0)
            {
                foreach (var rectangleRange in CodeStructProduct.RectangleRangeList)
                {
                    string range = App.LocalStr("Label_Range") + (RectangleRangeVMs.Count + 1).ToString();
                    RectangleRangeVM newRectangleRangeVM = new RectangleRangeVM(rectangleRange, this, CheckCodeStructChanges, range);
                    RectangleRangeVMs.Add(newRectangleRangeVM);
                }
            }
            else
            {
                RectangleRange newRectangleRange = new RectangleRange(-999, -999, -999, -999, -999, -999);
                CodeStructProduct.RectangleRangeList.Add(newRectangleRange);
                string range = App.LocalStr("Label_Range") + (RectangleRangeVMs.Count + 1).ToString();
                RectangleRangeVM newRectangleRangeVM = new RectangleRangeVM(newRectangleRange, this, CheckCodeStructChanges, range);
                RectangleRangeVMs.Add(newRectangleRangeVM);
            }
        }

        /// <summary>
        /// Appends one placeholder row to both the product's DistinctShapeList and
        /// DistinctShapesVMs. Validation is switched off while the row is created and back on at
        /// the end. In modes 3 and 5 the row is a Rectangles tagged Distinct, and in mode 4 it is a
        /// Cylinder.
        /// </summary>
        public void AddRectanglesRow()
        {
            IsValidationAllowed = false;
            Shape newShape = null;
            ShapeVM newShapeVM = null;

            if (sizingMode == 5 || sizingMode == 3)
            {
                newShape = new Rectangles(-999, -999, -999);
                newShapeVM = new RectanglesVM((Rectangles)newShape, this, CheckCodeStructChanges, RectangleTypes.Distinct);

            }
            else if (sizingMode == 4)
            {
                newShape = new Cylinder(-999);
                newShapeVM = new CylinderVM((Cylinder)newShape, this, CheckCodeStructChanges);
            }

            CodeStructProduct.DistinctShapeList.Add(newShape);
            DistinctShapesVMs.Add(newShapeVM);

            // The change check runs before the button states are refreshed, after both lists have
            // the new row.
            CheckCodeStructChanges.CheckRectanglesChanges();
            CheckIfRectanglesButtonsEnabled();
            IsValidationAllowed = true;
        }

        /// <summary>
        /// Adds a placeholder range whose label number is the highest existing number plus one, not
        /// the count plus one, so labels stay unique after a middle range is removed. For example,
        /// with Range1 and Range3 present the new row becomes Range4.
        /// </summary>
        public void AddRectangleRangeRow()
        {
            IsValidationAllowed = false;
            RectangleRange newRectangleRange = new RectangleRange(-999, -999, -999, -999, -999, -999);
            CodeStructProduct.RectangleRangeList.Add(newRectangleRange);
            int maxRange = 0;

            foreach (RectangleRangeVM rectangleRange in RectangleRangeVMs)
            {
                // Splitting on the localized label prefix leaves the number as the first piece,
                // and Int32.Parse throws if that piece is not an integer.
                var temp = rectangleRange.Range.Split(new string[] { App.LocalStr("Label_Range") }, StringSplitOptions.RemoveEmptyEntries);
                int tempMax = Int32.Parse(temp[0]);
                if (tempMax > maxRange)
                {
                    maxRange = tempMax;
                }
            }
            string newRangeNumber = (maxRange + 1).ToString();
            string range = App.LocalStr("Label_Range") + newRangeNumber;
            RectangleRangeVM newRectangleRangeVM = new RectangleRangeVM(newRectangleRange, this, CheckCodeStructChanges, range);
            RectangleRangeVMs.Add(newRectangleRangeVM);


            CheckCodeStructChanges.CheckRectangleRangeChanges();
            CheckIfRectangleRangeButtonsEnabled();
            IsValidationAllowed = true;
        }

        /// <summary>
        /// Empties both the product list and the collection, then AddRectanglesRow puts one
        /// placeholder row back so the grid is never left empty. The rows' error flag is reset
        /// before the summary validation runs again.
        /// </summary>
        public void ClearRectanglesRowsCmdExecute()
        {
            CodeStructProduct.DistinctShapeList.Clear();
            DistinctShapesVMs.Clear();
            CheckCodeStructChanges.CheckRectanglesChanges();
            AddRectanglesRow();
            IsRectanglesValidationErrors = false;
            CheckSummaryValidationErrors();

            CheckIfRectanglesButtonsEnabled();
        }

        /// <summary>
        /// Picks the grouping method by mode; in any other mode ShapePreviewVMs keeps its previous
        /// value.
        /// </summary>
        public void UpdatePreviewList()
        {
            if (sizingMode == 5 || sizingMode == 3)
            {
                UpdateRectanglePreviewList();
            }
            else if (sizingMode == 4)
            {
                UpdateCylinderPreviewList();
            }
        }
        public void CheckIfRectanglesButtonsEnabled()
        {
            // Remove is enabled whenever rows are selected. Clear is enabled with two or more
            // rows, or with one row that holds a real size. With zero rows, or in another mode,
            // IsClearRectanglesRowsEnabled keeps its previous value.
            if (DistinctShapesVMs is not null)
            {
                IsRemoveRectanglesRowEnabled = SelectedDistinctShapesVMs is not null && SelectedDistinctShapesVMs.Count > 0;

                if (DistinctShapesVMs.Count > 1)
                {
                    IsClearRectanglesRowsEnabled = true;
                }
                else if (DistinctShapesVMs.Count == 1)
                {
                    if (sizingMode == 5 || sizingMode == 3)
                    {
                        IsClearRectanglesRowsEnabled = CheckValueForZeroOrDummy((RectanglesVM)DistinctShapesVMs[0]);
                    }
                    else if (sizingMode == 4)
                    {
                        IsClearRectanglesRowsEnabled = CheckValueForZeroOrDummy((CylinderVM)DistinctShapesVMs[0]);
                    }
                }
            }
        }

        public void CheckIfRectangleRangeButtonsEnabled()
        {
            if (RectangleRangeVMs is not null)
            {
                // Remove is enabled only when more than one range row exists.
                IsRemoveRectangleRangeRowEnabled = RectangleRangeVMs.Count > 1;
            }
        }

        /// <summary>
        /// Returns true only when both height and width are neither the -999 placeholder nor zero,
        /// which means the row holds a usable size.
        /// </summary>
        private static bool CheckValueForZeroOrDummy(RectanglesVM rectanglesVM)
        {
            return (
                rectanglesVM.Rectangles.HeightAsLong != -999
                && rectanglesVM.Rectangles.WidthAsLong != -999
                && rectanglesVM.Rectangles.HeightAsLong != 0
                && rectanglesVM.Rectangles.WidthAsLong != 0);
        }

        /// <summary>
        /// Returns true only when the diameter is neither -999 nor zero.
        /// </summary>
        private static bool CheckValueForZeroOrDummy(CylinderVM cylinderVM)
        {
            return (
                cylinderVM.Cylinder.DiameterAsLong != -999
                && cylinderVM.Cylinder.DiameterAsLong != 0);
        }
        #endregion Methods


        #region Private

        /// <summary>
        /// Groups consecutive rows whose Height strings are equal into one RectanglePreviewVM. It
        /// relies on ShapeList being sorted by height, otherwise equal heights split into separate
        /// groups. For example, heights 200, 300, 300 give two groups: [200] and [300, 300]. The
        /// groups are then ordered by CommonHeight, and the Cast throws if any row is not a
        /// RectanglesVM.
        /// </summary>
        private void UpdateRectanglePreviewList()
        {
            ObservableCollection<RectanglesVM> temp = new ObservableCollection<RectanglesVM>(ShapeVMs.Cast<RectanglesVM>().ToList());
            List<RectanglePreviewVM> tempList = new List<RectanglePreviewVM>();
            string heightValue = string.Empty;

            // Starts at -1 so that the first group created is at index 0.
            int listCount = -1;

            foreach (RectanglesVM shapeVM in temp)
            {
                if (!heightValue.Equals(shapeVM.Height))
                {
                    listCount++;                    
                    tempList.Add(new RectanglePreviewVM(this));
                }
                tempList[listCount].ShapeVMs.Add(shapeVM);
                heightValue = shapeVM.Height;
            }
            ShapePreviewVMs = new ObservableCollection<ShapePreviewVM>(tempList.OrderBy(x => x.CommonHeight).ToList());
        }

        /// <summary>
        /// Cylinders are not grouped: every row goes into one CylinderPreviewVM.
        /// </summary>
        private void UpdateCylinderPreviewList()
        {

            ObservableCollection<CylinderVM> temp = new ObservableCollection<CylinderVM>(ShapeVMs.Cast<CylinderVM>().ToList());

            List<CylinderPreviewVM> tempList = new List<CylinderPreviewVM>
                    { new CylinderPreviewVM(this) };

            foreach (CylinderVM shapeVM in temp)
            {
                tempList[0].ShapeVMs.Add(shapeVM);
            }
            ShapePreviewVMs = new ObservableCollection<ShapePreviewVM>(tempList);
        }

        /// <summary>
        /// Removes each selected shape from the product's DistinctShapeList, then rebuilds
        /// DistinctShapesVMs from that list instead of removing the view models one by one. The
        /// rebuild adds a placeholder row if nothing is left.
        /// </summary>
        private void RemoveRectanglesRowCmdExecute()
        {
            if (SelectedDistinctShapesVMs is not null && SelectedDistinctShapesVMs.Count > 0)
            {
                if (IsRemoveRectanglesRowEnabled)
                {
                    int index = 0;
                    foreach (ShapeVM selectedDistinctShapesVM in SelectedDistinctShapesVMs)
                    {
                        // index ends as the old position of the last item in the selection's
                        // enumeration order. For example, with five rows and the selection
                        // enumerated as rows 1 then 4, index is 4.
                        index = DistinctShapesVMs.IndexOf(selectedDistinctShapesVM);
                        CodeStructProduct.DistinctShapeList.Remove(selectedDistinctShapesVM.Shape);
                    }
                    SetDistinctRectanglesVMs();
                    CheckCodeStructChanges.CheckRectanglesChanges();
                    if (CodeStructProduct.DistinctShapeList.Count == 0)
                    {
                        AddRectanglesRow();
                    }
                    // The second change check is skipped while change checking is disabled.
                    if (!CheckCodeStructChanges.IsDisableChangeChecking)
                    {
                        CheckCodeStructChanges.CheckRectanglesChanges();
                    }
                    // Every row that remains after the rebuild is validated again.
                    foreach (ShapeVM shapeVM in DistinctShapesVMs)
                    {
                        shapeVM.ValidationHandler();
                    }
                    CheckIfRectanglesButtonsEnabled();
                    // Selecting last row if the last row is deleted, otherwise select next row
                    if (DistinctShapesVMs.Count > index)
                    {
                        SelectedDistinctRectangleRow = DistinctShapesVMs[index];
                    }
                    else
                    {
                        SelectedDistinctRectangleRow = DistinctShapesVMs[DistinctShapesVMs.Count - 1];
                    }

                }
            }
        }

        /// <summary>
        /// Removes the selected range from the product and the collection, and refills a
        /// placeholder when none are left. The remaining labels are not renumbered, and
        /// SelectedRectangleRangeRow is not cleared.
        /// </summary>
        private void RemoveRectangleRangeRowCmdExecute()
        {
            if (SelectedRectangleRangeRow is not null)
            {
                CodeStructProduct.RectangleRangeList.Remove(SelectedRectangleRangeRow.RectangleRange);
                RectangleRangeVMs.Remove(SelectedRectangleRangeRow);

                if (CodeStructProduct.RectangleRangeList.Count == 0)
                {
                    AddRectangleRangeRow();
                }
            }

            if (!CheckCodeStructChanges.IsDisableChangeChecking)
            {
                CheckCodeStructChanges.CheckRectangleRangeChanges();
            }
            CheckIfRectangleRangeButtonsEnabled();
            // This runs after the check, so the remove button stays disabled until something calls
            // CheckIfRectangleRangeButtonsEnabled again.
            IsRemoveRectangleRangeRowEnabled = false;
        }

        /// <summary>
        /// Expands each non-empty range into a grid of rectangles, with heights in the outer loop
        /// and widths in the inner loop. Every generated rectangle is appended to both ShapeList
        /// and ShapesDefinedByRangeList. For example, height 300..500 step 100 and width 400..600
        /// step 200 give 3 heights times 2 widths, which is 6 rectangles.
        /// </summary>
        private void DefineRangeSizes()
        {
            ShapesDefinedByRangeList = new List<Shape>();
            long listCount = 0;

            foreach (RectangleRangeVM rectangleRangeVM in RectangleRangeVMs)
            {
                if (!rectangleRangeVM.IsEmptyRange())
                {
                    long minHeight = rectangleRangeVM.RectangleRange.MinHeightAsLong;
                    long maxHeight = rectangleRangeVM.RectangleRange.MaxHeightAsLong;
                    long stepHeight = rectangleRangeVM.RectangleRange.HeightStepAsLong;
                    long minWidth = rectangleRangeVM.RectangleRange.MinWidthAsLong;
                    long maxWidth = rectangleRangeVM.RectangleRange.MaxWidthAsLong;
                    long stepWidth = rectangleRangeVM.RectangleRange.WidthStepAsLong;

                    // All six values must be positive; otherwise the range is skipped. This covers
                    // the -999 placeholders and also prevents a zero step from looping forever.
                    if (minHeight > 0 && maxHeight > 0 && stepHeight > 0 && maxWidth > 0 && minWidth > 0 && stepWidth > 0)
                    {
                        for (long height = minHeight; height <= maxHeight; height += stepHeight)
                        {
                            for (long width = minWidth; width <= maxWidth; width += stepWidth)
                            {
                                // The third argument is -999, as in the placeholder rectangles.
                                Rectangles newRectangle = new Rectangles(width, height, -999);
                                CodeStructProduct.ShapeList.Add(newRectangle);
                                ShapesDefinedByRangeList.Add(newRectangle);

                                // The counter is shared across all ranges and never reset. Past
                                // the cap, each further non-empty range still adds its first
                                // rectangle before both loops break.
                                listCount++;
                                if (IsRadiator)
                                {
                                    RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)this;

                                    if (radiatorsVariantVM.RadiatorsProduct != null)
                                    {
                                        // For radiators that use effective area, the areas are
                                        // updated once for each generated size.
                                        if (radiatorsVariantVM.IsUsingEffectiveArea)
                                            radiatorsVariantVM.UpdateEffectiveAreasAccordingToRangeShapeList(width, height);
                                    }

                                    if (listCount > 2000) break;
                                }
                                else
                                {
                                    if (listCount > 5000) break;
                                }
                            }
                            if (IsRadiator)
                            {
                                if (listCount > 2000) break;
                            }
                            else
                            {
                                if (listCount > 5000) break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends only distinct rows that hold a real size, so rows with -999 or 0 in either
        /// dimension are skipped.
        /// </summary>
        private void DefineDistinctSizes()
        {
            if (sizingMode == 5 || sizingMode == 3)
            {
                foreach (ShapeVM shapeVM in DistinctShapesVMs)
                {

                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    if (rectanglesVM.Rectangles.HeightAsLong != -999
                        && rectanglesVM.Rectangles.WidthAsLong != -999
                        && rectanglesVM.Rectangles.HeightAsLong != 0
                        && rectanglesVM.Rectangles.WidthAsLong != 0)
                    {
                        CodeStructProduct.ShapeList.Add(rectanglesVM.Rectangles);
                    }

                    // This call sits outside the size check, so a radiator updates its effective
                    // areas once for every row, including skipped placeholder rows.
                    if (IsRadiator)
                    {
                        RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)this;
                        if (radiatorsVariantVM.RadiatorsProduct != null)
                        {
                            if (radiatorsVariantVM.IsUsingEffectiveArea)
                                radiatorsVariantVM.UpdateEffectiveAreasAccordingToDistinctShapeList();
                        }
                    }
                }
            }
            else if (sizingMode == 4)
            {
                foreach (ShapeVM shapeVM in DistinctShapesVMs)
                {
                    CylinderVM cylinderVM = (CylinderVM)shapeVM;

                    if (cylinderVM.Cylinder.DiameterAsLong != -999 && cylinderVM.Cylinder.DiameterAsLong != 0)
                    {
                        CodeStructProduct.ShapeList.Add(cylinderVM.Cylinder);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ShapeVMs, then clears the first range attribute found, checking RectangleRange
        /// before McrRectangleRange1. It sets the product's SizingMode attribute to 5 and saves.
        /// The cached field changes only after the save, so the save runs while the field still
        /// reads 3.
        /// </summary>
        private void ConvertSMode3ProductToSMode5(bool isVolumeCalculation)
        {
            SetRectanglesVMs(isVolumeCalculation);
            if (CodeStructProduct.Attributes.ContainsKey("RectangleRange"))
            {
                CodeStructProduct.Attributes["RectangleRange"].SetValue(default(object[]));
            }
            else if (CodeStructProduct.Attributes.ContainsKey("McrRectangleRange1"))
            {
                CodeStructProduct.Attributes["McrRectangleRange1"].SetValue(default(object[]));
            }
            CodeStructProduct.Attributes["SizingMode"].SetValue((short)5);
            MainVM.SaveChangesCmdExecute(99);
            sizingMode = 5;
        }

        /// <summary>
        /// Chooses the code-structure string: McrCodeStruct if set, otherwise CodeStructALL, then
        /// CodeStruct. If all are empty, CodeStructVM builds a new one and McrCodeStruct is read
        /// back. Nothing happens for a product that is not editable, or for a fitting whose
        /// qpdRfaFileName is set. Changes are saved once at the end.
        /// </summary>
        private void InitializeCodeStruct()
        {
            string codeStructCurrent = CodeStructProduct.Attributes["McrCodeStruct"].IsValueSet ? CodeStructProduct.Attributes["McrCodeStruct"].GetValue<string>() : string.Empty;
            bool initialValues = false;
            bool needToSave = false;
            var isSetting = true;

            if(IsFitting(CodeStructProduct))
            {
                if(CodeStructProduct.Attributes.ContainsKey("qpdRfaFileName") && CodeStructProduct.Attributes["qpdRfaFileName"].IsValueSet)
                {
                    isSetting = false;
                }
            }
            
            if(isSetting && CodeStructProduct.IsEditEnabled)
            {
                if (codeStructCurrent == string.Empty)
                {
                    // This flag marks that the string came from a fallback attribute, and it is
                    // passed to the decode below. It is cleared again when CodeStructVM had to
                    // build the structure itself.
                    initialValues = true;
                    codeStructCurrent = CodeStructProduct.Attributes["CodeStructALL"].GetValue<string>();
                    if (codeStructCurrent == string.Empty)
                    {
                        codeStructCurrent = CodeStructProduct.Attributes["CodeStruct"].GetValue<string>();
                    }
                    if (codeStructCurrent == string.Empty)
                    {
                        CodeStructVM.InitializeCodeStruct(CodeStructProduct);
                        needToSave = true;
                        initialValues = false;
                        codeStructCurrent = CodeStructProduct.Attributes["McrCodeStruct"].GetValue<string>();
                    }
                }
                // When CodeStruct has a value but McrCodeStruct is null or empty, CodeStruct is
                // copied into CodeStructALL and a save is scheduled.
                if (CodeStructProduct.Attributes["CodeStruct"].GetValue<string>() != string.Empty && (CodeStructProduct.Attributes["McrCodeStruct"].GetValue<string>() is null || CodeStructProduct.Attributes["McrCodeStruct"].GetValue<string>().Equals(string.Empty)))
                {
                    CodeStructProduct.Attributes["CodeStructALL"].SetValue(CodeStructProduct.Attributes["CodeStruct"].GetValue<string>());
                    needToSave = true;
                }

                CodeStructVM.DecodeCodeStructString(codeStructCurrent, initialValues);
                
                // If McrCodeStruct is still empty after decoding, it is filled by encoding the
                // decoded structure.
                if (CodeStructProduct.Attributes["McrCodeStruct"].GetValue<string>() == string.Empty)
                {
                    CodeStructVM.EncodeCodeStructString();
                    needToSave = true;
                }
                if(needToSave)
                    MainVM.SaveChangesCmdExecute(99);
            }
        }

        
        /// <summary>
        /// Returns true only for the ClassID values listed in the switch; every other class falls
        /// to default and returns false.
        /// </summary>
        public static bool IsFitting(Product product)
        {
            bool isFitting = false;
            
            switch(product.ClassID)
            {
                case 4346947: // Rectangular Pipe Fitting
                case 4871235: // Quick Calculations Pipe Items
                case 5260880: // Cable3 Fittings
                case 5395523: // V1 Flexible Pipe
                case 5461059: // Ventil Slucaj
                case 5521987: // Ventil VA
                case 5522243: // Ventil VB
                case 5524035: // Ventil VC
                case 5526083: // Ventil VD
                case 5526339: // Ventil VE
                case 5526595: // Ventil VF
                case 5657667: // Flex Line
                case 5788739: // Ventil Stage

                case 6242882: // VK
                case 6242896: // Flex Line EN1506
                case 6242899: // Rectangular Pipe Fitting EN1506
                case 6243394: // VJA
                case 6243408: // Flex Line EN14239
                case 6243411: // Rectangular Pipe Fitting EN1506

                case 6244930: // VAA
                case 6244944: // Flex Line UL2518
                case 6244947: // Rectangular Pipe Fitting UL2518
                case 6245968: // VAJ
                case 6245971: // VARA
                case 6246210: // VBA
                case 6246224: // Flex Line ConduitFitting
                case 6246227: // Rectangular Pipe Fitting ConduitFitting
                case 6246466: // VCA
                case 6246480: // Flex Line CableTrayFitting
                case 6246483: // Rectangular Pipe Fitting CableTrayFitting
                case 6246978: // VCV
                case 6246992: // Flex Line DuctFitting
                case 6246995: // Rectangular Pipe Fitting DuctFitting
                    
                case 6247234: // VJBOpenEnd
                case 6247490: // VJHWD
                case 6247491: // VJHWDConduitFitting
                case 6247504: // VJHWDDuctFitting
                case 6247507: // VJHWDCableTrayFitting
                case 6248514: // VJHWF
                case 6248528: // VJHWFDuctFitting
                case 6248531: // VJHWFCableTrayFitting
                case 6248770: // VJHWFConduitFitting
                case 6248784: // VJHWDCableTrayFitting
                case 6248787: // VJHWD within Conduit Fitting
                    isFitting = true;
                    break;
                default:
                    isFitting = false;
                    break;
            }
             
            return isFitting;
        }
        #endregion Private
    }
}
