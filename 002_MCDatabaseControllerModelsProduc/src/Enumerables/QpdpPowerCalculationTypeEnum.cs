namespace MCDatabaseController.Enumerables
{
    /// <summary>
    /// The home of the power calculation types that editors import with using static.
    /// </summary>
    public static class QpdpPowerCalculationTypeEnum
    {
    }
}
