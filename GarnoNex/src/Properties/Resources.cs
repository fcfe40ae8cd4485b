using System.Drawing;
using System.IO;

namespace GarnoNex.Properties
{
    /// <summary>
    /// The bitmaps built into the program (embedded from src/Properties). Each read gives a new
    /// bitmap.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Placeholder for a diagram that is switched off or cannot be drawn (a blank image).
        /// </summary>
        internal static Bitmap diagram => GetBitmap("diagram");

        /// <summary>
        /// Placeholder for an air handling unit diagram (a blank image).
        /// </summary>
        internal static Bitmap FanDummyDiagram => GetBitmap("FanDummyDiagram");

        /// <summary>
        /// Placeholder for a radiator power diagram that cannot be drawn (a blank image).
        /// </summary>
        internal static Bitmap RadiatorDummyDiagram => GetBitmap("RadiatorDummyDiagram");

        private static Bitmap GetBitmap(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("GarnoNex.Properties." + name + ".png"))
            using (Bitmap bitmap = new Bitmap(stream))
            {
                // A copy, so the bitmap does not depend on the stream closed here.
                return new Bitmap(bitmap);
            }
        }
    }
}
