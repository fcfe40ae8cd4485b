using System.Collections.Generic;
using MCDatabaseController.QbaseHandlers;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A fan or air handling unit (class 4277825). Product XML names its values as in
    /// <see cref="AIDToElemNames"/>; a fan is valid when the mandatory attributes have values
    /// and the version id and nominal air flow pass the special validation.
    /// </summary>
    public class FanProduct : Product
    {
        #region Fields

        private static readonly Dictionary<short, string> fanElemNames = new Dictionary<short, string>(CommonElemNames)
        {
            { (short)QbaseInternalAttributeID.FanTypeCode, "fanType" },
            { (short)QbaseInternalAttributeID.FanNominalAirflow, "nominalAirflow" },
            { (short)QbaseInternalAttributeID.FanMaxTotalPressure, "maxTotalPressure" },
            { (short)QbaseInternalAttributeID.FanMotorPower, "motorPower" },
            { (short)QbaseInternalAttributeID.FanSpeed, "speed" }
        };

        private DeviceType fanDeviceType;

        #endregion

        #region Types

        /// <summary>
        /// The fan's function in the air system.
        /// </summary>
        public enum DeviceType
        {
            SUPPLYOUTDOOR,
            EXTRACT,
            DUCTFAN,
            TypeFanOneSystem,
            TypeFanSupply,
            TypeFanExtract
        }

        /// <summary>
        /// The kind of fan as the user picks it.
        /// </summary>
        public enum UserDeviceType
        {
            None,
            AxialFan,
            CentrifugalFan
        }

        /// <summary>
        /// The fan type code stored in FanTypeCode.
        /// </summary>
        public enum fanTypeCode
        {
            StandardFan,
            PlugFan,
            BackDraftFan
        }

        #endregion

        #region Properties

        /// <summary>
        /// The fan's function as the product was read or created with it: taken from the
        /// deviceType attribute (by name) after a read, and a set writes it into the attribute
        /// too. A change of the attribute alone (the editor's type choice) leaves it at the
        /// previous type until it is set. A fan without one supplies outdoor air.
        /// </summary>
        public DeviceType FanDeviceType
        {
            get { return fanDeviceType; }
            set
            {
                fanDeviceType = value;
                SetDeviceType(value);
            }
        }

        protected override Dictionary<short, string> AIDToElemNames
        {
            get { return fanElemNames; }
        }

        protected override List<short> MandatoryAttributes
        {
            get
            {
                return new List<short>
                {
                    (short)QbaseInternalAttributeID.ProductMainmanufacturer,
                    (short)QbaseInternalAttributeID.ProductCodeALL,
                    (short)QbaseInternalAttributeID.VersionID,
                    (short)QbaseInternalAttributeID.FanTypeCode,
                    (short)QbaseInternalAttributeID.FanNominalAirflow,
                    (short)QbaseInternalAttributeID.FanMaxTotalPressure
                };
            }
        }

        protected override List<short> MandatoryAttributesWithSpecialValidation
        {
            get
            {
                return new List<short>
                {
                    (short)QbaseInternalAttributeID.VersionID,
                    (short)QbaseInternalAttributeID.FanNominalAirflow
                };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// As <see cref="Product.ProductUpdateAfterRead"/>; FanDeviceType takes the stored type.
        /// </summary>
        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            fanDeviceType = GetDeviceType(DeviceType.SUPPLYOUTDOOR);
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
        }

        #endregion
    }
}
