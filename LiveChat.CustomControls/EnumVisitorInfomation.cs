namespace LiveChat.CustomControls
{
    /// <summary>
    /// The visitor fields that LCUser.Setting.VisitorInfomation asks for, one bit each.
    /// </summary>
    public enum EnumVisitorInfomation
    {
        VisitorName = 1,
        VisitorEmail = 2,
        VisitorTelephone = 4,
        VisitorCopany = 8,
        VisitorQQ = 16
    }
}
