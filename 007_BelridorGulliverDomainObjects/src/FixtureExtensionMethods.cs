/*
 * Extension checks that decide which helpers and notices apply to a fixture. Each check requires
 * both a matching fixture product type and a load-type predicate to hold, so a fixture qualifies
 * only when both agree.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public static partial class FixtureExtensionMethods
{
    private class LogT { }
    public static bool FixtureSupportsTapeLightAssistant(this Fixture fixture)
    {
        // Only the OmnikeetRGBWW product type qualifies; for any other type the load-type check is
        // never evaluated.
        return fixture.FixtureProductType == SmartLampFixtureType.OmnikeetRGBWW && fixture.LoadType.LoadSupportsTapeLightAssistant();
    }

    /// <summary>
    /// Determine whether notification should be displayed based on the fixture type
    /// and whether it can be used with the current load type
    /// </summary>
    public static bool RequiresFirmwareUpdateNotification(this Fixture fixture)
    {
        // Uses the same single product type as the tape-light check and differs only in the
        // load-type predicate.
        return fixture.FixtureProductType == SmartLampFixtureType.OmnikeetRGBWW && fixture.LoadType.LoadRequiresFWUNotification();
    }

    /// <summary>
    /// Determine whether notification should be displayed based on the fixture type
    /// and whether it can be used with the current load type
    /// </summary>
    public static bool RequiresModifiedHalogenNotification(this Fixture fixture)
    {
        // Ten product types qualify. For any other type the expression short-circuits to false
        // without consulting the load type.
        return (fixture.FixtureProductType == SmartLampFixtureType.A20 || fixture.FixtureProductType == SmartLampFixtureType.LightSource ||
            fixture.FixtureProductType == SmartLampFixtureType.DFourR ||
            fixture.FixtureProductType == SmartLampFixtureType.N3Linear ||
            fixture.FixtureProductType == SmartLampFixtureType.S30 ||
            fixture.FixtureProductType == SmartLampFixtureType.TAS30 ||
            fixture.FixtureProductType == SmartLampFixtureType.S38 ||
            fixture.FixtureProductType == SmartLampFixtureType.TAS38 ||
            fixture.FixtureProductType == SmartLampFixtureType.KitKat ||
            fixture.FixtureProductType == SmartLampFixtureType.LumarisWhiteTunable)
            && fixture.LoadType.LoadRequiresModifiedHalogenNotification();
    }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
}
