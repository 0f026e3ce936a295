using System.Globalization;
using LiveChat.Entities;
using Xunit;

namespace LiveChat.Tests
{
    public class CommonClassTests
    {
        [Fact]
        public void ThreeLanguageStringsFallBackToAnotherLanguage()
        {
            string text = CommonClass.AssembleLanguageString("简", "", "en");
            Assert.Equal("简", CommonClass.GetLanguageStringForRead(text, "zh-CN"));
            Assert.Equal("en", CommonClass.GetLanguageStringForRead(text, "zh-TW"));
            Assert.Equal("繁", CommonClass.GetLanguageStringForRead(CommonClass.AssembleLanguageString("", "繁", ""), "en-US"));
            Assert.Equal("c", CommonClass.GetLanguageStringForCustom("a;;c", MessageClass.LanguageTypeForZH_CHT, ";"));
        }

        [Fact]
        public void RejectedWordsMatchAnywhereIgnoringCase()
        {
            Assert.True(CommonClass.IncludeRejectedWords(new[] { "Bad" }, "so BADly"));
            Assert.False(CommonClass.IncludeRejectedWords(new[] { "bad" }, "good"));
            Assert.False(CommonClass.IncludeRejectedWords(new[] { "", "bad" }, "bad"));
        }

        [Fact]
        public void SystemLogTextsComeInEachLanguageAndAreSearchable()
        {
            Assert.Equal("登录", CommonClass.GetModuleResource(new CultureInfo("zh-CN"), "LogonModule"));
            Assert.Equal("登錄", CommonClass.GetModuleResource(new CultureInfo("zh-TW"), "LogonModule"));
            Assert.Equal("Logon", CommonClass.GetModuleResource(CultureInfo.InvariantCulture, "LogonModule"));
            Assert.Equal("用户", CommonClass.GetSubModuleResource(new CultureInfo("zh-CN"), "User"));
            Assert.Contains("LogonSuccess", CommonClass.SearchOperationKeyByValue(CultureInfo.InvariantCulture, new[] { "logon succeeded" }));
        }

        [Fact]
        public void GroupIdListsTakeAnIdOnceAndGiveItBack()
        {
            Assert.Equal("3", CommonClass.ProcessList("", "3", true));
            Assert.Equal("3,5", CommonClass.ProcessList("3,5", "5", true));
            Assert.Equal("3", CommonClass.ProcessList("3,5", "5", false));
        }
    }
}
