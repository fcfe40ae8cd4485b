// Stand-in for the flow, pressure and sound table rules of the outside MCDatabaseValidator library, which can't be had.
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the flow, pressure and sound rows of fans and air devices. A row's fan speed
    /// column holds the fan speed or the adjustment; -999 marks a value not entered. A row has
    /// sound data when any octave band level is entered. Row errors are keyed by row index, flow
    /// errors by the flow.
    /// </summary>
    public static class QvDpLwPointsValidator
    {
        /// <summary>
        /// PRESSURE_LOSS_VALUES_CANNOT_BE_EQUAL for every flow that has two rows with the same
        /// pressure.
        /// </summary>
        public static ValidationItem ValidateEqualPressureValues(List<QvDpLwPointsGeneral> rows)
        {
            var item = new ValidationItem();
            foreach (var flow in rows.Where(HasFlowAndPressure).GroupBy(row => row.QvAsFloat))
            {
                if (flow.GroupBy(row => row.DpAsFloat).Any(pressure => pressure.Count() > 1))
                {
                    item.AddValue(flow.Key, ErrorMessage.PRESSURE_LOSS_VALUES_CANNOT_BE_EQUAL);
                }
            }
            return item;
        }

        /// <summary>
        /// TWO_PRESSURE_LOSS_VALUES_REQUIRED for every flow with fewer than two rows that hold a
        /// pressure.
        /// </summary>
        public static ValidationItem ValidateForAtLeastTwoPressurePoints(List<QvDpLwPointsGeneral> rows)
        {
            var item = new ValidationItem();
            foreach (var flow in rows.Where(row => ValueCheck.IsSet(row.QvAsFloat)).GroupBy(row => row.QvAsFloat))
            {
                if (flow.Count(row => ValueCheck.IsSet(row.DpAsFloat)) < 2)
                {
                    item.AddValue(flow.Key, ErrorMessage.TWO_PRESSURE_LOSS_VALUES_REQUIRED);
                }
            }
            return item;
        }

        /// <summary>
        /// TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED for every row whose flow equals that of another row
        /// of the same fan speed.
        /// </summary>
        public static ValidationItem ValidateForEqualFlow(List<QvDpLwPointsGeneral> rows)
        {
            var item = new ValidationItem();
            for (int i = 0; i < rows.Count; i++)
            {
                if (!ValueCheck.IsSet(rows[i].QvAsFloat))
                {
                    continue;
                }
                for (int j = 0; j < rows.Count; j++)
                {
                    if (j != i && rows[j].QvAsFloat == rows[i].QvAsFloat && rows[j].FanSpeedAsFloat == rows[i].FanSpeedAsFloat)
                    {
                        item.AddRow(i, ErrorMessage.TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// ADJUSTMENT_VALUE_MISSING for every row whose fan speed is entered but is none of the
        /// adjustment values of the octave correction rows.
        /// </summary>
        public static ValidationItem ValidateForFanSpeedMissingInKoctTable(List<QvDpLwPointsGeneral> rows, List<KoctGeneral> koctRows)
        {
            var item = new ValidationItem();
            var adjustments = new HashSet<float>(koctRows.Select(koct => koct.AAsFloat).Where(a => ValueCheck.IsSet(a)));
            for (int i = 0; i < rows.Count; i++)
            {
                float fanSpeed = rows[i].FanSpeedAsFloat;
                if (ValueCheck.IsSet(fanSpeed) && !adjustments.Contains(fanSpeed))
                {
                    item.AddRow(i, ErrorMessage.ADJUSTMENT_VALUE_MISSING);
                }
            }
            return item;
        }

        /// <summary>
        /// Within each fan speed, ordered by flow (or by pressure for the target
        /// QvDpLwPointsVentilationPressure), the total sound level of a row (as the sound rows show
        /// it) must be higher than that of the row with the next lower flow (pressure);
        /// LwValuesMustIncrease11 on each row where it isn't.
        /// </summary>
        public static ValidationItem ValidateForIncreasingLw(List<QvDpLwPointsGeneral> rows, ValidationTarget target)
        {
            var item = new ValidationItem { AttributeName = target.ToString() };
            bool byPressure = target == ValidationTarget.QvDpLwPointsVentilationPressure;
            var measured = Enumerable.Range(0, rows.Count)
                .Where(i => HasSound(rows[i]))
                .Select(i => new { Index = i, Row = rows[i], Key = byPressure ? rows[i].DpAsFloat : rows[i].QvAsFloat, Level = CalculationUtils.CalculateCommonSoundLevel(null, rows[i]).Item1 })
                .Where(x => ValueCheck.IsSet(x.Key));
            foreach (var fanSpeed in measured.GroupBy(x => x.Row.FanSpeedAsFloat))
            {
                var ordered = fanSpeed.OrderBy(x => x.Key).ToList();
                for (int n = 1; n < ordered.Count; n++)
                {
                    if (ordered[n].Key > ordered[n - 1].Key && ordered[n].Level <= ordered[n - 1].Level)
                    {
                        item.AddRow(ordered[n].Index, ErrorMessage.LwValuesMustIncrease11);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Fewer than two rows holding both flow and pressure puts NEED_ATLEAST_2_VALUE_PAIRS on
        /// every row that holds any value.
        /// </summary>
        public static ValidationItem ValidateForMinimumValuePairs(List<QvDpLwPointsGeneral> rows)
        {
            var item = new ValidationItem();
            if (rows.Count(HasFlowAndPressure) < 2)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (!IsEmpty(rows[i]))
                    {
                        item.AddRow(i, ErrorMessage.NEED_ATLEAST_2_VALUE_PAIRS);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// ADJUSTMENT_VALUE_MISSING once for each fan speed of the pressure points (with flow and
        /// pressure) that has no sound row.
        /// </summary>
        public static ValidationItem ValidateForSoundDataInEveryFanSpeed(List<QvDpLwPointsGeneral> rows, List<QvDpPointsGeneral> points)
        {
            var item = new ValidationItem();
            HashSet<float> withSound = SoundFanSpeeds(rows);
            foreach (float fanSpeed in PressureFanSpeeds(points))
            {
                if (!withSound.Contains(fanSpeed))
                {
                    item.Add(ErrorMessage.ADJUSTMENT_VALUE_MISSING);
                }
            }
            return item;
        }

        /// <summary>
        /// MinFanSpeedValueMissing39 when the smallest fan speed of the pressure points has no
        /// sound row, then MaxFanSpeedValueMissing40 when the largest hasn't.
        /// </summary>
        public static ValidationItem ValidateForSoundDataMissingForMaxMinFanSpeed(List<QvDpLwPointsGeneral> rows, List<QvDpPointsGeneral> points)
        {
            return ValidateMinMaxPresent(SoundFanSpeeds(rows), PressureFanSpeeds(points), ErrorMessage.MinFanSpeedValueMissing39, ErrorMessage.MaxFanSpeedValueMissing40);
        }

        /// <summary>
        /// MinAdjustmentValueMissing15 when the smallest adjustment of the pressure curves has no
        /// sound row, then MaxAdjustmentValueMissing16 when the largest hasn't.
        /// </summary>
        public static ValidationItem ValidateForSoundDataMissingForMaxMinPressure(List<QvDpLwPointsGeneral> rows, List<ADpCurves> curves)
        {
            List<float> adjustments = curves.Select(curve => curve.a).Where(a => ValueCheck.IsSet(a)).Distinct().ToList();
            return ValidateMinMaxPresent(SoundFanSpeeds(rows), adjustments, ErrorMessage.MinAdjustmentValueMissing15, ErrorMessage.MaxAdjustmentValueMissing16);
        }

        /// <summary>
        /// ValueForSoundLevelOutOfRange200 for every row with an octave band level outside 0 to
        /// 200 dB.
        /// </summary>
        public static ValidationItem ValidateForSoundLevelOutOfRange(List<QvDpLwPointsGeneral> rows)
        {
            return ValidateBandRange(rows, 0, 200, ErrorMessage.ValueForSoundLevelOutOfRange200);
        }

        /// <summary>
        /// The lowest flow of the rows must be the device's smallest flow
        /// (QV_MIN_VALUE_SHOULD_BE_LOWEST_FLOW) and the highest its largest
        /// (QV_MAX_VALUE_SHOULD_BE_HIGHEST_FLOW). Without sizing data or flows nothing is checked.
        /// </summary>
        public static ValidationItem ValidateMinMaxAirFlow(List<QvDpLwPointsGeneral> rows, AirDeviceDimData dimData)
        {
            var item = new ValidationItem();
            List<float> flows = rows.Select(row => row.QvAsFloat).Where(qv => ValueCheck.IsSet(qv)).ToList();
            if (dimData == null || flows.Count == 0)
            {
                return item;
            }
            if (!SameFlow(flows.Min(), dimData.qvmin))
            {
                item.Add(ErrorMessage.QV_MIN_VALUE_SHOULD_BE_LOWEST_FLOW);
            }
            if (!SameFlow(flows.Max(), dimData.qvmax))
            {
                item.Add(ErrorMessage.QV_MAX_VALUE_SHOULD_BE_HIGHEST_FLOW);
            }
            return item;
        }

        /// <summary>
        /// The error, keyed by row index, for every row with an entered band value outside low to
        /// high.
        /// </summary>
        internal static ValidationItem ValidateBandRange(List<QvDpLwPointsGeneral> rows, double low, double high, ErrorMessage error)
        {
            var item = new ValidationItem();
            for (int i = 0; i < rows.Count; i++)
            {
                if (Bands(rows[i]).Any(value => ValueCheck.IsSet(value) && (value < low || value > high)))
                {
                    item.AddRow(i, error);
                }
            }
            return item;
        }

        /// <summary>
        /// Min then max message for the smallest and largest of the required values that are
        /// missing from the present ones.
        /// </summary>
        private static ValidationItem ValidateMinMaxPresent(HashSet<float> present, List<float> required, ErrorMessage minMissing, ErrorMessage maxMissing)
        {
            var item = new ValidationItem();
            if (required.Count == 0)
            {
                return item;
            }
            if (!present.Contains(required.Min()))
            {
                item.Add(minMissing);
            }
            if (!present.Contains(required.Max()))
            {
                item.Add(maxMissing);
            }
            return item;
        }

        /// <summary>
        /// Fan speeds of the sound rows (rows with sound data).
        /// </summary>
        private static HashSet<float> SoundFanSpeeds(List<QvDpLwPointsGeneral> rows)
        {
            return new HashSet<float>(rows.Where(HasSound).Select(row => row.FanSpeedAsFloat));
        }

        /// <summary>
        /// Distinct entered fan speeds of the pressure points that hold flow and pressure.
        /// </summary>
        private static List<float> PressureFanSpeeds(List<QvDpPointsGeneral> points)
        {
            return points.Where(point => ValueCheck.IsSet(point.Qv) && ValueCheck.IsSet(point.Dp) && ValueCheck.IsSet(point.FanSpeed))
                .Select(point => point.FanSpeed).Distinct().ToList();
        }

        /// <summary>
        /// True when both flows are equal to within a millionth of their size.
        /// </summary>
        private static bool SameFlow(float first, float second)
        {
            return Math.Abs(first - second) <= 1e-6 * Math.Max(Math.Abs(first), Math.Abs(second));
        }

        /// <summary>
        /// True when the row holds any octave band level.
        /// </summary>
        private static bool HasSound(QvDpLwPointsGeneral row)
        {
            return Bands(row).Any(level => ValueCheck.IsSet(level));
        }

        /// <summary>
        /// The eight octave band levels of a row, 63 Hz to 8000 Hz.
        /// </summary>
        private static IEnumerable<double> Bands(QvDpLwPointsGeneral row)
        {
            return new double[] { row.Lw63AsLong, row.Lw125AsLong, row.Lw250AsLong, row.Lw500AsLong, row.Lw1000AsLong, row.Lw2000AsLong, row.Lw4000AsLong, row.Lw8000AsLong };
        }

        /// <summary>
        /// True when the row holds both flow and pressure.
        /// </summary>
        private static bool HasFlowAndPressure(QvDpLwPointsGeneral row)
        {
            return ValueCheck.IsSet(row.QvAsFloat) && ValueCheck.IsSet(row.DpAsFloat);
        }

        /// <summary>
        /// True when the row holds no flow, pressure or band level.
        /// </summary>
        private static bool IsEmpty(QvDpLwPointsGeneral row)
        {
            return !ValueCheck.IsSet(row.QvAsFloat) && !ValueCheck.IsSet(row.DpAsFloat) && !HasSound(row);
        }
    }
}
