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
    // members named by 047, written here; numbers not in the first commit
    End = 5,
    In = 6,
    Out = 7,
    Radius = 8,
    Request = 9,
    Right = 10,
    Start = 11
}
