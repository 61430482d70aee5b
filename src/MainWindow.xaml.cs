/*
 * A five-page WPF installer wizard that extracts an embedded archive into a chosen folder, creates
 * shortcuts and registers an uninstall entry. The path page's Next button fixes the static path
 * and starts MyInstall on a worker thread; that thread writes and decompresses the archive,
 * updates the progress bar and labels through the dispatcher, and ends by switching to the finish
 * page. The static desk, run and path fields, plus percent, are the state shared between the UI
 * thread and that worker. Minimizing hides the window to a tray icon, where a timer reports
 * progress in a balloon. Closing during the install suspends the worker, and on confirmation
 * ExitInstall aborts it and removes everything installed.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using CompressProject;
using IWshRuntimeLibrary;
using Install.Properties;
using Microsoft.Win32;
using UserInstall;
using System.Windows.Forms;
using File = System.IO.File;

#endregion

namespace Install
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
  
    public partial class MainWindow
    {
        /// <summary>
        /// Set only by btnNext2_Click; btnClose_Click and ExitInstall read its state, so they
        /// assume that button has already run.
        /// </summary>
        Thread installThread;
      
        /// <summary>
        /// Written on the UI thread before the install thread starts, then read by it and the
        /// static shortcut helpers.
        /// </summary>
        static bool desk = false, run = false;
        static string path = "";
        /// <summary>
        /// Written by the install thread and read by dTimer_Tick for the balloon text.
        /// </summary>
        int percent = 0;
        public MainWindow()
        {
            InitializeComponent();
            InitialTray();
           
        }
        /// <summary>
        /// Created in the field initializer on the UI thread, so it is bound to that thread's
        /// dispatcher.
        /// </summary>
        DispatcherTimer picTimer = new DispatcherTimer();// 不显示计时器 
        /// <summary>
        /// Step of the three-image animation; picTimer_Tick keeps it in 1..3.
        /// </summary>
        int picStep = 1;
        #region 窗体的操作事件
        /// <summary>
        /// Forces the window visible, restored and topmost on load, then bolds the step label for
        /// the first page.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            Visibility = Visibility.Visible;
            Activate();
            Show();
            WindowState = WindowState.Normal;
            this.Topmost = true;
            choosecolor();
        }
        public void choosecolor()
        {
            // Wrapped in Dispatcher.Invoke so the install thread can call it too. Labels lab1..lab5
            // match tab indexes 0..4, so renaming a label makes FindName return null.
            this.Dispatcher.Invoke(new Action(() =>
            {

                for (int i = 1; i < 6; i++)
                {
                    System.Windows.Controls.Label lb = this.FindName("lab" + i) as System.Windows.Controls.Label;
                    lb.Dispatcher.Invoke(new Action(() =>
                    {
                        lb.FontWeight = FontWeights.Normal;
                    }));
                }
                System.Windows.Controls.Label lab = this.FindName("lab" + (tabControl1.SelectedIndex + 1)) as System.Windows.Controls.Label;
                lab.Dispatcher.Invoke(new Action(() =>
                {
                    lab.FontWeight = FontWeights.Bold;
                }));
            }));
        }
        //页面
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, because DragMove throws unless the left button
            // is pressed.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        //下一步
        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabPage2;
            choosecolor();
        }

        //上一步1
        private void btnPre1_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabPage1;
            choosecolor();
        }
        //下一步1
        private void btnNext1_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and Convert.ToBoolean turns a null into false. The
            // values are copied into statics here, before the install thread starts, so later
            // checkbox changes do not reach it.
            desk = Convert.ToBoolean(cbDesk.IsChecked);
            run = Convert.ToBoolean(cbRun.IsChecked);
            tabControl1.SelectedItem = tabPage3;
            choosecolor();
        }

        //取消
        private void btnCancle1_Click(object sender, RoutedEventArgs e)
        {
            DeleteSetupFile.CheckDelete();
            Close();
        }

        //上一步2
        private void btnPre2_Click(object sender, RoutedEventArgs e)
        {
            tabControl1.SelectedItem = tabPage2;
            choosecolor();
        }

        //下一步2
        private void btnNext2_Click(object sender, RoutedEventArgs e)
        {
            // An empty box does nothing. A box holding only spaces passes this test.
            if (txtPath.Text == "")
                return;
            // Appends a ybls subfolder unless the text already contains that substring anywhere.
            // "D:\Apps" becomes "D:\Apps\ybls", while "C:\ybls" and "D:\ybls2" are kept as they
            // are.
            if (!txtPath.Text.Contains("ybls"))
            {
                txtPath.Text = txtPath.Text + "\\ybls";
            }
            path = txtPath.Text.Trim();
            // Creates every missing folder along the path, and does nothing if the folder already
            // exists.
            Directory.CreateDirectory(path);
            tabControl1.SelectedItem = tabPage4;
            choosecolor();
            // A new Thread is a foreground thread by default, so it keeps the process alive after
            // the window closes until it finishes or is aborted.
            installThread = new Thread(MyInstall);
            installThread.Start();
        }

        //取消2
        private void btnCancle2_Click(object sender, RoutedEventArgs e)
        {
            DeleteSetupFile.CheckDelete();
            Close();
        }


        //浏览文件路径
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // With the new-folder button hidden the user must pick an existing folder. Cancelling
            // leaves txtPath unchanged.
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.Description = "选择你要设置的文件夹或目录 ";
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtPath.Text = folderBrowserDialog.SelectedPath;
            }
            folderBrowserDialog.Dispose();
        }

        private void MyInstall()
        {
            // picTimer was built on the UI thread in the field initializer, so its Tick runs there
            // even though Start is called from the install thread. MyInstall runs once per install,
            // so the handler is attached once.
            picTimer.Tick += picTimer_Tick;					// 在计时器到期的每一时间间隔都进行调用 
            picTimer.Interval = new TimeSpan(0, 0, 3);	// 时间间隔为3秒 
            picTimer.Start();

            lblInfo.Dispatcher.Invoke(new Action(() =>
            {
                lblInfo.Content = "正在安装软件,请稍后...";
            }));
            // The embedded resource is written to disk first, because the decompressor is given
            // the folder and the file name rather than the bytes.
            File.WriteAllBytes(path + "/Setup.gzip", Properties.Resources.Setup);
            var result = GZip.Decompress(path, path, "Setup.gzip");
            prb.Dispatcher.Invoke(new Action(() =>
            {
                prb.Maximum = result.FileCount;
            }));

            // Counts from 1 so the bar reaches Maximum on the last item. The loop runs after
            // decompression is done, so it only steps through the result's list to show progress.
            int i = 1;
            foreach (var item in result.Files)
            {
                prb.Dispatcher.Invoke(new Action(() =>
                {
                    // Dispatcher.Invoke blocks until the lambda runs, so the captured i is read
                    // before the i++ below.
                    prb.Value = i;
                }));
                // 当前文件名
                lblInfo.Dispatcher.Invoke(new Action(() =>
                {
                    lblInfo.Content = string.Format("正在安装软件:{0}", item.Folder);
                }));
                Thread.Sleep(100);
                i++;

                // After the increment, i - 1 is the number of items shown, and integer division
                // floors the result. With FileCount 4 the values are 25, 50, 75 and 100. With
                // FileCount 0 the loop body never runs, so there is no division by zero.
                percent = (i - 1) * 100 / result.FileCount;
            }

            // The archive is deleted only after every listed item has been stepped through.
            File.Delete(path + "/Setup.gzip");
            if (desk)
            {
                lblInfo.Dispatcher.Invoke(new Action(() =>
                {
                    lblInfo.Content = "正在安装软件:创建桌面快捷方式";
                }));
                CreateDesktopLnk();
                Thread.Sleep(300);
            }
            if (run)
            {
                lblInfo.Dispatcher.Invoke(new Action(() =>
                {
                    lblInfo.Content = "正在安装软件:创建快速启动栏快捷方式";
                }));
                CreateQuickLaunchLnk();
                Thread.Sleep(300);
            }
            lblInfo.Dispatcher.Invoke(new Action(() =>
            {
                lblInfo.Content = "正在安装软件:创建快捷方式";
            }));
            // The Start Menu shortcuts and the uninstall registration below are made whatever the
            // checkboxes say.
            CreateProgramLnk();
            Thread.Sleep(300);
            lblInfo.Dispatcher.Invoke(new Action(() =>
            {
                lblInfo.Content = "正在安装软件:创建程序";
            }));
            CreateProgram();

            DeleteSetupFile.CheckDelete();
            Thread.Sleep(300);
            // Runs on the install thread, where CheckAccess is false, so showFinish is called
            // directly. That works because showFinish and choosecolor marshal their own control
            // access.
            returnCB(showFinish);
        }

        /// <summary>
        /// Cycles the three images: step 1 shows image2, step 2 shows image3, and step 3 shows
        /// image1 and resets to 0 so the ++ brings it back to 1. At 3 seconds per tick, a full
        /// cycle takes 9 seconds.
        /// </summary>
        void picTimer_Tick(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (picStep == 1)
                    {
                        image1.Visibility = System.Windows.Visibility.Hidden;
                        image2.Visibility = System.Windows.Visibility.Visible;
                        image3.Visibility = System.Windows.Visibility.Hidden;
                    }
                if (picStep == 2)
                    {
                        image1.Visibility = System.Windows.Visibility.Hidden;
                        image2.Visibility = System.Windows.Visibility.Hidden;
                        image3.Visibility = System.Windows.Visibility.Visible;
                    }
                if (picStep == 3)
                    {
                        image1.Visibility = System.Windows.Visibility.Visible;
                        image2.Visibility = System.Windows.Visibility.Hidden;
                        image3.Visibility = System.Windows.Visibility.Hidden;
                        picStep = 0;
                    }
                    picStep++;
                
            }));
        }
        //创建快捷方式
        private static void CreateLnk(string lnkPath, bool mainProgram = true)
        {
            // An existing shortcut file is left untouched, so running the installer again does not
            // change its target or icon.
            if (!File.Exists(lnkPath))
            {
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(lnkPath);
                if (mainProgram)
                    shortcut.TargetPath = path + "/huadaoyibao.exe";
                else
                    shortcut.TargetPath = path + "/UnInstall.exe";
                // 1 is the Windows Script Host value for a normal window.
                shortcut.WindowStyle = 1;
                // The description is the entry assembly's name with its version appended directly,
                // with no separator.
                string proName = Assembly.GetEntryAssembly().GetName().Name;
                string proVer = Assembly.GetEntryAssembly().GetName().Version.ToString();
                shortcut.Description = proName + proVer;
                if (mainProgram)
                {
                    shortcut.IconLocation = path + "/huadaoyibao.exe";
                    // This assignment replaces the one above, so the shortcut's icon comes from
                    // the .ico file in the install folder.
                    shortcut.IconLocation = path + "/1.ico";
                }
                else
                {
                    shortcut.IconLocation = path + "/UnInstall.exe";
                    shortcut.IconLocation = path + "/2.ico";
                }
                // The working directory is the install folder, so the program starts there and
                // relative paths resolve against it.
                shortcut.WorkingDirectory = path;
                shortcut.Save();
            }
        }


        //创建桌面快捷方式
        private static void CreateDesktopLnk()
        {
            //创建快捷方式
            string deskLnk = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "//医保理算助手.lnk";
            // Uses the default mainProgram = true, so it points at the main executable.
            CreateLnk(deskLnk);
        }

        //创建快速启动栏快捷方式
        private static void CreateQuickLaunchLnk()
        {
            //创建快捷方式
            string quickLaunchLnk = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + "\\Microsoft\\Internet Explorer\\Quick Launch\\"
                + "医保理算助手.lnk";
            CreateLnk(quickLaunchLnk);
        }

        //创建快捷方式
        private static void CreateProgramLnk()
        {
            //发布到开始菜单 
            string startMenuDir = System.Environment.GetFolderPath(Environment.SpecialFolder.StartMenu)
                + "\\程序\\" + "医保理算助手";
            // The subfolder is created first because Save writes into it.
            if (!Directory.Exists(startMenuDir)) Directory.CreateDirectory(startMenuDir);
            CreateLnk(startMenuDir + "/" + "医保理算助手.lnk");
            // The second shortcut passes false, so it targets the uninstaller with the second
            // icon.
            CreateLnk(startMenuDir + "/" + "卸载医保理算助手.lnk", false);
        }

        //新建卸载程序
        private static void CreateProgram()
        {
            // Writes the entry under HKLM's Uninstall key that Windows lists among installed
            // programs. Writing to HKLM needs administrator rights.
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey uninstallKey = localMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true);
            // CreateSubKey opens the key if it already exists, so a repeat install overwrites
            // these values.
            RegistryKey key = uninstallKey.CreateSubKey("医保理算助手");
            key.SetValue("DisplayName", "医保理算助手");
            key.SetValue("Publisher", "样例软件");
            key.SetValue("DisplayIcon", path + "/1.ico");
            // UninstallString is the command Windows runs to remove the program. It points at
            // UnInstall.exe in the install folder.
            key.SetValue("UninstallString", path + "\\UnInstall.exe");
            key.Close();
            uninstallKey.Close();
            localMachine.Close();
        }


        private static void AutomaticRun()
        {
            RegistryKey runKey = Registry.LocalMachine.OpenSubKey(@"\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            // If opening the key returns null, it is created, so SetValue always has a key to
            // write to.
            if (runKey == null)
            {
                runKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
            }
            // Values under the Run key are started at logon, so this makes the main executable
            // start with Windows for every user.
            runKey.SetValue("医保理算助手", path+@"\huadaoyibao.exe");
            runKey.Close();
        }
        /// <summary>
        /// Stores the same choice in the installed UserConfig.xml. The file must already exist in
        /// the install folder and have an AutoStar element under its root.
        /// </summary>
        private void UpdateAutoStar()
        {
            string configUserPath = path + @"\UserConfig.xml";//配置文件中日志路径

            XDocument config = XDocument.Load(configUserPath);
            XElement root = config.Root;
            XElement autoStar = root.Element("AutoStar");
            // An unset (null) checkbox counts as unchecked and writes "False".
            if (chOpenRun.IsChecked == true)
            {
                autoStar.Value = "True";
            }
            else{
                autoStar.Value = "False";
            }
            config.Save(configUserPath);

        }
        #endregion





        //开机启动
        private void button9_Click(object sender, RoutedEventArgs e)
        {
            // The Run-key entry is only added, never removed. The config flag is written in both
            // cases.
            if (chOpenRun.IsChecked == true)
                AutomaticRun();
            UpdateAutoStar();
            DeleteSetupFile.CheckDelete();
            // Only a successful HTTP check leads to the favorites shortcut; AddToFavorites calls
            // Application.Exit on failure.
            if (checkBox3.IsChecked == true)
            {
                AddToFavorites("http://www.vendor.example/", "样例软件", null);//添加到收藏夹
            }
          
             // Asks msiexec to quietly uninstall the product with this fixed product code, without
             // waiting for it, before the window closes.
             Process.Start("msiexec", "/uninstall {42D0D92B-FF43-4EDA-9F6B-1F555F850D20} /quiet");
            //正常退出
            Close();
        }

        //点X退出
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // On the progress page the worker may still be running, so closing is confirmed first.
            // On every other page no worker is active, so it cleans up and closes at once.
            if (tabControl1.SelectedItem == tabPage4)
            {
                //进度条不会关闭
                // Also while the install thread sleeps or waits on the dispatcher; it stops when it
                // wakes.
                if (installThread.IsAlive)
                    installThread.Suspend();
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("正在安装程序，退出将无法正确安装,是否还要继续停止？",
                "提示", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (result == System.Windows.MessageBoxResult.No)
                {
                    // Resume only what was suspended above, or is still to suspend when it
                    // wakes. Resume on a thread that is neither throws.
                    if ((installThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                        installThread.Resume();
                }
                else
                {
                    // On Yes, ExitInstall aborts the worker, removes what was installed and closes
                    // the window itself.
                    ExitInstall();
                    Process.Start("msiexec", "/uninstall {42D0D92B-FF43-4EDA-9F6B-1F555F850D20} /quiet");
                   
                }
            }
            else
            {
                DeleteSetupFile.CheckDelete();
                Process.Start("msiexec", "/uninstall {42D0D92B-FF43-4EDA-9F6B-1F555F850D20} /quiet");
                Close();  
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing raises StateChanged, and SysTray_StateChanged then hides the window to
            // the tray.
            WindowState = WindowState.Minimized;
        }


        #region  托盘
        /// <summary>
        /// Created in the constructor through InitialTray and hidden in Window_Closed, so the tray
        /// icon stays visible for the window's whole life.
        /// </summary>
        NotifyIcon notifyIcon = null;  //三、托盘图标
        //初始化系统托盘
        private void InitialTray()
        {
            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            this.notifyIcon.Text = "医保理算助手";
            this.notifyIcon.Icon = Properties.Resources._1;
            this.notifyIcon.Visible = true;
            // A left click toggles the window; other buttons are ignored.
            this.notifyIcon.MouseClick += notifyIcon_MouseClick;  //鼠标点击响应事件
            //窗口状态改变时触发
            this.StateChanged += SysTray_StateChanged;
        }
        //鼠标点击响应事件
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (e.Button == System.Windows.Forms.MouseButtons.Left)  //鼠标左键按下
            {
                // Hidden goes to visible and restored, and anything else goes to hidden, so each
                // left click flips the state.
                if (this.Visibility == System.Windows.Visibility.Visible)
                {
                    this.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                    Activate();
                    Show();
                    WindowState = WindowState.Normal;
                }
            }

        }



        //窗口状态改变时触发
        private void SysTray_StateChanged(object sender, EventArgs e)
        {
            // Only minimizing is handled: the window is hidden and reached again through the tray
            // icon.
            if (WindowState == System.Windows.WindowState.Minimized)
            {
                if (tabControl1.SelectedItem == tabPage4)
                {
                    //提示显示计时器 
                   dTimer.Tick -= dTimer_Tick;					// 先移除，每次最小化只挂接一次
                   dTimer.Tick += dTimer_Tick;					// 在计时器到期的每一时间间隔都进行调用 
                    // On the progress page the balloon shows the new percent every second until
                    // dTimer_Tick sees the finish page.
                    dTimer.Interval = new TimeSpan(0, 0, 1);	// 时间间隔为1秒 
                    dTimer.Start();
                }
                else
                {
                    // On other pages a single balloon is shown for 2000 ms.
                    notifyIcon.BalloonTipText = "正在安装程序,点击图标打开安装界面";
                    notifyIcon.ShowBalloonTip(2000);
                }
                
                this.Visibility = System.Windows.Visibility.Hidden;

               
            }

        }

        /// <summary>
        /// Only started from SysTray_StateChanged, and only while the progress page is showing.
        /// </summary>
        DispatcherTimer dTimer = new DispatcherTimer();// 不显示提示窗体
        /// <summary>
        /// Runs on the UI thread, because the timer was created there. It reads percent as last
        /// written by the install thread; with percent 40 the balloon shows 40%.
        /// </summary>
        void dTimer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                notifyIcon.BalloonTipText = "正在安装程序..."+"已完成"+percent+"%";
            notifyIcon.ShowBalloonTip(2000);
            }));
            // The install thread selects tabPage5 in showFinish, so both timers stop and the
            // window comes back once the install is done.
            if (tabControl1.SelectedItem == tabPage5)
            {
                picTimer.Stop();
                dTimer.Stop();
            this.Visibility = System.Windows.Visibility.Visible;
                    Activate();
                    Show();
                    WindowState = WindowState.Normal;
            }          
        }

        #endregion  

        #region  退出


        public void ExitInstall()
        {
            // Abort on a suspended thread raises ThreadStateException, so it is resumed first. The
            // flag test matches Suspended, or a suspend still pending, combined with other bits.
            if ((installThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                installThread.Resume();
            // Abort raises ThreadAbortException on the worker, which stops MyInstall wherever it
            // is.
            installThread.Abort();
            RegistryKey localMachine = Registry.LocalMachine;
            RegistryKey uninstallKey = localMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true);
            // The registry entry is only removed if CreateProgram already got that far.
            if (uninstallKey.OpenSubKey("医保理算助手") != null)
            {
                // Runs on the UI thread, called from btnClose_Click, so the controls are set
                // directly without the dispatcher.
                lblInfo.Content = "正在卸载程序:移除注册表信息";
                prb.Value = 80;
               uninstallKey.DeleteSubKeyTree("医保理算助手");
                Thread.Sleep(300);
            }
            uninstallKey.Close();
            localMachine.Close();

            //开始运行菜单中的快捷方式 
            string startMenuLnk = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) +
                       "\\程序\\" + "医保理算助手" + "\\" + "医保理算助手.lnk";
            string unInstallLnk = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) +
                      "\\程序\\" + "医保理算助手" + "\\" + "卸载医保理算助手.lnk";
            if (File.Exists(startMenuLnk))
            {
                lblInfo.Content = "正在卸载程序:删除开始菜单中的快捷方式";
                prb.Value = 70;
                File.Delete(startMenuLnk);
                // The uninstall shortcut is only deleted when the main one exists, since both are
                // made together in CreateProgramLnk.
                File.Delete(unInstallLnk);
                Thread.Sleep(300);
            }
            // Deletes the Start Menu subfolder recursively, which also takes any shortcuts left
            // behind by the checks above.
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) +
                  "\\程序\\" + "医保理算助手" + "\\"))
            {
                Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) +
               "\\程序\\" + "医保理算助手" + "\\",true);
            }
            //删除快速启动栏的快捷方式
            string quickLaunchLnk = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                   + "\\Microsoft\\Internet Explorer\\Quick Launch\\"
                   + "医保理算助手.lnk";
            if (File.Exists(quickLaunchLnk))
            {
                lblInfo.Content = "正在卸载程序:删除快速启动栏的快捷方式";
                prb.Value = 60;
                File.Delete(quickLaunchLnk);
                Thread.Sleep(300);
            }
            //删除桌面快捷方式快捷方式
            string deskLnk = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "//医保理算助手.lnk";
            if (File.Exists(deskLnk))
            {
                lblInfo.Content = "正在卸载程序:删除桌面的快捷方式";
                prb.Value = 50;
                File.Delete(deskLnk);
                Thread.Sleep(300);
            }

            // Lists the top level of the install folder once. The bar's Maximum is the file count
            // plus the folder count, and i runs across both loops.
            FileInfo[] lstFile = (new DirectoryInfo(path)).GetFiles();
            DirectoryInfo[] lstDir = (new DirectoryInfo(path)).GetDirectories();
            prb.Maximum = lstDir.Length + lstFile.Length;
            int i = 1;
            foreach (FileInfo fileitem in lstFile)
            {
                prb.Value = i;
                lblInfo.Content = string.Format("正在卸载程序:{0}", fileitem.Name);
                // Files whose full path contains UnInstall.exe are skipped here; every subfolder
                // is deleted recursively in the next loop.
                if (!fileitem.FullName.Contains("UnInstall.exe"))
                    File.Delete(fileitem.FullName);
                i++;
            }
            foreach (DirectoryInfo diritem in lstDir)
            {
                prb.Value = i;
                lblInfo.Content = string.Format("正在卸载程序:{0}", diritem.Name);
                diritem.Delete(true);
                i++;
            }
            // path was set from this same trimmed text in btnNext2_Click, so this removes the
            // install folder itself, including what the loops kept.
            string setup_path = txtPath.Text.Trim();
            if (Directory.Exists(setup_path))
            {
                Directory.Delete(setup_path, true);
            }
        
            DeleteSetupFile.CheckDelete();
            //正常退出
            Close();
        }
        #endregion

        /// <summary>
        /// Selecting tabPage5 is the signal dTimer_Tick waits for to restore the window.
        /// </summary>
        private void showFinish()
        {
            tabControl1.Dispatcher.Invoke(new Action(() =>
            {
                tabControl1.SelectedItem = tabPage5;
            }));
            choosecolor();
        }

        #region 跨线程修改控件属性   
        private delegate void returnStrDelegate();
        /// <summary>
        /// On the UI thread, Dispatcher.Invoke runs the delegate synchronously in place. On any
        /// other thread the delegate is called directly, so it must marshal its own control access.
        /// </summary>
        private void returnCB(returnStrDelegate myDelegate)
        {
            if (Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(myDelegate);
            }
            else
            {
                myDelegate();
            }
        }
        #endregion
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            btnClose_Click(sender, e);
        }

        /// <summary>
        /// Hides the window and then minimizes it, so StateChanged starts the progress balloons
        /// while the install runs in the background.
        /// </summary>
        private void btn_houtai_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            WindowState = WindowState.Minimized;
        }


        /// <summary>
        /// Checks first that the URL answers a GET with 200 within the 10-second timeout.
        /// GetResponse throws for error status codes, so those go to the outer catch. Any failure
        /// calls WinForms Application.Exit instead of returning an error.
        /// </summary>
        protected void AddToFavorites(string url, string saveName, string folderName)
        {
            //首先验证Url地址是否有效或能否访问，建立一个连接并判断返回的状态信息
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(url));
            req.Method = "GET";
            req.Timeout = 10000;
            try
            {
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    //创建收藏夹路径
                    string strFavorites = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
                    string strFavPath = strFavorites;
                    // A null or empty folderName keeps the Favorites root. A non-empty one has its
                    // subfolder created if missing.
                    if (!string.IsNullOrEmpty(folderName))
                    {
                        strFavPath = strFavPath + "/" + folderName;
                        if (!Directory.Exists(strFavPath))
                            Directory.CreateDirectory(strFavPath);
                    }

                    //执行创建
                    WshShell shell = new WshShellClass();
                    IWshShortcut favUrlLnk = null;
                    try
                    {
                        favUrlLnk = shell.CreateShortcut(strFavorites + "/" + saveName + ".lnk") as IWshShortcut;
                        favUrlLnk.TargetPath = url;
                        favUrlLnk.Save();
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.Application.Exit();
                    }
                }
                else
                {
                    System.Windows.Forms.Application.Exit();
                }
                response.Close();
            }
            catch (Exception)
            {
                System.Windows.Forms.Application.Exit();
            }
        }
        private void Window_Closed(object sender, EventArgs e)//当窗体关闭时dispose图标
        {
            // Hiding the NotifyIcon removes it from the tray when the window closes; otherwise it
            // could stay there after the process ends.
            notifyIcon.Visible = false;
        }

        private void lab_moren_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The default path already contains ybls, so btnNext2_Click uses it without appending
            // a subfolder.
            txtPath.Text = "C:\\ybls";
        }
    }
}
