/*
 * Display row for one text message; every property is stored as given except dateTime, which turns
 * the millisecond timestamp text into a readable date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoCallAssistant {
    /// <summary>
    /// 短信数据显示容器
    /// </summary>
    public class ShortMessageItem_Display {
        /// <summary>
        /// 短信ID
        /// </summary>
        public int id {
            get; set;
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string phoneNumber {
            get;
            set;
        }
        /// <summary>
        /// 时间戳（毫秒级）
        /// </summary>
        public string timeStamp {
            get;
            set;
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string type {
            get;
            set;
        }
        /// <summary>
        /// 短信内容
        /// </summary>
        public string content {
            get;
            set;
        }
        /// <summary>
        /// 条目颜色
        /// </summary>
        public Brush itemColor {
            get; set;
        }
        /// <summary>
        /// 短信发送状态字符
        /// </summary>
        public string sentStatus {
            get; set;
        }
        /// <summary>
        /// 是否移除
        /// </summary>
        public bool removeMark {
            get; set;
        }

        /// <summary>
        /// 真实时间
        /// </summary>
        public string dateTime {
            // Adds timeStamp as milliseconds to the Unix epoch in UTC and formats the result
            // without converting to local time, so "86400000" shows as 1970年01月02日 00:00:00. A
            // null timeStamp converts to 0, and non-numeric text throws FormatException.
            get {
                DateTime startTime = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
                long lTime = Convert.ToInt64(timeStamp);
                return startTime.AddMilliseconds(lTime).ToString("yyyy年MM月dd日 HH:mm:ss");
            }
        }
    }
}
