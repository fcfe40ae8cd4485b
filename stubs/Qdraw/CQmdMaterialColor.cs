// Stand-in for the material colour of the outside Qdraw 3D model renderer, which can't be had: plain
// data.
namespace Qdraw
{
    /// <summary>
    /// A material of a 3D model: its colour, shininess and transparency.
    /// </summary>
    public class CQmdMaterialColor
    {
        public short id;
        public string name;
        public short red;
        public short green;
        public short blue;
        public short shininess;
        public short transparency;
    }
}
