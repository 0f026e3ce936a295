namespace LiveChat.Entities
{
    /// <summary>
    /// A language by its index among the pieces of a three-language string.
    /// </summary>
    public enum Language
    {
        ChineseSimplified = 0,
        ChineseTraditional = 1,
        English = 2,
    }
}
