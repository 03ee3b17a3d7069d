/*
 * One weekday-and-hour slot's totals, keyed by weekDay_And_TimeRange; saved and loaded with
 * XmlSerializer as List<TimeAnalysisItem> (Data\*_History.xml and .ta files), so the member names
 * stay as they are.
 */
namespace AutoCallAssistant
{
    public class TimeAnalysisItem
    {
        public string weekDay_And_TimeRange { get; set; }
        public string weekDay { get; set; }
        public string timeRange { get; set; }
        public string md5 { get; set; }

        public int totalPlayedCount { get; set; }
        public double totalPlayedTime { get; set; }

        public int succeededCount { get; set; }
        public int unconfirmedCount { get; set; }
        public int droppedByAudienceCount { get; set; }
        public int droppedByAutoCallCount { get; set; }
        public int finishListeningCount { get; set; }
        public int lessThan30sCount { get; set; }
        public int between30s_1mCount { get; set; }
        public int greaterThan3mCount { get; set; }
        public int succeededByKeyConfirmCount { get; set; }
        public int succeededByOralConfirmCount { get; set; }
        public int autocallFalseDecision { get; set; }
    }
}
