using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The loads-per-link limit on assigning an LED classic fixture.
/// </summary>
[Collection("Configured")]
public class LedClassicLinkLimitTests
{
    [Fact]
    public void Assigning_an_led_classic_fixture_runs_the_loads_per_link_limit()
    {
        RuntimeHelpers.RunClassConstructor(typeof(LedClassicFixture).TypeHandle);
        // PreValidate(command, target) looks the command's rules up by the exact command and target types.
        MethodInfo getBusinessRules = typeof(BusinessRuleManager).GetMethod("GetBusinessRules", BindingFlags.NonPublic | BindingFlags.Instance, [typeof(Type), typeof(Type), typeof(Type)])!;
        var rules = (IEnumerable<IBusinessRule>)getBusinessRules.Invoke(BusinessRuleManager.GetInstance(), [typeof(AssignItemCommand), typeof(LedClassicFixture), typeof(MaxNumOfLoadsPerLinkRule)])!;

        Assert.Single(rules);
    }
}
