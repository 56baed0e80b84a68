/*
 * The backup request base sends a CreateRequest to the given href with "/commandprocessor"
 * appended; for example, "/a" becomes "/a/commandprocessor".
 */
namespace Belridor.Services.Core.LAPFramework
{
    public abstract class BackupDatabaseRequestBase : LeapCommandRequest
    {
        protected BackupDatabaseRequestBase(string href)
        {
            this.CommuniqueType = "CreateRequest";
            this.Header = new LeapCommandRequestHeader
            {
                Url = href + "/commandprocessor"
            };
        }
    }

    public class BackupDatabaseRequestCommand : LeapCommand
    {
        public PerformDatabaseBackupParameters PerformDatabaseBackupParameters { get; set; }
    }
}
