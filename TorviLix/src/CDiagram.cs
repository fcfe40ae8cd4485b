// Stand-in for the diagram area of the outside diagram engine, which can't be had: it turns the
// pixels of a stand-in chart into the values of its axes.
namespace TorviLix
{
    /// <summary>
    /// The plot area of a drawn diagram: where it lies in the picture (pixels, y downwards) and which
    /// real values its axes span, so that a pixel of the picture can be turned into real values.
    /// </summary>
    public class CDiagram
    {
        private int left;
        private int top;
        private int right;
        private int bottom;
        private float xMin;
        private float xMax;
        private float yMin;
        private float yMax;

        /// <summary>
        /// Sets the plot area in pixels and the real values at its edges.
        /// </summary>
        internal void setArea(int left, int top, int right, int bottom, float xMin, float xMax, float yMin, float yMax)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }

        /// <summary>
        /// True when the pixel lies in the plot area. A diagram that has not been drawn has no area.
        /// </summary>
        public bool isPixelInsideDiagram(int x, int y)
        {
            return right > left && bottom > top && x >= left && x <= right && y >= top && y <= bottom;
        }

        /// <summary>
        /// Real x value (flow) at a pixel column.
        /// </summary>
        public float xPixelToReal(int x)
        {
            return xMin + (x - left) * (xMax - xMin) / (right - left);
        }

        /// <summary>
        /// Real y value at a pixel row.
        /// </summary>
        public float yPixelToReal(int y)
        {
            return yMin + (bottom - y) * (yMax - yMin) / (bottom - top);
        }

        internal float xRealToPixel(float x)
        {
            return left + (x - xMin) * (right - left) / (xMax - xMin);
        }

        internal float yRealToPixel(float y)
        {
            return bottom - (y - yMin) * (bottom - top) / (yMax - yMin);
        }
    }
}
