/*
 * Holds a field's view settings: a tag plus editable and visible flags, both true until changed.
 * Each setter returns this so calls chain, as in new
 * FieldViewParams(tag).SetEditable(false).SetVisible(false).
 */
namespace AbstractDataUIView
{
    public class FieldViewParams : IFieldVisualizer
    {
        private string mTag;
        bool mIsEditable = true;
        bool mIsVisible = true;

        public FieldViewParams(string tag)
        {
            mTag = tag;
        }

        public bool IsEditable
        {
            get { return mIsEditable; }
        }

        public bool IsVisible
        {
            get { return mIsVisible; }
        }

        public string Tag
        {
            get { return mTag; }
        }

        public FieldViewParams SetEditable(bool isEditable)
        {
            mIsEditable = isEditable;
            return this;
        }

        public FieldViewParams SetVisible(bool isVisible)
        {
            mIsVisible = isVisible;
            return this;
        }

        /// <summary>
        /// Replaces the tag given to the constructor.
        /// </summary>
        public FieldViewParams SetTag(string tag)
        {
            mTag = tag;
            return this;
        }
    }
}
