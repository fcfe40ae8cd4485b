// Stand-in for the client side of the host CAD program's WCF channel, which can't be had: there is no
// host to connect to, so nothing is sent and no message comes from the host.
namespace BelviLixGroup.WcfAPI
{
    /// <summary>
    /// This program's end of the channel to the host program.
    /// </summary>
    public class WcfClientHandler
    {
        /// <summary>
        /// Receives the host's messages.
        /// </summary>
        public WcfCallback Callback { get; } = new WcfCallback();

        /// <summary>
        /// Sends a message to the host. The stand-in has no host: the message goes nowhere.
        /// </summary>
        public void SendMessageFromClient(MagiCreate.MessageParams message)
        {
            // No host here: nothing to send to.
        }

        /// <summary>
        /// Closes the channel. The stand-in has no channel open.
        /// </summary>
        public void DisconnectFromChannel()
        {
            // No host here: no channel to close.
        }
    }
}
