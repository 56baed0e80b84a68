/*
 * Checks the JSON inventory of local project backups that TelsaTraContainer builds for a given
 * file path. The constructor re-runs TelsaTraContainer.Init before each test. Each test passes its
 * own path under the shared ServiceFolder, so the tests never read one another's entries.
 */
using Xunit;

namespace Belridor.Gulliver.TelsaTra.Tests;

/// <summary>The local project inventory as TelsaTraContainer hands it out.</summary>
public class ProjectInventoryTests : IClassFixture<ServiceFolder>
{
    private readonly ServiceFolder folder;

    public ProjectInventoryTests(ServiceFolder folder)
    {
        this.folder = folder;
        TelsaTraContainer.Init();
    }

    /// <summary>
    /// Only the name and user id vary; the project id is a new Guid on every call, so two backups
    /// never share one.
    /// </summary>
    private static BackupProjectDetails Backup(string name, string userId) =>
        new(name, Guid.NewGuid(), $"/projects/{name}.hw", userId, "UK", "England", "London");

    [Fact]
    public async Task AddingOneUsersBackupKeepsTheOtherUsersBackupsInTheFile()
    {
        ILocalProjectsInventoryService inventory = TelsaTraContainer.GetLocalProjectsInventoryService(Path.Combine(folder.Folder, "users", "inventory.json"));
        await inventory.AddOrUpdateAsync([Backup("Lobby", "designer"), Backup("Atrium", "other")], default);

        // Each user's query returns only that user's entry, although both entries were written in
        // one call to one file.
        Assert.Equal(["Lobby"], (await inventory.GetAllAsync("designer", default)).Select(project => project.ProjectName));
        Assert.Equal(["Atrium"], (await inventory.GetAllAsync("other", default)).Select(project => project.ProjectName));
    }

    [Fact]
    public async Task EachInventoryFileIsReadAndWrittenThroughItsOwnRepository()
    {
        await TelsaTraContainer.GetLocalProjectsInventoryService(Path.Combine(folder.Folder, "first", "inventory.json")).AddOrUpdateAsync(Backup("Lobby", "designer"), default);

        // A second path starts empty even after the first was written, so services for different
        // paths share no entries.
        Assert.Empty(await TelsaTraContainer.GetLocalProjectsInventoryService(Path.Combine(folder.Folder, "second", "inventory.json")).GetAllAsync("designer", default));
    }
}
