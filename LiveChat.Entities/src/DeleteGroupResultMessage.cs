/*
 * Applies the server's answer to a delete-group request to the locally cached admin group table
 * and reports the outcome through the delete-group handler, whether or not the main form is open.
 * On success it removes the first row whose GroupId matches and reports success. Failure code "-1"
 * means the local table is missing, empty or has no matching row; "-2" means the server reported
 * failure.
 */
using System;

namespace LiveChat.Entities
{
    public class DeleteGroupResultMessage : MessageBase
    {
        public DeleteGroupResultMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strArr = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            // Field 1 must read true or false in any casing, or bool.Parse throws before anything
            // is reported.
            bool isSuccess = bool.Parse(strArr[1].ToString());
            string groupId = strArr[2].ToString();

            if (isSuccess)
            {
                if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0 && LCUser.AdminGroupDataSet.Tables[0].Rows.Count > 0)
                {
                    // Single quotes in the id are doubled so the value stays a valid string
                    // literal in the DataTable filter expression; the id O'1 gives the filter
                    // GroupId = 'O''1'.
                    var targetRow = LCUser.AdminGroupDataSet.Tables[0].Select("GroupId = '" + groupId.Replace("'", "''") + "'");
                    if (targetRow.Length > 0)
                    {
                        LCUser.AdminGroupDataSet.Tables[0].Rows.Remove(targetRow[0]);
                        UserMessageProcessor.ExecuteDeleteGroup(this, new DeleteGroupEventArgs(true, groupId));
                    }
                    else
                    {
                        UserMessageProcessor.ExecuteDeleteGroup(this, new DeleteGroupEventArgs(false, groupId, "-1"));
                    }
                }
                else
                {
                    UserErrorLog.Log(new Exception("DeleteGroupResult"), "删除用户组时成功，但本地数据找不到了");

                    UserMessageProcessor.ExecuteDeleteGroup(this, new DeleteGroupEventArgs(false, groupId, "-1"));
                }
            }
            else
            {
                UserErrorLog.Log(new Exception("DeleteGroupResult"), "删除用户组时得到失败的结果");
                UserMessageProcessor.ExecuteDeleteGroup(this, new DeleteGroupEventArgs(false, groupId, "-2"));
            }
        }
    }
}
