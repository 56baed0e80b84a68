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
        XAML,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Vector = 2,
    }
}
