/*
 * Produces the place's JSON export. It asks the place export service for the full export object,
 * serialises it with Newtonsoft.Json, and writes it to Data.json in a Place Data folder under the
 * given export path. Folders are created on demand through the directory system taken from the
 * support container. The write goes through the file system service with the caller's cancellation
 * token. Serialising, folder creation and writing are logged and rethrown on failure. Building the
 * export object comes before the try block, so its errors reach the caller without that log entry.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports;

public class OnPremExportService : IOnPremDataExportService
{
    private IOnPremSupportLogger logger;
	private const string folderName = "Place Data";
	private const string fileName = "Data.json";

    public OnPremExportService(IOnPremSupportLogger logger)
    {
        this.logger = logger;
    }

	/// <summary>
	/// Exports the data.
	/// </summary>
	public void ExportData(string exportPath, string placeXid, CancellationTokenSource cancellationTokenSource)
	{
		OnPremPlaceExportService onPremPlaceExportService = new();
		OnPremExportDto onPremExportDto = onPremPlaceExportService.GetExportData(placeXid);
		logger.Log.Invoke("OnPrem Json data Export | Export data is created");
		try
		{
			string jsondata = JsonConvert.SerializeObject(onPremExportDto);
			logger.Log.Invoke("OnPrem Json data Export | Export data is Serialized");
			// The folder step sits inside the try, so a failure while creating folders is logged
			// the same way as a write failure.
			string filePath = Path.Combine(CreateChildDirectoryForExportData(exportPath), fileName);
			// Write the data to the specified file
			OnPremSupportContainer.GetService<IFileSystem>()
				.WriteAllAsync(filePath, jsondata, cancellationTokenSource.Token).GetAwaiter().GetResult();
            logger.Log.Invoke("OnPrem Json data Export | Export data is written to file " + filePath);
		}
		catch (Exception ex)
		{
			logger.OnException.Invoke("OnPrem Json data Export | Export data is not written to file", ex);
			// The bare throw keeps the original exception and its stack for the caller.
			throw;
		}
	}

	/// <summary>
	/// Creates the child directory for export data.
	/// </summary>
	private string CreateChildDirectoryForExportData(string exportPath)
	{
		// The export path itself is created first if missing, and then the Place Data subfolder.
		// This lets a target location that does not exist yet be used.
		IDirectorySystem directorySystem = OnPremSupportContainer.GetService<IDirectorySystem>();

		// Create the folder if it does not exist
		if (!directorySystem.Exists(exportPath))
		{
			directorySystem.Create(exportPath);
		}

		string exportFolderPath = Path.Combine(exportPath, folderName);

		// Create the folder if it does not exist
		if (!directorySystem.Exists(exportFolderPath))
		{
			directorySystem.Create(exportFolderPath);
		}

		return exportFolderPath;
	}

	/// <summary>
	/// Joins the two ids with no separator, so "S1" and "P9" give "S1P9". The cluster,
	/// deployed-cluster and system exporters all call this, which keeps their ids consistent.
	/// </summary>
	public static string GetCombinedSystemClusterId(string systemXid, string placeXid)
		=> systemXid + placeXid;
}
