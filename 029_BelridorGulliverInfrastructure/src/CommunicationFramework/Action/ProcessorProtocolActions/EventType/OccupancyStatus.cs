/*
 * Occupancy state stored as a byte. Unoccupied, not Unknown, is 0 and so is the default value.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public enum OccupancyStatus:byte
    {
        Unknown = 1,
        Occupied = 0x03,
        Unoccupied = 0x00,
        Illegal = 0x02,
        // named by 007 (Condition): the vacant state is the unoccupied one
    }
}
