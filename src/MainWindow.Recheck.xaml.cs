/*
 * Handles the recheck grid in the main window: moving keyboard focus between rows, blocking the
 * context menu when no item is selected, opening the edit window, and applying review verdicts to
 * the selected call item. Every verdict handler reads the item at recheckDataGridSelectedIndex.
 * Each asks CheckAndNotifyUser before overwriting an item that was already finalized, then sets
 * sanTuiStatus, sometimes succeededSanTuiOrder, and always checkStatus and userCheckResult, and
 * finally shows a HUD. Two finalize steps run on BackgroundWorker threads: one appends phone
 * numbers whose duration reaches greaterThan_ThresholdTime to a redial file, the other copies
 * unanswered-call files into a task folder. Each step starts the next one from its
 * RunWorkerCompleted handler, so the steps always run one after another.
 */
using System;
using System.IO;
using System.IO.Ports;

using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel;
using System.Timers;

using Microsoft.Win32;
using System.Linq;

namespace AutoCallAssistant
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns the cell at a column index inside a given row, or null when the row is null.
        /// Cells are looked up through the row's DataGridCellsPresenter, which exists only once the
        /// row's cells have been generated.
        /// </summary>
        private DataGridCell GetDataGridCell(DataGrid dataGrid, DataGridRow row, int column)
        {
            if (row != null)
            {
                // GetVisualChild searches the row's visual tree for the presenter that holds its
                // cells.
                var presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);

                if (presenter == null)
                {
                    // When the row has no presenter yet, the grid is asked to bring this row and
                    // column into view so the cells can be generated, and the search is repeated
                    // once.
                    dataGrid.ScrollIntoView(row, dataGrid.Columns[column]);
                    presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);
                }

                // ContainerFromIndex maps the column index to the cell container at that position
                // in the presenter. The result is null when that cell has not been generated.
                var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                return cell;
            }

            return null;
        }

        /// <summary>
        /// Moves keyboard focus to one cell and then makes its row the grid's selection, so focus
        /// and selection point at the same row. For example, (grid, 5, 0) focuses the first cell of
        /// row 5 and sets SelectedIndex to 5. The row container comes from the grid's generator and
        /// can be null for a row that is not realized.
        /// </summary>
        public void FocusOnTargetCell(DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            DataGridCell cell = GetDataGridCell(dataGrid, row, columnIndex);

            if (cell != null)
            {
                cell.Focus();
            }
            dataGrid.SelectedIndex = rowIndex;
        }

        /// <summary>
        /// Moves focus one row down from recheckDataGridSelectedIndex. This happens only when the
        /// index is valid and a next row exists. With 10 items, index 8 moves to row 9 because 9
        /// &lt; 10, and index 9 does nothing. If any cell of the current row already has keyboard
        /// focus, the method also does nothing.
        /// </summary>
        private void SelectTextRow()
        {
            if (recheckDataGridSelectedIndex >= 0 && recheckDataGridSelectedIndex + 1 < UI_DataGrid_Recheck.Items.Count)
            {
                bool isCellFocused = false;

                for (int i = 0; i < UI_DataGrid_Recheck.Columns.Count; i++)
                {
                    // The same current row is fetched again on every pass of the loop; only the
                    // column index changes.
                    var currentRow = (DataGridRow)UI_DataGrid_Recheck.ItemContainerGenerator.ContainerFromIndex(recheckDataGridSelectedIndex);
                    var currentCell = GetDataGridCell(UI_DataGrid_Recheck, currentRow, i);

                    if (currentCell != null && currentCell.IsFocused)
                    {
                        isCellFocused = true;
                        break;
                    }
                }

                if (!isCellFocused)
                {
                    // The target is always column 0 of the next row.
                    FocusOnTargetCell(UI_DataGrid_Recheck, recheckDataGridSelectedIndex + 1, 0);
                }
            }
        }

        /// <summary>
        /// Moves focus one row up, the mirror of SelectTextRow. The two conditions together require
        /// an index of at least 1, so at row 0 nothing happens. As before, nothing moves while a
        /// cell of the current row holds focus.
        /// </summary>
        private void SelectLastRow()
        {
            if (recheckDataGridSelectedIndex >= 0 && recheckDataGridSelectedIndex - 1 >= 0)
            {
                bool isCellFocused = false;

                for (int i = 0; i < UI_DataGrid_Recheck.Columns.Count; i++)
                {
                    var currentRow = (DataGridRow)UI_DataGrid_Recheck.ItemContainerGenerator.ContainerFromIndex(recheckDataGridSelectedIndex);
                    var currentCell = GetDataGridCell(UI_DataGrid_Recheck, currentRow, i);

                    if (currentCell != null && currentCell.IsFocused)
                    {
                        isCellFocused = true;
                        break;
                    }
                }

                if (!isCellFocused)
                {
                    // The target is always column 0 of the previous row.
                    FocusOnTargetCell(UI_DataGrid_Recheck, recheckDataGridSelectedIndex - 1, 0);
                }
            }
        }

        /// <summary>
        /// The single '=' in the if assigns as well as tests. It enables the grid when it has items
        /// and disables it when it is empty, and the body runs only in the non-empty case.
        /// </summary>
        private void UI_DataGrid_Recheck_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (UI_DataGrid_Recheck.IsEnabled = (UI_DataGrid_Recheck.Items.Count > 0))
            {
                if (recheckDataGridSelectedIndex < 0)
                {
                    e.Handled = true;
                    return;
                }
                // When the row at the tracked index is not a SanTuiItem, marking the event handled
                // stops the context menu from opening.
                SanTuiItem selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;

                if (selectedItem == null)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A left-button double click on a row takes the same path as the Edit menu entry, passing
        /// sender and event args straight through.
        /// </summary>
        private void UI_DataGrid_Row_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                UI_DataGrid_ContextMenu_Edit_Click(sender, e);
            }
        }
        /// <summary>
        /// Returns true at once for an item not yet finalized. For a finalized item it asks the
        /// user to confirm the change and returns true only on Yes. The Yes/No labels are set on
        /// MessageBoxManager, which is registered before Show and unregistered on both outcomes, so
        /// every Register is matched by an Unregister. Every verdict handler below calls this
        /// before it writes anything.
        /// </summary>
        public bool CheckAndNotifyUser(SanTuiItem item)
        {
            // Only a value of exactly true triggers the prompt.
            if (item.isFinalizedBeforeComplete == true)
            {
                System.Windows.Forms.MessageBoxManager.Yes = "更改";
                System.Windows.Forms.MessageBoxManager.No = "取消";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult messageBoxResult = MessageBox.Show(
                                                                        "该复查条目之前已经整理过！" +
                                                                        "\n\n您确认要 \"更改\" 吗？",
                                                                        "提示",
                                                                        MessageBoxButton.YesNo,
                                                                        MessageBoxImage.Asterisk
                                                                   );

                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    return true;
                }
                else
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                    return false;
                }

            }

            return true;
        }
        /// <summary>
        /// Quick confirm turns tentative or machine-suggested statuses into confirmed ones and
        /// marks the item valid. The succeededSanTuiOrder values match the explicit handlers below:
        /// 1 退党团队, 2 退党团, 3 退党队, 4 退党, 5 退团队, 6 退团, 7 退队, 8 同意三退. For example, "退团 ※" becomes "退团"
        /// with order 6.
        /// </summary>
        private void UI_DataGrid_ContextMenu_QuickConfirm_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                // The seven already-confirmed combinations keep both their status and their order
                // unchanged; this branch is empty on purpose.
                if (selectedItem.sanTuiStatus == "退党团队" ||
                    selectedItem.sanTuiStatus == "退党团" ||
                    selectedItem.sanTuiStatus == "退党队" ||
                    selectedItem.sanTuiStatus == "退党" ||
                    selectedItem.sanTuiStatus == "退团队" ||
                    selectedItem.sanTuiStatus == "退团" ||
                    selectedItem.sanTuiStatus == "退队"
                    )
                {

                }

                else if (selectedItem.sanTuiStatus == "退党 (?)" || selectedItem.sanTuiStatus == "退党 ※")
                {
                    selectedItem.sanTuiStatus = "退党";
                    selectedItem.succeededSanTuiOrder = 4;
                }
                else if (selectedItem.sanTuiStatus == "退团 (?)" || selectedItem.sanTuiStatus == "退团 ※")
                {
                    selectedItem.sanTuiStatus = "退团";
                    selectedItem.succeededSanTuiOrder = 6;
                }
                else if (selectedItem.sanTuiStatus == "退队 (?)" || selectedItem.sanTuiStatus == "退队 ※")
                {
                    selectedItem.sanTuiStatus = "退队";
                    selectedItem.succeededSanTuiOrder = 7;
                }
                else if (selectedItem.sanTuiStatus == "说\"好\" (?)" || selectedItem.sanTuiStatus == "同意三退")
                {
                    selectedItem.sanTuiStatus = "同意三退";
                    selectedItem.succeededSanTuiOrder = 8;
                }
                else if (selectedItem.sanTuiStatus == "说\"好-\" (?)")
                {
                    selectedItem.sanTuiStatus = "同意三退";
                    selectedItem.succeededSanTuiOrder = 8;
                }
                else if (selectedItem.sanTuiStatus == "不确定 (?)")
                {
                    selectedItem.sanTuiStatus = "同意三退";
                    selectedItem.succeededSanTuiOrder = 8;
                }
                else if (selectedItem.sanTuiStatus == "(建议复查)")
                {
                    selectedItem.sanTuiStatus = "同意三退";
                    selectedItem.succeededSanTuiOrder = 8;
                }
                else if (selectedItem.sanTuiStatus == "-")
                {
                    selectedItem.sanTuiStatus = "同意三退";
                    selectedItem.succeededSanTuiOrder = 8;
                }

                // These three lines run after every branch, including a status that matched
                // nothing, so such an item is marked valid with its status and order left
                // unchanged.
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("SHIFT + C", "快速确认三退");
            }
        }

        /// <summary>
        /// Each explicit "confirmed" handler overwrites the status and order regardless of the
        /// previous value. Unlike the invalid handlers, the confirmed handlers leave
        /// finalizeBatchDescription and isFinalizedBeforeComplete untouched.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed1_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退党";
                selectedItem.succeededSanTuiOrder = 4;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("CTRL + 数字键1", "退党");
            }
        }
        /// <summary>
        /// Party plus league is order 2.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed12_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退党团";
                selectedItem.succeededSanTuiOrder = 2;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("成功三退", "退党团");
            }
        }
        /// <summary>
        /// Party plus pioneers is order 3.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed13_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退党队";
                selectedItem.succeededSanTuiOrder = 3;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("成功三退", "退党队");
            }
        }
        /// <summary>
        /// All three together is order 1, the lowest number in the scale.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed123_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退党团队";
                selectedItem.succeededSanTuiOrder = 1;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("成功三退", "退党团队");
            }
        }

        /// <summary>
        /// League alone is order 6.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed2_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退团";
                selectedItem.succeededSanTuiOrder = 6;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("CTRL + 数字键2", "退团");
            }
        }
        /// <summary>
        /// League plus pioneers is order 5.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed23_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退团队";
                selectedItem.succeededSanTuiOrder = 5;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("成功三退", "退团队");
            }
        }
        /// <summary>
        /// Pioneers alone is order 7.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed3_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退队";
                selectedItem.succeededSanTuiOrder = 7;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("CTRL + 数字键3", "退队");
            }
        }

        /// <summary>
        /// General agreement is order 8, the same value quick confirm assigns to its fallback
        /// statuses.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Confirmed4_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "同意三退";
                selectedItem.succeededSanTuiOrder = 8;
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "有效三退";
                ShowHUD("CTRL + 数字键4", "同意三退");
            }
        }
        /// <summary>
        /// Marks the item invalid with status "-" and keeps markOption as it is. Clearing
        /// finalizeBatchDescription and resetting isFinalizedBeforeComplete means later edits to
        /// this item no longer raise the confirmation prompt. succeededSanTuiOrder keeps whatever
        /// value it had.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Invalid_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("SHIFT + X", "无效三退");
            }
        }

        /// <summary>
        /// Records an unconfirmed party withdrawal as invalid. The "※" status is one that quick
        /// confirm later turns into "退党" with order 4.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Unconfirmed1_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退党 ※";
                // A default reason is written only when markOption is exactly empty. A reason
                // typed earlier is kept, and so is a null markOption, because null is not equal to
                // String.Empty.
                if (selectedItem.markOption == String.Empty)
                {
                    selectedItem.markOption = "退党，没确认。";
                }
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("SHIFT + 数字键1", "退党 没确认");
            }
        }
        /// <summary>
        /// Same pattern as Unconfirmed1 for the league; quick confirm maps "退团 ※" back to "退团" with
        /// order 6.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Unconfirmed2_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退团 ※";
                if (selectedItem.markOption == String.Empty)
                {
                    selectedItem.markOption = "退团，没确认。";
                }
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("SHIFT + 数字键2", "退团 没确认");
            }
        }

        /// <summary>
        /// Same pattern for the pioneers; quick confirm maps "退队 ※" back to "退队" with order 7.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Unconfirmed3_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "退队 ※";
                if (selectedItem.markOption == String.Empty)
                {
                    selectedItem.markOption = "退队，没确认。";
                }
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("SHIFT + 数字键3", "退队 没确认");
            }
        }

        /// <summary>
        /// The MarkOption handlers all set status "-", mark the item invalid and clear its finalize
        /// state. Unlike the Unconfirmed handlers, they always overwrite markOption with a fixed
        /// reason. The HUD text groups them: 1 to 3 not understood, 4 and 5 not heard clearly, 6 to
        /// 8 unclear, 9 and 10 believes no withdrawal needed, 11 never joined.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption1_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方听不懂普通话。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "没听懂");
            }
        }
        /// <summary>
        /// Same HUD group as MarkOption1; only the stored reason differs.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption2_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方是小孩，不明白什么是三退。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "没听懂");
            }
        }
        /// <summary>
        /// Third reason in the not-understood group.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption3_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方没听明白什么是三退，或为什么三退。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "没听懂");
            }
        }

        /// <summary>
        /// First of the two not-heard-clearly reasons.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption4_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方听不清语音，语音音量太小。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "没听清");
            }
        }
        /// <summary>
        /// Second not-heard-clearly reason.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption5_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方没有听清化名。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "没听清");
            }
        }
        /// <summary>
        /// First of the three unclear reasons.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption6_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方回答模棱两可，不够坚决。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "不明确");
            }
        }
        /// <summary>
        /// The reason ends with ispInfo in full-width parentheses. If ispInfo is null, string
        /// concatenation treats it as empty, leaving "（）".
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption7_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方说方言，无法判断表态内容。（" + selectedItem.ispInfo + "）";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "不明确");
            }
        }
        /// <summary>
        /// Third unclear reason.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption8_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方所问非所答。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "不明确");
            }
        }

        /// <summary>
        /// First of the two believes-no-withdrawal-needed reasons.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption9_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方说自己什么都没入过，不需要三退。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "认为不用退");
            }
        }

        /// <summary>
        /// Second believes-no-withdrawal-needed reason.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption10_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方认为自己早就不是党团队员了，到年龄自动退出了，不需要三退。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "认为不用退");
            }
        }

        /// <summary>
        /// Although the stored reason records agreement, the verdict is still invalid.
        /// </summary>
        private void UI_DataGrid_ContextMenu_MarkOption11_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
            if (selectedItem != null && CheckAndNotifyUser(selectedItem))
            {
                selectedItem.sanTuiStatus = "-";
                selectedItem.markOption = "对方说自己什么都没入过，但同意三退。";
                selectedItem.checkStatus = "√";
                selectedItem.userCheckResult = "无效三退";
                selectedItem.finalizeBatchDescription = String.Empty;
                selectedItem.isFinalizedBeforeComplete = false;
                ShowHUD("无效三退", "都没入过");
            }
        }

        /// <summary>
        /// Only one edit window may exist at a time. A non-null editSanTuiItemWindow blocks opening
        /// another; this handler sets the field but never clears it. The window is opened
        /// non-modally with this window as owner and receives no item directly.
        /// </summary>
        private void UI_DataGrid_ContextMenu_Edit_Click(object sender, RoutedEventArgs e)
        {
            if (editSanTuiItemWindow == null)
            {
                var selectedItem = UI_DataGrid_Recheck.Items[recheckDataGridSelectedIndex] as SanTuiItem;
                // A row that is not a SanTuiItem leads to an explanation of lost focus instead of
                // an edit window.
                if (selectedItem != null)
                {
                    editSanTuiItemWindow = new Window_Recheck_EditSanTuiItem();
                    editSanTuiItemWindow.Owner = this;
                    editSanTuiItemWindow.Show();
                }
                else
                {
                    // The OK label is set and the manager registered just before the box is shown.
                    System.Windows.Forms.MessageBoxManager.OK = "OK";
                    System.Windows.Forms.MessageBoxManager.Register();
                    MessageBoxResult messageBoxResult = MessageBox.Show(
                                                                            "您要修改的条目，没有正确选择。" +
                                                                            "\n\n【原因】\n您可能在操作时切换了窗口，或点击了其他按钮。这时，尽管列表中的条目依然为高亮显示，但是实际上已经失去了聚焦。" +
                                                                            "\n\n【解决方法】\n请先用鼠标左键点击条目，然后再使用右键菜单进行操作。",
                                                                            "提示",
                                                                            MessageBoxButton.OK,
                                                                            MessageBoxImage.Exclamation
                                                                       );

                    if (messageBoxResult == MessageBoxResult.OK)
                    {
                        System.Windows.Forms.MessageBoxManager.Unregister();
                    }
                }
            }
            else
            {
                // Reached when an edit window is already open; the same Register, Show, Unregister
                // pairing is used.
                System.Windows.Forms.MessageBoxManager.OK = "OK";
                System.Windows.Forms.MessageBoxManager.Register();
                MessageBoxResult messageBoxResult = MessageBox.Show(
                                                                        "请关闭之前打开的 \"编辑窗口\" 。",
                                                                        "提示",
                                                                        MessageBoxButton.OK,
                                                                        MessageBoxImage.Asterisk
                                                                   );

                if (messageBoxResult == MessageBoxResult.OK)
                {
                    System.Windows.Forms.MessageBoxManager.Unregister();
                }
            }
        }

        /// <summary>
        /// Writes the redial list of numbers whose listening duration reached
        /// greaterThan_ThresholdTime, then starts finalize_8th_GenerateSanTuiLessThanRedialFile
        /// when done. The result box is cleared here on the UI thread, before the worker starts.
        /// </summary>
        private void finalize_7th_GenerateSanTuiGreaterThanRedialFile()
        {
            UI_TextBox_ResultView_GreaterThan.Text = String.Empty;
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += (sender, e) =>
            {
                // Index 0 skips the whole step. Any other index also serves as the minute count in
                // the file name.
                if (listeningTimeGreaterThan_ComboSelectedIndex != 0)
                {
                    // The name carries the placeholder "（-）", which is replaced by the final count
                    // once all numbers are written.
                    String filePath = homeDirPath + @"◆ 收听时长超过" + listeningTimeGreaterThan_ComboSelectedIndex + @"分钟（-）.txt";
                    int marked_number_of_recalls = 0;

                    // The talk-back list is included only when shouldFinalizeAllMarkedSanTuiItems
                    // is false.
                    if (!shouldFinalizeAllMarkedSanTuiItems)
                    {
                        // Grouping keeps the first record per phone number, and only that record's
                        // duration is tested. A number whose first record falls short is skipped
                        // even if a later record passes.
                        foreach (var item in sanTuiList_TalkBack
                                                .GroupBy(x => x.phoneNumber)
                                                .Select(x => x.First()))
                        {
                            if (item.duration >= greaterThan_ThresholdTime)
                            {
                                marked_number_of_recalls++;
                                // Each number opens its own append-mode GB2312 writer, so lines
                                // pile onto a file that already exists and each write is closed
                                // immediately.
                                using (StreamWriter sw = new StreamWriter(@filePath, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                                {
                                    sw.WriteLine(item.phoneNumber);
                                    bgw.ReportProgress(40, item.phoneNumber);
                                }
                            }
                        }
                    }

                    // The duration list is always scanned. A number that appears in both lists is
                    // written and counted twice, because grouping is done per list.
                    foreach (var item in sanTuiList_LengthOfTime
                                                        .GroupBy(x => x.phoneNumber)
                                                        .Select(x => x.First()))
                    {
                        if (item.duration >= greaterThan_ThresholdTime)
                        {
                            marked_number_of_recalls++;
                            using (StreamWriter sw = new StreamWriter(@filePath, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                            {
                                sw.WriteLine(item.phoneNumber);
                                bgw.ReportProgress(40, item.phoneNumber);
                            }
                        }
                    }

                    // With no matches, a single notice line is written, so the file still exists
                    // for the rename below.
                    if (marked_number_of_recalls == 0)
                    {
                        using (StreamWriter sw = new StreamWriter(@filePath, true, System.Text.Encoding.GetEncoding("GB2312"), 512))
                        {
                            sw.WriteLine("没有发现该类拨打记录!");
                            bgw.ReportProgress(40, "没有发现该类拨打记录!");
                        }
                    }

                    // Example: index 3 with 12 matching numbers ends as "◆ 收听时长超过3分钟（12）.txt".
                    // File.Move fails if a file with that final name already exists.
                    File.Move(filePath, filePath.Replace("（-）", @"（" + marked_number_of_recalls + @"）"));
                }
                Thread.Sleep(100);
            };
            // BackgroundWorker raises this on the thread that started it, the UI thread here, so
            // the controls can be updated directly. The progress value is always 40.
            bgw.ProgressChanged += (sender, e) =>
            {
                // Newlines are stripped for the one-line label but kept when appending to the
                // result box.
                UI_Label_Info.Content = "正在整理收听时长超过" + listeningTimeGreaterThan_ComboSelectedIndex + "分钟的拨打记录: " + e.UserState.ToString().Replace("\n", "") + "...请耐心等待！";
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
                UI_TextBox_ResultView_GreaterThan.Text += e.UserState + "\n";
            };
            // Chains the next finalize step.
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                finalize_8th_GenerateSanTuiLessThanRedialFile();
            };
            bgw.RunWorkerAsync();

        }

        /// <summary>
        /// Copies every unanswered-call file in homeDirPath into the task folder as a new dialing
        /// task, then starts finalize_14th_AudioAnalysis. The step always reports 85 percent, and
        /// copies happen only when shouldSaveUnpickedUpFileAsTask is true.
        /// </summary>
        private void finalize_13th_SaveUnpickedUpFileAsTask()
        {
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.DoWork += (sender, e) =>
            {
                bgw.ReportProgress(85, "正在生成AutoCall任务");

                if (shouldSaveUnpickedUpFileAsTask)
                {
                    // The task folder on usbDrivePath is used when it already exists. Otherwise a
                    // folder under homeDirPath is created, and CreateDirectory leaves an existing
                    // one as it is.
                    string dirPath = usbDrivePath + @"AutoCall\任务\";
                    if (!Directory.Exists(dirPath))
                    {
                        dirPath = homeDirPath + @"【需要拷贝到内存卡的文件】\任务\";
                        Directory.CreateDirectory(dirPath);
                    }

                    DirectoryInfo taskDirInfo = new DirectoryInfo(dirPath);
                    // Old task files are deleted before any copy, so only this run's tasks remain.
                    // This also keeps File.Copy, which does not overwrite, from colliding with
                    // previous output.
                    foreach (FileInfo file in taskDirInfo.GetFiles())
                    {
                        if (file.Name.Contains("拨打任务"))
                        {
                            file.Delete();
                        }
                    }

                    DirectoryInfo dirInfo = new DirectoryInfo(homeDirPath);
                    foreach (FileInfo file in dirInfo.GetFiles())
                    {
                        if (file.Name.Contains("无人接听"))
                        {
                            // The name between the last '（' and the following '）' is kept. For
                            // example, "无人接听（35）.txt" gives "35）.txt" after the second split and
                            // "35" after the third. A name with no brackets passes through whole,
                            // so "无人接听.txt" yields "拨打任务（无人接听.txt）" plus the stamp.
                            string tempFileName = file.FullName.Split('\\').Last();
                            string tempFileName2 = tempFileName.Split('（').Last();
                            string newFileName = tempFileName2.Split('）').First();
                            // Two source files that produce the same bracket text and share
                            // timeStampString map to the same destination, and the second copy
                            // throws.
                            File.Copy(file.FullName, dirPath + "拨打任务（" + newFileName + "）" + timeStampString + ".txt");
                        }
                    }

                }
                Thread.Sleep(100);
            };
            // Runs on the UI thread and shows the fixed status message and percentage.
            bgw.ProgressChanged += (sender, e) =>
            {
                UI_Label_Info.Content = e.UserState;
                UI_ProgressBar_Loading.Value = e.ProgressPercentage;
            };
            // Chains the next finalize step.
            bgw.RunWorkerCompleted += (sender, e) =>
            {
                finalize_14th_AudioAnalysis();
            };
            bgw.RunWorkerAsync();

        }
    }
}
