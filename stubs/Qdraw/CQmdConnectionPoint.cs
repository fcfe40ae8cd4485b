// Stand-in for the connection point of the outside Qdraw 3D model renderer, which can't be had:
// plain data, a position and a direction, set and read back.
namespace Qdraw
{
    /// <summary>
    /// A connection point of a 3D model: where it sits and which way it points.
    /// </summary>
    public class CQmdConnectionPoint
    {
        private double x, y, z;
        private double dx, dy, dz;

        public void setPosition(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void setDirection(double x, double y, double z)
        {
            dx = x;
            dy = y;
            dz = z;
        }

        public void getPosition(out double x, out double y, out double z)
        {
            x = this.x;
            y = this.y;
            z = this.z;
        }

        public void getDirection(out double x, out double y, out double z)
        {
            x = dx;
            y = dy;
            z = dz;
        }
    }
}
