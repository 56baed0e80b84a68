using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// An HVAC group is placed on the zones the catalogue's rows make HVAC zones (the first commit's
    /// HeatingVentilationAirConditioning), the control type the area's HVAC lists and the HVAC condition test.
    /// </summary>
    public class HvacGroupTests
    {
        [Fact]
        public void AnHvacGroupTakesTheControlTypeHvacZonesCarry()
        {
            var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[AssignObjectType.HVACGroup];

            Assert.Equal(new[] { ControlType.HeatingVentilationAirConditioning }, controlTypes);
        }
    }
}
