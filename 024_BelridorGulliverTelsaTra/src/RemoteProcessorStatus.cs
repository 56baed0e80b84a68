/*
 * Remote processor outcomes, each given an EnumMember string equal to its own name.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.TelsaTra;

public enum RemoteProcessorStatus
{
    [EnumMember(Value = "Success")] Success,
    [EnumMember(Value = "CommunicationError")] CommunicationError,
    [EnumMember(Value = "InternalError")] InternalError,
}
