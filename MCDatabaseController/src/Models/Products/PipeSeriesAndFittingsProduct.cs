using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A pipe series or pipe fitting (bends, tees, reducers ...), sized by a code structure. These
    /// are kept from every version of MC and from the Revit application (MRV) before the class's
    /// version. Its tube series, flexible pipes, equivalent lengths, zeta values and fitting
    /// parameters are kept as arrays in attributes and edited as lists.
    /// </summary>
    public class PipeSeriesAndFittingsProduct : CodeStructProduct
    {
        /// <summary>
        /// The tube series (attribute TubeSerieSize).
        /// </summary>
        public List<TubeSeries> TubeSeries { get; set; } = new List<TubeSeries>();

        /// <summary>
        /// The flexible pipes (attribute FlexiblePipe).
        /// </summary>
        public List<FlexiblePipe> FlexiblePipes { get; set; } = new List<FlexiblePipe>();

        /// <summary>
        /// The equivalent lengths (attribute EquivalentLength).
        /// </summary>
        public List<EquivalentLength> EquivalentLengths { get; set; } = new List<EquivalentLength>();

        /// <summary>
        /// The zeta values (attribute Zeta_Value).
        /// </summary>
        public List<ZetaValue> ZetaValues { get; set; } = new List<ZetaValue>();

        /// <summary>
        /// The fitting parameters (attribute FittingParameters).
        /// </summary>
        public List<FittingParameters> FittingParameters { get; set; } = new List<FittingParameters>();

        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            TubeSeries = GetAttributeItems<TubeSeries>(CommonUtils.GetName(new { QbaseInternalAttributeID.TubeSerieSize }));
            FlexiblePipes = GetAttributeItems<FlexiblePipe>(CommonUtils.GetName(new { QbaseInternalAttributeID.FlexiblePipe }));
            EquivalentLengths = GetAttributeItems<EquivalentLength>(CommonUtils.GetName(new { QbaseInternalAttributeID.EquivalentLength }));
            ZetaValues = GetAttributeItems<ZetaValue>(CommonUtils.GetName(new { QbaseInternalAttributeID.Zeta_Value }));
            FittingParameters = GetAttributeItems<FittingParameters>(CommonUtils.GetName(new { QbaseInternalAttributeID.FittingParameters }));
        }

        public override void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.TubeSerieSize }), TubeSeries);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.FlexiblePipe }), FlexiblePipes);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.EquivalentLength }), EquivalentLengths);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.Zeta_Value }), ZetaValues);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.FittingParameters }), FittingParameters);
            base.ProductUpdateBeforeSave(andUpdateMainAttributes);
        }

        /// <summary>
        /// The classes that need a later Revit application version than the minimum; an empty
        /// version keeps the class from every version.
        /// </summary>
        private static readonly Dictionary<uint, string> revitVersions = new Dictionary<uint, string>
        {
            { 6246224, "181" },
            { 6245971, "190" },
            { 6246227, string.Empty },
            { 6248787, string.Empty },
            { 6245968, string.Empty },
            { 6248784, string.Empty }
        };

        public override void HandleExcludeApplication(string applicationString = "")
        {
            if (!revitVersions.TryGetValue(ClassID, out string revitVersion))
            {
                revitVersion = MinimumApplicationVersion;
            }
            base.HandleExcludeApplication("MC,MRV" + revitVersion);
        }
    }
}
