using System;
using LiveChat.Entities;
using Xunit;

namespace LiveChat.Tests
{
    public class ChangeLanguageMessageTests
    {
        [Fact]
        public void ChangeLanguageCarriesCompanyUserAndLanguageAsTheServerReadsThem()
        {
            string sent = MessageClass.GetChangeLanguageMessage(10001, 7, "en-US");
            // As the server reads a message: cut at MessageEndTag, drop MessageEnd, split the values.
            string message = sent.Split(new[] { MessageClass.MessageEndTag }, StringSplitOptions.None)[0];
            Assert.EndsWith(MessageClass.MessageEnd, message);
            message = message.Substring(0, message.Length - MessageClass.MessageEnd.Length);
            Assert.Equal(new[] { "ChangeLanguage", "10001", "7", "en-US" }, message.Split(new[] { MessageClass.MessageSplitTag }, StringSplitOptions.None));
        }
    }
}
