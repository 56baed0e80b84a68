/*
 * Two-value response to clearing a file system, stored as a short. A code other than 0 or 1 cast
 * to this type gives an unnamed value that equals neither member.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

/// <summary>
/// A file system returns Ok (0) if succeeded or Failed (1) when an error occurred.  There are no other return
/// types.  Note that the file system will return Ok BEFORE the format begins, in which case the response Ok indicates
/// the request was received and the file system has ACKed it.  Failed indicates that the format failed before it
/// started (and should take less than a second to verify)..
/// </summary>
public enum ClearFileSystemResponse : short
{
    Ok = 0,
    Failed = 1
}
