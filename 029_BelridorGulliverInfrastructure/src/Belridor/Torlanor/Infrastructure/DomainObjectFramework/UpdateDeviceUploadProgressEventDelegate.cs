namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
    /// Represent the delegate for UpdateDeviceUploadProgressEvent
	/// </summary>
	/// <param name="sender">The Sender object.</param>
	/// <param name="e"><see cref="UpdateDeviceUploadProgressEventArgs"/> object.</param>
    public delegate void UpdateDeviceUploadProgressEventDelegate(object sender, UpdateDeviceUploadProgressEventArgs e);  
}
