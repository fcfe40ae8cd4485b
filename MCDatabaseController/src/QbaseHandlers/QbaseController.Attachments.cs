using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using Qbase;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// The 3D models (qmodel attachments): members of the attachment class (its kind, 0x444D51
    /// for qmodels) with the model id as id, the model's bytes and the model's group: the class it
    /// is for, the fan device type and whether its duct angle is 90 degrees. Products and variants
    /// use a model by naming its id in one of the attributes of <see cref="qmodelReferenceIds"/>.
    /// </summary>
    public partial class QbaseController
    {
        #region Fields

        /// <summary>
        /// The attributes that name 3D models (a fan's own model, fanQmodelAttrId, is
        /// QMODEL_RENDER_ID; its back-draft damper's is fanBackDraftQmodelId).
        /// </summary>
        private static readonly short[] qmodelReferenceIds =
        {
            (short)HVAC_PARAMETER.QMODEL_RENDER_ID,
            (short)ProductAttributeId.FrontView,
            (short)ProductAttributeId.IsometricMesh,
            (short)QpdAttributesNames.fanBackDraftQmodelId
        };

        #endregion

        #region Models

        /// <summary>
        /// Stores the stream (all of it, whatever its position) as the attachment with this id,
        /// replacing the bytes of one that exists; its group stays.
        /// </summary>
        public ResultCode SetAttachment(uint attachmentType, string id, MemoryStream stream)
        {
            if (stream == null || string.IsNullOrEmpty(id))
            {
                return ResultCode.ERR;
            }
            FetchOrCreateMember(attachmentType, QbaseObjectType.Attachment, id);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.AttachmentData, stream.ToArray());
            return Commit() ? ResultCode.OK : ResultCode.ERR;
        }

        /// <summary>
        /// Gives the bytes of the 3D model with this id as a new stream; the stream passed stays
        /// as it is when the database has no such model (false).
        /// </summary>
        public bool Get3DGeometry(string id, ref MemoryStream stream)
        {
            if (!CurrentQBaseFile.fetchMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, id)
                || !(CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.AttachmentData) is byte[] data))
            {
                return false;
            }
            stream = new MemoryStream(data);
            return true;
        }

        /// <summary>
        /// Puts the 3D model with this id into the group of the class, fan device type and duct
        /// angle. False when the database has no such model.
        /// </summary>
        public bool SetQmodelAttachmentGroupNumber(string id, uint classId, FanProduct.UserDeviceType deviceType, bool isAngle90Degrees)
        {
            if (!CurrentQBaseFile.fetchMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, id))
            {
                ReportError("3D model " + id + " isn't in the database.");
                return false;
            }
            SetAttachmentGroup(classId, (int)deviceType, isAngle90Degrees);
            return Commit();
        }

        /// <summary>
        /// Adds to the list the ids of the 3D models of the class's group; with a device type only
        /// those of that fan device type.
        /// </summary>
        public void ReadQmodelAttachments(List<string> attachmentIds, uint classId, FanProduct.UserDeviceType? deviceType = null)
        {
            for (bool found = CurrentQBaseFile.fetchFirstMember(Ecid.ecid3DModel); found; found = CurrentQBaseFile.fetchNextMember())
            {
                object groupClass = CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.AttachmentGroupClass);
                object groupDeviceType = CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.AttachmentDeviceType);
                if (groupClass != null && Convert.ToInt64(groupClass) == classId
                    && (deviceType == null || Convert.ToInt32(groupDeviceType ?? 0) == (int)deviceType))
                {
                    attachmentIds.Add(CurrentQBaseFile.getId());
                }
            }
        }

        /// <summary>
        /// Reads the group of the 3D model with this id into the qmodel passed (a template of
        /// QmodelFactory). False when the database has no such model.
        /// </summary>
        public bool ReadQmodel(uint classId, string id, Qmodel qmodel)
        {
            return ReadMember(classId, QbaseObjectType.Attachment, id, qmodel, "3D model");
        }

        /// <summary>
        /// Copies from another database or product stream the 3D models that its products of the
        /// class use, putting them into the group of the class, fan device type and duct angle.
        /// Returns the number of models copied.
        /// </summary>
        public int CopyAttachmentsFrom(CQbaseFile source, uint classId, FanProduct.UserDeviceType deviceType, bool isAngle90Degrees)
        {
            var modelIds = new SortedSet<string>();
            for (bool found = source.fetchFirstMember(classId); found; found = source.fetchNextMember())
            {
                if (source.getObjectType() == QbaseObjectType.Product)
                {
                    AddQmodelReferences(source, modelIds);
                }
            }
            int copied = 0;
            foreach (string id in modelIds)
            {
                if (source.fetchMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, id)
                    && source.getValue((short)QbaseStoreAttributeID.AttachmentData) is byte[] data)
                {
                    FetchOrCreateMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, id);
                    CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.AttachmentData, data);
                    SetAttachmentGroup(classId, (int)deviceType, isAngle90Degrees);
                    copied++;
                }
            }
            Commit();
            return copied;
        }

        #endregion

        #region Used and unused models

        /// <summary>
        /// Sorts the 3D models: those that products or variants use, those that none uses, and
        /// (when a set is passed) the ids that products or variants name but the database lacks.
        /// </summary>
        public void CheckQmodelAttachments(SortedSet<string> usedAttachments, SortedSet<string> unusedAttachments, SortedSet<string> missingAttachments)
        {
            var referenced = new SortedSet<string>();
            foreach (uint classId in ProductClassIds())
            {
                for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
                {
                    AddQmodelReferences(CurrentQBaseFile, referenced);
                }
            }
            var existing = ReadAllIDs(Ecid.ecid3DModel, QbaseObjectType.Attachment).Keys;
            usedAttachments.UnionWith(existing.Where(referenced.Contains));
            unusedAttachments.UnionWith(existing.Where(id => !referenced.Contains(id)));
            missingAttachments?.UnionWith(referenced.Where(id => !existing.Contains(id)));
        }

        /// <summary>
        /// Removes the 3D models with these ids. Returns the number removed.
        /// </summary>
        public int RemoveUnusedAttachments(SortedSet<string> attachmentIds)
        {
            int removed = 0;
            foreach (string id in attachmentIds)
            {
                if (CurrentQBaseFile.fetchMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, id))
                {
                    CurrentQBaseFile.deleteMember();
                    removed++;
                }
            }
            Commit();
            return removed;
        }

        /// <summary>
        /// Puts every used 3D model into the group of the first product that uses it: the
        /// product's class and fan type code (files written before 2015.06 kept no such groups).
        /// </summary>
        public bool ReorderQmodelAttachmentGroups()
        {
            var groups = new Dictionary<string, (uint ClassId, int DeviceType)>();
            foreach (uint classId in ProductClassIds())
            {
                for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
                {
                    if (CurrentQBaseFile.getObjectType() != QbaseObjectType.Product)
                    {
                        continue;
                    }
                    var modelIds = new SortedSet<string>();
                    AddQmodelReferences(CurrentQBaseFile, modelIds);
                    int deviceType = Convert.ToInt32(CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.FanTypeCode) ?? 0);
                    foreach (string id in modelIds.Where(id => !groups.ContainsKey(id)))
                    {
                        groups.Add(id, (classId, deviceType));
                    }
                }
            }
            foreach (KeyValuePair<string, (uint ClassId, int DeviceType)> group in groups)
            {
                if (CurrentQBaseFile.fetchMember(Ecid.ecid3DModel, QbaseObjectType.Attachment, group.Key))
                {
                    bool isAngle90Degrees = CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.AttachmentAngle90Degrees) is bool angle && angle;
                    SetAttachmentGroup(group.Value.ClassId, group.Value.DeviceType, isAngle90Degrees);
                }
            }
            return Commit();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The classes that hold products (all but the 3D models, groups and header).
        /// </summary>
        private IEnumerable<uint> ProductClassIds()
        {
            return CurrentQBaseFile.getClassIds()
                .Where(classId => classId != Ecid.ecid3DModel && classId != Ecid.ecidLSymbol && classId != EstabConst.HeaderQCls);
        }

        /// <summary>
        /// Adds the ids of the 3D models that the member under the file's cursor names.
        /// </summary>
        private static void AddQmodelReferences(CQbaseFile file, ISet<string> modelIds)
        {
            foreach (short attributeId in qmodelReferenceIds)
            {
                if (file.getValue(attributeId) is string id && id.Length > 0)
                {
                    modelIds.Add(id);
                }
            }
        }

        /// <summary>
        /// Writes the group of the attachment under the cursor.
        /// </summary>
        private void SetAttachmentGroup(uint classId, int deviceType, bool isAngle90Degrees)
        {
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.AttachmentGroupClass, (long)classId);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.AttachmentDeviceType, deviceType);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.AttachmentAngle90Degrees, isAngle90Degrees);
        }

        #endregion
    }
}
