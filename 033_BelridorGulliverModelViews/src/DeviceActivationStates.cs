/*
 * Firmware activation states for a device, each tied by I18NInformation to the status string id in
 * its trailing comment; None, at value 0, is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
	public enum DeviceActivationStates
	{
		[I18NInformation(12056)] //IDS_MT_FIRMWARE_STATUS_NONE = 12056
		None,

		[I18NInformation(12038)] //IDS_MT_FIRMWARE_STATUS_FAILED = 12038
		Failed,

		[I18NInformation(12039)]//IDS_MT_FIRMWARE_STATUS_UPDATING = 12039
		Updating,

		[I18NInformation(18619)] //IDS_MT_FIRMWARE_STATUS_WAITING = 18619
		Waiting,

		[I18NInformation(12062)] //IDS_MT_FIRMWARE_STATUS_GOOD = 12062
		Good,
		// members named by 047, written here; numbers not in the first commit
		Activated = 6,
		ActivatedAccepted = 7,
		Activating = 9,
		AlreadyActivated = 12,
		Assigned = 13,
		Done = 16,
		Error = 18,
		InProcess = 19,
		Initialized = 21,
		NotActivated = 23,
		NotActivatedOrManualPairingRequired = 24,
		NotStarted = 25,
		RunningActivate = 26,
		WaitingForActivation = 29,
		// named by 047's wireless activation (as QuantumResiActivationStates.DeviceActivationInterrupted); number not in the first commit
		DeviceActivationInterrupted = 30
	}
}
