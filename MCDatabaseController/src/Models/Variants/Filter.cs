using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a pipe filter, with its filter baskets.
    /// </summary>
    public class Filter : PipeComponentVariant
    {
        /// <summary>
        /// The filter basket chosen automatically for the size.
        /// </summary>
        public string AutomaticFilterBasket
        {
            get { return GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.AutomaticFilterBasket })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.AutomaticFilterBasket }), value); }
        }

        /// <summary>
        /// The filter basket the user chose.
        /// </summary>
        public string SelectedFilterBasket
        {
            get { return GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.SelectedFilterBasket })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.SelectedFilterBasket }), value); }
        }
    }
}
