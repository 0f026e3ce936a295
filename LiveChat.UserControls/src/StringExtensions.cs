using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// CommonClass 的字符串方法的扩展方法写法
    /// </summary>
    public static class StringExtensions
    {
        public static string GetLanguageString(this string str, Languages lang)
        {
            return CommonClass.GetLanguageString(str, (int)lang);
        }

        public static bool CheckStrTooLong(this string s, int i)
        {
            return CommonClass.CheckStrTooLong(s, i);
        }
    }
}
