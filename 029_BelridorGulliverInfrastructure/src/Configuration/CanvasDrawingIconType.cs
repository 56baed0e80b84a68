/*
 * Chooses whether canvas icons are drawn from raster images or from XAML, with Raster as the
 * default.
 */
using System.Reflection.Emit;
using System.Xml.Serialization;
using Newtonsoft.Json.Schema;


namespace Belridor.Gulliver.Infrastructure.Configuration
{
    public enum CanvasDrawingIconType
    {
        Raster,
        XAML
    }
}
