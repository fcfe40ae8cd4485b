/*
 * Adapts one fitting parameter record into display strings for a data grid row, and writes edited
 * weight back to the record and to the owning variant view model. Every numeric field uses -999 to
 * mean "no value", and that shows as an empty cell. Weight is the only editable field. When the
 * view validates it, OnValidate records any negative-weight message, and ValidationHandler turns
 * it into the row error before asking the variant view model to recount its summary errors. A
 * static helper compares a stored record with an edited one to decide whether anything changed.
 */
using System.Globalization;
using System.Text;
using MCDatabaseController.Models;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using OverridedMagiQpd = MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;
using MCDatabaseValidator;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// A grid row for one fitting parameter; it reports its errors through IndependentRowError
    /// rather than per cell.
    /// </summary>
    public class FittingParametersVM : BaseVM, IDataGridValidator
    {
        private bool isValidationRunning = false;
        private CheckChanges checkChanges;
        private string weightErrors;

        public FittingParametersVM(PipeSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges, FittingParameters fittingParameterValue)
        {
            VariantVM = variantVm;
            this.checkChanges = checkChanges;
            FittingParameterValue = fittingParameterValue;
        }

        /// <summary>
        /// Contains the menu FittingParameter fields.
        /// </summary>
        public OverridedMagiQpd.FittingParameters FittingParameterValue { get; set; }
        public PipeSeriesAndFittingsVariantVM VariantVM { get; set; }

        #region Column visibilities

        /// <summary>
        /// Determines, because Connection -control, if fittingparameter has Diameter1.
        /// </summary>
        public bool Diameter1ColumnVisible { get { return Diameter1 != "0"; } }

        /// <summary>
        /// Determines, because Connection -control, if fittingparameter has Diameter2.
        /// </summary>
        public bool Diameter2ColumnVisible { get { return Diameter2 != "0"; } }

        /// <summary>
        /// Determines, because Connection -control, if fittingparameter has Diameter3.
        /// </summary>
        public bool Diameter3ColumnVisible { get { return Diameter3 != "0"; } }

        /// <summary>
        /// Determines, because Connection -control, if fittingparameter has Diameter4.
        /// </summary>
        public bool Diameter4ColumnVisible { get { return Diameter4 != "0"; } }

        /// <summary>
        /// Determines, because Connection -control, if fittingparameter has Angle.
        /// </summary>
        public bool AngleColumnVisible { get { return Angle != "0"; } }
        #endregion

        #region Attributes

        /// <summary>
        /// Get ArticleNro from quickproduct.
        /// </summary>
        public string ArticleNro
        {
            get
            {
                // A missing record or a missing byte array both give an empty string; otherwise
                // the bytes are read as ASCII text.
                var result = string.Empty;
                if (FittingParameterValue != null && FittingParameterValue.ArticleNro != null)
                {
                    result = Encoding.ASCII.GetString(FittingParameterValue.ArticleNro);
                }
                return result;
            }
        }

        /// <summary>
        /// Get Diameter1 from quickproduct.
        /// </summary>
        public string Diameter1
        {
            get
            {
                var result = string.Empty;
                // The -999 sentinel gives an empty cell; other values use invariant culture, so
                // 12.5f shows as "12.5" whatever the user's locale. Diameter2 to Diameter4 and
                // Angle follow the same rule.
                if (FittingParameterValue != null && FittingParameterValue.Diameter1 != -999f)
                {
                    result = FittingParameterValue.Diameter1.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Get Diameter2 from quickproduct.
        /// </summary>
        public string Diameter2
        {
            get
            {
                var result = string.Empty;
                if (FittingParameterValue != null && FittingParameterValue.Diameter2 != -999f)
                {
                    result = FittingParameterValue.Diameter2.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Get Diameter3 from quickproduct.
        /// </summary>
        public string Diameter3
        {
            get
            {
                var result = string.Empty;
                if (FittingParameterValue != null && FittingParameterValue.Diameter3 != -999f)
                {
                    result = FittingParameterValue.Diameter3.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Get Diameter4 from quickproduct.
        /// </summary>
        public string Diameter4
        {
            get
            {
                var result = string.Empty;
                if (FittingParameterValue != null && FittingParameterValue.Diameter4 != -999f)
                {
                    result = FittingParameterValue.Diameter4.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Get Angle from quickproduct.
        /// </summary>
        public string Angle
        {
            get
            {
                var result = string.Empty;
                if (FittingParameterValue != null && FittingParameterValue.Angle != -999f)
                {
                    result = FittingParameterValue.Angle.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Get and set Weight from and to quickproduct and then update it to diagram.
        /// </summary>
        public string Weight
        {
            get
            {
                var result = string.Empty;
                // Same sentinel rule as the diameters, so a weight cleared through the setter
                // reads back as an empty string.
                if (FittingParameterValue != null && FittingParameterValue.Weight != -999f)
                {
                    result = FittingParameterValue.Weight.ToString(CultureInfo.InvariantCulture);
                }
                return result;
            }
            set
            {
                // Typing a weight into a row that has no record creates one, so the value below
                // has somewhere to go; empty or null input never creates a record.
                if (FittingParameterValue == null && !string.IsNullOrEmpty(value))
                {
                    FittingParameterValue = new OverridedMagiQpd.FittingParameters();
                    NotifyPropertyChanged("Weight");
                }
                // Clearing the cell stores the -999 sentinel, which the getter shows as empty
                // again.
                if (value != null && value.Equals(string.Empty))
                {
                    if (FittingParameterValue != null) FittingParameterValue.Weight = -999f;
                }
                else
                {
                    float t;
                    // Commas become dots, so "2,5" parses as 2.5 under invariant culture; text
                    // that does not parse leaves the stored weight as it was.
                    if (value != null && float.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out t))
                    {
                        if (FittingParameterValue != null) FittingParameterValue.Weight = t;
                    }
                }

                // The variant view model is updated before the notification, so the view rereads
                // the stored value; after rejected text the cell shows the old weight again.
                VariantVM.UpdateFittingParameterValue();
                NotifyPropertyChanged("Weight");
            }
        }

        /// <summary>
        /// String to validate input errors.
        /// </summary>
        public string IndependentRowError
        {
            get => PropertyValue<string>();
            set => SetPropertyValue(value);
        }

        /// <inheritdoc />
        public void ValidateByClass()
        {
        }

        /// <inheritdoc />
        public void ValidationHandler()
        {
            var errorString = string.Empty;

            // Because errorString starts empty and "" contains "", an empty weightErrors is never
            // joined; a non-empty message is added once.
            if (weightErrors != null && !errorString.Contains(weightErrors)) MCCommonUtils.JoinStringsWithCR(ref errorString, weightErrors);

            IndependentRowError = errorString;
            // Lets the owning variant refresh its summary after this row's error text changes.
            VariantVM.CheckSummaryValidationErrors();
        }

        /// <inheritdoc />
        protected override string OnValidate(string propertyName)
        {
            var validationErrors = string.Empty;

            // Validates the displayed string, not raw input: an empty weight fails to parse and
            // leaves value at 0, which passes the negative check; -3 gives a negative-value
            // message.
            float.TryParse(Weight, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var value);
            validationErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(value));
            // Kept in a field so ValidationHandler can build the row error from it after this
            // call.
            weightErrors = validationErrors;
            ValidateByClass();
            ValidationHandler();
            return validationErrors;
        }

        /// <summary>
        /// Check FittingParameter changes by comparing current FittingParameter value to new FittingParameter value.
        /// </summary>
        /// <param name="sourceValue">Current attribute value</param>
        /// <param name="compareValue">New attribute value.</param>
        /// <returns></returns>
        public static bool CheckFittingParameterChanges(object sourceValue, object compareValue)
        {
            // Source-value and compare-value values
            if (sourceValue == null || compareValue == null) return false;

            // Compare object to FittingParameter. Returns true because there is a change.
            var sourceFittingParameter = (CFittingParameters)sourceValue;
            // Both arguments must be these two concrete types, or the casts throw
            // InvalidCastException; null for either argument returns false before any cast.
            var compareFittingParameter = (FittingParameters)compareValue;

            // Numeric fields are compared exactly as floats, so two sentinel values count as
            // equal.
            if (sourceFittingParameter.Diameter1 != compareFittingParameter.Diameter1) return true;
            if (sourceFittingParameter.Diameter2 != compareFittingParameter.Diameter2) return true;
            if (sourceFittingParameter.Diameter3 != compareFittingParameter.Diameter3) return true;
            if (sourceFittingParameter.Diameter4 != compareFittingParameter.Diameter4) return true;
            if (sourceFittingParameter.Angle != compareFittingParameter.Angle) return true;
            if (sourceFittingParameter.Weight != compareFittingParameter.Weight) return true;
            // Article numbers are compared only when both are present, so a number that exists on
            // just one side does not count as a change.
            if (sourceFittingParameter.ArticleNro != null && compareFittingParameter.ArticleNro != null)
            {
                var source = Encoding.ASCII.GetString(sourceFittingParameter.ArticleNro);
                var compare = Encoding.ASCII.GetString(compareFittingParameter.ArticleNro);
                if (!source.Equals(compare)) return true;
            }

            // If we are here, nothing was changed. Return false.
            return false;
        }
        #endregion
    }
}
