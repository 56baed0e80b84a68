using Belridor.Gulliver.Infrastructure.Configuration;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Tests;

/// <summary>
/// An application version hashes like any value, and a missing version sorts below a real one.
/// </summary>
public class ApplicationVersionTests
{
    [Fact]
    public void AnApplicationVersionHashesAndSortsAboveAMissingOne()
    {
        var software = new ApplicationVersion(new DatabaseVersion(2, 0, 8), new DatabaseVersion(26, 5, 0), ProductType.Unknown);
        var same = new ApplicationVersion(new DatabaseVersion(2, 0, 8), new DatabaseVersion(26, 5, 0), ProductType.Unknown);

        Assert.Single(new HashSet<ApplicationVersion> { software, same });
        Assert.True(software > (ApplicationVersion?)null);
        Assert.False((ApplicationVersion?)null > software);
    }
}
