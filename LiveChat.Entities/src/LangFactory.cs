/*
 * Holds one process-wide CultureInfo, first captured from the culture of whichever thread first
 * touches the class. The setter replaces it for every thread, and later thread-culture changes are
 * not reflected.
 */
using System.Globalization;
using System.Threading;

namespace LiveChat.Entities
{
    /// <summary>
    /// 语言工厂类，通过此类调用自定义语言信息
    /// </summary>
    public static class LangFactory
    {
        private static CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// 获取或设置语言类型
        /// </summary>
        public static CultureInfo CultureInfo
        {
            get
            {
                return cultureInfo;
            }
            set
            {
                cultureInfo = value;
            }
        }
    }
}
