// Stand-in for the message states of the host CAD program's WCF interface, which can't be had.
namespace BelviLixGroup.WcfAPI.MagiCreate
{
    /// <summary>
    /// What a message tells the other side.
    /// </summary>
    public enum MessageStatus
    {
        /// <summary>
        /// The host is to read the product database again.
        /// </summary>
        Refreshing,

        /// <summary>
        /// This program ends the connection.
        /// </summary>
        EndConnection,

        /// <summary>
        /// The host hands this program the product database to open.
        /// </summary>
        Opening
    }
}
