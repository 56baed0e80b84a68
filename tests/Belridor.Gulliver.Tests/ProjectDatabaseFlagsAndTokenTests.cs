using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

/// <summary>
/// The unique project database changes only the Database entry, a combined flags value with its
/// sign bit set is named, and a token description under two indices is refused.
/// </summary>
public class ProjectDatabaseFlagsAndTokenTests : IClassFixture<ConfiguredFolder>
{
    [Flags]
    public enum Edge : sbyte
    {
        Top = 1,
        Bottom = 2,
        Last = -128,
    }

    [Fact]
    public void TheUniqueProjectDatabaseLeavesAServerOfTheSameNameAlone()
    {
        string unique = CoreInfrastructureUtilities.GetUniqueConnectionStringForSQLServer(@"Server=(localdb)\Project;Database=Project;Integrated Security=true");

        Assert.StartsWith(@"Server=(localdb)\Project;Database=Project_" + Environment.ProcessId + "_", unique);
        Assert.EndsWith(";Integrated Security=true", unique);
    }

    [Fact]
    public void ACombinedFlagsValueWithItsSignBitIsNamedByItsParts()
    {
        Assert.Equal("Top/Last", BelridorEnum.GetValueString(Edge.Top | Edge.Last));
    }

    [Fact]
    public void ATokenDescriptionUnderTwoIndicesIsRefusedWhateverTheirOrder()
    {
        IBelridorI18NReader reader = BelridorI18NReader.GetReader();

        Assert.Throws<BelridorException>(() => reader.ReplaceTokens("$@00|ROOM@$ $@02|ZONE@$ $@01|ZONE@$", "a", "b", "c"));
    }
}
