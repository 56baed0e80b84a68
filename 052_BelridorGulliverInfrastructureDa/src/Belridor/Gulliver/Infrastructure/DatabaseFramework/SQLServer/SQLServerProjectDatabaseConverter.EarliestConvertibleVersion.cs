/*
 * Declares, on the partial SQL Server project converter, the earliest convertible database version
 * as 1.5.25.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

internal partial class SQLServerProjectDatabaseConverter : ProjectDatabaseConverterBase
{
    private readonly DatabaseVersion earliestConvertibleVersion = new DatabaseVersion(1, 5, 25);
}
