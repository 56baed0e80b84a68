/*
 * Holds the message and status of a processor firmware upgrade for display. Setters are internal
 * and only raise change notifications, asynchronously at Render dispatcher priority, when the
 * value actually changes.
 */
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Class to track the status of the firmware upgrade workflow
/// </summary>
public class FirmwareUpgradeProgressStatus : NotifiableDependencyObjectBase
{
	private string message = string.Empty;
	private ProcessorFirmwareStatus status = ProcessorFirmwareStatus.NoUpdate;

	/// <summary>
	/// Processor firmware update progress message
	/// </summary>
	public string Message
	{
		get => message;
		internal set
		{
			// The equality check stops repeated identical progress updates from queueing redundant
			// UI notifications.
			if (message != value)
			{
				message = value;
				RaisePropertyChangedEventAsync(nameof(Message), System.Windows.Threading.DispatcherPriority.Render);
			}
		}
	}

	/// <summary>
	/// Get or sets firmware update progress status
	/// </summary>
	public ProcessorFirmwareStatus Status
	{
		get => status;
		internal set
		{
			if (status != value)
			{
				status = value;
				RaisePropertyChangedEventAsync(nameof(Status), System.Windows.Threading.DispatcherPriority.Render);
			}
		}
	}
}
