// Stand-in for the pressure-drop point rules of the outside MCDatabaseValidator library, which can't be had.
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for one value of a flow and pressure-drop point.
    /// </summary>
    public static class DpCurveValidator
    {
        /// <summary>
        /// ValueZero for a zero value, ValueNegative for a negative one (-999, not entered,
        /// passes). The target names the value in the result.
        /// </summary>
        public static ValidationItem ValidateQvDp(float value, ValidationTarget target)
        {
            var item = new ValidationItem { AttributeName = target.ToString() };
            if (value == 0)
            {
                item.Add(ErrorMessage.ValueZero);
            }
            else if (ValueCheck.IsSet(value) && value < 0)
            {
                item.Add(ErrorMessage.ValueNegative);
            }
            return item;
        }
    }
}
