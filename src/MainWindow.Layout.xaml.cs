/*
 * Builds the main review window in code and keeps the result tabs' tooltips in step with the saved
 * result files. InitializeComponent creates every control, wires its events, and places it in
 * nested grids through the small AddRow, AddColumn and AddToGrid helpers, so the UI_ fields are
 * null until it has run. UpdateResultView_Titles_And_ToolTips then reads the .txt names in
 * homeDirPath into the resultView_Title_ fields and copies them onto the tab tooltips. For the
 * succeeded tab it calls GenerateResultViewSucceededTitle, which rescans the same directory to
 * total the per-batch counts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using System.IO.Ports;
using Microsoft.Win32;


namespace AutoCallAssistant
{
	/// <summary>
	/// MainWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MainWindow : System.Windows.Window
	{
		/// <summary>
		/// Each resultView_Title_ field stays empty until UpdateResultView_Titles_And_ToolTips
		/// runs, which first resets it to a fixed default and then may replace it with a saved
		/// file's name.
		/// </summary>
		public string resultView_Title_Statistics = "";

		/// <summary>
		/// Holds either a matching file's name or the batch summary from
		/// GenerateResultViewSucceededTitle, whichever the directory scan writes last.
		/// </summary>
		public string resultView_Title_Succeeded = "";

		public string resultView_Title_TalkBack = "";

		public string resultView_Title_GreaterThan = "";

		public string resultView_Title_LessThan = "";

		public string resultView_Title_UnpickedUp = "";

		public string resultView_Title_AllSanTui = "";

		/// <summary>
		/// Set to this in InitializeComponent so the window's own events can be wired through the
		/// same field style as the child controls.
		/// </summary>
		internal MainWindow UI_App_Window;
		internal System.Windows.Controls.Grid UI_Grid_AppMenu;
		internal System.Windows.Controls.Menu UI_Menu;
		internal System.Windows.Controls.MenuItem UI_MenuItem_OpenShortMessageViewer;
		internal System.Windows.Controls.MenuItem UI_MenuItem_OpenShortMessageEditor;
		internal System.Windows.Controls.MenuItem UI_MenuItem_OpenTaskGenerator;
		internal System.Windows.Controls.MenuItem UI_MenuItem_MouseOverHelp;
		internal System.Windows.Controls.MenuItem UI_MenuItem_Hud;
		internal System.Windows.Controls.Grid UI_Grid_Main;
		internal System.Windows.Controls.ColumnDefinition UI_ColumnDefinition_Left;
		internal System.Windows.Controls.ColumnDefinition UI_ColumnDefinition_Right;
		internal System.Windows.Controls.Grid UI_Grid_LeftPart;
		internal System.Windows.Controls.Grid UI_Grid_Analyze;
		internal System.Windows.Controls.Button UI_Button_Analyze;
		internal System.Windows.Controls.Label UI_Label_AnalyzeLocation;
		internal System.Windows.Controls.Button UI_Button_ModifyAnalyzeLocation;
		internal System.Windows.Controls.Button UI_Button_RestoreDefaultAnalyzeDirectory;
		internal System.Windows.Controls.Label UI_Label_SaveLocation;
		internal System.Windows.Controls.Button UI_Button_ModifySaveLocation;
		internal System.Windows.Controls.Button UI_Button_RestoreDefaultSaveDirectory;
		internal System.Windows.Controls.Grid UI_Grid_Recheck_Log;
		internal System.Windows.Controls.ListBox UI_ListBox_LogView;
		internal System.Windows.Controls.Button UI_Button_OpenShortMessageViewer;
		internal System.Windows.Controls.ListBox UI_ListBox_ShortMessageView;
		/// <summary>
		/// Its second row holds the play, quick-locate and wav buttons in a single horizontal panel
		/// that spans all five columns.
		/// </summary>
		internal System.Windows.Controls.Grid UI_Grid_OggPlayer;
		internal System.Windows.Controls.Label UI_Label_OggPlayer_AbsoluteCurrentPosition;
		internal System.Windows.Controls.Label UI_Label_OggPlayer_RelativeCurrentPosition;
		internal System.Windows.Controls.Slider UI_Slider_OggPlayer_Progress;
		internal System.Windows.Controls.Label UI_Label_OggPlayer_AbsoluteDuration;
		internal System.Windows.Controls.Label UI_Label_OggPlayer_RelativeDuration;
		internal System.Windows.Controls.CheckBox UI_CheckBox_AutoPlay;
		internal System.Windows.Controls.Button UI_Button_OggPlayer_Play;
		internal System.Windows.Controls.Image UI_Image_PlayButtonImage;
		internal System.Windows.Controls.Button UI_Button_OggPlayer_QuickLocate_1;
		internal System.Windows.Controls.Image UI_Image_QuickLocate_1_ButtonImage;
		internal System.Windows.Controls.TextBlock UI_TextBlock_QuickLocate_1_Button;
		internal System.Windows.Controls.Button UI_Button_OggPlayer_QuickLocate_2;
		internal System.Windows.Controls.Image UI_Image_QuickLocate_2_ButtonImage;
		internal System.Windows.Controls.TextBlock UI_TextBlock_QuickLocate_2_Button;
		internal System.Windows.Controls.Button UI_Button_OggPlayer_WavPlay;
		internal System.Windows.Controls.Image UI_Image_WavPlayButtonImage;
		internal System.Windows.Shapes.Path UI_Path_WavPlayButtonDropDownArrow;
		/// <summary>
		/// Its context menu is built once in InitializeComponent and shared by every row, so the
		/// click handlers must work out the target row themselves.
		/// </summary>
		internal System.Windows.Controls.DataGrid UI_DataGrid_Recheck;
		internal System.Windows.Controls.ContextMenu UI_DataGrid_ContextMenu;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_QuickConfirm;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed1;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed12;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed13;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed123;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed2;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed23;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed3;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Confirmed4;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Unconfirmed1;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Unconfirmed2;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Unconfirmed3;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption1;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption2;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption3;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption4;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption5;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption6;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption7;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption8;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption9;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption10;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_MarkOption11;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Edit;
		internal System.Windows.Controls.MenuItem UI_DataGrid_ContextMenu_Invalid;
		internal System.Windows.Controls.Grid UI_Grid_RightPart;
		internal System.Windows.Controls.Button UI_Button_Finalize;
		internal System.Windows.Controls.Button UI_Button_OpenSanTuiTemplate;
		internal System.Windows.Controls.Button UI_Button_OpenFinalizeSetting;
		internal System.Windows.Controls.Button UI_Button_OpenFinalizeDirectory;
		internal System.Windows.Controls.Button UI_Button_Pin;
		internal System.Windows.Controls.Image UI_Image_Pin;
		internal System.Windows.Controls.Label UI_Label_ResultTitle;
		internal System.Windows.Controls.TabControl UI_TabControl_ResultView;
		internal System.Windows.Controls.TabItem UI_TabItem_Statistics;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_Statistics;
		internal System.Windows.Controls.TabItem UI_TabItem_Succeeded;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_Succeeded;
		internal System.Windows.Controls.TabItem UI_TabItem_TalkBack;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_TalkBack;
		internal System.Windows.Controls.TabItem UI_TabItem_GreaterThan;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_GreaterThan;
		internal System.Windows.Controls.TabItem UI_TabItem_LessThan;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_LessThan;
		internal System.Windows.Controls.TabItem UI_TabItem_UnpickedUp;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_UnpickedUp;
		internal System.Windows.Controls.TabItem UI_TabItem_AllSanTui;
		internal System.Windows.Controls.TextBox UI_TextBox_ResultView_AllSanTui;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenAudioAnalysisWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenAudioCompareWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenFourQuadrantAnalysisWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenTimeAnalysisWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenSMSEditorWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_OpenTaskGeneratorWindow;
		internal System.Windows.Controls.Button UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress;
		internal System.Windows.Controls.Button UI_SideBarButton_CopyMingHuiMailLinkAddress;
		internal System.Windows.Controls.Grid UI_Grid_StatusBar;
		/// <summary>
		/// Sits in the status bar's fixed 150-pixel first column, beside the info label.
		/// </summary>
		internal System.Windows.Controls.ProgressBar UI_ProgressBar_Loading;
		internal System.Windows.Controls.Label UI_Label_Info;
		internal System.Windows.Media.Effects.DropShadowEffect UI_Label_InfoShadow;
		/// <summary>
		/// Starts collapsed and ignores hit testing, and it spans all three root rows, so when
		/// shown it overlays the whole window without taking mouse input.
		/// </summary>
		internal System.Windows.Controls.Grid UI_Grid_Hud;
		internal System.Windows.Controls.Label UI_Label_HudKeys;
		internal System.Windows.Controls.Label UI_Label_HudDiscription;

		/// <summary>
        /// 更新向前兼容的结果展示框的标题和提示。
        /// </summary>
		private void UpdateResultView_Titles_And_ToolTips()
        {
			// Defaults are set before the scan, so a tab with no matching file keeps its fixed
			// title instead of a value left over from an earlier scan.
			resultView_Title_Statistics = "统计";
			resultView_Title_Succeeded = "成功的三退";
			resultView_Title_TalkBack = "回拨对讲列表";
			resultView_Title_GreaterThan = "收听时长超过-分钟";
			resultView_Title_LessThan = "收听时长低于-分钟";
			resultView_Title_UnpickedUp = "无人接听";
			resultView_Title_AllSanTui = "所有三退电话";
			DirectoryInfo dI = new DirectoryInfo(homeDirPath);
			// If several files match the same prefix, the one met last in GetFiles order sets the
			// title.
			foreach (FileInfo item in dI.GetFiles("*.txt").AsEnumerable())
			{
				// Checked first, so a batch file never sets another tab's title; each such file
				// reruns the full summary scan, and every run returns the same string.
				if (item.Name.Contains("◆ 第"))
                {
					resultView_Title_Succeeded = GenerateResultViewSucceededTitle();
				}
				else if (item.Name.Contains("◆ 成功的三退"))
				{
					// The marker and every ".txt" are stripped, so "◆ 成功的三退 12人.txt" becomes
					// "成功的三退 12人".
					resultView_Title_Succeeded = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
				else if (item.Name.Contains("◆ 回拨对讲列表"))
				{
					resultView_Title_TalkBack = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
				else if (item.Name.Contains("◆ 收听时长超过"))
				{
					resultView_Title_GreaterThan = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
				else if (item.Name.Contains("◆ 收听时长低于"))
				{
					resultView_Title_LessThan = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
				else if (item.Name.Contains("◆ 无人接听"))
				{
					resultView_Title_UnpickedUp = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
				else if (item.Name.Contains("◆ 所有三退电话"))
				{
					resultView_Title_AllSanTui = item.Name.Replace("◆ ", string.Empty).Replace(".txt", string.Empty);
				}
			}
			
			// Only tooltips change here; the tab headers keep the short fixed text set in
			// InitializeComponent.
			UI_TabItem_Statistics.ToolTip = resultView_Title_Statistics;
			UI_TabItem_Succeeded.ToolTip = resultView_Title_Succeeded;
			UI_TabItem_TalkBack.ToolTip = resultView_Title_TalkBack;
			UI_TabItem_GreaterThan.ToolTip = resultView_Title_GreaterThan;
			UI_TabItem_LessThan.ToolTip = resultView_Title_LessThan;
			UI_TabItem_UnpickedUp.ToolTip = resultView_Title_UnpickedUp;
			UI_TabItem_AllSanTui.ToolTip = resultView_Title_AllSanTui;

		}

		/// <summary>
		/// Counts every batch file and adds up the number each name carries before "人"; it is
		/// called only from UpdateResultView_Titles_And_ToolTips.
		/// </summary>
		private string GenerateResultViewSucceededTitle()
        {
			DirectoryInfo dI = new DirectoryInfo(homeDirPath);
			// Starts at zero, so an empty directory yields "共整理0批，成功三退0人".
			int successNumberSum = 0;
			int successNumberTimes = 0;
			int successNum;
			foreach (FileInfo item in dI.GetFiles("*.txt").AsEnumerable())
			{
				if (item.Name.Contains("◆ 第"))
                {
					successNumberTimes += 1;
					// Takes the text after the first full-width "（". A matching name with no such
					// character makes index 1 out of range and throws.
					string SSSSs = item.Name.Split('（')[1];
					// Reads the text before the first "人". For "◆ 第3批（12人）.txt" the split gives
					// "12人）.txt", then "12", which parses to 12.
					bool parseSucceeded = int.TryParse(SSSSs.Split('人')[0], out successNum);
					// A count that does not parse still adds to the batch total but adds nothing
					// to the sum.
					if (parseSucceeded)
					{
						successNumberSum += successNum;
					}
				}
			}
			// With two batch files holding 12 and 5 it returns "共整理2批，成功三退17人".
			return "共整理" + successNumberTimes.ToString() + "批，成功三退" + successNumberSum.ToString() + "人";
        }

		/// <summary>
		/// 构建主窗口的界面并绑定事件。
		/// </summary>
		public void InitializeComponent()
		{
			this.BeginInit();

			UI_App_Window = this;
			UI_App_Window.Closing += new System.ComponentModel.CancelEventHandler(MainWindowIsClosing);
			UI_App_Window.Initialized += new System.EventHandler(MainWindowIsInitialized);
			UI_App_Window.ContentRendered += new System.EventHandler(UI_App_Window_ContentRendered);
			UI_App_Window.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(UI_App_Window_PreviewKeyDown);
			UI_App_Window.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(UI_App_Window_PreviewKeyUp);
			UI_App_Window.SizeChanged += new System.Windows.SizeChangedEventHandler(UI_App_Window_SizeChanged);

			System.Windows.Controls.Grid rootGrid = new System.Windows.Controls.Grid();
			AddRow(rootGrid, System.Windows.GridLength.Auto);
			AddRow(rootGrid, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddRow(rootGrid, System.Windows.GridLength.Auto);

			// 菜单
			UI_Grid_AppMenu = new System.Windows.Controls.Grid();
			UI_Menu = new System.Windows.Controls.Menu();

			System.Windows.Controls.MenuItem fileMenu = new System.Windows.Controls.MenuItem();
			fileMenu.Header = "文件";
			fileMenu.Items.Add(CreateMenuItem("打开已保存的文件", Menu_OpenSavedFile_Click));
			fileMenu.Items.Add(CreateMenuItem("打开结果目录", Menu_OpenResultDirectory_Click));
			fileMenu.Items.Add(CreateMenuItem("重新开始", Menu_StartOver_Click));
			fileMenu.Items.Add(CreateMenuItem("退出", Menu_CloseApp_Click));
			UI_Menu.Items.Add(fileMenu);

			System.Windows.Controls.MenuItem toolsMenu = new System.Windows.Controls.MenuItem();
			toolsMenu.Header = "工具";
			toolsMenu.Items.Add(CreateMenuItem("音频分析", Menu_OpenAudioAnalysisWindow_Click));
			toolsMenu.Items.Add(CreateMenuItem("音频对比", Menu_OpenAudioCompareWindow_Click));
			toolsMenu.Items.Add(CreateMenuItem("四象限分析", Menu_OpenFourQuadrantAnalysisWindow_Click));
			toolsMenu.Items.Add(CreateMenuItem("时间分析", Menu_OpenTimeAnalysisWindow_Click));
			UI_MenuItem_OpenShortMessageViewer = CreateMenuItem("查看短信", Menu_OpenShortMessageViewer_Click);
			toolsMenu.Items.Add(UI_MenuItem_OpenShortMessageViewer);
			UI_MenuItem_OpenShortMessageEditor = CreateMenuItem("编辑短信", Menu_OpenShortMessageEditor_Click);
			toolsMenu.Items.Add(UI_MenuItem_OpenShortMessageEditor);
			UI_MenuItem_OpenTaskGenerator = CreateMenuItem("任务生成器", Menu_OpenTaskGenerator_Click);
			toolsMenu.Items.Add(UI_MenuItem_OpenTaskGenerator);
			toolsMenu.Items.Add(CreateMenuItem("设置", Menu_OpenPreferenceWindow_Click));
			UI_Menu.Items.Add(toolsMenu);

			System.Windows.Controls.MenuItem helpMenu = new System.Windows.Controls.MenuItem();
			helpMenu.Header = "帮助";
			UI_MenuItem_MouseOverHelp = CreateMenuItem("鼠标悬停帮助", Menu_UI_MenuItem_MouseOverHelp_Click);
			helpMenu.Items.Add(UI_MenuItem_MouseOverHelp);
			UI_MenuItem_Hud = CreateMenuItem("快捷键提示", Menu_UI_MenuItem_Hud_Click);
			helpMenu.Items.Add(UI_MenuItem_Hud);
			helpMenu.Items.Add(CreateMenuItem("帮助", Menu_Help_Click));
			UI_Menu.Items.Add(helpMenu);

			UI_Grid_AppMenu.Children.Add(UI_Menu);
			AddToGrid(rootGrid, UI_Grid_AppMenu, 0, 0);

			// 主区域
			UI_Grid_Main = new System.Windows.Controls.Grid();
			UI_ColumnDefinition_Left = new System.Windows.Controls.ColumnDefinition();
			UI_ColumnDefinition_Left.Width = new System.Windows.GridLength(3, System.Windows.GridUnitType.Star);
			UI_ColumnDefinition_Right = new System.Windows.Controls.ColumnDefinition();
			UI_ColumnDefinition_Right.Width = new System.Windows.GridLength(2, System.Windows.GridUnitType.Star);
			UI_Grid_Main.ColumnDefinitions.Add(UI_ColumnDefinition_Left);
			UI_Grid_Main.ColumnDefinitions.Add(UI_ColumnDefinition_Right);

			// 左侧
			UI_Grid_LeftPart = new System.Windows.Controls.Grid();
			AddRow(UI_Grid_LeftPart, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_LeftPart, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));

			UI_Grid_Analyze = new System.Windows.Controls.Grid();
			AddRow(UI_Grid_Analyze, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_Analyze, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_Analyze, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_Analyze, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_Analyze, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_Analyze, System.Windows.GridLength.Auto);

			UI_Button_Analyze = new System.Windows.Controls.Button();
			UI_Button_Analyze.Content = "分析";
			UI_Button_Analyze.Click += new System.Windows.RoutedEventHandler(Analyze);
			System.Windows.Controls.Grid.SetRowSpan(UI_Button_Analyze, 2);
			AddToGrid(UI_Grid_Analyze, UI_Button_Analyze, 0, 0);

			UI_Label_AnalyzeLocation = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_Analyze, UI_Label_AnalyzeLocation, 0, 1);

			UI_Button_ModifyAnalyzeLocation = new System.Windows.Controls.Button();
			UI_Button_ModifyAnalyzeLocation.Content = "修改";
			UI_Button_ModifyAnalyzeLocation.Click += new System.Windows.RoutedEventHandler(UI_Button_ModifyAnalyzeDirectory_Click);
			AddToGrid(UI_Grid_Analyze, UI_Button_ModifyAnalyzeLocation, 0, 2);

			UI_Button_RestoreDefaultAnalyzeDirectory = new System.Windows.Controls.Button();
			UI_Button_RestoreDefaultAnalyzeDirectory.Content = "默认";
			UI_Button_RestoreDefaultAnalyzeDirectory.Click += new System.Windows.RoutedEventHandler(UI_Button_RestoreDefaultAnalyzeDirectory_Click);
			AddToGrid(UI_Grid_Analyze, UI_Button_RestoreDefaultAnalyzeDirectory, 0, 3);

			UI_Label_SaveLocation = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_Analyze, UI_Label_SaveLocation, 1, 1);

			UI_Button_ModifySaveLocation = new System.Windows.Controls.Button();
			UI_Button_ModifySaveLocation.Content = "修改";
			UI_Button_ModifySaveLocation.Click += new System.Windows.RoutedEventHandler(UI_Button_ModifySaveDirectory_Click);
			AddToGrid(UI_Grid_Analyze, UI_Button_ModifySaveLocation, 1, 2);

			UI_Button_RestoreDefaultSaveDirectory = new System.Windows.Controls.Button();
			UI_Button_RestoreDefaultSaveDirectory.Content = "默认";
			UI_Button_RestoreDefaultSaveDirectory.Click += new System.Windows.RoutedEventHandler(UI_Button_RestoreDefaultSaveDirectory_Click);
			AddToGrid(UI_Grid_Analyze, UI_Button_RestoreDefaultSaveDirectory, 1, 3);

			AddToGrid(UI_Grid_LeftPart, UI_Grid_Analyze, 0, 0);

			// 复核与日志
			UI_Grid_Recheck_Log = new System.Windows.Controls.Grid();
			AddRow(UI_Grid_Recheck_Log, new System.Windows.GridLength(120));
			AddRow(UI_Grid_Recheck_Log, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_Recheck_Log, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_Recheck_Log, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_Recheck_Log, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));

			UI_ListBox_LogView = new System.Windows.Controls.ListBox();
			UI_ListBox_LogView.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(UI_ListBox_LogView_PreviewKeyDown);
			UI_ListBox_LogView.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(UI_ListBox_LogView_PreviewMouseLeftButtonUp);
			UI_ListBox_LogView.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(UI_ListBox_LogView_PreviewMouseDoubleClick);
			AddToGrid(UI_Grid_Recheck_Log, UI_ListBox_LogView, 0, 0);

			System.Windows.Controls.DockPanel shortMessagePanel = new System.Windows.Controls.DockPanel();
			UI_Button_OpenShortMessageViewer = new System.Windows.Controls.Button();
			UI_Button_OpenShortMessageViewer.Content = "查看短信";
			UI_Button_OpenShortMessageViewer.Click += new System.Windows.RoutedEventHandler(UI_Button_OpenShortMessageViewer_Click);
			System.Windows.Controls.DockPanel.SetDock(UI_Button_OpenShortMessageViewer, System.Windows.Controls.Dock.Top);
			shortMessagePanel.Children.Add(UI_Button_OpenShortMessageViewer);
			UI_ListBox_ShortMessageView = new System.Windows.Controls.ListBox();
			UI_ListBox_ShortMessageView.DisplayMemberPath = "content";
			shortMessagePanel.Children.Add(UI_ListBox_ShortMessageView);
			AddToGrid(UI_Grid_Recheck_Log, shortMessagePanel, 0, 1);

			// 播放器
			UI_Grid_OggPlayer = new System.Windows.Controls.Grid();
			AddRow(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_OggPlayer, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_OggPlayer, System.Windows.GridLength.Auto);

			UI_Label_OggPlayer_AbsoluteCurrentPosition = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_OggPlayer, UI_Label_OggPlayer_AbsoluteCurrentPosition, 0, 0);

			UI_Label_OggPlayer_RelativeCurrentPosition = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_OggPlayer, UI_Label_OggPlayer_RelativeCurrentPosition, 0, 1);

			UI_Slider_OggPlayer_Progress = new System.Windows.Controls.Slider();
			UI_Slider_OggPlayer_Progress.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(UI_Slider_OggPlayer_Progress_ValueChanged);
			UI_Slider_OggPlayer_Progress.AddHandler(System.Windows.Controls.Primitives.Thumb.DragStartedEvent, new System.Windows.Controls.Primitives.DragStartedEventHandler(UI_Slider_Thumb_DragStarted));
			UI_Slider_OggPlayer_Progress.AddHandler(System.Windows.Controls.Primitives.Thumb.DragCompletedEvent, new System.Windows.Controls.Primitives.DragCompletedEventHandler(UI_Slider_Thumb_DragCompleted));
			UI_Slider_OggPlayer_Progress.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(UI_Slider_OggPlayer_Progress_PreviewMouseLeftButtonUp);
			AddToGrid(UI_Grid_OggPlayer, UI_Slider_OggPlayer_Progress, 0, 2);

			UI_Label_OggPlayer_AbsoluteDuration = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_OggPlayer, UI_Label_OggPlayer_AbsoluteDuration, 0, 3);

			UI_Label_OggPlayer_RelativeDuration = new System.Windows.Controls.Label();
			AddToGrid(UI_Grid_OggPlayer, UI_Label_OggPlayer_RelativeDuration, 0, 4);

			System.Windows.Controls.StackPanel playerButtons = new System.Windows.Controls.StackPanel();
			playerButtons.Orientation = System.Windows.Controls.Orientation.Horizontal;

			UI_CheckBox_AutoPlay = new System.Windows.Controls.CheckBox();
			UI_CheckBox_AutoPlay.Content = "自动播放";
			UI_CheckBox_AutoPlay.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			UI_CheckBox_AutoPlay.Click += new System.Windows.RoutedEventHandler(UI_CheckBox_AutoPlay_Click);
			playerButtons.Children.Add(UI_CheckBox_AutoPlay);

			UI_Button_OggPlayer_Play = new System.Windows.Controls.Button();
			UI_Image_PlayButtonImage = new System.Windows.Controls.Image();
			UI_Button_OggPlayer_Play.Content = UI_Image_PlayButtonImage;
			UI_Button_OggPlayer_Play.Click += new System.Windows.RoutedEventHandler(UI_Button_OggPlayer_Play_Click);
			playerButtons.Children.Add(UI_Button_OggPlayer_Play);

			UI_Button_OggPlayer_QuickLocate_1 = new System.Windows.Controls.Button();
			System.Windows.Controls.StackPanel quickLocate1Content = new System.Windows.Controls.StackPanel();
			quickLocate1Content.Orientation = System.Windows.Controls.Orientation.Horizontal;
			UI_Image_QuickLocate_1_ButtonImage = new System.Windows.Controls.Image();
			quickLocate1Content.Children.Add(UI_Image_QuickLocate_1_ButtonImage);
			UI_TextBlock_QuickLocate_1_Button = new System.Windows.Controls.TextBlock();
			quickLocate1Content.Children.Add(UI_TextBlock_QuickLocate_1_Button);
			UI_Button_OggPlayer_QuickLocate_1.Content = quickLocate1Content;
			UI_Button_OggPlayer_QuickLocate_1.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonUp);
			UI_Button_OggPlayer_QuickLocate_1.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(UI_Button_OggPlayer_QuickLocate_1_PreviewMouseLeftButtonDown);
			playerButtons.Children.Add(UI_Button_OggPlayer_QuickLocate_1);

			UI_Button_OggPlayer_QuickLocate_2 = new System.Windows.Controls.Button();
			System.Windows.Controls.StackPanel quickLocate2Content = new System.Windows.Controls.StackPanel();
			quickLocate2Content.Orientation = System.Windows.Controls.Orientation.Horizontal;
			UI_Image_QuickLocate_2_ButtonImage = new System.Windows.Controls.Image();
			quickLocate2Content.Children.Add(UI_Image_QuickLocate_2_ButtonImage);
			UI_TextBlock_QuickLocate_2_Button = new System.Windows.Controls.TextBlock();
			quickLocate2Content.Children.Add(UI_TextBlock_QuickLocate_2_Button);
			UI_Button_OggPlayer_QuickLocate_2.Content = quickLocate2Content;
			UI_Button_OggPlayer_QuickLocate_2.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonDown);
			UI_Button_OggPlayer_QuickLocate_2.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(UI_Button_OggPlayer_QuickLocate_2_PreviewMouseLeftButtonUp);
			playerButtons.Children.Add(UI_Button_OggPlayer_QuickLocate_2);

			UI_Button_OggPlayer_WavPlay = new System.Windows.Controls.Button();
			System.Windows.Controls.StackPanel wavPlayContent = new System.Windows.Controls.StackPanel();
			wavPlayContent.Orientation = System.Windows.Controls.Orientation.Horizontal;
			UI_Image_WavPlayButtonImage = new System.Windows.Controls.Image();
			wavPlayContent.Children.Add(UI_Image_WavPlayButtonImage);
			UI_Path_WavPlayButtonDropDownArrow = new System.Windows.Shapes.Path();
			UI_Path_WavPlayButtonDropDownArrow.Data = System.Windows.Media.Geometry.Parse("M 0 0 L 4 4 L 8 0 Z");
			UI_Path_WavPlayButtonDropDownArrow.Fill = System.Windows.Media.Brushes.Black;
			UI_Path_WavPlayButtonDropDownArrow.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			UI_Path_WavPlayButtonDropDownArrow.Margin = new System.Windows.Thickness(4, 0, 0, 0);
			wavPlayContent.Children.Add(UI_Path_WavPlayButtonDropDownArrow);
			UI_Button_OggPlayer_WavPlay.Content = wavPlayContent;
			UI_Button_OggPlayer_WavPlay.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(UI_Button_OggPlayer_WavPlay_PreviewMouseLeftButtonDown);
			playerButtons.Children.Add(UI_Button_OggPlayer_WavPlay);

			System.Windows.Controls.Grid.SetColumnSpan(playerButtons, 5);
			AddToGrid(UI_Grid_OggPlayer, playerButtons, 1, 0);

			System.Windows.Controls.Grid.SetColumnSpan(UI_Grid_OggPlayer, 2);
			AddToGrid(UI_Grid_Recheck_Log, UI_Grid_OggPlayer, 1, 0);

			// 复核表格
			UI_DataGrid_Recheck = new System.Windows.Controls.DataGrid();
			UI_DataGrid_Recheck.IsReadOnly = true;
			UI_DataGrid_Recheck.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(UI_DataGrid_SelectionChanged);
			UI_DataGrid_Recheck.ContextMenuOpening += new System.Windows.Controls.ContextMenuEventHandler(UI_DataGrid_Recheck_ContextMenuOpening);
			// 双击行即编辑: 行样式的双击事件由 IStyleConnector.Connect(54) 挂接
			UI_DataGrid_Recheck.RowStyle = new System.Windows.Style(typeof(System.Windows.Controls.DataGridRow));
			((System.Windows.Markup.IStyleConnector)this).Connect(54, UI_DataGrid_Recheck.RowStyle);

			UI_DataGrid_ContextMenu = new System.Windows.Controls.ContextMenu();
			UI_DataGrid_ContextMenu_QuickConfirm = CreateMenuItem("快速确认", UI_DataGrid_ContextMenu_QuickConfirm_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_QuickConfirm);
			UI_DataGrid_ContextMenu.Items.Add(new System.Windows.Controls.Separator());
			UI_DataGrid_ContextMenu_Confirmed1 = CreateMenuItem("已确认：1", UI_DataGrid_ContextMenu_Confirmed1_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed1);
			UI_DataGrid_ContextMenu_Confirmed12 = CreateMenuItem("已确认：1、2", UI_DataGrid_ContextMenu_Confirmed12_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed12);
			UI_DataGrid_ContextMenu_Confirmed13 = CreateMenuItem("已确认：1、3", UI_DataGrid_ContextMenu_Confirmed13_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed13);
			UI_DataGrid_ContextMenu_Confirmed123 = CreateMenuItem("已确认：1、2、3", UI_DataGrid_ContextMenu_Confirmed123_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed123);
			UI_DataGrid_ContextMenu_Confirmed2 = CreateMenuItem("已确认：2", UI_DataGrid_ContextMenu_Confirmed2_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed2);
			UI_DataGrid_ContextMenu_Confirmed23 = CreateMenuItem("已确认：2、3", UI_DataGrid_ContextMenu_Confirmed23_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed23);
			UI_DataGrid_ContextMenu_Confirmed3 = CreateMenuItem("已确认：3", UI_DataGrid_ContextMenu_Confirmed3_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed3);
			UI_DataGrid_ContextMenu_Confirmed4 = CreateMenuItem("已确认：4", UI_DataGrid_ContextMenu_Confirmed4_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Confirmed4);
			UI_DataGrid_ContextMenu.Items.Add(new System.Windows.Controls.Separator());
			UI_DataGrid_ContextMenu_Unconfirmed1 = CreateMenuItem("未确认：1", UI_DataGrid_ContextMenu_Unconfirmed1_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Unconfirmed1);
			UI_DataGrid_ContextMenu_Unconfirmed2 = CreateMenuItem("未确认：2", UI_DataGrid_ContextMenu_Unconfirmed2_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Unconfirmed2);
			UI_DataGrid_ContextMenu_Unconfirmed3 = CreateMenuItem("未确认：3", UI_DataGrid_ContextMenu_Unconfirmed3_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Unconfirmed3);
			UI_DataGrid_ContextMenu.Items.Add(new System.Windows.Controls.Separator());
			UI_DataGrid_ContextMenu_MarkOption1 = CreateMenuItem("标记选项1", UI_DataGrid_ContextMenu_MarkOption1_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption1);
			UI_DataGrid_ContextMenu_MarkOption2 = CreateMenuItem("标记选项2", UI_DataGrid_ContextMenu_MarkOption2_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption2);
			UI_DataGrid_ContextMenu_MarkOption3 = CreateMenuItem("标记选项3", UI_DataGrid_ContextMenu_MarkOption3_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption3);
			UI_DataGrid_ContextMenu_MarkOption4 = CreateMenuItem("标记选项4", UI_DataGrid_ContextMenu_MarkOption4_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption4);
			UI_DataGrid_ContextMenu_MarkOption5 = CreateMenuItem("标记选项5", UI_DataGrid_ContextMenu_MarkOption5_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption5);
			UI_DataGrid_ContextMenu_MarkOption6 = CreateMenuItem("标记选项6", UI_DataGrid_ContextMenu_MarkOption6_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption6);
			UI_DataGrid_ContextMenu_MarkOption7 = CreateMenuItem("标记选项7", UI_DataGrid_ContextMenu_MarkOption7_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption7);
			UI_DataGrid_ContextMenu_MarkOption8 = CreateMenuItem("标记选项8", UI_DataGrid_ContextMenu_MarkOption8_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption8);
			UI_DataGrid_ContextMenu_MarkOption9 = CreateMenuItem("标记选项9", UI_DataGrid_ContextMenu_MarkOption9_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption9);
			UI_DataGrid_ContextMenu_MarkOption10 = CreateMenuItem("标记选项10", UI_DataGrid_ContextMenu_MarkOption10_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption10);
			UI_DataGrid_ContextMenu_MarkOption11 = CreateMenuItem("标记选项11", UI_DataGrid_ContextMenu_MarkOption11_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_MarkOption11);
			UI_DataGrid_ContextMenu.Items.Add(new System.Windows.Controls.Separator());
			UI_DataGrid_ContextMenu_Edit = CreateMenuItem("编辑", UI_DataGrid_ContextMenu_Edit_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Edit);
			UI_DataGrid_ContextMenu_Invalid = CreateMenuItem("无效", UI_DataGrid_ContextMenu_Invalid_Click);
			UI_DataGrid_ContextMenu.Items.Add(UI_DataGrid_ContextMenu_Invalid);
			UI_DataGrid_Recheck.ContextMenu = UI_DataGrid_ContextMenu;

			System.Windows.Controls.Grid.SetColumnSpan(UI_DataGrid_Recheck, 2);
			AddToGrid(UI_Grid_Recheck_Log, UI_DataGrid_Recheck, 2, 0);

			AddToGrid(UI_Grid_LeftPart, UI_Grid_Recheck_Log, 1, 0);
			AddToGrid(UI_Grid_Main, UI_Grid_LeftPart, 0, 0);

			// 右侧
			UI_Grid_RightPart = new System.Windows.Controls.Grid();
			UI_Grid_RightPart.SizeChanged += new System.Windows.SizeChangedEventHandler(UI_Grid_RightPart_SizeChanged);
			UI_Grid_RightPart.MouseLeave += new System.Windows.Input.MouseEventHandler(UI_Grid_RightPart_MouseLeave);
			UI_Grid_RightPart.MouseEnter += new System.Windows.Input.MouseEventHandler(UI_Grid_RightPart_MouseEnter);
			AddRow(UI_Grid_RightPart, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_RightPart, System.Windows.GridLength.Auto);
			AddRow(UI_Grid_RightPart, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_RightPart, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));
			AddColumn(UI_Grid_RightPart, System.Windows.GridLength.Auto);

			System.Windows.Controls.StackPanel finalizeButtons = new System.Windows.Controls.StackPanel();
			finalizeButtons.Orientation = System.Windows.Controls.Orientation.Horizontal;

			UI_Button_Finalize = new System.Windows.Controls.Button();
			UI_Button_Finalize.Content = "整理";
			UI_Button_Finalize.Click += new System.Windows.RoutedEventHandler(Finalize);
			UI_Button_Finalize.MouseEnter += new System.Windows.Input.MouseEventHandler(UI_Button_Finalize_MouseEnter);
			finalizeButtons.Children.Add(UI_Button_Finalize);

			UI_Button_OpenSanTuiTemplate = new System.Windows.Controls.Button();
			UI_Button_OpenSanTuiTemplate.Content = "三退模板";
			UI_Button_OpenSanTuiTemplate.Click += new System.Windows.RoutedEventHandler(UI_Button_OpenSanTuiTemplate_Click);
			finalizeButtons.Children.Add(UI_Button_OpenSanTuiTemplate);

			UI_Button_OpenFinalizeSetting = new System.Windows.Controls.Button();
			UI_Button_OpenFinalizeSetting.Content = "整理设置";
			UI_Button_OpenFinalizeSetting.Click += new System.Windows.RoutedEventHandler(UI_Button_OpenFinalizeSetting_Click);
			finalizeButtons.Children.Add(UI_Button_OpenFinalizeSetting);

			UI_Button_OpenFinalizeDirectory = new System.Windows.Controls.Button();
			UI_Button_OpenFinalizeDirectory.Content = "打开目录";
			UI_Button_OpenFinalizeDirectory.Click += new System.Windows.RoutedEventHandler(UI_Button_OpenFinalizeDirectory_Click);
			finalizeButtons.Children.Add(UI_Button_OpenFinalizeDirectory);

			UI_Button_Pin = new System.Windows.Controls.Button();
			UI_Image_Pin = new System.Windows.Controls.Image();
			UI_Button_Pin.Content = UI_Image_Pin;
			UI_Button_Pin.Click += new System.Windows.RoutedEventHandler(UI_Button_Pin_Click);
			finalizeButtons.Children.Add(UI_Button_Pin);

			System.Windows.Controls.Grid.SetColumnSpan(finalizeButtons, 2);
			AddToGrid(UI_Grid_RightPart, finalizeButtons, 0, 0);

			UI_Label_ResultTitle = new System.Windows.Controls.Label();
			System.Windows.Controls.Grid.SetColumnSpan(UI_Label_ResultTitle, 2);
			AddToGrid(UI_Grid_RightPart, UI_Label_ResultTitle, 1, 0);

			UI_TabControl_ResultView = new System.Windows.Controls.TabControl();
			UI_TabControl_ResultView.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(UI_TabControl_ResultView_SelectionChanged);

			UI_TabItem_Statistics = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_Statistics = CreateResultTextBox();
			UI_TabItem_Statistics.Header = "统计";
			UI_TabItem_Statistics.Content = UI_TextBox_ResultView_Statistics;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_Statistics);

			UI_TabItem_Succeeded = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_Succeeded = CreateResultTextBox();
			UI_TabItem_Succeeded.Header = "成功";
			UI_TabItem_Succeeded.Content = UI_TextBox_ResultView_Succeeded;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_Succeeded);

			UI_TabItem_TalkBack = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_TalkBack = CreateResultTextBox();
			UI_TabItem_TalkBack.Header = "回拨";
			UI_TabItem_TalkBack.Content = UI_TextBox_ResultView_TalkBack;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_TalkBack);

			UI_TabItem_GreaterThan = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_GreaterThan = CreateResultTextBox();
			UI_TabItem_GreaterThan.Header = "超过";
			UI_TabItem_GreaterThan.Content = UI_TextBox_ResultView_GreaterThan;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_GreaterThan);

			UI_TabItem_LessThan = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_LessThan = CreateResultTextBox();
			UI_TabItem_LessThan.Header = "低于";
			UI_TabItem_LessThan.Content = UI_TextBox_ResultView_LessThan;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_LessThan);

			UI_TabItem_UnpickedUp = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_UnpickedUp = CreateResultTextBox();
			UI_TabItem_UnpickedUp.Header = "未接";
			UI_TabItem_UnpickedUp.Content = UI_TextBox_ResultView_UnpickedUp;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_UnpickedUp);

			UI_TabItem_AllSanTui = new System.Windows.Controls.TabItem();
			UI_TextBox_ResultView_AllSanTui = CreateResultTextBox();
			UI_TabItem_AllSanTui.Header = "三退";
			UI_TabItem_AllSanTui.Content = UI_TextBox_ResultView_AllSanTui;
			UI_TabControl_ResultView.Items.Add(UI_TabItem_AllSanTui);

			AddToGrid(UI_Grid_RightPart, UI_TabControl_ResultView, 2, 0);

			System.Windows.Controls.StackPanel sideBar = new System.Windows.Controls.StackPanel();

			UI_SideBarButton_OpenAudioAnalysisWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenAudioAnalysisWindow.Content = "音频分析";
			UI_SideBarButton_OpenAudioAnalysisWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenAudioAnalysisWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenAudioAnalysisWindow);

			UI_SideBarButton_OpenAudioCompareWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenAudioCompareWindow.Content = "音频对比";
			UI_SideBarButton_OpenAudioCompareWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenAudioCompareWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenAudioCompareWindow);

			UI_SideBarButton_OpenFourQuadrantAnalysisWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenFourQuadrantAnalysisWindow.Content = "四象限分析";
			UI_SideBarButton_OpenFourQuadrantAnalysisWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenFourQuadrantAnalysisWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenFourQuadrantAnalysisWindow);

			UI_SideBarButton_OpenTimeAnalysisWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenTimeAnalysisWindow.Content = "时间分析";
			UI_SideBarButton_OpenTimeAnalysisWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenTimeAnalysisWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenTimeAnalysisWindow);

			UI_SideBarButton_OpenSMSEditorWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenSMSEditorWindow.Content = "编辑短信";
			UI_SideBarButton_OpenSMSEditorWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenSMSEditorWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenSMSEditorWindow);

			UI_SideBarButton_OpenTaskGeneratorWindow = new System.Windows.Controls.Button();
			UI_SideBarButton_OpenTaskGeneratorWindow.Content = "任务生成器";
			UI_SideBarButton_OpenTaskGeneratorWindow.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_OpenTaskGeneratorWindow_Click);
			sideBar.Children.Add(UI_SideBarButton_OpenTaskGeneratorWindow);

			UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress = new System.Windows.Controls.Button();
			UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress.Content = "复制大纪元退党链接";
			UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress_Click);
			sideBar.Children.Add(UI_SideBarButton_CopyEpochTimesTuiDangLinkAddress);

			UI_SideBarButton_CopyMingHuiMailLinkAddress = new System.Windows.Controls.Button();
			UI_SideBarButton_CopyMingHuiMailLinkAddress.Content = "复制明慧信箱链接";
			UI_SideBarButton_CopyMingHuiMailLinkAddress.Click += new System.Windows.RoutedEventHandler(UI_SideBarButton_CopyMingHuiMailLinkAddress_Click);
			sideBar.Children.Add(UI_SideBarButton_CopyMingHuiMailLinkAddress);

			AddToGrid(UI_Grid_RightPart, sideBar, 2, 1);

			AddToGrid(UI_Grid_Main, UI_Grid_RightPart, 0, 1);
			AddToGrid(rootGrid, UI_Grid_Main, 1, 0);

			// 状态栏
			UI_Grid_StatusBar = new System.Windows.Controls.Grid();
			AddColumn(UI_Grid_StatusBar, new System.Windows.GridLength(150));
			AddColumn(UI_Grid_StatusBar, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));

			UI_ProgressBar_Loading = new System.Windows.Controls.ProgressBar();
			AddToGrid(UI_Grid_StatusBar, UI_ProgressBar_Loading, 0, 0);

			UI_Label_Info = new System.Windows.Controls.Label();
			UI_Label_InfoShadow = new System.Windows.Media.Effects.DropShadowEffect();
			UI_Label_Info.Effect = UI_Label_InfoShadow;
			AddToGrid(UI_Grid_StatusBar, UI_Label_Info, 0, 1);

			AddToGrid(rootGrid, UI_Grid_StatusBar, 2, 0);

			// 快捷键提示
			UI_Grid_Hud = new System.Windows.Controls.Grid();
			// SetHUDView 的动画按名称查找 HUD，所以在窗口的名称范围中注册它
			UI_Grid_Hud.Name = "UI_Grid_Hud";
			System.Windows.NameScope.SetNameScope(this, new System.Windows.NameScope());
			this.RegisterName(UI_Grid_Hud.Name, UI_Grid_Hud);
			UI_Grid_Hud.Visibility = System.Windows.Visibility.Collapsed;
			UI_Grid_Hud.IsHitTestVisible = false;
			UI_Grid_Hud.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xC0, 0x00, 0x00, 0x00));
			AddColumn(UI_Grid_Hud, System.Windows.GridLength.Auto);
			AddColumn(UI_Grid_Hud, new System.Windows.GridLength(1, System.Windows.GridUnitType.Star));

			UI_Label_HudKeys = new System.Windows.Controls.Label();
			UI_Label_HudKeys.Foreground = System.Windows.Media.Brushes.White;
			AddToGrid(UI_Grid_Hud, UI_Label_HudKeys, 0, 0);

			UI_Label_HudDiscription = new System.Windows.Controls.Label();
			UI_Label_HudDiscription.Foreground = System.Windows.Media.Brushes.White;
			AddToGrid(UI_Grid_Hud, UI_Label_HudDiscription, 0, 1);

			System.Windows.Controls.Grid.SetRowSpan(UI_Grid_Hud, 3);
			AddToGrid(rootGrid, UI_Grid_Hud, 0, 0);

			Content = rootGrid;

			this.EndInit();
		}

		/// <summary>
		/// Used for both the menu bar and the recheck table's context menu, so every item gets its
		/// header and handler in one place.
		/// </summary>
		private System.Windows.Controls.MenuItem CreateMenuItem(string header, System.Windows.RoutedEventHandler click)
		{
			System.Windows.Controls.MenuItem menuItem = new System.Windows.Controls.MenuItem();
			menuItem.Header = header;
			menuItem.Click += click;
			return menuItem;
		}

		/// <summary>
		/// Result text can be long in both directions, so each result tab's box scrolls on both
		/// axes only when it needs to.
		/// </summary>
		private static System.Windows.Controls.TextBox CreateResultTextBox()
		{
			System.Windows.Controls.TextBox textBox = new System.Windows.Controls.TextBox();
			textBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
			textBox.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
			return textBox;
		}

		/// <summary>
		/// Rows are numbered in the order they are added, and AddToGrid's row index refers to that
		/// order.
		/// </summary>
		private static void AddRow(System.Windows.Controls.Grid grid, System.Windows.GridLength height)
		{
			System.Windows.Controls.RowDefinition row = new System.Windows.Controls.RowDefinition();
			row.Height = height;
			grid.RowDefinitions.Add(row);
		}

		/// <summary>
		/// Columns are numbered in the order they are added, and AddToGrid's column index refers to
		/// that order.
		/// </summary>
		private static void AddColumn(System.Windows.Controls.Grid grid, System.Windows.GridLength width)
		{
			System.Windows.Controls.ColumnDefinition column = new System.Windows.Controls.ColumnDefinition();
			column.Width = width;
			grid.ColumnDefinitions.Add(column);
		}

		/// <summary>
		/// Only Row and Column are set here, so callers set RowSpan or ColumnSpan before calling.
		/// WPF puts an index past the last definition into the last row or column.
		/// </summary>
		private static void AddToGrid(System.Windows.Controls.Grid grid, System.Windows.UIElement element, int row, int column)
		{
			System.Windows.Controls.Grid.SetRow(element, row);
			System.Windows.Controls.Grid.SetColumn(element, column);
			grid.Children.Add(element);
		}
	}
}
