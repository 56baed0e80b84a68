/*
 * Local-processor workflow for upgrading a device firmware package rather than the processor's own
 * firmware. It supplies the package-specific begin-session request, reads the package session from
 * the response, and allows an upgrade only when the uploaded file differs from the installed
 * package.
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Local device firmware package upgrade manager for local processor
/// </summary>
public class LocalDeviceFirmwarePackageUpgradeManager : LocalProcessorFirmwareUpgradeManagerBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="processor">Processor model view</param>
	public LocalDeviceFirmwarePackageUpgradeManager(ProcessorModelView processor)
										   : base(processor)
	{
	}

	/// <summary>
	/// Gets the begin firmware update session request.
	/// </summary>
	/// <param name="href">The OP request raising entity href.</param>
	internal override LeapCommandRequest GetBeginFirmwareUpdateSessionRequest(string href)
	{
		// Same href as the base workflow supplies, but a request type that starts a device package
		// session instead of a processor session.
		return new BeginLocalDevicesFirmwarePackageUpdateSessionRequest(href);
	}

	/// <summary>
	/// Determines whether this instance [can upgrade firmware].
	/// </summary>
	/// <returns>returns true if the uploaded firmware is different.</returns>
	public override bool CanUpgradeFirmware()
	{
		// Returns false when the uploaded file matches the package already on the processor, so an
		// identical package is not sent again.
		return !Processor.IsDeviceFirmwarePackageSameWithUploadedFile();
	}

	/// <summary>
	/// Gets the firmware update session information from begin firmware command/request.
	/// </summary>
	/// <param name="commandResponseBody">The command response body.</param>
	protected override FirmwareUpdateSessionInformation GetFirmwareUpdateSessionInformation(BeginFirmwareUpdateSessionCommandResponseBody commandResponseBody)
	{
		// Reads the package session part of the response; the processor workflow reads
		// FirmwareUpdateSession from the same body.
		return commandResponseBody.DeviceFirmwarePackageUpdateSession;
	}
}
