namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a duct component (flow damper, fire damper, silencer, other duct component).
    /// </summary>
    public class ComponentsVariant : GeneralVentilationVariant
    {
    }
}
