/*
 * Holds two byte-backed enums for application notes: the status a note displays and the reason its
 * download failed. Each begins with Unknown at value 0, so a field that was never set reads as
 * Unknown.
 */
namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// The different statuses to be displayed in App notes
	/// </summary>
	public enum ApplicationNoteStatus : byte
	{
		Unknown, //0 Initial state when UI is being formed
		//strings begin with IDS_APP_NOTE_STATUS_
		//Those indicating statuses to the install	
		NotDownloaded,	//Indicates that the App note is not present in local DB
		Downloading,	//Indicates downloading is in progress
		QueuedDownload,	//Indicates that the App note is queued to be downloaded
		DownloadFailed, //Failed to download Application note indicates reason
		Downloaded,		//Application note is downloaded
		UpdateAvailable	//Shows the new version which has a update
	}

	/// <summary>
	/// Lists the different issues which can occur while downloading app notes
	/// </summary>
	public enum ApplicationNoteFailureStatus : byte
	{
		Unknown,
		InternetNotAvailable,
		FileNotAvailableOnServer,
		InvalidPDFFile

	}
}
