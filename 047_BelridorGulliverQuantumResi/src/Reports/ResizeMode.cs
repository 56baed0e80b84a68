namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The edge (or the whole control) that a drag of <see cref="ResizableContentControl"/>'s
    /// thumbs resizes; the drag command's parameter carries it with the drag's delta.
    /// </summary>
    public enum ResizeMode
    {
        Top,
        Right,
        Bottom,
        Left,
        All
    }
}
