using MCDatabaseController.Models;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Makes 3D model templates: a qmodel of the model class with the attributes of its group.
    /// </summary>
    public class QmodelFactory
    {
        /// <summary>
        /// A qmodel without values.
        /// </summary>
        public Qmodel GetQmodelTemplate()
        {
            var qmodel = new Qmodel { ClassID = Ecid.ecid3DModel };
            qmodel.AddAttribute((short)QbaseStoreAttributeID.AttachmentGroupClass, typeof(long), nameof(QbaseStoreAttributeID.AttachmentGroupClass), null);
            qmodel.AddAttribute((short)QbaseStoreAttributeID.AttachmentDeviceType, typeof(int), nameof(QbaseStoreAttributeID.AttachmentDeviceType), null);
            qmodel.AddAttribute((short)QbaseStoreAttributeID.AttachmentAngle90Degrees, typeof(bool), nameof(QbaseStoreAttributeID.AttachmentAngle90Degrees), null);
            return qmodel;
        }
    }
}
