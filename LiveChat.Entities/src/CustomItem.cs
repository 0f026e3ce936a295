/*
 * Pairs a display caption with an arbitrary value object, so one item can carry both the text
 * shown and the value behind it. Either part may be null, and both can be changed after
 * construction.
 */
using System.Web;

namespace LiveChat.Entities
{
    /// <summary>
    /// 自定义类容，用于控件添加文本内容和值
    /// </summary>
    public class CustomItem
    {
        public CustomItem() : this(null, null)
        {
        }

        public CustomItem(string caption, object value)
        {
            this.caption = caption;
            this.value = value;
        }

        private string caption;
        private object value;

        public string Caption
        {
            set
            {
                caption = value;
            }
            get
            {
                return this.caption;
            }
        }

        public object Value
        {
            set
            {
                this.value = value;
            }
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Returns the caption, or an empty string when it is null, so the displayed text is never
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (caption != null)
            {
                return caption.ToString();
            }

            return string.Empty;
        }
    }
}
