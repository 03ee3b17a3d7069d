using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using AutoCallAssistant;
using Xunit;

namespace AutoCallAssistant.Tests
{
    // Job 9: the audio analysis reads these ratios and saves the lists as Data\*_History.xml.
    public class AudioAnalysisItemTests
    {
        [Fact]
        public void RatiosAreZeroWithoutPlaysOrSuccesses()
        {
            var item = new AudioAnalysisItem { totalPlayedTime = 12.5, succeededCount = 0, unconfirmedCount = 3, finishListeningCount = 2, greaterThan3mCount = 1 };
            Assert.Equal(0, item.succeededRatio);
            Assert.Equal(0, item.unconfirmedRatio);
            Assert.Equal(0, item.averageListeningTime);
            Assert.Equal(0, item.succeededAverageTime);
            Assert.Equal(0, item.finishListeningRatio);
            Assert.Equal(0, item.greaterThan3mRatio);
        }

        [Fact]
        public void RatiosFollowTheDataPointFormulas()
        {
            var item = new AudioAnalysisItem
            {
                totalPlayedCount = 120, totalPlayedTime = 13, succeededCount = 37, unconfirmedCount = 6,
                finishListeningCount = 30, greaterThan3mCount = 9
            };
            Assert.Equal(30.83, item.succeededRatio);
            Assert.Equal(5, item.unconfirmedRatio);
            Assert.Equal(6.5, item.averageListeningTime);
            Assert.Equal(0.4, item.succeededAverageTime);
            Assert.Equal(25, item.finishListeningRatio);
            Assert.Equal(7.5, item.greaterThan3mRatio);
        }

        [Fact]
        public void SavedListKeepsEveryCounterAndLeavesOutTheRatios()
        {
            var saved = new List<AudioAnalysisItem>
            {
                new AudioAnalysisItem
                {
                    audioName = "a.mp3", md5 = "0A", totalPlayedCount = 10, totalPlayedTime = 7.25, succeededCount = 1,
                    unconfirmedCount = 2, droppedByAudienceCount = 3, droppedByAutoCallCount = 4, finishListeningCount = 5,
                    lessThan30sCount = 6, between30s_1mCount = 7, greaterThan3mCount = 8, succeededByKeyConfirmCount = 9,
                    succeededByOralConfirmCount = 11, autocallFalseDecision = 12
                }
            };
            var serializer = new XmlSerializer(typeof(List<AudioAnalysisItem>));
            var writer = new StringWriter();
            serializer.Serialize(writer, saved);
            string xml = writer.ToString();
            Assert.DoesNotContain("Ratio", xml);
            Assert.DoesNotContain("AverageTime", xml);

            var item = ((List<AudioAnalysisItem>)serializer.Deserialize(new StringReader(xml)))[0];
            Assert.Equal(new object[] { "a.mp3", "0A", 10, 7.25, 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12 }, new object[]
            {
                item.audioName, item.md5, item.totalPlayedCount, item.totalPlayedTime, item.succeededCount,
                item.unconfirmedCount, item.droppedByAudienceCount, item.droppedByAutoCallCount, item.finishListeningCount,
                item.lessThan30sCount, item.between30s_1mCount, item.greaterThan3mCount, item.succeededByKeyConfirmCount,
                item.succeededByOralConfirmCount, item.autocallFalseDecision
            });
        }
    }
}
