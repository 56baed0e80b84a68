namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
	/// <summary>
	/// Describes the various types of processing the user might
	/// have to wait on.
	/// </summary>
	public enum ProgressType
	{
		/// <summary>
		/// A stand alone backup operation that was initiated by the user
		/// via an upgrade confirmation dialog
		/// </summary>
		Backup,
		/// <summary>
		/// A stand alone processor version conversion which is done with 
		/// and already preset backup file.Conversion involves the following
		/// steps:
		/// 1)Processor Stop
		/// 2)Build Module Loading
		/// 3)Build Module Saving as dialog
		/// 4)Build Module Modification
		/// 5)Build Module Recompilation
		/// 6)Module File Saving
		/// 7)System File Saving
		/// 8)Download to processor
		/// 9)Build Module ReLoading
		/// 10)Processor Start
		/// </summary>
		Conversion,
		/// <summary>
		/// Pre-conversion Cleanup step. This involves various cleanup steps
		/// like deleting old logs, old db, swp and sql files. Also cleansup
		/// device records
		/// </summary>
		Cleanup,
		/// <summary>
		/// Verify the DB after all decisions are made
		/// </summary>
		Validate,
		/// <summary>
		/// A stand alone backup restore operation that was initiated by the user
		/// via getting a database from a processor when there are no local files exist
		/// </summary>
		Restore,
		/// <summary>
		/// A stand alone operation which truncates the data as per the agreed upon
		/// clean up plan by the user
		/// </summary>
		DataTruncation,

		/// <summary>
		/// A stand alone operation which archives the data.
		/// </summary>
		DataArchival
	}
}
