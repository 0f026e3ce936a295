namespace LiveChat.UserControls
{
    /// <summary>
    /// 多语言字符串中各语言的位置 (CommonClass.GetLanguageString 的 langtype)
    /// </summary>
    public enum Languages
    {
        CN = 0,
        TW = 1,
        EN = 2
    }
}
