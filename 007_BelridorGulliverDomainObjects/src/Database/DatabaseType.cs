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
        Project = 3
    }
}
