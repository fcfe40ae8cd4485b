using System;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Sound calculations on the variants' data.
    /// </summary>
    public static class CalculationUtils
    {
        /// <summary>
        /// The A-weighting of the octave bands 63 Hz to 8 kHz, in dB.
        /// </summary>
        private static readonly double[] aWeighting = { -26.2, -16.1, -8.6, -3.2, 0, 1.2, 1.0, -1.1 };

        /// <summary>
        /// The common sound power level of the row's octave bands and the same with A-weighting
        /// (dB, one decimal); bands not entered (-999) are left out, and a row without bands
        /// gives 0 and 0. The row's own values say all; the variant it belongs to adds nothing.
        /// </summary>
        public static Tuple<double, double> CalculateCommonSoundLevel(Variant variant, QvDpLwPointsGeneral row)
        {
            long[] bands = { row.Lw63AsLong, row.Lw125AsLong, row.Lw250AsLong, row.Lw500AsLong, row.Lw1000AsLong, row.Lw2000AsLong, row.Lw4000AsLong, row.Lw8000AsLong };
            int[] entered = Enumerable.Range(0, bands.Length).Where(i => bands[i] != NumberText.Unset).ToArray();
            if (entered.Length == 0)
            {
                return Tuple.Create(0.0, 0.0);
            }
            double lw = 10 * Math.Log10(entered.Sum(i => Math.Pow(10, bands[i] / 10.0)));
            double lwA = 10 * Math.Log10(entered.Sum(i => Math.Pow(10, (bands[i] + aWeighting[i]) / 10.0)));
            return Tuple.Create(Math.Round(lw, 1), Math.Round(lwA, 1));
        }
    }
}
