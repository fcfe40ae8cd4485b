/*
 * Wraps a Dimension model for editing in a data grid. Description and Name pass straight through
 * to the model. Value normalizes numeric input before storing it, then runs change tracking and
 * validation. The shared CheckChanges object decides whether edits are compared against stored
 * state. The owning VariantVM is told after each validation so it can recompute its summary error
 * state.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.Windows;
using MCDatabaseController.Models;
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class DimensionVM : BaseVM, IDataGridValidator
    {
        private Dimension dimension;
        private CheckChanges checkChanges;
        private VariantVM variantVM;

        public DimensionVM(Dimension dimension, CheckChanges checkChanges, VariantVM variantVM)
        {
            this.dimension = dimension;
            this.checkChanges = checkChanges;
            this.variantVM = variantVM;
        }

        public string Description
        {
            get => dimension.Description;
            set => dimension.Description = value;
        }

        public string Name
        {
            get => dimension.Name;
            set => dimension.Name = value;
        }

        public string DrawnValue { get => dimension.DrawnValue; }

        public string Value
        {
            get => dimension.Value;
            set
            {
                // Commas become dots so both "1,5" and "1.5" are accepted; the parsed number is
                // discarded, since only whether parsing succeeds matters here.
                var isNumeric = float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, NumberFormatInfo.InvariantInfo, out _);
                // Numeric text is reformatted with up to eight decimals and no trailing zeros,
                // e.g. "1,50" becomes 1.5 and then "1.5". The interpolation formats with the
                // current culture, so the final Replace turns a comma separator back into a dot.
                // Non-numeric text is stored unchanged.
                dimension.Value = isNumeric ? $"{double.Parse(value.Replace(",", "."), NumberFormatInfo.InvariantInfo):0.########}".Replace(",", ".") : value;
                NotifyPropertyChanged("Value");
                // Comparison against stored state is skipped while the shared checker has it
                // disabled, but notification and validation still run.
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckDimensionChanges();
                }
                ValidationHandler();
            }
        }

        public string OriginalValue { get => dimension.OriginalValue; }

        public bool HasValidationErrors { get; set; }

        public string IndependentRowError
        {
            get => PropertyValue<string>();
            set => SetPropertyValue(value);
        }

        public bool IsValueEqual(Dimension compareDimension)
            => this.dimension.IsValueEqual(compareDimension);

        public void ValidationHandler()
        {
            var validationError = string.Empty;

            IndependentRowError = validationError;
            // The flag is true only when IndependentRowError is non-empty, and it is set before
            // the variant re-aggregates errors so that recalculation sees it.
            this.HasValidationErrors = !IndependentRowError.Equals(string.Empty);
            this.variantVM.CheckSummaryValidationErrors();
        }
    }
}
