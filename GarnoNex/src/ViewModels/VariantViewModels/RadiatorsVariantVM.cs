/*
 * Edits one radiator product through a variant built from a template for the given class ID. The
 * product's shapes, water-volume entries, thermal-output heights and effective areas are each
 * wrapped in row view models, and edits are written back into the product's lists and attributes.
 * Most setters follow the same order: write to RadiatorsProduct, run the shared change checker on
 * MainVM.CheckChanges unless checking is disabled, then raise notifications and redraw the power
 * diagram for the selected row. In the "Params" float list, index 0 holds the thermal-output
 * function and indexes 1 to 5 hold kT, b, c0, c1 and c. Water volumes are fitted by least squares
 * into "volumeParams", and the validation summary sets the styles of the tabs and of the save
 * button.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Enums;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Collections.ObjectModel;
using Microsoft.SolverFoundation.Services;
using System.Collections.Generic;
using Magnum.Extensions;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class RadiatorsVariantVM : CodeStructVariantVM
    {
        /// <summary>
        /// Compared with the constructor's radiatorType and with Variant.ClassID; only a match
        /// enables the volume, thermal-output and effective-area handling.
        /// </summary>
        private const uint HeatingRadiatorClassID = 5392456;

        /// <summary>
        /// Backing list for EffectiveAreaVMs. SetEffectiveAreaVMs clears and refills it in place,
        /// so the property setter and its change check do not run then.
        /// </summary>
        private ObservableCollection<EffectiveAreaVM> effectiveAreaVMs;

        /// <summary>
        /// Backing flag for IsUsingEffectiveArea. SetInitialIsUsingEffectiveArea writes it
        /// directly, without the confirmation dialog the setter shows.
        /// </summary>
        private bool isUsingEffectiveArea;

        /// <summary>
        /// Construction order matters. The product and heating flag come first, then the variant
        /// template, then the effective-area list that later steps read. The diagram control is
        /// created before any setter can call DrawDiagram, and validation is allowed only at the
        /// end.
        /// </summary>
        public RadiatorsVariantVM(ProductViewModels.ProductVM productVM, MainVM mainVM, uint radiatorType) : base(productVM, mainVM)
        {
            CheckCodeStructChanges.IsAttributeModified = false;

            RadiatorsProduct = (RadiatorsProduct)productVM.Product;
            
            // True only when radiatorType equals HeatingRadiatorClassID; every heating-only branch
            // in this class tests this flag.
            IsHeatingRadiator = radiatorType == HeatingRadiatorClassID;

            var variantFactory = new MCDatabaseController.QbaseHandlers.VariantFactory();
            Variant = variantFactory.GetVariantTemplate(radiatorType, (MCDatabaseController.Models.Product)RadiatorsProduct, null);

            effectiveAreaVMs = new ObservableCollection<EffectiveAreaVM>();

            // Added to get value for ID attribute
            Variant.ID = RadiatorsProduct.ID;
            // SetInitialIsUsingEffectiveArea runs before SetEffectiveAreaVMs. At that point the
            // row list is still empty, so the initial flag depends only on the product's
            // "EffectiveArea" attribute.
            SetAttributeVMs();
            SetDimensionVMs();
            SetInitialIsUsingEffectiveArea();
            SetEffectiveAreaVMs();

            // Created before the heating branch, because UpdateHeightsForThermalOutput builds rows
            // that receive this view model, and the coefficient setters call DrawDiagram on this
            // control.
            PowerDiagramControl = new PowerDiagramControl(this);

            if (IsHeatingRadiator)
            {
                // The collection must exist before UpdateVolumes, which starts by clearing it. For
                // other radiator types VolumesVMs and HeightsForThermalOutputCoefficientsVMs are
                // never created, which is why later callers of the update methods test
                // IsHeatingRadiator first.
                VolumesVMs = new ObservableCollection<RectanglesVM>();
                UpdateVolumes();
                // Ensures "Params" holds a list. The coefficient getters call Count on it and
                // would fail on null.
                if (RadiatorsProduct.Attributes["Params"].GetValue<List<float>>() == null)
                {
                    RadiatorsProduct.Attributes["Params"].SetValue(new List<float>());
                }
                HeightsForThermalOutputCoefficientsVMs = new ObservableCollection<RectanglesVM>();
                UpdateHeightsForThermalOutput();
                UpdatePreviewList();
            }
            else
                IsDimensionsTabSelected = true;

            ClearEffectiveAreaRows = new CRelayCommand(_ => ClearEffectiveAreaRowsCmdExecute());
            RemoveEffectiveAreaRow = new CRelayCommand(_ => RemoveEffectiveAreaRowCmdExecute());

            // Sets the initial enabled state of the row buttons from the freshly built
            // collections.
            CheckIfRectanglesButtonsEnabled();
            CheckIfRectangleRangeButtonsEnabled();
            CheckIfEffectiveAreaButtonsEnabled();

            IsValidationAllowed = true;
        }

        /// <summary>
        /// Uses an "as" cast, so it returns null when MainVM.CheckChanges is of another type; every
        /// caller below dereferences it.
        /// </summary>
        public CheckRadiatorsChanges CheckRadiatorsChanges
        {
            get
            {
                return MainVM.CheckChanges as CheckRadiatorsChanges;
            }
        }

        /// <summary>
        /// Honours IsDisableChangeChecking, which InitializeWithOriginalValues sets while it
        /// restores values, so a reset does not count as an edit.
        /// </summary>
        public void CheckEffectiveAreaChanges()
        {
            if (!CheckRadiatorsChanges.IsDisableChangeChecking)
            {
                CheckRadiatorsChanges.CheckEffectiveAreaChanges();
            }
        }

        public RadiatorsProduct RadiatorsProduct { get; set; }

        public PowerDiagramControl PowerDiagramControl { get; set; }

        public ObservableCollection<RectanglesVM> VolumesVMs
        {
            get { return this.PropertyValue(() => VolumesVMs); }
            set { this.SetPropertyValue(() => VolumesVMs, value); }
        }
        public ObservableCollection<RectanglesVM> HeightsForThermalOutputCoefficientsVMs
        {
            get { return this.PropertyValue(() => HeightsForThermalOutputCoefficientsVMs); }
            set { this.SetPropertyValue(() => HeightsForThermalOutputCoefficientsVMs, value); }
        }

        /// <summary>
        /// The value is stored first and then read back and cast to RectanglesVM; a ShapeVM of
        /// another type would make that cast throw. The diagram is redrawn for the row's width and
        /// height unless the third EN442 function is active. SelectedVolume is notified because it
        /// reads this selection.
        /// </summary>
        public override ShapeVM SelectedShapeTechDataRow
        {
            get { return this.PropertyValue(() => SelectedShapeTechDataRow); }
            set
            {
                this.SetPropertyValue(() => SelectedShapeTechDataRow, value);
                RectanglesVM selectedRectangles = (RectanglesVM)this.PropertyValue(() => SelectedShapeTechDataRow);
                NotifyPropertyChanged("SelectedShapeTechDataRow");
                if (selectedRectangles != null && !IsThermalOutputUsingEN442ThirdFunction)
                {
                    PowerDiagramControl.DrawDiagram(selectedRectangles.Rectangles.WidthAsLong, selectedRectangles.Rectangles.HeightAsLong);
                }
                NotifyPropertyChanged("SelectedVolume");
            }
        }

        //Pressure or temperature
        public RectanglesVM SelectedRectangleTechDataRow
        {
            get { return (RectanglesVM)SelectedShapeTechDataRow; }
        }

        /// <summary>
        /// Builds the localized label followed by ": " and the selected row's calculated volume.
        /// With no selection the volume part is empty, so only the label and colon are shown.
        /// </summary>
        public string SelectedVolume
        {
            get
            {
                string volume = string.Empty;

                if (SelectedRectangleTechDataRow != null)
                {
                    volume = SelectedRectangleTechDataRow.CalculatedVolume;
                }

                return string.Format(App.LocalStr("Label_Volume") + ": {0}", volume);
            }                
        }

        public bool IsTechnicalDataValidationErrors { get; set; }

        /// <summary>
        /// Only a true value does any work; false is just stored. The stored volumes are all
        /// discarded and rebuilt with -999 as the "not entered" marker, then refitted. Both mode
        /// flags are notified so the bound option pair refreshes, and every new row is validated.
        /// </summary>
        public bool IsVolumeForSeparateSizes
        {
            get { return RadiatorsProduct.IsVolumeForSeparateSizes; }
            set
            {
                RadiatorsProduct.IsVolumeForSeparateSizes = value;

                if (value)
                {
                    if (!MainVM.CheckChanges.IsDisableChangeChecking)
                    {
                        MainVM.CheckChanges.CheckAttributeChanges();
                    }

                    // Must precede UpdateVolumes. With the list empty, no existing volume is
                    // found, so every row starts at -999.
                    RadiatorsProduct.WaterVolumeList.Clear();

                    UpdateVolumes();
                    // Runs after UpdateVolumes because the fit reads the WaterVolumeList that
                    // UpdateVolumes has just rebuilt.
                    UpdateVolumeParameters();

                    NotifyPropertyChanged("IsVolumeForSeparateHeights");
                    NotifyPropertyChanged("IsVolumeForSeparateSizes");

                    foreach (RectanglesVM vm in VolumesVMs)
                    {
                        vm.ValidationHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as IsVolumeForSeparateSizes. Here UpdateVolumes takes its per-height
        /// branch and creates one row per distinct shape height.
        /// </summary>
        public bool IsVolumeForSeparateHeights
        {
            get { return RadiatorsProduct.IsVolumeForSeparateHeights; }
            set
            {
                RadiatorsProduct.IsVolumeForSeparateHeights = value;
                if (value)
                {
                    if (!MainVM.CheckChanges.IsDisableChangeChecking)
                    {
                        MainVM.CheckChanges.CheckAttributeChanges();
                    }

                    RadiatorsProduct.WaterVolumeList.Clear();

                    UpdateVolumes();
                    UpdateVolumeParameters();

                    NotifyPropertyChanged("IsVolumeForSeparateSizes");
                    NotifyPropertyChanged("IsVolumeForSeparateHeights");

                    foreach (RectanglesVM vm in VolumesVMs)
                    {
                        vm.ValidationHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Switching the standard notifies the coefficient fields and then clears
        /// ThermalOutputList. UpdateHeightsForThermalOutput therefore finds no earlier entries, and
        /// each height's coefficients restart at zero.
        /// </summary>
        public bool IsThermalOutputUsingEN422
        {
            get { return RadiatorsProduct.IsThermalOutputUsingEN422; }
            set
            {
                RadiatorsProduct.IsThermalOutputUsingEN422 = value;

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyCoefficients();
                RadiatorsProduct.ThermalOutputList.Clear();
                UpdateHeightsForThermalOutput();
                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }
            }
        }

        /// <summary>
        /// This is the inverse of the same stored EN422 flag, not a separate setting, so setting it
        /// true turns EN422 off. The follow-up steps match the EN422 setter.
        /// </summary>
        public bool IsThermalOutputUsingDIN47033
        {
            get { return !RadiatorsProduct.IsThermalOutputUsingEN422; }
            set
            {
                RadiatorsProduct.IsThermalOutputUsingEN422 = !value;
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyCoefficients();
                RadiatorsProduct.ThermalOutputList.Clear();
                UpdateHeightsForThermalOutput();
                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }
            }
        }

        /// <summary>
        /// True only when EN422 is selected, "Params" has more than three entries, and Params[0]
        /// equals 3. For example, {3, 1.2, 0, 0, 0, 0.5} gives true, while {2, …} gives false.
        /// </summary>
        public bool IsThermalOutputUsingEN442ThirdFunction
        {
            get
            {
                bool isUsing = false;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 3)
                {
                    float function = RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[0];
                    if (function == 3)
                    {
                        isUsing = true;
                    }
                }

                return isUsing;
            }
        }

        /// <summary>
        /// Shows Params[1] rounded to two decimals through decimal. Culture commas are replaced
        /// with dots, so 1.2345 is shown as "1.23" under either culture. The field is empty when
        /// DIN47033 is selected or the list is too short.
        /// </summary>
        public string KTParam
        {
            get
            {
                string kT = string.Empty;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 1)
                {
                    var temp = Math.Round((decimal)RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[1], 2);
                    kT = temp.ToString().Replace(",", ".");

                    kT = string.Format("{0:0.##}", kT);
                    return kT;
                }

                return string.Empty;
            }
            // Accepts a comma or a dot as the decimal mark and parses with the invariant culture.
            // The value is rounded to two places and written at index 1 of the six-slot "Params"
            // list; text that does not parse writes 0. For example, "0,456" becomes 0.456 and is
            // stored as 0.46.
            set
            {
                double doubleValue;
                if (double.TryParse(value.Replace(",", "."),
                    System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue))
                {
                    doubleValue = Math.Round(doubleValue, 2);
                    var floatValue = (float)doubleValue;
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", floatValue, 1, 6);
                }
                else
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 0F, 1, 6);
                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyCoefficients();
            }
        }

        /// <summary>
        /// Same formatting as KTParam, applied to Params[2].
        /// </summary>
        public string BParam
        {
            get
            {
                string b = string.Empty;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 2)
                {
                    var temp = Math.Round((decimal)RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[2], 2);
                    b = temp.ToString().Replace(",", ".");

                    b = string.Format("{0:0.##}", b);
                    return b;
                }

                return string.Empty;
            }
            // Same parsing as KTParam, written to index 2. It also redraws the selected row's
            // diagram, since b changes the power curve drawn.
            set
            {
                double doubleValue;
                if (double.TryParse(value.Replace(",", "."),
                    System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue))
                {
                    doubleValue = Math.Round(doubleValue, 2);
                    var floatValue = (float)doubleValue;
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", floatValue, 2, 6);
                }
                else
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 0F, 2, 6);
                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }
                NotifyCoefficients();
            }
        }

        /// <summary>
        /// Same formatting as KTParam, applied to Params[3].
        /// </summary>
        public string C0Param
        {
            get
            {
                string c0 = string.Empty;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 3)
                {
                    var temp = Math.Round((decimal)RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[3], 2);
                    c0 = temp.ToString().Replace(",", ".");

                    c0 = string.Format("{0:0.##}", c0);
                    return c0;
                }

                return string.Empty;
            }
            // Same parsing and diagram redraw as BParam, written to index 3.
            set
            {
                double doubleValue;
                if (double.TryParse(value.Replace(",", "."),
                    System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue))
                {
                    doubleValue = Math.Round(doubleValue, 2);
                    var floatValue = (float)doubleValue;
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", floatValue, 3, 6);
                }
                else
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 0F, 3, 6);
                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }

                NotifyCoefficients();
            }
        }

        /// <summary>
        /// Same formatting as KTParam, applied to Params[4].
        /// </summary>
        public string C1Param
        {
            get
            {
                string c1 = string.Empty;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 4)
                {
                    var temp = Math.Round((decimal)RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[4], 2);
                    c1 = temp.ToString().Replace(",", ".");

                    c1 = string.Format("{0:0.##}", c1);
                    return c1;
                }

                return string.Empty;
            }
            // Same parsing and diagram redraw as BParam, written to index 4.
            set
            {
                double doubleValue;
                if (double.TryParse(value.Replace(",", "."),
                    System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue))
                {
                    doubleValue = Math.Round(doubleValue, 2);
                    var floatValue = (float)doubleValue;
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", floatValue, 4, 6);
                }
                else
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 0F, 4, 6);
                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }

                NotifyCoefficients();
            }
        }

        /// <summary>
        /// Same formatting as KTParam, applied to Params[5].
        /// </summary>
        public string CParam
        {
            get
            {
                string c = string.Empty;

                if (IsThermalOutputUsingEN422 && RadiatorsProduct.Attributes["Params"].GetValue<List<float>>().Count > 5)
                {
                    var temp = Math.Round((decimal)RadiatorsProduct.Attributes["Params"].GetValue<List<float>>()[5], 2);
                    c = temp.ToString().Replace(",", ".");

                    c = string.Format("{0:0.##}", c);
                    return c;
                }

                return string.Empty;
            }
            // This setter also chooses the function. On a failed parse, TryParse leaves
            // doubleValue at 0, so 0 is stored. For example, "0.5" stores 0.5 at index 5 and 3 at
            // index 0, which switches IsThermalOutputUsingEN442ThirdFunction on under EN422.
            // Entering "0" stores 2 at index 0.
            set
            {
                double doubleValue;
                if (double.TryParse(value.Replace(",", "."),
                    System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue))
                {
                    doubleValue = Math.Round(doubleValue, 2);
                }
                var floatValue = (float)doubleValue;
                RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", floatValue, 5, 6);

                //When the value of the c variable is different than 0, it will automatically switch the thermal output function to "b, c, c0 or c0-c1"
                if (floatValue == 0)
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 2F, 0, 6);
                }
                else
                {
                    RadiatorsProduct.SetValueForAttributeIfKeyExist("Params", 3F, 0, 6);
                    // Clears the stored diagram image, because no diagram is shown for the third
                    // function.
                    PowerDiagram = null;

                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                    MainVM.CheckChanges.CheckAttributeChanges();

                if (SelectedRectangleTechDataRow != null)
                {
                    PowerDiagramControl.DrawDiagram(SelectedRectangleTechDataRow.Rectangles.WidthAsLong, SelectedRectangleTechDataRow.Rectangles.HeightAsLong);
                }
                NotifyCoefficients();
            }
        }

        /// <summary>
        /// While the third function is active, the getter returns null without touching the stored
        /// image. Setting the image also refreshes IsInfoForPowerDiagramVisible, which depends on
        /// it.
        /// </summary>
        public BitmapImage PowerDiagram
        {
            get
            {
                if (!IsThermalOutputUsingEN442ThirdFunction)
                {
                    return this.PropertyValue(() => PowerDiagram);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                this.SetPropertyValue(() => PowerDiagram, value);
                NotifyPropertyChanged("IsInfoForPowerDiagramVisible");
            }
        }

        /// <summary>
        /// The info text shows only when there is no diagram and the third function is not active,
        /// because that function never shows a diagram.
        /// </summary>
        public bool IsInfoForPowerDiagramVisible
        {
            get
            {
                bool isVisible = PowerDiagram == null && !IsThermalOutputUsingEN442ThirdFunction;

                return isVisible;
            }

        }

        public bool IsHeatingRadiator { get; set; }

        /// <summary>
        /// Replacing the whole collection triggers a change check. In-place edits elsewhere call
        /// CheckEffectiveAreaChanges themselves.
        /// </summary>
        public ObservableCollection<EffectiveAreaVM> EffectiveAreaVMs
        {
            set
            {
                effectiveAreaVMs = value;
                CheckEffectiveAreaChanges();
                NotifyPropertyChanged("EffectiveAreaVMs");
            }

            get { return effectiveAreaVMs; }
        }

        public ObservableCollection<EffectiveAreaVM> SelectedEffectiveAreaVMs
        {
            get { return this.PropertyValue(() => SelectedEffectiveAreaVMs); }
            set { this.SetPropertyValue(() => SelectedEffectiveAreaVMs, value); }
        }

        public EffectiveAreaVM SelectedEffectiveAreaVMRow
        {
            get { return this.PropertyValue(() => SelectedEffectiveAreaVMRow); }
            set { this.SetPropertyValue(() => SelectedEffectiveAreaVMRow, value); }
        }

        /// <summary>
        /// Turning on appends one effective area per shape. Turning off asks for confirmation
        /// first; if confirmed, the rows, the product's EffectiveAreas and the "EffectiveArea"
        /// attribute are all cleared. If declined, the flag stays true, and the notification still
        /// fires so a bound checkbox snaps back.
        /// </summary>
        public bool IsUsingEffectiveArea
        {
            get { return isUsingEffectiveArea; }
            set
            {
                if (value)
                {
                    isUsingEffectiveArea = true;
                    SetEffectiveAreasAccordingToShapeList();
                    CheckEffectiveAreaChanges();
                }
                else
                {
                    if (AskForEffectiveAreaRemoval())
                    {
                        EffectiveAreaVMs.Clear();
                        RadiatorsProduct.EffectiveAreas.Clear();
                        RadiatorsProduct.Attributes["EffectiveArea"].Clear();
                        CheckEffectiveAreaChanges();
                        isUsingEffectiveArea = false;
                    }
                    else
                    {
                        isUsingEffectiveArea = true;
                    }
                }

                NotifyPropertyChanged("IsUsingEffectiveArea");
            }
        }

        #region Rectangle Range

        public bool IsRemoveEffectiveAreaRowEnabled
        {
            get { return this.PropertyValue(() => IsRemoveEffectiveAreaRowEnabled); }
            set { this.SetPropertyValue(() => IsRemoveEffectiveAreaRowEnabled, value); }
        }

        public bool IsClearEffectiveAreasRowsEnabled
        {
            get { return this.PropertyValue(() => IsClearEffectiveAreasRowsEnabled); }
            set { this.SetPropertyValue(() => IsClearEffectiveAreasRowsEnabled, value); }
        }
        /// <summary>
        /// The remove button needs at least one selected row. The clear button needs more than one
        /// row; this method only ever switches it on and never back off.
        /// </summary>
        public void CheckIfEffectiveAreaButtonsEnabled()
        {
            if (EffectiveAreaVMs != null)
            {
                IsRemoveEffectiveAreaRowEnabled = SelectedEffectiveAreaVMs != null && SelectedEffectiveAreaVMs.Count > 0;
                if (EffectiveAreaVMs.Count > 1)
                {
                    IsClearEffectiveAreasRowsEnabled = true;
                }
            }            
        }

        #endregion

        #region ClearEffectiveAreaRows Command

        public CRelayCommand ClearEffectiveAreaRows { get; set; }
        /// <summary>
        /// The view rows, the product list and the stored attribute are all cleared together so
        /// they cannot disagree. Button states are then recomputed.
        /// </summary>
        public void ClearEffectiveAreaRowsCmdExecute()
        {
            EffectiveAreaVMs.Clear();
            RadiatorsProduct.EffectiveAreas.Clear();
            RadiatorsProduct.Attributes["EffectiveArea"].Clear();
            CheckEffectiveAreaChanges();
            CheckIfEffectiveAreaButtonsEnabled();
        }

        #endregion

        #region RemoveRangeRow Command

        public CRelayCommand RemoveEffectiveAreaRow { get; set; }
        /// <summary>
        /// Each selected row's index is read before it is removed, and the product's EffectiveAreas
        /// entry at that same index is removed, which relies on both lists staying in the same
        /// order. Focus moves to the index of the last removed row. For example, with rows A B C D,
        /// removing C focuses D; removing D focuses C, now the last row.
        /// </summary>
        private void RemoveEffectiveAreaRowCmdExecute()
        {
            if (SelectedEffectiveAreaVMs != null && SelectedEffectiveAreaVMs.Count > 0 && IsRemoveEffectiveAreaRowEnabled)
            {
                int indexToFocus = 0;
                foreach (EffectiveAreaVM vm in SelectedEffectiveAreaVMs)
                {
                    indexToFocus = EffectiveAreaVMs.IndexOf(vm);
                    EffectiveAreaVMs.Remove(vm);
                    if (indexToFocus >= 0)
                    {
                        RadiatorsProduct.EffectiveAreas.RemoveAt(indexToFocus);
                    }
                }
                CheckEffectiveAreaChanges();
                CheckIfEffectiveAreaButtonsEnabled();

                //Set the grid focus on the same place after the remove
                if (EffectiveAreaVMs.Count > indexToFocus)
                {
                    SelectedEffectiveAreaVMRow = EffectiveAreaVMs[indexToFocus];
                }
                else if (EffectiveAreaVMs.Count > 0)
                {
                    SelectedEffectiveAreaVMRow = EffectiveAreaVMs[EffectiveAreaVMs.Count - 1]; //if the selected item is the last one in the list, it will add the "focus" on the last item
                }

            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Change checking is off for the whole reset, so the restored values do not register as
        /// edits. After the restore and the base reset, the heating collections are rebuilt and a
        /// fresh snapshot is taken. The variant list is then reduced to one entry for the current
        /// Variant, and checking is re-enabled as the last step.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            CheckRadiatorsChanges.IsDisableChangeChecking = true;
            CheckRadiatorsChanges.ReturnToOriginalValues();

            base.InitializeWithOriginalValues();

            if (IsHeatingRadiator)
            {
                UpdateVolumes();
                UpdateHeightsForThermalOutput();
            }

            CheckRadiatorsChanges.ClearOverallChanges();
            CheckRadiatorsChanges.StoreOriginalProductValues();
            CheckRadiatorsChanges.StoreOriginalVariantValues();

            MainVM.CurrentProductVM.VariantLightVMs.Clear();
            var vm = new VariantLightVM(Variant, MainVM);
            MainVM.CurrentProductVM.VariantLightVMs.Add(vm);
            MainVM.CurrentProductVM.CurrentVariantLightVM = vm;

            ClearValidationErrors();
            CheckRadiatorsChanges.IsDisableChangeChecking = false;

        }

        #endregion

        /// <summary>
        /// After the base class redefines the sizes, the volume and thermal rows are rebuilt so
        /// they follow the new shape heights and sizes.
        /// </summary>
        public override void DefineSizes()
        {
            base.DefineSizes();

            if (IsHeatingRadiator)
            {
                UpdateVolumes();
                UpdateHeightsForThermalOutput();
            }
        }

        /// <summary>
        /// Per-height mode creates a new Rectangles with width 0 for each distinct height and
        /// copies any stored volume with that height. Per-size mode uses the shape objects
        /// themselves, giving a -999 volume to sizes not yet stored. For example, shape heights
        /// 500, 500 and 900 give two per-height rows. With no shapes, only the rows are cleared and
        /// WaterVolumeList is left as it was.
        /// </summary>
        public void UpdateVolumes()
        {
            VolumesVMs.Clear();

            if (RadiatorsProduct.ShapeList.Count > 0)
            {
                if (IsVolumeForSeparateHeights)
                {
                    IEnumerable<long> distinctHeights = RadiatorsProduct.GetRectangleList().Select(x => x.HeightAsLong).Distinct();
                    foreach (var distinctHeight in distinctHeights)
                    {
                        var rectangles = new Rectangles(0, distinctHeight, -999F);
                        var existing = RadiatorsProduct.WaterVolumeList.Find(x => x.HeightAsLong == distinctHeight);
                        if (existing == null)
                        {
                            RadiatorsProduct.WaterVolumeList.Add(rectangles);
                        }
                        else
                        {
                            rectangles.Volume = existing.Volume;
                        }

                        var rectanglesVM = new RectanglesVM(rectangles, this, CheckRadiatorsChanges, RectangleTypes.Volume);
                        VolumesVMs.Add(rectanglesVM);
                    }
                }
                else
                {
                    foreach (var item in RadiatorsProduct.ShapeList)
                    {
                        var rectangles = (Rectangles) item;
                        var existing = RadiatorsProduct.WaterVolumeList.Find(x => x.HeightAsLong == rectangles.HeightAsLong && x.WidthAsLong == rectangles.WidthAsLong);
                        if (existing == null)
                        {
                            rectangles.VolumeAsFloat = -999F;
                            RadiatorsProduct.WaterVolumeList.Add(rectangles);
                        }
                        else
                        {
                            rectangles.Volume = existing.Volume;
                        }

                        var rectanglesVM = new RectanglesVM(rectangles, this, CheckRadiatorsChanges, RectangleTypes.Volume);
                        VolumesVMs.Add(rectanglesVM);
                    }
                }

                // Rebuilds WaterVolumeList from exactly the shown rows, dropping entries whose
                // height or size no longer exists among the shapes.
                RadiatorsProduct.WaterVolumeList.Clear();
                foreach (RectanglesVM vm in VolumesVMs)
                {
                    RadiatorsProduct.WaterVolumeList.Add(vm.Rectangles);
                }
            }
        }

        /// <summary>
        /// Creates one row per distinct shape height and copies FiiN and NValue from any stored
        /// entry of that height. Each row is validated as it is created, and ThermalOutputList is
        /// rebuilt from the rows. With no shapes, only the rows are cleared.
        /// </summary>
        public void UpdateHeightsForThermalOutput()
        {
            HeightsForThermalOutputCoefficientsVMs.Clear();

            if (RadiatorsProduct.ShapeList.Count > 0)
            {
                IEnumerable<long> distinctHeights = RadiatorsProduct.GetRectangleList().Select(x => x.HeightAsLong).Distinct();

                foreach (var distinctHeight in distinctHeights)
                {
                    var rectangles = new Rectangles(0, distinctHeight, 0F);
                    var existing = RadiatorsProduct.ThermalOutputList.Find(x => x.HeightAsLong == distinctHeight);

                    if (existing == null)
                    {
                        RadiatorsProduct.ThermalOutputList.Add(rectangles);
                    }
                    else
                    {
                        rectangles.FiiNAsFloat = existing.FiiNAsFloat;
                        rectangles.NValueAsFloat = existing.NValueAsFloat;
                    }

                    var rectanglesVM = new RectanglesVM(rectangles, this, CheckRadiatorsChanges, RectangleTypes.Thermal);
                    HeightsForThermalOutputCoefficientsVMs.Add(rectanglesVM);

                    rectanglesVM.ValidationHandler();
                }

                RadiatorsProduct.ThermalOutputList.Clear();

                foreach (RectanglesVM vm in HeightsForThermalOutputCoefficientsVMs)
                {
                    RadiatorsProduct.ThermalOutputList.Add(vm.Rectangles);
                }
            }
        }

        /// <summary>
        /// Fits V ≈ A·h·w + B·h + C·w + D to the known volumes, with h and w divided by 1000. The
        /// result is written to "volumeParams" at indexes 1 to 4, and index 0 is set to 2. The
        /// rectangle rows are refreshed at the end in every case.
        /// </summary>
        public void UpdateVolumeParameters()
        {
            ProductAttribute attribute = RadiatorsProduct.Attributes["volumeParams"];

            // Guarantees at least five slots before the indexed writes below.
            if (attribute.GetValue<List<float>>() == null || attribute.GetValue<List<float>>().Count < 5)
            {
                List<float> tempList = new List<float> { 0, 0, 0, 0, 0 };
                attribute.SetValue(tempList);
            }

            // The solver context is shared, so ClearModel removes any model left from an earlier
            // call before a new one is created.
            SolverContext context = SolverContext.GetContext();
            context.ClearModel();
            Model model = context.CreateModel();

            IList<Rectangles> pairs;
            if (IsVolumeForSeparateSizes)
            {
                // Per-size mode uses only entries with a volume entered; -999 marks a blank row.
                // Per-height mode expands each height's volume onto the shapes of that height.
                pairs = RadiatorsProduct.WaterVolumeList.FindAll(x => x.VolumeAsFloat != -999F);
            }
            else
            {
                pairs = CalculateVolumesForSizes();
            }

            if (pairs.Count > 0)
            {
                int numberOfItems = pairs.Count;
                double[,] heightWidthArrayMM = new double[numberOfItems, 2];
                double[] volumeArrayM3 = new double[numberOfItems];
                for (int i = 0; i < numberOfItems; i++)
                {
                    heightWidthArrayMM[i, 0] = (double)pairs[i].HeightAsLong / 1000;
                    heightWidthArrayMM[i, 1] = (double)pairs[i].WidthAsLong / 1000;

                    volumeArrayM3[i] = pairs[i].VolumeAsFloat;
                }

                Decision CalcA = new Decision(Domain.Real, "AFactor");
                Decision CalcB = new Decision(Domain.Real, "BFactor");
                Decision CalcC = new Decision(Domain.Real, "CFactor");
                Decision CalcD = new Decision(Domain.Real, "DFactor");

                model.AddDecision(CalcA);
                model.AddDecision(CalcB);
                model.AddDecision(CalcC);
                model.AddDecision(CalcD);

                // Sums the squared residual of each point. For example, a point with h=0.6, w=1.0
                // and V=2.5 adds (0.6A+0.6B+1.0C+D−2.5)², and minimizing the sum gives the
                // least-squares factors.
                Term goal = 0;
                for (int i = 0; i < numberOfItems; i++)
                {
                    Term expr = Model.Power(CalcA * heightWidthArrayMM[i, 0] * heightWidthArrayMM[i, 1] + CalcB * heightWidthArrayMM[i, 0] +
                                              CalcC * heightWidthArrayMM[i, 1] + CalcD - volumeArrayM3[i], 2);
                    goal += expr;
                }

                model.AddGoal("Solve", GoalKind.Minimize, goal);
                context.Solve();

                attribute.GetValue<List<float>>()[0] = 2; // Function always B, C for now
                attribute.GetValue<List<float>>()[1] = (float)CalcA.GetDouble();
                attribute.GetValue<List<float>>()[2] = (float)CalcB.GetDouble();
                attribute.GetValue<List<float>>()[3] = (float)CalcC.GetDouble();
                attribute.GetValue<List<float>>()[4] = (float)CalcD.GetDouble();
            }
            else
            {
                // With no usable points, the list is emptied, so earlier factors are not kept.
                attribute.SetValue(new List<float>());
            }

            SetRectanglesVMs(true);
        }

        /// <summary>
        /// Resets both dimension error flags before recomputing the summary, so the styles follow.
        /// </summary>
        public void ClearValidationErrors()
        {
            IsRectanglesValidationErrors = false;
            IsRectangleRangeValidationErrors = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Finds the effective-area row whose total height (or, for any other type, total length)
        /// text equals Total, and returns its H or B converted to long. For example, Total 1200
        /// with a row of total height "1200" and H "1100" returns 1100. First throws when no row
        /// matches.
        /// </summary>
        public long GetEffective(CodeStructVariableType Type, long Total)
        {
            if (Type == CodeStructVariableType.Height)
            {
                return Convert.ToInt64(effectiveAreaVMs.First(x => x.TotalHeight == Total.ToString()).H);
            }

            return Convert.ToInt64(effectiveAreaVMs.First(x => x.TotalLength == Total.ToString()).B);
        }

        /// <summary>
        /// Only the flags of the selected tab are recomputed; the other tab's flag keeps its last
        /// value. Dimension errors, too many rectangles, or a negative weight take priority over
        /// technical-data errors when choosing the tab and save-button styles and the change
        /// checker's IsValid.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            if (IsDimensionsTabSelected)
            {
                if (RectangleRangeVMs.Any(x => x.HasValidationErrors))
                {
                    IsRectanglesValidationErrors = true;
                }
                else if (DistinctShapesVMs.Any(x => x.HasValidationErrors))
                {
                    IsRectanglesValidationErrors = true;
                }
                else
                {
                    IsRectanglesValidationErrors = false;
                }
            }
            else
            {
                if (VolumesVMs.Any(x => x.HasValidationErrors))
                {
                    IsTechnicalDataValidationErrors = true;
                }
                else if (HeightsForThermalOutputCoefficientsVMs.Any(x => x.HasValidationErrors))
                {
                    IsTechnicalDataValidationErrors = true;
                }
                else
                {
                    IsTechnicalDataValidationErrors = false;
                }
            }

            if (IsRectanglesValidationErrors || IsTooManyRectangles || IsWeightNegativeError)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                CheckRadiatorsChanges.IsValid = false;
                DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else if (IsTechnicalDataValidationErrors)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                CheckRadiatorsChanges.IsValid = false;
                PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                ValidationErrors = string.Empty;
                CheckRadiatorsChanges.IsValid = true;
                DimensionsTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
            }
        }

        /// <summary>
        /// Spreads each entered per-height volume over the shapes of that height, scaled by width
        /// divided by 1000, and writes the result onto the rectangles returned by GetRectangleList.
        /// For example, a volume of 2.0 for height 500 gives widths 600 and 1200 volumes of 1.2 and
        /// 2.4.
        /// </summary>
        private IList<Rectangles> CalculateVolumesForSizes()
        {
            IList<Rectangles> calculated = new List<Rectangles>();

            foreach (Rectangles pair in RadiatorsProduct.WaterVolumeList)
            {
                if (pair.VolumeAsFloat != -999F)
                {
                    long currentHeight = pair.HeightAsLong;
                    var shapesWithSameHeight = RadiatorsProduct.GetRectangleList().FindAll(x => x.HeightAsLong == currentHeight);
                    
                    foreach (Rectangles item in shapesWithSameHeight)
                    {
                        item.VolumeAsFloat = (item.WidthAsLong / 1000f) * pair.VolumeAsFloat;
                        calculated.Add(item);
                    }
                }
            }

            return calculated;
        }

        /// <summary>
        /// Appends one effective area per shape, starting from that shape's own width and height.
        /// Unlike the two Update methods, it does not check for duplicates.
        /// </summary>
        public void SetEffectiveAreasAccordingToShapeList()
        {
            foreach (var shape in CodeStructProduct.ShapeList)
            {
                var r = (Rectangles) shape;
                var ea = new EffectiveArea(r.Width, r.Height);

                RadiatorsProduct.EffectiveAreas.Add(ea);

                var vm = new EffectiveAreaVM(ea, CheckRadiatorsChanges, this);
                EffectiveAreaVMs.Add(vm);
            }
        }

        /// <summary>
        /// Adds a row only when none has the same total length and height. The comparison uses the
        /// texts, so "1200" and "1200.0" count as different.
        /// </summary>
        public void UpdateEffectiveAreasAccordingToRangeShapeList(long totalLength, long totalHeight)
        {
            var itemsShape = EffectiveAreaVMs.Where(ea => ea.TotalLength == totalLength.ToString() && ea.TotalHeight == totalHeight.ToString());
            if (!itemsShape.Any())
            {
                var ea = new EffectiveArea(totalLength.ToString(), totalHeight.ToString());

                RadiatorsProduct.EffectiveAreas.Add(ea);

                var vm = new EffectiveAreaVM(ea, CheckCodeStructChanges, this);
                EffectiveAreaVMs.Add(vm);
            }
        }

        /// <summary>
        /// Adds rows for shape rows not yet covered. Shapes that are not RectanglesVM, and shapes
        /// whose width or height is "0" or empty, are skipped.
        /// </summary>
        public void UpdateEffectiveAreasAccordingToDistinctShapeList()
        {
            foreach (var shape in DistinctShapesVMs)
            {
                var shapeRow = shape as RectanglesVM;
                var itemsShape = EffectiveAreaVMs.Where(ea => (shapeRow != null && (ea.TotalLength == shapeRow.Width && ea.TotalHeight == shapeRow.Height)));
                if (!itemsShape.Any())
                {
                    if (shapeRow != null && !shapeRow.Width.Equals("0") && !shapeRow.Width.IsEmpty() && !shapeRow.Height.Equals("0") && !shapeRow.Height.IsEmpty())
                    {
                        var ea = new EffectiveArea(shapeRow.Width, shapeRow.Height);

                        RadiatorsProduct.EffectiveAreas.Add(ea);

                        var vm = new EffectiveAreaVM(ea, CheckCodeStructChanges, this);
                        EffectiveAreaVMs.Add(vm);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the rows from the product's EffectiveAreas in place. A null product or list
        /// leaves the rows empty, and the property is notified either way.
        /// </summary>
        public void SetEffectiveAreaVMs()
        {
            effectiveAreaVMs.Clear();

            if (RadiatorsProduct?.EffectiveAreas != null)
            {
                foreach (var item in RadiatorsProduct.EffectiveAreas)
                {
                    var vm = new EffectiveAreaVM(item, CheckRadiatorsChanges, this);
                    effectiveAreaVMs.Add(vm);
                }
            }

            NotifyPropertyChanged("EffectiveAreaVMs");
        }

        /// <summary>
        /// Runs only for the heating class ID; for any other variant the flag keeps its default. It
        /// is set true when the "EffectiveArea" attribute has a value or rows already exist.
        /// </summary>
        public void SetInitialIsUsingEffectiveArea()
        {
            if (Variant.ClassID == HeatingRadiatorClassID)
            {
                if (RadiatorsProduct.Attributes["EffectiveArea"] != null && RadiatorsProduct.Attributes["EffectiveArea"].IsValueSet
                    || (EffectiveAreaVMs != null && EffectiveAreaVMs.Count > 0))
                {
                    isUsingEffectiveArea = true;
                }
                else
                {
                    isUsingEffectiveArea = false;
                }
            }
        }

        /// <summary>
        /// Shows a modal confirmation placed by MainVM. It returns true only when the dialog result
        /// is true; closing without a result counts as false.
        /// </summary>
        public bool AskForEffectiveAreaRemoval()
        {
            bool isRemove = false;
            var removeView = new Views.GeneralViews.ConfirmRemoveDialogV(ConfirmQuestion.DISABLE_EFFECTIVE_AREAS, true);
            MainVM.PositionDialog(removeView);
            removeView.ShowDialog();

            if (removeView.DialogResult.HasValue && removeView.DialogResult.Value)
            {
                isRemove = true;
            }
            return isRemove;
        }

        /// <summary>
        /// Any "Params" change can change the selected function, so every coefficient text, both
        /// standard flags, the third-function flag and the diagram-info visibility are notified
        /// together.
        /// </summary>
        private void NotifyCoefficients()
        {
            NotifyPropertyChanged("KTParam");
            NotifyPropertyChanged("BParam");
            NotifyPropertyChanged("C0Param");
            NotifyPropertyChanged("C1Param");
            NotifyPropertyChanged("CParam");

            NotifyPropertyChanged("IsThermalOutputUsingEN422");
            NotifyPropertyChanged("IsThermalOutputUsingDIN47033");
            NotifyPropertyChanged("IsThermalOutputUsingEN442ThirdFunction");
            NotifyPropertyChanged("IsInfoForPowerDiagramVisible");
        }

    }
}
