/*
 * Button behaviour and faceplate shapes; the defaults are Unknown and Square.
 */
namespace Belridor.Gulliver.ModelViews.Utilities
{
    public enum AvienaButtonType
    {
        Unknown,
        Toggle,
        Push,
        // named by 018, written here; numbers not in the first commit
        ToggleButton = 3
    }

    public enum AvienaFacePlateStyle
    {
        Square,
        HorizontalRectangle,
        VerticalRectangle,
        // named by 018, written here; numbers not in the first commit
        Rectangle = 3
    }
}
