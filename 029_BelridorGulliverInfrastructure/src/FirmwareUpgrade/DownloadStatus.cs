namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
	/// <summary>
	/// Enumeration for Firmware download status.
	/// </summary>
	public enum DownloadStatus
	{
		///<summary> 
		/// Firmware download status is unknown.
		///</summary>
		Unknown,
		///<summary> 
		/// Firmware download is completed request completed successfully.
		///</summary>
		Completed,
		///<summary> 
		/// Firmware download is failed due to any of the exception.
		///</summary>
		Failed,
		///<summary> 
		/// Firmware download is in-progress.
		///</summary>
		InProgress
	}
}
