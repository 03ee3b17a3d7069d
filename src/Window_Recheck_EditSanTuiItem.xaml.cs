/*
 * Edit dialog for one row of the main window's recheck grid. Initialization reads the row at the
 * main window's recheckDataGridSelectedIndex, keeps its order, fills the fields and maps its
 * status text onto a combo box index. Confirm later finds the row again by that order, asks the
 * main window's CheckAndNotifyUser, and writes the edited values back into the row object. The two
 * switches translate between status text and combo index in opposite directions, so both must
 * follow the item order declared in the XAML, where separators take indexes 1 and 10.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AutoCallAssistant {
    /// <summary>
    /// Window_Recheck_EditSanTuiItem.xaml 的交互逻辑
    /// </summary>
    public partial class Window_Recheck_EditSanTuiItem : System.Windows.Window {
        /// <summary>
        /// Order of the row being edited, kept from initialization; Confirm matches rows by this
        /// value rather than by grid position.
        /// </summary>
        int selectedOrder = 0;
        /// <summary>
        /// Field initializers run before the constructor body, so this reference already exists
        /// when Window_Initialized fires inside InitializeComponent; the direct cast throws if the
        /// application's main window is not a MainWindow.
        /// </summary>
        MainWindow appMainWindow = ((MainWindow)(Application.Current.MainWindow));
        public Window_Recheck_EditSanTuiItem() {
            InitializeComponent();
        }

        /// <summary>
        /// Runs during InitializeComponent, so the main window must set
        /// recheckDataGridSelectedIndex to a valid row before constructing this dialog. An
        /// out-of-range index throws, and a row that is not a SanTuiItem leaves currentItem null
        /// and fails on the next line.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e) {
            // Hidden rather than Collapsed keeps the warning's space reserved, so the window's
            // height does not jump when Confirm reveals it.
            UI_StackPanel_Warning.Visibility = System.Windows.Visibility.Hidden;
            SanTuiItem currentItem = appMainWindow.UI_DataGrid_Recheck.Items[appMainWindow.recheckDataGridSelectedIndex] as SanTuiItem;
            selectedOrder = Convert.ToInt32(currentItem.order);
            this.Title = "编辑复查条目 序号: " + currentItem.order;
            UI_Label_Order.Content = "序号: " + currentItem.order;
            UI_TextBox_Alias.Text = currentItem.alias;
            // Both text boxes open read-only and become editable only after a left click, through
            // the PreviewMouseLeftButtonDown handlers below.
            UI_TextBox_Alias.IsReadOnly = true;
            UI_TextBox_MarkOption.Text = currentItem.markOption;
            UI_TextBox_MarkOption.IsReadOnly = true;
            // Maps status text to a combo index, skipping separator slots 1 and 10. "退团" is the
            // seventh entry counting the separator, so it gets index 6, and "退党 ※" follows the
            // second separator at 11. Any text not listed gives -1, meaning no selection, which
            // Confirm refuses until the user picks a status.
            switch (currentItem.sanTuiStatus) {
                case "-": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 0;
                        break;
                    }
                case "退党": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 2;
                        break;
                    }
                case "退党团": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 3;
                        break;
                    }
                case "退党队": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 4;
                        break;
                    }
                case "退党团队": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 5;
                        break;
                    }
                case "退团": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 6;
                        break;
                    }
                case "退团队": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 7;
                        break;
                    }
                case "退队": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 8;
                        break;
                    }
                case "同意三退": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 9;
                        break;
                    }
                case "退党 ※": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 11;
                        break;
                    }
                case "退团 ※": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 12;
                        break;
                    }
                case "退队 ※": {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = 13;
                        break;
                    }
                default: {
                        UI_ComboBox_SanTuiStatus.SelectedIndex = -1;
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs on every way of closing, including the title bar button, which bypasses the Confirm
        /// and Cancel handlers.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            appMainWindow.Focus();
            appMainWindow.editSanTuiItemWindow = null;
        }

        private void UI_Button_Confirm_Click(object sender, RoutedEventArgs e) {
            // Only possible when the row's original status was unrecognized and nothing was
            // chosen; the window stays open with the warning, which the SelectionChanged handler
            // hides again.
            if (UI_ComboBox_SanTuiStatus.SelectedIndex == -1) {
                UI_StackPanel_Warning.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            // Rows are changed in place on the objects the grid holds. If CheckAndNotifyUser
            // returns false, the method returns before any field is written and the dialog stays
            // open.
            foreach (SanTuiItem eachItem in appMainWindow.UI_DataGrid_Recheck.Items) {
                if (eachItem.order == selectedOrder) {
                    if (!appMainWindow.CheckAndNotifyUser(eachItem)) {
                        return;
                    } else {
                        eachItem.alias = UI_TextBox_Alias.Text;
                        eachItem.markOption = UI_TextBox_MarkOption.Text;
                        // Every confirmed edit marks the row as checked, whatever status was
                        // picked.
                        eachItem.checkStatus = "√";
                        // Indexes 2 to 9 store the chosen text with result "有效三退" and leave
                        // finalizeBatchDescription and isFinalizedBeforeComplete as they were.
                        // Indexes 0 and 11 to 13 store "无效三退" and also clear those two fields. For
                        // example, index 7 stores "退团队" with "有效三退".
                        switch (UI_ComboBox_SanTuiStatus.SelectedIndex) {
                            case 0: {
                                    eachItem.sanTuiStatus = "-";
                                    eachItem.userCheckResult = "无效三退";
                                    eachItem.finalizeBatchDescription = String.Empty;
                                    eachItem.isFinalizedBeforeComplete = false;
                                    break;
                                }
                            case 2: {
                                    eachItem.sanTuiStatus = "退党";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 3: {
                                    eachItem.sanTuiStatus = "退党团";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 4: {
                                    eachItem.sanTuiStatus = "退党队";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 5: {
                                    eachItem.sanTuiStatus = "退党团队";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 6: {
                                    eachItem.sanTuiStatus = "退团";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 7: {
                                    eachItem.sanTuiStatus = "退团队";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 8: {
                                    eachItem.sanTuiStatus = "退队";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 9: {
                                    eachItem.sanTuiStatus = "同意三退";
                                    eachItem.userCheckResult = "有效三退";
                                    break;
                                }
                            case 11: {
                                    eachItem.sanTuiStatus = "退党 ※";
                                    // A default note is written only when the note box is empty,
                                    // so text the user typed, already stored above, is kept; with
                                    // an empty box, index 12 stores "退团，没确认。".
                                    if (UI_TextBox_MarkOption.Text == "") {
                                        eachItem.markOption = "退党，没确认。";
                                    }
                                    eachItem.userCheckResult = "无效三退";
                                    eachItem.finalizeBatchDescription = String.Empty;
                                    eachItem.isFinalizedBeforeComplete = false;
                                    break;
                                }
                            case 12: {
                                    eachItem.sanTuiStatus = "退团 ※";
                                    if (UI_TextBox_MarkOption.Text == "") {
                                        eachItem.markOption = "退团，没确认。";
                                    }
                                    eachItem.userCheckResult = "无效三退";
                                    eachItem.finalizeBatchDescription = String.Empty;
                                    eachItem.isFinalizedBeforeComplete = false;
                                    break;
                                }
                            case 13: {
                                    eachItem.sanTuiStatus = "退队 ※";
                                    if (UI_TextBox_MarkOption.Text == "") {
                                        eachItem.markOption = "退队，没确认。";
                                    }
                                    eachItem.userCheckResult = "无效三退";
                                    eachItem.finalizeBatchDescription = String.Empty;
                                    eachItem.isFinalizedBeforeComplete = false;
                                    break;
                                }
                        }
                        // Stops at the first row with a matching order; any later row with the
                        // same order is left untouched.
                        break;
                    }
                }
            }

            // Close raises Closed, which returns focus to the main window, before the main
            // window's reference to this dialog is cleared and the HUD is shown.
            this.Close();
            appMainWindow.editSanTuiItemWindow = null;
            appMainWindow.ShowHUD("修改选定复查条目", "编辑成功");
        }

        /// <summary>
        /// Fields are written to the row only by Confirm, so closing here leaves the row as it was.
        /// </summary>
        private void UI_Button_Cancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
            appMainWindow.editSanTuiItemWindow = null;
        }

        /// <summary>
        /// Once clicked, the box stays editable for the rest of this window's life.
        /// </summary>
        private void UI_TextBox_MarkOption_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            UI_TextBox_MarkOption.IsReadOnly = false;
        }

        private void UI_TextBox_Alias_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            UI_TextBox_Alias.IsReadOnly = false;
        }

        /// <summary>
        /// Any selection change, including the one made during initialization, hides the warning.
        /// </summary>
        private void UI_ComboBox_SanTuiStatus_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            UI_StackPanel_Warning.Visibility = System.Windows.Visibility.Hidden;
        }

    }
}
