// Stand-in for the outside calculation and diagram engine, which can't be had: it draws the pump curves
// of the search item it was made from as a plain PNG chart.
using System.IO;

namespace TorviLix
{
    /// <summary>
    /// Calculator of a pump: its head curves, one per speed, and the chart drawn from them.
    /// </summary>
    public class CPumpCalculator : CCalculator
    {
        /// <summary>
        /// Draws the pump curves. False when the item has none.
        /// </summary>
        public bool drawTechDiagramPng(out CDiagram diagram, out MemoryStream png, short width, short height)
        {
            diagram = new CDiagram();
            png = null;
            CCurveSet curveSet = item.getCurveSet(item.getDefaultProcess());
            if (curveSet.isEmpty())
            {
                return false;
            }

            png = CChart.drawCurves(diagram, width, height, "Pump", "Flow", "Head", curveSet.getNamedCurves(), null, string.Empty);
            return true;
        }
    }
}
