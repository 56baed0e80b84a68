/*
 * Ballast command codes for runtime devices, each fixed to an explicit number. The values are
 * sparse: for example, no member lies between 10 and 31, so they do not form a continuous range.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	public enum BallastCommandType
	{
		/// <summary>
		/// Unknown is -1, so default(BallastCommandType) is Off (0), not Unknown.
		/// </summary>
		Unknown = -1,
		Off = 0,
		Up = 1,
		Down = 2,
		StepUp = 3,
		StepDown = 4,
		RecallMaxLevel = 5,
		RecallMinLevel = 6,
		StepDownAndOff = 7,
		OnAndStepUp = 8,
		EnableDAPCSequence = 9,
		Reset = 32,
		StoreActualLevelInDTR = 33,
		StoreDTRAsMaxLevel = 42,
		StoreDTRAsMinLevel = 43,
		StoreDTRAsSystemFailureLevel = 44,
		StoreDTRAsPowerOnLevel = 45,
		StoreDTRAsFadeTime = 46,
		StoreDTRAsFadeRate = 47,
		StoreDTRAsShortAddress = 128,
		EnableWritememory = 129,
		QueryStatus = 144,
		QueryControlGear = 145,
		QueryLampFailure = 146,
		QueryLampPowerOn = 147,
		QueryLimitError = 148,
		QueryResetState = 149,
		QueryMissingShortAddress = 150,
		QueryVersionNumber = 151,
		QueryControlDTR = 152,
		QueryDeviceType = 153,
		QueryPhysicalMinimumLevel = 154,
		QueryPowerFailure = 155,
		QueryControlDTR1 = 156,
		QueryControlDTR2 = 157,
		QueryActualLevel = 160,
		QueryMaxLevel = 161,
		QueryMinLevel = 162,
		QueryPowerOnLevel = 163,
		QuerySystemFailureLevel = 164,
		QueryFadeTimeFadeRate = 165,
		QueryGroups0To7 = 192,
		QueryGroups8To16 = 193,
		QueryRandomAddress_H = 194,
		QueryRandomAddress_M = 195,
		QueryRandomAddress_L = 196,
		ReadMemoryLocation = 197,
		QueryExtendedVersionNumber = 255,
		SetDTR = 257,
		/// <summary>
		/// These three codes, 1001 to 1003, sit well above the 0 to 257 range that the other codes
		/// fall in.
		/// </summary>
		FetchGUIName = 1001,
		FetchShortAddress = 1002,
		RefreshWholeLoop = 1003,
	}
}
