/*
 * Holds one process-wide culture. It starts as the culture of the thread that first uses the
 * class, and any caller can replace it.
 */
using System.Threading;
using System.Globalization;

namespace LiveChat.ToolKit
{
    public static class LangFactory
    {
        private static CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;

        public static CultureInfo CultureInfo
        {
            get { return LangFactory.cultureInfo; }
            set { LangFactory.cultureInfo = value; }
        }

    }
}
