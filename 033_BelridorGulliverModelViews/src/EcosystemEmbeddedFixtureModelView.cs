/*
 * Exposes an embedded fixture's catalog attributes to the user interface: family, type, size,
 * controls, mounting, options, lumen output, color temperature and wattage. Each property reads
 * and writes the domain object directly, and this class raises no change notifications of its own.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Specializes the general fixture view. Fixture information comes from the inherited Fixture
/// rather than from the embedded-fixture cast.
/// </summary>
public class EcosystemEmbeddedFixtureModelView : FixtureModelView
{
    /// <summary>
    /// The cast runs on every property access and throws InvalidCastException if the wrapped domain
    /// object is not an embedded fixture.
    /// </summary>
    internal EcosystemEmbeddedFixture EcosystemEmbeddedFixture => (EcosystemEmbeddedFixture)this.DomainObject;

    /// <summary>
    /// The family of the fixture.
    /// </summary>
    public FixtureFamily Family { get => EcosystemEmbeddedFixture.Family; set => EcosystemEmbeddedFixture.Family = value; }

    /// <summary>
    /// The type of fixture
    /// </summary>
    public FixtureType FixtureType { get => EcosystemEmbeddedFixture.FixtureType; set => EcosystemEmbeddedFixture.FixtureType = value; }

    /// <summary>
    /// The physical size of the fixture.
    /// </summary>
    public FixtureSize Size { get => EcosystemEmbeddedFixture.Size; set => EcosystemEmbeddedFixture.Size = value; }

    /// <summary>
    /// The default controls of the fixture.
    /// </summary>
    public FixtureDefaultControls DefaultControls { get => EcosystemEmbeddedFixture.DefaultControls; set => EcosystemEmbeddedFixture.DefaultControls = value; }

    /// <summary>
    /// The type of physical mounting that the fixture uses.
    /// </summary>
    public FixtureMountingType MountingType { get => EcosystemEmbeddedFixture.MountingType; set => EcosystemEmbeddedFixture.MountingType = value; }

    /// <summary>
    /// Additional options that the fixture has.
    /// </summary>
    public FixtureOptions Options { get => EcosystemEmbeddedFixture.Options; set => EcosystemEmbeddedFixture.Options = value; }

    /// <summary>
    /// The type of lumen output that the fixture has.
    /// </summary>
    public LumenOutputType LumenOutput { get => EcosystemEmbeddedFixture.LumenOutput; set => EcosystemEmbeddedFixture.LumenOutput = value; }

    /// <summary>
    /// The color temperature of the fixture.
    /// </summary>
    public ColorTemperatureType ColorTemperature { get => EcosystemEmbeddedFixture.ColorTemperature; set => EcosystemEmbeddedFixture.ColorTemperature = value; }

    /// <summary>
    /// Gets the fixture information.
    /// </summary>
    /// <value>The fixture information.</value>
    public FixtureInfo FixtureInfo => Fixture.FixtureInfo;

    /// <summary>
    /// The wattage of the fixture.
    /// </summary>
    public FixtureWattageType Wattage { get => EcosystemEmbeddedFixture.Wattage; set => EcosystemEmbeddedFixture.Wattage = value; }
}
