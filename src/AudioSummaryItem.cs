/*
 * One row of the audio analysis summary table: a recording's totals and the ratios computed for
 * it, bound by property name and exported as CSV. Not saved.
 */
namespace AutoCallAssistant
{
    public class AudioSummaryItem
    {
        public int order { get; set; }
        /// <summary>
        /// Renaming any property here breaks the bindings and CSV columns that rely on its name.
        /// </summary>
        public string audioName { get; set; }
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

        /// <summary>
        /// Unlike AudioAnalysisItem's get-only ratios, these are plain settable values, so changing
        /// a count leaves its ratio unchanged until whoever fills the row sets it again.
        /// </summary>
        public double succeededRatio { get; set; }
        public double succeededAverageTime { get; set; }
        public double averageListeningTime { get; set; }
        /// <summary>
        /// keyConfirmRatio, oralConfirmRatio, between30s_1mRatio and lessThan30sRatio have no
        /// counterpart in AudioAnalysisItem, so they cannot be copied from it and take whatever
        /// value the filling code computes.
        /// </summary>
        public double keyConfirmRatio { get; set; }
        public double oralConfirmRatio { get; set; }
        public double unconfirmedRatio { get; set; }
        public double finishListeningRatio { get; set; }
        public double greaterThan3mRatio { get; set; }
        public double between30s_1mRatio { get; set; }
        public double lessThan30sRatio { get; set; }
    }
}
