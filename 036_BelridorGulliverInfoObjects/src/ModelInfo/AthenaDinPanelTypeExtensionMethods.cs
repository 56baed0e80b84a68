/*
 * Lists the three Athena DIN panel types, Breaker, Control and Satellite, in a fixed order for
 * callers that enumerate them.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Collections.Generic;

    public static class AthenaDinPanelTypeExtensionMethods
    {
        public static IEnumerable<AthenaDinPanelType> GetAllAthenaDinPanelTypes() =>
            new List<AthenaDinPanelType> { AthenaDinPanelType.Breaker, AthenaDinPanelType.Control, AthenaDinPanelType.Satellite };
    }
}
