/*
 * Shows the variant's "kLwcorr" attribute as text and derives seven read-only correction strings
 * from it, one per fixed frequency factor between 0.1 and 1.5. KLwcorrAsFloat reads the attribute
 * and returns -999 when it is missing or null. DefineCorrectionValue scales that reading by the
 * logarithm of a factor and passes the -999 marker through unchanged. The M properties turn that
 * result into a one-decimal string, or an empty string when there is no value. Writing KLwcorr
 * stores the parsed number, runs the change check, and raises notifications for itself and every M
 * property, because the M properties have no setters and refresh only then.
 */
using MCDatabaseController.Models;
using System;
using System.Globalization;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class KlwcorrVM : BaseVM
    {
        public KlwcorrVM(VariantViewModels.GeneralVentilationVariantVM generalVentilationVariantVM, CheckChanges checkChanges)
        {
            GeneralVentilationVariantVM = generalVentilationVariantVM;
            CheckChanges = checkChanges;
        }

        /// <summary>
        /// Reference to GeneralVentilationVariantViewModel
        /// </summary>
        public VariantViewModels.GeneralVentilationVariantVM GeneralVentilationVariantVM { get; set; }

        /// <summary>
        /// CheckChanges instance
        /// </summary>
        public CheckChanges CheckChanges { get; set; }

        /// <summary>
        /// Each M property differs only in the factor it passes, for example 0.1 here and 1.5 for
        /// M215.
        /// </summary>
        public string M201
        {
            get
            {
                var value = DefineCorrectionValue(0.1);

                // The -999 marker from DefineCorrectionValue means kLwcorr is unset, so the field
                // shows blank instead of a number.
                if (value == -999d)
                {
                    return string.Empty;
                }

                // The value is rounded to one decimal in the current culture, and any comma
                // decimal separator is turned into a dot. For example, -3.0103 becomes "-3" or
                // "-3.0" depending on the culture's formatting, and never "-3,0".
                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M202
        {
            get
            {
                var value = DefineCorrectionValue(0.2);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M204
        {
            get
            {
                var value = DefineCorrectionValue(0.4);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M205
        {
            get
            {
                var value = DefineCorrectionValue(0.5);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M206
        {
            get
            {
                var value = DefineCorrectionValue(0.6);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M210
        {
            get
            {
                var value = DefineCorrectionValue(1);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string M215
        {
            get
            {
                var value = DefineCorrectionValue(1.5);

                if (value == -999d)
                {
                    return string.Empty;
                }

                var roundedValue = Math.Round(value, 1).ToString().Replace(",", ".");
                roundedValue = $"{roundedValue:0.#}";

                return roundedValue;
            }
        }

        public string KLwcorr
        {
            get
            {
                // A missing attribute or a null value both fall through to the empty string.
                if (GeneralVentilationVariantVM.Variant.TryGetAttribute("kLwcorr", out var kLwcorrAttr))
                {
                    var valueObject = kLwcorrAttr.GetValue<object>();

                    if (valueObject != null)
                    {
                        // This unboxing cast needs the stored object to be exactly a boxed float.
                        var value = (float)valueObject;
                        var roundedValue = Math.Round((double)value, 1).ToString().Replace(",", ".");
                        roundedValue = $"{roundedValue:0.#}";

                        return roundedValue;
                    }
                }

                return string.Empty;
            }
            set
            {
                // Commas are turned into dots before parsing with invariant culture, so "1,25" and
                // "1.25" both parse as 1.25.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out var floatValue))
                {
                    // The stored value keeps four decimals, while the getter displays only one.
                    floatValue = (float)Math.Round((double)floatValue, 4);
                    object valueObject = floatValue;
                    GeneralVentilationVariantVM.Variant.SetAttributeValueAccordingToAttributeType("kLwcorr", valueObject);
                }
                else
                {
                    // Any text that does not parse, including an empty string, removes the
                    // attribute value, so every M property then reads as blank.
                    GeneralVentilationVariantVM.Variant.ClearAttributeSafe("kLwcorr");
                }

                // This uses the main view model's CheckChanges instance, not the CheckChanges
                // property of this class.
                if (!GeneralVentilationVariantVM.MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    GeneralVentilationVariantVM.MainVM.CheckChanges.CheckAttributeChanges();
                }

                // All M properties derive from kLwcorr, so each one must be announced here or
                // bound views keep showing stale corrections.
                NotifyPropertyChanged("KLwcorr");
                NotifyPropertyChanged("M201");
                NotifyPropertyChanged("M202");
                NotifyPropertyChanged("M204");
                NotifyPropertyChanged("M205");
                NotifyPropertyChanged("M206");
                NotifyPropertyChanged("M210");
                NotifyPropertyChanged("M215");

                // Runs last so the button state is judged against the value that was just stored
                // or cleared.
                GeneralVentilationVariantVM.CheckIfVentilationButtonsEnabled();
            }
        }

        public float KLwcorrAsFloat
        {
            get
            {
                // -999 is the "unset" marker that DefineCorrectionValue and the M getters test
                // for.
                var kLwCorrDefaultValue = -999f;

                if (GeneralVentilationVariantVM.Variant.TryGetAttribute("kLwcorr", out var kLwcorrAttr))
                {
                    var valueObject = kLwcorrAttr.GetValue<object>();

                    if (valueObject != null)
                    {
                        kLwCorrDefaultValue = (float)valueObject;
                    }
                }

                return kLwCorrDefaultValue;
            }
        }

        /// <summary>
        /// Computes kLwCorr / 3 * 10 * log10(frequency). With kLwCorr = 3, a factor of 0.1 gives 1
        /// * 10 * -1 = -10, and a factor of 1 gives 0. Factors below 1 give negative corrections
        /// when kLwCorr is positive.
        /// </summary>
        private double DefineCorrectionValue(double frequency)
        {
            double kLwCorr = KLwcorrAsFloat;

            // The float -999f widens exactly to -999d, so this comparison does detect the unset
            // marker.
            if (kLwCorr != -999d)
            {
                var correctionValue = kLwCorr / 3 * 10 * Math.Log10(frequency);
                return correctionValue;
            }
            else
            {
                return -999d;
            }
        }
    }
}
