/*
 * Reports whether the device model uses a narrow faceplate.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the faceplatesize related functionality.
    /// </summary>
    public interface IFaceplateSize
    {
        bool IsNarrowFaceplateModel { get; }       
    }
}
