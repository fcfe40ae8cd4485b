// Stand-in for the outside calculation and diagram engine, which can't be had: it computes from the
// fan curves of the search item it was made from and draws plain PNG charts of them.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace TorviLix
{
    /// <summary>
    /// Calculator of an air handling unit or fan: its fan curves (one per fan speed), the operating
    /// point of its supply and extract loops, and the charts drawn from them. The outdoor loop shares
    /// the supply loop's operating point and the exhaust loop the extract loop's.
    /// </summary>
    public class CAHUCalculator : CCalculator
    {
        private readonly Dictionary<systemTypeId, PointF> operationPoints = new Dictionary<systemTypeId, PointF>();

        /// <summary>
        /// Sets the operating point of a loop: flow and total pressure.
        /// </summary>
        public void setOperationPoint(systemTypeId system, float qv, float dpTot)
        {
            operationPoints[baseLoop(system)] = new PointF(qv, dpTot);
        }

        /// <summary>
        /// Lowest and highest total pressure at the flow with a steplessly controlled fan: the values of
        /// the slowest and fastest curves.
        /// </summary>
        public void getDpTotLimitsStepless(systemTypeId system, float qv, out float min, out float max)
        {
            fanCurves().getLimits(qv, out min, out max);
        }

        /// <summary>
        /// Draws the fan curves with the loop's operating point. False when the item has no curves.
        /// </summary>
        public bool drawTechDiagramPng(out CDiagram diagram, out MemoryStream png, systemTypeId system, short width, short height)
        {
            diagram = new CDiagram();
            png = null;
            CCurveSet curveSet = fanCurves();
            if (curveSet.isEmpty())
            {
                return false;
            }

            PointF? operationPoint = null;
            string pointText = string.Empty;
            if (operationPoints.TryGetValue(baseLoop(system), out PointF point))
            {
                operationPoint = point;
                pointText = point.X.ToString("0.##", CultureInfo.InvariantCulture) + " / " + point.Y.ToString("0", CultureInfo.InvariantCulture);
            }

            png = CChart.drawCurves(diagram, width, height, loopName(system), "Flow", "Total pressure", curveSet.getNamedCurves(),
                operationPoint, pointText);
            return true;
        }

        /// <summary>
        /// Draws the sound spectrum measured nearest to the loop's operating point, the bands of
        /// bandMask (bit 0 is 63 Hz), each raised by levelCorrection dB, on a level axis from minLevel
        /// (0: from the data). False without an operating point or sound data.
        /// </summary>
        public bool drawSoundSpectrumPng(out MemoryStream png, systemTypeId system, byte bandMask, short levelCorrection,
            short minLevel, short width, short height)
        {
            png = null;
            return operationPoints.TryGetValue(baseLoop(system), out PointF point)
                && CChart.drawSoundSpectrum(out png, fanCurves(), point, loopName(system) + ": sound power level [dB]",
                    bandMask, levelCorrection, minLevel, width, height);
        }

        private CCurveSet fanCurves()
        {
            return item.getCurveSet(item.getDefaultProcess());
        }

        private static systemTypeId baseLoop(systemTypeId system)
        {
            switch (system)
            {
                case systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1:
                    return systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP;
                case systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC:
                    return systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT;
                default:
                    return system;
            }
        }

        private static string loopName(systemTypeId system)
        {
            switch (system)
            {
                case systemTypeId.CL_AHU_LOOP_FAN_PRO_SUP_OUTDOOR_1:
                    return "Outdoor air";
                case systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT:
                    return "Extract air";
                case systemTypeId.CL_AHU_LOOP_FAN_PRO_EXT_HRC:
                    return "Exhaust air";
                default:
                    return "Supply air";
            }
        }
    }
}
