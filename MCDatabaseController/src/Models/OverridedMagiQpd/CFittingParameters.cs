namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Parameters of one fitting of a pipe series as the qpd file holds them: up to four
    /// connection diameters, angle, weight and the article number (32 ASCII bytes). -999 marks a
    /// value not entered.
    /// </summary>
    public class CFittingParameters
    {
        /// <summary>First connection diameter.</summary>
        public float Diameter1;

        /// <summary>Second connection diameter.</summary>
        public float Diameter2;

        /// <summary>Third connection diameter.</summary>
        public float Diameter3;

        /// <summary>Fourth connection diameter.</summary>
        public float Diameter4;

        /// <summary>Angle.</summary>
        public float Angle;

        /// <summary>Weight.</summary>
        public float Weight;

        /// <summary>Article number as ASCII bytes.</summary>
        public byte[] ArticleNro;
    }
}
