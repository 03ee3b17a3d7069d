/*
 * One recording's totals, keyed by audioName; saved and loaded with XmlSerializer as
 * List<AudioAnalysisItem> (Data\*_History.xml, .aa and .sa files), so the member names stay as
 * they are. The ratios are get-only, computed on every read with DataPointItem's formulas and 0
 * on a zero denominator, so XmlSerializer leaves them out.
 */
using System;

namespace AutoCallAssistant
{
    public class AudioAnalysisItem
    {
        public string audioName { get; set; }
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

        public double succeededRatio
        {
            get { return totalPlayedCount > 0 ? Math.Round((double)succeededCount * 100 / totalPlayedCount, 2) : 0; }
        }
        public double unconfirmedRatio
        {
            get { return totalPlayedCount > 0 ? Math.Round((double)unconfirmedCount * 100 / totalPlayedCount, 2) : 0; }
        }
        public double averageListeningTime
        {
            get { return totalPlayedCount > 0 ? Math.Round(totalPlayedTime * 60 / totalPlayedCount, 1) : 0; }
        }
        public double succeededAverageTime
        {
            get { return succeededCount > 0 ? Math.Round(totalPlayedTime * 1.0 / succeededCount, 1) : 0; }
        }
        public double finishListeningRatio
        {
            get { return totalPlayedCount > 0 ? Math.Round((double)finishListeningCount * 100 / totalPlayedCount, 2) : 0; }
        }
        public double greaterThan3mRatio
        {
            get { return totalPlayedCount > 0 ? Math.Round((double)greaterThan3mCount * 100 / totalPlayedCount, 2) : 0; }
        }
    }
}
