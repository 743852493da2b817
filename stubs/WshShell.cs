// Stand-in for the Windows Script Host's COM class WshShell, which this machine lacks (no COM here).
// CreateShortcut gives a shortcut whose Save() writes a small text file at FullName naming its
// TargetPath, WorkingDirectory and Description.
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; private set; }
        public string Description { get; set; }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            File.WriteAllText(FullName, "TargetPath=" + TargetPath + "\nWorkingDirectory=" + WorkingDirectory + "\nDescription=" + Description + "\n");
        }
    }
}
