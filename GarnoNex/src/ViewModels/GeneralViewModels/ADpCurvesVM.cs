using System;
using System.ComponentModel;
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
            get => MCCommonUtils.FormatNumber(aDpCurves.a);
            set
            {
                aDpCurves.a = MCCommonUtils.ParseNumber(value) ?? Empty;
                AfterEdit(nameof(Adjustment));
            }
        }

        /// <summary>
        /// The air flow; empty when not given.
        /// </summary>
        public string AirFlow
        {
            get => MCCommonUtils.FormatNumber(aDpCurves.Qv);
            set
            {
                aDpCurves.Qv = MCCommonUtils.ParseNumber(value) ?? Empty;
                AfterEdit(nameof(AirFlow));
            }
        }

        /// <summary>
        /// The pressure drop; empty when not given.
        /// </summary>
        public string PressureDrop
        {
            get => MCCommonUtils.FormatNumber(aDpCurves.Dp);
            set
            {
                aDpCurves.Dp = MCCommonUtils.ParseNumber(value) ?? Empty;
                AfterEdit(nameof(PressureDrop));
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
        /// After an edit: checks the change, updates the attenuation rows that follow the
        /// adjustments and redraws, and shows the cell again.
        /// </summary>
        private void AfterEdit(string propertyName)
        {
            if (!checkVentilationChanges.IsDisableChangeChecking)
            {
                checkVentilationChanges.CheckADpCurvesChanges();
                GeneralVentilationVariantVM.UpdateAdLwRows();
            }
            NotifyPropertyChanged(propertyName);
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

        #endregion
    }
}
