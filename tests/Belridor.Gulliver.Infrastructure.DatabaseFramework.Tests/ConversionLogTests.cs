using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Tests;

[Collection("configured folder")]
public class ConversionLogTests
{
    [Fact]
    public void A_log_database_that_cannot_be_reached_gives_no_user_error_and_throws_nothing()
    {
        // The logs live in the project database on SQL Server, which this machine lacks: the
        // reader logs the failure and reports that no user-facing error was found.
        Assert.Null(Ra2ToNhConversionLogger.GetLastErrorLogForUser());
        Ra2ToNhConversionLogger.WriteAllConvesionLogs();
    }
}
