/*
 * The options of a go-to-level, flash or lock command, as flags. Declared nowhere in the first commit;
 * written from its callers. Its numbers follow what the callers compute from them: three fields, each
 * with a mask that differs from its members (GotoLevelOptionExtensionMethods switches on both): the
 * emergency state in bit 0 (GoToFlashParameterData reads options & GoToEmergencyLevel), the restore
 * state in bits 1 to 3 (DataObjectBase.GetRestoreState reads (options & 6) >> 1), and the lock state in
 * bits 4 to 6 (GetLockStateForProcessor shifts UnLock and Lock right by 4; LocalLock, bit 6 alone, is the
 * one it checks before shifting and gives the processor's 3, and the command table shows it under its own
 * name, where BelridorEnum would split a value of several bits into its named bits). Unaffected and None
 * are 0, so GetMask's default clears nothing. Every other option that the tree names has a bit of its own.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    [Flags]
    public enum GoToLevelOption
    {
        None = 0,
        Unaffected = 0,

        EmergencyState = 0x01,
        GoToEmergencyLevel = EmergencyState,
        EmergencyStateMask = 0x81,

        Restore = 0x02,
        RestoreSave = 0x04,
        RestoreActivateSave = Restore | RestoreSave,
        RestoreMask = 0x0E,

        UnLock = 0x10,
        Unlock = UnLock,
        Lock = 0x20,
        LocalLock = 0x40,
        LockMask = UnLock | Lock | LocalLock,

        Go = 1 << 8,
        ActivatingToggleOccupied = 1 << 9,
        ActivatingToggleUnoccupied = 1 << 10,
        AddressModeFriendly = 1 << 11,
        AddressModeNamed = 1 << 12,
        AddressModeNumeric = 1 << 13,
        DimmingSeconds = 1 << 14,
        DimmingTrim = 1 << 15,
        First = 1 << 16,
        Last = 1 << 17,
        LocalUnLock = 1 << 18,
        LockDuringRaiseLower = 1 << 19,
        LockFromKit = 1 << 20,
        NoLocalLock = 1 << 21,
        OFF = 1 << 22,
        OFF_UNAFFECTED_WithResetFadeDelay = 1 << 23,
        RestoreAllSettings = 1 << 24,
        RestoreLevel = 1 << 25,
        RestoreSettings = 1 << 26,
        RestoreSettingsLocalLockOn = 1 << 27,
        Stored = 1 << 28,
        UnaffecteEnableExit = 1 << 29,
        UnaffecteWhenEntering = 1 << 30,
        UnaffecteWhenExiting = 1 << 31,
    }
}
