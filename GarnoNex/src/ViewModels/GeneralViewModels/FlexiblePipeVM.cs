/*
 * Backs one editable grid row of flexible-pipe data (Size, Length, EquivalentLength_mm) for a
 * pipe-series variant, and shows each model field as an invariant-culture string. Each setter
 * creates the model on the first non-empty input and stores the parsed value. It then compares all
 * the variant's rows with CheckCustomAttributeChanges to recompute the variant's change flag and
 * hands it to the shared CheckChanges. The two length setters also fill whichever length is still
 * -999 from the other. OnValidate checks only the edited field, and ValidationHandler merges the
 * three messages into IndependentRowError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class FlexiblePipeVM : BaseVM, IDataGridValidator
    {
        CheckChanges checkChanges;

        public FlexiblePipeVM(PipeSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges, FlexiblePipe flexiblePipe)
        {
            this.VariantVM = variantVm;
            this.checkChanges = checkChanges;
            this.FlexiblePipe = flexiblePipe;
        }

        public PipeSeriesAndFittingsVariantVM VariantVM { get; set; }

        public FlexiblePipe FlexiblePipe { get; set; }

        /// <summary>
        /// Holds the last message for each field. Each one is replaced only when OnValidate runs
        /// for that property.
        /// </summary>
        string sizeErrors;
        string lengthErrors;
        string equivalentLengthErrors;

        public string Size
        {
            get { return Convert.ToString(FlexiblePipe?.Size, CultureInfo.InvariantCulture); }
            set
            {
                // The first non-empty entry creates the model. The other two cells are notified
                // here so they rebind, and Size itself is notified at the end of the setter.
                if (FlexiblePipe == null && !string.IsNullOrEmpty(value))
                {
                    FlexiblePipe = new FlexiblePipe(0, 0, 0);
                    NotifyPropertyChanged("Length");
                    NotifyPropertyChanged("EquivalentLength_mm");
                }

                // Commas become dots. Int16 rejects a fractional entry such as "2,5", so Size is
                // left unchanged.
                if (value != null && Int16.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (FlexiblePipe != null)
                        FlexiblePipe.Size = result;
                }
                // Size takes no part in the length mirroring, so only the change check runs here.
                VariantVM.IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<FlexiblePipe[]>(CheckCustomAttributeChanges, "FlexiblePipe", VariantVM.FlexiblePipeVMs.Select(x => x.FlexiblePipe).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsFlexiblePipeChanges);

                NotifyPropertyChanged("Size");
            }
        }

        public string Length
        {
            get { return Convert.ToString(FlexiblePipe?.Length, CultureInfo.InvariantCulture); }
            set
            {
                if (FlexiblePipe == null && !string.IsNullOrEmpty(value))
                {
                    FlexiblePipe = new FlexiblePipe(0, 0, 0);
                    NotifyPropertyChanged("Size");
                    NotifyPropertyChanged("EquivalentLength_mm");
                }

                if (value != null && float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (FlexiblePipe != null)
                        FlexiblePipe.Length = result;
                }

                // Runs after the value is stored. For example, typing "3,2" into Length while
                // EquivalentLength_mm is -999 also sets EquivalentLength_mm to 3.2 before the
                // change check reads the row.
                SetEqualValuesIfAnotherMissing();
                VariantVM.IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<List<FlexiblePipe>>(CheckCustomAttributeChanges, "FlexiblePipe", VariantVM.FlexiblePipeVMs.Select(x => x.FlexiblePipe).ToList());
                checkChanges.CheckOverallChanges(VariantVM.IsFlexiblePipeChanges);

                NotifyPropertyChanged("Length");
            }
        }

        public string EquivalentLength_mm
        {
            get { return Convert.ToString(FlexiblePipe?.EquivalentLength_mm, CultureInfo.InvariantCulture); }
            set
            {
                if (FlexiblePipe == null && !string.IsNullOrEmpty(value))
                {
                    FlexiblePipe = new FlexiblePipe(0, 0, 0);
                    NotifyPropertyChanged("Size");
                    NotifyPropertyChanged("Length");
                }

                if (value != null && float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (FlexiblePipe != null)
                        FlexiblePipe.EquivalentLength_mm = result;
                }

                SetEqualValuesIfAnotherMissing();
                VariantVM.IsFlexiblePipeChanges = checkChanges.RunCustomAttributeChangeCheck<List<FlexiblePipe>>(CheckCustomAttributeChanges, "FlexiblePipe", VariantVM.FlexiblePipeVMs.Select(x => x.FlexiblePipe).ToList());
                checkChanges.CheckOverallChanges(VariantVM.IsFlexiblePipeChanges);

                NotifyPropertyChanged("EquivalentLength_mm");
            }
        }

        /// <summary>
        /// The joined message for the row, written by ValidationHandler.
        /// </summary>
        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Returns true when Size, Length or EquivalentLength_mm differs, using exact equality on
        /// the floats.
        /// </summary>
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
        {
            var source = (FlexiblePipe)sourceValue;
            var compare = (FlexiblePipe)compareValue;

            if (source.Size == compare.Size &&
                source.Length == compare.Length &&
                source.EquivalentLength_mm == compare.EquivalentLength_mm)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// All three stored messages are passed to the join without the containment check that
        /// EquivalentLengthVM uses.
        /// </summary>
        public void ValidationHandler()
        {
            string validationErrors = string.Empty;

            MCCommonUtils.JoinStringsWithCR(ref validationErrors, sizeErrors);
            MCCommonUtils.JoinStringsWithCR(ref validationErrors, lengthErrors);
            MCCommonUtils.JoinStringsWithCR(ref validationErrors, equivalentLengthErrors);

            IndependentRowError = validationErrors;
            VariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Compares the formatted strings rather than the model values, so two rows whose models
        /// are both null compare equal as empty strings.
        /// </summary>
        public bool IsValueEqual(FlexiblePipeVM compareValue)
        {
            return this.Size == compareValue.Size && this.Length == compareValue.Length && this.EquivalentLength_mm == compareValue.EquivalentLength_mm;
        }

        /// <summary>
        /// Only the property named by propertyName is re-checked. The other fields keep their last
        /// messages, which the join still includes. An unknown name checks nothing but still
        /// rebuilds the row message, and errors surface through IndependentRowError, not the return
        /// value.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string validationErrors;

            switch (propertyName)
            {
                case "Size":
                    // Only negative values are rejected, so 0 is accepted here, and an unparsable
                    // value reads as 0 and passes.
                    Int16.TryParse(Size, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var size);
                    validationErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(size, ""));
                    sizeErrors = validationErrors;
                    break;
                case "Length":
                    float.TryParse(Length, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var length);
                    validationErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(length, ""));
                    lengthErrors = validationErrors;
                    break;
                case "EquivalentLength_mm":
                    float.TryParse(EquivalentLength_mm, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var equivalentLengthMm);
                    validationErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(equivalentLengthMm, ""));
                    equivalentLengthErrors = validationErrors;
                    break;
                default:
                    break;
            }
            ValidationHandler();
            return string.Empty;
        }

        /// <summary>
        /// -999 marks a missing length. If exactly one of the two lengths is -999, it is copied
        /// from the other; for example, Length 1.5 with EquivalentLength_mm -999 gives both 1.5. If
        /// both are -999, or neither is, nothing changes.
        /// </summary>
        private void SetEqualValuesIfAnotherMissing()
        {
            if (FlexiblePipe.EquivalentLength_mm != -999 && FlexiblePipe.Length == -999)
            {
                FlexiblePipe.Length = FlexiblePipe.EquivalentLength_mm;
                NotifyPropertyChanged("Length");
            }
            if (FlexiblePipe.Length != -999 && FlexiblePipe.EquivalentLength_mm == -999)
            {
                FlexiblePipe.EquivalentLength_mm = FlexiblePipe.Length;
                NotifyPropertyChanged("EquivalentLength_mm");
            }
        }
    }
}
