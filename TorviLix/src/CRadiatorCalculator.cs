// Stand-in for the outside calculation and diagram engine, which can't be had: it computes a radiator's
// output and water volume from the thermal outputs and volume factors of the search item it was made
// from and draws a plain PNG chart of the output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace TorviLix
{
    /// <summary>
    /// Calculator of a radiator series at one active size (length and height in mm).
    /// </summary>
    public class CRadiatorCalculator : CCalculator
    {
        /// <summary>
        /// Excess temperature in K at which the thermal outputs are given.
        /// </summary>
        private const double NominalExcessTemperature = 50d;

        private short length;
        private short height;

        /// <summary>
        /// Sets the size calculated for: length and height in mm.
        /// </summary>
        public void setActiveSize(short length, short height)
        {
            this.length = length;
            this.height = height;
        }

        /// <summary>
        /// Water volume of the active size from the item's volume factors; 0 without them.
        /// </summary>
        public void getVolume(ref float volume)
        {
            float[] factors = item.getVolumeFactors();
            double h = height / 1000d;
            double w = length / 1000d;
            volume = factors == null ? 0f : (float)(factors[0] * h * w + factors[1] * h + factors[2] * w + factors[3]);
        }

        /// <summary>
        /// Draws the output of the active size over the excess temperatures minDeltaT to maxDeltaT (K):
        /// Φ = q·L·(ΔT/50)^n, with output per metre q and exponent n taken between the item's
        /// neighbouring heights. False without thermal outputs or an active size.
        /// </summary>
        public bool drawPowerDiagramPng(ref CDiagram diagram, ref MemoryStream png, float minDeltaT, float maxDeltaT, short width, short height)
        {
            List<float[]> outputs = item.getThermalOutputs();
            if (outputs.Count == 0 || length <= 0 || this.height <= 0 || maxDeltaT <= minDeltaT)
            {
                return false;
            }

            getOutputAtHeight(outputs, out double outputPerMetre, out double exponent);

            List<PointF> curve = new List<PointF>();
            int steps = Math.Max(1, (int)Math.Ceiling(maxDeltaT - minDeltaT));
            for (int i = 0; i <= steps; i++)
            {
                float deltaT = minDeltaT + i * (maxDeltaT - minDeltaT) / steps;
                double output = outputPerMetre * length / 1000d * Math.Pow(deltaT / NominalExcessTemperature, exponent);
                curve.Add(new PointF(deltaT, (float)output));
            }

            diagram = diagram ?? new CDiagram();
            png = CChart.drawCurves(diagram, width, height, "Radiator " + length + " x " + this.height, "Excess temperature [K]",
                "Output [W]", new List<KeyValuePair<string, List<PointF>>> { new KeyValuePair<string, List<PointF>>(string.Empty, curve) },
                null, string.Empty);
            return true;
        }

        /// <summary>
        /// Output per metre and exponent at the active height: straight between the neighbouring
        /// heights, and those of the lowest or highest height beyond them.
        /// </summary>
        private void getOutputAtHeight(List<float[]> outputs, out double outputPerMetre, out double exponent)
        {
            float[] lower = outputs[0];
            float[] upper = outputs[outputs.Count - 1];
            foreach (float[] output in outputs)
            {
                if (output[0] <= height)
                {
                    lower = output;
                }
            }

            for (int i = outputs.Count - 1; i >= 0; i--)
            {
                if (outputs[i][0] >= height)
                {
                    upper = outputs[i];
                }
            }

            double share = upper[0] > lower[0] ? (height - lower[0]) / (upper[0] - lower[0]) : 0d;
            outputPerMetre = lower[1] + share * (upper[1] - lower[1]);
            exponent = lower[2] + share * (upper[2] - lower[2]);
        }
    }
}
