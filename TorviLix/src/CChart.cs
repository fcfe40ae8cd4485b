// Stand-in for the outside diagram engine, which can't be had: it draws plain line and bar charts of
// the values it is handed into PNG pictures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorviLix
{
    /// <summary>
    /// Draws the calculators' charts as PNG pictures.
    /// </summary>
    internal static class CChart
    {
        /// <summary>
        /// Pixel gaps around the plot area of drawCurves: the left one leaves room for the y tick
        /// labels drawn at x 4, the top one for the title and y label, and the bottom one for the x
        /// tick labels and x label. drawSoundSpectrum uses only the left and right ones.
        /// </summary>
        private const int MarginLeft = 60;
        private const int MarginRight = 20;
        private const int MarginTop = 32;
        private const int MarginBottom = 40;

        /// <summary>
        /// Index b is the band of bit b in bandMask, and the count of eight caps how many bands a
        /// spectrum shows and sets the width of each bar slot.
        /// </summary>
        private static readonly string[] octaveBands = { "63", "125", "250", "500", "1k", "2k", "4k", "8k" };
        /// <summary>
        /// Curve c gets colour c modulo 6, so a seventh curve repeats the first colour.
        /// </summary>
        private static readonly Color[] curveColors = { Color.RoyalBlue, Color.SeaGreen, Color.DarkOrange, Color.Purple, Color.Teal, Color.Brown };

        /// <summary>
        /// Draws named curves, and the operating point with its text when one is given, and sets the
        /// diagram to the plot area drawn.
        /// </summary>
        internal static MemoryStream drawCurves(CDiagram diagram, short width, short height, string title, string xLabel,
            string yLabel, IList<KeyValuePair<string, List<PointF>>> curves, PointF? operationPoint, string pointText)
        {
            // Both axes span every curve point and the operating point, so the point always falls
            // inside the plot.
            List<PointF> allPoints = curves.SelectMany(c => c.Value).ToList();
            if (operationPoint.HasValue)
            {
                allPoints.Add(operationPoint.Value);
            }

            // For flows 0 to 1234, getAxis gives raw 246.8, magnitude 100, fraction 2.468, so step
            // 500 and an axis from 0 to 1500.
            getAxis(allPoints.Select(p => p.X), out float xMin, out float xMax, out float xStep);
            getAxis(allPoints.Select(p => p.Y), out float yMin, out float yMax, out float yStep);

            int left = MarginLeft;
            int top = MarginTop;
            int right = width - MarginRight;
            int bottom = height - MarginBottom;
            // The area has to be set before drawing, because xRealToPixel and yRealToPixel read
            // it; the caller later uses the same diagram to turn pixels back into values.
            diagram.setArea(left, top, right, bottom, xMin, xMax, yMin, yMax);

            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.White);

                // Half a step is added to the end so that float rounding in xMin + i * xStep
                // cannot drop the last grid line at xMax; 0 to 1500 in steps of 500 gives four
                // lines.
                for (int i = 0; xMin + i * xStep <= xMax + xStep / 2; i++)
                {
                    float x = xMin + i * xStep;
                    float pixel = diagram.xRealToPixel(x);
                    graphics.DrawLine(Pens.Gainsboro, pixel, top, pixel, bottom);
                    graphics.DrawString(format(x), font, Brushes.Black, pixel - 10, bottom + 3);
                }

                for (int i = 0; yMin + i * yStep <= yMax + yStep / 2; i++)
                {
                    float y = yMin + i * yStep;
                    float pixel = diagram.yRealToPixel(y);
                    graphics.DrawLine(Pens.Gainsboro, left, pixel, right, pixel);
                    graphics.DrawString(format(y), font, Brushes.Black, 4, pixel - 6);
                }

                graphics.DrawRectangle(Pens.Black, left, top, right - left, bottom - top);
                graphics.DrawString(title, font, Brushes.Black, left, 2);
                graphics.DrawString(yLabel, font, Brushes.Black, 4, 17);
                graphics.DrawString(xLabel, font, Brushes.Black, left, bottom + 20);

                // Curves are drawn after the grid and frame so they lie on top of them.
                for (int c = 0; c < curves.Count; c++)
                {
                    PointF[] pixels = curves[c].Value
                        .Select(p => new PointF(diagram.xRealToPixel(p.X), diagram.yRealToPixel(p.Y))).ToArray();
                    using (Pen pen = new Pen(curveColors[c % curveColors.Length], 2f))
                    {
                        // DrawLines needs at least two points, so a curve of one point is drawn as
                        // a circle of radius 2.
                        if (pixels.Length > 1)
                        {
                            graphics.DrawLines(pen, pixels);
                        }
                        else
                        {
                            graphics.DrawEllipse(pen, pixels[0].X - 2, pixels[0].Y - 2, 4, 4);
                        }

                        // Each curve is named at its last point, 30 pixels left of it and 14
                        // above.
                        PointF last = pixels[pixels.Length - 1];
                        graphics.DrawString(curves[c].Key, font, pen.Brush, last.X - 30, last.Y - 14);
                    }
                }

                // The operating point is drawn last so that no curve covers it.
                if (operationPoint.HasValue)
                {
                    float x = diagram.xRealToPixel(operationPoint.Value.X);
                    float y = diagram.yRealToPixel(operationPoint.Value.Y);
                    graphics.FillEllipse(Brushes.Red, x - 4, y - 4, 8, 8);
                    graphics.DrawString(pointText, font, Brushes.Red, x + 6, y - 16);
                }

                // The picture is encoded into the returned stream before the bitmap is disposed at
                // the end of the using block.
                return toPng(bitmap);
            }
        }

        /// <summary>
        /// Draws the sound spectrum measured nearest to the operating point as bars, each band raised
        /// by levelCorrection dB, only the bands whose bit is set in bandMask (bit 0 is 63 Hz), with
        /// the total level after the title. The level axis starts at minLevel, or below the lowest band
        /// when minLevel is 0. False when no sound was measured.
        /// </summary>
        internal static bool drawSoundSpectrum(out MemoryStream png, CCurveSet curveSet, PointF point, string title,
            byte bandMask, short levelCorrection, float minLevel, short width, short height)
        {
            png = null;
            // With no measured sound the method returns false and png stays null.
            float[] sound = curveSet.soundAt(point.X, point.Y);
            if (sound == null)
            {
                return false;
            }

            // The correction is added to every band before the total is taken, and the total
            // covers all bands, not only those bandMask selects.
            float[] levels = sound.Select(l => l + levelCorrection).ToArray();
            title += ", total " + CCurveSet.totalLevel(levels).ToString("0", CultureInfo.InvariantCulture) + " dB";
            // Only indices below both the spectrum length and eight are kept whose bit is set; a
            // bandMask of 5 shows 63 and 250 Hz.
            List<int> bands = Enumerable.Range(0, Math.Min(levels.Length, octaveBands.Length))
                .Where(b => (bandMask & (1 << b)) != 0).ToList();
            // The lowest shown level 47.3 gives 40 - 10 = 30; with no band shown and minLevel 0
            // the axis starts at -10.
            float low = minLevel != 0f ? minLevel : (float)Math.Floor(bands.Select(b => levels[b]).DefaultIfEmpty(0f).Min() / 10f) * 10f - 10f;
            // The highest shown level 71.2 gives 80 + 10 = 90; with no band shown, low is used in
            // its place.
            float high = (float)Math.Ceiling(bands.Select(b => levels[b]).DefaultIfEmpty(low).Max() / 10f) * 10f + 10f;

            int left = MarginLeft;
            // This chart keeps fixed 20-pixel gaps above and below, for the title and the band
            // labels.
            int top = 20;
            int right = width - MarginRight;
            int bottom = height - 20;

            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                graphics.Clear(Color.White);
                graphics.DrawString(title, font, Brushes.Black, left, 2);
                graphics.DrawRectangle(Pens.Black, left, top, right - left, bottom - top);
                graphics.DrawString(format(high), font, Brushes.Black, 4, top - 6);
                graphics.DrawString(format(low), font, Brushes.Black, 4, bottom - 6);

                // Slots are always one eighth of the width, so each band keeps its place and
                // unselected bands leave gaps.
                float slot = (right - left) / (float)octaveBands.Length;
                foreach (int band in bands)
                {
                    // The bar is clamped to the axis so it stays in the frame, while its label
                    // shows the unclamped level. With low 30, high 90 and a frame 200 pixels high,
                    // level 60 gives a bar top 100 pixels above the bottom.
                    float level = Math.Max(low, Math.Min(high, levels[band]));
                    float barTop = bottom - (level - low) * (bottom - top) / (high - low);
                    float x = left + band * slot;
                    // The bar fills the middle 60 % of its slot.
                    graphics.FillRectangle(Brushes.SteelBlue, x + slot * 0.2f, barTop, slot * 0.6f, bottom - barTop);
                    graphics.DrawString(format(levels[band]), font, Brushes.Black, x + slot * 0.2f, barTop - 13);
                    graphics.DrawString(octaveBands[band], font, Brushes.Black, x + slot * 0.3f, bottom + 2);
                }

                png = toPng(bitmap);
                return true;
            }
        }

        /// <summary>
        /// Axis from 0 (or the lowest value, when below 0) to just above the highest value, in steps of
        /// 1, 2 or 5 times a power of ten.
        /// </summary>
        private static void getAxis(IEnumerable<float> values, out float min, out float max, out float step)
        {
            // Zero is always on the axis, so the axis starts at 0 unless a value lies below it.
            float low = Math.Min(0f, values.Min());
            float high = values.Max();
            double raw = (high - low) / 5d;
            // raw is not above 0 when all values are equal. For all zeros it becomes 0.2, giving
            // step 0.2 and, through the check below, an axis from 0 to 0.2.
            if (!(raw > 0d))
            {
                raw = Math.Max(Math.Abs(high), 1d) / 5d;
            }

            // The step is raw rounded up to 1, 2, 5 or 10 times its power of ten.
            double magnitude = Math.Pow(10d, Math.Floor(Math.Log10(raw)));
            double fraction = raw / magnitude;
            step = (float)((fraction <= 1d ? 1d : fraction <= 2d ? 2d : fraction <= 5d ? 5d : 10d) * magnitude);
            min = (float)Math.Floor(low / step) * step;
            max = (float)Math.Ceiling(high / step) * step;
            // An axis of zero span would make the pixel conversions of CDiagram divide by zero.
            if (max <= min)
            {
                max = min + step;
            }
        }

        private static string format(float value)
        {
            // Up to three decimals with trailing zeros dropped, in the invariant culture, so 0.2
            // shows as "0.2" and 1500 as "1500".
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static MemoryStream toPng(Bitmap bitmap)
        {
            MemoryStream png = new MemoryStream();
            bitmap.Save(png, ImageFormat.Png);
            // The position is reset so the caller reads the PNG from its start.
            png.Position = 0;
            return png;
        }
    }
}
