// Stand-in for the outside calculation and diagram engine, which can't be had: it computes from the
// curves of the search item it was made from (limits, values between curves, static pressure from the
// connection's dynamic pressure) and draws plain PNG charts of them.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorviLix
{
    /// <summary>
    /// Calculator of a product that a flow passes through (air device, chilled beam, heater ...): its
    /// curves per process, its operating points and the charts drawn from them.
    /// </summary>
    public class CFlowProductCalculator : CCalculator
    {
        /// <summary>
        /// Density of air in kg/m³.
        /// </summary>
        private const double AirDensity = 1.2d;

        private CConnectionSize connectionSize;
        private bool isStaticPressureDiagram;
        private string soundValueLabel = string.Empty;
        private readonly Dictionary<processId, PointF> operationPoints = new Dictionary<processId, PointF>();

        /// <summary>
        /// Gives the processes the product has curves for, one diagram each.
        /// </summary>
        public void getProcessIdsForDiagram(out processId[] processIds)
        {
            processIds = item.getProcesses();
        }

        /// <summary>
        /// The process of the product's selected operating point: ventilation where the product has
        /// it, otherwise its first process.
        /// </summary>
        public processId getDefaultProcessId()
        {
            return item.getDefaultProcess();
        }

        /// <summary>
        /// Sets the connection used in place of the product's own.
        /// </summary>
        public void setConnectionSize(CConnectionSize connectionSize)
        {
            this.connectionSize = connectionSize;
        }

        /// <summary>
        /// The ventilation diagram shows total pressure.
        /// </summary>
        public void setAirDeviceDiagramPressureTypePtot()
        {
            isStaticPressureDiagram = false;
        }

        /// <summary>
        /// The ventilation diagram shows static pressure.
        /// </summary>
        public void setAirDeviceDiagramPressureTypePst()
        {
            isStaticPressureDiagram = true;
        }

        /// <summary>
        /// Sets the label of the sound value shown at the operating point.
        /// </summary>
        public void setSoundValueLabel(string label)
        {
            soundValueLabel = label;
        }

        /// <summary>
        /// Sets the operating point of a process: flow and the value on the process's diagram.
        /// </summary>
        public void setOperationPoint(processId process, float qv, float value)
        {
            operationPoints[resolve(process)] = new PointF(qv, value);
        }

        /// <summary>
        /// Lowest and highest total pressure the product reaches at the flow over its adjustment range.
        /// </summary>
        public void getDpTotLimits(processId process, float qv, out float min, out float max)
        {
            item.getCurveSet(resolve(process)).getLimits(qv, out min, out max);
        }

        /// <summary>
        /// Total pressure at the flow for an adjustment position, between the curves of the neighbouring
        /// positions.
        /// </summary>
        public void getDpTotAtAdjPos(processId process, float qv, float adjustment, ref float dpTot)
        {
            dpTot = item.getCurveSet(resolve(process)).valueAtParameter(qv, adjustment);
        }

        /// <summary>
        /// Static pressure from total pressure at the flow (l/s): the total less the dynamic pressure in
        /// the connection. Without a connection size the two are equal.
        /// </summary>
        public void dpTotToDpSt(processId process, float qv, float dpTot, ref float dpSt)
        {
            dpSt = dpTot - dynamicPressure(qv);
        }

        /// <summary>
        /// Draws the curves of a process, with its operating point and the sound value there when set.
        /// False when the product has no curves for the process.
        /// </summary>
        public bool drawTechDiagramPng(out CDiagram diagram, out MemoryStream png, processId process, short width, short height)
        {
            process = resolve(process);
            diagram = new CDiagram();
            png = null;
            CCurveSet curveSet = item.getCurveSet(process);
            if (curveSet.isEmpty())
            {
                return false;
            }

            bool isStatic = process == processId.PI_VENTILATION && isStaticPressureDiagram;
            List<KeyValuePair<string, List<PointF>>> curves = curveSet.getNamedCurves()
                .Select(c => new KeyValuePair<string, List<PointF>>(c.Key,
                    c.Value.Select(p => isStatic ? new PointF(p.X, p.Y - dynamicPressure(p.X)) : p).ToList()))
                .ToList();

            PointF? operationPoint = null;
            string pointText = string.Empty;
            if (operationPoints.TryGetValue(process, out PointF point))
            {
                operationPoint = point;
                float[] sound = curveSet.soundAt(point.X, point.Y);
                if (sound != null)
                {
                    pointText = soundValueLabel + " " + CCurveSet.totalLevel(sound).ToString("0", CultureInfo.InvariantCulture) + " dB";
                }
            }

            png = CChart.drawCurves(diagram, width, height, titleOf(process), "Flow",
                yLabelOf(process, isStatic), curves, operationPoint, pointText);
            return true;
        }

        /// <summary>
        /// Draws the throw-length curves. False when the product has none.
        /// </summary>
        public bool drawThrowLengthDiagram(out MemoryStream png, short width, short height)
        {
            return drawTechDiagramPng(out CDiagram diagram, out png, processId.PI_THROWLENGTH, width, height);
        }

        /// <summary>
        /// Draws the sound spectrum measured nearest to the process's operating point, the bands of
        /// bandMask (bit 0 is 63 Hz), each raised by levelCorrection dB, on a level axis from minLevel
        /// (0: from the data). False without an operating point or sound data.
        /// </summary>
        public bool drawSoundSpectrumPng(out MemoryStream png, processId process, byte bandMask, short levelCorrection,
            short minLevel, short width, short height)
        {
            process = resolve(process);
            png = null;
            return operationPoints.TryGetValue(process, out PointF point)
                && CChart.drawSoundSpectrum(out png, item.getCurveSet(process), point, "Sound power level [dB]",
                    bandMask, levelCorrection, minLevel, width, height);
        }

        private processId resolve(processId process)
        {
            return process == processId.selPoint ? item.getDefaultProcess() : process;
        }

        /// <summary>
        /// Dynamic pressure ρ/2·v² in Pa of the flow (l/s) in the connection set here, or else the
        /// product's own; 0 without either.
        /// </summary>
        private float dynamicPressure(float qv)
        {
            CConnectionSize size = connectionSize ?? item.getConnectionSize();
            double area = size == null ? 0d : size.getArea();
            if (area <= 0d)
            {
                return 0f;
            }

            double velocity = qv / 1000d / area;
            return (float)(AirDensity / 2d * velocity * velocity);
        }

        private static string titleOf(processId process)
        {
            switch (process)
            {
                case processId.PI_COOLING:
                    return "Cooling";
                case processId.PI_HEATING:
                    return "Heating";
                case processId.PI_THROWLENGTH:
                    return "Throw length";
                default:
                    return "Ventilation";
            }
        }

        private static string yLabelOf(processId process, bool isStatic)
        {
            switch (process)
            {
                case processId.PI_COOLING:
                    return "Cooling output";
                case processId.PI_HEATING:
                    return "Heating output";
                case processId.PI_THROWLENGTH:
                    return "Throw length";
                default:
                    return isStatic ? "Static pressure" : "Total pressure";
            }
        }
    }
}
