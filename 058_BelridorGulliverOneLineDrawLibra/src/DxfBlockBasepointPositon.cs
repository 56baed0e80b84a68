/*
 * Lists where a block's base point may sit, with Unknown as the default zero value.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum DxfBlockBasepointPositon
{
    Unknown,
    Centre,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    LeftCenter,
    RightCenter,
    BottomCenter
}
