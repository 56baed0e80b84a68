/*
 * Uploads a package file to an API URL, optionally under another remote name, and raises events
 * for progress, completion and cancellation; the task result reports success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.PCDesigner.OnPremSupport
{
    public interface IOnPremPackageUploader
    {
        event EventHandler<ProgressChangedEvent> UploadProgressChanged;
        event EventHandler<ProgressChangedEvent> UploadCompleted;
        event EventHandler<ProgressChangedEvent> UploadCancelled;

        Task<bool> UploadPackage(string packagePath, string apiUrl, string remoteFilename = null, CancellationToken cancellationToken = default);
    }
}
