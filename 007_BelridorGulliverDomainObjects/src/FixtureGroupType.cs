/*
 * Fixture quantity groupings: single, multi, or both; the first member is zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum FixtureGroupType
    {
        IsSingleFixtureQtyFixture,
        IsMultiFixtureQtyFixture,
        IsMultiAndSingleFixtureQtyFixture
    }
}
