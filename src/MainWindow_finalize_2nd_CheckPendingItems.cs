/*
 * Acts as a gate before finalizing. It scans the reviewed list for items whose status still
 * contains "(?)". At the first such item, it asks whether to keep reviewing or to finalize what is
 * confirmed so far. Keeping on with review scrolls the grid to that item and stops. Otherwise the
 * result panes and result lists are cleared, every item's isFinalized flag is reset, and control
 * passes to finalize_3rd_DeletedGeneratedFiles, with the two flags set here left for the later
 * finalize steps.
 */
using System;
using System.Linq;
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
        private void finalize_2nd_CheckPendingItems()
        {
            shouldCompleteFinalize = true;
            shouldFinalizeInBatches = true;

            // 检查sanTuiList_Rearranged，看是否包含 "(?)"
            bool isReady = true;
            // One-based position for the status text: the third item in the list reports 3.
            int itemIndex = 1;
            foreach (SanTuiItem iItem in sanTuiList_Rearranged)
            {
                // Only the first pending item raises the dialog, since both answers leave the
                // loop; an empty list goes straight to finalizing.
                if (iItem.sanTuiStatus.Contains("(?)"))
                {
                    MessageBoxManager.Yes = "继续复查";
                    MessageBoxManager.No = "整理现有三退";
                    MessageBoxManager.Register();

                    MessageBoxResult boxResult = System.Windows.MessageBox.Show("您还没有复查完所有的强制复查条目（蓝色）！\n\n您可以选择将现有的成功三退先整理出来。\n\n注意:\n如果您没有复查完所有的建议复查条目，整理的结果中将只包含三退统计，而不会产生其他数据（包括各类txt列表文件和各类分析数据）。", "提示", MessageBoxButton.YesNo, MessageBoxImage.Information);
                    if (boxResult == MessageBoxResult.Yes)
                    {
                        MessageBoxManager.Unregister();

                        UI_Label_Info.Content = "复查提醒: 列表中仍然存在需要复查的条目（序号：" + itemIndex.ToString() + "）！";
                        UI_DataGrid_Recheck.ScrollIntoView(iItem);

                        UI_ProgressBar_Loading.Value = 0;
                        isReady = false;

                        // isReady stays false, so nothing is cleared or deleted and review can
                        // continue.
                        break;
                    }

                    MessageBoxManager.Unregister();

                    shouldFinalizeInBatches = true;
                    // Marks a partial finalize; isReady stays true, so the steps below still run.
                    shouldCompleteFinalize = false;
                    break;
                }

                itemIndex++;
            }

            if (isReady == true)  // 在确认完 " (?) " 字样之后。
            {
                this.LockUI();
                UI_TabControl_ResultView.IsEnabled = true;

                UI_TextBox_ResultView_Statistics.Text = string.Empty;
                UI_TextBox_ResultView_Succeeded.Text = string.Empty;
                UI_TextBox_ResultView_TalkBack.Text = string.Empty;
                UI_TextBox_ResultView_GreaterThan.Text = string.Empty;
                UI_TextBox_ResultView_LessThan.Text = string.Empty;
                UI_TextBox_ResultView_UnpickedUp.Text = string.Empty;
                UI_TextBox_ResultView_AllSanTui.Text = string.Empty;

                sanTuiList_Succeeded.Clear();
                sanTuiList_TalkBack.Clear();
                sanTuiList_LengthOfTime.Clear();

                // 如果存在多批任务，则按批整理。
                int descriptionNumber = sanTuiList_Rearranged.Select(x => x.finalizeBatchDescription).GroupBy(x => x).Select(x => x.First()).Count();  // 统计不同批次描述的数量。
                // Counts distinct batch descriptions: items tagged A, A and B give 2, which turns
                // batch handling on when it is off.
                if (shouldFinalizeInBatches == false && descriptionNumber > 1)
                {
                    shouldFinalizeInBatches = true;
                }

                // 若已经整理过，需要先重置整理状态。
                foreach (SanTuiItem iItem in sanTuiList_Rearranged)
                {
                    // Cleared so every item is processed again when finalizing is repeated.
                    iItem.isFinalized = false;
                }

                this.finalize_3rd_DeletedGeneratedFiles();
            }
        }
    }
}
