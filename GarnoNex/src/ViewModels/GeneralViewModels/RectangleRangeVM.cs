using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Utils;
using System;
using System.Globalization;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model for one size range of a code-structure variant, editing min, max and step for
    /// width and height as strings on the database element and validating each against the others.
    /// </summary>
    public class RectangleRangeVM : BaseVM
    {
        /// <summary>
        /// The range name is stored as given; RangeHeader is what derives its text from the
        /// variant's product category.
        /// </summary>
        public RectangleRangeVM(RectangleRange rectangleRange, CodeStructVariantVM codeStructVariantVM, CheckCodeStructChanges checkCodeStructChanges, string rangeName)
        {
            this.RectangleRange = rectangleRange;
            this.CodeStructVariantVM = codeStructVariantVM;
            this.CheckCodeStructChanges = checkCodeStructChanges;
            this.Range = rangeName;
        }

        /// <summary>
        /// The view model of the variant
        /// </summary>
        public CodeStructVariantVM CodeStructVariantVM { get; set; }

        /// <summary>
        /// An Database element that contains a list of Rectangles or Coils
        /// </summary>
        public RectangleRange RectangleRange { get; set; }


        // UI Bindings

        /// <summary>
        /// An object used to relate changes of any property in the View Model to the CodeStruct Matrix
        /// </summary>
        public CheckCodeStructChanges CheckCodeStructChanges { get; set; }

        /// <summary>
        /// Contains the string "Width" or either "Length" based if the RectangleRange contains Radiators or otherwise
        /// </summary>
        public string Range
        {
            get => PropertyValue(() => Range);
            set => SetPropertyValue(() => Range, value);
        }

        /// <summary>
        /// A global inidicator for validation errors
        /// </summary>
        public bool HasValidationErrors
        {
            get => PropertyValue(() => HasValidationErrors);
            set => SetPropertyValue(() => HasValidationErrors, value);
        }


        /// <summary>
        /// Editing the MinWidth property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateMinWidth) is called after any changes to the assigned value</para>
        /// </summary>
        public string MinWidth
        {
            // The model may hold a comma decimal separator; the getter always hands out a dot so
            // the invariant-culture parsing in the validators sees one format.
            get { return RectangleRange.MinWidth.Replace(",", "."); }
            set
            {
                RectangleRange.MinWidth = value;
                // The flag is reset here and only set again from OnValidate, which recomputes it
                // from all six stored error strings.
                HasValidationErrors = false;

                // Change checking runs before the shapes are revalidated, so the shape checks see
                // the model with the new value already stored.
                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    // The cast assumes every distinct shape of this variant is a RectanglesVM; any
                    // other ShapeVM type in DistinctShapesVMs throws InvalidCastException here.
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                // Raising the notification triggers OnValidate for this property through the base
                // class, which in turn refreshes the sibling range fields.
                NotifyPropertyChanged("MinWidth");
            }
        }

        /// <summary>
        /// Editing the MaxWidth property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateMaxWidth) is called after any changes to the assigned value</para>
        /// </summary>
        public string MaxWidth
        {
            get { return RectangleRange.MaxWidth.Replace(",", "."); }
            set
            {
                RectangleRange.MaxWidth = value;
                HasValidationErrors = false;

                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                NotifyPropertyChanged("MaxWidth");
            }
        }

        /// <summary>
        /// Editing the WidthStep property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateWidthStep) is called after any changes to the assigned value</para>
        /// </summary>
        public string WidthStep
        {
            get { return RectangleRange.WidthStep.Replace(",", "."); }
            set
            {
                RectangleRange.WidthStep = value;
                HasValidationErrors = false;

                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                NotifyPropertyChanged("WidthStep");
            }
        }

        /// <summary>
        /// Editing the MinHeight property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateMinHeight) is called after any changes to the assigned value</para>
        /// </summary>
        public string MinHeight
        {
            get { return RectangleRange.MinHeight.Replace(",", "."); }
            set
            {
                RectangleRange.MinHeight = value;
                HasValidationErrors = false;

                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                NotifyPropertyChanged("MinHeight");
            }
        }

        /// <summary>
        /// Editing the MaxHeight property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateMaxHeight) is called after any changes to the assigned value</para>
        /// </summary>
        public string MaxHeight
        {
            get { return RectangleRange.MaxHeight.Replace(",", "."); }
            set
            {
                RectangleRange.MaxHeight = value;
                HasValidationErrors = false;

                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                NotifyPropertyChanged("MaxHeight");
            }
        }

        /// <summary>
        /// Editing the HeightStep property (from MCDatabaseController.Models.Rectangles)
        /// <para>Validation (ValidateHeightStep) is called after any changes to the assigned value</para>
        /// </summary>
        public string HeightStep
        {
            get { return RectangleRange.HeightStep.Replace(",", "."); }
            set
            {
                RectangleRange.HeightStep = value;
                HasValidationErrors = false;

                CheckRectangleRangeChanges();

                // because size-ranges change, the validation of Shapes' width/height also need to be checked
                foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
                {
                    RectanglesVM rectanglesVM = (RectanglesVM)shapeVM;
                    rectanglesVM.ValidationHandler();
                }

                NotifyPropertyChanged("HeightStep");
            }
        }


        /// <summary>
        /// Returns the string "Width" or either "Length" based on the ProductCategory
        /// <para>Range header is the mostly the same width as the text</para>
        /// </summary>
        public string RangeHeader
        {
            get
            {
                // Radiators label this axis as length, all other products as width.
                if (CodeStructVariantVM.IsRadiator)
                {
                    return App.LocalStr("CodeStruct_Length");
                }
                else
                {
                    return App.LocalStr("CodeStruct_Width");
                }
            }
        }



        /// <summary>
        /// The checking for this viewmodel is now done once at the highest level View Model <see cref="CodeStructVM.CheckCodeStructChanges"/>
        /// </summary>
        public void CheckRectangleRangeChanges()
        {
            // While change checking is disabled, edits still reach the model but are not reported
            // to the code-structure matrix.
            if (!this.CheckCodeStructChanges.IsDisableChangeChecking)
            {
                this.CheckCodeStructChanges.CheckRectangleRangeChanges();
            }
        }

        //  Validation properties

        private bool isValidationRunning = false;

        /// <summary>
        /// Last error per field, kept so the summary flag in OnValidate can be built from all
        /// fields even though only one is validated per call.
        /// </summary>
        private string minWidthValidationErrors = String.Empty;
        private string maxWidthValidationErrors = String.Empty;
        private string widthStepValidationErrors = String.Empty;
        private string minHeightValidationErrors = String.Empty;
        private string maxHeightValidationErrors = String.Empty;
        private string heightStepValidationErrors = String.Empty;

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.Rectangles)
        /// <para>Validation check:</para>
        /// If MinWidth is not a number (integer, long or double), a validation error string is returned.
        /// If MinWidth is larger than MaxWidth, a validation error string is returned.
        /// <para>Additionally, following checks (if the previously described wasn't triggered, i.e. validation string is still string.empty):</para>
        /// If MinWidth is zero, a validation error string is returned.
        /// If MinWidth is negative, a validation error string is returned.
        /// If MinWidth is larger than 30000 millimetres, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateMinWidth()
        {
            string validationString = string.Empty;

            long minWidthParsed;
            // Parsing is into long, so a decimal such as "10.5" fails and is reported as not a
            // number; NumberStyles.Any still accepts thousands separators, signs and surrounding
            // spaces.
            bool isValidNumeric = long.TryParse(MinWidth.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minWidthParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            long maxWidthParsed;
            // The parse result is ignored: if MaxWidth is not numeric it reads as 0, so any
            // positive MinWidth is then reported as larger than max.
            long.TryParse(MaxWidth.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxWidthParsed);

            // Each later check runs only while no earlier error was found, so at most one message
            // is returned and the order sets its priority.
            if (minWidthParsed > maxWidthParsed && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Min_Larger_Than_Max");
            }

            if (minWidthParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (minWidthParsed < 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }

            // The limit is 30000 in the same unit as the entered values, compared as a float;
            // 30000 itself passes, 30001 fails.
            if (minWidthParsed > 30000.0f && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Radiator_Dimension_TooLarge");
            }

            // Stored as well as returned so OnValidate can include this field in the overall error
            // flag.
            minWidthValidationErrors = validationString;
            return validationString;
        }

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.Rectangles)
        /// <para>Validation check:</para>
        /// If MaxWidth is not a number (integer, long or double), a validation error string is returned.
        /// If MaxWidth is smaller than MinWidth, a validation error string is returned.
        /// <para>Additionally, following checks (if the previously described wasn't triggered, i.e. validation string is still string.empty):</para>
        /// If MaxWidth is zero, a validation error string is returned.
        /// If MaxWidth is negative, a validation error string is returned.
        /// If MaxWidth is larger than 30000 millimetres, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateMaxWidth()
        {
            string validationString = string.Empty;

            long maxWidthParsed;
            bool isValidNumeric = long.TryParse(MaxWidth.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxWidthParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            long minWidthParsed;
            // A non-numeric MinWidth parses as 0 here, so the min-larger-than-max check can never
            // fire for it from this side.
            long.TryParse(MinWidth.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minWidthParsed);

            if (minWidthParsed > maxWidthParsed && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Min_Larger_Than_Max");
            }

            if (maxWidthParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (maxWidthParsed < 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }

            if (maxWidthParsed > 30000.0f && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Radiator_Dimension_TooLarge");
            }

            maxWidthValidationErrors = validationString;
            return validationString;
        }

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.Rectangles)
        /// <para>Validation check:</para>
        /// If the property "WidthStep" is not a number (integer, long or double), a validation error string is returned.
        /// If the property "WidthStep" is zero, a validation error string is returned.
        /// If the property "WidthStep" is negative, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateWidthStep()
        {
            string validationString = string.Empty;

            long widthStepParsed;
            bool isValidNumeric = long.TryParse(WidthStep.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out widthStepParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            // Zero is caught here first, so the next check only reports values below zero despite
            // using less-or-equal.
            if (widthStepParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (widthStepParsed <= 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }

            widthStepValidationErrors = validationString;
            return validationString;
        }

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.CodeStruct)
        /// <para>Validation check:</para>
        /// If MinHeight is not a number (integer, long or double), a validation error string is returned.
        /// If MinHeight is larger than MaxHeight, a validation error string is returned.
        /// <para>Additionally, following checks (if the previously described wasn't triggered, i.e. validation string is still string.empty):</para>
        /// If MinHeight is zero, a validation error string is returned.
        /// If MinHeight is negative, a validation error string is returned.
        /// If MinHeight is larger than 30000 millimetres, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateMinHeight()
        {
            string validationString = string.Empty;

            long minHeightParsed;
            bool isValidNumeric = long.TryParse(MinHeight.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minHeightParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            long maxHeightParsed;
            // An unparsable MaxHeight reads as 0, which makes any positive MinHeight fail the
            // min-larger-than-max check.
            long.TryParse(MaxHeight.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxHeightParsed);

            if (minHeightParsed > maxHeightParsed && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Min_Larger_Than_Max");
            }

            if (minHeightParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (minHeightParsed < 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }

            if (minHeightParsed > 30000.0f && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Radiator_Dimension_TooLarge");
            }

            minHeightValidationErrors = validationString;
            return validationString;
        }

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.Rectangles)
        /// <para>Validation check:</para>
        /// If MaxHeight is not a number (integer, long or double), a validation error string is returned.
        /// If MaxHeight is smaller than MinHeight, a validation error string is returned.
        /// <para>Additionally, following checks (if the previously described wasn't triggered, i.e. validation string is still string.empty):</para>
        /// If MaxHeight is zero, a validation error string is returned.
        /// If MaxHeight is negative, a validation error string is returned.
        /// If MaxHeight is larger than 30000 millimetres, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateMaxHeight()
        {
            string validationString = string.Empty;

            long maxHeightParsed;
            bool isValidNumeric = long.TryParse(MaxHeight.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out maxHeightParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            long minHeightParsed;
            // An unparsable MinHeight reads as 0 and so never triggers the min-larger-than-max
            // message here.
            long.TryParse(MinHeight.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out minHeightParsed);

            if (minHeightParsed > maxHeightParsed && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Min_Larger_Than_Max");
            }

            if (maxHeightParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (maxHeightParsed < 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }

            if (maxHeightParsed > 30000.0f && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Radiator_Dimension_TooLarge");
            }

            maxHeightValidationErrors = validationString;
            return validationString;
        }

        /// <summary>
        /// Validation of the properties of RectanglesRange (these properties belongs to MCDatabaseController.Models.Rectangles)
        /// <para>Validation check:</para>
        /// If the property "HeightStep" is not a number (integer, long or double), a validation error string is returned.
        /// If the property "HeightStep" is zero, a validation error string is returned.
        /// If the property "HeightStep" is negative, a validation error string is returned.
        /// </summary>
        /// <returns>
        /// A validation error string ("" if no errors are detected).
        /// </returns>
        public string ValidateHeightStep()
        {
            string validationString = string.Empty;

            long heightStepParsed;
            bool isValidNumeric = long.TryParse(HeightStep.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out heightStepParsed);
            if (!(isValidNumeric))
            {
                validationString = App.LocalStr("Tooltip_Input_Number");
            }

            // Zero gets its own message before the negative check, which then only sees values
            // below zero.
            if (heightStepParsed == 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Zero");
            }

            if (heightStepParsed <= 0 && validationString.Equals(string.Empty))
            {
                validationString = App.LocalStr("Tooltip_Value_Negative");
            }
            heightStepValidationErrors = validationString; 
            return validationString;
        }


        /// <summary>
        /// If all values of the RectangleRange are empty then all error strings also become empty (and the corresponding red up-angled arrow disappears)
        /// <para>This function is called from OnValidate, which otherwise runs the individual validate functions</para>
        /// </summary>
        /// <returns>
        /// True: if all RectangleRange- properties are empty
        /// <para></para>
        /// False: if at least one RectangleRange- property is NOT empty
        /// </returns>
        public bool IsEmptyRange()
        {
            // Every field must be exactly empty; a single space in any of them makes the range
            // count as non-empty.
            if (MinWidth.Equals(String.Empty) && MaxWidth.Equals(String.Empty) && WidthStep.Equals(String.Empty) &&
                MinHeight.Equals(String.Empty) && MaxHeight.Equals(String.Empty) && HeightStep.Equals(String.Empty))
            {
                minHeightValidationErrors = String.Empty;
                maxHeightValidationErrors = String.Empty;
                heightStepValidationErrors = String.Empty;
                minWidthValidationErrors = String.Empty;
                maxWidthValidationErrors = String.Empty;
                widthStepValidationErrors = String.Empty;


                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This function is where the actual validation occurs, its triggered from a change in a value in the DataGrid
        /// The other range properties are notified as well so that their validation is refreshed
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            // Only the requested field is validated; the other fields' stored errors are reused
            // for the overall flag.
            string validationString = String.Empty;

            // A range no longer in the product's list is not validated at all and all its stored
            // errors are cleared so it cannot hold the summary flag.
            if (CodeStructVariantVM.CodeStructProduct.RectangleRangeList.Contains(RectangleRange))
            {
                if (!IsEmptyRange())
                {
                    if (propertyName.Equals("MinWidth"))
                    {
                        validationString = ValidateMinWidth();
                        // Notifying the other five fields makes the UI revalidate them, since a
                        // change to one bound (for example min) can create or clear an error on
                        // another (max).
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MaxWidth");
                            NotifyPropertyChanged("WidthStep");
                            NotifyPropertyChanged("MinHeight");
                            NotifyPropertyChanged("MaxHeight");
                            NotifyPropertyChanged("HeightStep");
                            isValidationRunning = false;
                        }
                    }
                    else if (propertyName.Equals("MaxWidth"))
                    {
                        validationString = ValidateMaxWidth();
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MinWidth");
                            NotifyPropertyChanged("WidthStep");
                            NotifyPropertyChanged("MinHeight");
                            NotifyPropertyChanged("MaxHeight");
                            NotifyPropertyChanged("HeightStep");
                            isValidationRunning = false;
                        }
                    }
                    else if (propertyName.Equals("WidthStep"))
                    {
                        validationString = ValidateWidthStep();
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MinWidth");
                            NotifyPropertyChanged("MaxWidth");
                            NotifyPropertyChanged("MinHeight");
                            NotifyPropertyChanged("MaxHeight");
                            NotifyPropertyChanged("HeightStep");
                            isValidationRunning = false;
                        }
                    }
                    else if (propertyName.Equals("MinHeight"))
                    {
                        validationString = ValidateMinHeight();
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MinWidth");
                            NotifyPropertyChanged("MaxWidth");
                            NotifyPropertyChanged("WidthStep");
                            NotifyPropertyChanged("MaxHeight");
                            NotifyPropertyChanged("HeightStep");
                            isValidationRunning = false;
                        }
                    }
                    else if (propertyName.Equals("MaxHeight"))
                    {
                        validationString = ValidateMaxHeight();
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MinWidth");
                            NotifyPropertyChanged("MaxWidth");
                            NotifyPropertyChanged("WidthStep");
                            NotifyPropertyChanged("MinHeight");
                            NotifyPropertyChanged("HeightStep");
                            isValidationRunning = false;
                        }
                    }
                    else if (propertyName.Equals("HeightStep"))
                    {
                        validationString = ValidateHeightStep();
                        if (!isValidationRunning)
                        {
                            isValidationRunning = true;
                            NotifyPropertyChanged("MinWidth");
                            NotifyPropertyChanged("MaxWidth");
                            NotifyPropertyChanged("WidthStep");
                            NotifyPropertyChanged("MinHeight");
                            NotifyPropertyChanged("MaxHeight");
                            isValidationRunning = false;
                        }
                    }
                }
                else
                {
                    // A blank range returns no error, but the other fields are still notified so
                    // their previous error markers are cleared.
                    validationString = string.Empty;
                    if (!isValidationRunning)
                    {
                        isValidationRunning = true;
                        NotifyPropertyChanged("MinWidth");
                        NotifyPropertyChanged("MaxWidth");
                        NotifyPropertyChanged("WidthStep");
                        NotifyPropertyChanged("MinHeight");
                        NotifyPropertyChanged("MaxHeight");
                        NotifyPropertyChanged("HeightStep");
                        isValidationRunning = false;
                    }
                    
                }
            }
            else
            {
                minWidthValidationErrors = String.Empty;
                maxWidthValidationErrors = String.Empty;
                widthStepValidationErrors = String.Empty;
                maxHeightValidationErrors = String.Empty;
                minHeightValidationErrors = String.Empty;
                heightStepValidationErrors = String.Empty;
            }

            // Any non-empty stored error string across the six fields sets the flag; with all
            // empty the concatenation is empty and the flag is false.
            bool hasErrors = (String.Concat(minWidthValidationErrors, maxWidthValidationErrors, widthStepValidationErrors,
                    maxHeightValidationErrors, minHeightValidationErrors, heightStepValidationErrors)
                    != String.Empty);
            HasValidationErrors = hasErrors;

            // The variant summary is refreshed after every validation so it reflects the flag just
            // set.
            CodeStructVariantVM.CheckSummaryValidationErrors();

            return validationString;
        }

    }
}
