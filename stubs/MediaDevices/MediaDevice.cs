/*
 * Stand-in for the MediaDevices library (phones and cameras reached over MTP through Windows Portable
 * Devices; not served here), written from the calls of 006 (Belridor.Gulliver.UsbCommunicationFramework).
 * A device keeps its storage in a folder: every subfolder of the folder that the environment variable
 * MTP_DEVICES_FOLDER names is one device plugged in (none when it is unset), and every subfolder of a
 * device is one of its storages ("Internal storage", "SD card"). Device paths are taken from the device's
 * folder, with either separator and with or without a leading one. A device must be connected before its
 * files are used, and connecting to a device whose folder is gone fails as a device call does.
 */
using System.Runtime.InteropServices;

namespace MediaDevices
{
    public class MediaDevice
    {
        private readonly string folder;
        private bool isConnected;

        private MediaDevice(string folder)
        {
            this.folder = folder;
        }

        public string DeviceId => folder;

        public string FriendlyName => Path.GetFileName(folder);

        public string Description => Path.GetFileName(folder);

        public static IEnumerable<MediaDevice> GetDevices()
        {
            var devicesFolder = Environment.GetEnvironmentVariable("MTP_DEVICES_FOLDER");
            if (string.IsNullOrEmpty(devicesFolder) || !Directory.Exists(devicesFolder))
            {
                return Enumerable.Empty<MediaDevice>();
            }

            return Directory.GetDirectories(devicesFolder).Select(deviceFolder => new MediaDevice(deviceFolder)).ToList();
        }

        public void Connect()
        {
            if (!Directory.Exists(folder))
            {
                throw new COMException(string.Format("The device {0} is not attached.", FriendlyName));
            }

            isConnected = true;
        }

        public void Disconnect()
        {
            isConnected = false;
        }

        public MediaDirectoryInfo GetRootDirectory()
        {
            return GetDirectoryInfo(@"\");
        }

        public MediaDirectoryInfo GetDirectoryInfo(string path)
        {
            return new MediaDirectoryInfo(this, ToDevicePath(path));
        }

        /// <summary>The device paths of the folders in a folder; throws DirectoryNotFoundException when it is absent.</summary>
        public string[] GetDirectories(string path)
        {
            var localPath = ToLocalPath(path);
            if (!Directory.Exists(localPath))
            {
                throw new DirectoryNotFoundException(string.Format("{0} is not on the device.", path));
            }

            return Directory.GetDirectories(localPath).Select(ToDevicePathOf).ToArray();
        }

        public bool FileExists(string path)
        {
            return File.Exists(ToLocalPath(path));
        }

        public void DeleteFile(string path)
        {
            File.Delete(ToLocalPath(path));
        }

        /// <summary>Writes a new file on the device; its folder must exist and the file must not.</summary>
        public void UploadFile(Stream source, string path)
        {
            using var target = new FileStream(ToLocalPath(path), FileMode.CreateNew);
            source.CopyTo(target);
        }

        public void DownloadFile(string path, Stream target)
        {
            using var source = File.OpenRead(ToLocalPath(path));
            source.CopyTo(target);
        }

        /// <summary>Where a device path stands in the device's folder.</summary>
        internal string ToLocalPath(string path)
        {
            if (!isConnected)
            {
                throw new COMException(string.Format("The device {0} is not connected.", FriendlyName));
            }

            return Path.Combine(new[] { folder }.Concat(path.Split('\\', '/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        internal string ToDevicePathOf(string localPath)
        {
            return ToDevicePath(Path.GetRelativePath(folder, localPath));
        }

        private static string ToDevicePath(string path)
        {
            return @"\" + string.Join(@"\", path.Split('\\', '/', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    public class MediaFileSystemInfo
    {
        internal MediaFileSystemInfo(MediaDevice device, string fullName)
        {
            Device = device;
            FullName = fullName;
        }

        internal MediaDevice Device { get; }

        /// <summary>The path on the device, such as \Internal storage\Data\sync.txt.</summary>
        public string FullName { get; }

        public string Name => FullName.Substring(FullName.LastIndexOf('\\') + 1);
    }

    public class MediaDirectoryInfo : MediaFileSystemInfo
    {
        internal MediaDirectoryInfo(MediaDevice device, string fullName) : base(device, fullName)
        {
        }

        public IEnumerable<MediaDirectoryInfo> EnumerateDirectories()
        {
            return Directory.EnumerateDirectories(Device.ToLocalPath(FullName))
                .Select(localPath => new MediaDirectoryInfo(Device, Device.ToDevicePathOf(localPath)));
        }

        /// <summary>
        /// The files and folders whose names match the pattern anywhere in the name (* and ? are
        /// wildcards), so that a bare extension such as ".txt", as 006 passes it, finds the files that
        /// have it.
        /// </summary>
        public IEnumerable<MediaFileSystemInfo> EnumerateFileSystemInfos(string searchPattern, SearchOption searchOption)
        {
            var pattern = new System.Text.RegularExpressions.Regex(
                System.Text.RegularExpressions.Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", "."),
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return Directory.EnumerateFileSystemEntries(Device.ToLocalPath(FullName), "*", searchOption)
                .Where(localPath => pattern.IsMatch(Path.GetFileName(localPath)))
                .Select(localPath => Directory.Exists(localPath)
                    ? new MediaDirectoryInfo(Device, Device.ToDevicePathOf(localPath))
                    : new MediaFileSystemInfo(Device, Device.ToDevicePathOf(localPath)));
        }
    }
}
