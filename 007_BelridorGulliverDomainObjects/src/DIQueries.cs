/*
 * Written for the build: RentableSpaceProgrammingCriteriaList names its query by this enum's member (ToString()),
 * which the first commit declares nowhere. Only the member that the caller names is listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal enum DIQueries
    {
        sel_RentableSpaceProgrammingCriteriaInRentableSpace = 1,
    }
}
