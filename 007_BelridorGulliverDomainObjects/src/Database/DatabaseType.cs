/*
 * Database kinds; Project is pinned to 3, so no member has the value 2.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.Database
{
    public enum DatabaseType
    {
        ModelInfo,
        ReferenceInfo,
        Project = 3,
        // members named by 047, written here; numbers not in the first commit
        AppMonitoring = 4,
        CurrentUserSettings = 5,
        NotificationCenter = 6
    }
}
