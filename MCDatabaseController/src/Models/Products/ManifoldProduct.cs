using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A heating or cooling manifold (class 4607304). Its qmodel parameters give the lengths of
    /// the manifold bars: MP for a one-way manifold, SMP and RMP for the supply and return bars
    /// of a two-way one (MP1, SMP1 ... for further sections). A manifold with balancing valves
    /// keeps a pressure-loss curve per branch in ADDITIONAL_LENGTH_LIST, edited as
    /// <see cref="ADpCurvesPipingList"/>.
    /// </summary>
    public class ManifoldProduct : Product
    {
        #region Types

        /// <summary>
        /// The valves of the manifold's branches.
        /// </summary>
        public enum ValveTypes
        {
            NONE,
            STOP,
            BALANCING
        }

        /// <summary>
        /// The bar the valves sit on.
        /// </summary>
        public enum ValvePositions
        {
            SUPPLY,
            RETURN
        }

        #endregion

        #region Properties

        /// <summary>
        /// The branch valves (the ManifoldValveType attribute).
        /// </summary>
        public ValveTypes ValveType
        {
            get { return (ValveTypes)GetAttributeValue<short>(CommonUtils.GetName(new { QbaseInternalAttributeID.ManifoldValveType })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.ManifoldValveType }), (short)value); }
        }

        /// <summary>
        /// The bar of the valves (the ManifoldValvePosition attribute).
        /// </summary>
        public ValvePositions ValvePosition
        {
            get { return (ValvePositions)GetAttributeValue<short>(CommonUtils.GetName(new { QbaseInternalAttributeID.ManifoldValvePosition })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.ManifoldValvePosition }), (short)value); }
        }

        public bool IsBalancingValve
        {
            get { return ValveType == ValveTypes.BALANCING; }
        }

        public bool IsStopValve
        {
            get { return ValveType == ValveTypes.STOP; }
        }

        /// <summary>
        /// The pressure-loss curve of each branch's balancing valve.
        /// </summary>
        public List<ADpCurvesPiping> ADpCurvesPipingList { get; set; } = new List<ADpCurvesPiping>();

        /// <summary>
        /// The stored branch curves (ADDITIONAL_LENGTH_LIST).
        /// </summary>
        public object[] BranchPressureLossInstance
        {
            get { return GetAttributeValue<object[]>(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST })); }
        }

        /// <summary>
        /// The pressure-loss curve of the manifold with stop valves (PRESSURE_LOSS_ARRAY).
        /// </summary>
        public DpCurve DpCurvesManifoldArray
        {
            get { return GetAttributeValue<object>(CommonUtils.GetName(new { ProductCustomAttrConstants.PRESSURE_LOSS_ARRAY })) as DpCurve; }
        }

        /// <summary>
        /// The manifold's hydronic device data; its function is 10 with stop valves and 20 with
        /// balancing valves.
        /// </summary>
        public HnDeviceDimData HvacHmGTDeviceDimData
        {
            get { return GetAttributeValue<object>(CommonUtils.GetName(new { QbaseInternalAttributeID.HvacHmGTDeviceDimData })) as HnDeviceDimData; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the qmodel has a single bar (MP) and not a supply and a return bar.
        /// </summary>
        public bool IsOneWayManifold()
        {
            List<string> names = QmodelParameterNames();
            return names.Contains("MP") && !IsTwoWayManifold();
        }

        /// <summary>
        /// True when the qmodel has a supply bar (SMP) and a return bar (RMP).
        /// </summary>
        public bool IsTwoWayManifold()
        {
            List<string> names = QmodelParameterNames();
            return names.Contains("SMP") && names.Contains("RMP");
        }

        /// <summary>
        /// Sets QPD_SUBTYPE_CODE: first 1 for a one-way and 2 for a two-way manifold, then 1 for
        /// the manifold family.
        /// </summary>
        public void UpdateQpdSubTypeCode()
        {
            AddAttribute((short)QbaseInternalAttributeID.qpdSubTypeCode, typeof(List<short>), CommonUtils.GetName(new { QbaseInternalAttributeID.qpdSubTypeCode }), null)
                .SetValue(new List<short> { (short)(IsTwoWayManifold() ? 2 : 1), 1 });
        }

        /// <summary>
        /// The diameter of the branch pipes: the qmodel's branch diameter parameter (BD); -999
        /// when the qmodel has none.
        /// </summary>
        public double GetBranchPipeDiameter()
        {
            Dimension diameter = Dimensions.Find(dimension => dimension.Name == "BD");
            return diameter != null && double.TryParse(diameter.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                ? value
                : NumberText.Unset;
        }

        /// <summary>
        /// Sets up the branch curves again after the qmodel's dimensions changed: a manifold with
        /// balancing valves reads them from the stored branch curves, and every curve point gets
        /// the branch pipe diameter.
        /// </summary>
        public void InitializeADpCurvesManifoldList()
        {
            if (IsBalancingValve && ADpCurvesPipingList.Count == 0)
            {
                TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), out ProductAttribute branchCurves);
                ADpCurvesManifoldArrayToList(branchCurves);
            }
            double diameter = GetBranchPipeDiameter();
            ADpCurvesPipingList.ForEach(point => point.Diameter = diameter);
        }

        /// <summary>
        /// Makes <see cref="ADpCurvesPipingList"/> the branch curves held in the attribute's
        /// array; other array items are no branch curves and are left out.
        /// </summary>
        public void ADpCurvesManifoldArrayToList(ProductAttribute arrayAttribute)
        {
            ADpCurvesPipingList.Clear();
            ADpCurvesPipingList.AddRange(arrayAttribute?.GetValue<object[]>()?.OfType<ADpCurvesPiping>() ?? Enumerable.Empty<ADpCurvesPiping>());
        }

        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            UpdateDimensionsFromQmodelParams(isCreateMissingQmodelParams);
            TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), out ProductAttribute branchCurves);
            ADpCurvesManifoldArrayToList(IsBalancingValve ? branchCurves : null);
        }

        /// <summary>
        /// Writes the dimensions back into the qmodel parameters and works out from them the bar
        /// lengths (PIPING_LENGTH_ARRAY); a manifold with balancing valves stores its branch
        /// curves in ADDITIONAL_LENGTH_LIST.
        /// </summary>
        public override void ProductUpdateBeforeSave(bool isUpdate = true)
        {
            UpdateQmodelParamsFromDimensions();
            List<object> lengths = QmodelParams.Parse(QmodelParamsText)
                .Where(pair => Regex.IsMatch(pair.Key, "^[SR]?MP[0-9]*$") && float.TryParse(pair.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                .Select(pair => (object)float.Parse(pair.Value, CultureInfo.InvariantCulture))
                .ToList();
            AddAttribute((short)ProductCustomAttrConstants.PIPING_LENGTH_ARRAY, typeof(object[]), CommonUtils.GetName(new { ProductCustomAttrConstants.PIPING_LENGTH_ARRAY }), null)
                .SetValue(lengths.ToArray());
            if (IsBalancingValve)
            {
                AddAttribute((short)ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST, typeof(object[]), CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), null)
                    .SetValue(ADpCurvesPipingList.Cast<object>().ToArray());
            }
            UpdateQpdSubTypeCode();
            base.ProductUpdateBeforeSave(isUpdate);
        }

        #endregion
    }
}
