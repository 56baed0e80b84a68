/*
 * Stand-in for the Windows Script Host object model (IWshRuntimeLibrary), a COM library of the
 * Windows shell that no registry serves and a COM reference builds only on Windows. It holds only
 * the members 047's MsixApp calls to put a shortcut on the desktop: the shortcut's fields are kept
 * here and Save hands them to the host's own WScript.Shell object. Where the host has none (off
 * Windows), creating the shell throws PlatformNotSupportedException, which MsixApp catches and logs.
 */
namespace IWshRuntimeLibrary
{
    using System;

    public interface IWshShortcut
    {
        string TargetPath { get; set; }

        string WorkingDirectory { get; set; }

        string Description { get; set; }

        string IconLocation { get; set; }

        void Save();
    }

    public class WshShell
    {
        private readonly dynamic shell;

        public WshShell()
        {
            Type shellType = OperatingSystem.IsWindows() ? Type.GetTypeFromProgID("WScript.Shell") : null;
            if (shellType == null)
            {
                throw new PlatformNotSupportedException("The Windows Script Host (WScript.Shell) is not on this machine.");
            }

            shell = Activator.CreateInstance(shellType);
        }

        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(shell.CreateShortcut(pathLink));
        }

        private sealed class Shortcut : IWshShortcut
        {
            private readonly dynamic link;

            public Shortcut(dynamic link)
            {
                this.link = link;
            }

            public string TargetPath { get; set; }

            public string WorkingDirectory { get; set; }

            public string Description { get; set; }

            public string IconLocation { get; set; }

            public void Save()
            {
                link.TargetPath = TargetPath;
                link.WorkingDirectory = WorkingDirectory;
                link.Description = Description;
                link.IconLocation = IconLocation;
                link.Save();
            }
        }
    }
}
