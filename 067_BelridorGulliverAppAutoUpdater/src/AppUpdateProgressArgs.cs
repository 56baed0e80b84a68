/*
 * Event data for one update progress report: the package concerned, its stage, a download
 * percentage and any failure.
 */
using System;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public class AppUpdateProgressArgs : EventArgs
    {
        private AppUpdateException exception;

        public IPackageInfo PackageInfo { get; private set; }

        public AppUpdateStatus Status { get; set; }

        public uint Percentage { get; set; }

        public AppUpdateException Exception
        {
            get
            {
                return exception;
            }

            // Assigning a non-null exception also sets Status to Error, so an initializer that
            // sets only Exception still reports Error.
            set
            {
                exception = value;
                if (exception != null)
                {
                    Status = AppUpdateStatus.Error;
                }
            }
        }

        public AppUpdateProgressArgs(IPackageInfo packageInfo)
        {
            this.PackageInfo = packageInfo;
        }
    }
}
