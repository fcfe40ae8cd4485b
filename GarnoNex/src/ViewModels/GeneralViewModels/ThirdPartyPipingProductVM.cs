using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Helpers;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;
using MCDatabaseValidator.Validators;
using System;
using System.Windows;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model for the DN of a third-party piping product, stored in the HnDeviceDimData
    /// attribute.
    /// </summary>
    public class ThirdPartyPipingProductVM : BaseVM
    {
        private CheckChanges checkChanges;
        private string hnDnErrors;
        private string originalHnDn;

        /// <summary>
        /// The constructor for ThirdPartyEquipment.
        /// </summary>
        public ThirdPartyPipingProductVM(GarnoNex.ViewModels.VariantViewModels.VariantVM variantVm, CheckChanges checkChanges)
        {
            this.VariantVM = variantVm;
            this.checkChanges = checkChanges;

            // Save original values for cancellation and backwards compatibility
            originalHnDn = ThirdPartyProductHnDiameter;
        }

        /// <summary>
        /// The Variant View Model instance.
        /// </summary>
        public GarnoNex.ViewModels.VariantViewModels.VariantVM VariantVM { get; set; }

        /// <summary>
        /// Property for the DN. Updates attributes and notifies changes
        /// </summary>
        public string ThirdPartyProductHnDiameter
        {
            get
            {
                ProductAttribute dnDAtr;
                // The attribute key is built from the member name of the anonymous object.
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { HnDeviceDimData = (short)QbaseInternalAttributeID.HnDeviceDimData }), out dnDAtr);
                MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData dnDValue = (MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData)dnDAtr.GetValue<object>();
                if (dnDValue != null)
                {
                    // Empty text means the attribute holds no dimension data.
                    return dnDValue.DN.ToString();
                }
                return string.Empty;
            }
            set
            {
                float tempVal;
                // Commas become points before an invariant parse. Text that cannot be parsed is
                // ignored and leaves the stored value unchanged.
                if (float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out tempVal))
                {
                    // Convert.ToInt16 rounds to the nearest even number on a tie, so "25.5" gives
                    // 26 and "24.5" gives 24. A value outside the range of short throws
                    // OverflowException.
                    short convertedValue = Convert.ToInt16(tempVal);
                    ProductAttribute dnDAtr;
                    VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { HnDeviceDimData = (short)QbaseInternalAttributeID.HnDeviceDimData }), out dnDAtr);
                    MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData dnDValue = (MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData)dnDAtr.GetValue<object>();
                    // Only existing dimension data is updated. When the attribute holds none, the
                    // edit is dropped.
                    if (dnDValue != null)
                    {
                        dnDValue.DN = convertedValue;
                        dnDAtr.SetValue<object>(dnDValue);
                        checkChanges.CheckAttributeChanges();
                        NotifyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Method that contains all the main validations that need to happen.
        /// </summary>
        public void ValidationHandler()
        {
            string errors = string.Empty;

            if (hnDnErrors != null && !errors.Contains(hnDnErrors))
            {
                MCCommonUtils.JoinStringsWithCR(ref errors, hnDnErrors);
            }

            VariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Method that handles the validation of the inserted data in the User Interface.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string error;
            MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData hnDnAtrVal = VariantVM.Variant.Attributes["HnDeviceDimData"].Value as MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData;
            short hnDnVal = hnDnAtrVal != null ? hnDnAtrVal.DN : (short)0;

            // Validations are needed only if value is not empty and is convertible to short value.
            // The attribute is readonly from database and inherent from connectors, but it is for backwards compatibility.
            if (Int16.TryParse(ThirdPartyProductHnDiameter, out hnDnVal))
            {
                error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(hnDnVal));

                if (error.Equals(string.Empty))
                {
                    error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(hnDnVal));
                }

                hnDnErrors = error;
            }

            ValidationHandler();

            // Returning string.Empty does not trigger validation in the front end.
            return string.Empty;
        }

        /// <summary>
        /// Method for reverting changes in case of cancellation. Reverts all changes
        /// made during the session.
        /// </summary>
        public void ReturnOriginalValues()
        {
            ProductAttribute hnDnAtr;
            VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { HnDeviceDimData = (short)QbaseInternalAttributeID.HnDeviceDimData }), out hnDnAtr);
            MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData dnDValue = (MCDatabaseController.Models.OverridedMagiQpd.HnDeviceDimData)hnDnAtr.GetValue<object>();
            // With no dimension data, assigning empty text fails the parse and changes nothing.
            if (dnDValue != null)
            {
                ThirdPartyProductHnDiameter = originalHnDn;
            }
            else
            {
                ThirdPartyProductHnDiameter = string.Empty;
            }

            NotifyChanges();
        }

        /// <summary>
        /// Method for notifying all the changes happened to the properties.
        /// </summary>
        private void NotifyChanges()
        {
            NotifyPropertyChanged("ThirdPartyProductHnDiameter");
        }
    }
}
