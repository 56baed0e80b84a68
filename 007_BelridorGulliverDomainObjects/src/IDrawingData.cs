namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides interface to access generic graphical data. The generic graphical data
    /// could represent any graphical object (e.g. X Branch, Switched Leg connector,  etc)
    /// </summary>
    public interface IDrawingData
    {
        /// <summary>
        /// Represents the owner IGraphicalObject instance
        /// </summary>
        IGraphicalObject OwnerGraphicalObject { get; set; }
    }
}
