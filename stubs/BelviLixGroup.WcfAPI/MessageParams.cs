// Stand-in for the message of the host CAD program's WCF interface, which can't be had: plain data,
// sent and received as JSON.
namespace BelviLixGroup.WcfAPI.MagiCreate
{
    /// <summary>
    /// A message between the host program and this program.
    /// </summary>
    public class MessageParams
    {
        /// <summary>
        /// What the message tells.
        /// </summary>
        public MessageStatus Status { get; set; }

        /// <summary>
        /// The product database the message is about.
        /// </summary>
        public string QpdFile { get; set; }
    }
}
