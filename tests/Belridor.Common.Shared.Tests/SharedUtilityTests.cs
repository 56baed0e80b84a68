/*
 * Tests ZipUtility and HashUtility. ZipUtilityTests gives each test its own temp folder, points
 * TEMP at it in the constructor and deletes it in Dispose, because ZipUtility resolves job folders
 * and output zip names under TEMP. One test extracts a zip into a job folder, adds a file, zips
 * again, and checks that the job folder is gone. HashUtilityTests compares ComputeHash with a
 * known MD5 digest.
 */
using System.IO.Compression;
using System.Text;
using Belridor.Common.Shared;
using Xunit;

namespace Belridor.Common.Shared.Tests;

public class ZipUtilityTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a separate folder.
    /// </summary>
    private readonly string temp = Directory.CreateTempSubdirectory("zip-utility-").FullName;
    private readonly ZipUtility zipUtility = new();

    public ZipUtilityTests()
    {
        // ZipUtility works under the TEMP variable, which Linux does not set.
        Environment.SetEnvironmentVariable("TEMP", temp);
    }

    public void Dispose() => Directory.Delete(temp, true);

    [Fact]
    public void ExtractAddAFileAndZipAgain()
    {
        string source = Path.Combine(temp, "in.zip");
        using (ZipArchive zip = ZipFile.Open(source, ZipArchiveMode.Create))
        {
            using StreamWriter writer = new(zip.CreateEntry("sub/area.txt").Open());
            writer.Write("Kitchen");
        }

        var files = zipUtility.GetFilesFromZip(source, "job").ToList();
        // Assert.Single fails unless extraction yields exactly one file, and it returns that
        // file's full path.
        Assert.Equal(Path.Combine(temp, "job", "sub", "area.txt"), Assert.Single(files));

        zipUtility.SaveFile("job", "added.txt", new MemoryStream(Encoding.UTF8.GetBytes("Hall")));
        string zipPath = zipUtility.GetZipFromFiles("job", "out.zip");

        Assert.Equal(Path.Combine(temp, "out.zip"), zipPath);
        Assert.False(Directory.Exists(Path.Combine(temp, "job")));
        using ZipArchive result = ZipFile.OpenRead(zipPath);
        // Separators are normalised to '/' and names are sorted, so the comparison does not depend
        // on separator style or entry order.
        Assert.Equal(new[] { "added.txt", "sub/area.txt" }, result.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n));
    }

    [Fact]
    public void SaveFileRefusesNamesThatLeaveTheBaseDirectory()
    {
        Directory.CreateDirectory(Path.Combine(temp, "job2"));

        Assert.Throws<ArgumentException>(() => zipUtility.SaveFile("job", "../outside.txt", new MemoryStream()));
        // A sibling folder whose name starts with the base directory's name is outside it too.
        Assert.Throws<ArgumentException>(() => zipUtility.SaveFile("job", "../job2/x.txt", new MemoryStream()));
        // An absolute path is refused as well, even one that points inside the temp folder.
        Assert.Throws<ArgumentException>(() => zipUtility.SaveFile("job", Path.Combine(temp, "abs.txt"), new MemoryStream()));
        Assert.False(File.Exists(Path.Combine(temp, "outside.txt")));
    }
}

public class HashUtilityTests
{
    [Fact]
    public void ComputeHashGivesTheMd5OfTheStream()
    {
        byte[] hash = new HashUtility().ComputeHash(new MemoryStream(Encoding.ASCII.GetBytes("abc")));

        // ToHexStringLower produces lowercase hex, matching the expected string.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexStringLower(hash));
    }
}
