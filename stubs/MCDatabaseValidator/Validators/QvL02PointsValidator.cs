// Stand-in for the throw length rules of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the throw length rows of an air device: flow Qv and throw length L0.2 per row
    /// (-999 marks a value not entered). Errors are keyed by row index.
    /// </summary>
    public static class QvL02PointsValidator
    {
        /// <summary>
        /// GeneralVentilation_IncompleteValues for every row with only one of its two values.
        /// </summary>
        public static ValidationItem ValidateCompleteRows(List<QvL02Points> rows)
        {
            var item = new ValidationItem();
            for (int i = 0; i < rows.Count; i++)
            {
                if (ValueCheck.IsSet(rows[i].Qv) != ValueCheck.IsSet(rows[i].L02))
                {
                    item.AddRow(i, ErrorMessage.GeneralVentilation_IncompleteValues);
                }
            }
            return item;
        }

        /// <summary>
        /// Over the complete rows in order, the flow must rise from row to row
        /// (GeneralVentilation_QvIsNotIncreasingWithKvalue) and the throw length with it
        /// (GeneralVentilation_L02IsNotIncreasingWithQv).
        /// </summary>
        public static ValidationItem ValidateForQvL02Order(List<QvL02Points> rows)
        {
            var item = new ValidationItem();
            List<int> complete = Enumerable.Range(0, rows.Count).Where(i => IsComplete(rows[i])).ToList();
            for (int n = 1; n < complete.Count; n++)
            {
                QvL02Points previous = rows[complete[n - 1]];
                QvL02Points current = rows[complete[n]];
                if (current.Qv <= previous.Qv)
                {
                    item.AddRow(complete[n], ErrorMessage.GeneralVentilation_QvIsNotIncreasingWithKvalue);
                }
                else if (current.L02 <= previous.L02)
                {
                    item.AddRow(complete[n], ErrorMessage.GeneralVentilation_L02IsNotIncreasingWithQv);
                }
            }
            return item;
        }

        /// <summary>
        /// The exponent form needs two complete rows, otherwise one; too few puts
        /// GeneralVentilation_TooFewThrowLengthValuesInWithExponentRows or
        /// GeneralVentilation_TooFewThrowLengthValuesInRows on every row.
        /// </summary>
        public static ValidationItem ValidateForMinimumValuePairs(List<QvL02Points> rows, bool isWithExponent)
        {
            var item = new ValidationItem();
            if (rows.Count(IsComplete) < (isWithExponent ? 2 : 1))
            {
                ErrorMessage error = isWithExponent ? ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInWithExponentRows : ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInRows;
                for (int i = 0; i < rows.Count; i++)
                {
                    item.AddRow(i, error);
                }
            }
            return item;
        }

        /// <summary>
        /// True when flow and throw length are entered.
        /// </summary>
        private static bool IsComplete(QvL02Points row)
        {
            return ValueCheck.IsSet(row.Qv) && ValueCheck.IsSet(row.L02);
        }
    }
}
