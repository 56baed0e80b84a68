/*
 * Decides, for each optional report column, whether any non-shade fixture in the current project
 * has data for it. Each getter fetches the project and scans its fixtures on every read, with no
 * caching, so callers see current data. The provider only returns a new parameters object.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports;

internal static class FixtureAssumptionsReportDisplayOptionsProvider
{
    internal static FixtureAssumptionsReportDisplayParameters GetDisplayOptions()
    {
        return new FixtureAssumptionsReportDisplayParameters();
    }
}

internal class FixtureAssumptionsReportDisplayParameters
{
    public bool ShouldShowIntegratedControlColumn
    {
        get => Project.Fetch().GetNonShadeFixtures().Any(fixture =>
            fixture.FixtureControllerModelInfo != null && ReportUtilities.IsFixtureControllerVisibleInReport(fixture.FixtureControllerModelInfo));
    }

    public bool ShouldShowFixtureTypeColumn
    {
        get => Project.Fetch().GetNonShadeFixtures().Any(fixture =>
            !string.IsNullOrWhiteSpace(fixture.FixtureProductType.GetDescription()));
    }

    public bool ShouldShowFixtureLengthColumn
    {
        // Both conditions must hold, so a lighting fixture of size 0 or a non-lighting fixture of
        // any size doesn't count.
        get => Project.Fetch().GetNonShadeFixtures().Any(fixture =>
            fixture.CurrentLoadTypePropertiesType.IsLighting() && fixture.FixtureSize > 0);
    }

    public bool ShouldShowModelNumberColumn
    {
        get => Project.Fetch().GetNonShadeFixtures().Any(fixture =>
            fixture.HasManufacturerModel);
    }
}
