/*
 * What an assignment does on an occupancy change: go to a dimmed, switched, CCO or receptacle
 * level, or stay unaffected.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract]
    public enum OccupancySettingsAction
    {
        Unknown,
        GoToDimmedLevel,
        GoToSwitchedLevel,
        Unaffected,
        GoToCCOLevel,
        GoToReceptacleLevel
    }
}
