/*
 * Workflow for upgrading a LAN-connected processor's own firmware. It overrides only the
 * begin-session request and the choice of session in the response.
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Local processor firmware upgrade manager
/// </summary>
public class LocalProcessorFirmwareUpgradeManager : LocalProcessorFirmwareUpgradeManagerBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="processor">Processor model view</param>
	public LocalProcessorFirmwareUpgradeManager(ProcessorModelView processor)
										   : base(processor)
	{
	}

	/// <summary>
	/// Gets the begin firmware update session request.
	/// </summary>
	/// <param name="href">The OP request raising entity href.</param>
	internal override LeapCommandRequest GetBeginFirmwareUpdateSessionRequest(string? href)
	{
		// Creates the request that starts a processor firmware session, passing href through even
		// when it is null.
		return new BeginLocalProcessorFirmwareUpdateSessionRequest(href);
	}

	/// <summary>
	/// Gets the firmware update session information from begin firmware command/request.
	/// </summary>
	/// <param name="commandResponseBody">The command response body.</param>
	protected override FirmwareUpdateSessionInformation GetFirmwareUpdateSessionInformation(BeginFirmwareUpdateSessionCommandResponseBody commandResponseBody)
	{
		// Reads the processor session part of the begin response; the device package manager reads
		// DeviceFirmwarePackageUpdateSession from the same body.
		return commandResponseBody.FirmwareUpdateSession;
	}
}
