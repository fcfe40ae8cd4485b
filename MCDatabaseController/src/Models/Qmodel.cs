namespace MCDatabaseController.Models
{
    /// <summary>
    /// A 3D model (qmodel attachment) of the database: its id and the attributes of its group
    /// (the class, fan device type and duct angle it is for). The model's bytes are read with
    /// QbaseController.Get3DGeometry.
    /// </summary>
    public class Qmodel : BaseElement
    {
    }
}
