using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using static GarnoNex.ViewModels.VariantViewModels.CodeStructVariantVM;
using static MCDatabaseController.Models.OverridedMagiQpd.Rectangles;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model for one width/height entry of the code-structure matrix, also carrying radiator
    /// volume and thermal output values, with validation and product-code building.
    /// </summary>
    public class RectanglesVM : ShapeVM
    {
        /// <summary>
        /// Value of width and height of a newly created, not yet edited entry
        /// </summary>
        private const long dummyParameter = -999L;

        private CodeStructVariantVM codeStructVariantVM;
        private RectangleTypes rectangleType;

        public RectanglesVM(Rectangles rectangles, CodeStructVariantVM codeStructVariantVM, CheckCodeStructChanges checkCodeStructChanges, RectangleTypes rectangleType)
            : base(rectangles, codeStructVariantVM, checkCodeStructChanges)
        {
            this.rectangleType = rectangleType;
            // Validation is driven by this object's own property change notifications.
            this.PropertyChanged += ValidationEventHandler;
            this.codeStructVariantVM = codeStructVariantVM;
        }

        /// <summary>
        /// Rectangles is a derived class and is equivalent to "Shape"
        /// <para>Shape (Rectangles derived class) is a datamodel for a Code-Struct entry, has two required properties required by RalriTra backend, they both are additional
        /// parameters added to a code-struct entry</para>
        /// </summary>
        public Rectangles Rectangles { get => (Rectangles)Shape; set => SetPropertyValue(() => Rectangles, value); }

        /// <summary>
        /// First specified variable type of Rectangles.
        /// Can be either Width or Diameter (only for Radiators).
        /// </summary>
        public string Width
        {
            get { return Rectangles.Width.Replace(",", "."); }
            set
            {
                // Must run before the value is stored: if the entry still holds the marker, both
                // sides are set to "0" first, so editing width alone leaves height at "0" rather
                // than at the marker.
                SetDefaultValuesIfDummy();
                Rectangles.Width = value;

                CheckRectanglesChanges();
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Throws if Width is empty, not a whole number or outside the short range (-32768 to
        /// 32767).
        /// </summary>
        public short WidthAsShort { get => short.Parse(Width); }

        /// <summary>
        /// Second specified variable type of Rectangles.
        /// Can only be Height.
        /// </summary>
        public string Height
        {
            get { return Rectangles.Height.Replace(",", "."); }
            set
            {
                SetDefaultValuesIfDummy();
                Rectangles.Height = value;

                CheckRectanglesChanges();
                NotifyPropertyChanged("Height");
            }
        }

        public short HeightAsShort { get => short.Parse(Height); }

        public string Volume
        {
            get { return Rectangles.Volume.Replace(",", "."); }
            set
            {
                Rectangles.Volume = value;
                CheckWaterVolumeChanges();
                NotifyPropertyChanged("Volume");
            }
        }

        public string FiiN
        {
            get
            {
                // Direct cast with no type check, unlike NValue below; this getter throws
                // InvalidCastException for variants that are not RadiatorsVariantVM.
                RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)(CodeStructVariantVM);
                if (radiatorsVariantVM.IsThermalOutputUsingDIN47033) {
                    // Outside the DIN 47033 thermal output mode the value is hidden as empty,
                    // although the model still keeps it.
                    return Rectangles.FiiN.Replace(",", "."); } else {
                    return string.Empty;
                }
            }
            set
            {
                Rectangles.FiiN = value;
                CheckThermalOutputChanges();
                NotifyPropertyChanged("FiiN");
            }
        }

        public string NValue
        {
            get
            {
                string nValue = string.Empty;
                if (this.CodeStructVariantVM is RadiatorsVariantVM) 
                {
                    RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)(CodeStructVariantVM);
                    if (radiatorsVariantVM.IsThermalOutputUsingDIN47033) {
                        nValue = Rectangles.NValue.Replace(",", "."); }
                }
                return nValue;
            }
            set
            {
                Rectangles.NValue = value;
                CheckThermalOutputChanges();
                NotifyPropertyChanged("NValue");
            }
        }

        public string CalculatedVolume { get {

                string calculatedVolume = string.Empty;
                
                if (this.CodeStructVariantVM is RadiatorsVariantVM) 
                {
                    RadiatorsVariantVM thisRadiatorsVariantVM = (RadiatorsVariantVM)(CodeStructVariantVM);

                    // The attribute must hold at least five floats; index 0 is never read and
                    // indices 1 to 4 are the formula's coefficients.
                    MCDatabaseController.Models.ProductAttribute volumeAttribute = ((BaseElement)(thisRadiatorsVariantVM.RadiatorsProduct)).Attributes["volumeParams"];

                    if ((volumeAttribute != null) && 
                         (volumeAttribute.GetValue<List<float>>() != null) && 
                         (volumeAttribute.GetValue<List<float>>().Count > 4)) { 

                    // from excel:
                    // Wasserinhalt Heizmittel in l = Volumen aus Parameter x HxB + Volumen aus Parameter y H + Volumen aus Parameter z B + Volumen aus Parameter zz
                    // = (volumeParams[1]) * Rectangles.HeightAsLong * Rectangles.WidthAsLong + (volumeParams[2]) * Rectangles.HeightAsLong + (volumeParams[3]) * Rectangles.WidthAsLong + (volumeParams[4])
                    // volume is in m^3

                        float param1 = volumeAttribute.GetValue<List<float>>()[1];
                        float param2 = volumeAttribute.GetValue<List<float>>()[2];
                        float param3 = volumeAttribute.GetValue<List<float>>()[3];
                        float param4 = volumeAttribute.GetValue<List<float>>()[4];

                        // Width and height are divided by 1000, so they are taken as millimetres
                        // and turned into metres; for example H=600, W=1000, params 1,2,3,4 =
                        // 10,1,2,0.5 give 10*0.6*1.0 + 1*0.6 + 2*1.0 + 0.5 = 9.1.
                        double resultInM3 = (
                                             ((param1) * (Rectangles.HeightAsLong / 1000d) * (Rectangles.WidthAsLong / 1000d)) + 
                                             ((param2) * (Rectangles.HeightAsLong / 1000d)) + 
                                             ((param3) * (Rectangles.WidthAsLong / 1000d)) + 
                                             ((param4)
                                             )
                                             );

                        // Rounded to two decimals, then formatted with the current culture, so the
                        // separator may be a comma.
                        resultInM3 = Math.Round(resultInM3, 2);

                        calculatedVolume = resultInM3.ToString();
                }

                }
                return calculatedVolume;
            }
        }


        /// <summary>
        /// Code returns the concatenated codestruct string.
        /// <para>Its value is appended to the Codestruct field in MagiCreate if all Code-Struct entries are satisfied according to its specifications</para>
        /// </summary>
        public override string Code
        {
            get
            {
                // The code is built in template order: mandatory items become padded numbers, all
                // other items are copied as literal text.
                ObservableCollection<CodeStructItem> codeStructItems = CodeStructVariantVM.CodeStructVM.CodeStructTableStrings;

                string codeString = string.Empty;
                foreach (CodeStructItem item in codeStructItems)
                {
                    MandatoryCodeStructItem mandatoryCodeStructItem = item as MandatoryCodeStructItem;
                    if (mandatoryCodeStructItem != null)
                    {
                        // Despite its name this holds whichever dimension the item asks for:
                        // height for Height items, width for Length items, and 0 for any other
                        // variable type.
                        long heightAsLong = 0;
                        long outputLengthDiameter = 0; // either width or diameter can be outputted

                        CodeStructVariableType? outputType = null;


                        switch (mandatoryCodeStructItem.VariableType)
                        {
                            case CodeStructVariableType.Height:
                                heightAsLong = Rectangles.HeightAsLong;
                                outputType = CodeStructVariableType.Height;
                                break;
                            case CodeStructVariableType.Length:
                                heightAsLong = Rectangles.WidthAsLong;
                                outputType = CodeStructVariableType.Length;
                                break;
                        }
                        if (CodeStructVariantVM is RadiatorsVariantVM)
                        {
                            RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)(CodeStructVariantVM);
                            if (radiatorsVariantVM.IsUsingEffectiveArea)
                            {
                                // In effective-area mode the radiator variant replaces the raw
                                // dimension before unit conversion and padding.
                                heightAsLong = radiatorsVariantVM.GetEffective(mandatoryCodeStructItem.VariableType, heightAsLong);
                            }
                        }

                        outputLengthDiameter = GetDiameterValue(mandatoryCodeStructItem, heightAsLong);
                        int padToLength = mandatoryCodeStructItem.CodeStructDigits;
                        // The digit count comes from the template item; for example 600 mm as a cm
                        // item with 3 digits becomes 60 and is then padded to that length.
                        string paddedResult = PadToLength(padToLength, outputLengthDiameter);
                        codeString += paddedResult;
                    }
                    else
                    {
                        codeString += item.ContentText;
                    }
                }

                return codeString;
            }
        }

        /// <summary>
        /// Converts a millimetre value to the item's unit by whole-number division, truncating:
        /// 1234 mm gives 123 cm or 12 dm.
        /// </summary>
        private static long GetDiameterValue(MandatoryCodeStructItem item, long height)
        {
            long outputLengthDiameter;
            switch (item.Unit) 
            { 
            case CodeStructUnit.mm:
                outputLengthDiameter = height;
                break;
            // centimetres
            case CodeStructUnit.cm:
                outputLengthDiameter = height / 10;
                break;
            // decimetres
            case CodeStructUnit.dm:
                outputLengthDiameter = height / 100;
                break;
            // default is the standard millimetres, only MaGiATS unit variable (only mm) is used in BelviLix backend and should never be used in MagiCreate
            default:
                outputLengthDiameter = height;
                break;
            }

            return outputLengthDiameter;
        }


        /// <summary>
        /// The checking for this viewmodel is now done once at the highest level View Model <see cref="CodeStructVM.CheckCodeStructChanges"/>
        /// </summary>
        public void CheckRectanglesChanges()
        {
            if (!this.CheckCodeStructChanges.IsDisableChangeChecking)
            {
                this.CheckCodeStructChanges.CheckRectanglesChanges();
            }
        }

        /// <summary>
        /// The checking for this viewmodel is now done once at the highest level View Model <see cref="CodeStructVM.CheckCodeStructChanges"/>
        /// </summary>
        public void CheckThermalOutputChanges()
        {
            if (!this.CheckCodeStructChanges.IsDisableChangeChecking)
            {
                // Thermal output changes are reported only when the checker is the
                // radiator-specific one; other checkers ignore them.
                if (CheckCodeStructChanges is CheckRadiatorsChanges)
                {
                    CheckRadiatorsChanges CheckRadiatorChanges = (CheckRadiatorsChanges)CheckCodeStructChanges;
                    CheckRadiatorChanges.CheckThermalOutputChanges();
                }
            }
        }

        /// <summary>
        /// The checking for this viewmodel is now done once at the highest level View Model <see cref="CodeStructVM.CheckCodeStructChanges"/>
        /// </summary>
        public void CheckWaterVolumeChanges()
        {
            if (!this.CheckCodeStructChanges.IsDisableChangeChecking)
            {
                if (CheckCodeStructChanges is CheckRadiatorsChanges)
                {
                    CheckRadiatorsChanges CheckRadiatorChanges = (CheckRadiatorsChanges)CheckCodeStructChanges;
                    CheckRadiatorChanges.CheckWaterVolumeChanges();
                }
            }
        }

        /// <summary>
        /// More explicit validation function fetching the validation strings from the distinct shape validation functions (<see cref="ValidateZero(string)"/> etc)
        /// <para>Activated whenever a parameter is edited in the class</para>
        /// </summary>
        public override void ValidationHandler()
        {
            // The row error is the joined text of all failing checks, and the row flag is true
            // exactly when that text is non-empty.
            IndependentRowError = ValidateShapes();
            HasValidationErrors = !string.IsNullOrEmpty(IndependentRowError);
            CodeStructVariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Function that based on the RadiatorsVariantVM.RectangleType calls the respective three validation checks, see <see cref="ValidateZero(string)"/>,
        /// <see cref="ValidateNegative(string)"/> and <see cref="ValidateDoubleSizes()"/>
        /// </summary>
        protected override string ValidateShapes()
        {
            string validationZero = string.Empty;
            string volumeValidationZero = string.Empty;
            string validationNegative = string.Empty;
            string thermalValidationNegative = string.Empty;
            string validationDoubleSizes = string.Empty;

            // Each row type only checks its own fields; an unlisted type yields no errors.
            switch (rectangleType)
            {
                case RectangleTypes.Distinct:
                    validationZero = ValidateZero("Width");
                    volumeValidationZero = ValidateZero("Height");
                    thermalValidationNegative = ValidateNegative("Height");
                    validationNegative = ValidateNegative("Width");
                    validationDoubleSizes = ValidateDoubleSizes();
                    break;

                case RectangleTypes.Volume:
                    volumeValidationZero = ValidateZero("Volume");
                    thermalValidationNegative = ValidateNegative("Volume");
                    break;

                case RectangleTypes.Thermal:
                    thermalValidationNegative = ValidateNegative("FiiN");
                    validationNegative = ValidateNegative("NValue");
                    break;
            }

            string validation = String.Empty;

            // The join order fixes the order in which messages appear in the tooltip, independent
            // of the order they were computed above.
            MCCommonUtils.JoinStringsWithCR(ref validation, validationZero);
            MCCommonUtils.JoinStringsWithCR(ref validation, volumeValidationZero);
            MCCommonUtils.JoinStringsWithCR(ref validation, validationDoubleSizes);
            MCCommonUtils.JoinStringsWithCR(ref validation, thermalValidationNegative);
            MCCommonUtils.JoinStringsWithCR(ref validation, validationNegative);

            return validation;
        }


        /// <summary>
        /// Validates if width and height parameters of row/entry in codestruct-matrix is equal to 0, the error string
        /// is also appended to the "ToolTip" error handling for the UI datagrid
        /// <para>If datagrid cell is left empty then the function doesn't consider it as an error (the parameter is left out of the given codestruct-string)</para>
        /// </summary>
        /// <param name="propertyName"> The function is called from within the respective variants Validation-functions</param>
        /// <returns> Returns the validation error string, empty if no error exists </returns>
        protected override string ValidateZero(string propertyName)
        {
            string validationZero = string.Empty;

            //Skip validation the newy cretead object
            if (Rectangles.WidthAsLong == dummyParameter &&
                Rectangles.HeightAsLong == dummyParameter)
            {
                return validationZero;
            }

            if (propertyName.Equals("Width"))
            {
                // For width and height an empty cell counts as zero here, while FiiN and Volume
                // only flag the literal "0".
                if (Width.Equals("0") || Width.Equals(string.Empty))
                {
                    validationZero += App.LocalStr("Tooltip_Value_Zero");
                }
            }
            else if (propertyName.Equals("Height"))
            {
                if ((Height.Equals("0")) || Height.Equals(String.Empty))
                {
                    validationZero += App.LocalStr("Tooltip_Value_Zero");
                }
            }
            else if (propertyName.Equals("FiiN"))
            {
                if (FiiN.Equals("0"))
                {
                    validationZero += App.LocalStr("Tooltip_Value_Zero");
                }
            }
            else if (propertyName.Equals("Volume"))
            {
                if (Volume.Equals("0"))
                {
                    validationZero += App.LocalStr("Tooltip_Value_Zero");
                }
            }

            return validationZero;
        }

        /// <summary>
        /// Validates if width and height parameters of row/entry in codestruct-matrix is below 0, the error string
        /// is also appended to the "ToolTip" error handling for the UI datagrid
        /// </summary>
        /// <param name="propertyName"> The function is called from within the respective variants Validation-functions</param>
        /// <returns> Returns the validation error string, empty if no error exists </returns>
        protected override string ValidateNegative(string propertyName)
        {
            string validationNegative = string.Empty;

            //skip validation the newly added object
            if (Rectangles.WidthAsLong == dummyParameter &&
                Rectangles.HeightAsLong == dummyParameter)
            {
                return validationNegative;
            }

            if (propertyName.Equals("Width"))
            {
                if (Width != String.Empty)
                {
                    // Text that is not a number is reported rather than parsed.
                    if (!double.TryParse(Width, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double widthValue))
                    {
                        validationNegative += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (widthValue < 0)
                    {
                        validationNegative += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }
            else if (propertyName.Equals("Height"))
            {
                if (Height != String.Empty)
                {
                    if (!double.TryParse(Height, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double heightValue))
                    {
                        validationNegative += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (heightValue < 0)
                    {
                        validationNegative += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }
            else if (propertyName.Equals("FiiN"))
            {
                if (FiiN != String.Empty)
                {
                    if (!double.TryParse(FiiN, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double fiiNValue))
                    {
                        validationNegative += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (fiiNValue < 0)
                    {
                        validationNegative += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }
            else if (propertyName.Equals("NValue"))
            {
                if (NValue != String.Empty)
                {
                    if (!double.TryParse(NValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double nValueValue))
                    {
                        validationNegative += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (nValueValue < 0)
                    {
                        validationNegative += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }
            else if (propertyName.Equals("Volume"))
            {
                if (Volume != String.Empty)
                {
                    if (!double.TryParse(Volume, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double volumeValue))
                    {
                        validationNegative += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (volumeValue < 0)
                    {
                        validationNegative += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }

            return validationNegative;
        }

        /// <summary>
        /// Validates if width and height parameters of distinctly added row/entry in codestruct-matrix duplicates already added sizes, the error string
        /// is also appended to the "ToolTip" error handling for the UI datagrid
        /// </summary>
        /// <returns> Returns the validation error string, empty if no error exists </returns>
        protected override string ValidateDoubleSizes()
        {
            string validationDoubleSizes = string.Empty;

            // check if the edited element is in the ShapesDefinedByRangeList, if not then
            // this function needs to check that distinct dimensions isn't equal to other distinct elements 
            if (CodeStructVariantVM.ShapesDefinedByRangeList != null)
            {
                // A distinct entry with the same size as any range-generated shape is rejected;
                // one such match is enough, hence the break.
                foreach (Shape shape in CodeStructVariantVM.ShapesDefinedByRangeList)
                {
                    Rectangles testRectangles = (Rectangles)shape;
                    if (testRectangles.Equals(this.Rectangles))
                    {
                        validationDoubleSizes += App.LocalStr("SizeAlreadyExists");
                        break;
                    }
                }
            }

            // Distinct-against-distinct duplicates are checked only if the range check found
            // nothing, so at most the range message or the distinct messages appear.
            if (validationDoubleSizes.Equals(string.Empty))
            {
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM distinctRectanglesVM = (RectanglesVM)shapeVM;
                    Rectangles distinctRectangles = distinctRectanglesVM.Rectangles;

                    // the first condition is a test case for disregarding the object that is currently being edited, there is no "forbidden" action in case that 
                    // particular distinct element is given the same values as its previous set values
                    //
                    // the second condition is an evaluation whether this distinct shape is identical to any other distinct shape
                    if (distinctRectangles.Equals(this.Rectangles) && !(ReferenceEquals(distinctRectangles, this.Rectangles)))
                    {
                        validationDoubleSizes += App.LocalStr("SizeAlreadyExists");
                    }
                }
            }

            return validationDoubleSizes;
        }

        /// <summary>
        /// Clears validated error string if width or height contains values that should not be presented in the UI, should always be
        /// ran after a ValidateZero is called since "0" should imply else case of (anotherProperty.Equals("0")) in ValidateZero
        /// <para>See dataFlowDiagram/ValidationErrors.mermaid</para>
        /// </summary>
        /// <param name="propertyName"> The function is called from within the respective variants Validation-functions</param>
        protected override void ValidateDataGridZero(string propertyName)
        {
            if (propertyName.Equals("Width"))
            {
                // The late shape space adding handling
                if (Width.Equals("0") || Width.Equals(string.Empty))
                {
                    // Assigning through the property reruns the default-value step, change
                    // checking and notification, not just the model field.
                    Width = string.Empty;
                }
            }
            else if (propertyName.Equals("Height"))
            {
                //especially if the user cancels the row addition through key escape, then width should be cleared
                if (Height.Equals("0") || Height.Equals(String.Empty))
                {
                    Height = string.Empty;
                }
            }
            else if (propertyName.Equals("FiiN"))
            {
                if (FiiN.Equals("0"))
                {
                    FiiN = string.Empty;
                }
            }
            else if (propertyName.Equals("Volume"))
            {
                if (Volume.Equals("0"))
                {
                    Volume = string.Empty;
                }
            }
        }

        /// <summary>
        /// Clears validated error string if callback variables (like width, height and FiiN) are negative
        /// <para>See dataFlowDiagram/ValidationErrors.mermaid</para>
        /// </summary>
        /// <param name="propertyName"> The function is called from within the respective variants Validation-functions</param>
        protected override void ValidateDataGridNegative(string propertyName)
        {
            if (propertyName.Equals("Width"))
            {
                if (Width != String.Empty)
                {
                    if (double.Parse(Width, CultureInfo.InvariantCulture) < 0)
                    {
                        Width = string.Empty;
                    }
                }
            }
            else if (propertyName.Equals("Height"))
            {
                if (Height != String.Empty)
                {
                    if (double.Parse(Height, CultureInfo.InvariantCulture) < 0)
                    {
                        Height = string.Empty;
                    }
                }
            }
            else if (propertyName.Equals("FiiN"))
            {
                if (FiiN != String.Empty)
                {
                    if (double.Parse(FiiN, CultureInfo.InvariantCulture) < 0)
                    {
                        FiiN = string.Empty;
                    }
                }
            }
            else if (propertyName.Equals("NValue"))
            {
                if (NValue != String.Empty)
                {
                    if (double.Parse(NValue, CultureInfo.InvariantCulture) < 0)
                    {
                        NValue = string.Empty;
                    }
                }
            }
            else if (propertyName.Equals("Volume"))
            {
                if (Volume != String.Empty)
                {
                    if (double.Parse(Volume, CultureInfo.InvariantCulture) < 0)
                    {
                        Volume = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Sets default values 0 for "Width" and "Height" to avoid errors / default values are only used when user edits the width value first without filling height
        /// </summary>
        protected override void SetDefaultValuesIfDummy()
        {
            // Only width is tested for the marker, but both sides are reset; an entry whose height
            // alone is the marker is left unchanged.
            if (Rectangles.WidthAsLong == dummyParameter)
            {
                Rectangles.Width = "0";
                NotifyPropertyChanged("Width");
                Rectangles.Height = "0";
                NotifyPropertyChanged("Height");
            }
        }

    }
}
