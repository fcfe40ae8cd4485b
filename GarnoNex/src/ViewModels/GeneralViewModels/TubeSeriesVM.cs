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
    /// <summary>
    /// Row view model of one tube of a pipe series: its size (DN), inner and outer diameter.
    /// Each edit writes through to the TubeSeries model (the same object the product's list
    /// holds), refreshes the flexible pipes keyed to the size and recomputes the unsaved-changes
    /// flag of the whole list.
    /// </summary>
    public class TubeSeriesVM : BaseVM, IDataGridValidator
    {
        /// <summary>
        /// The product attribute that stores the tube series.
        /// </summary>
        public const string AttributeName = "TubeSerieSize";

        private readonly CheckChanges checkChanges;

        private string sizeErrors = string.Empty;
        private string dinErrors = string.Empty;
        private string doutErrors = string.Empty;

        public TubeSeriesVM(PipeSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges, TubeSeries tubeSeries)
        {
            VariantVM = variantVm;
            this.checkChanges = checkChanges;
            TubeSeries = tubeSeries ?? new TubeSeries();
        }

        public PipeSeriesAndFittingsVariantVM VariantVM { get; set; }

        public TubeSeries TubeSeries { get; set; }

        /// <summary>
        /// The nominal size (DN). Text that does not parse as a whole number keeps the old size.
        /// </summary>
        public string Size
        {
            get => Convert.ToString(TubeSeries.Size, CultureInfo.InvariantCulture);
            set
            {
                if (value != null && short.TryParse(value.Replace(",", "."), NumberStyles.Integer, CultureInfo.InvariantCulture, out short size))
                {
                    TubeSeries.Size = size;
                }
                AfterEdit(nameof(Size));
            }
        }

        /// <summary>
        /// The inner diameter (mm).
        /// </summary>
        public string Din
        {
            get => Convert.ToString(TubeSeries.Din, CultureInfo.InvariantCulture);
            set
            {
                TubeSeries.Din = MCCommonUtils.ParseNumber(value) ?? TubeSeries.Din;
                AfterEdit(nameof(Din));
            }
        }

        /// <summary>
        /// The outer diameter (mm).
        /// </summary>
        public string Dout
        {
            get => Convert.ToString(TubeSeries.Dout, CultureInfo.InvariantCulture);
            set
            {
                TubeSeries.Dout = MCCommonUtils.ParseNumber(value) ?? TubeSeries.Dout;
                AfterEdit(nameof(Dout));
            }
        }

        public string IndependentRowError
        {
            get => PropertyValue<string>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// True when the two tubes differ in size or diameters. Both arguments must be TubeSeries.
        /// </summary>
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
        {
            var source = (TubeSeries)sourceValue;
            var compare = (TubeSeries)compareValue;
            return source.DN != compare.DN || source.Din != compare.Din || source.Dout != compare.Dout;
        }

        /// <summary>
        /// Joins the errors of the row's cells into the row error and refreshes the variant's
        /// summary.
        /// </summary>
        public void ValidationHandler()
        {
            string validationErrors = string.Empty;
            foreach (string error in new[] { sizeErrors, dinErrors, doutErrors })
            {
                if (!string.IsNullOrEmpty(error) && !validationErrors.Contains(error))
                {
                    MCCommonUtils.JoinStringsWithCR(ref validationErrors, error);
                }
            }
            IndependentRowError = validationErrors;
            VariantVM?.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Whether the row holds no data yet (a new row).
        /// </summary>
        public bool IsEmpty => TubeSeries.DN == 0 && TubeSeries.Din == 0 && TubeSeries.Dout == 0;

        /// <summary>
        /// Every cell is checked on each call: no value may be negative or zero, no other row may
        /// have the same size, and the inner diameter must be smaller than the outer one. An
        /// empty row carries no errors.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            if (IsEmpty)
            {
                sizeErrors = dinErrors = doutErrors = string.Empty;
            }
            else
            {
                sizeErrors = PositiveValueError(TubeSeries.DN);
                if (sizeErrors.Length == 0 && VariantVM?.TubeSeriesVMs != null
                    && VariantVM.TubeSeriesVMs.Any(x => x != this && x.TubeSeries.DN == TubeSeries.DN))
                {
                    sizeErrors = App.LocalStr("Tooltip_TubeSizeInAnotherRow");
                }

                dinErrors = PositiveValueError(TubeSeries.Din);
                doutErrors = PositiveValueError(TubeSeries.Dout);
                if (dinErrors.Length == 0 && doutErrors.Length == 0 && TubeSeries.Din >= TubeSeries.Dout)
                {
                    dinErrors = App.LocalStr("Tooltip_InnerDiameterNotSmallerThanOuter");
                }
            }
            ValidationHandler();
            return string.Empty;
        }

        private static string PositiveValueError(double value)
        {
            string error = GeneralValidations.ValidateForNegativeValue(value, "").GetValidationError();
            if (string.IsNullOrEmpty(error))
            {
                error = GeneralValidations.ValidateForZero(value, "").GetValidationError();
            }
            return error ?? string.Empty;
        }

        /// <summary>
        /// After an edit: the product's list and the flexible pipes of the selected size follow,
        /// the list is compared with the stored one, the cell is shown and checked.
        /// </summary>
        private void AfterEdit(string propertyName)
        {
            if (VariantVM != null)
            {
                if (VariantVM.SelectedTubeSeriesRow == this)
                {
                    VariantVM.UpdateTubeSeries();
                }
                else
                {
                    VariantVM.Product.TubeSeries = VariantVM.TubeSeriesVMs.Select(x => x.TubeSeries).ToList();
                }

                if (checkChanges != null && !checkChanges.IsDisableChangeChecking)
                {
                    VariantVM.IsTubeSeriesChanges = checkChanges.RunCustomAttributeChangeCheck<List<TubeSeries>>(
                        CheckCustomAttributeChanges, AttributeName, VariantVM.TubeSeriesVMs.Select(x => x.TubeSeries).ToList());
                    checkChanges.CheckOverallChanges(VariantVM.IsTubeSeriesChanges);
                }
            }
            NotifyPropertyChanged(propertyName);
        }
    }
}
