// Stand-in for Windows Script Host's COM library (IWshRuntimeLibrary), which cannot be loaded
// here. It keeps only the members the installer calls. Save() writes the shortcut as plain
// text, one Name=value line per property, not as a binary .lnk file.

using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        // 返回该路径的快捷方式
        public object CreateShortcut(string pathLink)
        {
            return new IWshShortcut(pathLink);
        }
    }

    public class WshShellClass : WshShell
    {
    }

    // An interface in the COM library; a class here, so no second type is needed.
    public class IWshShortcut
    {
        private readonly string fullName;

        internal IWshShortcut(string pathLink)
        {
            fullName = pathLink;
        }

        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }
        public string WorkingDirectory { get; set; }

        // 写入快捷方式文件
        public void Save()
        {
            File.WriteAllLines(fullName, new[]
            {
                "TargetPath=" + TargetPath,
                "WindowStyle=" + WindowStyle,
                "Description=" + Description,
                "IconLocation=" + IconLocation,
                "WorkingDirectory=" + WorkingDirectory
            });
        }
    }
}
