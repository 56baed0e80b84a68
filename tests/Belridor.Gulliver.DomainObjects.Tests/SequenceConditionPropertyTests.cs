using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A sequence condition finds its properties under the type a sequence carries.
/// </summary>
[Collection("Configured")]
public class SequenceConditionPropertyTests
{
    [Fact]
    public void ASequenceConditionOffersTheSequenceStates()
    {
        var properties = ConditionInfo.GetRuntimeproperties(new ConditionInfo.ConditionAndObjectType(ConditionType.Sequences, ObjectType.Sequence));
        Assert.Contains(RuntimePropertyNumberEnum.Sequence_State, properties);
    }
}
