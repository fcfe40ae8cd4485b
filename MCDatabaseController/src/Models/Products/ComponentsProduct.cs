using System.Globalization;
using System.IO;
using MCDatabaseController.QbaseHandlers;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A duct component (flow damper, fire damper, silencer, other duct component).
    /// </summary>
    public class ComponentsProduct : GeneralVentilationProduct
    {
        /// <summary>
        /// The qmodel parameter that gives the angle between the component's duct connections.
        /// </summary>
        private const string DuctAngleParameter = "ANG";

        /// <summary>
        /// True when the component's duct connections meet at 90 degrees, as the angle parameter
        /// of its qmodel gives it. The parameters are the product's own; with a qbaseController
        /// the product of this class and id is read from that database first.
        /// </summary>
        public bool IsDuctAngle90Degrees(QbaseController qbaseController, MemoryStream qmodelStream = null)
        {
            if (qbaseController != null && ID != null)
            {
                qbaseController.ReadProduct(ClassID, ID, this, true);
            }
            Dimension angle = Dimensions.Find(dimension => dimension.Name == DuctAngleParameter);
            return angle != null
                && float.TryParse(angle.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float degrees)
                && degrees == 90f;
        }
    }
}
