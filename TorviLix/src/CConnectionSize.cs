// Stand-in for the connection size of the outside product search engine, which can't be had: plain
// data.
using System;

namespace TorviLix
{
    /// <summary>
    /// Size of a product's air connection, rectangular or circular, in millimetres.
    /// </summary>
    public class CConnectionSize
    {
        private short width;
        private short height;
        private short diameter;

        /// <summary>
        /// Makes the connection rectangular, width by height.
        /// </summary>
        public void setRectangular(short width, short height)
        {
            this.width = width;
            this.height = height;
            this.diameter = 0;
        }

        /// <summary>
        /// Makes the connection circular with the given diameter.
        /// </summary>
        public void setCircular(short diameter)
        {
            this.diameter = diameter;
            this.width = 0;
            this.height = 0;
        }

        /// <summary>
        /// Free area of the connection in square metres; 0 when no size is set.
        /// </summary>
        internal double getArea()
        {
            if (diameter > 0)
            {
                double radius = diameter / 2000d;
                return Math.PI * radius * radius;
            }

            return width / 1000d * (height / 1000d);
        }
    }
}
