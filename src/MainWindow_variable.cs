/*
 * Holds shared state for the MainWindow partial class: window-message constants, references to
 * child windows, paths and timestamps set during analysis, workflow flags and user preferences.
 * Methods in the other MainWindow files read and write these fields directly, so the values carry
 * results from one step to the next.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using System.Data.SQLite;
using System.Windows.Forms;



namespace AutoCallAssistant
{
    public partial class MainWindow
    {
        /// <summary>
        /// First progress value reported by the loader. It is below 50, so ProgressChanged shows
        /// its message text in the info label instead of the generic "loading" notice.
        /// </summary>
        private const int CACHE = 10;
        /// <summary>
        /// 1024 is the Windows WM_USER base; the MSG_ values below are message IDs counted up from
        /// it, 1025 to 1030.
        /// </summary>
        private const int WM_USER = 1024;
        private const int MSG_READY = WM_USER + 1;
        private const int MSG_TIME = WM_USER + 2;
        private const int MSG_STOP = WM_USER + 3;
        private const int MSG_START = WM_USER + 4;
        private const int MSG_JUMP = WM_USER + 5;
        private const int MSG_INIT = WM_USER + 6;

        /// <summary>
        /// Helper windows are created on first use by their click handlers, owned by this window,
        /// and then reused. A null field is the only signal that a new instance is needed.
        /// </summary>
        public Window_AudioAnalysis audioAnalysisWindow;
        public Window_AudioCompare audioCompareWindow;
        public Window_FourQuadrantAnalysis fourQuadrantAnalysisWindow;
        public Window_TimeAnalysis timeAnalysisWindow;
        public Window_Preference preferenceWindow;
        public Window_Recheck_EditSanTuiItem editSanTuiItemWindow;
        public Window_Tool_ShortMessageViewer shortMessageViewerWindow;
        public Window_Tool_ShortMessageEditor shortMessageEditorWindow;
        public Window_Tool_TaskGenerator taskGeneratorWindow;

        /// <summary>
        /// Set by the analyze step from the current time: year, 年, month, 月, day, 日_ and HHmmss.
        /// LoadExistingData sets it in the same pattern.
        /// </summary>
        public string timeStampString;  // 存储时间戳
        public string backupDirName;  // 存储的备份目录名称
        /// <summary>
        /// In batch mode the analyze step sets this to the chosen parent folder; both clean-up
        /// methods act only when it exists, and backup_2nd_DeletedBackupedFiles appends names to it
        /// with no separator.
        /// </summary>
        public string backupDirPath;  // 存储的备份目录绝对路径
        private string homeDirName;  // 存储该软件的名称 AutoCallAssistant
        public string homeDirPath;  // 存储该软件目录的绝对路径

        /// <summary>
        /// didAnalyze becomes true only when the three required items under 数据 were found.
        /// didFinalize becomes true only when that data and at least one .txt file were both found.
        /// </summary>
        public bool didAnalyze;  // 存储软件是否分析过。此变量为真时运行第2、3步和所有其他分析功能。
        /// <summary>
        /// Reset to "None" at the start of each analyze run; "UserChoice" comes from the card scan,
        /// while "Single" and "Multiple" come from a chosen folder.
        /// </summary>
        public string analyzeOption;  // 分析方式: None、UserChoice、Single 或 Multiple。
        public bool didFinalize;
        /// <summary>
        /// finalize_2nd_CheckPendingItems sets both to true; choosing to finalize while items are
        /// still pending sets shouldCompleteFinalize to false.
        /// </summary>
        private bool shouldFinalizeInBatches;
        /// <summary>
        /// Set during loading to true when any .txt file name in the folder contains 统计, and to
        /// false otherwise.
        /// </summary>
        private bool shouldCompleteFinalize;    // 是否应该完成整理 (成功的三退列表, 过滤掉对讲+小于5秒 & s0出现（伪三退）)
        public bool timeAnalysisNotification_DidShow;
        // ---------- 5. 软件设定项目 ---------- //
        // 分析目录: 软件版本过渡到3.0后，用户可以选择分析的目录。
        // 整理后存储的目录: 软件版本过渡到4.0后，用户可以选择整理出来的内容存储到特定的目录下。
        public string userSelectedAnalyzePath;  // 存储用户指定分析的路径位置，默认为String.Empty。如果用户没有指定，那么就会按照原先的方式去搜索USB卡，并进行进一步分析和保存（设定就是String.Empty时启动这些功能）。
        /// <summary>
        /// The card scan stores the card's AutoCall folder with a trailing backslash, while a
        /// chosen folder is stored as picked without one, so code reading this must handle both
        /// forms.
        /// </summary>
        public string currentAnalyzePath;  // 存储将要被应用的当前路径位置状态。与上面的 userSelectedAnalyzePath 有所区别。
        public string currentSavePath;  // 存储将要被应用的当前保存路径位置状态。

        public bool shouldDeleteAfterBackup;
        public string sanTuiTemplate_Title;
        public string sanTuiTemplate_Confirm1;
        public string sanTuiTemplate_Confirm2;
        public string sanTuiTemplate_Confirm3;
        public string sanTuiTemplate_Confirm4;
        public string sanTuiTemplate_Prefix;
        public string sanTuiTemplate_Suffix;
        public string sanTuiTemplate_Preface;
        public string sanTuiTemplate_Note;

        public int minListeningTime;

        public int listeningTimeGreaterThan_ComboSelectedIndex;  // 0: 0秒(可自定义)   1: 5秒   2: 10秒   3: 15秒   4: 90秒   5: 120秒   6: 180秒   7: 300秒
        public int greaterThan_ThresholdTime;

        public int listeningTimeLessThan_ComboSelectedIndex;  // 0: 10秒   1: 15秒   2: 20秒   3: 30秒   4: 60秒   5: 90秒   6: 120秒   7: 180秒   8: 300秒(可自定义)
        public int lessThan_ThresholdTime;

        public int maxDialWaitingTime;
        public bool shouldFinalizeUnpickedUpPhoneNumbers;
        public bool shouldSaveUnpickedUpFileAsTask;

        public bool shouldFinalizeAllValidPhoneNumbers;
        public bool shouldFinalizeAllSanTuiPhoneNumbers;
        public bool shouldFinalizeAllMarkedSanTuiItems;

        public int sampleRadix_Audio;  // 0: 不取样；1：1%；2：2%；3：3%；4：4%；5：5%；6：10%
        public int sampleRadix_S0;  // 0: 不取样；1：5%,最小10个；2：10%,最小20个；3：20%,最小40个

        public bool shouldPopUpFirstLaunchNotification;

        /// <summary>
        /// Written by the grid's selection handler from SelectedIndex each time a SanTuiItem row
        /// becomes current.
        /// </summary>
        public int recheckDataGridSelectedIndex;

        public bool smsTriger_1, smsTriger_2, smsTriger_3, smsTriger_4, smsTriger_5, smsTriger_6, smsTriger_7, smsTriger_8;  // 短信触发模块
        public string smsTriger_1_Content, smsTriger_2_Content, smsTriger_3_Content, smsTriger_4_Content, smsTriger_5_Content, smsTriger_6_Content, smsTriger_7_Content, smsTriger_8_Content;

        public string urlAddresses;
    }
}
