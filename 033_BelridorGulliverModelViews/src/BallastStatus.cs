/*
 * Ballast states as bit flags that combine with |; Unknown, at 0, means no flag is set.
 */
using System;

namespace Belridor.Gulliver.ModelViews
{
	[Flags]
	public enum BallastStatus
	{
		Unknown = 0,
		Connected = 1,
		HardwareFailure = 2,
		LampFailure = 4,
		NotAddressed = 8,
		MIA = 16,
		FirmwareUpgrade = 32,
		Updating = 64,
		// members named by 047, written here; numbers not in the first commit
		BallastMissing = 0x80,
		Indeterminate = 0x800,
		Retrieving = 0x4000,
		VerificationInProgress = 0x10000
	}
}
