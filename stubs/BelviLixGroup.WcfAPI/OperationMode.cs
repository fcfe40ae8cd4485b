// Stand-in for the operation modes of the host CAD program's WCF interface, which can't be had.
namespace BelviLixGroup.WcfAPI.MagiCreate
{
    /// <summary>
    /// How this program was started.
    /// </summary>
    public enum OperationMode
    {
        /// <summary>
        /// Started by the host program, connected to it over WCF.
        /// </summary>
        WPF
    }
}
