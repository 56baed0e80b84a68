/*
 * Binds a fixture of the LSI kind. Its family, load type, size, wattage, color temperature,
 * shield, options, option types and controller are read and written straight through to the domain
 * fixture. It also exposes the fixture's info record.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;

public class LSIFixtureModelView : FixtureModelView
{
    /// <summary>
    /// The cast throws InvalidCastException if the wrapped domain object is not an LSIFixture.
    /// </summary>
    internal LSIFixture LSIFixture { get { return (LSIFixture)DomainObject; } }
    /// <summary>
    /// Each property here writes directly to the domain object, with no validation or change
    /// notification at this level.
    /// </summary>
    public FixtureFamily Family { get { return this.LSIFixture.Family; } set { this.LSIFixture.Family = value; } }
    public FixtureLoadType FixtureLoadType { get { return this.LSIFixture.FixtureLoadType; } set { this.LSIFixture.FixtureLoadType = value; } }
    public FixtureSize Size { get { return this.LSIFixture.Size; } set { this.LSIFixture.Size = value; } }
    public FixtureWattageType Wattage { get { return this.LSIFixture.Wattage; } set { this.LSIFixture.Wattage = value; } }
    public ColorTemperatureType ColorTemperature { get { return this.LSIFixture.ColorTemperature; } set { this.LSIFixture.ColorTemperature = value; } }
    public FixtureShieldType Shield { get { return this.LSIFixture.Shield; } set { this.LSIFixture.Shield = value; } }
    public FixtureOptions Options { get { return this.LSIFixture.Options; } set { this.LSIFixture.Options = value; } }
    public LSIOptionType OptionTypes { get { return this.LSIFixture.OptionTypes; } set { this.LSIFixture.OptionTypes = value; } }
    public FixtureDefaultControls FixtureController { get { return this.LSIFixture.FixtureController; } set { this.LSIFixture.FixtureController = value; } }

    /// <summary>
    /// FixtureInfo of FixtureInfoDataFile
    /// </summary>
    public FixtureInfo FixtureInfo { get { return ((Fixture)this.LSIFixture).FixtureInfo; } }
}
