using System;
using LiveChat.Entities;
using Xunit;

namespace LiveChat.Tests
{
    [Collection("LCUser")]
    public class MessageDispatchTests
    {
        // As the receive pool does: cut the reply at MessageEnd and dispatch the piece.
        static void Dispatch(string reply)
        {
            MessageFactory.Instance(reply.Split(new[] { MessageClass.MessageEnd }, StringSplitOptions.None)[0]).dispatch(null);
        }

        [Fact]
        public void RepliesRaiseTheirEventsWithTheSentValues()
        {
            UserMessageProcessor.ClearEvents();
            LCUser.Init();
            LCUser.IsMainFormOpened = true;
            LCUser.IsMainFormReady = true;
            Guid visitor = Guid.NewGuid(), session = Guid.NewGuid(), newSession = Guid.NewGuid();
            LCUser.VisitorDict_All[visitor] = new TestVisitor { VisitorId = visitor };
            object got = null;
            UserMessageProcessor.OnLogon += (s, e) => got = e;
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => got = e;
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => got = e;
            UserMessageProcessor.OnTransferChat += (s, e) => got = e;
            UserMessageProcessor.OnReceivedWebRoot += (s, e) => got = e;
            UserMessageProcessor.OnReceiveKnowledgeUpdate += (s, e) => got = e;

            var user = new TestLiveUser { AutoUserId = 7, UserName = "ann", Language = "EN" };
            Dispatch(MessageClass.GetLogonResultMessage(UserType.ServiceUser, LogonResult.Successed, "EN", Serializer.ConvertToString(user)));
            var logon = (LogonEventArgs)got;
            Assert.Equal(LogonResult.Success, logon.LogonResult);
            Assert.Equal(UserType.Service, logon.UserType);
            Assert.Equal(7, LCUser.AutoUserId);
            Assert.Equal("ann", LCUser.UserName);

            Dispatch(MessageClass.GetVisitorSendMessage(1, 2, visitor, 7, session, DateTime.Now, "red", 12, false, 33, "hi"));
            var chat = (UserMessageEventArgs)got;
            Assert.Equal(new object[] { "hi", visitor, session, "red", 12, 33, "V" },
                new object[] { chat.Message, chat.VisitorId, chat.ChatSessionId, chat.Color, chat.Size, chat.KnowledgeId, chat.Sender });

            Dispatch(MessageClass.GetVisitorRequestMessage(1, 2, visitor, 3, 7, session, "c-9", "EN", "Bob", "b@x"));
            var request = (MessageEventArgs)got;
            Assert.Equal(new object[] { LCUser.VisitorDict_All[visitor], session, "c-9" }, request.MyParams);
            Assert.Equal("Bob", LCUser.VisitorDict_All[visitor].VisitorName);

            Dispatch(MessageClass.GetServiceTransferChatMessage(1, 7, session, 8, visitor, newSession, "ann", "c-9", 4));
            var transfer = (TransferEventArgs)got;
            Assert.Equal(new object[] { "SendTransfer", 7, session, 8, visitor, newSession, "ann", "c-9", 4 },
                new object[] { transfer.TransferType, transfer.AutoUserId, transfer.ChatSessionId, transfer.TargetAutoUserId, transfer.VisitorId, transfer.NewChatSessionId, transfer.UserName, transfer.ChatId, transfer.GroupId });

            Dispatch(MessageClass.GetWebRootMessage("http://web"));
            Assert.Equal("http://web/", ((MessageEventArgs)got).Message);

            var update = new DateTime(2024, 5, 6, 7, 8, 9);
            Dispatch(MessageClass.GetKnowledgeUpdateMessage(update));
            Assert.IsType<DefaultEventArgs>(got);
            Assert.Equal(update, LCUser.KnowledgeLastUpdate);

            got = null;
            UserMessageProcessor.DownloadHistoryEvent += (s, e) => got = e;
            UserMessageProcessor.ClearEvents();
            UserMessageProcessor.ExecuteDownloadHistoryEvent(null, new DefaultEventArgs(true));
            Assert.Null(got);
        }
    }
}
