// Stand-in for the view modes of the outside Qdraw 3D model renderer, which can't be had.
namespace Qdraw
{
    /// <summary>
    /// How a 3D model is shown.
    /// </summary>
    public enum viewMode
    {
        mode_Model,
        mode_ModelWithLabels,
        shading,
        shadingWithLabels
    }
}
