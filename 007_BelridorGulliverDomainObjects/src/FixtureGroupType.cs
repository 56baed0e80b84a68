/*
 * Fixture quantity groupings: single, multi, or both; the first member is zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum FixtureGroupType
    {
        IsSingleFixtureQtyFixture,
        IsMultiFixtureQtyFixture,
        IsMultiAndSingleFixtureQtyFixture,
        // members named by 007, written here; numbers not in the first commit
        Switched,
        NoFixture,
        Physical,
        Incandescent,
        DiscreteGroup,
        Unknown,
        Basic,
        Single,
        INDIVIDUALLY_ADDRESSABLE,
        NonSimultaneous,
        Qcomp,
        Driver,
        Smart,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Breakers = 16,
        Csl = 17,
        Custom = 18,
        // members named by 047, written here; numbers not in the first commit
        Undefined = 19
    }
}
