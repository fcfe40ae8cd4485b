using System;
using System.Linq;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Event names and payload structures for the application's telemetry. Each name constant pairs
    /// with the struct of the same base name, for example MagiCreateExportEventName with
    /// MagiCreateExportEvent.
    /// </summary>
    public class MCTelemetryEvents
    {
        #region Telemetry event names

        /// <summary>
        /// MagiCreate application start event name.
        /// </summary>
        public const string MagiCreateStartEventName = "MAGICREATE_START";

        /// <summary>
        /// MagiCreate application update event name.
        /// </summary>
        public const string MagiCreateUpdateEventName = "MAGICREATE_UPDATE";

        /// <summary>
        /// MagiCreate database create event name.
        /// </summary>
        public const string MagiCreateDatabaseCreateEventName = "MAGICREATE_DATABASE_CREATE";

        /// <summary>
        /// MagiCreate database open event name.
        /// </summary>
        public const string MagiCreateDatabaseOpenEventName = "MAGICREATE_DATABASE_OPEN";

        /// <summary>
        /// MagiCreate product create event name.
        /// </summary>
        public const string MagiCreateProductCreateEventName = "MAGICREATE_PRODUCT_CREATE";

        /// <summary>
        /// MagiCreate all exports event name.
        /// </summary>
        public const string MagiCreateExportEventName = "MAGICREATE_EXPORT";

        /// <summary>
        /// MagiCreate all imports event name.
        /// </summary>
        public const string MagiCreateImportEventName = "MAGICREATE_IMPORT";

        #endregion

        #region Telemetry structures

        #region MagiCreate
        /// <summary>
        /// Sent when the application starts. It records version, language, update setting,
        /// architecture and the single-product mode parameters.
        /// </summary>
        public struct MagiCreateStartEvent
        {
            /// <summary>
            /// IDE solution application is running from (currently always DOT_NET_LIB).
            /// </summary>
            public string ParentSolution { get; set; }

            /// <summary>
            /// MagiCreate complete version e.g 2025.1.1.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

            /// <summary>
            /// Automatic updates turned on or off.
            /// </summary>
            public bool AutoUpdateOn { get; set; }

            /// <summary>
            /// User interface language e.g. English, Italian, etc.
            /// </summary>
            public string UILanguage { get; set; }

            /// <summary>
            /// On-line database locations used in database download menu comma separated.
            /// </summary>
            public string OnLineDBLocations { get; set; }

            /// <summary>
            /// Operating system architecture 64-bit (true)/32-bit or ARM64 (false).
            /// </summary>
            public bool OperatingSystem64bit { get; set; }

            /// <summary>
            /// Application mode (Combined/Single/SingleMulti).
            /// </summary>
            public string ApplicationMode { get; set; }

            /// <summary>
            /// Single product mode product type from the DLL input parameters (All/Controller/Fan).
            /// </summary>
            public string SingleProductModeType { get; set; }

            /// <summary>
            /// Single product mode product class from the DLL input parameters (e.g. HVACcunits, Controllers, Fans, etc.).
            /// </summary>
            public string SingleProductModeProductClass { get; set; }
        }

        /// <summary>
        /// Sent after an update and carries the version that was replaced.
        /// </summary>
        public struct MagiCreateUpdateEvent
        {
            /// <summary>
            /// Old MagiCreate version which is updated e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateOldVersion { get; set; }

            /// <summary>
            /// User interface language e.g. English, Italian, etc.
            /// </summary>
            public string UILanguage { get; set; }
        }

        /// <summary>
        /// Payload for the database create event; only the application version is recorded.
        /// </summary>
        public struct MagiCreateDatabaseCreateEvent
        {
            /// <summary>
            /// MagiCreate version from existing database from info data area (MagiCreateVersion) e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

        }

        /// <summary>
        /// Payload for the database open event, taken from the database's info data area.
        /// </summary>
        public struct MagiCreateDatabaseOpenEvent
        {
            /// <summary>
            /// MagiCreate version from create database from info data area (MagiCreateVersion) e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

            /// <summary>
            /// Database version from info data area (VersionId) e.g 7.0.0.24348.
            /// </summary>
            public string DatabaseVersionID { get; set; }
        }

        /// <summary>
        /// Payload for the product create event, recording which class, code and 3D model were
        /// created and how.
        /// </summary>
        public struct MagiCreateProductCreateEvent
        {
            /// <summary>
            /// MagiCreate version for product creation data area e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

            /// <summary>
            /// Product class object name e.g. HVACvrfrecoveryunits, Controllers.
            /// </summary>
            public string ProductClass { get; set; }

            /// <summary>
            /// Product code.
            /// </summary>
            public string ProductCode { get; set; }

            /// <summary>
            /// Product 3D model id.
            /// </summary>
            public string QmodelID { get; set; }

            /// <summary>
            /// Was a predefined template used (settings in the TEMPLATE data area of the resources file).
            /// </summary>
            public bool TemplateUsed { get; set; }

            /// <summary>
            /// Was the setting for creating only 3D models in the selecting product steps of the Create New Product dialog on?.
            /// </summary>
            public bool Only3DUsed { get; set; }
        }

        /// <summary>
        /// Payload for the export event. FamilyData and TechnicalData hold the selections made for
        /// family and technical data exports.
        /// </summary>
        public struct MagiCreateExportEvent
        {
            /// <summary>
            /// MagiCreate version e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

            /// <summary>
            /// Export type (Database/Families/Technicaldata).
            /// </summary>
            public string Type { get; set; }

            /// <summary>
            /// Database/Family/Product code/Products as json/Database as json.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Commands result (OK/Canceled/Default).
            /// </summary>
            public string Result { get; set; }

            /// <summary>
            /// Selection selections (Products and 3D models /Products only/3D Models only).
            /// </summary>
            public string FamilyData { get; set; }

            /// <summary>
            /// As on product data properties selections (2D/3D/Revit/General maintenance)
            /// </summary>
            public string TechnicalData { get; set; }
        }

        /// <summary>
        /// Payload for the import event, recording version and outcome only.
        /// </summary>
        public struct MagiCreateImportEvent
        {
            /// <summary>
            /// MagiCreate version e.g 2024.1.0.0.
            /// </summary>
            public string MagiCreateVersion { get; set; }

            /// <summary>
            /// Commands result (OK/Canceled/Default).
            /// </summary>
            public string Result { get; set; }
        }

        #endregion

        #endregion
    }
}
