// Stand-in for the settings of the product server's browser, which can't be had: the folder of
// product databases the stand-in browser opens in, the class its products are of and the attribute
// values they are to have.
using System.Collections.Generic;

namespace QProductBrowse
{
    /// <summary>
    /// What the product browser shows: the folder of product databases it opens in, the class of the
    /// products and the attribute values the products are to have.
    /// </summary>
    public class CQproductBrowserSettings
    {
        private readonly List<KeyValuePair<int, string>> attributeFilters = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// Settings for a browser that opens in the given folder of product databases and offers the
        /// products of the given class.
        /// </summary>
        public CQproductBrowserSettings(string productFolder, uint classId)
        {
            ProductFolder = productFolder;
            ClassId = classId;
        }

        /// <summary>
        /// Folder of product databases the browser opens in.
        /// </summary>
        public string ProductFolder { get; }

        /// <summary>
        /// Class of the products the browser offers.
        /// </summary>
        public uint ClassId { get; }

        /// <summary>
        /// Attribute filters as (attribute id, value), in the order added.
        /// </summary>
        public IReadOnlyList<KeyValuePair<int, string>> AttributeFilters
        {
            get { return attributeFilters; }
        }

        /// <summary>
        /// Limits the browser to products whose attribute has the given value.
        /// </summary>
        public void addAttributeFilter(int attributeId, string value)
        {
            attributeFilters.Add(new KeyValuePair<int, string>(attributeId, value));
        }
    }
}
