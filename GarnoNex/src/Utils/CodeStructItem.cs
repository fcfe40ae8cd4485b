/*
 * Base view-model item that holds one text value, raises change notification when it is set, and
 * by default returns that same text from both code-structure text properties, which subclasses can
 * override.
 */
namespace GarnoNex.Utils
{
    public abstract class CodeStructItem : GarnoNex.ViewModels.ViewModelBase
    {
        protected CodeStructItem()
        {
            this.contentText = string.Empty;
        }

        public virtual string ContentText
        {
            get { return this.contentText; }
            set { this.SetAndRaise(ref this.contentText, value, "ContentText"); }
        }

        public virtual string McrCodeStructText
        {
            get { return this.contentText; }
        }

        public virtual string CodeStructText
        {
            get { return this.contentText; }
        }

        protected string contentText;
    }
}
