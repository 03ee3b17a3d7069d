/*
 * Holds one call record for the review list. Call details and file names are plain
 * auto-properties. A few properties (alias, sanTuiStatus, markOption, checkStatus,
 * finalizeBatchDescription, isFinalizedBeforeComplete) raise PropertyChanged so bound views
 * refresh. The read-only operateSuggestion builds review advice from checkStatus, sanTuiStatus,
 * hasRecording, hasShortMessage, autocallDetectedSanTui and durationString each time it is read.
 * It raises no notification of its own, so a bound view shows new advice only when it reads the
 * property again.
 */
using System;
using System.ComponentModel;

namespace AutoCallAssistant
{
    public class SanTuiItem : INotifyPropertyChanged
    {
        public bool isRearranged { get; set; }
        public bool isFinalized { get; set; }

        public int order { get; set; }

        public string itemName { get; set; }

        public string phoneNumber { get; set; }
        public string itemAlias { get; set; }

        public string audienceAction { get; set; }
        public string feedback { get; set; }

        /// <summary>
        /// These flags are strings, and operateSuggestion treats only the exact value "√" as set,
        /// so empty, null or any other text counts as not set.
        /// </summary>
        public string hasShortMessage { get; set; }
        public string hasRecording { get; set; }

        public string keyPointStatus { get; set; }

        public string hangUpInfo { get; set; }
        public string ispInfo { get; set; }

        public string logFileName { get; set; }
        public string recordingFileName { get; set; }
        public string audioMP3 { get; set; }
        public string s0_MP3 { get; set; }

        /// <summary>
        /// Only durationString is used here, pasted verbatim into the advice for recorded calls;
        /// duration is not read in this class.
        /// </summary>
        public int duration { get; set; }
        public string durationString { get; set; }

        /// <summary>
        /// The raw text and the split date fields are independent setters; nothing in this class
        /// derives one from another.
        /// </summary>
        public string rawDateTime { get; set; }
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public int hour { get; set; }
        public int minute { get; set; }
        public int second { get; set; }
        public string weekDay { get; set; }
        public string dateTimeString { get; set; }

        /// <summary>
        /// Works in two stages: a title chosen by precedence (reviewed, then status containing
        /// "(?)", then status exactly "(建议复查)", then no recording), falling back to the
        /// optional-review title; then, for unreviewed items only, an advice body appended to that
        /// title. sanTuiStatus must be non-null when checkStatus is not "√", since Contains is
        /// called on it.
        /// </summary>
        public string operateSuggestion
        {
            get
            {
                string ssuggestionTitle = "【可选复查项】";

                // A reviewed item wins over everything: even with sanTuiStatus "好(?)" the title is
                // the reviewed one, and the body block below is skipped, so only the title is
                // returned.
                if (checkStatus == "√")
                {
                    ssuggestionTitle = "【已经复查 √】";
                }
                else if (sanTuiStatus.Contains("(?)"))
                {
                    // 三退状态中含有 (?) 的，是必须强制复查的
                    ssuggestionTitle = "【强制复查项】";
                }
                else if ( sanTuiStatus == "(建议复查)" )
                {
                    ssuggestionTitle = "【建议复查项】";
                }
                else if (hasRecording != "√")
                {
                    // A recorded call that matches none of the earlier tests keeps the
                    // optional-review title.
                    ssuggestionTitle = "【无需复查】";
                }
                // This note appears only inside an advice body, so reviewed items never show it.
                string ssuggestionShortMessage = string.Empty;
                if ( hasShortMessage == "√" )
                {
                    ssuggestionShortMessage = "\n◆ 请注意复查短信内容。";
                }

                string suggestionContent = ssuggestionTitle;
                if (checkStatus != "√")      // 如果没有复查过
                {
                    // When autocallDetectedSanTui is true, no other body can be chosen. If
                    // sanTuiStatus is not one of the exact values listed, no body is added at all.
                    // For example, detected true with status "好(?)" gives the forced title with no
                    // advice.
                    if ( autocallDetectedSanTui )
                    {
                        if (sanTuiStatus == "退党团队" || sanTuiStatus == "退党团" || sanTuiStatus == "退党队" || sanTuiStatus == "退党"
                                || sanTuiStatus == "退团队" || sanTuiStatus == "退团" || sanTuiStatus == "退队"
                                || sanTuiStatus == "同意三退")
                        {
                            suggestionContent += "\n\n操作建议:"
                                        + "\n◆ AutoCall判断：三退有效。为了避免误判，建议查看日志或听录音复查。"
                                        + ssuggestionShortMessage
                                        + "\n\n备注:"
                                        + "\n有时候，世人的反馈不一定都符合三退的要求。\n世人可能会因为不清楚三退的流程而按错，有的按键后口头表示不想三退，或不明真相的乱按一气。"
                                        + "\n\n如果发现日志中:"
                                        + "\n1)存在按键次数过多\n2)按键顺序很不规律\n3)出现了不该出现的数字"
                                        + "\n\n等以上几种情况时，建议复查。";
                        }
                    }
                    else if (sanTuiStatus.Contains("(?)"))
                    {
                        // Both "(?)" bodies share the same action lines and differ only in their
                        // remarks.
                        if (sanTuiStatus.Contains("好") || sanTuiStatus.Contains("不确定"))
                        {
                            suggestionContent += "\n\n操作建议:"
                                        + "\n◆ 听录音，判断世人是否说了\"好！\"，或口头同意三退。"
                                        + "\n◆ 看日志，判断三退是否有效。"
                                        + ssuggestionShortMessage
                                        + "\n\n备注:"
                                        + "\n复查时，请注意日志中 \"说好检测\" 或 \"留言\" 等日志信息。"
                                        + "\n在听录音复查时，如果世人在提问部分中，回答了加入过党/团/队，但最后没有明确同意三退的话，可以将复查条目备注为 \"没确认\"。"
                                        + "\n您可以根据具体情况进行备注。带备注的条目在整理时会被筛选到 \"回拨对讲列表\" 中。";
                        }
                        else
                        {
                            suggestionContent += "\n\n操作建议:"
                                        + "\n◆ 听录音，判断世人是否说了\"好！\"，或口头同意三退。"
                                        + "\n◆ 看日志，判断三退是否有效。"
                                        + ssuggestionShortMessage
                                        + "\n\n备注:"
                                        + "\n世人选择了三退，但是没有确认。"
                                        + "\n请注意日志中 \"说好检测\" 或 \"留言\" 等日志信息。"
                                        + "\n在听录音复查时，注意看世人是否口头同意了三退。"
                                        + "\n您可以根据具体情况进行备注。带备注的条目在整理时会被筛选到 \"回拨对讲列表\" 中。";
                        }
                    }
                    else if (sanTuiStatus == "(建议复查)")
                    {
                        suggestionContent += "\n\n操作建议:"
                                    + "\n◆ 听录音，判断世人是否说了\"好！\"，或口头同意三退。"
                                    + "\n◆ 看日志，判断三退是否有效。"
                                    + ssuggestionShortMessage
                                    + "\n\n备注:"
                                    + "\n\"有声音\" 的复查条目通常存在口头三退的可能性也很高。"
                                    + "\n请注意日志中 \"说好检测\" 或 \"留言\" 等日志信息。"
                                    + "\n在听录音复查时，注意看世人是否口头同意了三退。"
                                    + "\n您可以根据具体情况进行备注。带备注的条目在整理时会被筛选到 \"回拨对讲列表\" 中。";
                    }
                    else if (hasRecording == "√")
                    {
                        // The listening time follows a tab, so durationString "02:15" yields
                        // "操作建议:\t（收听02:15）".
                        suggestionContent += "\n\n操作建议:" + "\t（收听" + durationString + "）"
                                    + "\n\n在时间充裕的情况下:"
                                    + "\n◆ 听录音，判断世人是否说了\"好！\"，或口头同意三退。"
                                    + "\n◆ 看日志，判断三退是否有效。"
                                    + ssuggestionShortMessage
                                    + "\n\n备注:"
                                    + "\n有时候，对一些世人的反馈，AutoCall软件可能无法识别，因此会产生遗漏。"
                                    + "\n收听时间较长的拨打记录，也有可能存在口头三退。但相对几率较低。"
                                    + "\n建议时间充裕的时候复查，或随机复查。";
                    }
                }

                return suggestionContent;
            }
        }

        /// <summary>
        /// Stored apart from itemAlias; only this one raises a change notification.
        /// </summary>
        private string _alias;
        public string alias
        {
            set 
            { 
                _alias = value;
                NotifyPropertyChanged("alias");
            }
            get { return _alias; }
        }

        /// <summary>
        /// Changing this also changes operateSuggestion's result, but only "sanTuiStatus" is
        /// announced.
        /// </summary>
        private string _sanTuiStatus;
        public string sanTuiStatus
        {
            set
            {
                _sanTuiStatus = value;
                NotifyPropertyChanged("sanTuiStatus");
            }
            get { return _sanTuiStatus; }
        }

        private string _markOption;
        public string markOption
        {
            set 
            { 
                _markOption = value;
                NotifyPropertyChanged("markOption");
            }
            get { return _markOption; }
        }

        private string _checkStatus;
        public string checkStatus    // 状态 = "√"，则表示该记录被复查过
        {
            set 
            { 
                _checkStatus = value;
                NotifyPropertyChanged("checkStatus");
            }
            get { return _checkStatus; }
        }

        /// <summary>
        /// A plain auto-property, so setting it after binding raises no notification, even though
        /// it selects the first advice branch.
        /// </summary>
        public bool autocallDetectedSanTui { get; set; }
        public bool didFinishListening { get; set; }

        private string _finalizeBatchDescription;
        public string finalizeBatchDescription
        {
            set 
            { 
                _finalizeBatchDescription = value;
                NotifyPropertyChanged("finalizeBatchDescription");
            }
            get { return _finalizeBatchDescription; }
        }
        private bool _isFinalizedBeforeComplete;
        public bool isFinalizedBeforeComplete
        {
            set
            {
                _isFinalizedBeforeComplete = value;
                NotifyPropertyChanged("isFinalizedBeforeComplete");
            }
            get { return _isFinalizedBeforeComplete; }
        }
        public string userCheckResult { get; set; }
        public int succeededSanTuiOrder { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached; the names passed must match the property names
        /// exactly for bindings to pick them up.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
