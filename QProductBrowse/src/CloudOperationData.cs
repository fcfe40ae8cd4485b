namespace QProductBrowse.SrcProperties
{
    /// <summary>
    /// Data for showing duty point in cloud
    /// </summary>
    public class CloudOperationData
    {
        /// <summary>
        /// Flow value
        /// </summary>
        public double flow { get; set; }
        /// <summary>
        /// Flow unit
        /// </summary>
        public string flowUnit { get; set; }
        /// <summary>
        /// Head value
        /// </summary>
        public double dptot { get; set; }
        /// <summary>
        /// Head unit
        /// </summary>
        public string dptotUnit { get; set; }
    }
}
