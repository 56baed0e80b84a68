/*
 * Space type commands, numbered in alphabetical order of name from GetAffectedAreas (1) to
 * UpdateScene (11), so the numbers carry no grouping.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    public enum SpaceTypeCommandType
    {
        Unknown = 0,
        GetAffectedAreas = 1,
        ImportSpaceTypes = 2,
        Lower = 3,
        MergeSpaceTypes = 4,
        Raise = 5,
        SetCurrentScene = 6,
        SetLightLevel = 7,
        SetOccupiedLevel = 8,
        SetUnoccupiedLevel = 9,
        Stop = 10,
        UpdateScene = 11
    }
}
