/*
 * Exposes an object's IDrawingData and a hook to call when that data changes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides interface to access graphical data of type IDrawingData
    /// </summary>
    public interface IGraphicalObject
    {
        IDrawingData GetDrawingData();
        void GraphicalDataHasChanged();
    }
}
