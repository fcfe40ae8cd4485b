using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A distribution box (plenum box). Its width, height and length are mapped to qmodel
    /// parameters in the qmodel parameter mapping; its sound attenuation per octave band is kept
    /// in the dLw attribute and edited as <see cref="DLwList"/>, one row.
    /// </summary>
    public class DistributionBoxProduct : Product
    {
        private const string WidthKey = "WIDTH";
        private const string HeightKey = "HEIGHT";
        private const string LengthKey = "LENGTH";
        private const long NotEntered = -999;

        /// <summary>
        /// The sound attenuation rows.
        /// </summary>
        public List<QvDpLwPointsGeneral> DLwList { get; set; } = new List<QvDpLwPointsGeneral>();

        /// <summary>
        /// The qmodel parameter of the width.
        /// </summary>
        public string SelectedWidth
        {
            get { return GetQmodelParameterMapping(WidthKey); }
            set { SetQmodelParameterMapping(WidthKey, value); }
        }

        /// <summary>
        /// The qmodel parameter of the height.
        /// </summary>
        public string SelectedHeight
        {
            get { return GetQmodelParameterMapping(HeightKey); }
            set { SetQmodelParameterMapping(HeightKey, value); }
        }

        /// <summary>
        /// The qmodel parameter of the length.
        /// </summary>
        public string SelectedLength
        {
            get { return GetQmodelParameterMapping(LengthKey); }
            set { SetQmodelParameterMapping(LengthKey, value); }
        }

        /// <summary>
        /// True when the width, height or length isn't mapped to a parameter of the qmodel.
        /// </summary>
        public bool HasInvalidMappings()
        {
            List<string> parameters = Dimensions.Select(dimension => dimension.Name).ToList();
            return !parameters.Contains(SelectedWidth) || !parameters.Contains(SelectedHeight) || !parameters.Contains(SelectedLength);
        }

        /// <summary>
        /// Writes the first row of <see cref="DLwList"/> into the dLw attribute; no row removes
        /// the value.
        /// </summary>
        public void DLwListToArray()
        {
            QvDpLwPointsGeneral row = DLwList.FirstOrDefault();
            SetAttributeValue<object>(CommonUtils.GetName(new { QbaseInternalAttributeID.dLw }), row == null ? null : new CdLw
            {
                dLw63 = row.Lw63AsLong,
                dLw125 = row.Lw125AsLong,
                dLw250 = row.Lw250AsLong,
                dLw500 = row.Lw500AsLong,
                dLw1000 = row.Lw1000AsLong,
                dLw2000 = row.Lw2000AsLong,
                dLw4000 = row.Lw4000AsLong,
                dLw8000 = row.Lw8000AsLong
            });
        }

        /// <summary>
        /// Reads the dimensions and the attenuation row.
        /// </summary>
        public override void ProductUpdateAfterRead(uint classId, QbaseHandlers.QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            UpdateDimensionsFromQmodelParams(isCreateMissingQmodelParams);
            DLwList.Clear();
            if (GetAttributeValue<object>(CommonUtils.GetName(new { QbaseInternalAttributeID.dLw })) is CdLw dLw)
            {
                DLwList.Add(new QvDpLwPointsGeneral(NotEntered, NotEntered, NotEntered, NotEntered,
                    Round(dLw.dLw63), Round(dLw.dLw125), Round(dLw.dLw250), Round(dLw.dLw500),
                    Round(dLw.dLw1000), Round(dLw.dLw2000), Round(dLw.dLw4000), Round(dLw.dLw8000)));
            }
        }

        /// <summary>
        /// Writes the dimensions back into the qmodel parameters and the attenuation row into dLw.
        /// </summary>
        public override void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            UpdateQmodelParamsFromDimensions();
            DLwListToArray();
            base.ProductUpdateBeforeSave(andUpdateMainAttributes);
        }

        private static long Round(float value)
        {
            return (long)Math.Round(value);
        }
    }
}
