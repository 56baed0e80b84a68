/*
 * Written here from the callers: the names under which a load's end trims change (the fixture
 * assignment compares its fixture's change notices with them); each equals the property's own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg
    {
        internal const string LowEndPropertyName = "LowEnd";
        internal const string HighEndPropertyName = "HighEnd";
        internal const string PhysicalLowEndPropertyName = "PhysicalLowEnd";
        internal const string PhysicalHighEndPropertyName = "PhysicalHighEnd";
    }
}
