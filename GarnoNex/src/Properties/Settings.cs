using System.Configuration;

namespace GarnoNex.Properties
{
    /// <summary>
    /// The program's application settings, read from GarnoNex.exe.config; the values below are
    /// used when the file does not set them.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The one settings instance; Save() on it stores changed user settings.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Named after the product attribute that holds the 3D model attachment: SelectQmodelVM
        /// takes the attribute key from this setting's name.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string AttributeID_Model_Attachement
        {
            get { return (string)this[nameof(AttributeID_Model_Attachement)]; }
        }

        /// <summary>
        /// Whether the substation ConnId19 device type feature is switched on (off unless the
        /// configuration file switches it on).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsConnId19Enabled
        {
            get { return (bool)this[nameof(IsConnId19Enabled)]; }
        }
    }
}
