/*
 * Backs one editable grid row of equivalent-length data (DN1, DN2, Leqv1, Leqv2) for a pipe-series
 * variant, and shows each model field as an invariant-culture string. Every setter runs the same
 * sequence. It creates the model on the first non-empty input, parses and stores the value, and
 * asks the owning variant to refresh its equivalent lengths. It then compares all the variant's
 * rows with CheckCustomAttributeChanges to recompute the variant's change flag, and hands that
 * flag to the shared CheckChanges. OnValidate checks the whole row according to the variant's
 * fitting type, and ValidationHandler merges the per-field messages into IndependentRowError.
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
    public class EquivalentLengthVM : BaseVM, IDataGridValidator
    {
        /// <summary>
        /// The variant-level change flag is passed to this tracker after every edit of every row.
        /// </summary>
        CheckChanges checkChanges;

        public EquivalentLengthVM(PipeSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges, EquivalentLength equivalentLength)
        {
            // The variant is kept so that each edit can refresh it, and so validation can read its
            // fitting-type flags (IsTBranch, IsReduction, IsElbow, IsPipeJointType).
            this.VariantVM = variantVm;
            this.checkChanges = checkChanges;
            this.EquivalentLength = equivalentLength;
        }

        public PipeSeriesAndFittingsVariantVM VariantVM { get; set; }

        public EquivalentLength EquivalentLength { get; set; }

        /// <summary>
        /// Holds the last message OnValidate produced for each field. It stays null until
        /// OnValidate assigns it, and an empty string means the field passed.
        /// </summary>
        string dn1Errors;
        string dn2Errors;
        string leqv1Errors;
        string leqv2Errors;

        public string DN1
        {
            // With no model, Convert.ToString receives null and returns an empty string, so a
            // blank row shows empty cells.
            get { return Convert.ToString(EquivalentLength?.DN1, CultureInfo.InvariantCulture); }
            set
            {
                // A blank row has no model yet. The first non-empty entry creates one and notifies
                // all four cells so they rebind to it.
                if (EquivalentLength == null && !string.IsNullOrEmpty(value))
                {
                    EquivalentLength = new EquivalentLength();
                    NotifyPropertyChanged("DN1");
                    NotifyPropertyChanged("DN2");
                    NotifyPropertyChanged("Leqv1");
                    NotifyPropertyChanged("Leqv2");
                }

                // Commas become dots, so "12,0" and "12.0" both store 12. Int16 still rejects a
                // fractional value such as "1,5", and any failed parse leaves the stored DN1
                // unchanged.
                if (value != null && Int16.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (EquivalentLength != null)
                        EquivalentLength.DN1 = result;
                }

                // This sequence runs on every set, even when parsing failed or the value was null,
                // so the variant and its change flag are always recomputed.
                VariantVM.UpdateEquivalentLength();
                // The change flag covers the whole variant: every row's model is sent to the
                // tracker, with CheckCustomAttributeChanges as the per-item comparer.
                VariantVM.IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<EquivalentLength[]>(CheckCustomAttributeChanges, "EquivalentLength", VariantVM.EquivalentLengthVMs.Select(x => x.EquivalentLength).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsEquivalentLengthChanges);

                NotifyPropertyChanged("DN1");
            }
        }

        public string DN2
        {
            get { return Convert.ToString(EquivalentLength?.DN2, CultureInfo.InvariantCulture); }
            set
            {
                if (EquivalentLength == null && !string.IsNullOrEmpty(value))
                {
                    EquivalentLength = new EquivalentLength();
                    NotifyPropertyChanged("DN1");
                    NotifyPropertyChanged("DN2");
                    NotifyPropertyChanged("Leqv1");
                    NotifyPropertyChanged("Leqv2");
                }

                if (value != null && Int16.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (EquivalentLength != null)
                        EquivalentLength.DN2 = result;
                }

                VariantVM.UpdateEquivalentLength();
                VariantVM.IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<EquivalentLength[]>(CheckCustomAttributeChanges, "EquivalentLength", VariantVM.EquivalentLengthVMs.Select(x => x.EquivalentLength).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsEquivalentLengthChanges);

                NotifyPropertyChanged("DN2");
            }
        }

        public string Leqv1
        {
            get { return Convert.ToString(EquivalentLength?.Leqv1, CultureInfo.InvariantCulture); }
            set
            {
                if (EquivalentLength == null && !string.IsNullOrEmpty(value))
                {
                    EquivalentLength = new EquivalentLength();
                    NotifyPropertyChanged("DN1");
                    NotifyPropertyChanged("DN2");
                    NotifyPropertyChanged("Leqv1");
                    NotifyPropertyChanged("Leqv2");
                }

                // Uses the same comma handling as DN1 but parses as float, so "0,75" stores 0.75.
                if (value != null && float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (EquivalentLength != null)
                        EquivalentLength.Leqv1 = result;
                }

                VariantVM.UpdateEquivalentLength();
                VariantVM.IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<List<EquivalentLength>>(CheckCustomAttributeChanges, "EquivalentLength", VariantVM.EquivalentLengthVMs.Select(x => x.EquivalentLength).ToList());
                checkChanges.CheckOverallChanges(VariantVM.IsEquivalentLengthChanges);

                NotifyPropertyChanged("Leqv1");
            }
        }

        public string Leqv2
        {
            get { return Convert.ToString(EquivalentLength?.Leqv2, CultureInfo.InvariantCulture); }
            set
            {
                if (EquivalentLength == null && !string.IsNullOrEmpty(value))
                {
                    EquivalentLength = new EquivalentLength();
                    NotifyPropertyChanged("DN1");
                    NotifyPropertyChanged("DN2");
                    NotifyPropertyChanged("Leqv1");
                    NotifyPropertyChanged("Leqv2");
                }

                if (value != null && float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                {
                    if (EquivalentLength != null)
                        EquivalentLength.Leqv2 = result;
                }

                VariantVM.UpdateEquivalentLength();
                VariantVM.IsEquivalentLengthChanges = checkChanges.RunCustomAttributeChangeCheck<List<EquivalentLength>>(CheckCustomAttributeChanges, "EquivalentLength", VariantVM.EquivalentLengthVMs.Select(x => x.EquivalentLength).ToList());
                checkChanges.CheckOverallChanges(VariantVM.IsEquivalentLengthChanges);

                NotifyPropertyChanged("Leqv2");
            }
        }

        /// <summary>
        /// The combined message for the whole row, which is written by ValidationHandler.
        /// </summary>
        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Returns true when any of the four fields differs. Equality is exact, so any difference
        /// at all in the float Leqv values counts as a change.
        /// </summary>
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
        {
            var source = (EquivalentLength)sourceValue;
            var compare = (EquivalentLength)compareValue;

            if (source.DN1 == compare.DN1 &&
                source.DN2 == compare.DN2 &&
                source.Leqv1 == compare.Leqv1 &&
                source.Leqv2 == compare.Leqv2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the row message from the four stored field errors. DN1's text is always passed to
        /// the join. The others are added only when non-null and not already contained in the text,
        /// so an empty message is skipped and identical wording from two fields appears once.
        /// </summary>
        public void ValidationHandler()
        {
            string validationErrors = string.Empty;

            MCCommonUtils.JoinStringsWithCR(ref validationErrors, dn1Errors);
            if (dn2Errors != null && !validationErrors.Contains(dn2Errors))
                MCCommonUtils.JoinStringsWithCR(ref validationErrors, dn2Errors);
            if (leqv1Errors != null && !validationErrors.Contains(leqv1Errors))
                MCCommonUtils.JoinStringsWithCR(ref validationErrors, leqv1Errors);
            if (leqv2Errors != null && !validationErrors.Contains(leqv2Errors))
                MCCommonUtils.JoinStringsWithCR(ref validationErrors, leqv2Errors);

            IndependentRowError = validationErrors;
            // After every row update the variant re-aggregates, so its summary reflects this row's
            // latest messages.
            VariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Ignores propertyName and re-validates the whole row, because DN1 is checked against DN2
        /// and the fitting type decides which fields apply. It always returns an empty string, and
        /// errors reach the view through IndependentRowError.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            // A row that counts as empty for its fitting type has all four messages cleared.
            if (IsValuesZero())
            {
                dn1Errors = string.Empty;
                dn2Errors = string.Empty;
                leqv1Errors = string.Empty;
                leqv2Errors = string.Empty;
            }
            else
            {
                string validationErrorsDN = string.Empty;
                // Parses the getter's invariant text back into a number; a blank or unparsable
                // value ends up as 0 and is caught by the zero check. Each later check runs only
                // when the earlier ones returned no message, so a field keeps at most one message.
                Int16.TryParse(DN1, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var dn1Value);
                validationErrorsDN = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(dn1Value, ""));
                if (validationErrorsDN.Equals(string.Empty))
                {
                    validationErrorsDN = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(dn1Value, ""));
                }
                // Reductions and T-branches carry a second size, so DN1 is also checked against
                // DN2 with ValidateForDN1GreaterThanDN2, and that message is stored under DN1.
                if (validationErrorsDN.Equals(string.Empty) && (VariantVM.IsReduction || VariantVM.IsTBranch))
                {
                    Int16.TryParse(DN2, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var dn2Value);
                    validationErrorsDN = ValidationUtils.GetValidationError(GeneralValidations.ValidateForDN1GreaterThanDN2(dn1Value, dn2Value, ""));
                }
                dn1Errors = validationErrorsDN;

                // DN2 is validated only for T-branches and reductions. For other types dn2Errors
                // is not reassigned here.
                if (VariantVM.IsTBranch || VariantVM.IsReduction)
                {
                    Int16.TryParse(DN2, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var dn2Value);
                    validationErrorsDN = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(dn2Value, ""));
                    if (validationErrorsDN.Equals(string.Empty))
                    {
                        validationErrorsDN = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(dn2Value, ""));
                    }
                    dn2Errors = validationErrorsDN;
                }

                string validationErrorsLeqv = string.Empty;
                // Leqv1 gets the same two checks as DN1 (negative, then zero) for every fitting
                // type.
                float.TryParse(Leqv1, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var leqv1Value);
                validationErrorsLeqv = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(leqv1Value, ""));
                if (validationErrorsLeqv.Equals(string.Empty))
                {
                    validationErrorsLeqv = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(leqv1Value, ""));
                }
                leqv1Errors = validationErrorsLeqv;

                // Leqv2 is checked only for T-branches. In IsValuesZero, reductions and elbows
                // instead expect it to be exactly 0.
                if (VariantVM.IsTBranch)
                {
                    float.TryParse(Leqv2, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var leqv2Value);
                    validationErrorsLeqv = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(leqv2Value, ""));
                    if (validationErrorsLeqv.Equals(string.Empty))
                    {
                        validationErrorsLeqv = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(leqv2Value, ""));
                    }
                    leqv2Errors = validationErrorsLeqv;
                }
            }

            ValidationHandler();
            return string.Empty;
        }

        /// <summary>
        /// Treats the row as empty for its fitting type. -999 counts as unset for most fields, but
        /// for reductions and elbows Leqv2 must be exactly 0. Pipe joints look only at DN1 and
        /// Leqv1. A variant that matches no fitting type always returns false.
        /// </summary>
        private bool IsValuesZero()
        {
            bool result = false;

            // A failed parse leaves 0, so blank cells count as unset. For example, a T-branch with
            // DN1 "-999", DN2 "", Leqv1 "0" and Leqv2 "-999" returns true.
            Int16.TryParse(DN1, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var dn1);
            Int16.TryParse(DN2, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var dn2);
            float.TryParse(Leqv1, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var leqv1);
            float.TryParse(Leqv2, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var leqv2);

            // The type checks are separate ifs that only ever set result to true, so if several
            // flags are set, a match under any one of them is enough.
            if (VariantVM.IsTBranch)
            {
                if ((dn1.Equals(0) || dn1.Equals(-999)) && (dn2.Equals(0) || dn2.Equals(-999)) && (leqv1.Equals(0) || leqv1.Equals(-999)) && (leqv2.Equals(0) || leqv2.Equals(-999)))
                {
                    result = true;
                }
            }
            if (VariantVM.IsReduction)
            {
                if ((dn1.Equals(0) || dn1.Equals(-999)) && (dn2.Equals(0) || dn2.Equals(-999)) && (leqv1.Equals(0) || leqv1.Equals(-999)) && (leqv2.Equals(0)))
                {
                    result = true;
                }
            }
            if (VariantVM.IsElbow)
            {
                if ((dn1.Equals(0) || dn1.Equals(-999)) && (leqv1.Equals(0) || leqv1.Equals(-999)) && (leqv2.Equals(0)))
                {
                    result = true;
                }
            }
            if (VariantVM.IsPipeJointType)
            {
                if ((dn1.Equals(0) || dn1.Equals(-999)) && (leqv1.Equals(0) || leqv1.Equals(-999)))
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
