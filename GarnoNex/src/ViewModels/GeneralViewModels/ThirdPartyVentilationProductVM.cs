using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Helpers;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;
using MCDatabaseValidator.Validators;
using System;
using System.Windows;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model for the connector size of a third-party ventilation product. A round connector
    /// uses d1 as its diameter. A rectangular one uses d1 as width and d2 as height, all in
    /// AirDeviceDimData.
    /// </summary>
    public class ThirdPartyVentilationProductVM : BaseVM
    {
        private CheckChanges checkChanges;
        private string d1Errors;
        private string d2Errors;

        // Values to be checked on cancellation.
        private short originalD1;
        private short originalD2;

        // Should be checked at the 3rd party equipment add/edit.
        private bool isRoundConnector;

        /// <summary>
        /// The constructor for ThirdPartyEquipment.
        /// </summary>
        public ThirdPartyVentilationProductVM(GarnoNex.ViewModels.VariantViewModels.VariantVM variantVm, CheckChanges checkChanges, bool isRoundConnector)
        {
            this.VariantVM = variantVm;
            this.checkChanges = checkChanges;

            // Is needed to check the validation of inserted values.
            this.isRoundConnector = isRoundConnector;

            // Original boolean values for logic at the 3rd party add/edit
            HasShapeChanged = false;

            /* This is done because the original connector can be of type Y and we want to 
            *  keep the shape consistent with the backend (type: R). The logic does not check type of
            *  the connector since only ERSE logic depends on the type. */
            if (isRoundConnector)
            {
                // A round connector must have no height, so any height clears both values. A
                // rectangular connector with zero height has its width cleared as well.
                // HasShapeChanged tells the caller that a reset happened.
                if (ThirdPartyProductHeight != 0)
                {
                    this.ThirdPartyProductDiameter = 0;
                    this.ThirdPartyProductHeight = 0;
                    HasShapeChanged = true;
                }
            }
            else
            {
                if (ThirdPartyProductHeight == 0)
                {
                    ThirdPartyProductWidth = 0;
                    ThirdPartyProductHeight = 0;
                    HasShapeChanged = true;
                }
            }

            // Save original values for cancellation and backwards compatibility
            originalD1 = ThirdPartyProductDiameter;
            originalD1 = ThirdPartyProductWidth;
            originalD2 = ThirdPartyProductHeight;

        }

        /// <summary>
        /// The Variant View Model instance.
        /// </summary>
        public GarnoNex.ViewModels.VariantViewModels.VariantVM VariantVM { get; set; }

        /// <summary>
        /// Property for the D1. Updates attributes and notifies changes
        /// </summary>
        public short ThirdPartyProductDiameter
        {
            get
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    return flowDimValue.d1;
                }
                return default(short);
            }
            set
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    // Writing the diameter always sets d2 to 0, so setting a diameter clears the
                    // height.
                    flowDimValue.d1 = value;
                    //For update d2 to zero.
                    flowDimValue.d2 = 0;
                    productAtr.SetValue<object>(flowDimValue);
                    checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Property for the Width, replaced flow dim value. Updates attributes and notifies changes
        /// </summary>
        public short ThirdPartyProductWidth
        {
            // Width and Diameter read and write the same field, d1.
            get
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    return flowDimValue.d1;
                }
                return default(short);
            }
            set
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    // Width is saved on d1
                    flowDimValue.d1 = value;

                    productAtr.SetValue<object>(flowDimValue);
                    checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Property for the Height, replaced flow dim value. Updates attributes and notifies changes
        /// </summary>
        public short ThirdPartyProductHeight
        {
            get
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    return flowDimValue.d2;
                }
                return default(short);
            }
            set
            {
                ProductAttribute productAtr;
                VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
                AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
                if (flowDimValue != null)
                {
                    // Height is saved on d2
                    flowDimValue.d2 = value;
                    productAtr.SetValue<object>(flowDimValue);
                    checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Whether the connector shape was reset when the view model was created.
        /// </summary>
        public bool HasShapeChanged { get; set; }

        /// <summary>
        /// Method that contains all the main validations that need to happen.
        /// </summary>
        public void ValidationHandler()
        {
            string errors = string.Empty;

            if (d1Errors != null && !errors.Contains(d1Errors))
            {
                MCCommonUtils.JoinStringsWithCR(ref errors, d1Errors);
            }

            if (d2Errors != null && !errors.Contains(d2Errors))
            {
                MCCommonUtils.JoinStringsWithCR(ref errors, d2Errors);
            }

            // Height errors count only when the current product is rectangular. The error flag is
            // set only on GeneralVentilationVariantVM instances.
            if (!string.IsNullOrEmpty(d1Errors) ||
                (!string.IsNullOrEmpty(d2Errors) && this.VariantVM.MainVM.CurrentProductVM.IsRectangularThirdPartyProduct) == true)
            {
                if (this.VariantVM is GeneralVentilationVariantVM)
                {
                    var variantVm = (GeneralVentilationVariantVM)this.VariantVM;
                    variantVm.IsThirdPartyProductValidationErrors = true;
                }
            }
            else
            {
                if (this.VariantVM is GeneralVentilationVariantVM)
                {
                    var variantVm = (GeneralVentilationVariantVM)this.VariantVM;
                    variantVm.IsThirdPartyProductValidationErrors = false;
                }
            }

            VariantVM.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Method that handles the validation of the inserted data in the User Interface.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string error = string.Empty;
            string error2 = string.Empty;

            // A round connector checks only d1. error2 stays empty, so an earlier height error is
            // cleared.
            if (isRoundConnector)
            {
                error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(ThirdPartyProductDiameter));
                if (error.Equals(string.Empty))
                {
                    error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(ThirdPartyProductDiameter));
                }
            }
            else
            {
                error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(ThirdPartyProductWidth));
                if (error.Equals(string.Empty))
                {
                    error = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(ThirdPartyProductWidth));
                }

                error2 = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(ThirdPartyProductHeight));
                if (error2.Equals(string.Empty))
                {
                    error2 = ValidationUtils.GetValidationError(GeneralValidations.ValidateForZero(ThirdPartyProductHeight));
                }
            }

            d1Errors = error;
            d2Errors = error2;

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
            ProductAttribute productAtr;
            VariantVM.Variant.TryGetAttribute(MCCommonUtils.GetName(new { AirDeviceDimData = (short)QbaseInternalAttributeID.AirDeviceDimData }), out productAtr);
            AirDeviceDimData flowDimValue = (AirDeviceDimData)productAtr.GetValue<object>();
            if (flowDimValue != null)
            {
                // Order matters: the Diameter setter sets d2 to 0, so the height must be restored
                // last.
                ThirdPartyProductDiameter = originalD1;
                ThirdPartyProductWidth = originalD1;
                ThirdPartyProductHeight = originalD2;
            }
            else
            {
                // With no dimension data, these setters do nothing.
                ThirdPartyProductDiameter = 0;
                ThirdPartyProductWidth = 0;
                ThirdPartyProductHeight = 0;
            }
            NotifyChanges();
        }

        /// <summary>
        /// Method for notifying all the changes happened to the properties.
        /// </summary>
        public void NotifyChanges()
        {
            // All three properties are notified because they share the d1 and d2 fields.
            this.NotifyPropertyChanged("ThirdPartyProductDiameter");
            this.NotifyPropertyChanged("ThirdPartyProductWidth");
            this.NotifyPropertyChanged("ThirdPartyProductHeight");
        }
    }
}
