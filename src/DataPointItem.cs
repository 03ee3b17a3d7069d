/*
 * Statistics row for one recording or time slot, fed to charts and lists. Callers fill in raw
 * counts and totals, and the ratio properties compute percentages on every read, returning 0
 * instead of dividing by zero. pieChartPathData also sets pieFillColor as a side effect, so the
 * fill colour is only current after the path has been read.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoCallAssistant {
    /// <summary>
    /// 数据点容器
    /// </summary>
    public class DataPointItem {
        public string key {
            get; set;
        }
        public double value {
            get; set;
        }
        public string displayLabel {
            get; set;
        }
        public string title {
            get; set;
        }
        public string option1 {
            get; set;
        }
        public string option2 {
            get; set;
        }
        public string item_1 {
            get; set;
        }
        public string item_1_Value {
            get; set;
        }
        public string item_2 {
            get; set;
        }
        public string item_2_Value {
            get; set;
        }
        public string item_3 {
            get; set;
        }
        public string item_3_Value {
            get;set;
        }
        public string formula {
            get; set;
        }
        public string advice {
            get; set;
        }
        public string sampleRadix {
            get; set;
        }
        public string candidateAudioCount {
            get; set;
        }
        public Brush itemColor {
            get; set;
        }
        public string audioName {
            get; set;
        }
        public string weekDay_And_TimeRange {
            get; set;
        }
        public string weekDay {
            get; set;
        }
        public string timeRange {
            get; set;
        }
        public int totalPlayedCount {
            get; set;
        }
        public double totalPlayedTime {
            get; set;
        }
        public int succeededCount {
            get; set;
        }
        public int unconfirmedCount {
            get; set;
        }
        public int droppedByAudienceCount {
            get; set;
        }
        public int droppedByAutoCallCount {
            get; set;
        }
        public int finishListeningCount {
            get; set;
        }
        public int greaterThan3mCount {
            get; set;
        }
        public int between30s_1mCount {
            get; set;
        }
        public int lessThan30sCount {
            get; set;
        }
        public int succeededByKeyConfirmCount {
            get; set;
        }
        public int succeededByOralConfirmCount {
            get; set;
        }
        public int autocallFalseDecision {
            get; set;
        }
        public double x {
            get; set;
        }
        public double y {
            get; set;
        }

        /// <summary>
        /// 1980效果百分比总调查：接通比
        /// </summary>
        public double succeededRatio {
            // Percent of plays that succeeded, to two decimals: 37 of 120 gives 30.83.
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)succeededCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 接通后平均听音时长
        /// </summary>
        public double succeededAverageTime {
            // Divides totalPlayedTime by succeeded plays with no unit scaling, to one decimal:
            // 12.5 over 5 successes gives 2.5.
            get {
                if (succeededCount > 0) {
                    return Math.Round((double)totalPlayedTime * 1.0 / succeededCount, 1);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 平均听音时长
        /// </summary>
        public double averageListeningTime {
            // Unlike succeededAverageTime, this multiplies totalPlayedTime by 60 and divides by
            // all plays: 12.5 over 100 plays gives 7.5.
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)totalPlayedTime * 60 / totalPlayedCount, 1);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 按键接通比
        /// </summary>
        public double keyConfirmRatio {
            // Rounded to a whole percent with Math.Round's default midpoint-to-even rule: 1 key
            // confirmation in 8 successes is 12.5, which becomes 12.
            get {
                if (succeededCount > 0) {
                    return Math.Round((double)succeededByKeyConfirmCount * 100 / succeededCount, 0);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 口头接通比
        /// </summary>
        public double oralConfirmRatio {
            // Complement of keyConfirmRatio rather than its own division, so the two add to 100
            // whenever any oral confirmation exists; with keyConfirmRatio 12 this gives 88.
            get {
                if (succeededByOralConfirmCount != 0) {
                    return 100 - keyConfirmRatio;
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 未确认比
        /// </summary>
        public double unconfirmedRatio {
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)unconfirmedCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 完整听完比
        /// </summary>
        public double finishListeningRatio {
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)finishListeningCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 时长大于3分钟比
        /// </summary>
        public double greaterThan3mRatio {
            // Uses the same two-decimal rounding and zero guard as the other play-based ratios.
            // The three duration buckets are each divided separately by all plays, so together
            // they need not add to 100.
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)greaterThan3mCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 时长30秒到1分钟比
        /// </summary>
        public double between30s_1mRatio {
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)between30s_1mCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 时长小于30秒比
        /// </summary>
        public double lessThan30sRatio {
            get {
                if (totalPlayedCount > 0) {
                    return Math.Round((double)lessThan30sCount * 100 / totalPlayedCount, 2);
                } else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 放音时段极坐标图数据
        /// </summary>
        public PointCollection polarMapPoints {
            // Points for the polar chart of play time slots; set by the caller and never computed
            // here.
            get; set;
        }
        /// <summary>
        /// 1980效果百分比总调查显示的昼夜箭头效果起始点和结束点
        /// </summary>
        public Geometry pieChartPathData {
            // Draws the oral-confirmation share as a sector of a circle centered at (40,60) with
            // radius 30. The angle is oral / succeeded × 2π; the path starts at the top point
            // (40,30), arcs to (40 + 30 sin angle, 60 − 30 cos angle) and closes through the
            // center. For 1 oral confirmation in 4 successes, the angle is π/2 and the arc ends at
            // (70,60).
            get {
                double radius = 30; // 圆半径
                string arcSizeMatter = "0"; // 扇圆范围，0为小圆弧，1为大圆弧
                double endPositionX = 40;//终点坐标（从圆心进行计算）
                double endPositionY = 60;
                double finalArcX = 40; //设置正常的  弧终点坐标
                double finalArcY = 30;
                double arcAngle = 0;
                if (succeededCount > 0) {
                    arcAngle = Math.PI * ((double)succeededByOralConfirmCount * 360 / succeededCount) / 180;
                    // The large-arc flag is needed from half a circle on; otherwise the arc would
                    // take the short way round.
                    if (arcAngle >= Math.PI) {
                        arcSizeMatter = "1";//扇圆范围，0为小圆弧，1为大圆弧
                    }
                    // No oral confirmations give the green colour and all oral confirmations give
                    // the blue one. Both return before any arc is built, since an arc whose start
                    // and end coincide draws nothing, so the look of these cases comes from
                    // pieFillColor alone.
                    if (arcAngle == 0) {
                        pieFillColor = new SolidColorBrush(Color.FromRgb(0xAA, 0xD9, 0x77));//昼绿色
                        return Geometry.Parse(String.Empty);
                    } else if ((arcAngle > 0) && (arcAngle <= (Math.PI / 2))) {
                        finalArcX = endPositionX + radius * Math.Sin(arcAngle);
                        finalArcY = endPositionY - radius * Math.Cos(arcAngle);
                    } else if ((arcAngle > (Math.PI / 2)) && (arcAngle <= Math.PI)) {
                        finalArcX = endPositionX + radius * Math.Sin(arcAngle);
                        finalArcY = endPositionY - radius * Math.Cos(arcAngle);
                    } else if ((arcAngle > Math.PI) && (arcAngle <= (3 * Math.PI / 4))) {
                        finalArcX = endPositionX + radius * Math.Sin(arcAngle);
                        finalArcY = endPositionY - radius * Math.Cos(arcAngle);
                    } else if ((arcAngle > (3 * Math.PI / 4)) && (arcAngle < (2 * Math.PI))) {
                        finalArcX = endPositionX + radius * Math.Sin(arcAngle);
                        finalArcY = endPositionY - radius * Math.Cos(arcAngle);
                    } else if (arcAngle == 2 * Math.PI) {
                        pieFillColor = new SolidColorBrush(Color.FromRgb(0x8D, 0xB7, 0xF2));//夜蓝色
                        return Geometry.Parse(String.Empty);
                    }
                    pieFillColor = new SolidColorBrush(Color.FromRgb(0xAA, 0xD9, 0x77));//昼绿色
                    // Every partial share ends here with the green fill; sweep flag 1 makes the
                    // arc run clockwise from the top.
                    return Geometry.Parse("M 40,30 A 30,30 0 " + arcSizeMatter + " 1 " + finalArcX.ToString(CultureInfo.InvariantCulture) + "," + finalArcY.ToString(CultureInfo.InvariantCulture) + " L 40,60 z");
                } else {
                    // With no successes, the colour is grey and no arc is built.
                    pieFillColor = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0));//灰色
                    return Geometry.Parse(String.Empty);
                }
            }
        }
        /// <summary>
        /// 饼状图填充颜色
        /// </summary>
        public Brush pieFillColor {
            // Written only by the pieChartPathData getter; reading it before that getter has run
            // returns whatever was last set, or null.
            get; set;
        }
    }
}
