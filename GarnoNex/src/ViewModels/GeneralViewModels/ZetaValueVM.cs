/*
 * Exposes one grid row of zeta coefficients as strings and keeps the wrapped ZetaValue, the
 * variant's change flags and the row's validation message in step with each edit. Each column
 * setter parses the text, stores it in ZetaValue (or -999 when cleared), and then calls the parent
 * variant's UpdateZetaValue. It then recomputes the variant's zeta change flag by comparing every
 * row's ZetaValue with the stored records through the static CheckCustomAttributeChanges.
 * OnValidate first asks IsValuesZero whether the row has any coefficient for the variant's fitting
 * kinds. It then fills the per-column error fields, and ValidationHandler merges them into
 * IndependentRowError and refreshes the variant summary.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One grid row of zeta coefficients for a nominal size, holding a column per coefficient code.
    /// Edits write straight into the wrapped ZetaValue, and validation and change tracking run per
    /// row.
    /// </summary>
    public class ZetaValueVM: BaseVM, IDataGridValidator
    {
        #region "Variables"
        /// <summary>
        /// Set once by the constructor and used by every column setter. It runs the list comparison
        /// and the overall unsaved check; nothing in this class replaces it.
        /// </summary>
        private CheckChanges checkChanges;
        /// <summary>
        /// Per-column error texts, written only by OnValidate and read only by ValidationHandler.
        /// They hold null until the first validation, and the null checks in ValidationHandler skip
        /// them until then.
        /// </summary>
        private string dnErrors;
        private string w90Errors;
        private string w45Errors;
        private string taErrors;
        private string tdErrors;
        private string tgErrors;
        private string tvaErrors;
        private string tvdErrors;
        private string tvgErrors;
        private string wsErrors;
        private string wsaErrors;
        private string wsdErrors;
        private string stvErrors;
        private string kErrors;
        private string kstErrors;
        private string epdErrors;
        private string redErrors;
        #endregion

        /// <summary>
        /// The variant view model supplies the row list and the kind flags used by validation.
        /// checkChanges is shared to compute the unsaved state. zetaValue may be null for a blank
        /// row.
        /// </summary>
        public ZetaValueVM(PipeSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges, ZetaValue zetaValue)
        {
            // No argument is checked. variantVm must not be null, because every setter, OnValidate
            // and IsValuesZero dereference VariantVM.
            VariantVM = variantVm;
            this.checkChanges = checkChanges;
            ZetaValue = zetaValue;
        }

        /// <summary>
        /// Read by the setters for the row list and the zeta change flag. Validation reads the
        /// fitting-kind flags IsElbow, IsPipeJointType, IsReduction, IsTBranch and IsOtherType from
        /// it.
        /// </summary>
        public PipeSeriesAndFittingsVariantVM VariantVM { get; set; }
        /// <summary>
        /// The model the columns read and write. It stays null for a blank row until the first
        /// non-empty cell entry creates one. The change check reads it back through
        /// VariantVM.ZetaValueVMs.
        /// </summary>
        public ZetaValue ZetaValue { get; set; }


        /// <summary>
        /// Nominal size as text. The value -999 marks "not set" and shows as an empty cell.
        /// </summary>
        public string DN
        {
            get
            {
                string result = string.Empty;
                // Only the exact value -999 is hidden. A stored 0 shows as "0" and a stored 50 as
                // "50", so zero never looks like an empty cell.
                if (ZetaValue != null && ZetaValue.DN != -999) result = ZetaValue.DN.ToString();
                return result;
            }
            set
            {
                // The first non-empty entry on a blank row creates its ZetaValue so the value has
                // a place to go. Empty input on a blank row creates nothing.
                if (ZetaValue==null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    // The cell is notified here and again at the end of the setter, so creating a
                    // row's model raises two notifications for the same column.
                    NotifyPropertyChanged("DN");
                }
                // Clearing the cell stores the -999 marker rather than zero.
                if (value !=null && value.Equals(string.Empty))
                {
                    // The null check matters only when a blank row's cell is cleared: empty input
                    // creates no model, so there is nothing to mark.
                    if (ZetaValue!=null) ZetaValue.DN = -999;
                }
                else if (value!=null && short.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out short res))
                {
                    // This branch runs only when the text parses as a short after commas become
                    // dots. "40000" exceeds the short range and fails, leaving DN unchanged. A
                    // null value matches neither branch and also leaves DN as it was.
                    if (ZetaValue!=null) ZetaValue.DN = res;
                }
                // After every edit the whole list of rows is compared with the stored data, and
                // the overall unsaved flag is updated from that result before the cell is
                // notified.
                VariantVM.UpdateZetaValue();
                // Blank rows contribute null entries to this array. CheckCustomAttributeChanges
                // reports no change whenever it receives a null argument.
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                // Notified last, after the model and both change flags are current, so code
                // reacting to the cell change reads the updated state.
                NotifyPropertyChanged("DN");
            }
        }
        /// <summary>
        /// Coefficient for the 90° elbow column. Clearing stores -999, as for DN.
        /// </summary>
        public string W90
        {
            get
            {
                string result = string.Empty;
                // W90 is stored as a float. A stored 1.5 shows through ToString, and a stored 0
                // shows as "0" rather than as an empty cell.
                if (ZetaValue != null && ZetaValue.W90 != -999) result = ZetaValue.W90.ToString();
                return result;
            }
            set
            {
                // A blank row gets its model only on non-empty input. A null or empty value on a
                // blank row leaves ZetaValue null, and the clear branch below then does nothing.
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    // Creating the model from this column leaves every other column at the initial
                    // values of the new ZetaValue object.
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("W90");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.W90 = -999;
                }
                else if (value != null && float.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // The comma is swapped before parsing, so "1,5" becomes "1.5" and stores 1.5.
                    // Text that still fails to parse, such as "abc", leaves W90 unchanged.
                    if (ZetaValue != null) ZetaValue.W90 = res;
                }
                // This update and the change check run on every assignment, including ones that
                // failed to parse or changed nothing. The flags are therefore always recomputed
                // after an edit.
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("W90");
            }
        }
        /// <summary>
        /// Second elbow column, handled exactly like W90. It is validated only when
        /// VariantVM.IsElbow is set, and it counts toward the elbow test in IsValuesZero.
        /// </summary>
        public string W45
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.W45 != -999) result = ZetaValue.W45.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("W45");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.W45 = -999;
                }
                else if (value != null && float.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // NumberStyles.Any also accepts exponents and a leading sign. "1e-1" stores
                    // 0.1, and "-2" is stored as -2 and only rejected later, when validation
                    // reports it as negative.
                    if (ZetaValue != null) ZetaValue.W45 = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("W45");
            }
        }


        /// <summary>
        /// Coefficient column for T-branch rows. -999 shows as an empty cell.
        /// </summary>
        public string TA
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TA != -999) result = ZetaValue.TA.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TA");
                }
                // Clearing the cell stores the -999 marker rather than zero.
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TA = -999;
                }
                else if (float.TryParse(value!=null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // When value is null this form parses string.Empty, which fails. A null value
                    // therefore leaves TA unchanged, just as the explicit null test in W90 does.
                    if (ZetaValue != null) ZetaValue.TA = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TA");
            }
        }
        /// <summary>
        /// Second T-branch column, following the TA pattern. It is validated only for T-branch
        /// variants and is one of the six columns IsValuesZero checks for that kind.
        /// </summary>
        public string TD
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TD != -999) result = ZetaValue.TD.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TD");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TD = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.TD = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TD");
            }
        }
        /// <summary>
        /// Third T-branch column, handled like TA and TD, including the -999 marker for a cleared
        /// cell.
        /// </summary>
        public string TG
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TG != -999) result = ZetaValue.TG.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TG");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TG = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.TG = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TG");
            }
        }
        /// <summary>
        /// Fourth T-branch column, handled like TA. A cleared cell stores -999 and reads back as an
        /// empty string.
        /// </summary>
        public string TVA
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TVA != -999) result = ZetaValue.TVA.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TVA");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TVA = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.TVA = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TVA");
            }
        }
        /// <summary>
        /// Fifth T-branch column. It is parsed, stored and change-checked the same way as TA.
        /// </summary>
        public string TVD
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TVD != -999) result = ZetaValue.TVD.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TVD");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TVD = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.TVD = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TVD");
            }
        }
        /// <summary>
        /// Sixth and last T-branch column. It closes the group that must all be zero or unset
        /// before IsValuesZero treats a T-branch row as empty.
        /// </summary>
        public string TVG
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.TVG != -999) result = ZetaValue.TVG.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("TVG");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.TVG = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.TVG = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("TVG");
            }
        }

        /// <summary>
        /// Coefficient column for rows of the other fitting kind. -999 shows as an empty cell.
        /// </summary>
        public string WS
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.WS != -999) result = ZetaValue.WS.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("WS");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.WS = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // Any text that parses as a float is stored, including negative values and 0.
                    // Range rules apply only later, in OnValidate.
                    if (ZetaValue != null) ZetaValue.WS = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("WS");
            }
        }
        /// <summary>
        /// Column of the other fitting kind, validated only when VariantVM.IsOtherType is set. It
        /// follows the WS pattern.
        /// </summary>
        public string WSA
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.WSA != -999) result = ZetaValue.WSA.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("WSA");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.WSA = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.WSA = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("WSA");
            }
        }
        /// <summary>
        /// Column of the other fitting kind, handled like WS and WSA. A cleared cell stores -999.
        /// </summary>
        public string WSD
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.WSD != -999) result = ZetaValue.WSD.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("WSD");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.WSD = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.WSD = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("WSD");
            }
        }
        /// <summary>
        /// Column of the other fitting kind, handled like WS. It counts toward the six-column empty
        /// test in IsValuesZero.
        /// </summary>
        public string STV
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.STV != -999) result = ZetaValue.STV.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("STV");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.STV = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.STV = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("STV");
            }
        }
        /// <summary>
        /// Column of the other fitting kind. It is parsed, stored and change-checked the same way
        /// as WS.
        /// </summary>
        public string K
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.K != -999) result = ZetaValue.K.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("K");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.K = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.K = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("K");
            }
        }
        /// <summary>
        /// Last column of the other fitting kind, with the same parsing and the -999 marker for a
        /// cleared cell.
        /// </summary>
        public string KST
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.KST != -999) result = ZetaValue.KST.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("KST");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.KST = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    if (ZetaValue != null) ZetaValue.KST = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("KST");
            }
        }
        /// <summary>
        /// Coefficient column for joint rows. -999 shows as an empty cell.
        /// </summary>
        public string EPD
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.EPD != -999) result = ZetaValue.EPD.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("EPD");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.EPD = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // Entering 0 stores and shows 0. For a joint variant, IsValuesZero then treats
                    // the row as empty, and OnValidate clears its errors instead of validating it.
                    if (ZetaValue != null) ZetaValue.EPD = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("EPD");
            }
        }
        /// <summary>
        /// Coefficient column for reduction rows. -999 shows as an empty cell.
        /// </summary>
        public string RED
        {
            get
            {
                string result = string.Empty;
                if (ZetaValue != null && ZetaValue.RED != -999) result = ZetaValue.RED.ToString();
                return result;
            }
            set
            {
                if (ZetaValue == null && !string.IsNullOrEmpty(value))
                {
                    ZetaValue = new ZetaValue();
                    NotifyPropertyChanged("RED");
                }
                if (value != null && value.Equals(string.Empty))
                {
                    if (ZetaValue != null) ZetaValue.RED = -999;
                }
                else if (float.TryParse(value != null ? value.Replace(",", ".") : string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out float res))
                {
                    // A reduction row depends on this single column. Clearing it or entering 0
                    // makes IsValuesZero true for that kind, so the row is no longer validated.
                    if (ZetaValue != null) ZetaValue.RED = res;
                }
                VariantVM.UpdateZetaValue();
                VariantVM.IsZetaValueChanges = checkChanges.RunCustomAttributeChangeCheck(CheckCustomAttributeChanges, "Zeta_Value", VariantVM.ZetaValueVMs.Select(x => x.ZetaValue).ToArray());
                checkChanges.CheckOverallChanges(VariantVM.IsZetaValueChanges);
                NotifyPropertyChanged("RED");
            }
        }


        /// <summary>
        /// Combined validation message for the whole row, set by ValidationHandler.
        /// </summary>
        public string IndependentRowError { get => PropertyValue<string>(); set => SetPropertyValue(value); }


        /// <summary>
        /// Compares one stored database record with the edited row and reports whether they differ.
        /// sourceValue must be a CZeta_Value and compareValue a ZetaValue, or the casts throw. If
        /// either is null, no change is reported.
        /// </summary>
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
        {
            // Starts false, so null arguments and codes matching no case both end as no change.
            bool changes = false;
            if (sourceValue != null && compareValue != null)
            {
                var czetaValue = (CZeta_Value)sourceValue;
                // Size is compared with DN before the code is read. Size 50 against DN 65 returns
                // true at once, and a cleared DN (-999) differs from any stored size except -999.
                var zetaValue = (ZetaValue)compareValue;
                // A different nominal size counts as a change at once, whatever the coefficient,
                // because the stored record then belongs to another row.
                if (czetaValue.Size != zetaValue.DN) return true;
                // The stored code is a fixed-width byte field. Trailing padding is cut and the
                // ASCII text trimmed, so a padded "W90" field compares equal to the case label
                // "W90".
                byte[] cdataCode_Byte_ = CommonUtils.TrimEnd(czetaValue.Code);
                // Trim also removes leading whitespace, so a stored code such as " TA" still
                // selects the TA case.
                string cdataCode = Encoding.ASCII.GetString(cdataCode_Byte_).Trim();
                // Each stored record holds one coefficient, and its code selects which column of
                // the row it is compared against. A code matching no case leaves the result false,
                // so such records never flag a change.
                switch (cdataCode)
                {
                    // The float comparison is exact. A stored 1.5 against a row value of 1.5 is no
                    // change, while a cleared cell (-999) against a stored 1.5 counts as a change.
                    case "W90":
                        changes = czetaValue.Zeta_value != zetaValue.W90;
                        break;
                    case "W45":
                        changes = czetaValue.Zeta_value != zetaValue.W45;
                        break;
                    // The six T-branch codes map one to one onto the TA to TVG columns. Each case
                    // sets the result from its own column only.
                    case "TA":
                        changes = czetaValue.Zeta_value != zetaValue.TA;
                        break;
                    case "TD":
                        changes = czetaValue.Zeta_value != zetaValue.TD;
                        break;
                    case "TG":
                        changes = czetaValue.Zeta_value != zetaValue.TG;
                        break;
                    case "TVA":
                        changes = czetaValue.Zeta_value != zetaValue.TVA;
                        break;
                    case "TVD":
                        changes = czetaValue.Zeta_value != zetaValue.TVD;
                        break;
                    case "TVG":
                        changes = czetaValue.Zeta_value != zetaValue.TVG;
                        break;
                    // Next come the six codes of the other fitting kind, WS through KST, then EPD
                    // and RED. No case compares DN, since the Size check above already covers it.
                    case "WS":
                        changes = czetaValue.Zeta_value != zetaValue.WS;
                        break;
                    case "WSA":
                        changes = czetaValue.Zeta_value != zetaValue.WSA;
                        break;
                    case "WSD":
                        changes = czetaValue.Zeta_value != zetaValue.WSD;
                        break;
                    case "STV":
                        changes = czetaValue.Zeta_value != zetaValue.STV;
                        break;
                    case "K":
                        changes = czetaValue.Zeta_value != zetaValue.K;
                        break;
                    case "KST":
                        changes = czetaValue.Zeta_value != zetaValue.KST;
                        break;
                    case "EPD":
                        changes = czetaValue.Zeta_value != zetaValue.EPD;
                        break;
                    case "RED":
                        changes = czetaValue.Zeta_value != zetaValue.RED;
                        break;
                }
            }
            // One stored record selects at most one case, so the result reflects a single
            // coefficient of the row.
            return changes;
        }

        /// <summary>
        /// Joins the per-column errors into one row message, one per line. A text already contained
        /// in the message is not appended again, so identical messages from several columns appear
        /// once; DN is always joined first.
        /// </summary>
        public void ValidationHandler()
        {
            // The message is built fresh on every call. A column's old text disappears as soon as
            // its field no longer holds it.
            string error = string.Empty;
            // dnErrors is joined without the null and duplicate checks that the other columns use.
            MCCommonUtils.JoinStringsWithCR(ref error, dnErrors);
            // string.Contains returns true for an empty string, so empty column errors are never
            // appended. The same check also skips a text that already appears inside an earlier,
            // longer message.
            if (w90Errors!=null && !error.Contains(w90Errors)) MCCommonUtils.JoinStringsWithCR(ref error, w90Errors);
            if (w45Errors != null && !error.Contains(w45Errors)) MCCommonUtils.JoinStringsWithCR(ref error, w45Errors);
            if (taErrors != null && !error.Contains(taErrors)) MCCommonUtils.JoinStringsWithCR(ref error, taErrors);
            if (tdErrors != null && !error.Contains(tdErrors)) MCCommonUtils.JoinStringsWithCR(ref error, tdErrors);
            if (tgErrors != null && !error.Contains(tgErrors)) MCCommonUtils.JoinStringsWithCR(ref error, tgErrors);
            if (tvaErrors != null && !error.Contains(tvaErrors)) MCCommonUtils.JoinStringsWithCR(ref error, tvaErrors);
            if (tvdErrors != null && !error.Contains(tvdErrors)) MCCommonUtils.JoinStringsWithCR(ref error, tvdErrors);
            if (tvgErrors != null && !error.Contains(tvgErrors)) MCCommonUtils.JoinStringsWithCR(ref error, tvgErrors);
            if (wsErrors != null && !error.Contains(wsErrors)) MCCommonUtils.JoinStringsWithCR(ref error, wsErrors);
            if (wsaErrors != null && !error.Contains(wsaErrors)) MCCommonUtils.JoinStringsWithCR(ref error, wsaErrors);
            if (wsdErrors != null && !error.Contains(wsdErrors)) MCCommonUtils.JoinStringsWithCR(ref error, wsdErrors);
            if (stvErrors != null && !error.Contains(stvErrors)) MCCommonUtils.JoinStringsWithCR(ref error, stvErrors);
            if (kErrors != null && !error.Contains(kErrors)) MCCommonUtils.JoinStringsWithCR(ref error, kErrors);
            if (kstErrors != null && !error.Contains(kstErrors)) MCCommonUtils.JoinStringsWithCR(ref error, kstErrors);
            if (epdErrors != null && !error.Contains(epdErrors)) MCCommonUtils.JoinStringsWithCR(ref error, epdErrors);
            // The join order is fixed here: DN, elbow, T-branch, other kind, EPD, RED. This
            // differs from the order in which OnValidate computes the fields.
            if (redErrors != null && !error.Contains(redErrors)) MCCommonUtils.JoinStringsWithCR(ref error, redErrors);
            // Setting this raises the change notification the grid uses to show the row error.
            IndependentRowError = error;
            // The variant summary is refreshed after every row update, so its totals follow each
            // edit.
            VariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Rebuilds the per-column error texts for this row and publishes them through
        /// ValidationHandler. It always returns an empty string, so errors reach the grid only
        /// through IndependentRowError and never per cell.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            // A row whose relevant coefficients are all zero or unset is not validated. All
            // column errors are cleared here.
            if (IsValuesZero())
            {
                // All seventeen error fields, dnErrors included, are set to string.Empty. As a
                // result, a negative DN on a row with no coefficients shows no message.
                dnErrors = w90Errors = w45Errors = taErrors = tdErrors = tgErrors = tvaErrors = tvdErrors = tvgErrors = wsErrors = wsaErrors = wsdErrors = stvErrors = kErrors = kstErrors = epdErrors = redErrors = string.Empty;
            }
            else
            {
                string errors = string.Empty;
                // DN is checked for negative first, and for zero only when that passes, so a row
                // shows at most one of the two messages for it. An empty DN is not validated and
                // leaves the error empty.
                if (!DN.Equals(string.Empty)) { short.TryParse(DN, NumberStyles.Any, CultureInfo.InvariantCulture, out short res); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(res, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(res, "")); }
                // Holds at most one message: the negative text for DN -5, the zero text for DN 0
                // (which shows as "0", not empty), and an empty string for DN 50.
                dnErrors = errors;
                // Only the columns of the fitting kind set on the variant are validated and
                // assigned. Error fields of other kinds keep whatever text they last held.
                if (VariantVM.IsElbow) { if (!W90.Equals(string.Empty)) { float.TryParse(W90, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                // Float columns use the same negative-then-zero order. With W90 = 0 and W45 = 1.2
                // the row is validated and W90 gets the zero message. With W90 = -0.5 it gets the
                // negative message instead.
                if (VariantVM.IsElbow) w90Errors = errors;
                if (VariantVM.IsElbow) { if (!W45.Equals(string.Empty)) { float.TryParse(W45, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsElbow) w45Errors = errors;
                // Joint rows validate EPD alone, using the same negative-then-zero order as DN.
                if (VariantVM.IsPipeJointType) { if (!EPD.Equals(string.Empty)) { float.TryParse(EPD, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                // EPD -1 is neither 0 nor -999, so the row is not empty, reaches this check and
                // gets the negative message.
                if (VariantVM.IsPipeJointType) epdErrors = errors;
                // Reduction rows validate RED alone, in the same way.
                if (VariantVM.IsReduction) { if (!RED.Equals(string.Empty)) { float.TryParse(RED, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                // RED = 2.5 passes both the negative and the zero check, so the validation result
                // assigned here is an empty string.
                if (VariantVM.IsReduction) redErrors = errors;
                // T-branch rows validate the six columns TA, TD, TG, TVA, TVD and TVG in this
                // order.
                if (VariantVM.IsTBranch) { if (!TA.Equals(string.Empty)) { float.TryParse(TA, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                // A T-branch row skips validation only when all six columns are empty. TA = 0
                // beside TD = 0.8 is therefore validated, and TA gets the zero message.
                if (VariantVM.IsTBranch) taErrors = errors;
                if (VariantVM.IsTBranch) { if (!TD.Equals(string.Empty)) { float.TryParse(TD, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsTBranch) tdErrors = errors;
                if (VariantVM.IsTBranch) { if (!TG.Equals(string.Empty)) { float.TryParse(TG, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsTBranch) tgErrors = errors;
                if (VariantVM.IsTBranch) { if (!TVA.Equals(string.Empty)) { float.TryParse(TVA, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsTBranch) tvaErrors = errors;
                if (VariantVM.IsTBranch) { if (!TVD.Equals(string.Empty)) { float.TryParse(TVD, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsTBranch) tvdErrors = errors;
                if (VariantVM.IsTBranch) { if (!TVG.Equals(string.Empty)) { float.TryParse(TVG, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsTBranch) tvgErrors = errors;
                // Rows of the other kind validate WS, WSA, WSD, STV, K and KST in this order.
                if (VariantVM.IsOtherType) { if (!WS.Equals(string.Empty)) { float.TryParse(WS, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                // An other-kind row with WS = 0 and K = 1 is not empty, so it is validated and WS
                // gets the zero message.
                if (VariantVM.IsOtherType) wsErrors = errors;
                if (VariantVM.IsOtherType) { if (!WSA.Equals(string.Empty)) { float.TryParse(WSA, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsOtherType) wsaErrors = errors;
                if (VariantVM.IsOtherType) { if (!WSD.Equals(string.Empty)) { float.TryParse(WSD, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsOtherType) wsdErrors = errors;
                if (VariantVM.IsOtherType) { if (!STV.Equals(string.Empty)) { float.TryParse(STV, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsOtherType) stvErrors = errors;
                if (VariantVM.IsOtherType) { if (!K.Equals(string.Empty)) { float.TryParse(K, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsOtherType) kErrors = errors;
                if (VariantVM.IsOtherType) { if (!KST.Equals(string.Empty)) { float.TryParse(KST, NumberStyles.Any, CultureInfo.InvariantCulture, out float r); errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(r, "")); if (errors.Equals(string.Empty)) errors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(r, "")); } }
                if (VariantVM.IsOtherType) kstErrors = errors;
            }
            // Must run after all column errors are set, because it joins them into the row message
            // and triggers the summary check on the variant.
            ValidationHandler();
            return string.Empty;
        }

        /// <summary>
        /// True when every coefficient of the row's fitting kind is zero or unset. Unset values are
        /// stored as -999, and an empty display string fails to parse and yields 0, so both count
        /// as empty here.
        /// </summary>
        private bool IsValuesZero()
        {
            // Starts false, so a variant with none of the five kind flags set is never treated as
            // empty, and OnValidate always validates its DN.
            bool valuesZero = false;
            // Each value is parsed from its display string with the invariant culture. "1.5" gives
            // 1.5, while an empty string fails and leaves the out value at 0.
            float.TryParse(W90, NumberStyles.Any, CultureInfo.InvariantCulture, out float w90);
            float.TryParse(W45, NumberStyles.Any, CultureInfo.InvariantCulture, out float w45);
            float.TryParse(TA, NumberStyles.Any, CultureInfo.InvariantCulture, out float ta);
            float.TryParse(TD, NumberStyles.Any, CultureInfo.InvariantCulture, out float td);
            float.TryParse(TG, NumberStyles.Any, CultureInfo.InvariantCulture, out float tg);
            float.TryParse(TVA, NumberStyles.Any, CultureInfo.InvariantCulture, out float tva);
            float.TryParse(TVD, NumberStyles.Any, CultureInfo.InvariantCulture, out float tvd);
            float.TryParse(TVG, NumberStyles.Any, CultureInfo.InvariantCulture, out float tvg);
            float.TryParse(WS, NumberStyles.Any, CultureInfo.InvariantCulture, out float ws);
            float.TryParse(WSA, NumberStyles.Any, CultureInfo.InvariantCulture, out float wsa);
            float.TryParse(WSD, NumberStyles.Any, CultureInfo.InvariantCulture, out float wsd);
            float.TryParse(STV, NumberStyles.Any, CultureInfo.InvariantCulture, out float stv);
            float.TryParse(K, NumberStyles.Any, CultureInfo.InvariantCulture, out float k);
            float.TryParse(KST, NumberStyles.Any, CultureInfo.InvariantCulture, out float kst);
            float.TryParse(EPD, NumberStyles.Any, CultureInfo.InvariantCulture, out float epd);
            float.TryParse(RED, NumberStyles.Any, CultureInfo.InvariantCulture, out float red);
            // Each kind is tested on its own and any match sets the result. A variant flagged as
            // several kinds is treated as empty if the columns of any one kind are empty.
            if (VariantVM.IsElbow)
            {
                // Elbows count as empty only when both W90 and W45 are; for example W90 = 0 with
                // W45 = 1.2 is validated.
                if ((w90.Equals(0.0f) || w90.Equals(-999.0f)) && (w45.Equals(0.0f) || w45.Equals(-999.0f))) valuesZero = true;
            }
            // A joint row is empty when EPD alone is 0 or unset; no other column is consulted for
            // this kind.
            if (VariantVM.IsPipeJointType)
            {
                if (epd.Equals(0.0f) || epd.Equals(-999.0f)) valuesZero = true;
            }
            // A reduction row is empty when RED alone is 0 or unset, the same single-column rule
            // as for joints.
            if (VariantVM.IsReduction)
            {
                if (red.Equals(0.0f) || red.Equals(-999.0f)) valuesZero = true;
            }
            if (VariantVM.IsTBranch)
            {
                // T-branches count as empty only when all six branch columns are zero or -999.
                if ((ta.Equals(0.0f) || ta.Equals(-999.0f)) && (td.Equals(0.0f) || td.Equals(-999.0f)) && (tg.Equals(0.0f) || tg.Equals(-999.0f)) && (tva.Equals(0.0f) || tva.Equals(-999.0f)) && (tvd.Equals(0.0f) || tvd.Equals(-999.0f)) && (tvg.Equals(0.0f) || tvg.Equals(-999.0f))) valuesZero = true;
            }
            // Mirrors the T-branch rule for the six columns of the other kind: all of WS, WSA,
            // WSD, STV, K and KST must be 0 or unset.
            if (VariantVM.IsOtherType)
            {
                if ((ws.Equals(0.0f) || ws.Equals(-999.0f)) && (wsa.Equals(0.0f) || wsa.Equals(-999.0f)) && (wsd.Equals(0.0f) || wsd.Equals(-999.0f)) && (stv.Equals(0.0f) || stv.Equals(-999.0f)) && (k.Equals(0.0f) || k.Equals(-999.0f)) && (kst.Equals(0.0f) || kst.Equals(-999.0f))) valuesZero = true;
            }
            // OnValidate uses this result to choose between clearing every error field and running
            // the per-kind checks.
            return valuesZero;
        }
    }
}
