/*
 * Declares native entry points and toggles WPF hardware rendering. SHChangeNotify comes from the
 * Windows shell, and the Ogg.dll functions are declared with their names as they stand. The two
 * registry methods write the per-user DisableHWAcceleration value, which WPF reads when it starts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Media.Effects;
using System.Data.SQLite;
using System.Windows.Forms;



namespace AutoCallAssistant
{
    public partial class MainWindow
    {
        /// <summary>
        /// With SetLastError off, Marshal.GetLastWin32Error gives nothing meaningful after this
        /// call.
        /// </summary>
        [DllImport("Shell32.dll", SetLastError = false)]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        [DllImport("Ogg.dll")]
        private static extern void init();

        [DllImport("Ogg.dll")]
        private static extern void destory();

        [DllImport("Ogg.dll")]
        private static extern int getIdx2();

        [DllImport("Ogg.dll")]
        private static extern void decode(byte[] input, int nIdx1);

        // 关闭WPF的硬件加速
        private void DisableHWAcceleration()
        {
            // Opens HKCU\Software for writing; each CreateSubKey makes sure the next OpenSubKey
            // finds its key, even where it never existed.
            RegistryKey graphicsKey = Registry.CurrentUser.OpenSubKey("Software", true);
            graphicsKey.CreateSubKey("Microsoft");
            graphicsKey = graphicsKey.OpenSubKey("Microsoft", true);
            graphicsKey.CreateSubKey("Avalon.Graphics");
            graphicsKey = graphicsKey.OpenSubKey("Avalon.Graphics", true);
            // 1 turns hardware acceleration off for the current user; EnableHWAcceleration writes
            // 0 to the same value.
            graphicsKey.SetValue("DisableHWAcceleration", 1);
            graphicsKey.Close();
        }

        // 开启WPF的硬件加速
        private void EnableHWAcceleration()
        {
            RegistryKey graphicsKey = Registry.CurrentUser.OpenSubKey("Software", true);
            graphicsKey.CreateSubKey("Microsoft");
            graphicsKey = graphicsKey.OpenSubKey("Microsoft", true);
            graphicsKey.CreateSubKey("Avalon.Graphics");
            graphicsKey = graphicsKey.OpenSubKey("Avalon.Graphics", true);
            graphicsKey.SetValue("DisableHWAcceleration", 0);
            graphicsKey.Close();
        }
    }
}
