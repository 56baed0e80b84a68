/*
 * Records the choice a user makes in the upgrade, backup and database-clearing dialogs, as one
 * byte per decision. Members that can appear as dialog choices carry I18NInformation pointing to
 * their link or button text. Unknown, Cancel, Error and None carry none, so they have no
 * resource-backed text. The explicit values keep a stored or passed decision stable if members are
 * reordered.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// The byte backing limits values to 0 through 255. User choices occupy 1 through 10 (0x01 to
    /// 0x0A), Error sits at 254 and None at 255, the top of the range, which leaves room for new
    /// choices below them. Both Unknown (0) and None (255) are documented as the initial value; a
    /// default-constructed field holds Unknown because zero is the default, so None has to be
    /// assigned explicitly.
    /// </summary>
    public enum UserActionDecision : byte
    {
        /// <summary>Initial value.
        /// 
        /// </summary>
        Unknown = 0,

        // the user has chosen to not continue with upgrade, so let's
        // wrap this up.
        /// <summary>  User chose to shutdown in the dialog.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.ShutdownString)]
        Shutdown = 0x01,

        // the user has agreed to upgrade, so let's do a backup and proceed
        /// <summary>  User chose to Backup and Convert to complete the upgrade.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.BackupStringForLinkText)]
        BackupAndConvert = 0x02,

        // We wanted to do a backup and upgrade, but we discovered that we don't
        // have enough processor memory to hold a modern database, so let's
        // do the backup and then the destructive erase and recreate share
        /// <summary>  User chose to BackupAndClear, that is do the backup and then the destructive erase and recreate.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.BackupAndClearStringForLinkText)]
        BackupAndClear = 0x03,

        // The user doesn't want to do an upgrade (which includes a backup)
        /// <summary> User chose to continue without backup.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.ContinueString)]
        Continue = 0x04,

        /// <summary>  User chose to continue with out backup(?).
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.ContinueWithoutBackupStringForLinkText)]
        ContinueWithoutBackup = 0x05,

        /// <summary>  User Chose to Continue with Backup.
        /// 
        /// </summary>
        [I18NInformation(ResourceIndex.ContinueWithBackupStringForLinkText)]
        ContinueWithBackup = 0x06,

        /// <summary>  User chose to cancel.
        /// 
        /// </summary>
        Cancel = 0x07,

        /// <summary>
        /// User chose to Delete oldest backup
        /// </summary>
        [I18NInformation(ResourceIndex.ContinueWithoutBackupStringForLinkText)]
        DeleteOldestBackup = 0x08,

        /// <summary>
        /// User chose to not delete oldest backup
        /// </summary>
        [I18NInformation(ResourceIndex.ContinueWithBackupStringForLinkText)]
        DoNotDeleteOldestBackup = 0x09,

        /// <summary>
        /// User chose to clear empty filled database local copies
        /// </summary>
        [I18NInformation(ResourceIndex.ClearDatabaseLinkTextString)]
        Clear = 0x0A,

        // oops...  An exception or some other non-user action interrupted
        // the normal user decision gathering process
        /// <summary> An exception or some other non-user action interrupted the normal user decision gathering process.
        /// 
        /// </summary>
        Error = 0xFE,

        // initial value...  not yet decided
        /// <summary>Initial value.
        /// 
        /// </summary>
        None = 0xFF
    }
}
