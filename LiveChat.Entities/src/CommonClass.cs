/*
 * Static helpers with no instance state except three resource caches that are filled on first use.
 * The Assemble methods pack simplified, traditional and English texts into one string joined by
 * MessageClass.LanguageSplitTag, and the Get methods split that string back by language index,
 * falling back to another language when a piece is empty. The Search methods load each log
 * resource set into a dictionary once. They return the keys whose values contain any given term,
 * joined by commas. Other helpers escape text for scripts and HTML, SQL LIKE patterns and the nine
 * characters Windows forbids in file names, measure and cut strings where non-ASCII counts double,
 * edit comma lists of ids and test text against banned words.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Resources;

namespace LiveChat.Entities
{
    public class CommonClass
    {
        /// <summary>
        /// Each entry is replaced by the entry at the same index in translateTo, so the two arrays
        /// must keep the same length and order.
        /// </summary>
        private static readonly string[] specialSymbols = new string[] { 
        "/", @"\", ":", "*", "?", "\"", "<", ">", "|" //只能禁止9个字符 
    }; 
        /// <summary>
        /// Every replacement starts with '@', which is why SpecialSymbolTranslater doubles existing
        /// '@' characters before using these.
        /// </summary>
        private static readonly string[] translateTo = new string[] { 
        "@1", "@2", "@3", "@4", "@5", "@6", "@7", "@8", "@9" 
    };

        /// <summary>
        /// Caches for the three log resource sets, each filled by the first Search call for its set
        /// and then shared by all later calls.
        /// </summary>
        private static Dictionary<string, string> resourceModule;
        private static Dictionary<string, string> resourceSubModule;
        private static Dictionary<string, string> resourceOperation;

        /// <summary>
        /// Each key whose lower-cased value contains a term is appended once per matching term, so
        /// a key that matches two terms appears twice. Terms are used as given, so a term with
        /// upper-case letters never matches a letter. Returns null when the first call finds no
        /// resource set.
        /// </summary>
        public static string SearchModuleKeyByValue(CultureInfo cul, string[] spl_inputinfo)
        {
            string reKeys = "";
            // The cache is built only once, from the culture passed on that call, so later calls
            // search those texts whatever culture they pass.
            if (resourceModule == null)
            {
                resourceModule = new Dictionary<string, string>();
                // The two true arguments let the manager load the set if needed and fall back to
                // parent cultures.
                ResourceSet resourceSet = SystemLogLanguageModuleResources.ResourceManager.GetResourceSet(cul, true, true);
                if (resourceSet != null)
                {
                    IDictionaryEnumerator id = resourceSet.GetEnumerator();
                    while (id.MoveNext())
                    {
                        resourceModule.Add(id.Key.ToString(), id.Value.ToString());
                    }
                }
                else
                {
                    return null;
                }
            }

            foreach(string key in resourceModule.Keys)
            {
                for(int i=0; i<spl_inputinfo.Length; i++)
                {
                    // Example: with values A = "user login" and B = "logout" and the single term
                    // "log", both keys match and the result is "A,B" in dictionary order.
                    if(!string.IsNullOrEmpty(spl_inputinfo[i]) && resourceModule[key].ToLower().Contains(spl_inputinfo[i]))
                    {
                        reKeys += key + ",";
                    }
                }
            }

            if (reKeys.Length > 0)
            {
                // Drops the trailing comma; with no match the result is an empty string.
                reKeys = reKeys.Substring(0, reKeys.Length - 1);
            }

            return reKeys;
        }

        /// <summary>
        /// Same search as SearchModuleKeyByValue, over the sub-module resources and their own
        /// cache.
        /// </summary>
        public static string SearchSubModuleKeyByValue(CultureInfo cul, string[] spl_inputinfo)
        {
            string reKeys = "";
            if (resourceSubModule == null)
            {
                resourceSubModule = new Dictionary<string, string>();
                ResourceSet resourceSet = SystemLogLanguageSubModuleResources.ResourceManager.GetResourceSet(cul, true, true);
                if (resourceSet != null)
                {
                    IDictionaryEnumerator id = resourceSet.GetEnumerator();
                    while (id.MoveNext())
                    {
                        resourceSubModule.Add(id.Key.ToString(), id.Value.ToString());
                    }
                }
                else
                {
                    return null;
                }
            }

            foreach (string key in resourceSubModule.Keys)
            {
                for (int i = 0; i < spl_inputinfo.Length; i++)
                {
                    if (!string.IsNullOrEmpty(spl_inputinfo[i]) && resourceSubModule[key].ToLower().Contains(spl_inputinfo[i]))
                    {
                        reKeys += key + ",";
                    }
                }
            }

            if (reKeys.Length > 0)
            {
                reKeys = reKeys.Substring(0, reKeys.Length - 1);
            }

            return reKeys;
        }

        /// <summary>
        /// Same search as SearchModuleKeyByValue, over the operation resources and their own cache.
        /// </summary>
        public static string SearchOperationKeyByValue(CultureInfo cul, string[] spl_inputinfo)
        {
            string reKeys = "";
            if (resourceOperation == null)
            {
                resourceOperation = new Dictionary<string, string>();
                ResourceSet resourceSet = SystemLogLanguageOperationResources.ResourceManager.GetResourceSet(cul, true, true);
                if (resourceSet != null)
                {
                    IDictionaryEnumerator id = resourceSet.GetEnumerator();
                    while (id.MoveNext())
                    {
                        resourceOperation.Add(id.Key.ToString(), id.Value.ToString());
                    }
                }
                else
                {
                    return null;
                }
            }

            foreach (string key in resourceOperation.Keys)
            {
                for (int i = 0; i < spl_inputinfo.Length; i++)
                {
                    if (!string.IsNullOrEmpty(spl_inputinfo[i]) && resourceOperation[key].ToLower().Contains(spl_inputinfo[i]))
                    {
                        reKeys += key + ",";
                    }
                }
            }

            if (reKeys.Length > 0)
            {
                reKeys = reKeys.Substring(0, reKeys.Length - 1);
            }

            return reKeys;
        }


        public static string GetModuleResource(CultureInfo cul, string name)
        {
            // ResourceManager.GetString falls back through parent cultures and returns null when
            // no culture has the name.
            return SystemLogLanguageModuleResources.ResourceManager.GetString(name, cul);
        }

        public static string GetSubModuleResource(CultureInfo cul, string name)
        {
            return SystemLogLanguageSubModuleResources.ResourceManager.GetString(name, cul);
        }

        public static string GetOperationResource(CultureInfo cul, string name)
        {
            return SystemLogLanguageOperationResources.ResourceManager.GetString(name, cul);
        }



        public static string AssembleLanguageString(string zhcn, string zhcht, string en)
        {
            // When both translations are blank, only the simplified text comes back, untagged, so
            // readers treat it as a single-language string.
            if (zhcht.Trim() == "" && en.Trim() == "")
            {
                return zhcn; //若没有翻译语句则直接使用简体语句
            }

            // Result is zhcn, tag, zhcht, tag, en. The pieces are not escaped, so a piece that
            // contains the tag itself adds extra slots.
            string rs = "{0}{3}{1}{3}{2}";
            return string.Format(rs, zhcn, zhcht, en, MessageClass.LanguageSplitTag);
        }

        public static string AssembleLanguageString2(string zhcn, string zhcht, string en)
        {
            if (zhcht.Trim() == "" && en.Trim() == "")
            {
                return zhcn; //若没有翻译语句则直接使用简体语句
            }

            string rs = "{0}{3}{1}{3}{2}";
            // Same layout, but each piece first goes through ReplaceInvalidText, so no piece can
            // bring the language tag or message markers into the packed string.
            return string.Format(rs, ReplaceInvalidText(zhcn), ReplaceInvalidText(zhcht), ReplaceInvalidText(en), MessageClass.LanguageSplitTag);
        }

        public static string AssembleLanguageString(string zhcn, string zhcht, string en, string suffix) //模拟用
        {
            if (zhcht.Trim() == "" && en.Trim() == "")
            {
                return zhcn + suffix;
            }

            // Each piece is followed by suffix before its tag, giving zhcn+suffix, tag,
            // zhcht+suffix, tag, en+suffix. With blank translations the result is zhcn+suffix.
            string rs = "{0}{3}{4}{1}{3}{4}{2}{3}";
            return string.Format(rs, zhcn, zhcht, en, suffix, MessageClass.LanguageSplitTag);
        }

        public static string GetLanguageString(string str, int langtype)
        {
            // Returns the piece at index langtype with no fallback: a missing slot gives an empty
            // string, and an untagged string counts only as slot 0.
            if (str.IndexOf(MessageClass.LanguageSplitTag) > -1)
            {
                string[] descs = str.Split(new string[] { MessageClass.LanguageSplitTag }, StringSplitOptions.None);
                if (descs.Length > langtype)
                {
                    return descs[langtype];
                }
                else
                {
                    return "";//others
                }
            }
            else
            {
                if (langtype == MessageClass.LanguageTypeForZH_CN)// 通用字符串，仅给简体中转繁体转换方法调用，应该返回原始字符串。否则繁体会默认转成英文，转换后的文本变为英文，不正确
                {
                    return str;
                }
                else
                {
                    return "";
                }
            }
        }

        public static string GetLanguageStringForRead(string str, string langtype)
        {//前台显示专用方法
            // Locales are compared in lower case, and any other locale gets English; for example
            // "zh-HK" gives traditional and "ja-jp" gives English.
            int type = MessageClass.LanguageTypeForEN;
            switch (langtype.ToLower()) //页面语言环境
            {
                case "zh-cn":
                    {
                        type = MessageClass.LanguageTypeForZH_CN;
                        break;
                    }
                case "zh-tw":
                case "zh-cht":
                case "zh-hk":
                    {
                        type = MessageClass.LanguageTypeForZH_CHT;
                        break;
                    }
            }
            return GetLanguageStringForRead(str, type);
        }


        public static string GetLanguageStringForRead(string str, int langtype)
        {//前台显示专用方法
            // Null or empty input gives an empty string, and untagged text is returned whole for
            // every language.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            if (str.IndexOf(MessageClass.LanguageSplitTag) > -1)
            {
                string[] descs = str.Split(new string[] { MessageClass.LanguageSplitTag }, StringSplitOptions.None);
                if (descs.Length > langtype)
                {
                    string re = descs[langtype];
                    // An empty piece falls back: simplified or traditional reads English again,
                    // and an empty English piece gives simplified, then traditional. Example:
                    // pieces "", "T", "" asked for simplified go to English, find it empty, try
                    // simplified and return "T".
                    if (re == "" && langtype == MessageClass.LanguageTypeForZH_CN) //简体没有翻译则显示英文，再显示繁体
                    {
                        re = GetLanguageStringForRead(str, MessageClass.LanguageTypeForEN);
                    }
                    if (re == "" && langtype == MessageClass.LanguageTypeForZH_CHT) //繁体没有翻译则显示英文，再显示简体
                    {
                        re = GetLanguageStringForRead(str, MessageClass.LanguageTypeForEN);
                    }
                    if (re == "" && langtype == MessageClass.LanguageTypeForEN) //英文没有翻译则优先显示简体，再显示繁体
                    {
                        re = descs[MessageClass.LanguageTypeForZH_CN];
                        if (re == "")
                        {
                            return descs[MessageClass.LanguageTypeForZH_CHT];
                        }
                    }
                    return re;
                }
                else
                {
                    // With fewer pieces than langtype needs, the first piece is returned instead
                    // of an empty string.
                    return descs[0];//cn为前台默认切换到繁体时，csbot文本会出现分割断其后一个文本的bug。
                }
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// 获取简中语言元素, 简体优先简繁英
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetLanguageStringForSimple(string str, int langtype)
        {
            // Reads the same three-slot layout with '|' as the separator, the character
            // ReplaceInvalidText puts in place of the split tags.
            const string split = "|";
            return GetLanguageStringForCustom(str, langtype, split);
        }


        /// <summary>
        /// 获取简中语言元素, 按输入优先简繁英, split自定义
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetLanguageStringForCustom(string str, int langtype, string split)
        {
            // Same slot and fallback rules as GetLanguageStringForRead, with the given separator;
            // text without the separator is returned whole.
            if (str.IndexOf(split) > -1)
            {
                string[] descs = str.Split(new string[] { split }, StringSplitOptions.None);

                if (descs.Length > langtype)
                {
                    string re = descs[langtype];
                    if (re == "" && langtype == MessageClass.LanguageTypeForZH_CN) //简体没有翻译则显示英文, 若英文没有则繁
                    {
                        return GetLanguageStringForCustom(str, MessageClass.LanguageTypeForEN, split);
                    }
                    if (re == "" && langtype == MessageClass.LanguageTypeForZH_CHT) //繁体没有翻译则显示英文, 若英文没有则简
                    {
                        return GetLanguageStringForCustom(str, MessageClass.LanguageTypeForEN, split);
                    }
                    if (re == "" && langtype == MessageClass.LanguageTypeForEN) //英文没有翻译则优先显示简体，再显示繁体
                    {
                        re = descs[MessageClass.LanguageTypeForZH_CN];
                        if (re == "")
                        {
                            return descs[MessageClass.LanguageTypeForZH_CHT];
                        }
                    }
                    return re;
                }
                else
                {
                    return descs[0];//cn为前台默认切换到繁体时，csbot文本会出现分割断其后一个文本的bug。
                }
            }
            else
            {
                return str;
            }
        }



        public static string HtmlSymbolTranslater(string sourceString)
        {
            // Escapes text for a quoted JavaScript string and turns angle brackets into entities;
            // for example a"<b becomes a\"&lt;b.
            sourceString = sourceString.Replace("\\", "\\\\")// *(反斜线必须第一个转换否则以后转换的反斜线会被再次转换
            .Replace("\"", "\\\"")// *(双引号为javascript的一种定义双引号变量的方法所以要转换
            .Replace("'", "\\'")// *(单引号第二个转换以防\'\变成\\'.当然test't"\:也行,不过会引起误会
            .Replace("<", "&lt;")
            .Replace(">", "&gt;");//服务端代码优先转换防止测试t"<%rbtf%>:.t变为test."<@rbtf@>:.应为test."&lt;@rbtf@&gt;"

            return sourceString;

        }

        //替换某个input等标签内的值的特殊字符以防在服务器还原值的时候出现字符溢出
        public static string SpecialSymbolTranslater(string sourceString)
        {

            sourceString = sourceString.Replace("@", "@@");//"@"可以反转换的，且应优先替换

            // Example: a/b@1 becomes a@1b@@1. Each original '@' is doubled before any '@digit'
            // pair is written.
            for (int i = 0; i < specialSymbols.Length; i++)
            {
                sourceString = sourceString.Replace(specialSymbols[i], translateTo[i]);
            }
            return sourceString;
        }

        public static string ReplaceInvalidText(string str)
        {
            if (str == "")
            {
                return "";
            }
            // Both split tags become '|' and both end markers are deleted, in this order.
            str = str.Replace(MessageClass.LanguageSplitTag, "|");
            str = str.Replace(MessageClass.MessageSplitTag, "|");
            str = str.Replace(MessageClass.MessageEndTag, "");
            str = str.Replace(MessageClass.MessageEnd, "");

            return str;
        }

        //检测文本是否含有系统非法文本
        public static bool ContainInvalidText(string str)
        {
            // Only the message split tag and the message end marker count as invalid here; the
            // language tag is allowed.
            if (str.IndexOf(MessageClass.MessageSplitTag) > -1)
            {
                return true;
            }
            if (str.IndexOf(MessageClass.MessageEnd) > -1) //IndexOf区分大小写
            {
                return true;
            }
            return false;
        }

        public static bool ContainInvalidTextForWeb(string str)
        {
            // The web variant also rejects '|', the separator that GetLanguageStringForSimple
            // splits on.
            if (str.IndexOf("|") > -1)
            {
                return true;
            }
            if (str.IndexOf(MessageClass.MessageSplitTag) > -1)
            {
                return true;
            }

            if (str.IndexOf(MessageClass.MessageEnd) > -1) //IndexOf区分大小写
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 过滤sql中的”_“ 和 ”%“进行like操作时使用。支持SQLSERVER2000及以上、MSACCESS2003及以上。此外MYSQL支持["_" "%"]，ORACLE支持["_" "%"]，DB2支持["?" "%"]暂不支持由开发人员自行考虑
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TrimSpecialChar(string value)
        {
            // '[' is bracketed first, so the brackets added for '%' and '_' are not escaped again;
            // for example 50%_[x becomes 50[%][_][[]x.
            return value.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        public static string TrimSpecialChar2(string value)
        {
            // Same as TrimSpecialChar, and also brackets '*', the wildcard used by MS Access.
            return value.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]").Replace("*", "[*]");
        }

        public static string TrimSpecialChar3(string value)//加入单引号的双写
        {
            // Also doubles single quotes so the pattern can sit inside a quoted SQL literal; this
            // step comes last and adds no brackets.
            return value.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]").Replace("*", "[*]").Replace("'", "''");
        }

        //判断一个字符串是否超长
        public static bool CheckStrTooLong(string s, int i)
        {
            // Counts bytes in Encoding.Default, the machine's ANSI code page, so the same text can
            // measure differently on other machines. A count equal to i is not too long.
            int slength = System.Text.Encoding.Default.GetByteCount(s);

            if (slength > i)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 验证长度,超过长度返回false并输出实际长度
        /// </summary>
        /// <param name="txt">验证字符串</param>
        /// <param name="maxLength">最大长度(1byte/英文)</param>
        /// <param name="myLength">实际长度</param>
        /// <returns></returns>
        public static bool ValidateStringLength(string txt, int maxLength, out int myLength)
        {
            myLength = 0;
            // Empty text passes with myLength 0.
            if (txt.Length == 0)
            {
                return true;
            }

            // Every character outside 0x00-0xFF counts as two; for example "ab中" becomes "abaa"
            // and measures 4, which passes a maxLength of 4.
            Regex r = new Regex(@"[^\x00-\xff]");
            string aa1 = r.Replace(txt, "aa");
            myLength = aa1.Length;

            return (maxLength >= aa1.Length) ? true : false;
        }

        public static string GetShortString(string mystring, int length)
        {
            // Null gives an empty string.
            if (mystring == null)
            {
                return "";
            }
            if (CommonClass.CheckStrTooLong(mystring, length))
            {
                // Text over the byte limit is cut to length/2 units by InterceptString, with
                // spaces removed, and "..." is added. For example, length 10 allows 5 units, such
                // as 10 ASCII letters or 5 Chinese characters. An odd 9 also gives 4 units.
                mystring = CommonClass.InterceptString(mystring, (length / 2), 0) + "...";
            }

            return mystring;
        }


        //截取字符串函数
        //字符串，截取长度，
        //还有一个参数secondLen，判断截取位置是不是在汉字中，传0
        private static string InterceptString(string str, int length, int length1)
        {
            // Spaces are stripped first, so the weights and the returned text both refer to the
            // text without spaces.
            str = ClearBlank(str);
            if (str.Length > length)
            {
                // length1 is the number of characters taken in this round; it starts at length and
                // grows by one with each recursion.
                if (length1 == 0)
                    length1 = length;
                if (str.Length >= length1)
                {
                    string str2 = str.Substring(0, length1);
                    str.Remove(0, length1);

                    int num = 0;
                    int CNnum = 0;
                    //char类型 直接转成Int32 然后判断ASCII
                    char[] sss = str2.Trim().ToCharArray();
                    foreach (char chs in sss)
                    {
                        // Printable ASCII from 33 to 126 weighs half a unit and every other
                        // character one unit, so "a中b" weighs 2.
                        if (chs >= 33 && chs <= 126) //如果小于128 为英文
                        {
                            num++;
                        }
                        else //大于127为中文
                        {
                            CNnum++;
                        }
                    }
                    // An overshooting prefix loses its last character; for "a中文" with length 2,
                    // the three-character prefix weighs 2.5 and is cut back to "a中".
                    if ((CNnum + num / 2.0) > length || (CNnum + num / 2.0) - length == 0.5)//1为全角,0.5为半角
                    {
                        str2 = str2.Remove(str2.Length - 1, 1);
                        return str2;
                    }
                    else
                    {
                        //不等于 去递归
                        if ((CNnum + num / 2.0) - length != 0)
                            if (length1 + 1 <= str.Length)
                                str2 = InterceptString(str, length, length1 + 1);
                        return str2;
                    }
                }
                else
                {
                    return str;
                }
            }
            else
            {
                return str;
            }
        }

        //去掉空格 为了准确计算
        private static string ClearBlank(string str)
        {
            // Rebuilds the string one character at a time and keeps all but U+0020. A non-ASCII
            // character encodes to '?' under Encoding.ASCII, so full-width spaces are kept.
            CharEnumerator charEnum = str.GetEnumerator();
            str = String.Empty;
            while (charEnum.MoveNext())
            {
                byte[] array = new byte[1];
                array = Encoding.ASCII.GetBytes(charEnum.Current.ToString());
                int asciicode = (short)(array[0]); //32 Ascii == 空格 判断是否是空,
                if (asciicode != 32)
                {
                    str += charEnum.Current.ToString();
                }
            }
            return str;
        }

        ///   <summary>
        ///   处理id组名单
        ///   </summary>
        ///   <param   name="list">待处理组名单</param>
        ///   <param   name="id">需要处理的id</param>
        ///   <param   name="isadd">是添加还是删除</param>
        ///   <returns>处理后的组名单</returns>
        public static string ProcessList(string list, string id, bool isadd)
        {
            try
            {
                // Adding to a blank list gives the id alone; removing from it gives an empty string.
                if (list.Trim() == "")
                {
                    return isadd ? id : "";
                }
                // Empty entries are dropped, so "3,,5" reads as 3 and 5. Ids are compared exactly,
                // with no trimming.
                List<string> lstSource = new List<string>(list.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                if (isadd)
                {
                    // Adding skips an id that is already present, and duplicates already in the
                    // list are kept.
                    if (!lstSource.Contains(id))
                    {
                        lstSource.Add(id);
                    }
                }
                else
                {
                    if (lstSource.Contains(id))
                    {
                        // List.Remove drops only the first match, so removing 5 from "3,5,5" gives
                        // "3,5".
                        lstSource.Remove(id);
                    }
                }
                string retstr = "";
                foreach (string lstid in lstSource)
                {
                    retstr = retstr + lstid + ",";
                }
                if (retstr.Length > 0)
                {
                    retstr = retstr.Substring(0, retstr.Length - 1);
                }
                return retstr;
            }
            catch
            {
                // Any exception while splitting or joining gives an empty result.
                return "";
            }
        }

        #region 违禁词组相关
        /// <summary>
        /// 当前站点违禁词检查
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool CheckRejectedWords(string value)
        {
            // An absent or empty LCUser.RejectedWords list bans nothing.
            if (LCUser.RejectedWords == null || LCUser.RejectedWords.Count == 0)
            {
                return false;
            }

            return IncludeRejectedWords(LCUser.RejectedWords.ToArray(), value);
        }

        /// <summary>
        /// 传入的String的Array中是否包括需要进行违禁词检查的String
        /// </summary>
        /// <param name="words"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IncludeRejectedWords(string[] words, string value)
        {
            if (words == null || words.Length == 0)
            {
                return false;
            }

            // An empty first word makes the whole list count as empty, even if later words are
            // not.
            if (words[0].Length == 0)
            {
                return false;
            }

            //非字母和非汉字以外的特殊字符+
            Regex NonWordsRegex = new Regex(@"\W");
            //单词的库
            Regex WordsRegex = new Regex(@"\w+", RegexOptions.ECMAScript);
            //纯单词的库
            Regex PureWordsRegex = new Regex(@"\w+");

            // Text and words are lower-cased, so matching ignores case, and the first word that
            // matches decides the result.
            value = value.ToLower();
            foreach (string _word in words)
            {
                string word = _word.ToLower();

                if (value == word)
                {
                    return true;
                }

                // Any occurrence inside the text counts, not only a whole word.
                int _index = value.IndexOf(word);
                if (_index == -1)
                {
                    continue;
                }

                //不含英文单词字符的违禁词，直接屏蔽
                if (!WordsRegex.IsMatch(word))
                {
                    return true;
                }

                //含单词字符的违禁词，直接屏蔽
                if (PureWordsRegex.IsMatch(word))
                {
                    return true;
                }

                //检查到的前导位置为特殊符
                if (_index > 0 && NonWordsRegex.IsMatch(value.Substring(_index - 1, 1)))
                {
                    return true;
                }

                //检查到的后边位置为特殊符
                if (_index + word.Length < value.Length - 1 && NonWordsRegex.IsMatch(value.Substring(_index + word.Length + 1, 1)))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

    }




}
