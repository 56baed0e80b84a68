/*
 * Holds the column header sets for the sensor, device and ballast diagnostics exports and for the
 * quick test export, together with a helper that writes one set as a comma-separated header row.
 * Each header list is built the first time its property is read and is then cached in a static
 * field.
 */
namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Common import export utility for CSV
/// </summary>
public static class ExportCsvUtility
{
	/// <summary>
	/// These stay null until the matching property is first read.
	/// </summary>
	private static List<string> sensorDiagnosticsPropertyNames;
	private static List<string> deviceDiagnosticsPropertyNames;
	private static List<string> ballastDiagnosticsPropertyNames;
	private static List<string> quickTestPropertyNames;

	/// <summary>
	/// Checks the export file extension.
	/// </summary>
	public const string ExportFileExtension = ".csv";

	/// <summary>
	/// The import/export delimiter - single character delimiting fields in each csv row.
	/// </summary>
	internal const char ImportExportDelimiter = ',';

	/// <summary>
	/// Returns the Sensor diagnostics attributes.
	/// </summary>
	public static List<string> SensorDiagnosticsPropertyNames
	{
		get
		{
			// Because of ??=, the list is created once and the same instance is returned on every
			// read, so a caller that changes the list also changes the headers every later export
			// sees.
			sensorDiagnosticsPropertyNames ??=
			[
				"Sensor Name",
				"Sensor Type",
				"Area of Sensor Location",
				"Landing Device",
				"Status",
				"Value",
				"Landing Device Type",
				"Landing Device Area",
				"Landing Device Link Assignment",
				"Ballast Addr / QSM Slot",
			];
			return sensorDiagnosticsPropertyNames;
		}
	}

	/// <summary>
	/// Returns the Device diagnostics attributes.
	/// </summary>
	public static List<string> DeviceDiagnosticsPropertyNames
	{
		get
		{
			deviceDiagnosticsPropertyNames ??=
			[
				"Device Name",
				"Serial #",
				"Location",
				"Link Assignment",
				"Device Type",
				"Firmware Version",
				"Device Status",
				"Action"
			];
			return deviceDiagnosticsPropertyNames;
		}
	}

	/// <summary>
	/// Returns the CCB diagnostics attributes.
	/// </summary>
	public static List<string> BallastDiagnosticsPropertyNames
	{
		get
		{
			ballastDiagnosticsPropertyNames ??=
			[
				"Address",
				"Driver Type",
				"Model Information",
				"Firmware",
				"Location",
				"Link Assignment",
				"Device Status",
				"Action",
			];
			return ballastDiagnosticsPropertyNames;
		}
	}

	/// <summary>
	/// Returns the Quick test export attributes.
	/// </summary>
	public static List<string> QuickTestPropertyNames
	{
		get
		{
			quickTestPropertyNames ??=
			[
				"Area Name",
				"Device/Integration",
				"Device Name",
				"Status",
				"Input Received",
				"Verification Date",
			];
			return quickTestPropertyNames;
		}
	}

	/// <summary>
	/// Adds the CSV headers in strings.
	/// </summary>
	/// <param name="csvStringBuilder">The CSV string builder.</param>
	/// <param name="headerPropertyNames">The list of properties</param>
	public static void AddHeadersInCSVFile(System.Text.StringBuilder csvStringBuilder, List<string> headerPropertyNames)
	{
		// Writes each header followed by a comma; for ["A","B"] the builder receives "A,B," and
		// the next step trims it to "A,B". No line break is added.
		foreach (string headerValue in headerPropertyNames)
		{
			csvStringBuilder.Append(headerValue);
			csvStringBuilder.Append(ImportExportDelimiter);
		}
		// Removes the trailing delimiter. With an empty header list nothing was appended, so this
		// drops the builder's last existing character instead, or throws if the builder is empty.
		csvStringBuilder.Length--;
	}
}
