/*
 * Decides, for each optional column of the shade schedule, whether any shade in the current project has data for it,
 * as FixtureAssumptionsReportDisplayOptionsProvider decides it for the fixture assumptions report. A shade has no data
 * for a column when its value is the one the shade schedule's rows (007 ShadeScheduleReport) print as N/A (an operator
 * of None, a draw side of NA, a fullness of None) or the unknown or unspecified member of the value's enumeration, or
 * an empty text; the standard configuration text is for a project that has shades. Each getter fetches the project and
 * scans its shades on every read, with no caching, so callers see current data.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports;

internal static class ShadeScheduleReportDisplayOptionsProvider
{
    internal static ShadeScheduleReportDisplayParameters GetDisplayOptions()
    {
        return new ShadeScheduleReportDisplayParameters();
    }
}

internal class ShadeScheduleReportDisplayParameters
{
    private static IEnumerable<ShadeFixture> ShadeFixtures => Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>();

    private static IEnumerable<ShadeSwitchLeg> ShadeSwitchLegs => Project.Fetch().GetRootArea().GetAllTemplatesAndNonTemplatedAreas()
        .SelectMany(area => area.GetZones()).OfType<ShadeZone>().SelectMany(zone => zone.GetAssignedShadeSwitchLegs());

    public bool ShowShadeStyleColumn => ShadeFixtures.Any(fixture => fixture.ShadeType != ShadeType.Unknown);

    public bool ShowShadeTechnologyColumn => ShadeFixtures.Any(fixture => fixture.ShadeGroupType != ShadeGroupType.Unknown);

    public bool ShowShadeOperatorColumn => ShadeSwitchLegs.Any(switchLeg => switchLeg.ShadeOperator != ShadeOperatorType.None);

    public bool ShowCommunicationTypeColumn => ShadeFixtures.Any(fixture => fixture.ShadeCommunicationType != ShadeCommunicationType.Unknown);

    public bool ShowDrawSideColumn => ShadeFixtures.Any(fixture => fixture.DrawSide != ShadeDrawSide.NA);

    public bool ShowFabricTypeColumn => ShadeFixtures.Any(fixture => fixture.Fabric != FabricType.Unspecified);

    public bool ShowFabricDescriptionColumn => ShadeFixtures.Any(fixture => !string.IsNullOrWhiteSpace(fixture.FabricInfo.FabricDescription));

    public bool ShowShadeFullnessColumn => ShadeSwitchLegs.Any(switchLeg => switchLeg.Fullness != ShadeFullness.None);

    public bool ShowTopTreatmentColumn => ShadeFixtures.Any(fixture => fixture.TopTreatment != TopTreatment.Unspecified);

    public bool ShouldShowStandardConfigurationText => ShadeFixtures.Any();
}
