/*
 * Produces the CanvasImage for a control station from an IControlImageParam, which may be either
 * its static or its custom sub-interface.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Used for getting images containing the look and feel of a control station.
    /// E.g. used to get device images of control stations that consist of single or multiple gangs
    /// </summary>
    public interface IControlImageProvider
    {
        CanvasImage GetCanvasImage(IControlImageParam shapeImageParam);
    }
}
