using System.Runtime.CompilerServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A new integration-command system entry of an area (IntegrationCommandSystemList.Add, as the leaf area adds one for each
/// system its third-party commands name) and the command-set CSV's direction column: the entry has no direction until
/// its quick test gives one, and each direction the command-set screen offers a command (every Direction but INVALID) is
/// written by the export and read back by the import (an area's type loads WPF here, so the list's owner is another
/// project object, made without its constructor; the list reads only its id).
/// </summary>
[Collection("Configured")]
public class NewIntegrationEntryTests
{
    [Fact]
    public void ANewEntryHasNoDirectionYetAndEveryDirectionOfferedToACommandIsExported()
    {
        var owner = (ProjectDomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(DeletedDomainObject));
        var entries = new IntegrationCommandSystemList<ProjectDomainObjectBase>(null, owner);
        entries.Add(IntegrationCommandSystemType.PMS);
        entries.Add(IntegrationCommandSystemType.PMS);

        IntegrationCommandSystem entry = Assert.Single(entries.GetReadOnlyIntegrationCommandSystemParameters());
        Assert.Equal((QuickTestStatus.NotApplicable, Direction.INVALID), (entry.Status, entry.Direction));
        // Stored as type,status,direction and read back as it was stored.
        string stored = entries.ToString();
        Assert.Equal($"{(int)IntegrationCommandSystemType.PMS},{(int)QuickTestStatus.NotApplicable},0", stored);
        Assert.Equal(Direction.INVALID, new IntegrationCommandSystemList<ProjectDomainObjectBase>(stored, owner)[0].Direction);

        foreach (Direction direction in Enum.GetValues<Direction>().Where(direction => direction != Direction.INVALID))
        {
            var row = new IntegrationCommandImportedData();
            row.InitializeFromCsvFile(new Dictionary<string, string>
            {
                [IntegrationCommand.CommandSetNamePropertyHeader] = "Front desk",
                [IntegrationCommand.CommandDirectionPropertyHeader] = ImportExportCsvUtility.GetCommandDirectionAsString(direction),
            });
            Assert.Equal(direction, ImportExportCsvUtility.GetCommandDirection(row.CommandDirection));
        }
    }
}
