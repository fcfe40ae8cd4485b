// Stand-in for the outside Qbase database engine (the .qpd product database and the .qmd
// attachment streams), which can't be had. It keeps the same calls but stores its data in a
// plain XML file of its own: classes, their members (products, variants, groups, attachments,
// told apart by an object type number) and each member's attributes by id. Every value carries
// its type name; lists and arrays are stored item by item, byte arrays (3D models and other
// streams) as base64, other objects through XmlSerializer. Every CQbaseFile opened on the same
// file works on the same data, as the engine's callers expect (a change made through one is seen
// through the others); the file is read again when something else has written it. Each thread
// has its own cursor. The dictionary file (.ddq) that the real engine reads is not needed here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Qbase
{
    /// <summary>
    /// One open database or stream, with a cursor on one member at a time.
    /// </summary>
    public class CQbaseFile : IDisposable
    {
        #region Fields

        /// <summary>
        /// The open database files by full path.
        /// </summary>
        private static readonly Dictionary<string, SharedFile> openFiles = new Dictionary<string, SharedFile>(StringComparer.OrdinalIgnoreCase);

        private SharedFile file;

        /// <summary>
        /// The cursor, one per thread: the product list's pictures are read on a background
        /// thread through the same CQbaseFile as the window's reads, and neither moves the
        /// other's cursor.
        /// </summary>
        private readonly ThreadLocal<XElement> cursor = new ThreadLocal<XElement>();

        #endregion

        #region Types

        /// <summary>
        /// The data of one database file, shared by every CQbaseFile that has it open, with the
        /// time and size the file had when last read or written.
        /// </summary>
        private class SharedFile
        {
            public XDocument Document;
            public string Path;
            public int Users;
            public DateTime WriteTime;
            public long Length;

            public bool IsChangedOnDisk()
            {
                var info = new FileInfo(Path);
                return info.LastWriteTimeUtc != WriteTime || info.Length != Length;
            }

            public void Stamp()
            {
                var info = new FileInfo(Path);
                WriteTime = info.LastWriteTimeUtc;
                Length = info.Length;
            }
        }

        #endregion

        #region Properties

        private XDocument document
        {
            get { return file?.Document; }
        }

        /// <summary>
        /// The member under this thread's cursor.
        /// </summary>
        private XElement member
        {
            get { return cursor.Value; }
            set { cursor.Value = value; }
        }

        #endregion

        #region Files

        /// <summary>
        /// Opens the database at qpdPath; with create true a new empty database is written there.
        /// </summary>
        public bool openDatabase(string ddqPath, string qpdPath, bool create)
        {
            closeDatabase();
            try
            {
                string path = Path.GetFullPath(qpdPath);
                lock (openFiles)
                {
                    if (!openFiles.TryGetValue(path, out SharedFile shared))
                    {
                        shared = new SharedFile { Path = path };
                    }
                    if (create)
                    {
                        shared.Document = new XDocument(new XElement("qbase"));
                        shared.Document.Save(path);
                        shared.Stamp();
                    }
                    else if (shared.Document == null || shared.IsChangedOnDisk())
                    {
                        shared.Document = XDocument.Load(path);
                        shared.Stamp();
                    }
                    shared.Users++;
                    openFiles[path] = shared;
                    file = shared;
                }
                return true;
            }
            catch (Exception)
            {
                file = null;
                return false;
            }
        }

        /// <summary>
        /// Opens a stream file (such as a .qmd model) read-only.
        /// </summary>
        public bool readStreamFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return readStream(stream);
            }
        }

        /// <summary>
        /// Opens a stream held in memory read-only.
        /// </summary>
        public bool readStreamBuffer(MemoryStream stream)
        {
            stream.Position = 0;
            return readStream(stream);
        }

        /// <summary>
        /// Writes the database back to its file.
        /// </summary>
        public bool saveDatabase()
        {
            if (document == null || file.Path == null)
            {
                return false;
            }
            document.Save(file.Path);
            file.Stamp();
            return true;
        }

        /// <summary>
        /// Closes the database; unsaved changes are dropped once no other CQbaseFile has it open.
        /// </summary>
        public void closeDatabase()
        {
            if (file?.Path != null)
            {
                lock (openFiles)
                {
                    if (--file.Users == 0)
                    {
                        openFiles.Remove(file.Path);
                    }
                }
            }
            file = null;
            member = null;
        }

        public void Dispose()
        {
            closeDatabase();
        }

        private bool readStream(Stream stream)
        {
            closeDatabase();
            try
            {
                file = new SharedFile { Document = XDocument.Load(stream) };
                return true;
            }
            catch (Exception)
            {
                file = null;
                return false;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The ids of the classes that have members.
        /// </summary>
        public uint[] getClassIds()
        {
            return document?.Root.Elements("class").Select(c => (uint)c.Attribute("id")).ToArray() ?? new uint[0];
        }

        /// <summary>
        /// Moves the cursor to the first member of the class.
        /// </summary>
        public bool fetchFirstMember(uint classId)
        {
            member = GetClass(classId, false)?.Elements("member").FirstOrDefault();
            return member != null;
        }

        /// <summary>
        /// Moves the cursor to the next member of the same class.
        /// </summary>
        public bool fetchNextMember()
        {
            member = member?.ElementsAfterSelf("member").FirstOrDefault();
            return member != null;
        }

        /// <summary>
        /// Moves the cursor to the first member of the class with this object type and id.
        /// </summary>
        public bool fetchMember(uint classId, short objectType, string id)
        {
            member = GetClass(classId, false)?.Elements("member")
                .FirstOrDefault(m => (short)(int)m.Attribute("type") == objectType && (string)m.Attribute("id") == id);
            return member != null;
        }

        /// <summary>
        /// Adds a member to the class (the class is made when missing) and moves the cursor to it.
        /// </summary>
        public bool createMember(uint classId, short objectType, string id)
        {
            if (document == null)
            {
                return false;
            }
            member = new XElement("member", new XAttribute("type", objectType), new XAttribute("id", id));
            GetClass(classId, true).Add(member);
            return true;
        }

        /// <summary>
        /// Removes the member under the cursor; the cursor is then on no member.
        /// </summary>
        public bool deleteMember()
        {
            if (member == null)
            {
                return false;
            }
            member.Remove();
            member = null;
            return true;
        }

        public short getObjectType()
        {
            return (short)(int)member.Attribute("type");
        }

        public string getId()
        {
            return (string)member.Attribute("id");
        }

        private XElement GetClass(uint classId, bool create)
        {
            XElement root = document?.Root;
            XElement qclass = root?.Elements("class").FirstOrDefault(c => (uint)c.Attribute("id") == classId);
            if (qclass == null && create)
            {
                qclass = new XElement("class", new XAttribute("id", classId));
                root.Add(qclass);
            }
            return qclass;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// The ids of the attributes stored on the member under the cursor.
        /// </summary>
        public short[] getAttributeIds()
        {
            return member.Elements("a").Select(a => (short)(int)a.Attribute("id")).ToArray();
        }

        /// <summary>
        /// The stored value, or null when the member has no such attribute.
        /// </summary>
        public object getValue(short attributeId)
        {
            XElement attribute = FindAttribute(attributeId);
            return attribute == null ? null : ReadValue(attribute, typeof(object));
        }

        /// <summary>
        /// Stores the value; null removes the attribute.
        /// </summary>
        public bool setValue(short attributeId, object value)
        {
            if (member == null)
            {
                return false;
            }
            FindAttribute(attributeId)?.Remove();
            if (value != null)
            {
                XElement attribute = new XElement("a", new XAttribute("id", attributeId));
                WriteValue(attribute, value, typeof(object));
                member.Add(attribute);
            }
            return true;
        }

        /// <summary>
        /// Reads a whole-number attribute.
        /// </summary>
        public bool getLong(short attributeId, ref int value)
        {
            object stored = getValue(attributeId);
            if (stored == null)
            {
                return false;
            }
            value = Convert.ToInt32(stored, CultureInfo.InvariantCulture);
            return true;
        }

        private XElement FindAttribute(short attributeId)
        {
            return member?.Elements("a").FirstOrDefault(a => (short)(int)a.Attribute("id") == attributeId);
        }

        #endregion

        #region Values

        private static void WriteValue(XElement element, object value, Type declaredType)
        {
            Type type = value.GetType();
            if (type != declaredType)
            {
                element.SetAttributeValue("t", Regex.Replace(type.AssemblyQualifiedName, @", (Version|Culture|PublicKeyToken)=[^,\]]*", ""));
            }

            if (value is byte[] bytes)
            {
                element.Value = Convert.ToBase64String(bytes);
            }
            else if (value is float || value is double)
            {
                element.Value = ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is IConvertible)
            {
                element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (value is IList list)
            {
                Type itemType = ItemType(type);
                foreach (object item in list)
                {
                    XElement itemElement = new XElement("i");
                    if (item == null)
                    {
                        itemElement.SetAttributeValue("null", true);
                    }
                    else
                    {
                        WriteValue(itemElement, item, itemType);
                    }
                    element.Add(itemElement);
                }
            }
            else
            {
                XDocument content = new XDocument();
                using (var writer = content.CreateWriter())
                {
                    var noNamespaces = new XmlSerializerNamespaces();
                    noNamespaces.Add(string.Empty, string.Empty);
                    new XmlSerializer(type).Serialize(writer, value, noNamespaces);
                }
                element.Add(content.Root);
            }
        }

        private static object ReadValue(XElement element, Type declaredType)
        {
            if (element.Attribute("null") != null)
            {
                return null;
            }
            string typeName = (string)element.Attribute("t");
            Type type = typeName == null ? declaredType : Type.GetType(typeName, true);

            if (type == typeof(string))
            {
                return element.Value;
            }
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(element.Value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, element.Value);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                Type itemType = ItemType(type);
                object[] items = element.Elements("i").Select(i => ReadValue(i, itemType)).ToArray();
                IList list = type.IsArray ? Array.CreateInstance(itemType, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            using (var reader = element.Elements().First().CreateReader())
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        private static Type ItemType(Type listType)
        {
            return listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments().FirstOrDefault() ?? typeof(object);
        }

        #endregion
    }
}
