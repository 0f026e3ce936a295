/*
 * Enumerates named layout choices; the first nine carry explicit values from 0 to 8.
 */
namespace LiveChat.CustomControls
{
    public enum Layout
    {
        OfficeButton = 0,
        LCAdminSubWindow = 1,
        LCServiceSubWindow = 2,
        LCMonitorSubWindow = 3,
        LCAdminMessageBoxWindow = 4,
        LCChatTransferNotifyWindow = 5,
        RCLoading = 6,
        RCLogonWindow = 7,
        LCUpdateWindow = 8,
        /// <summary>
        /// Members without a value continue counting from 8, so Default is 9 and
        /// MainGridOnlyUserControlGrid is 21.
        /// </summary>
        Default, Normal, Vertical, Simple, SimpleClose, MinimumClose, Small, SingleContent,
        Top_Resizable, Y_posTitle___Above__DockFull, Style4, Loading, MainGridOnlyUserControlGrid
    }
}
