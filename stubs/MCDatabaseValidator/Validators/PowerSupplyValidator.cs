// Stand-in for the power supply rules of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the electrical connection data of a device.
    /// </summary>
    public static class PowerSupplyValidator
    {
        /// <summary>
        /// One result per value, named "Voltage", "Power", "Current" and "CosPhi": ValueNegative
        /// when the value is negative, otherwise NoError. No data gives no results.
        /// </summary>
        public static List<ValidationItem> ValidatePowerSupply(QpdElectConnDimData data)
        {
            var items = new List<ValidationItem>();
            if (data == null)
            {
                return items;
            }
            items.Add(GeneralValidations.ValidateForNegativeValue(data.voltage, "Voltage"));
            items.Add(GeneralValidations.ValidateForNegativeValue(data.power, "Power"));
            items.Add(GeneralValidations.ValidateForNegativeValue(data.current, "Current"));
            items.Add(GeneralValidations.ValidateForNegativeValue(data.cosPhi, "CosPhi"));
            return items;
        }
    }
}
