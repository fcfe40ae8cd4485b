namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One size entry of a code-structure product: a rectangle (width and height) or a cylinder
    /// (diameter).
    /// </summary>
    public abstract class Shape
    {
    }
}
