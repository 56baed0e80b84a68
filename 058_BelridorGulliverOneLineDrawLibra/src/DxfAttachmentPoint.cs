/*
 * Lists nine attachment positions as short values, numbered one to nine row by row from top-left
 * to bottom-right.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum DxfAttachmentPoint : short
{
    TopLeft = 1,
    TopCenter = 2,
    TopRight = 3,
    MiddleLeft = 4,
    MiddleCenter = 5,
    MiddleRight = 6,
    BottomLeft = 7,
    BottomCenter = 8,
    BottomRight = 9
}
