using GarnoNex.ViewModels.GeneralViewModels;
using MagiTelemetry.Lib;

namespace GarnoNex.Utils.Telemetry
{
    /// <summary>
    /// A class to send events to MagiTelemetry client
    /// </summary>
    public static class TelemetryWrapper
    {
        /// <summary>
        /// This method sends events to MagiTelemetry client as data.
        /// </summary>
        /// <param name="eventName">The name of the event e.g. ExportProjectCatalog</param>
        /// <param name="data">The additional data for the event.</param>
        public static void SendEvent(string eventName, object data)
        {
            // Events are sent only for non-admin users; admin sessions produce no telemetry.
            if(MainVM.IsAdmin == false)
            {
                MagiTelemetryClient.SendEvent(eventName,  data);
            }
        }
    }
}
