/*
 * Pairs an integer ID with a string Value as two plain get/set properties over private fields.
 * There is no validation, so Value may be null and ID defaults to 0.
 */
namespace LiveChat.Entities
{
    /// <summary>
    /// 一个整数, 一个字符串的公共对象
    /// </summary>
    public class IntStringClass
    {
        /// <summary>
        /// 获取或设置ID
        /// </summary>
        private int m_id;
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// 获取或设置字段值
        /// </summary>
        private string m_value;
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
