/*
 * Holds two bindable data items. One is a message trigger with a condition, content and an on/off
 * switch. The other is a number-prefix record with region, carrier and a mark. Only isSwitchOn and
 * mark raise PropertyChanged, so only changes to those two reach a bound view after the item is
 * shown.
 */
using System.ComponentModel;

namespace AutoCallAssistant
{
    public class ShortMessageTrigerItem : INotifyPropertyChanged
    {
        public string trigerCondition { get; set; }
        public string content { get; set; }

        private bool _isSwitchOn;
        public bool isSwitchOn { get { return _isSwitchOn; } set { _isSwitchOn = value; NotifyPropertyChanged("isSwitchOn"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a listener is attached; with none, the setter just stores the value.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName) { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); } }
    }


    public class NumberSegmentItem : INotifyPropertyChanged
    {
        public int id { get; set; }
        public int numberPrefix { get; set; }
        public string province { get; set; }
        public string province_py { get; set; }
        public string city { get; set; }
        public string city_py { get; set; }
        public string isp { get; set; }

        private string _mark;
        public string mark { get { return _mark; } set { _mark = value; NotifyPropertyChanged("mark"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName) { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); } }
    }
}
