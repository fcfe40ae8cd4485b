/*
 * Presents the fields of an EffectiveArea model as text properties for a radiators variant. Each
 * edit is written straight into the model, and then the radiators change tracker is asked to
 * compare effective-area values. ValidationHandler writes an empty row error, derives
 * HasValidationErrors from it, and has the owning variant recompute its validation summary.
 */
using System;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// This class is to store the values related to Effective Area and their validation
    /// </summary>
    public class EffectiveAreaVM : BaseVM
    {
        /// <summary>
        /// Model object edited in place by every setter; the getters return its values unchanged.
        /// </summary>
        private EffectiveArea effectiveArea;
        /// <summary>
        /// Held as CheckRadiatorsChanges because every setter calls its CheckEffectiveAreaChanges.
        /// </summary>
        private CheckRadiatorsChanges checkChanges;
        private VariantVM variantVM;
        private RadiatorsProduct radiatorsProduct;

        /// <summary>
        /// Both casts are direct: checkChanges must be a CheckRadiatorsChanges and variantVM a
        /// RadiatorsVariantVM, or construction throws InvalidCastException. A null variantVM fails
        /// when RadiatorsProduct is read.
        /// </summary>
        public EffectiveAreaVM(EffectiveArea effectiveArea, CheckChanges checkChanges, VariantVM variantVM)
        {
            this.checkChanges = (CheckRadiatorsChanges)checkChanges;
            this.variantVM = variantVM;
            RadiatorsVariantVM radiatorsVariantVM = (RadiatorsVariantVM)variantVM;
            radiatorsProduct = radiatorsVariantVM.RadiatorsProduct;
            this.effectiveArea = effectiveArea;
        }

        /// <summary>
        /// Set only by ValidationHandler, from whether IndependentRowError is empty.
        /// </summary>
        public bool HasValidationErrors { get; set; }

        /// <summary>
        /// Kept in BaseVM's property store through PropertyValue and SetPropertyValue.
        /// </summary>
        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Each setter assigns first and then calls CheckEffectiveAreaChanges, so the tracker
        /// compares the model after the new value is in place. Values pass through as text with no
        /// parsing or range check.
        /// </summary>
        public string B
        {
            get
            {
                return effectiveArea.B;
            }

            set
            {
                effectiveArea.B = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        public string H
        {
            get
            {
                return effectiveArea.H;
            }

            set
            {
                effectiveArea.H = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        public string TotalLength
        {
            get
            {
                return effectiveArea.TotalLength;
            }

            set
            {
                effectiveArea.TotalLength = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }


        public string TotalHeight
        {
            get
            {
                return effectiveArea.TotalHeight;
            }

            set
            {
                effectiveArea.TotalHeight = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        public string TotalDepth
        {
            get
            {
                return effectiveArea.TotalDepth;
            }

            set
            {
                effectiveArea.TotalDepth = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        public string EffectiveLength
        {
            get
            {
                return effectiveArea.EffectiveLength;
            }

            set
            {
                effectiveArea.EffectiveLength = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }


        public string EffectiveHeight
        {
            get
            {
                return effectiveArea.EffectiveHeight;
            }

            set
            {
                effectiveArea.EffectiveHeight = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        public string EffectiveDepth
        {
            get
            {
                return effectiveArea.EffectiveDepth;
            }

            set
            {
                effectiveArea.EffectiveDepth = value;
                checkChanges.CheckEffectiveAreaChanges();
            }
        }

        #region Validation

        /// <summary>
        /// Writes an empty error into IndependentRowError, so HasValidationErrors ends up false. It
        /// then calls CheckSummaryValidationErrors so the variant's summary reflects this row.
        /// </summary>
        public void ValidationHandler()
        {
            string validationErrors = string.Empty;
            IndependentRowError = validationErrors;
            HasValidationErrors = !IndependentRowError.Equals(string.Empty);
            this.variantVM.CheckSummaryValidationErrors();
        }
        #endregion
    }
}
