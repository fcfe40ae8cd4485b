// Stand-in for the client side of the host CAD program's WCF channel, which can't be had: there is no
// host to connect to, so each message sent to the host is written to the program's trace output, and no
// message comes from the host beyond the one the program's start hands the callback.
using System.Diagnostics;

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
        /// Sends a message to the host. The stand-in has no host: it writes the message's status and
        /// file to the trace output.
        /// </summary>
        public void SendMessageFromClient(MagiCreate.MessageParams message)
        {
            Trace.WriteLine("Message to the host: " + message.Status + " " + message.QpdFile);
        }

        /// <summary>
        /// Closes the channel. The stand-in has no host: it writes that the channel closes to the
        /// trace output.
        /// </summary>
        public void DisconnectFromChannel()
        {
            Trace.WriteLine("Channel to the host closed");
        }
    }
}
