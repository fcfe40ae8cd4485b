namespace MCDatabaseController
{
    /// <summary>
    /// Attributes that the program names through a static member (GetName(() => Attributes.X)).
    /// </summary>
    public static class Attributes
    {
        /// <summary>
        /// The variant's product code (article number).
        /// </summary>
        public static readonly string CodProdArt = nameof(CodProdArt);
    }
}
