// Stand-in for the outside calculation engine's curve handling, which can't be had: it interpolates
// straight between the points it is handed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace TorviLix
{
    /// <summary>
    /// The curves of one process of a product, one curve of (x, y) points per parameter value, and the
    /// sound spectra measured at some operating points.
    /// </summary>
    internal class CCurveSet
    {
        private readonly SortedDictionary<float, List<PointF>> curves = new SortedDictionary<float, List<PointF>>();
        private readonly List<KeyValuePair<PointF, float[]>> soundPoints = new List<KeyValuePair<PointF, float[]>>();

        internal void addPoint(float parameter, float x, float y)
        {
            if (!curves.TryGetValue(parameter, out List<PointF> points))
            {
                points = new List<PointF>();
                curves.Add(parameter, points);
            }

            points.Add(new PointF(x, y));
            points.Sort((a, b) => a.X.CompareTo(b.X));
        }

        internal void addSound(float x, float y, float[] octaveLevels)
        {
            soundPoints.Add(new KeyValuePair<PointF, float[]>(new PointF(x, y), octaveLevels));
        }

        internal bool isEmpty()
        {
            return curves.Count == 0;
        }

        /// <summary>
        /// The curves named by their parameter, lowest parameter first.
        /// </summary>
        internal List<KeyValuePair<string, List<PointF>>> getNamedCurves()
        {
            return curves
                .Select(c => new KeyValuePair<string, List<PointF>>(c.Key.ToString("0.##", CultureInfo.InvariantCulture), c.Value))
                .ToList();
        }

        /// <summary>
        /// y of one curve at x: straight between neighbouring points and along the end segments beyond
        /// the ends.
        /// </summary>
        internal static float valueAt(List<PointF> points, float x)
        {
            if (points.Count == 1)
            {
                return points[0].Y;
            }

            int i = 1;
            while (i < points.Count - 1 && points[i].X < x)
            {
                i++;
            }

            PointF a = points[i - 1];
            PointF b = points[i];
            if (b.X == a.X)
            {
                return b.Y;
            }

            return a.Y + (x - a.X) * (b.Y - a.Y) / (b.X - a.X);
        }

        /// <summary>
        /// Lowest and highest value of all curves at x; both 0 without curves.
        /// </summary>
        internal void getLimits(float x, out float min, out float max)
        {
            min = 0f;
            max = 0f;
            if (curves.Count > 0)
            {
                List<float> values = curves.Values.Select(points => valueAt(points, x)).ToList();
                min = values.Min();
                max = values.Max();
            }
        }

        /// <summary>
        /// Value at x for a parameter value: straight between the curves of the neighbouring parameters,
        /// and the first or last curve's value beyond them. 0 without curves.
        /// </summary>
        internal float valueAtParameter(float x, float parameter)
        {
            if (curves.Count == 0)
            {
                return 0f;
            }

            List<float> parameters = curves.Keys.ToList();
            if (parameter <= parameters[0])
            {
                return valueAt(curves[parameters[0]], x);
            }

            if (parameter >= parameters[parameters.Count - 1])
            {
                return valueAt(curves[parameters[parameters.Count - 1]], x);
            }

            int upper = parameters.FindIndex(p => p >= parameter);
            float lowParameter = parameters[upper - 1];
            float highParameter = parameters[upper];
            float low = valueAt(curves[lowParameter], x);
            float high = valueAt(curves[highParameter], x);
            return low + (parameter - lowParameter) * (high - low) / (highParameter - lowParameter);
        }

        /// <summary>
        /// The spectrum measured nearest to the operating point (x, y), distances taken relative to the
        /// spread of the measured points; null when no sound was measured.
        /// </summary>
        internal float[] soundAt(float x, float y)
        {
            if (soundPoints.Count == 0)
            {
                return null;
            }

            float xSpread = Math.Max(soundPoints.Max(s => Math.Abs(s.Key.X)), 1e-6f);
            float ySpread = Math.Max(soundPoints.Max(s => Math.Abs(s.Key.Y)), 1e-6f);
            return soundPoints
                .OrderBy(s => Math.Pow((s.Key.X - x) / xSpread, 2) + Math.Pow((s.Key.Y - y) / ySpread, 2))
                .First().Value;
        }

        /// <summary>
        /// Total level in dB of a spectrum: the energetic sum of its bands.
        /// </summary>
        internal static float totalLevel(float[] octaveLevels)
        {
            return (float)(10d * Math.Log10(octaveLevels.Sum(l => Math.Pow(10d, l / 10d))));
        }
    }
}
