// Stand-in for the octave correction table rules of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the octave correction (Koct) rows.
    /// </summary>
    public static class KoctValidator
    {
        /// <summary>
        /// EqualFanSpeedNotAllowed, keyed by row index, for every row whose adjustment value A
        /// (fan speed) is entered and equal to that of another row.
        /// </summary>
        public static Dictionary<int, ErrorMessage> ValidateForEqualFanSpeed(List<KoctGeneral> rows)
        {
            var errors = new Dictionary<int, ErrorMessage>();
            List<float> values = rows.Select(row => row.AAsFloat).ToList();
            for (int i = 0; i < values.Count; i++)
            {
                if (ValueCheck.IsSet(values[i]) && values.Where((value, j) => j != i && value == values[i]).Any())
                {
                    errors[i] = ErrorMessage.EqualFanSpeedNotAllowed;
                }
            }
            return errors;
        }
    }
}
