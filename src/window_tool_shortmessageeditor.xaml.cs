/*
 * Edits the follow-up text for each call outcome and the list of links, both held on the main
 * window. It shows a live preview of what the recipient reads and writes both to a removable card.
 * The eight grid rows map in order to smsTriger_1 through smsTriger_8, and every switch on a row
 * index relies on that order. User edits go from the editor box into the main window's content
 * fields, then into the preview and the combined message text. A background worker polls for a
 * removable drive with an AutoCall folder, which enables the eject button. The push button checks
 * every enabled row before writing two files to that drive. Two focus-gated flags stop text set by
 * code from being stored as if the user had typed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.ComponentModel;
using MessageBoxManager = System.Windows.Forms.MessageBoxManager;

namespace AutoCallAssistant
{
    /// <summary>
    /// Interaction logic for Window_Tool_ShortMessageEditor.xaml
    /// </summary>
    public partial class Window_Tool_ShortMessageEditor : Window
    {
        /// <summary>
        /// The main window holds all the shared state this editor reads and writes: the eight
        /// on/off flags and contents, the links stored with "&lt;NewLine&gt;" separators, and the
        /// current card path. The cast assumes the application's main window is a MainWindow when
        /// this editor is created.
        /// </summary>
        MainWindow appMainWindow = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Contents of the enabled rows joined by line breaks. UpdateConditionalShortMessage
        /// rebuilds it, and a push writes it as is to 条件短信.txt.
        /// </summary>
        private string conditionalShortMessage;
        /// <summary>
        /// Rows bound to the grid. Index n in this list is grid row n and maps to smsTriger_(n+1).
        /// </summary>
        List<ShortMessageTrigerItem> trigerList = new List<ShortMessageTrigerItem>();
        /// <summary>
        /// Row index captured when the selection changes. Edits and inserted link placeholders are
        /// stored into the content field for this index, not for whatever the grid currently
        /// reports.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Gate for writing editor text back into the main window. It is false while code assigns
        /// Text and becomes true only when the editor receives focus.
        /// </summary>
        private bool allowTrigerContentInput;
        /// <summary>
        /// Same gate for the link box, so the stored links loaded at startup are not re-encoded and
        /// written back.
        /// </summary>
        private bool allowUrlAddressInput;
        /// <summary>
        /// Set on close to end the detection loop and to keep its completion handler from touching
        /// this window.
        /// </summary>
        private bool stopDetectingUSB;


        /// <summary>
        /// All setup happens in Window_Initialized, which the markup wires to the Initialized
        /// event.
        /// </summary>
        public Window_Tool_ShortMessageEditor()
        {
            InitializeComponent();
        }

        // 显示 对方实际阅读的内容（Actual Message）
        // 此 AM 是不含化名的
        private void UpdateActralMessagePreview()
        {
            // Builds the preview from the raw editor text in three stages. First, a leading "*" or
            // a wrong leading condition character for the selected row is detected. Second, the
            // prefix is stripped and the placeholders are expanded. Third, the result is cut into
            // 70-character parts, each labelled "【第n/N条】". Example: row 2 holding "2Hi#5" previews
            // as "Hi" followed by five numbered sample nicknames.
            string AM = UI_TextBox_TrigerContentEditor.Text;
            // Gray is the normal colour. The branches below switch to royal blue for a blocked
            // line and firebrick for an invalid one.
            UI_TextBox_ActualMessage.Foreground = Brushes.Gray;
            if (AM.Length > 0)
            {
                // Each rule branch that swaps in an explanation clears this, so the explanation is
                // not prefix-stripped or placeholder-expanded.
                bool needToTrim = true;
                // AM 语法检查
                if (AM.Substring(0, 1) == "*")
                {
                    // The "*" test runs before the per-row rules, so a blocked line is accepted on
                    // any row whatever prefix that row would otherwise need.
                    UI_TextBox_ActualMessage.Foreground = Brushes.RoyalBlue;
                    // The explanation replaces the content, so the part count and labels below
                    // describe this text, not the user's line.
                    AM = "有效短信，该条短信被屏蔽:\n◆ 在符合触发条件的情况下，AutoCall不会发出任何短信。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 0 && AM.Substring(0, 1) != "0")
                {
                    // Rows 0 to 6 each require their own digit as first character. Example: row 3
                    // holding "4abc" shows an error that quotes "4" and asks for "3".
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件0\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"0\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 1 && AM.Substring(0, 1) != "1")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件1\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"1\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 2 && AM.Substring(0, 1) != "2")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件2\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"2\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 3 && AM.Substring(0, 1) != "3")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件3\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"3\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 4 && AM.Substring(0, 1) != "4")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件4\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"4\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 5 && AM.Substring(0, 1) != "5")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件5\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"5\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 6 && AM.Substring(0, 1) != "6")
                {
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件6\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \"6\"。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 7 && AM.Substring(0, 1) != ">")
                {
                    // Row 7 is the ">n" row and requires ">" as its first character before its
                    // digit is examined.
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件>n\" 时，首字符不可以编辑 \"" + AM.Substring(0, 1) + "\"。\n◆ 首字符必须为 \">\"，后面接数字（1-9）。";
                    needToTrim = false;
                }
                else if (UI_DataGrid_TrigerList.SelectedIndex == 7 && AM.Length >= 2 && AM.Substring(1, 1) != "1" && AM.Substring(1, 1) != "2" && AM.Substring(1, 1) != "3" && AM.Substring(1, 1) != "4" && AM.Substring(1, 1) != "5" && AM.Substring(1, 1) != "6" && AM.Substring(1, 1) != "7" && AM.Substring(1, 1) != "8" && AM.Substring(1, 1) != "9")
                {
                    // Reached only when there are at least two characters and the second is not 1
                    // to 9, e.g. ">0abc" or ">xy". A lone ">" skips this branch and is emptied
                    // further down.
                    UI_TextBox_ActualMessage.Foreground = Brushes.Firebrick;
                    AM = "无效短信，编辑有误:\n◆ 编辑触发 \"条件>n\" 时，首两个字符不可以编辑 \"" + AM.Substring(0, 2) + "\"。\n◆ 首字符必须为 \">\"，后面接数字（1-9）。";
                    needToTrim = false;
                }

                // Only text that passed the rules gets here, so its first character matches the
                // selected row or is a digit or ">" handled below.
                if (needToTrim)
                {
                    //trim the first char
                    if (AM.Substring(0, 1) == "0")
                    {
                        // Row 0: every "#" becomes one sample nickname. Without any "#", the
                        // nickname is appended at the end, so "0Thanks" previews as "Thanks"
                        // followed by the nickname.
                        if (AM.Contains("#"))
                        {
                            AM = AM.Substring(1).Replace("#", " 吉祥 ");
                        }
                        else
                        {
                            AM = AM.Substring(1) + " 吉祥 ";
                        }
                    }
                    else if (AM == ">")
                    {
                        // A lone ">" has no digit yet, so the preview becomes empty rather than
                        // showing the bracket.
                        AM = string.Empty;
                    }
                    else if (AM.Substring(0, 1) == ">" && AM.Length >= 2)
                    {
                        // For ">1" through ">9" the two-character prefix is dropped. The digit is
                        // the minute threshold from the row's condition, not message text, so
                        // ">3Call us" previews as "Call us".
                        if (AM.Substring(0, 2) == ">1")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">2")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">3")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">4")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">5")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">6")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">7")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">8")
                        {
                            AM = AM.Substring(2);
                        }
                        else if (AM.Substring(0, 2) == ">9")
                        {
                            AM = AM.Substring(2);
                        }
                    }
                    else if (AM.Substring(0, 1) == "1" || AM.Substring(0, 1) == "2" || AM.Substring(0, 1) == "3" || AM.Substring(0, 1) == "4" || AM.Substring(0, 1) == "5"|| AM.Substring(0, 1) == "6")
                    {
                        // Rows 1 to 6 drop their single leading digit. Row 0 was handled above
                        // together with its "#" rule.
                        AM = AM.Substring(1);
                    }

                    // replace Nickname place-holders
                    if (UI_TextBox_TrigerContentEditor.Text.Contains("#1"))
                    {
                        // The raw editor text is searched for "#1" first, then "#2", and so on,
                        // and only the first match is expanded into that many numbered sample
                        // nicknames. With both "#2" and "#5" present, only "#2" expands and "#5"
                        // stays as typed. For row 0 the earlier "#" replacement has already
                        // consumed every hash in the preview text, so these replacements change
                        // nothing there.
                        AM = AM.Replace("#1", " 1吉祥 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#2"))
                    {
                        // Each higher n adds the next numbered sample nickname to the list used
                        // for n-1. "#2" yields two names and "#9" yields nine, each surrounded by
                        // spaces.
                        AM = AM.Replace("#2", " 1吉祥 2如意 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#3"))
                    {
                        AM = AM.Replace("#3", " 1吉祥 2如意 3正义 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#4"))
                    {
                        AM = AM.Replace("#4", " 1吉祥 2如意 3正义 4平安 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#5"))
                    {
                        AM = AM.Replace("#5", " 1吉祥 2如意 3正义 4平安 5永福 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#6"))
                    {
                        AM = AM.Replace("#6", " 1吉祥 2如意 3正义 4平安 5永福 6顺平 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#7"))
                    {
                        AM = AM.Replace("#7", " 1吉祥 2如意 3正义 4平安 5永福 6顺平 7智勇 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#8"))
                    {
                        AM = AM.Replace("#8", " 1吉祥 2如意 3正义 4平安 5永福 6顺平 7智勇 8美慧 ");
                    }
                    else if (UI_TextBox_TrigerContentEditor.Text.Contains("#9"))
                    {
                        AM = AM.Replace("#9", " 1吉祥 2如意 3正义 4平安 5永福 6顺平 7智勇 8美慧 9有成 ");
                    }

                    // 处理 编辑内容中的 "&"：会被替换为破网网址。（网址在右侧网址栏编辑）
                    if (UI_TextBox_TrigerContentEditor.Text.Contains("&"))
                    {
                        // GetRandomUrlAddress is called once, so every "&" in one preview gets the
                        // same randomly chosen link line. An empty link box turns each "&" into
                        // nothing.
                        AM = AM.Replace("&", GetRandomUrlAddress());
                    }
                }


                // change the header of the GrougBox appropriately
                if (AM.Contains("该条短信被屏蔽") || AM.Contains("无效短信，编辑有误"))
                {
                    // Explanations are recognised by their fixed phrases and get a "-" header with
                    // no character count.
                    UI_GroupBox_ActualMessagePreview.Header = "对方实际阅读的内容（-）";
                }
                else if (AM.Length <= 70)
                {
                    // The count is taken before any part labels are added, so label text never
                    // counts toward the 70-character limit.
                    UI_GroupBox_ActualMessagePreview.Header = "对方实际阅读的内容（" + (AM.Length) + "/70，单条短信最多70个字）";
                }
                else
                {
                    // The part count is the length divided by 70, rounded up: 140 characters give
                    // 2 parts and 141 give 3.
                    int breaks = 0;
                    if ((AM.Length) % 70 == 0)
                    {
                        breaks = (AM.Length) / 70;
                    }
                    else
                    {
                        breaks = (AM.Length) / 70 + 1;
                    }
                                
                    UI_GroupBox_ActualMessagePreview.Header = "对方实际阅读的内容（" + AM.Length + "/70，被拆分成【" + breaks + "条】短信）";
                }


                // add [第n/N条] string in front of the Actual Message
                if (AM.Length > 70)
                {
                    // Cuts 70-character slices from the front until at most 70 remain, so 150
                    // characters become 70, 70 and 10. The last slice is never empty, because the
                    // loop stops at 70 or fewer.
                    List<string> amList = new List<string>();
                    while (AM.Length > 70)
                    {
                        amList.Add(AM.Substring(0, 70));
                        AM = AM.Substring(70);
                    }
                    amList.Add(AM);

                    AM = string.Empty;
                    int i = 1;
                    foreach (string item in amList)
                    {
                        // Each part gets its own label line. A blank line separates parts, with
                        // none after the last.
                        AM += "【第" + i + "/" + amList.Count + "条】" + System.Environment.NewLine;
                        AM += item;
                        if (i != amList.Count)
                        {
                            AM += System.Environment.NewLine + System.Environment.NewLine;
                        }
                        i++;
                    }
                    
                }
                else
                {
                    // Short texts, explanations included, still get the single-part label, so the
                    // preview always starts with one.
                    AM = "【第1/1条】" + System.Environment.NewLine + AM;
                }
            }
            else
            {
                // An empty editor shows only the label, and the header reports a zero count.
                AM = "【第1/1条】" + System.Environment.NewLine + AM;
                UI_GroupBox_ActualMessagePreview.Header = "对方实际阅读的内容（0/70，单条短信最多70个字）";
            }



            // The box is read-only and has no change handler in the markup, so this assignment
            // triggers nothing else.
            UI_TextBox_ActualMessage.Text = AM;
        }

        private void UpdateConditionalShortMessage()
        {
            // Concatenates the contents of enabled rows in row order, each followed by a line
            // break, then drops the final break. Example: rows 0 and 2 enabled with "0a" and "2b"
            // give "0a", a break, then "2b". With nothing enabled the result stays empty.
            conditionalShortMessage = string.Empty;
            // Each content may already span several lines; they are kept as typed, one line per
            // message.
            if (appMainWindow.smsTriger_1)
            {
                conditionalShortMessage += appMainWindow.smsTriger_1_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_2)
            {
                conditionalShortMessage += appMainWindow.smsTriger_2_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_3)
            {
                conditionalShortMessage += appMainWindow.smsTriger_3_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_4)
            {
                conditionalShortMessage += appMainWindow.smsTriger_4_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_5)
            {
                conditionalShortMessage += appMainWindow.smsTriger_5_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_6)
            {
                conditionalShortMessage += appMainWindow.smsTriger_6_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_7)
            {
                conditionalShortMessage += appMainWindow.smsTriger_7_Content + System.Environment.NewLine;
            }
            if (appMainWindow.smsTriger_8)
            {
                conditionalShortMessage += appMainWindow.smsTriger_8_Content + System.Environment.NewLine;
            }

            // The length check avoids a Substring with negative length when no row is enabled.
            if (conditionalShortMessage.Length > 0)
            {
                //cut the last occurrence of System.Environment.NewLine
                conditionalShortMessage = conditionalShortMessage.Substring(0, conditionalShortMessage.Length - System.Environment.NewLine.Length);
            }
        }

        private void UpdateHelpInfo()
        {
            // Clears and refills the help box for the selected row. An index outside 0 to 7, as
            // with no selection, leaves it empty.
            UI_TextBox_HelpInfo.Text = string.Empty;
            switch (UI_DataGrid_TrigerList.SelectedIndex)
            {
                // 条件0
                case 0:
                    // Row 0 explains the single "#" nickname and how the nickname-message setting
                    // behaves. The other rows explain "#n".
                    UI_TextBox_HelpInfo.Text += "◆ 条件 0 内容中的 \"#\" 会被替换为已三退的化名。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 若选择了 \"设置 -> 按键 -> 化名短信\":\n    a)如果有条件 0 但内容中没有 \"#\"，化名会插在最前面。\n    b)如果没有条件 0，仅发送化名。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n0您已经成功『三·退』，您的【化·名】为：#，......";
                    break;
                // 条件1
                case 1:
                    // Rows 1 to 7 share the same notes apart from the condition named in the first
                    // line and the example, which starts with that row's prefix.
                    UI_TextBox_HelpInfo.Text += "◆ 条件 1 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n1您刚才的『三·退』还没有确认。我为您起了个【化·名】:#1。如果您同意『三·退』，请回复数字 \"9\"......";
                    break;
                // 条件2
                case 2:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 2 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n2您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】。这里有5个【化·名】: #5，......";
                    break;
                // 条件3
                case 3:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 3 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n3您的【化·名】为：#1。您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】，......";
                    break;
                // 条件4
                case 4:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 4 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n4您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】。这里有5个【化·名】: #5，......";
                    break;
                // 条件5
                case 5:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 5 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n5您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】。这里有5个【化·名】: #5，......";
                    break;
                // 条件6
                case 6:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 6 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n6您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】。这里有5个【化·名】: #5，......";
                    break;
                // 条件>n
                case 7:
                    UI_TextBox_HelpInfo.Text += "◆ 条件 >n 内容中的 \"#n\" 会被替换为n个化名（n可设1-9，默认5）。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址栏编辑）";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 一个电话符合多个条件时，取最前面的条件。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 同一种条件如有多条短信，发送时会随机选一个。";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + "◆ 为了避免短信内容屏蔽，尽量将敏感词汇转换为不规则的形式。建议定期更换，不要形成固定规律。\n例如:     三退 ->『三·退』     退党 ->【退|党】";
                    UI_TextBox_HelpInfo.Text += System.Environment.NewLine + System.Environment.NewLine + "【编辑内容举例】\n>3您也可以回复数字『三·退』: 1代表退【党】，2代表退【团】，3代表退【队】。这里有5个【化·名】: #5，......";
                    break;
            }
        }

        private void EnableRemoveUsbButton()
        {
            // The image and the text colour are swapped together with IsEnabled so the button's
            // look follows its state. This is called once detection has stored a card path.
            UI_Button_RemoveUSB.IsEnabled = true;
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/EjectUSB_Enable_128x128.png", UriKind.Relative));
            UI_TextBlock_RemoveUSB.Foreground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        private void DisableRemoveUsbButton()
        {
            // Used at startup and after a successful eject, before detection restarts.
            UI_Button_RemoveUSB.IsEnabled = false;
            UI_Button_RemoveUSB_Image.Source = new BitmapImage(new Uri("/AutoCallAssistant;component/Image/EjectUSB_Disable_128x128.png", UriKind.Relative));
            UI_TextBlock_RemoveUSB.Foreground = Brushes.Gainsboro;
        }

        private void UI_DataGrid_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Maps the grid's selected row index 0 to 7 to smsTriger_1 to smsTriger_8. With no
            // selection (index -1) no flag changes and only the combined message is rebuilt.
            switch (UI_DataGrid_TrigerList.SelectedIndex)
            {
                case 0:
                    appMainWindow.smsTriger_1 = true;
                    break;
                case 1:
                    appMainWindow.smsTriger_2 = true;
                    break;
                case 2:
                    appMainWindow.smsTriger_3 = true;
                    break;
                case 3:
                    appMainWindow.smsTriger_4 = true;
                    break;
                case 4:
                    appMainWindow.smsTriger_5 = true;
                    break;
                case 5:
                    appMainWindow.smsTriger_6 = true;
                    break;
                case 6:
                    appMainWindow.smsTriger_7 = true;
                    break;
                case 7:
                    appMainWindow.smsTriger_8 = true;
                    break;
            }
            // The combined message includes only enabled rows, so it must be rebuilt whenever a
            // flag flips.
            UpdateConditionalShortMessage();
        }

        private void UI_DataGrid_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the Checked handler, clearing the flag for the selected row.
            switch (UI_DataGrid_TrigerList.SelectedIndex)
            {
                case 0:
                    appMainWindow.smsTriger_1 = false;
                    break;
                case 1:
                    appMainWindow.smsTriger_2 = false;
                    break;
                case 2:
                    appMainWindow.smsTriger_3 = false;
                    break;
                case 3:
                    appMainWindow.smsTriger_4 = false;
                    break;
                case 4:
                    appMainWindow.smsTriger_5 = false;
                    break;
                case 5:
                    appMainWindow.smsTriger_6 = false;
                    break;
                case 6:
                    appMainWindow.smsTriger_7 = false;
                    break;
                case 7:
                    appMainWindow.smsTriger_8 = false;
                    break;
            }
            UpdateConditionalShortMessage();
        }

        private void UI_DataGrid_TrigerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is loaded when the grid reports no current item.
            if (UI_DataGrid_TrigerList.CurrentItem != null)
            {
                //变更编辑
                selectedIndex = UI_DataGrid_TrigerList.SelectedIndex;

                // The editor becomes usable only from the first selection onward, because
                // selectedIndex is meaningful only after that.
                UI_TextBox_TrigerContentEditor.IsEnabled = true;
                // Turned off before loading, so the Text assignment below does not go through the
                // write-back in the TextChanged handler. It is turned back on only when the editor
                // next receives focus.
                allowTrigerContentInput = false;
                switch (UI_DataGrid_TrigerList.SelectedIndex)
                {
                    case 0:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_1_Content;
                        break;
                    case 1:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_2_Content;
                        break;
                    case 2:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_3_Content;
                        break;
                    case 3:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_4_Content;
                        break;
                    case 4:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_5_Content;
                        break;
                    case 5:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_6_Content;
                        break;
                    case 6:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_7_Content;
                        break;
                    case 7:
                        UI_TextBox_TrigerContentEditor.Text = appMainWindow.smsTriger_8_Content;
                        break;
                }
                // The preview and help are refreshed here because the TextChanged handler skipped
                // them while the gate was closed.
                UpdateActralMessagePreview();
                UpdateHelpInfo();
            }
        }

        private void StartDetectingUSB()
        {
            // Polls on a worker thread until a removable drive with an "AutoCall" folder at its
            // root appears, or until the window sets stopDetectingUSB. The first matching drive's
            // root, such as "G:\", is stored on the main window.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = false;
            bgw.DoWork += (sndr, ent) =>
            {
                while (true)
                {
                    // The flag is checked once per pass over all drives, so a stop takes effect at
                    // the next pass.
                    if (stopDetectingUSB)
                    {
                        break;
                    }
                    DriveInfo[] allDrives = DriveInfo.GetDrives();
                    foreach (DriveInfo drive in allDrives)
                    {
                        // drive.Name is the root with a trailing backslash, so appending
                        // "AutoCall\\" gives a path such as "G:\AutoCall\".
                        if (drive.DriveType == DriveType.Removable && Directory.Exists(drive.Name + "AutoCall\\"))
                        {
                            appMainWindow.usbDrivePath = drive.Name;
                            // Returning ends DoWork and raises RunWorkerCompleted. A break here
                            // would only leave the foreach and keep polling.
                            return;
                        }
                        else
                        {
                            // Pauses 1 ms after each drive that does not match, before checking
                            // the next.
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }
            };

            bgw.RunWorkerCompleted += (sndr, ent) =>
            {
                // Runs on the thread that started the worker, here the UI thread, so it may update
                // controls. After the window has closed the flag is set and the UI is left alone.
                if (!stopDetectingUSB)
                {
                    EnableRemoveUsbButton();
                    // The label shows the stored root, so the user can see which drive will be
                    // used.
                    UI_Label_Info.Content = string.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath);
                }
            };

            bgw.RunWorkerAsync();
        }

        public void GenerateTrigerList()
        {
            // Resetting ItemsSource to null and back forces the grid to rebuild its rows. A plain
            // List raises no change notifications, and reassigning the same instance would not
            // refresh the grid.
            UI_DataGrid_TrigerList.ItemsSource = null;
            trigerList.Clear();
            // This row order fixes the index mapping used everywhere: row 0 uses smsTriger_1 and
            // row 7 (">n") uses smsTriger_8. Each row holds the main window's values as they were
            // when the list was built.
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "0：在按键三退成功后，发短信。",
                isSwitchOn = appMainWindow.smsTriger_1,
                content = appMainWindow.smsTriger_1_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "1：在按键没确认时，发短信。",
                isSwitchOn = appMainWindow.smsTriger_2,
                content = appMainWindow.smsTriger_2_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "2：在询问过是否入过党/团/队后，发短信。",
                isSwitchOn = appMainWindow.smsTriger_3,
                content = appMainWindow.smsTriger_3_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "3：在留言提示中报过化名后，发短信。",
                isSwitchOn = appMainWindow.smsTriger_4,
                content = appMainWindow.smsTriger_4_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "4：在AutoCall自动挂断，或我方主动挂机后，发短信。",
                isSwitchOn = appMainWindow.smsTriger_5,
                content = appMainWindow.smsTriger_5_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "5：在听完一个语音后，发短信。",
                isSwitchOn = appMainWindow.smsTriger_6,
                content = appMainWindow.smsTriger_6_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = "6：在听完一个语音后，如果我方主动挂断的话，发短信。",
                isSwitchOn = appMainWindow.smsTriger_7,
                content = appMainWindow.smsTriger_7_Content
            });
            trigerList.Add(new ShortMessageTrigerItem()
            {
                trigerCondition = ">n：在接听超过 n (1-9) 分钟时，发短信。",
                isSwitchOn = appMainWindow.smsTriger_8,
                content = appMainWindow.smsTriger_8_Content
            });
            // The checkboxes bind to isSwitchOn in the markup. Flipping one also raises Checked or
            // Unchecked, and those handlers update the main window flags.
            UI_DataGrid_TrigerList.ItemsSource = trigerList;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // Text in this window uses the main window's font.
            this.FontFamily = appMainWindow.FontFamily;
            // Cleared so a new editor's detection loop runs, whatever state an earlier window left
            // behind.
            stopDetectingUSB = false;

            UI_Image_ToolTip_TrigerContent.ToolTip = "AutoCall条件短信说明\n\n" +
                "按菜单键，选“短信”可新建短信。\n" +
                "每行一条短信（开头为 * 的行会被屏蔽），每行的第一个字符表示发送的条件：\n\n" +
                "0：成功三退。 \n" + 
                "1：按键但未确认。（仅按过 1/2/3，没有按 9 确认或重复确认） \n" +
                "2：播放过按键提示。\n" + 
                "3：在留言提示中报过化名。\n" + 
                "4：我方挂机。\n" + 
                "5：听完一个语音。\n" + 
                "6：我方挂机且听完一个语音。\n" +
                ">n：接听超过n (1-9) 分钟。\n\n" +
                "备注：\n◆ 一个电话若符合多个条件，则取最前面的条件；同一种条件如有多条短信，发送时会随机选一个。\n\n" +
                "◆ 条件 0 内容中的“#”会被替换为已三退的化名。\n若选择了“设置－按键－化名短 信”，如果有条件 0 但内容中没有“#”，化名会插在最前面，如果没有条件 0，仅发送化名。\n\n" +
                "◆ 其它条件（非条件0）内容中的“#n”会被替换为n个化名（n可设1-9，默认5）。\n\n" +
                "◆ 内容中的“&”会被替换为破网网址，网址在短信目录的“网址.txt”文件中设（每行可含一个或多个网址，有多行发送时随机选择一行）。\n\n" +
                "例：“0xxx#”，表示给成功三退的的号码发送短信“xxx 化名”。\n例：“1xxx#1”，表示给按过 123 但未退出的号码发送短信“xxx 化名”。\n例：“2xxx#5xxx”，表示给播放过按键提示的号码发送短信“xxx 1化名 2化名 3化名 4化名 5化名 xxx”。";
            UI_Image_ToolTip_UrlAddress.ToolTip = "每一行一个网址。\n\"网址.txt\" 文件会被保存在内存卡 \"AutoCall\\短信\\\" 目录下。";
            // The insert-link tooltip describes the caret rule used in the insert button's click
            // handler.
            UI_Button_InsetAddress.ToolTip = "在指定（光标）位置插入网址占位符。\n如果没有选择光标位置，网址占位符会被插入到文本的最后。\n\n编辑内容中的 \"&\" 会被替换为破网网址。（网址在右侧网址输入框内编辑）";

            // initiate variables
            UI_TextBox_TrigerContentEditor.Text = "（请选择左侧的条件短信条目）";
            UI_TextBox_ActualMessage.Text = "（请选择左侧的条件短信条目）";
            // Both gates start closed, so the placeholder text and the loaded links are not
            // written into the main window's fields.
            allowTrigerContentInput = false;
            allowUrlAddressInput = false;
            // The editor stays disabled until a row is selected.
            UI_TextBox_TrigerContentEditor.IsEnabled = false;

            // Stored links use "<NewLine>" between lines. They are decoded here for editing and
            // re-encoded in the link box's TextChanged handler.
            UI_TextBox_UrlAddresses.Text = appMainWindow.urlAddresses.Replace("<NewLine>", System.Environment.NewLine);
            
            // The condition column is bound here in code to each row's trigerCondition; the markup
            // leaves it unbound.
            UI_DataGrid_SMS_TrigerCondition.Binding = new Binding("trigerCondition");

            GenerateTrigerList();
            // The combined message is built from the main window's fields up front, so a push with
            // no edits still writes the current content.
            UpdateConditionalShortMessage();

            // 弹出内存卡按钮初始化
            DisableRemoveUsbButton();
            // The eject button starts disabled, and the detection worker's completion handler
            // enables it.
            StartDetectingUSB();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Stops the polling loop and keeps its completion handler from updating this closed
            // window.
            stopDetectingUSB = true;

            // save configuration
            appMainWindow.SaveConfiguration();

            // After saving, the main window gets focus back and its reference to this editor is
            // cleared.
            appMainWindow.Focus();
            appMainWindow.shortMessageEditorWindow = null;
        }

        private void UI_TextBox_TrigerContentEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only user edits, made after the editor got focus, are stored. The content goes to
            // the row captured in selectedIndex.
            if (allowTrigerContentInput)
            {
                switch (selectedIndex)
                {
                    case 0:
                        appMainWindow.smsTriger_1_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 1:
                        appMainWindow.smsTriger_2_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 2:
                        appMainWindow.smsTriger_3_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 3:
                        appMainWindow.smsTriger_4_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 4:
                        appMainWindow.smsTriger_5_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 5:
                        appMainWindow.smsTriger_6_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 6:
                        appMainWindow.smsTriger_7_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 7:
                        appMainWindow.smsTriger_8_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                }
                // Preview and combined message are refreshed from the newly stored content, in
                // that order.
                UpdateActralMessagePreview();
                UpdateConditionalShortMessage();
            }
        }

        private void UI_TextBox_TrigerContentEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opening the gate on focus means that only typing and pasting after focus count as
            // edits.
            allowTrigerContentInput = true;
        }

        private void UI_TextBox_UrlAddresses_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (allowUrlAddressInput)
            {
                // Rebuilds the stored link string from the box. Each non-blank line is kept with
                // trailing spaces and line-break characters trimmed, and the lines are joined by
                // "<NewLine>". Example: lines "a", "" and "b " are stored as "a<NewLine>b".
                string buffer = string.Empty;
                for (int i = 0; i < UI_TextBox_UrlAddresses.LineCount; i++)
                {
                    if (UI_TextBox_UrlAddresses.GetLineText(i).TrimEnd() != string.Empty)
                    {
                        buffer += UI_TextBox_UrlAddresses.GetLineText(i).TrimEnd() + "<NewLine>";
                    }
                }

                if (buffer.Contains("<NewLine>"))
                {
                    // Strips the trailing separator. With no non-blank lines the buffer is empty
                    // and is stored as an empty string.
                    appMainWindow.urlAddresses = buffer.Substring(0, buffer.Length - "<NewLine>".Length);
                }
                else
                {
                    appMainWindow.urlAddresses = buffer;
                }

                // update Actural Message preview
                UpdateActralMessagePreview();
            }
            

        }

        private void UI_TextBox_UrlAddresses_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the gate, so later changes in the link box are stored and the preview follows
            // them.
            allowUrlAddressInput = true;
        }
        
        private string GetRandomUrlAddress()
        {
            // An empty box yields an empty string, which removes "&" from the preview.
            if (UI_TextBox_UrlAddresses.Text == string.Empty)
            {
                return "";
            }
            else
            {
                // Picks a line index from 0 to LineCount-1, since the upper bound is exclusive.
                // GetLineText includes the line break, hence TrimEnd. A blank line left in the box
                // can be drawn and then yields an empty string.
                Random ran = new Random();
                int RandKey = ran.Next(0, UI_TextBox_UrlAddresses.LineCount);
                return UI_TextBox_UrlAddresses.GetLineText(RandKey).TrimEnd();
            }
        }

        private void UI_Button_InsetAddress_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until a row is selected and the editor is enabled.
            if (UI_TextBox_TrigerContentEditor.IsEnabled)
            {
                int index = 0;
                // The caret position is used only while the editor holds focus; otherwise the
                // placeholder goes at the end. Example: "abc" with the caret at 1 becomes "a&bc",
                // and the caret moves to 2.
                if (UI_TextBox_TrigerContentEditor.IsFocused)
                {
                    index = UI_TextBox_TrigerContentEditor.CaretIndex;
                }
                else
                {
                    index = UI_TextBox_TrigerContentEditor.Text.Length;
                }

                UI_TextBox_TrigerContentEditor.Text = UI_TextBox_TrigerContentEditor.Text.Insert(index, "&");
                UI_TextBox_TrigerContentEditor.CaretIndex = index + 1; //光标跳动

                // Stored explicitly, because the Text assignment above writes back through
                // TextChanged only when the gate is open.
                switch (selectedIndex)
                {
                    case 0:
                        appMainWindow.smsTriger_1_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 1:
                        appMainWindow.smsTriger_2_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 2:
                        appMainWindow.smsTriger_3_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 3:
                        appMainWindow.smsTriger_4_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 4:
                        appMainWindow.smsTriger_5_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 5:
                        appMainWindow.smsTriger_6_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 6:
                        appMainWindow.smsTriger_7_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                    case 7:
                        appMainWindow.smsTriger_8_Content = UI_TextBox_TrigerContentEditor.Text;
                        break;
                }

                // Refreshed after storing, so the new "&" shows as a link in the preview.
                UpdateActralMessagePreview();
                UpdateConditionalShortMessage();
            }
        }

        private bool CheckIndividualConditionValidation(bool triger, string content, string condition)
        {
            // A disabled row is accepted without looking at its content.
            if (triger)
            {
                // An enabled row with empty content is rejected with a "content empty" warning
                // further down.
                if (content.Length > 0)
                {
                    // The ">n" row requires ">" first and a second character that parses as an
                    // integer. Only the first one or two characters of the whole content are
                    // examined.
                    if (condition == ">n" && content.Substring(0, 1) != "*")
                    {
                        if (content.Substring(0, 1) == ">")
                        {
                            //检查">n"中的n
                            if (content.Length > 1)
                            {
                                int n;
                                // int.TryParse on one character succeeds only for a digit 0 to 9:
                                // ">5" passes and ">a" fails.
                                bool isNumeric = int.TryParse(content.Substring(1, 1), out n);
                                if (!isNumeric)
                                {
                                    // Each warning sets MessageBoxManager.OK and calls Register
                                    // before showing, then Unregister after OK. The same pattern
                                    // is used for every box in this window.
                                    MessageBoxManager.OK = "OK";
                                    MessageBoxManager.Register();
                                    MessageBoxResult result = MessageBox.Show("条件 \"" + condition + "\" 编辑内容无效:\n\n◆ 第二个字符应该为1-9之间的数字。", "无效内容", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    if (result == MessageBoxResult.OK)
                                    {
                                        MessageBoxManager.Unregister();
                                    }

                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                MessageBoxManager.OK = "OK";
                                MessageBoxManager.Register();
                                MessageBoxResult result = MessageBox.Show("条件 \"" + condition + "\" 编辑内容无效:\n\n◆ 内容不完整。\n◆ 第二个字符应该为1-9之间的数字。", "无效内容", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                if (result == MessageBoxResult.OK)
                                {
                                    MessageBoxManager.Unregister();
                                }

                                return false;
                            }
                        }
                        else
                        {
                            MessageBoxManager.OK = "OK";
                            MessageBoxManager.Register();
                            MessageBoxResult result = MessageBox.Show("条件 \"" + condition + "\" 编辑内容无效:\n\n◆ 首字符应该为 \">\"。", "无效内容", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            if (result == MessageBoxResult.OK)
                            {
                                MessageBoxManager.Unregister();
                            }

                            return false;
                        }
                    }
                    else if (content.Substring(0, 1) != condition && content.Substring(0, 1) != "*")
                    {
                        MessageBoxManager.OK = "OK";
                        MessageBoxManager.Register();
                        MessageBoxResult result = MessageBox.Show("条件 \"" + condition + "\" 编辑内容无效:\n\n◆ 首字符应该为 \"" + condition + "\"。", "无效内容", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        if (result == MessageBoxResult.OK)
                        {
                            MessageBoxManager.Unregister();
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    MessageBoxManager.OK = "OK";
                    MessageBoxManager.Register();
                    MessageBoxResult result = MessageBox.Show("条件 \"" + condition + "\" 编辑内容无效:\n\n◆ 内容为空。", "无效内容", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    if (result == MessageBoxResult.OK)
                    {
                        MessageBoxManager.Unregister();
                    }

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Checks rows in grid order and stops at the first failure, so a push reports one problem
        /// at a time. On failure it has the main window focus grid row n, column 0, then puts the
        /// caret at the end of the editor text.
        /// </summary>
        private bool CheckValidation()
        {
            // check condition 0
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_1, appMainWindow.smsTriger_1_Content, "0"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 0, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 1
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_2, appMainWindow.smsTriger_2_Content, "1"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 1, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 2
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_3, appMainWindow.smsTriger_3_Content, "2"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 2, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 3
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_4, appMainWindow.smsTriger_4_Content, "3"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 3, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 4
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_5, appMainWindow.smsTriger_5_Content, "4"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 4, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 5
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_6, appMainWindow.smsTriger_6_Content, "5"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 5, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition 6
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_7, appMainWindow.smsTriger_7_Content, "6"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 6, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }

            // check condition >n
            if (CheckIndividualConditionValidation(appMainWindow.smsTriger_8, appMainWindow.smsTriger_8_Content, ">n"))
            {
                // no problem
            }
            else
            {
                appMainWindow.FocusOnTargetCell(UI_DataGrid_TrigerList, 7, 0);
                UI_TextBox_TrigerContentEditor.Focus();
                UI_TextBox_TrigerContentEditor.CaretIndex = UI_TextBox_TrigerContentEditor.Text.Length;
                return false; //终止
            }
            
            // Reached only when every enabled row starts with its required prefix.
            return true;
        }
        
        private void UI_Button_Push_Click(object sender, RoutedEventArgs e)
        {
            // 拷贝输出短信文件及网站网址到存储卡
            if (CheckValidation() == true)
            {
                // The worker only locates the card. All file writing happens in RunWorkerCompleted
                // on the UI thread, after the user confirms.
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.WorkerReportsProgress = true;
                bgw.DoWork += delegate(object sender2, DoWorkEventArgs e2)
                {
                    // should not try to modify the GUI in a non-UI thread
                    // which will cause error "The calling thread cannot access this object because a different thread owns it."

                    if (Directory.Exists(appMainWindow.usbDrivePath + "AutoCall\\短信\\") == false)
                    {
                        // The stored path has no SMS folder or is empty, so it is cleared and all
                        // drives are scanned again. A drive with only an "AutoCall" folder
                        // qualifies; the SMS folder is created later.
                        appMainWindow.usbDrivePath = string.Empty;

                        // check all removale drives
                        DriveInfo[] allDrives = DriveInfo.GetDrives();
                        foreach (DriveInfo drive in allDrives)
                        {
                            // Each drive name is reported through ProgressChanged and stays in the
                            // status label for at least 50 ms.
                            bgw.ReportProgress(0, string.Format("正在搜索可用的移动存储 {0}", drive.Name));
                            System.Threading.Thread.Sleep(50);
                            if (drive.DriveType == DriveType.Removable && Directory.Exists(drive.Name + "AutoCall\\"))
                            {
                                // find an AutoCall folder, then save the directory
                                appMainWindow.usbDrivePath = drive.Name;
                                bgw.ReportProgress(0, string.Format("找到有效内存卡: {0}", drive.Name));
                                System.Threading.Thread.Sleep(100);
                                // Stops at the first matching removable drive. If none matches,
                                // the path stays empty and the completion handler reports failure.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The stored path is still valid, so no scan is needed; the label just
                        // confirms the card.
                        bgw.ReportProgress(0, string.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath));

                    }
                };

                // Raised on the UI thread, so the label can take the reported text directly.
                bgw.ProgressChanged += delegate(object sender2, ProgressChangedEventArgs e2)
                {
                    // This event will be raised on the thread that owns the control's handle.
                    UI_Label_Info.Content = e2.UserState;
                };

                bgw.RunWorkerCompleted += delegate(object sender2, RunWorkerCompletedEventArgs e2)
                {
                    // An empty path here means no removable drive with an "AutoCall" folder was
                    // found.
                    if (appMainWindow.usbDrivePath != string.Empty)
                    {
                        // Custom Yes and No texts are registered for the confirmation box, and
                        // Unregister runs whichever answer is given.
                        MessageBoxManager.Yes = "推送";
                        MessageBoxManager.No = "取消";               
                        MessageBoxManager.Register();
                        MessageBoxResult result = MessageBox.Show("\"推送\" 操作会替换内存卡的 \"AutoCall\\短信\" 目录下的文件:\n\n◆ 条件短信.txt\n◆ 网址.txt\n\n您确认要执行操作吗？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                        if (result == MessageBoxResult.Yes)
                        {
                            MessageBoxManager.Unregister();
                            try
                            {
                                if (Directory.Exists(appMainWindow.usbDrivePath + "AutoCall\\短信\\") == false)
                                {
                                    // Creates the SMS folder on a card that so far has only the
                                    // AutoCall folder.
                                    Directory.CreateDirectory(appMainWindow.usbDrivePath + "AutoCall\\短信\\");
                                }
                                // write the file to USB drive
                                using (StreamWriter file = new StreamWriter(appMainWindow.usbDrivePath + "AutoCall\\短信\\条件短信.txt", false, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    // Both files are overwritten (append is false) using the GB2312
                                    // encoding and a buffer size of 512. WriteLine adds a trailing
                                    // line break after the combined message.
                                    file.WriteLine(conditionalShortMessage);
                                }
                            
                                using (StreamWriter file = new StreamWriter(appMainWindow.usbDrivePath + "AutoCall\\短信\\网址.txt", false, Encoding.GetEncoding("GB2312"), 512))
                                {
                                    // Links are decoded from "<NewLine>" to real line breaks and
                                    // written without a trailing break.
                                    file.Write(appMainWindow.urlAddresses.Replace("<NewLine>", System.Environment.NewLine));
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("推送操作失败！\n\n" + ex.Message, "操作失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                                UI_Label_Info.Content = "推送操作失败: 无效内存卡！";
                                return;
                            }
                            UI_Label_Info.Content = "推送成功！";
                                    
                            MessageBoxManager.OK = "OK";
                            MessageBoxManager.Register();
                            // The success box lists the full paths of both files written.
                            result = MessageBox.Show("推送成功！\n\n" + appMainWindow.usbDrivePath + "AutoCall\\短信\\条件短信.txt\n" + appMainWindow.usbDrivePath + "AutoCall\\短信\\网址.txt", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            if (result == MessageBoxResult.OK)
                            {
                                MessageBoxManager.Unregister();             
                            }
                        }
                        else
                        {
                            MessageBoxManager.Unregister();
                            // Cancelling writes nothing and only updates the status label.
                            UI_Label_Info.Content = "您取消了推送操作。";
                        }
                    }
                    else
                    {
                        MessageBoxManager.OK = "OK";
                        MessageBoxManager.Register();
                        MessageBoxResult result = MessageBox.Show("操作失败！\n\n可能原因如下:\n\n1. 没有找到内存卡，或内存卡无效。\n2. 内存卡上没有找到 \"AutoCall\" 文件夹。", "操作失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.OK)
                        {
                            MessageBoxManager.Unregister();             
                        }

                        // Both the box and the label report the failure.
                        UI_Label_Info.Content = "推送操作失败: 无效内存卡！";
                    }
        			
                };

                bgw.RunWorkerAsync();

            }
        }

        private void UI_Button_OpenSMSFolder_Click(object sender, RoutedEventArgs e)
        {
            // this is the first try, open the configured directory
            try
            {
                // The first attempt opens the stored card's SMS folder in the shell. Any exception
                // leads to the rescan below.
                System.Diagnostics.Process.Start(appMainWindow.usbDrivePath + "AutoCall\\短信\\");
            }
            // catch means the first try was failed, then try to find out the new drive and try again
            catch
            {
                // clear the configured USB drive
                appMainWindow.usbDrivePath = string.Empty;

                // create a BackgroundWorker and initialize it
                BackgroundWorker bgw = new BackgroundWorker();
                // The path is cleared first, so it is non-empty afterwards only if the scan finds
                // a drive. Progress reports drive the status label, as in the push handler.
                bgw.WorkerReportsProgress = true;

                // the DoWork delegate is where the background tasks are done, it already works in a new thread so there is no need for it to work in main thread

                bgw.DoWork += delegate(object sender2, DoWorkEventArgs e2)
                {
                    // should not try to modify the GUI in a non-UI thread
                    // which will cause error "The calling thread cannot access this object because a different thread owns it."

                    DriveInfo[] allDrives = DriveInfo.GetDrives();
                    foreach (DriveInfo drive in allDrives)
                    {
                        bgw.ReportProgress(0, string.Format("正在搜索可用的移动存储 {0}", drive.Name));
                        System.Threading.Thread.Sleep(50);
                        // The same rule as detection and push: a removable drive with an
                        // "AutoCall" folder at its root, first match wins.
                        if (drive.DriveType == DriveType.Removable && Directory.Exists(drive.Name + "AutoCall\\"))
                        {
                            // find an AutoCall folder, then save the directory
                            appMainWindow.usbDrivePath = drive.Name;
                            bgw.ReportProgress(0, string.Format("找到有效内存卡: {0}", drive.Name));
                            System.Threading.Thread.Sleep(100);
                            break;
                        }
                    }
                };

                // the ProgressChanged delegate is where tells GUI to display the background tasks progress
                bgw.ProgressChanged += delegate(object sender2, ProgressChangedEventArgs e2)
                {
                    // This event will be raised on the thread that owns the control's handle.
                    UI_Label_Info.Content = e2.UserState;
                };

                bgw.RunWorkerCompleted += delegate(object sender2, RunWorkerCompletedEventArgs e2)
                {
                    // Runs on the UI thread. The second attempt opens the SMS folder on the drive
                    // the scan found.
                    if (appMainWindow.usbDrivePath != string.Empty)
                    {
                        // try again
                        try
                        {
                            System.Diagnostics.Process.Start(appMainWindow.usbDrivePath + "AutoCall\\短信\\");
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("打开 \"AutoCall\\短信\" 目录失败！\n\n" + ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        UI_Label_Info.Content = string.Format("找到有效内存卡: {0}", appMainWindow.usbDrivePath);
                    }
                    else
                    {
                        // No matching drive was found, so the stored path stays empty.
                        MessageBox.Show("没有找到有效内存卡！", "没有找到有效内存卡", MessageBoxButton.OK, MessageBoxImage.Warning);
                        UI_Label_Info.Content = "没有找到有效内存卡！";
                    }
                };

                //Now start the thread to automatically detecting usb drives
                bgw.RunWorkerAsync();
            }
        }

        private void UI_Button_RemoveUSB_Click(object sender, RoutedEventArgs e)
        {
            // Only the first two characters are used, so "G:\" becomes "G:". The button is enabled
            // only after detection has stored a path.
            if (appMainWindow.usbDrivePath.Length < 2)
            {
                DisableRemoveUsbButton();
                StartDetectingUSB();
                return;
            }
            string driveLetter = appMainWindow.usbDrivePath.Substring(0, 2); // usbDrivePath => "G:\"
            // RemoveDriveTools.RemoveDrive returns whether the eject succeeded.
            bool isOK = RemoveDriveTools.RemoveDrive(driveLetter);
            if (isOK)
            {
                // After a successful eject the button is disabled and polling restarts, so a newly
                // inserted card enables it again.
                DisableRemoveUsbButton();
                StartDetectingUSB();
                UI_Label_Info.Content = "成功弹出内存卡！";
            }
            else
            {
                // On failure the stored path and the enabled button stay as they were, so the user
                // can try again.
                MessageBox.Show("弹出内存卡失败：内存卡还在使用中！", "弹出内存卡失败", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
