using AutoCallAssistant;
using Xunit;

// Mono may load the program's methods wrongly when test classes first reach them at once
// (BadImageFormatException: Method has zero rva), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoCallAssistant.Tests
{
    // Job 4: the advice shown for the selected call comes from SanTuiItem.operateSuggestion.
    public class SanTuiItemTests
    {
        [Fact]
        public void ReviewedItemGetsOnlyTheReviewedTitle()
        {
            var item = new SanTuiItem { checkStatus = "√", sanTuiStatus = "好(?)", hasRecording = "√", autocallDetectedSanTui = true };
            Assert.Equal("【已经复查 √】", item.operateSuggestion);
        }

        [Fact]
        public void UnconfirmedQuitMustBeReviewed()
        {
            var item = new SanTuiItem { checkStatus = string.Empty, sanTuiStatus = "退党 (?)", hasRecording = "√" };
            string suggestion = item.operateSuggestion;
            Assert.StartsWith("【强制复查项】\n\n操作建议:", suggestion);
            Assert.Contains("世人选择了三退，但是没有确认。", suggestion);
        }

        [Fact]
        public void QuitDetectedByAutoCallGetsItsAdviceAndTheMessageNote()
        {
            var item = new SanTuiItem { checkStatus = string.Empty, sanTuiStatus = "退党", hasRecording = "√", hasShortMessage = "√", autocallDetectedSanTui = true };
            string suggestion = item.operateSuggestion;
            Assert.StartsWith("【可选复查项】", suggestion);
            Assert.Contains("AutoCall判断：三退有效", suggestion);
            Assert.Contains("◆ 请注意复查短信内容。", suggestion);
        }

        [Fact]
        public void StatusTheRulesDoNotListGetsNoAdvice()
        {
            var item = new SanTuiItem { checkStatus = string.Empty, sanTuiStatus = "退党", hasRecording = string.Empty, autocallDetectedSanTui = false };
            Assert.Equal("【无需复查】", item.operateSuggestion);
        }
    }
}
