/*
 * Binds a fixture of the Belridor kind. Its family, type, size, lamp type, wattage, lamps, load
 * type, default controls, mounting type and options are read and written straight through to the
 * domain fixture. The view adds no validation or change notification of its own, so any checks
 * live in the domain object. The fixture's info record is read through the Fixture base type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;

public class BelridorFixtureModelView : FixtureModelView
{
    /// <summary>
    /// The cast throws InvalidCastException if the wrapped domain object is not a BelridorFixture.
    /// </summary>
    internal BelridorFixture BelridorFixture { get { return (BelridorFixture)DomainObject; } }
    public FixtureFamily Family { get { return this.BelridorFixture.Family; } set { this.BelridorFixture.Family = value; } }
    public FixtureType FixtureType { get { return this.BelridorFixture.FixtureType; } set { this.BelridorFixture.FixtureType = value; } }
    public FixtureSize Size { get { return this.BelridorFixture.Size; } set { this.BelridorFixture.Size = value; } }
    public FixtureLampType LampType { get { return this.BelridorFixture.LampType; } set { this.BelridorFixture.LampType = value; } }
    public FixtureWattageType Wattage { get { return this.BelridorFixture.Wattage; } set { this.BelridorFixture.Wattage = value; } }
    public FixtureLamps Lamps { get { return this.BelridorFixture.Lamps; } set { this.BelridorFixture.Lamps = value; } }
    public FixtureLoadType FixtureLoadType { get { return this.BelridorFixture.FixtureLoadType; } set { this.BelridorFixture.FixtureLoadType = value; } }
    public FixtureDefaultControls DefaultControls { get { return this.BelridorFixture.DefaultControls; } set { this.BelridorFixture.DefaultControls = value; } }
    public FixtureMountingType MountingType { get { return this.BelridorFixture.MountingType; } set { this.BelridorFixture.MountingType = value; } }
    public FixtureOptions Options { get { return this.BelridorFixture.Options; } set { this.BelridorFixture.Options = value; } }

    /// <summary>
    /// FixtureInfo of FixtureInfoDataFile
    /// </summary>
    public FixtureInfo FixtureInfo { get { return ((Fixture)this.BelridorFixture).FixtureInfo; } }
}
