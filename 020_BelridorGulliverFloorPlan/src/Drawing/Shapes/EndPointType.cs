namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
///     List of connection endpoint types.
/// </summary>
public enum EndPointType
{
    /// <summary>
    ///     Endpoint is unknown
    /// </summary>
    UnKnown = 0,

    /// <summary>
    ///     Endpoint is the source for connection.
    /// </summary>
    Source = 1,

    /// <summary>
    ///     Endpoint is the drain for connection.
    /// </summary>
    Destination = 2,
    // named by the floor plan's own files; numbers not in the first commit
    DifferentDestination = 3,
    DifferentSource = 4,
}
