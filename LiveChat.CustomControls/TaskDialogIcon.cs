namespace LiveChat.CustomControls
{
    /// <summary>
    /// The icon in a TaskDialog's header. Info, QuestionIcon and Exclamation are other spellings
    /// of Information, Question and Warning.
    /// </summary>
    public enum TaskDialogIcon
    {
        None,
        Information,
        Info = Information,
        Question,
        QuestionIcon = Question,
        Warning,
        Exclamation = Warning,
        Error,
        ShieldQuestion,
        ShieldBlueBar,
        LiveChat,
        Exit
    }
}
