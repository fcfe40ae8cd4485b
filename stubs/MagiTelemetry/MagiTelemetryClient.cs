// Stand-in for the outside telemetry client, which can't be had: it records nothing.
namespace MagiTelemetry.Lib
{
    /// <summary>
    /// Sends usage events.
    /// </summary>
    public static class MagiTelemetryClient
    {
        /// <summary>
        /// Sends an event with its data. The stand-in has no telemetry service to send to.
        /// </summary>
        public static void SendEvent(string eventName, object data)
        {
            // No telemetry service here: the event is dropped.
        }
    }
}
