using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A heating or hot-water radiator (classes 5392456, 4477527): a code-structure product
    /// sized by rectangles (height and length). Its thermal outputs per height, water volumes and
    /// effective areas are kept as arrays in attributes and edited as lists; the thermal output
    /// coefficients are in Params and the volume coefficients in volumeParams.
    /// </summary>
    public class RadiatorsProduct : CodeStructProduct
    {
        #region Properties

        /// <summary>
        /// The effective areas (attribute EffectiveArea).
        /// </summary>
        public List<EffectiveArea> EffectiveAreas { get; set; } = new List<EffectiveArea>();

        /// <summary>
        /// The thermal outputs per height (attribute McrThermalOutputs).
        /// </summary>
        public List<Rectangles> ThermalOutputList { get; set; } = new List<Rectangles>();

        /// <summary>
        /// The water volumes per height or size (attribute McrWaterVolumes).
        /// </summary>
        public List<Rectangles> WaterVolumeList { get; set; } = new List<Rectangles>();

        /// <summary>
        /// True when the thermal output follows EN 442 (coefficients in Params), else DIN 4703-3
        /// (outputs per height).
        /// </summary>
        public bool IsThermalOutputUsingEN422
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.ThermalOutputEN422 })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.ThermalOutputEN422 }), value); }
        }

        /// <summary>
        /// True when the water volumes are given per height.
        /// </summary>
        public bool IsVolumeForSeparateHeights
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.VolumeForSeparateHeights })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.VolumeForSeparateHeights }), value); }
        }

        /// <summary>
        /// True when the water volumes are given per size (height and length).
        /// </summary>
        public bool IsVolumeForSeparateSizes
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.VolumeForSeparateSizes })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.VolumeForSeparateSizes }), value); }
        }

        /// <summary>
        /// Radiators are sized by rectangles (mode 5) by default.
        /// </summary>
        protected override short[] SizingModes
        {
            get { return new short[] { 5, 3, 4, 2 }; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets item index of the number list in the attribute with this key, the list made
        /// count items long (padded with zeros) first; a product without the attribute is left as
        /// it is.
        /// </summary>
        public void SetValueForAttributeIfKeyExist(string key, float value, int index, int count)
        {
            if (!TryGetAttribute(key, out ProductAttribute attribute))
            {
                return;
            }
            List<float> values = new List<float>(attribute.GetValue<List<float>>() ?? new List<float>());
            while (values.Count < count)
            {
                values.Add(0f);
            }
            values[index] = value;
            attribute.SetValue(values);
        }

        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            EffectiveAreas = GetAttributeItems<EffectiveArea>(CommonUtils.GetName(new { QbaseInternalAttributeID.EffectiveArea }));
            ThermalOutputList = GetAttributeItems<Rectangles>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrThermalOutputs }));
            WaterVolumeList = GetAttributeItems<Rectangles>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrWaterVolumes }));
        }

        public override void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.EffectiveArea }), EffectiveAreas);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrThermalOutputs }), ThermalOutputList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrWaterVolumes }), WaterVolumeList);
            base.ProductUpdateBeforeSave(andUpdateMainAttributes);
        }

        #endregion
    }
}
