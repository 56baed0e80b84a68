/*
 * Time clock event commands: test, create, update, list groupable events, and merge events.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    public enum TimeClockEventCommandType
    {
        Unknown = 0,
        TestThisTimeclockEvent = 1,
        CreateTimeClockEvent = 2,
        UpdateTimeClockEvent = 3,
        GetAllGroupableTimeclockEvents = 4,
        MergeTimeclockEvents = 5
    }
}
