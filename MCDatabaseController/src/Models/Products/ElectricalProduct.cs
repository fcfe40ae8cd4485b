using System.Collections.Generic;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An electrical product (lights, sockets, switches, boxes ...). Its device type is the
    /// Revit category it is placed in.
    /// </summary>
    public class ElectricalProduct : Product
    {
        private static readonly Dictionary<short, string> revitCategoryTypes = new Dictionary<short, string>
        {
            { 1, "Lighting Fixtures" }, { 2, "Lighting Devices" }, { 3, "Electrical Fixtures" }, { 4, "Electrical Equipment" },
            { 5, "Communication Devices" }, { 6, "Data Devices" }, { 7, "Fire Alarm Devices" }, { 8, "Security Devices" },
            { 9, "Nurse Call Devices" }, { 10, "Telephone Devices" }
        };

        /// <summary>
        /// The Revit categories by their code.
        /// </summary>
        public Dictionary<short, string> RevitCategoryTypes
        {
            get { return revitCategoryTypes; }
        }

        /// <summary>
        /// The code of the product's Revit category (the RevitCategoryType attribute).
        /// </summary>
        public short RevitCategoryType
        {
            get { return GetAttributeValue<short>(CommonUtils.GetName(new { QbaseInternalAttributeID.RevitCategoryType })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.RevitCategoryType }), value); }
        }
    }
}
