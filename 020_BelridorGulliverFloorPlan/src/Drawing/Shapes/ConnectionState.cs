/*
 * Result of a connection attempt: none yet, failed, or committed.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
///     Flag status of connection from project connection objects
///     like edges etc.
/// </summary>
public enum ConnectionState
{
    None = 0,
    Failed = 1,
    Commited = 2,
}
