/*
 * Holds private fields used only by MainWindow itself: UI switches, the audio player's state, and
 * the fold, move and pin flags and pane titles of the side result panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Effects;
using System.Data.SQLite;
using System.Windows.Forms;



namespace AutoCallAssistant
{
    public partial class MainWindow
    {
        private bool shouldDisableToolTips;  // 关闭鼠标滑动显示帮助内容
        private bool shouldDisableHud;  // 关闭Hud显示

        private bool shouldFocusOnLogView;  // 焦点初次聚集在日志表格上。

        // Audio Player
        private byte[] byHD;
        private byte[] byIn;
        private int[] m_nPage;
        private int currentPageIndex;
        private int totalPageNumber;
        private int durationInSec;
        private bool isForceJumping;
        private bool isPaused;
        private bool isSeeking;
        private bool isExit;
        private int moveToPosition;
        private int m_nIndex;
        private int m_nIdx1;
        /// <summary>
        /// Kept as fields so the thread and the open file stream outlive the call that creates
        /// them.
        /// </summary>
        private System.Threading.Thread playerThread;
        private FileStream fileStreamer;

        // 侧边栏三个区块（隐藏和展示、固定和解定）
        private bool resultView_IsMoving;
    }
}
