// Stand-in for the sizing range rules of the outside MCDatabaseValidator library, which can't be had.
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the flow and pressure limits of a device: each bound is checked on its own
    /// (not a number, negative, zero) and against its partner bound (equal, minimum larger).
    /// A bound of -999 (not entered) breaks no rule and is not compared.
    /// </summary>
    public static class DeviceDimDataValidator
    {
        /// <summary>
        /// Checks the smallest flow against the largest.
        /// </summary>
        public static ValidationItem ValidateFlowMin(float flowMin, float flowMax, bool checkZero)
        {
            return ValidateRange(flowMin, flowMin, flowMax, checkZero);
        }

        /// <summary>
        /// Checks the largest flow against the smallest.
        /// </summary>
        public static ValidationItem ValidateFlowMax(float flowMax, float flowMin, bool checkZero)
        {
            return ValidateRange(flowMax, flowMin, flowMax, checkZero);
        }

        /// <summary>
        /// Checks the smallest pressure drop against the largest.
        /// </summary>
        public static ValidationItem ValidatePressureMin(float pressureMin, float pressureMax, bool checkZero)
        {
            return ValidateRange(pressureMin, pressureMin, pressureMax, checkZero);
        }

        /// <summary>
        /// Checks the largest pressure drop against the smallest.
        /// </summary>
        public static ValidationItem ValidatePressureMax(float pressureMax, float pressureMin, bool checkZero)
        {
            return ValidateRange(pressureMax, pressureMin, pressureMax, checkZero);
        }

        /// <summary>
        /// ValueZero when the flow is zero, otherwise NoError.
        /// </summary>
        public static ErrorMessage ValidateZeroFlow(float flow)
        {
            return flow == 0 ? ErrorMessage.ValueZero : ErrorMessage.NoError;
        }

        /// <summary>
        /// Relation of the bounds first, then the checked value's own faults, so the value's own
        /// fault comes last in the list.
        /// </summary>
        private static ValidationItem ValidateRange(float value, float min, float max, bool checkZero)
        {
            var item = new ValidationItem();
            if (ValueCheck.IsSet(min) && ValueCheck.IsSet(max))
            {
                if (min > max)
                {
                    item.Add(ErrorMessage.MinLargerThanMax);
                }
                else if (min == max)
                {
                    item.Add(ErrorMessage.ValuesEqual);
                }
            }
            if (float.IsNaN(value) || float.IsInfinity(value))
            {
                item.Add(ErrorMessage.NotANumber);
            }
            else if (ValueCheck.IsSet(value) && value < 0)
            {
                item.Add(ErrorMessage.ValueNegative);
            }
            else if (checkZero && value == 0)
            {
                item.Add(ErrorMessage.ValueZero);
            }
            return item;
        }
    }
}
