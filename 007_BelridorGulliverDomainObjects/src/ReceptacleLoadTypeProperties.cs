/*
 * Supplies the receptacle load-type properties of a fixture; they hold no state of their own.
 * Creating one sets the fixture's phase control to None. Any two instances count as clones and
 * merge with no mismatches, and copying does nothing. WriteProperties writes zero or false to the
 * shared output and motor columns, the lighting columns from the fixture's current phase control,
 * and nulls for the other load types.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ReceptacleLoadTypeProperties : LoadTypePropertiesBase
    {
        public ReceptacleLoadTypeProperties(Fixture fixture) : base(fixture)
        {
            // Set in the constructor, so the fixture has no phase control as soon as it receives
            // receptacle properties.
            fixture.SetPhaseControl(PhaseControl.None);
        }

        public override LoadTypePropertiesType LoadTypePropertiesType
        {
            get { return LoadTypePropertiesType.Receptacle; }
        }

        public override bool IsCloneOf(LoadTypePropertiesBase target)
        {
            // There are no properties to compare, so every target matches.
            return true;
        }

        public override void CopySingleChildProperty(LoadTypePropertiesBase target)
        { }

        public override void CopyProperties(LoadTypePropertiesBase sourceObject)
        {
        }

        internal override void WriteProperties(IWriter writer)
        {
            // These shared columns get fixed zero or false values, not nulls.
            writer.Write("DefaultPulseTime", 0u);
            writer.Write("NormalState", (byte)0);
            writer.Write("ContactClosureOutputType", (byte)0);
            writer.Write("HardStart", false);
            writer.Write("InterlockDelay", (byte)0);
            writer.Write("JogTime", (byte)0);
            writer.Write("JogToLatchTime", (byte)0);
            writer.Write("TimeToOff", (byte)0);
            // Phase control is read from the fixture at write time, so a later change to it is
            // what gets written.
            LightingLoadTypeProperties.WriteProperties(writer, this.OwnerFixture.GetPhaseControl());
            HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);
            writer.Write("JogTypeDistance", (byte)0);
            QSShadeLoadTypeProperties.WriteNullProperties(writer);
            VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
            OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
        }

        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        { }

        internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
        {
            // Never reports mismatches, so a receptacle load can always be merged.
            mismatchedProperties = Array.Empty<string>();
            return true;
        }
    }
}
