/*
 * Button behaviour and faceplate shapes; the defaults are Unknown and Square.
 */
namespace Belridor.Gulliver.ModelViews.Utilities
{
    public enum AvienaButtonType
    {
        Unknown,
        Toggle,
        Push
    }

    public enum AvienaFacePlateStyle
    {
        Square,
        HorizontalRectangle,
        VerticalRectangle
    }
}
