/*
 * Written here from its one caller, FullBelridorModelNumber.GetFixtureDescription, which switches on a
 * fixture's product type id: the ids are 029's SmartLampFixtureId constants. The light bar is id 16 and the Lumaris
 * downlight (a form factor) id 17, the two ids OblaniaLightingLoadTypeProperties gives light-bar and Robin properties;
 * the linear is the Oblania linear, N3Linear (its LinearLampInfo is the Oblania lighting properties').
 */
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.SmartLampFixtureType;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Product type ids of the fixtures whose description is built from their parts.
    /// </summary>
    public enum FixtureModelType
    {
        Linear = SmartLampFixtureId.N3LinearID,
        OblaniaLightBar = SmartLampFixtureId.LightBarSlimID,
        LumarisDownlight = SmartLampFixtureId.RobinBulbID,
    }
}
