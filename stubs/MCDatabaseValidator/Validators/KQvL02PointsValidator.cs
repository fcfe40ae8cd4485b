// Stand-in for the adjustable throw length rules of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the throw length rows of an adjustable air device: adjustment k (held as text
    /// bytes), flow Qv and throw length L0.2 per row. A row is complete when all three are
    /// entered (-999 marks a number not entered). Errors are keyed by row index.
    /// </summary>
    public static class KQvL02PointsValidator
    {
        /// <summary>
        /// GeneralVentilation_IncompleteValues for every row that holds some of its three values
        /// but not all.
        /// </summary>
        public static ValidationItem ValidateCompleteRows(List<KQvL02Points> rows)
        {
            var item = new ValidationItem();
            for (int i = 0; i < rows.Count; i++)
            {
                int entered = (Adjustment(rows[i]).HasValue ? 1 : 0) + (ValueCheck.IsSet(rows[i].Qv) ? 1 : 0) + (ValueCheck.IsSet(rows[i].L02) ? 1 : 0);
                if (entered > 0 && entered < 3)
                {
                    item.AddRow(i, ErrorMessage.GeneralVentilation_IncompleteValues);
                }
            }
            return item;
        }

        /// <summary>
        /// With the exponent form every adjustment needs at least two complete rows
        /// (GeneralVentilation_TwoEqualAdjustmentValueNeeded on a single one); without it an
        /// adjustment has exactly one (GeneralVentilation_TooManyAdjustmentRows on each of
        /// several).
        /// </summary>
        public static ValidationItem ValidateForTwoEqualAdjustment(List<KQvL02Points> rows, bool isWithExponent)
        {
            var item = new ValidationItem();
            foreach (var group in CompleteRows(rows).GroupBy(row => row.K))
            {
                int count = group.Count();
                foreach (var row in group)
                {
                    if (isWithExponent && count < 2)
                    {
                        item.AddRow(row.Index, ErrorMessage.GeneralVentilation_TwoEqualAdjustmentValueNeeded);
                    }
                    else if (!isWithExponent && count > 1)
                    {
                        item.AddRow(row.Index, ErrorMessage.GeneralVentilation_TooManyAdjustmentRows);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Order of the complete rows: the rows of an adjustment must be next to each other
        /// (…AdjustmentInRowsIsNotGroupedLogically) and these runs must ascend by adjustment
        /// (…KvalueIsNotAscending); within a run the flow must rise from row to row
        /// (…AdjustmentInRowsIsNotInIncreasingOrder) and the throw length with it
        /// (…L02IsNotIncreasingWithQv); and the largest flow of an adjustment must rise with the
        /// adjustment (…QvIsNotIncreasingWithKvalue).
        /// </summary>
        public static ValidationItem ValidateAdjustmentOrder(List<KQvL02Points> rows)
        {
            var item = new ValidationItem();
            List<Row> complete = CompleteRows(rows);
            var runs = new List<List<Row>>();
            for (int i = 0; i < complete.Count; i++)
            {
                Row row = complete[i];
                if (i > 0 && row.K == complete[i - 1].K)
                {
                    runs[runs.Count - 1].Add(row);
                    continue;
                }
                if (runs.Any(run => run[0].K == row.K))
                {
                    item.AddRow(row.Index, ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotGroupedLogically);
                }
                else if (runs.Count > 0 && row.K < runs[runs.Count - 1][0].K)
                {
                    item.AddRow(row.Index, ErrorMessage.GeneralVentilation_KvalueIsNotAscending);
                }
                runs.Add(new List<Row> { row });
            }
            foreach (List<Row> run in runs)
            {
                for (int i = 1; i < run.Count; i++)
                {
                    if (run[i].Qv <= run[i - 1].Qv)
                    {
                        item.AddRow(run[i].Index, ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotInIncreasingOrder);
                    }
                    else if (run[i].L02 <= run[i - 1].L02)
                    {
                        item.AddRow(run[i].Index, ErrorMessage.GeneralVentilation_L02IsNotIncreasingWithQv);
                    }
                }
            }
            List<IGrouping<double, Row>> byAdjustment = complete.GroupBy(row => row.K).OrderBy(group => group.Key).ToList();
            for (int i = 1; i < byAdjustment.Count; i++)
            {
                if (byAdjustment[i].Max(row => row.Qv) <= byAdjustment[i - 1].Max(row => row.Qv))
                {
                    item.AddRow(byAdjustment[i].First().Index, ErrorMessage.GeneralVentilation_QvIsNotIncreasingWithKvalue);
                }
            }
            return item;
        }

        /// <summary>
        /// Fewer than two different adjustments among the complete rows puts
        /// GeneralVentilation_TooFewValuesInWithExponentRows (exponent form) or
        /// GeneralVentilation_TooFewValuesInRows on every row.
        /// </summary>
        public static ValidationItem ValidateForMinimumValuePairs(List<KQvL02Points> rows, bool isWithExponent)
        {
            var item = new ValidationItem();
            if (CompleteRows(rows).Select(row => row.K).Distinct().Count() < 2)
            {
                ErrorMessage error = isWithExponent ? ErrorMessage.GeneralVentilation_TooFewValuesInWithExponentRows : ErrorMessage.GeneralVentilation_TooFewValuesInRows;
                for (int i = 0; i < rows.Count; i++)
                {
                    item.AddRow(i, error);
                }
            }
            return item;
        }

        /// <summary>
        /// The adjustment of a row as a number; null when not entered or not a number.
        /// </summary>
        private static double? Adjustment(KQvL02Points point)
        {
            if (point.k == null)
            {
                return null;
            }
            string text = Encoding.UTF8.GetString(point.k).TrimEnd('\0').Trim().Replace(",", ".");
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        /// <summary>
        /// The complete rows in list order.
        /// </summary>
        private static List<Row> CompleteRows(List<KQvL02Points> rows)
        {
            var complete = new List<Row>();
            for (int i = 0; i < rows.Count; i++)
            {
                double? k = Adjustment(rows[i]);
                if (k.HasValue && ValueCheck.IsSet(rows[i].Qv) && ValueCheck.IsSet(rows[i].L02))
                {
                    complete.Add(new Row { Index = i, K = k.Value, Qv = rows[i].Qv, L02 = rows[i].L02 });
                }
            }
            return complete;
        }

        /// <summary>
        /// A complete row with its index.
        /// </summary>
        private class Row
        {
            public int Index;
            public double K;
            public float Qv;
            public float L02;
        }
    }
}
