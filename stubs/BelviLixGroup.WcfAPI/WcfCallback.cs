// Stand-in for the callback side of the host CAD program's WCF channel, which can't be had: with no
// host, it holds only the host's message that the program's start hands it.
namespace BelviLixGroup.WcfAPI
{
    /// <summary>
    /// The messages received from the host program.
    /// </summary>
    public class WcfCallback
    {
        /// <summary>
        /// The last message from the host, as JSON; null while none came.
        /// </summary>
        public string MessageFromServer { get; set; }
    }
}
