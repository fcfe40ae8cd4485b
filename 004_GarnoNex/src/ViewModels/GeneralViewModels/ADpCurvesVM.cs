using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.ValidatorEnums;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// One row of the pressure curves of an adjustable ventilation device: the adjustment
    /// (damper position), the air flow and the pressure drop. -999 in a field marks an empty cell.
    /// </summary>
    public class ADpCurvesVM : BaseVM, IDataGridValidator
    {
        #region Fields

        private const float Empty = -999f;

        private ADpCurves aDpCurves;
        private CheckVentilationChanges checkVentilationChanges;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the curve point of the variant.
        /// </summary>
        public ADpCurvesVM(ADpCurves aDpCurves, GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
        {
            this.aDpCurves = aDpCurves;
            GeneralVentilationVariantVM = generalVentilationVariantVM;
            this.checkVentilationChanges = checkVentilationChanges;
            // Every property change except IndependentRowError queues a validation of the table.
            PropertyChanged += ValidationEventHandler;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The curve point.
        /// </summary>
        public ADpCurves ADpCurves
        {
            get => aDpCurves;
            set => aDpCurves = value;
        }

        /// <summary>
        /// The variant the row belongs to.
        /// </summary>
        public GeneralVentilationVariantVM GeneralVentilationVariantVM { get; set; }

        /// <summary>
        /// The adjustment (damper position); empty when not given.
        /// </summary>
        public string Adjustment
        {
            get => Format(aDpCurves.a);
            set
            {
                aDpCurves.a = Parse(value);
                OnValueChanged();
                NotifyPropertyChanged(nameof(Adjustment));
            }
        }

        /// <summary>
        /// The air flow; empty when not given.
        /// </summary>
        public string AirFlow
        {
            get => Format(aDpCurves.Qv);
            set
            {
                aDpCurves.Qv = Parse(value);
                OnValueChanged();
                NotifyPropertyChanged(nameof(AirFlow));
            }
        }

        /// <summary>
        /// The pressure drop; empty when not given.
        /// </summary>
        public string PressureDrop
        {
            get => Format(aDpCurves.Dp);
            set
            {
                aDpCurves.Dp = Parse(value);
                OnValueChanged();
                NotifyPropertyChanged(nameof(PressureDrop));
            }
        }

        /// <summary>
        /// Error of a zero or negative flow or pressure drop.
        /// </summary>
        public string ZeroValueError { get; set; }

        /// <summary>
        /// Error of two rows of the same adjustment with the same flow.
        /// </summary>
        public string EqualFlowError { get; set; }

        /// <summary>
        /// All errors of the row.
        /// </summary>
        public string IndependentRowError
        {
            get => PropertyValue<string>();
            set => SetPropertyValue(value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates every row of the curves, records the result on the variant and updates its
        /// summary and buttons.
        /// </summary>
        public void ValidationHandler()
        {
            if (!GeneralVentilationVariantVM.IsValidationAllowed)
            {
                return;
            }

            foreach (ADpCurvesVM row in GeneralVentilationVariantVM.ADpCurvesVMs)
            {
                row.ValidateRow();
            }

            GeneralVentilationVariantVM.IsADpCurvesValidationErrors = GeneralVentilationVariantVM.ADpCurvesVMs.Any(row => !string.IsNullOrEmpty(row.IndependentRowError));
            GeneralVentilationVariantVM.CheckSummaryValidationErrors();
            GeneralVentilationVariantVM.CheckIfVentilationButtonsEnabled();
        }

        /// <summary>
        /// Finds the row's own errors.
        /// </summary>
        private void ValidateRow()
        {
            string zeroErrors = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref zeroErrors, ValidateValue(aDpCurves.Qv, aDpCurves.Dp, "Tooltip_ValueForFlowCantBeZero"));
            MCCommonUtils.JoinStringsWithCR(ref zeroErrors, ValidateValue(aDpCurves.Dp, aDpCurves.Qv, "Tooltip_ValueForPressureCantBeZero"));
            ZeroValueError = zeroErrors;

            bool isEqualFlow = aDpCurves.Qv != Empty && GeneralVentilationVariantVM.ADpCurvesVMs
                .Any(row => row != this && row.ADpCurves.a == aDpCurves.a && row.ADpCurves.Qv == aDpCurves.Qv);
            EqualFlowError = isEqualFlow ? App.LocalStr("Tooltip_TwoEqualFlowValuesAreNotAllowed") : string.Empty;

            string errors = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref errors, ZeroValueError);
            MCCommonUtils.JoinStringsWithCR(ref errors, EqualFlowError);
            IndependentRowError = errors;
        }

        /// <summary>
        /// The zero or negative error of a value, checked only when the other value of the row is
        /// given, so a half-filled row is not flagged.
        /// </summary>
        private static string ValidateValue(float value, float other, string zeroTextKey)
        {
            if (value == Empty || other == Empty)
            {
                return string.Empty;
            }
            if (GeneralValidations.ValidateForZero(value).SimpleErrorMessage == ErrorMessage.ValueZero)
            {
                return App.LocalStr(zeroTextKey);
            }
            return ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(value));
        }

        /// <summary>
        /// Checks the change, updates the attenuation rows that follow the adjustments and redraws.
        /// </summary>
        private void OnValueChanged()
        {
            if (!checkVentilationChanges.IsDisableChangeChecking)
            {
                checkVentilationChanges.CheckADpCurvesChanges();
                GeneralVentilationVariantVM.UpdateAdLwRows();
            }
        }

        /// <summary>
        /// Queues a validation of the table after the edit has been bound.
        /// </summary>
        private void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (!e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                GeneralVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new Action(ValidationHandler), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// The value as shown: empty for -999.
        /// </summary>
        private static string Format(float value)
        {
            return value == Empty ? string.Empty : value.ToString("0.########", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value typed (comma or point as decimal separator); -999 for an empty or unreadable
        /// text.
        /// </summary>
        private static float Parse(string text)
        {
            float value;
            return float.TryParse((text ?? string.Empty).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : Empty;
        }

        #endregion
    }
}
