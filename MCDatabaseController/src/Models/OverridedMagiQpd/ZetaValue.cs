namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pressure loss coefficients of a pipe series for one nominal size, one column per fitting
    /// kind. -999 marks a value not entered; a new row has none entered.
    /// </summary>
    public class ZetaValue
    {
        /// <summary>
        /// Creates a row without values.
        /// </summary>
        public ZetaValue()
        {
            DN = -999;
            W90 = -999;
            W45 = -999;
            TA = -999;
            TD = -999;
            TG = -999;
            TVA = -999;
            TVD = -999;
            TVG = -999;
            WS = -999;
            WSA = -999;
            WSD = -999;
            STV = -999;
            K = -999;
            KST = -999;
            EPD = -999;
            RED = -999;
        }

        /// <summary>
        /// Nominal size.
        /// </summary>
        public int DN;

        /// <summary>
        /// Coefficient of a 90° bend.
        /// </summary>
        public float W90;

        /// <summary>
        /// Coefficient of a 45° bend.
        /// </summary>
        public float W45;

        /// <summary>
        /// T-branch coefficient TA.
        /// </summary>
        public float TA;

        /// <summary>
        /// T-branch coefficient TD.
        /// </summary>
        public float TD;

        /// <summary>
        /// T-branch coefficient TG.
        /// </summary>
        public float TG;

        /// <summary>
        /// T-branch coefficient TVA.
        /// </summary>
        public float TVA;

        /// <summary>
        /// T-branch coefficient TVD.
        /// </summary>
        public float TVD;

        /// <summary>
        /// T-branch coefficient TVG.
        /// </summary>
        public float TVG;

        /// <summary>
        /// Coefficient WS.
        /// </summary>
        public float WS;

        /// <summary>
        /// Coefficient WSA.
        /// </summary>
        public float WSA;

        /// <summary>
        /// Coefficient WSD.
        /// </summary>
        public float WSD;

        /// <summary>
        /// Coefficient STV.
        /// </summary>
        public float STV;

        /// <summary>
        /// Coefficient K.
        /// </summary>
        public float K;

        /// <summary>
        /// Coefficient KST.
        /// </summary>
        public float KST;

        /// <summary>
        /// Coefficient EPD.
        /// </summary>
        public float EPD;

        /// <summary>
        /// Reduction coefficient RED.
        /// </summary>
        public float RED;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ZetaValue other
                && DN == other.DN
                && W90 == other.W90
                && W45 == other.W45
                && TA == other.TA
                && TD == other.TD
                && TG == other.TG
                && TVA == other.TVA
                && TVD == other.TVD
                && TVG == other.TVG
                && WS == other.WS
                && WSA == other.WSA
                && WSD == other.WSD
                && STV == other.STV
                && K == other.K
                && KST == other.KST
                && EPD == other.EPD
                && RED == other.RED;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(DN, W90, W45, TA, TD, TG, TVA, TVD, TVG, WS, WSA, WSD, STV, K, KST, EPD, RED);
        }
    }
}
