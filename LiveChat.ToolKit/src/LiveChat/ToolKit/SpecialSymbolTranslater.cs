/*
 * Replaces the nine characters / \ : * ? " < > | in a string with codes made of "@" and a digit. A
 * literal "@" is first doubled, so the result keeps an original "@1" distinct from an encoded "/".
 */
using System;

namespace LiveChat.ToolKit
{
    public static class SpecialSymbolTranslater
    {
        private static readonly string[]  specialSymbols = { "/", "\\", ":", "*", "?", "\"", "<", ">", "|" };
        private static readonly string[]  translateTo    = { "@1", "@2", "@3", "@4", "@5", "@6", "@7", "@8", "@9" };

        /// <summary>
        /// 将源字符串中的特殊字符转换为@符+数字
        /// </summary>
        /// <param name="sourceString"></param>
        /// <returns></returns>
        public static string Translate(string sourceString)
        {
            //替换@为@@
            sourceString = sourceString.Replace("@", "@@");

            // 替换特殊字符
            for (int i = 0; i < specialSymbols.Length; i++)
            {
                // This must come after the doubling, because the codes themselves contain "@". For
                // example, "a@b/c" becomes "a@@b/c" and then "a@@b@1c". A null source throws at
                // the doubling step.
                sourceString = sourceString.Replace(specialSymbols[i], translateTo[i]);
            }

            return sourceString;
        }
    }
}
