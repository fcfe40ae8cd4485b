// Stand-in for the general value rules of the outside MCDatabaseValidator library, which can't be had.
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for single values. A value of -999 (not entered) breaks none of them.
    /// </summary>
    public static class GeneralValidations
    {
        /// <summary>
        /// ValueNegative when the value is below zero.
        /// </summary>
        public static ValidationItem ValidateForNegativeValue(double value, string attributeName = "")
        {
            var item = new ValidationItem { AttributeName = attributeName };
            if (ValueCheck.IsSet(value) && value < 0)
            {
                item.Add(ErrorMessage.ValueNegative);
            }
            return item;
        }

        /// <summary>
        /// ValueZero when the value is zero.
        /// </summary>
        public static ValidationItem ValidateForZero(double value, string attributeName = "")
        {
            var item = new ValidationItem { AttributeName = attributeName };
            if (value == 0)
            {
                item.Add(ErrorMessage.ValueZero);
            }
            return item;
        }

        /// <summary>
        /// ValueOfMinHasToBeSmaller when the second size is not smaller than the first (a
        /// reduction or branch goes from DN1 to a smaller DN2).
        /// </summary>
        public static ValidationItem ValidateForDN1GreaterThanDN2(double dn1, double dn2, string attributeName = "")
        {
            var item = new ValidationItem { AttributeName = attributeName };
            if (ValueCheck.IsSet(dn1) && ValueCheck.IsSet(dn2) && dn2 >= dn1)
            {
                item.Add(ErrorMessage.ValueOfMinHasToBeSmaller);
            }
            return item;
        }
    }
}
