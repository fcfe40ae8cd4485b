namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Attribute names used as text.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The product code of the heating and cooling part.
        /// </summary>
        public const string C_Q_PRODUCT_CODE_HC = "ProductCodeHC";
    }
}
