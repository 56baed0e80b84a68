/*
 * Builds zone controls without running their constructors, setting only the id and name through
 * DomainObjectBase's private fields. It then tests clone comparison on raiseLowerRate and the two
 * unique-name helpers. Names are generated against lists of existing objects, so a clash with a
 * single existing name is enough to force a counted or numbered result.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Zone control clones are told apart by all their settings, and generated names keep their digits and
/// the space before the count, each run through 007's own code.
/// </summary>
[Collection("Configured")]
public class ZoneControlCloneAndGeneratedNameTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    private static T Named<T>(uint id, string name) where T : DomainObjectBase
    {
        var domainObject = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(domainObject, id);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(domainObject, name);
        return domainObject;
    }

    [Fact]
    public void Two_zone_controls_that_differ_in_one_setting_are_not_clones()
    {
        var first = Named<ZoneControlUI>(114_001u, "Zone control");
        var second = Named<ZoneControlUI>(114_002u, "Zone control");
        typeof(ZoneControlUI).GetField("raiseLowerRate", Instance)!.SetValue(first, (ushort)12);
        typeof(ZoneControlUI).GetField("raiseLowerRate", Instance)!.SetValue(second, (ushort)20);

        Assert.False(first.IsCloneOf(second));
        // Setting the rate back to match shows that this one field alone decided the earlier
        // result.
        typeof(ZoneControlUI).GetField("raiseLowerRate", Instance)!.SetValue(second, (ushort)12);
        Assert.True(first.IsCloneOf(second));
    }

    [Fact]
    public void A_pasted_name_cut_to_fifty_characters_keeps_the_space_before_its_count()
    {
        string fiftyCharacters = new string('A', 50);
        var existing = Named<ZoneControlUI>(114_011u, fiftyCharacters);
        var pasted = Named<ZoneControlUI>(114_012u, fiftyCharacters);

        // Worked example: adding " (1)" to fifty characters would give fifty-four, so the base is
        // cut to forty-six letters to stay at fifty while keeping the space.
        string unique = UniqueNameUtility.GetUniqueName(pasted, new ReadOnlyCollection<ZoneControlUI>([existing]), new ReadOnlyCollection<ZoneControlUI>([]), fiftyCharacters);

        Assert.Equal(new string('A', 46) + " (1)", unique);
    }

    [Fact]
    public void A_clashing_name_ending_in_more_than_ten_digits_keeps_them_and_gains_a_number()
    {
        var existing = Named<ZoneControlUI>(114_021u, "Room 123456789012");

        // The twelve trailing digits stay part of the name and are not read as a counter, and "
        // 01" is added after them.
        Assert.Equal("Room 123456789012 01", UniqueNameUtility.GenerateNextObjectNameInList("Room 123456789012", new List<ZoneControlUI> { existing }));
    }
}
