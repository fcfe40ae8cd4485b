namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a radiator valve or radiator connection set; a valve that isn't pressure
    /// independent has no vendor parameters.
    /// </summary>
    public class RadiatorValveVariant : AdjustableValveVariant
    {
        /// <summary>
        /// Gives a valve without vendor parameters its cartridge's interpolation flag (1 allowed,
        /// 0 not) and adjustment overflow (a fraction).
        /// </summary>
        public void InitializeCartridgeSettingsForVendorParams(float interpolation, float overflow)
        {
            if (TryGetAttribute(VendorParamsName, out ProductAttribute attribute))
            {
                VendorParams.Initialize(attribute, interpolation, overflow);
            }
        }

        /// <summary>
        /// Removes the vendor parameters (a valve that isn't pressure independent has none).
        /// </summary>
        public void RemoveVendorParams()
        {
            ClearAttributeSafe(VendorParamsName);
        }
    }
}
