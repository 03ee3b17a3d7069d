/*
 * Removes the output of an earlier finalize before a new one runs. Each direct subfolder of
 * backupDirPath is treated as one finalized output. Five known subfolders inside it are emptied
 * through DeleteDirectoryFilesRecursively and removed, then its .txt files are deleted, then the
 * subfolder itself. Afterwards control passes to finalize_4th_BatchesHandler, whether or not
 * backupDirPath existed.
 */
using System;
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
        private void finalize_3rd_DeletedGeneratedFiles()  // 在操作数量很大的文件夹时，建议使用这种方式删除文件。
        {
            this.LockUI();

            // 如果没生成过Backup文件夹，那么这里就会出错。如果是批量化的，那么Backup文件夹是存放这一批共计3个文件夹的总目录。
            if (System.IO.Directory.Exists(backupDirPath) == true)
            {
                System.IO.DirectoryInfo finalize_filePath_1 = new System.IO.DirectoryInfo(backupDirPath);
                // Every subfolder found here is deleted, so backupDirPath must hold nothing but
                // finalized output folders.
                System.IO.DirectoryInfo[] finalize_index_1 = finalize_filePath_1.GetDirectories();  // 搜索整理出来的子文件夹。如果是非批量化的，那么Backup的文件夹下，就只有一个整理出来的文件夹。

                foreach (System.IO.DirectoryInfo item in finalize_index_1)
                {
                    // 需要先清空的目录
                    if (System.IO.Directory.Exists(item.FullName + "\\匹配任务日志") == true)
                    {
                        // Directory.Delete without recursion only succeeds on an empty folder, so
                        // the folder is emptied first.
                        DeleteDirectoryFilesRecursively(item.FullName + "\\匹配任务日志");
                        System.IO.Directory.Delete(item.FullName + "\\匹配任务日志");
                    }

                    if (System.IO.Directory.Exists(item.FullName + "\\单条录音") == true)
                    {
                        DeleteDirectoryFilesRecursively(item.FullName + "\\单条录音");
                        System.IO.Directory.Delete(item.FullName + "\\单条录音");
                    }

                    if (System.IO.Directory.Exists(item.FullName + "\\单条文本") == true)
                    {
                        DeleteDirectoryFilesRecursively(item.FullName + "\\单条文本");
                        System.IO.Directory.Delete(item.FullName + "\\单条文本");
                    }

                    if (System.IO.Directory.Exists(item.FullName + "\\匹配录音文本") == true)
                    {
                        DeleteDirectoryFilesRecursively(item.FullName + "\\匹配录音文本");
                        System.IO.Directory.Delete(item.FullName + "\\匹配录音文本");
                    }

                    if (System.IO.Directory.Exists(item.FullName + "\\匹配录音文本_数据库简略版") == true)
                    {
                        DeleteDirectoryFilesRecursively(item.FullName + "\\匹配录音文本_数据库简略版");
                        System.IO.Directory.Delete(item.FullName + "\\匹配录音文本_数据库简略版");
                    }

                    // 还要删除附属文件
                    string[] arrExtension1 = { ".txt" };
                    foreach (System.IO.FileInfo item2 in item.GetFiles())
                    {
                        foreach (string ext in arrExtension1)
                        {
                            // Lower-cased first, so "a.TXT" matches as well; other file types
                            // stay.
                            if (item2.Extension.ToLower() == ext)
                            {
                                // Clears read-only and similar attributes, which would otherwise
                                // make Delete throw.
                                item2.Attributes = System.IO.FileAttributes.Normal;
                                item2.Delete();
                            }
                        }
                    }

                    item.Attributes = System.IO.FileAttributes.Normal;
                    // Non-recursive: if the folder still holds anything not removed above, this
                    // throws and finalize_4th_BatchesHandler is not reached.
                    item.Delete();
                }
            }

            this.finalize_4th_BatchesHandler();
        }
    }
}
