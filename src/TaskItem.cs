/*
 * Pairs a list index with a number segment and names its task file as prefix, region and carrier
 * plus ".txt", leaving out the province when it equals the city.
 */
namespace AutoCallAssistant {
    /// <summary>
    /// 任务容器
    /// </summary>
    public class TaskItem {
        public int index {
            get; set;
        }
        public NumberSegmentItem item {
            get; set;
        }
        public string title {
            get {
                if (item.province == item.city) {
                    return item.numberPrefix + item.city + item.isp + ".txt";
                } else {
                    return item.numberPrefix + item.province + item.city + item.isp + ".txt";
                }
            }
        }
    }
}
