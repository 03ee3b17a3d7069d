/*
 * Removes the generated subfolders and .txt files from backupDirPath itself, one level only,
 * unlike the finalize clean-up, which walks its subfolders. The folder itself and any other files
 * stay, and no further step is called from here.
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
        private void backup_2nd_DeletedBackupedFiles()  // 在操作数量很大的文件夹时，建议使用这种方式删除文件。
        {
            this.LockUI();

            // 如果没生成过Backup文件夹，那么这里就会出错。如果是批量化的，那么Backup文件夹是存放这一批共计3个文件夹的总目录。
            if (System.IO.Directory.Exists(backupDirPath) == true)
            {
                // 需要先清空的目录
                if (System.IO.Directory.Exists(backupDirPath + "匹配任务日志") == true)
                {
                    // Names are appended with no separator, so backupDirPath must end in a
                    // backslash; without one, these checks look for sibling folders whose names
                    // start with the backup folder's name and find nothing.
                    DeleteDirectoryFilesRecursively(backupDirPath + "匹配任务日志");
                    // Emptied first, because non-recursive Directory.Delete fails on a folder that
                    // still has contents.
                    System.IO.Directory.Delete(backupDirPath + "匹配任务日志");
                }

                if (System.IO.Directory.Exists(backupDirPath + "单条录音") == true)
                {
                    DeleteDirectoryFilesRecursively(backupDirPath + "单条录音");
                    System.IO.Directory.Delete(backupDirPath + "单条录音");
                }

                if (System.IO.Directory.Exists(backupDirPath + "单条文本") == true)
                {
                    DeleteDirectoryFilesRecursively(backupDirPath + "单条文本");
                    System.IO.Directory.Delete(backupDirPath + "单条文本");
                }

                if (System.IO.Directory.Exists(backupDirPath + "匹配录音文本") == true)
                {
                    DeleteDirectoryFilesRecursively(backupDirPath + "匹配录音文本");
                    System.IO.Directory.Delete(backupDirPath + "匹配录音文本");
                }

                if (System.IO.Directory.Exists(backupDirPath + "匹配录音文本_数据库简略版") == true)
                {
                    DeleteDirectoryFilesRecursively(backupDirPath + "匹配录音文本_数据库简略版");
                    System.IO.Directory.Delete(backupDirPath + "匹配录音文本_数据库简略版");
                }

                // 还要删除附属文件
                string[] arrExtension1 = { ".txt" };
                System.IO.DirectoryInfo index3 = new System.IO.DirectoryInfo(backupDirPath);
                foreach (System.IO.FileInfo item in index3.GetFiles())
                {
                    foreach (string ext in arrExtension1)
                    {
                        // Lower-cased, so .txt files in any letter case are removed; other files
                        // at this level stay.
                        if (item.Extension.ToLower() == ext)
                        {
                            // Attributes are set to Normal so that a read-only file can still be
                            // deleted.
                            item.Attributes = System.IO.FileAttributes.Normal;
                            item.Delete();
                        }
                    }
                }
            }
        }

        // 逐个删除目录及其子目录中的文件，再删除已清空的子目录。
        private void DeleteDirectoryFilesRecursively(string dirPath)
        {
            foreach (string filePath in System.IO.Directory.GetFiles(dirPath))
            {
                System.IO.File.SetAttributes(filePath, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(filePath);
            }
            foreach (string subDirPath in System.IO.Directory.GetDirectories(dirPath))
            {
                DeleteDirectoryFilesRecursively(subDirPath);
                System.IO.Directory.Delete(subDirPath);
            }
        }
    }
}
