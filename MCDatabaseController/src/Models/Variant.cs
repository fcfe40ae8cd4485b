using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// A variant (a size or model) of a product. Variant classes with rules of their own derive
    /// from it and override ClassSpecificInitializationOfVariant, VariantUpdateAfterRead and
    /// VariantUpdateBeforeSave.
    /// </summary>
    public class Variant : BaseElement
    {
        /// <summary>
        /// The product the variant belongs to.
        /// </summary>
        public Product Parent { get; set; }

        /// <summary>
        /// The first and last id of the qmodel's electrical connection points.
        /// </summary>
        private const short FirstElectricalConnectionId = 401;
        private const short LastElectricalConnectionId = 499;

        private bool isTotalPressureDrop;

        /// <summary>
        /// True when the variant's pressure drops are total pressures (else static ones); kept in
        /// the IsTotalPressureDrop attribute when the class has it.
        /// </summary>
        public bool IsTotalPressureDrop
        {
            get
            {
                return TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.IsTotalPressureDrop }), out ProductAttribute attribute)
                    ? attribute.GetValue<bool>()
                    : isTotalPressureDrop;
            }
            set
            {
                isTotalPressureDrop = value;
                if (TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.IsTotalPressureDrop }), out ProductAttribute attribute))
                {
                    attribute.SetValue(value);
                }
            }
        }

        /// <summary>
        /// The phase of the variant's electrical connection (the ElectricalPhase attribute);
        /// Undefined when none is set.
        /// </summary>
        public ElectricalPhase Phase
        {
            get { return (ElectricalPhase)GetAttributeValue<short>(CommonUtils.GetName(new { QbaseInternalAttributeID.ElectricalPhase })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.ElectricalPhase }), (short)value); }
        }

        /// <summary>
        /// True when the variant's qmodel has an electrical connection point.
        /// </summary>
        public bool HasElectricalConnection
        {
            get { return ElectricalConnectionId() != null; }
        }

        /// <summary>
        /// A variant's qmodel parameters complete its product's ones.
        /// </summary>
        protected override string QmodelParamsDefaults
        {
            get { return Parent?.QmodelParamsText; }
        }

        /// <summary>
        /// Class-specific set-up of a new template; runs after the factory has added the class's
        /// attributes: a variant whose class keeps qmodel calculation parameters takes its
        /// product's.
        /// </summary>
        public virtual void ClassSpecificInitializationOfVariant()
        {
            if (Parent != null && QmodelParams.GetQmodelParams(this) != null)
            {
                QmodelParams.CopyQmodelParams(Parent, this);
            }
        }

        /// <summary>
        /// Sets what is derived from the stored attributes after a read: the dimensions.
        /// </summary>
        public virtual void VariantUpdateAfterRead()
        {
            UpdateDimensionsFromQmodelParams(false);
        }

        /// <summary>
        /// Brings the attributes up to date before a save: the dimensions go back into the qmodel
        /// parameters.
        /// </summary>
        public virtual void VariantUpdateBeforeSave()
        {
            UpdateQmodelParamsFromDimensions();
        }

        /// <summary>
        /// The connection points of the variant's qmodel (the ConnectionPortSizes attribute).
        /// </summary>
        public List<CConnectionPortSizes> GetConnectionPortSizeList()
        {
            return GetAttributeItems<CConnectionPortSizes>(CommonUtils.GetName(new { QbaseInternalAttributeID.ConnectionPortSizes }));
        }

        /// <summary>
        /// Ties the electrical connection data to the qmodel's electrical connection point: data
        /// is made for a variant whose qmodel has one, and existing data gets that point's id.
        /// </summary>
        public void GetConnectionPortIdFromModelForQpdElectConnDimData()
        {
            short? connectionId = ElectricalConnectionId();
            if (connectionId != null && TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.qpdElectConnDimData }), out ProductAttribute attribute))
            {
                QpdElectConnDimData data = attribute.GetValue<object>() as QpdElectConnDimData ?? new QpdElectConnDimData();
                data.connId = connectionId.Value;
                attribute.SetValue<object>(data);
            }
        }

        /// <summary>
        /// Removes the electrical connection data and the phase.
        /// </summary>
        public void ClearElectConnDimData()
        {
            ClearAttributeSafe(CommonUtils.GetName(new { QbaseInternalAttributeID.qpdElectConnDimData }));
            ClearAttributeSafe(CommonUtils.GetName(new { QbaseInternalAttributeID.ElectricalPhase }));
        }

        /// <summary>
        /// The nominal diameter of a piped variant: the DN of its hydronic device data, else the
        /// qmodel's DN or D parameter; -999 when none is known.
        /// </summary>
        protected double PipeDiameter()
        {
            if (GetAttributeValue<object>(CommonUtils.GetName(new { QbaseInternalAttributeID.HnDeviceDimData })) is HnDeviceDimData data && data.DN > 0)
            {
                return data.DN;
            }
            Dimension dimension = Dimensions.FirstOrDefault(d => d.Name == "DN") ?? Dimensions.FirstOrDefault(d => d.Name == "D");
            return dimension != null && double.TryParse(dimension.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double diameter)
                ? diameter
                : NumberText.Unset;
        }

        private short? ElectricalConnectionId()
        {
            return GetConnectionPortSizeList()
                .Select(port => (short?)port.connectionpointID)
                .FirstOrDefault(id => id >= FirstElectricalConnectionId && id <= LastElectricalConnectionId);
        }

        /// <summary>
        /// A copy of the variant, of the same class or of cloneClassID, with the same parent; the
        /// attributes of the datasets listed are left out, and only selectedAttributes are copied
        /// when given. With isNewID true the copy gets a new id.
        /// </summary>
        public virtual Variant Clone(Dictionary<string, ProductAttribute> selectedAttributes = null, uint? cloneClassID = null, List<Dataset> selectedDatasets = null, bool isNewID = false)
        {
            uint classId = cloneClassID ?? ClassID;
            Variant clone = new VariantFactory().GetVariantTemplate(classId, Parent);
            clone.ID = isNewID ? Guid.NewGuid().ToString("N").Substring(0, 30) : ID;
            clone.Name = Name;
            CopyContentTo(clone, selectedAttributes, selectedDatasets);
            return clone;
        }
    }
}
