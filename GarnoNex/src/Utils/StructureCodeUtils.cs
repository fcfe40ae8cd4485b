/*
 * Defines three code-structure item kinds. Each is tied by CodeStructureMappedType to a tag, and
 * they differ in the text they contribute.
 */
namespace GarnoNex.Utils
{
    [CodeStructureMappedType("MANDAT")]
    public class MandatoryCodeStructItem : CodeStructItem
    {
        private int _itemIndex = 0;


        public MandatoryCodeStructItem() : base()
        {
        }

        public string RawString { get; set; }

        public override string ContentText
        {
            // A nonzero ItemIndex is appended after a space, e.g. Width with index 2 reads Width
            // 2; the setter stores the text without the index.
            get => (ItemIndex != 0) ? contentText + " " + ItemIndex : contentText;
            set => SetAndRaise(ref contentText, value);
        }

        public CodeStructVariableType VariableType { get; set; }
        public CodeStructUnit Unit { get; set; }

        public int CodeStructDigits { get; set; }

        public int ItemIndex { get => _itemIndex; set => _itemIndex = value; }
    }

    [CodeStructureMappedType("CONST")]
    public class ConstantCodeStructItem : CodeStructItem
    {
        public ConstantCodeStructItem() : base()
        {            
        }

        /// <summary>
        /// Constant text is wrapped in braces and brackets, e.g. AB becomes {[AB]}.
        /// </summary>
        public override string McrCodeStructText => "{[" + ContentText + "]}";
    }


    [CodeStructureMappedType("PRODCODE")]
    public class ProductCodeCodeStructItem : CodeStructItem
    {
        public ProductCodeCodeStructItem() : base()
        {
        }

        /// <summary>
        /// The product code is always rendered as {C}, whatever the content text is.
        /// </summary>
        public override string McrCodeStructText => "{C}";
    }
}
