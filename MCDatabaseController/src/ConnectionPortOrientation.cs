namespace MCDatabaseController
{
    /// <summary>
    /// Where a connection port sits relative to a device's reference port.
    /// </summary>
    public enum ConnectionPortOrientation
    {
        Front,
        Rear,
        Back,
        Top,
        Bottom
    }
}
