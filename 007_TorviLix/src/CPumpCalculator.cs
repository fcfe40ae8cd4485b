// Stand-in for the outside calculation and diagram engine, which can't be had: it draws the pump curves
// of the search item it was made from as a plain PNG chart.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorviLix
{
    /// <summary>
    /// Calculator of a pump: its head curves, one per speed, and the chart drawn from them.
    /// </summary>
    public class CPumpCalculator
    {
        private CProductSearchItem item = new CProductSearchItem();

        internal void setItem(CProductSearchItem item)
        {
            this.item = item ?? new CProductSearchItem();
        }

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

            List<KeyValuePair<string, List<PointF>>> curves = curveSet.getCurves()
                .Select(c => new KeyValuePair<string, List<PointF>>(c.Key.ToString("0.##", CultureInfo.InvariantCulture), c.Value))
                .ToList();
            png = CChart.drawCurves(diagram, width, height, "Pump", "Flow", "Head", curves, null, string.Empty);
            return true;
        }
    }
}
