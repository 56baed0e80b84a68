/*
 * Models the progress of a long-running operation. It covers overall status, step counts for each
 * device's firmware upload, install and transfer, log extraction progress, a remaining-time
 * estimate and a priority category. OperationStatusResult names the status strings and tells when
 * an operation has reached an end state.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
	public class OperationStatus
	{
		public string href { get; set; }
		public string Status { get; set; }
		public List<MultipleDeviceTransferDetails>? DeviceFirmwareUploads { get; set; }
		public List<MultipleDeviceTransferDetails>? DeviceFirmwareInstalls { get; set; }
		public TimeMetrics? TimeMetrics { get; set; }
		public UpgradeCategory? Priority { get; set; }
		public List<DeviceTransferInfo>? DeviceTransfers { get; set; }
		public MultipleDeviceLogExtractionDetails DeviceLogExtractionStatus { get; set; }
	}

	public class DeviceTransferInfo
	{
		public HyperReference Device { get; set; }
		public DeviceTransferSteps Steps { get; set; }
		public string Status { get; set; }
	}

	public class MultipleDeviceTransferDetails
	{
		public List<HyperReference> Devices { get; set; }
		public DeviceTransferSteps Steps { get; set; }
		public string Status { get; set; }
	}

	/// <summary>
	/// Completed out of Total steps; for example, 3 of 10 means seven steps remain.
	/// </summary>
	public class DeviceTransferSteps
	{
		public int Completed { get; set; }
		public int Total { get; set; }
	}

	public class TimeMetrics
	{
		public TimeMetric? InProgress { get; set; }
	}

	public class TimeMetric
	{
		/// <summary>
		/// The estimate stays as the text received, and nothing here parses it.
		/// </summary>
		public string EstimatedTimeRemaining { get; set; }
	}

	public class MultipleDeviceLogExtractionDetails
	{
		public List<LogExtraction> Extractions { get; set; }
		public Summary Summary { get; set; }
	}

	public class LogExtraction
	{
		public List<HyperReference> Devices { get; set; }
		public string Status { get; set; }
	}

	public class Summary
	{
		public uint Total { get; set; }
		public uint Remaining { get; set; }
	}

	public static class OperationStatusResult
	{
		public const string NotStarted = "NotStarted";
		public const string InProgress = "InProgress";
		public const string Complete = "Complete";
		public const string Failed = "Failed";
		public const string Canceled = "Canceled";

		/// <summary>
		/// True only for Complete, Failed or Canceled. NotStarted, InProgress, null or any other
		/// text, including a change of letter case, gives false because the comparison is exact.
		/// </summary>
		public static bool IsOperationFinished(string status)
		{
			return status == Complete || status == Failed || status == Canceled;
		}
	}

	public class UpgradeCategory
	{
		public string Category { get; set; }
	}
}
