using System.Diagnostics;
using System.IO;

namespace UserInstall
{
    public static class DeleteSetupFile
    {
        // 退出后删除安装程序自身
        public static void CheckDelete()
        {
            string setupFile = Process.GetCurrentProcess().MainModule.FileName;
            if (File.Exists(setupFile))
            {
                // A running file cannot delete itself: a hidden cmd waits for this process to end.
                ProcessStartInfo info = new ProcessStartInfo("cmd.exe",
                    "/c timeout /t 3 /nobreak > nul & del /f /q \"" + setupFile + "\"");
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.UseShellExecute = false;
                Process.Start(info);
            }
        }
    }
}
