/*
 * Image addresses returned for one button; the transparent one is the key looked up in the
 * download paths map.
 */
namespace Belridor.Gulliver.Engraving;

public class ButtonImages
{
    public string? Transparent_Image { get; set; }
    public string? Real_Image { get; set; }
}
