using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Issue 46: the BACnet integration screen's rule for which objects take a base address.</summary>
public class ProgrammingTests
{
    [Fact]
    public void OnlyFloorPlansAndProcessorSystemsTakeABACnetBaseAddress()
    {
        // As BACnetViewModel asks it for the kind of object selected in the BACnet id screen.
        Assert.Equal([BACnetIdAssignableObjectType.ProcessorSystem, BACnetIdAssignableObjectType.FloorPlan],
            Enum.GetValues<BACnetIdAssignableObjectType>().Where(type => type.DoesSupportBaseAddress()));
        // Refused: a kind that is no member of the list.
        Assert.False(((BACnetIdAssignableObjectType)99).DoesSupportBaseAddress());
    }
}
