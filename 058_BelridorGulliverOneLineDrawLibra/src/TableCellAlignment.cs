/*
 * Lists nine cell alignments numbered one to nine, row by row from top-left to bottom-right, with
 * the same numbers as the attachment points.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum TableCellAlignment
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
