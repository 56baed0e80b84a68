using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A size kept in thousandths, a CSV value with a line break, and the loads-per-link limit on assigning an
/// ecosystem embedded fixture.
/// </summary>
[Collection("Configured")]
public class SizeRoundingCsvQuotingAndLinkLimitTests
{
    [Fact]
    public void A_size_kept_in_thousandths_is_rounded_not_cut()
    {
        // 2.01 * 1000 is 2009.9999999999998 in binary floating point.
        Assert.Equal(2010, 2.01.GetInteger());
        Assert.Equal(2.01, 2.01.GetInteger().GetDouble());
    }

    [Fact]
    public void A_value_with_a_lone_line_break_is_quoted_in_the_csv()
    {
        Assert.Equal("\"first\rsecond\"", DomainObjectImporter.MakeValueCsvFriendly("first\rsecond"));
        Assert.Equal("\"first\nsecond\"", DomainObjectImporter.MakeValueCsvFriendly("first\nsecond"));
        Assert.Equal("plain", DomainObjectImporter.MakeValueCsvFriendly("plain"));
    }

    [Fact]
    public void Assigning_an_ecosystem_embedded_fixture_runs_the_loads_per_link_limit()
    {
        RuntimeHelpers.RunClassConstructor(typeof(EcosystemEmbeddedFixture).TypeHandle);
        // The manager looks a command's rules up by the exact command and target types, as PreValidate(command, target) does.
        MethodInfo getBusinessRules = typeof(BusinessRuleManager).GetMethod("GetBusinessRules", BindingFlags.NonPublic | BindingFlags.Instance, [typeof(Type), typeof(Type), typeof(Type)])!;
        var rules = (IEnumerable<IBusinessRule>)getBusinessRules.Invoke(BusinessRuleManager.GetInstance(), [typeof(AssignItemCommand), typeof(EcosystemEmbeddedFixture), typeof(MaxNumOfLoadsPerLinkRule)])!;

        Assert.Single(rules);
    }
}
