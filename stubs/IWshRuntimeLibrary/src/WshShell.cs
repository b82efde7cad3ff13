// Stand-in for the Windows Script Host shell object (IWshRuntimeLibrary.WshShell): Windows shell
// shortcuts (.lnk) don't exist on Linux, so a shortcut is saved as a text file holding its target
// path.
namespace IWshRuntimeLibrary
{
    using System;
    using System.IO;

    public interface WshShell
    {
        /// <summary>Returns an <see cref="IWshShortcut"/> for the given .lnk path; nothing is written until Save.</summary>
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public virtual object CreateShortcut(string PathLink)
        {
            if (string.IsNullOrEmpty(PathLink))
            {
                throw new ArgumentException("PathLink");
            }

            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut
    {
        string FullName { get; }

        string TargetPath { get; set; }

        int WindowStyle { get; set; }

        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            this.FullName = fullName;
            this.WindowStyle = 1;
        }

        public string FullName { get; private set; }

        public string TargetPath { get; set; }

        public int WindowStyle { get; set; }

        /// <summary>Writes the shortcut file: its first line is the target path.</summary>
        public void Save()
        {
            File.WriteAllText(this.FullName, (this.TargetPath ?? string.Empty) + Environment.NewLine);
        }
    }
}
