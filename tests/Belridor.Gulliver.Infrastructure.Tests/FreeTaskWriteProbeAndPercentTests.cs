/*
 * Checks three unrelated helpers: that methods declared to return FreeTask and FreeTask<int> can
 * be used as a Task and a Task<int> and finish after a real suspension, that the file system's
 * CanCreate probe answers yes for an existing and an absent path without changing or leaving
 * files, and that a percent formats the same way whether or not its value is exact in binary.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// An async FreeTask method completes for its caller, the file system's write probe keeps an existing file,
/// and a percent with an inexact binary form is formatted.
/// </summary>
public class FreeTaskWriteProbeAndPercentTests : IClassFixture<ConfiguredFolder>
{
    public FreeTaskWriteProbeAndPercentTests(ConfiguredFolder configured) { }

    private static async FreeTask<int> DoubleLaterAsync(int value)
    {
        // Task.Yield makes the method suspend at its first await, so completion must come through
        // the awaiting machinery and not synchronously.
        await Task.Yield();
        return value * 2;
    }

    private static async FreeTask PauseAsync()
    {
        await Task.Yield();
    }

    [Fact]
    public void AnAwaitedFreeTaskMethodCompletesForItsCaller()
    {
        Task<int> doubled = DoubleLaterAsync(21);
        Task paused = PauseAsync();

        // WaitAll returns false if either task is still running after ten seconds.
        Assert.True(Task.WaitAll(new[] { doubled, paused }, TimeSpan.FromSeconds(10)));
        Assert.Equal(42, doubled.Result);
    }

    [Fact]
    public void TheWriteProbeKeepsAnExistingFileAndLeavesNoNewOne()
    {
        // A fresh, uniquely named folder per run, so no earlier file can affect the probe.
        string folder = Path.Combine(Path.GetTempPath(), "issue120-h3-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        try
        {
            string existing = Path.Combine(folder, "project.txt");
            File.WriteAllText(existing, "lights");
            string absent = Path.Combine(folder, "new.txt");
            var fileSystem = new DefaultFileSystem();

            Assert.True(fileSystem.CanCreate(existing));
            // The probe of an existing path must leave its content untouched.
            Assert.Equal("lights", File.ReadAllText(existing));
            Assert.True(fileSystem.CanCreate(absent));
            // Probing an absent path must not leave the file behind.
            Assert.False(File.Exists(absent));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void APercentWithAnInexactBinaryFormKeepsItsTwoDecimals()
    {
        // 0.25 is exact in binary and 0.57 is not. Whatever layout 0.25 produces (digits,
        // decimals, symbol), 0.57 must produce the same with only the digits swapped, so a
        // rounding slip such as 56.99 fails.
        Assert.Equal(0.25.ConvertToPercentString().Replace("25", "57"), 0.57.ConvertToPercentString());
    }
}
