using System;
using System.Windows;
using LiveChat.Entities;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// The client's language dictionaries Langs/zh-CN.xaml, Langs/zh-TW.xaml and Langs/EN.xaml,
    /// indexed 0, 1 and 2 like LCUser.ClientLanugage. Texts are read from the dictionary of the
    /// current language, which follows the system culture until the user's setting is applied.
    /// </summary>
    public static class LCUserLanguage
    {
        public static int ClientLanguage = ClientLanguageType.English;
        static readonly string[] cultureNames = { "zh-CN", "zh-TW", "EN" };
        static ResourceDictionary[] dictionaries;

        public static void InitResource()
        {
            ResourceDictionary[] loaded = new ResourceDictionary[cultureNames.Length];
            for (int i = 0; i < cultureNames.Length; i++)
            {
                try
                {
                    loaded[i] = Application.LoadComponent(new Uri("/LiveChat.CustomControls;component/Langs/" + cultureNames[i] + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCUserLanguage.InitResource " + cultureNames[i]);
                }
            }
            dictionaries = loaded;
        }

        /// <summary>
        /// Uses the language of the current culture: zh-cn/zh-chs → 0, zh-tw/zh-cht → 1, else 2.
        /// </summary>
        public static void InitLanguageBySystem(FrameworkElement win)
        {
            ClientLanguage = GetLanguageByCulture(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            ApplyTo(win);
        }

        /// <summary>
        /// Uses the language of the logged-on user (LCUser.ClientLanugage).
        /// </summary>
        public static void InitLanguageBySetting(FrameworkElement win)
        {
            ClientLanguage = LCUser.ClientLanugage;
            ApplyTo(win);
        }

        /// <summary>
        /// Makes language the current one and the user's; with sendtoserver the server stores it
        /// as the user's language.
        /// </summary>
        public static bool SetLanguage(int language, bool sendtoserver)
        {
            if (language < 0 || language >= cultureNames.Length)
            {
                return false;
            }
            ClientLanguage = language;
            LCUser.ClientLanugage = language;
            if (sendtoserver)
            {
                try
                {
                    LCUser.Send(MessageClass.GetChangeLanguageMessage(LCUser.CompanyId, LCUser.AutoUserId, cultureNames[language]));
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCUserLanguage.SetLanguage");
                    return false;
                }
            }
            return true;
        }

        public static string GetDynamicString(string key)
        {
            string text = GetDynamicString(ClientLanguage, key);
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace("\\r\\n", "\r\n");
            }
            return text;
        }

        public static string GetDynamicString(int language, string key)
        {
            ResourceDictionary dictionary = GetResource(language);
            if (dictionary == null || key == null)
            {
                return "";
            }
            object text = dictionary[key];
            return text == null ? "" : text.ToString();
        }

        public static int GetLanguageByCulture(string culture)
        {
            switch ((culture ?? "").ToLower())
            {
                case "zh-cn":
                case "zh-chs":
                    return ClientLanguageType.Simplified_Chinese;
                case "zh-tw":
                case "zh-cht":
                    return ClientLanguageType.Traditional_Chinese;
                default:
                    return ClientLanguageType.English;
            }
        }

        static ResourceDictionary GetResource(int language)
        {
            if (dictionaries == null)
            {
                InitResource();
            }
            if (language < 0 || language >= dictionaries.Length)
            {
                language = 2;
            }
            return dictionaries[language];
        }

        /// <summary>
        /// Puts the current language's dictionary into the element's resources in place of a
        /// language dictionary put there before, so {DynamicResource} texts follow it.
        /// </summary>
        static void ApplyTo(FrameworkElement win)
        {
            ResourceDictionary current = GetResource(ClientLanguage);
            if (win == null || current == null)
            {
                return;
            }
            foreach (ResourceDictionary dictionary in dictionaries)
            {
                if (dictionary != null && dictionary != current)
                {
                    win.Resources.MergedDictionaries.Remove(dictionary);
                }
            }
            if (!win.Resources.MergedDictionaries.Contains(current))
            {
                win.Resources.MergedDictionaries.Add(current);
            }
        }
    }
}
