/*
 * One SMS read from the card's Android SMS database; saved with XmlSerializer as
 * 数据\ShortMessage.xml, so the member names stay as they are.
 */
namespace AutoCallAssistant
{
    public class ShortMessageItem_Save
    {
        public int id { get; set; }
        public string phoneNumber { get; set; }
        public string timeStamp { get; set; }
        public string type { get; set; }
        public string content { get; set; }
    }
}
