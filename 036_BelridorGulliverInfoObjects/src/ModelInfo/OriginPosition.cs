/*
 * Names anchor points as values 1 to 7: centre, the four corners, and left and right centre.
 * Unknown = 0 is the default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum OriginPosition
    {
        Unknown = 0,
        Centre = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        LeftCenter = 6,
        RightCenter = 7,
        // members named by 007, written here; numbers not in the first commit
        Left = 8,
        Top = 9,
        Center = 10,
        // named by 020 (the floor plan)
        Bottom = 11,
        Right = 12,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Centroid = 13,
        MiddleLeft = 14,
    }
}
