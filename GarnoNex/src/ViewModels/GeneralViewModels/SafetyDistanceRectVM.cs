/*
 * Presents a variant's "SafetyDistanceRect" attribute, a list of seven floats, as bindable
 * properties: element 0 as a MultiplyCandidate choice and elements 1 to 6 as editable text. Text
 * setters parse the input and write only positive numbers, either into an existing seven-element
 * list or into a new zero-filled one, then run the shared change check and raise PropertyChanged.
 * OnValidate first checks every element for negative values and caches the message, then
 * ValidateByClass reads that cache and reports whether errors exist to the current variant view
 * model.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseValidator.Validators;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class SafetyDistanceRectVM : BaseVM
    {
        /// <summary>
        /// Used only by ValidateByClass, to reach the view model of the variant currently shown.
        /// </summary>
        private MainVM mainVM;
        private Variant variant;
        /// <summary>
        /// Re-entrancy guard for OnValidate, so the PropertyChanged it raises cannot start another
        /// notification while one is in progress.
        /// </summary>
        private bool isValidationRunning = false;
        /// <summary>
        /// Shared change tracker; every text setter calls it after an edit unless its
        /// IsDisableChangeChecking flag is set.
        /// </summary>
        private CheckChanges checkChanges;
        /// <summary>
        /// Holds the last message from ValidateSafetyDistanceRect, empty when valid; it stays null
        /// until that method has run once, so ValidateByClass depends on it having run first.
        /// </summary>
        private string safetyDistanceRectValidationErrors;

        public Variant Variant { get => variant; set => variant = value; }

        public SafetyDistanceRectVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }

        public MultiplyCandidate MultiplyCandidate
        {
            get
            {
                // Unlike the text getters, this one reads the attribute without a ContainsKey
                // check.
                List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                if (safetyDistance != null)
                {
                    // A list of any other length is treated as unset and yields Zero.
                    if (safetyDistance.Count == 7)
                    {
                        // The float is compared against integer case labels, so only exact 0, 1, 2
                        // or 3 match; for example 2.0 gives Two, while 2.5 falls to the default
                        // and gives Zero.
                        switch (safetyDistance[0])
                        {
                            case 0: return MultiplyCandidate.Zero;
                            case 1: return MultiplyCandidate.One;
                            case 2: return MultiplyCandidate.Two;
                            case 3: return MultiplyCandidate.Three;
                            default: return MultiplyCandidate.Zero;
                        }
                    }
                }
                return MultiplyCandidate.Zero;
            }
            set
            {
                // Selecting Zero writes nothing, so the stored element 0 keeps its previous
                // number; the notification below still makes bindings re-read the getter.
                if (value != MultiplyCandidate.Zero)
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        // A list whose length is not seven is left untouched.
                        if (safetyDistance.Count == 7)
                        {
                            safetyDistance[0] = (float)value;
                        }
                    }
                    else
                    {
                        // No list stored yet: a new one is built with all seven slots at 0 and
                        // only the chosen slot filled, so the other distances read back as "0".
                        List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                        newSafetyDistance[0] = (float)value;
                        variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                    }
                }

                // This setter raises the notification but does not call checkChanges, unlike the
                // six distance setters.
                NotifyPropertyChanged("MultiplyCandidate");
            }
        }

        public string DisFromBendRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Formatted with the current culture, so 2.5 may be shown as "2,5";
                            // the setter accepts both forms.
                            return safetyDistance[1].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Commas are turned into dots and the result is parsed with invariant rules, so
                // "2,5" and "2.5" both give 2.5; a string with both a grouping comma and a decimal
                // point, such as "1,000.5", becomes "1.000.5" and fails to parse.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    // Zero, negative and unparseable input are dropped without a write. Change
                    // checking and the notification still run, so the field shows the stored value
                    // again.
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            // An existing list of the wrong length is left as it is, and the input
                            // is discarded.
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[1] = realValue;
                            }
                        }
                        else
                        {
                            // Starts a fresh seven-slot list so that index 1 can be set, leaving
                            // the other six slots at 0.
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[1] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                // Runs after every edit attempt, including rejected ones, whenever checking is
                // enabled.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                // Raised last, so anything listening sees the value as stored after the write.
                NotifyPropertyChanged("DisFromBendRec");
            }
        }

        public string DisToBendRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Index 2. This property follows the same read rules as
                            // DisFromBendRec.
                            return safetyDistance[2].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Same parsing and positive-only rule as DisFromBendRec, applied to index 2.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[2] = realValue;
                            }
                        }
                        else
                        {
                            // A new zero-filled list is created when none exists; only index 2
                            // receives the input.
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[2] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("DisToBendRec");
            }
        }

        public string DisFromBranchRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Index 3, read with the same length and null checks as the other text
                            // getters.
                            return safetyDistance[3].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Same parsing and positive-only rule as DisFromBendRec, applied to index 3.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[3] = realValue;
                            }
                        }
                        else
                        {
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[3] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("DisFromBranchRec");
            }
        }

        public string DisToBranchRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Index 4 of the seven-element list.
                            return safetyDistance[4].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Same parsing and positive-only rule as DisFromBendRec, applied to index 4.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[4] = realValue;
                            }
                        }
                        else
                        {
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[4] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("DisToBranchRec");
            }
        }

        public string DisToATRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Index 5 of the seven-element list.
                            return safetyDistance[5].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Same parsing and positive-only rule as DisFromBendRec, applied to index 5.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[5] = realValue;
                            }
                        }
                        else
                        {
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[5] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("DisToATRec");
            }
        }

        public string DisToOtherCompRec
        {
            get
            {
                if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
                {
                    List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                    if (safetyDistance != null)
                    {
                        if (safetyDistance.Count == 7)
                        {
                            // Index 6, the last slot of the seven-element list.
                            return safetyDistance[6].ToString();
                        }
                    }
                }
                return string.Empty;
            }
            set
            {
                // Same parsing and positive-only rule as DisFromBendRec, applied to index 6.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float realValue))
                {
                    if (realValue > 0)
                    {
                        List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                        if (safetyDistance != null)
                        {
                            if (safetyDistance.Count == 7)
                            {
                                safetyDistance[6] = realValue;
                            }
                        }
                        else
                        {
                            List<float> newSafetyDistance = Enumerable.Repeat(0f, 7).ToList();
                            newSafetyDistance[6] = realValue;
                            variant.Attributes["SafetyDistanceRect"].SetValue(newSafetyDistance);
                        }
                    }
                }
                // Like the other distance setters, this runs whether or not the input was stored.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("DisToOtherCompRec");
            }
        }

        /// <summary>
        /// Returns the first negative-value message among the stored distances, or an empty string,
        /// and caches it for ValidateByClass.
        /// </summary>
        public string ValidateSafetyDistanceRect()
        {
            string result = string.Empty;

            // A missing attribute or a null list counts as valid and gives an empty result.
            if (variant.Attributes.ContainsKey("SafetyDistanceRect"))
            {
                List<float> safetyDistance = variant.Attributes["SafetyDistanceRect"].GetValue<List<float>>();
                if (safetyDistance != null)
                {
                    // Checks every element, including index 0, and does not look at the list's
                    // length; for example, with [1, 5, -2, 3] the scan stops at -2 and later
                    // values are not checked.
                    foreach (float dis in safetyDistance)
                    {
                        string error = GarnoNex.Utils.ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(dis, string.Empty));
                        if (!string.IsNullOrEmpty(error))
                        {
                            result = error;
                            // Only the first error is kept, so one message covers the whole list.
                            break;
                        }
                    }
                }
            }
            // Cached before returning, so ValidateByClass sees the same outcome as the caller.
            safetyDistanceRectValidationErrors = result;
            return result;
        }

        /// <summary>
        /// Pushes this view model's error state up to the variant level; it reads the cached
        /// message, so ValidateSafetyDistanceRect must have run before it.
        /// </summary>
        public void ValidateByClass()
        {
            var errorsExist = !safetyDistanceRectValidationErrors.Equals(string.Empty);
            // A hard cast, so the current variant view model must implement ISafetyDistanceDevice;
            // otherwise an InvalidCastException is thrown.
            ISafetyDistanceDevice safetyDistance = (ISafetyDistanceDevice)mainVM.CurrentProductVM.CurrentVariantVM;
            // The flag is set before the summary check runs, so the summary sees this result.
            safetyDistance.IsSafetyDistanceRectValidationErrors = errorsExist;
            safetyDistance.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Runs the list validation, re-raises PropertyChanged for the property once under the
        /// guard, and then updates the variant-level summary.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string error = string.Empty;

            if (propertyName.Equals(propertyName))
            {
                error = ValidateSafetyDistanceRect();
                // If raising the notification leads back into OnValidate, the nested call still
                // validates but skips the notification, which stops an endless loop.
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged(propertyName);
                    isValidationRunning = false;
                }
            }

            // Runs after the validation above, which filled the cache it reads.
            ValidateByClass();
            return error;
        }
    }
}
