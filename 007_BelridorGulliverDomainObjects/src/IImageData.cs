/*
 * Drawing data for an image, giving its path and the uint id of its parent.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides interface for graphical image data e.g. Image in background, window shade etc.
    /// </summary>
    public interface IImageData : IDrawingData
    {
        string ImagePath { get; }
        uint ParentID { get; }
    }
}
