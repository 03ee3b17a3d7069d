/*
 * Checks that TaskItem.title joins the segment's number prefix, province, city and carrier,
 * followed by ".txt", with the province left out when it equals the city.
 */
using AutoCallAssistant;
using Xunit;

namespace AutoCallAssistant.Tests
{
    // Job 16: the task generator names each task file after TaskItem.title.
    public class TaskItemTests
    {
        [Fact]
        public void ProvinceIsLeftOutOnlyWhenItEqualsTheCity()
        {
            var municipality = new TaskItem { item = new NumberSegmentItem { numberPrefix = 1300100, province = "北京", city = "北京", isp = "联通" } };
            var city = new TaskItem { item = new NumberSegmentItem { numberPrefix = 1330755, province = "广东", city = "深圳", isp = "电信" } };
            // Province and city are both 北京, so 北京 appears once.
            Assert.Equal("1300100北京联通.txt", municipality.title);
            Assert.Equal("1330755广东深圳电信.txt", city.title);
        }
    }
}
