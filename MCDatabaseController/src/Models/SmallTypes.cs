namespace MCDatabaseController.Models
{
    /// <summary>
    /// The phase of an electrical connection.
    /// </summary>
    public enum ElectricalPhase
    {
        Undefined,
        Single,
        Three
    }

    /// <summary>
    /// The multiplier of the rectangular safety distances.
    /// </summary>
    public enum MultiplyCandidate
    {
        Zero,
        One,
        Two,
        Three
    }

    /// <summary>
    /// What a save writes.
    /// </summary>
    public enum SaveChanges
    {
        Attributes
    }

    /// <summary>
    /// The result of writing an attachment.
    /// </summary>
    public enum ResultCode
    {
        OK,
        ERR,
        UnspecifiedError
    }
}
