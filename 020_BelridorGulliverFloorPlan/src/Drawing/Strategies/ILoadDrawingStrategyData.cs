/*
 * Read-only view of the load and fixture state a drawing strategy needs: whether a zone exists,
 * zone colors keyed by string, child images, interaction and circuit options, the switchleg
 * drawing type, the fixture assignment for each zonable, and source and target fixture lists.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    internal interface ILoadDrawingStrategyData
    {
        bool IsZoneExists { get; }

        Dictionary<string, ZoneColorInfo> ZoneDescription { get; }

        IReadOnlyList<SwitchLegChildShapeImageInfo> CanvasChildImages { get; }

        bool CanInteractWithIndividualLoads { get; }

        bool SupportFixtureInCircuit { get; }

        SwitchlegDrawingType SwitchlegDrawingType { get; }

        bool IsNewStyleFixture { get; }

        FixtureAssignment GetFixtureAssignment(IZonable zonable);

		bool IsSourceFixture { get;}

		List<SwitchLeg> SourceFixtures { get; }

		List<SwitchLeg> TargetFixtures { get; }
	}
}
