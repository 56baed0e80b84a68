/*
 * Written here from the callers: the property names that the assignment raises and that it
 * compares with the names its fixture and parent switch leg raise; each equals the property's own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLegFixtureAssignment
    {
        /// <summary>
        /// These are private constants of a partial class, so every part of
        /// SwitchLegFixtureAssignment can use them but no other type can, and each value is fixed
        /// at compile time.
        /// </summary>
        private const string AssociatedFixtureGroupPropertyName = "AssociatedFixtureGroup";
        private const string BallastInfoPropertyName = "BallastInfo";
        private const string BallastInterfacePropertyName = "BallastInterface";
        private const string FabricModelNumberPropertyName = "FabricModelNumber";
        /// <summary>
        /// Fabric and FabricModelNumber are separate strings, so a name equal to one is never equal
        /// to the other, even though one begins with the other.
        /// </summary>
        private const string FabricPropertyName = "Fabric";
        private const string FamilyPropertyName = "Family";
        private const string FixtureProductTypePropertyName = "FixtureProductType";
        private const string FixtureSizePropertyName = "FixtureSize";
        private const string FixtureWattagePropertyName = "FixtureWattage";
        private const string InterlockDelayPropertyName = "InterlockDelay";
        private const string IsDeletedPropertyName = "IsDeleted";
        private const string IsSmartLoadFixturePropertyName = "IsSmartLoadFixture";
        private const string JogTimePropertyName = "JogTime";
        /// <summary>
        /// JogToLatchTime is spelled out in full and is not built from JogTime, so the two names
        /// can be changed separately.
        /// </summary>
        private const string JogToLatchTimePropertyName = "JogToLatchTime";
        private const string LoadTypePropertyName = "LoadType";
        private const string PhaseControlPropertyName = "PhaseControl";
        private const string ShadeTypePropertyName = "ShadeType";
        private const string TimeToOffPropertyName = "TimeToOff";
        private const string TotalFixtureQuantityPropertyName = "TotalFixtureQuantity";
        private const string TotalWattagePropertyName = "TotalWattage";
        private const string VoltageCompensationAlgorithmPropertyName = "VoltageCompensationAlgorithm";
        /// <summary>
        /// Voltage stays separate from VoltageCompensationAlgorithm above. If a value stops
        /// spelling its property's name exactly, that entry no longer matches the property.
        /// </summary>
        private const string VoltagePropertyName = "Voltage";
    }
}
