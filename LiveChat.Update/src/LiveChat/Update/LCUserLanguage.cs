/*
 * Loads three language resource dictionaries from the LiveChatUpdate assembly and hands out either
 * a whole dictionary for a window or single strings. InitLanguageBySystem loads them on first use,
 * picks one from the current thread culture, merges it into the window and records the choice in
 * ClientLanguage. GetDynamicString then reads keys from the dictionary that ClientLanguage
 * selects, returning empty text while that dictionary is unloaded.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using System.Threading;
using System.Windows.Threading;

namespace LiveChat.Update
{
    public static class LCUserLanguage
    {
        /// <summary>
        /// Selects the dictionary for GetDynamicString: 0 is simplified Chinese, 1 is traditional
        /// Chinese and any other value is English; GetResourceBySystem overwrites it.
        /// </summary>
        public static int ClientLanguage = 0;
        /// <summary>
        /// These stay null until InitResource or a Language_ property setter assigns them, and the
        /// string getters return empty text while they are null.
        /// </summary>
        static ResourceDictionary lang_zh_cn;
        static ResourceDictionary lang_zh_tw;
        static ResourceDictionary lang_en;

        public static void InitResource()
        {
            try
            {
                // The three loads share one try, so if the first throws, the later dictionaries
                // stay null; the exception is swallowed.
                lang_zh_cn = Application.LoadComponent(new System.Uri("/LiveChatUpdate;component/Lang/zh-CN.xaml", System.UriKind.Relative)) as ResourceDictionary;
                lang_zh_tw = Application.LoadComponent(new System.Uri("/LiveChatUpdate;component/Lang/zh-TW.xaml", System.UriKind.Relative)) as ResourceDictionary;
                lang_en = Application.LoadComponent(new System.Uri("/LiveChatUpdate;component/Lang/EN.xaml", System.UriKind.Relative)) as ResourceDictionary;

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        
        public static void InitLanguageBySystem(FrameworkElement win)
        {
            try
            {
                // Loading runs only when all three are null; if any one loaded earlier, the
                // missing ones are not retried.
                if (lang_zh_cn == null && lang_zh_tw == null && lang_en == null)
                {
                    InitResource();
                }

                if (win != null)
                {
                    // Besides returning the dictionary, this call sets ClientLanguage, which
                    // steers later GetDynamicString calls.
                    ResourceDictionary rs = LCUserLanguage.GetResourceBySystem();

                    if (rs != null)
                    {
                        //先清空字典，然后再添加，如果APP中没有该窗体，直接为window指定资源字典即可
                        if (win.Resources.MergedDictionaries.Count > 0)
                        {
                            // Clearing first leaves the chosen language as the window's only
                            // merged dictionary, so switching language does not stack
                            // dictionaries.
                            win.Resources.MergedDictionaries.Clear();
                        }
                        win.Resources.MergedDictionaries.Add(rs);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        public static string GetDynamicString(string key)
        {
            string text = GetDynamicString(ClientLanguage, key);
            if (!string.IsNullOrEmpty(text))
            {
                // Turns the four characters backslash, r, backslash, n stored in resource text
                // into a real line break, so Line1\r\nLine2 written in XAML shows as two lines.
                text = text.Replace("\\r\\n", "\r\n");
            }
            return text;
        }

        public static string GetDynamicString(int language, string key)
        {
            string text;
            try
            {
                // Uses the same mapping as ClientLanguage: 0 and 1 pick the Chinese dictionaries,
                // and every other number, including negatives, falls to English.
                switch (language)
                {
                    case 0:
                        text = GetSimplifiedChinese(key);
                        break;
                    case 1:
                        text = GetTraditionalChinese(key);
                        break;
                    default:
                        text = GetEnglish(key);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A missing key makes the dictionary indexer return null, and the ToString call in
                // the getter then throws; that exception lands here and yields empty text.
                ex.ToString();
                text = "";
            }
            return text;
        }

        public static string GetSimplifiedChinese(string key)
        {
            if (lang_zh_cn != null)
            {
                // Called directly, a key absent from the dictionary throws a
                // NullReferenceException instead of returning empty text.
                return lang_zh_cn[key].ToString();
            }
            return "";
        }

        public static string GetTraditionalChinese(string key)
        {
            if (lang_zh_tw != null)
            {
                return lang_zh_tw[key].ToString();
            }
            return "";
        }

        public static string GetEnglish(string key)
        {
            if (lang_en != null)
            {
                return lang_en[key].ToString();
            }
            return "";
        }

        public static System.Windows.ResourceDictionary Language_zh_CN
        {
            get { return LCUserLanguage.lang_zh_cn; }
            set { LCUserLanguage.lang_zh_cn = value; }
        }

        public static System.Windows.ResourceDictionary Language_zh_TW
        {
            get { return LCUserLanguage.lang_zh_tw; }
            set { LCUserLanguage.lang_zh_tw = value; }
        }

        public static System.Windows.ResourceDictionary Language_EN
        {
            get { return LCUserLanguage.lang_en; }
            set { LCUserLanguage.lang_en = value; }
        }

        public static ResourceDictionary GetResourceBySetting()
        {
            return null;
        }

        public static ResourceDictionary GetResourceBySystem()
        {
            // Uses the thread's formatting culture, not its UI culture. For example, zh-CN gives 0
            // and zh-TW gives 1, while zh-HK or en-US fall to English with 2.
            string culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            switch (culture.ToLower())
            {
                case "zh-cn":
                    LCUserLanguage.ClientLanguage = 0;
                    return LCUserLanguage.lang_zh_cn;
                case "zh-chs":
                    LCUserLanguage.ClientLanguage = 0;
                    return LCUserLanguage.lang_zh_cn;
                case "zh-cht":
                    LCUserLanguage.ClientLanguage = 1;
                    return LCUserLanguage.lang_zh_tw;
                case "zh-tw":
                    LCUserLanguage.ClientLanguage = 1;
                    return LCUserLanguage.lang_zh_tw;
                default:
                    LCUserLanguage.ClientLanguage = 2;
                    return LCUserLanguage.lang_en;
            }
        }

        public static bool SetLanguage(string language, bool sendtoserver)
        {
            try
            {
                int l = 0;
                // Uses the same culture-to-number mapping as GetResourceBySystem; a null language
                // throws inside the try and returns false.
                switch (language.ToLower())
                {
                    case "zh-cn":
                        l = 0;
                        break;
                    case "zh-chs":
                        l = 0;
                        break;
                    case "zh-cht":
                        l = 1;
                        break;
                    case "zh-tw":
                        l = 1;
                        break;
                    default:
                        l = 2;
                        break;
                }
                return SetLanguage(l, sendtoserver);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }

        public static bool SetLanguage(int language, bool sendtoserver)
        {
            return false;
        }
    }
}
