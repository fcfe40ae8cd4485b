namespace MCDatabaseController.Helpers
{
    /// <summary>
    /// Class ids of the water-side indoor climate devices.
    /// </summary>
    public static class WellknownIdentifier
    {
        public const uint ClassQBaseClassFanCoilUnit = 4408899;
        public const uint ClassQBaseClassGeneralVentilationUnit = 4342595;
    }
}
