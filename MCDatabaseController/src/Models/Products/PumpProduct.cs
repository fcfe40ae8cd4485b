using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// How a pump's curves are given.
    /// </summary>
    public enum PumpType
    {
        /// <summary>No type read yet (the editors' marker; never stored).</summary>
        NoInitialValue = -1,

        /// <summary>No type chosen.</summary>
        Undefined = 0,

        /// <summary>Freely dimensioned: flow and head points.</summary>
        FREEDI = 1,

        /// <summary>Dimensioned by speed: flow, head and speed points.</summary>
        RPMDI = 2
    }

    /// <summary>
    /// A pump or pressurization unit (class 5591112). Its type is the function of its hydronic
    /// device data (HnDeviceDimData.Func), which its variants carry too.
    /// </summary>
    public class PumpProduct : Product
    {
        /// <summary>
        /// The pump type; setting it sets the function of the product's and its variants'
        /// hydronic device data.
        /// </summary>
        public PumpType PumpType
        {
            get
            {
                HnDeviceDimData data = GetAttributeValue<object>(DeviceDataName) as HnDeviceDimData;
                return data == null ? PumpType.Undefined : (PumpType)data.Func;
            }
            set
            {
                SetFunction(this, (int)value, true);
                Variants.ForEach(variant => SetFunction(variant, (int)value, false));
            }
        }

        private static string DeviceDataName
        {
            get { return CommonUtils.GetName(new { QbaseInternalAttributeID.HnDeviceDimData }); }
        }

        private static void SetFunction(BaseElement element, int function, bool isCreate)
        {
            if (element.TryGetAttribute(DeviceDataName, out ProductAttribute attribute))
            {
                HnDeviceDimData data = attribute.GetValue<object>() as HnDeviceDimData;
                if (data == null && isCreate)
                {
                    data = new HnDeviceDimData();
                }
                if (data != null)
                {
                    data.Func = function;
                    attribute.SetValue<object>(data);
                }
            }
        }
    }
}
