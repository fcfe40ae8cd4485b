namespace MCDatabaseController.Enums
{
    /// <summary>
    /// Class ids of product types with water connections.
    /// </summary>
    public static class ProductType
    {
        public const uint FAN_COIL_WATER_CHILLED = Helpers.WellknownIdentifier.ClassQBaseClassFanCoilUnit;
        public const uint GENERAL_VENTILATION = Helpers.WellknownIdentifier.ClassQBaseClassGeneralVentilationUnit;
    }
}
