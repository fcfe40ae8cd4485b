// Stand-in for the outside product search engine, which can't be had: it turns the search item it is
// handed into a calculator of the asked kind, and hands out the product last picked in the product
// browser.
using System.IO;

namespace TorviLix
{
    /// <summary>
    /// Product search: the language for product descriptions, the part class the search is limited to,
    /// and the calculators made from the items found.
    /// </summary>
    public class CProductSearch
    {
        private static string selectedProductId;
        private static byte[] selectedDatabase;

        /// <summary>
        /// Sets the language product descriptions are given in, e.g. "English".
        /// </summary>
        public void setDescriptionLng(string language)
        {
            // The stand-in gives no descriptions.
        }

        /// <summary>
        /// Limits the search to one part class.
        /// </summary>
        public void setPc(partClassId pc)
        {
            // The stand-in searches nothing: it is handed its items.
        }

        /// <summary>
        /// Makes a flow-product calculator of the item. False when the item has no curves.
        /// </summary>
        public bool getAsFlowProduct(ref CProductSearchItem item, ref CFlowProductCalculator calculator)
        {
            calculator = new CFlowProductCalculator();
            calculator.setItem(item);
            return hasCurves(item);
        }

        /// <summary>
        /// Makes an air-handling-unit calculator of the item. False when the item has no curves.
        /// </summary>
        public bool getAsAHUProduct(ref CProductSearchItem item, out CAHUCalculator calculator)
        {
            calculator = new CAHUCalculator();
            calculator.setItem(item);
            return hasCurves(item);
        }

        /// <summary>
        /// Makes a pump calculator of the item. False when the item has no curves.
        /// </summary>
        public bool getAsPumpProduct(ref CProductSearchItem item, out CPumpCalculator calculator)
        {
            calculator = new CPumpCalculator();
            calculator.setItem(item);
            return hasCurves(item);
        }

        /// <summary>
        /// Makes a radiator calculator of the item. False when the item has no thermal outputs.
        /// </summary>
        public bool getAsRadiatorProduct(ref CProductSearchItem item, ref CRadiatorCalculator calculator)
        {
            calculator = new CRadiatorCalculator();
            calculator.setItem(item);
            return item != null && item.getThermalOutputs().Count > 0;
        }

        /// <summary>
        /// Hands out the product last picked in the product browser: its id and the product database
        /// holding it. result is 0 when a product is handed out and -1 when none was picked.
        /// </summary>
        public static bool getSelectedProduct(ref int result, ref string searchItemData, ref MemoryStream database)
        {
            if (selectedProductId == null)
            {
                result = -1;
                return false;
            }

            searchItemData = selectedProductId;
            database = new MemoryStream(selectedDatabase);
            result = 0;
            return true;
        }

        /// <summary>
        /// Records the product picked in the product browser: its id and the product database holding it.
        /// A null id clears the choice.
        /// </summary>
        public static void setSelectedProduct(string productId, byte[] database)
        {
            selectedProductId = productId;
            selectedDatabase = database;
        }

        private static bool hasCurves(CProductSearchItem item)
        {
            return item != null && item.getProcesses().Length > 0;
        }
    }
}
