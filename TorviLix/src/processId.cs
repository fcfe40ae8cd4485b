// Stand-in for the processes of the outside calculation engine, which can't be had.
namespace TorviLix
{
    /// <summary>
    /// Process a product's diagram or calculation belongs to. Codes follow declaration order from 0, so
    /// never reorder or insert.
    /// </summary>
    public enum processId
    {
        PI_COOLING,
        PI_HEATING,
        PI_VENTILATION,
        PI_THROWLENGTH,

        /// <summary>
        /// The process of the selected operating point: the calculator's default process.
        /// </summary>
        selPoint
    }
}
