/*
 * Builds a WPF tiling brush for each of a fixed set of grayscale patterns. A single switch picks
 * three things for the requested pattern: a tile size, a list of shapes on a unit grid, and a draw
 * mode. The helpers at the end turn grid coordinates into line, point and rectangle geometries.
 * The shapes are drawn over a white tile-sized rectangle inside a DrawingBrush whose absolute
 * viewport equals the tile, so the tile repeats at its grid size. Each call builds a new brush and
 * freezes it before returning, so no state is shared between calls.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using System.Windows.Media;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    ///<summary>
    /// Factory creating the tiled brushes for the Grayscale patterns.
    /// </summary>    
    public class GrayscaleStyleFactory : Singleton<GrayscaleStyleFactory>
    {
        // Magic numbers
        private const int HT_RECTANGLE = 1;
        /// <summary>
        /// The two values match the draw modes chosen through iOps below: 0 means the shapes are
        /// stroked with a 1-unit pen and not filled, and 1 means they are filled and drawn without
        /// a pen.
        /// </summary>
        private const int HT_LINE = 0;

        /// <summary>
        /// Private, so code outside the class cannot construct the factory with new.
        /// </summary>
        private GrayscaleStyleFactory()
        {
        }

        /// <summary>
        /// Public entry point that passes the pattern straight to the internal builder. The result
        /// is a frozen DrawingBrush built afresh on every call; nothing is cached between calls.
        /// </summary>
        public Brush GenerateGrayscaleBrush(GrayscalePatternType pattern)
        {
            return GenerateGrayscaleBrushInternal(pattern);
        }

        /// <summary>
        /// For each pattern the switch fills in the tile size (ntileX by ntileY units), the
        /// foreground shapes in fgeom, optional extra shapes in bgeom, and the mode in iOps; the
        /// code after the switch assembles these into one drawing. A pattern that no case matches
        /// leaves the tile at 0 by 0 and both groups empty, so the background rectangle and the
        /// viewport are both empty.
        /// </summary>
        private Brush GenerateGrayscaleBrushInternal(GrayscalePatternType pattern)
        {
            // A local color pair that the cases calling InvertColors swap.
            System.Windows.Media.Color BLACK = System.Windows.Media.Colors.Black;
            System.Windows.Media.Color WHITE = System.Windows.Media.Colors.White;

            DrawingBrush br = new DrawingBrush();
            // fgeom holds the shapes every pattern draws. bgeom holds extra shapes that only some
            // patterns add; they go into a separate layer added before the white background.
            GeometryGroup fgeom = new GeometryGroup();
            GeometryGroup bgeom = new GeometryGroup();
            // Tile width and height in grid units. They also size the white background rectangle
            // and the brush viewport, so on an 8-unit tile a coordinate of 8 lies on the next
            // tile's edge.
            int ntileX = 0;
            int ntileY = 0;
            // Mode 0 strokes the shapes with a pen and mode 1 fills them; every case sets it
            // explicitly.
            int iOps = 0;

            // The whole brush, white background included, is drawn at 80% opacity, so whatever
            // lies beneath shows through slightly.
            br.Opacity = .8;

            //'Patterns:

            switch (pattern)
            {
                // One horizontal line per 8-unit tile. mp_GLine(0,0,7,0) becomes (0,0)-(8,0), so
                // the line spans the full tile width and meets the next tile's line without a gap.
                case GrayscalePatternType.Horizontal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 0, 7, 0));
                    iOps = 0;
                    break;

                // The vertical counterpart: (0,0,0,7) becomes (0,0)-(0,8).
                case GrayscalePatternType.Vertical:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 7));
                    iOps = 0;
                    break;

                // Four slope-1 segments on a 16-unit tile, along y = x+12, y = x+4, y = x-4 and y
                // = x-12, so the lines are 8 units apart. The segments are split at the tile edges
                // and join across tiles: (0,12,3,15) ends at (4,16), which is (4,0) in the tile
                // below, where the y = x-4 segment starts.
                case GrayscalePatternType.ForwardDiagonal:

                    ntileX = 16;
                    ntileY = 16;
                    fgeom.Children.Add(mp_GLine(0, 12, 3, 15));
                    fgeom.Children.Add(mp_GLine(0, 4, 11, 15));
                    fgeom.Children.Add(mp_GLine(4, 0, 15, 11));
                    fgeom.Children.Add(mp_GLine(12, 0, 15, 3));
                    
                    iOps = 0;
                    break;

                // Reuses the forward segments and rotates them 90 degrees about (8,8), the centre
                // of the 16-unit tile. This turns lines running along (1,1) into lines along
                // (-1,1) while keeping them inside the same square tile.
                case GrayscalePatternType.BackwardDiagonal:

                    ntileX = 16;
                    ntileY = 16;
                    fgeom.Children.Add(mp_GLine(0, 12, 3, 15));
                    fgeom.Children.Add(mp_GLine(0, 4, 11, 15));
                    fgeom.Children.Add(mp_GLine(4, 0, 15, 11));
                    fgeom.Children.Add(mp_GLine(12, 0, 15, 3));
                    fgeom.Transform = new RotateTransform(90, 8, 8);
                    
                    iOps = 0;
                    break;

                // A horizontal and a vertical line through the tile's top-left corner, which
                // repeat into a grid of 8-unit cells.
                case GrayscalePatternType.LargeGrid:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 0, 7, 0));
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 7));
                   
                    iOps = 0;
                    break;

                // The 5 by 5 square from (1,1) to (6,6) is rotated 45 degrees about (3,3) and
                // stroked (iOps 0), drawing a diamond outline on a 7-unit tile. SolidDiamond uses
                // the same shape but fills it.
                case GrayscalePatternType.DiagonalCross:

                    ntileX = 7;
                    ntileY = 7;
                    fgeom.Children.Add(mp_GRect(1, 1, 5, 5));
                    fgeom.Transform = new RotateTransform(45, 3, 3);
                 
                    iOps = 0;
                    break;

                // The percent patterns set density by how many grid cells are marked per tile.
                // Here 2 of 64 cells are marked, on opposite edges of the 8-unit tile.
                case GrayscalePatternType.Percent05:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    
                    iOps = 0;
                    break;

                // 4 of 64 cells are marked, on rows 0, 2, 4 and 6, with the column alternating
                // between 4 and 0 from row to row.
                case GrayscalePatternType.Percent10:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    fgeom.Children.Add(mp_GPoint(0, 6));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    iOps = 0;
                    break;

                // 2 of 16 cells on a 4-unit tile, diagonal to each other.
                case GrayscalePatternType.Percent20:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    
                    iOps = 0;
                    break;

                // 4 of 16 cells; the marks in column 2 sit one row lower than those in column 0.
                case GrayscalePatternType.Percent25:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(2, 1));
                    fgeom.Children.Add(mp_GPoint(2, 3));
                    iOps = 0;
                    break;

                // 6 of 16 cells: the four cells of the main diagonal plus (2,0) and (0,2).
                case GrayscalePatternType.Percent30:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    

                    iOps = 0;
                    break;

                // 30 of 64 cells, placed on every other cell with alternate rows starting at even
                // and odd columns. Rows 1 and 5 hold three marks and the other rows hold four.
                case GrayscalePatternType.Percent40:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    fgeom.Children.Add(mp_GPoint(6, 0));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(5, 1));
                    fgeom.Children.Add(mp_GPoint(7, 1));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(4, 2));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    fgeom.Children.Add(mp_GPoint(5, 3));
                    fgeom.Children.Add(mp_GPoint(7, 3));
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(2, 4));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(6, 4));
                    fgeom.Children.Add(mp_GPoint(1, 5));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    fgeom.Children.Add(mp_GPoint(0, 6));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GPoint(4, 6));
                    fgeom.Children.Add(mp_GPoint(6, 6));
                    fgeom.Children.Add(mp_GPoint(1, 7));
                    fgeom.Children.Add(mp_GPoint(3, 7));
                    fgeom.Children.Add(mp_GPoint(5, 7));
                    fgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // 2 of 4 cells on a 2-unit tile, which repeats into a checkerboard of single
                // cells.
                case GrayscalePatternType.Percent50:

                    ntileX = 2;
                    ntileY = 2;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    iOps = 0;
                    break;

                // 10 of 16 cells on a 4-unit tile.
                case GrayscalePatternType.Percent60:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(3, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(1, 2));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    iOps = 0;
                    break;

                // 12 of 16 cells on a 4-unit tile.
                case GrayscalePatternType.Percent70:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(1, 0));
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(3, 0));
                    fgeom.Children.Add(mp_GPoint(0, 1));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(1, 2));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 2));
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    iOps = 0;
                    break;

                case GrayscalePatternType.Percent75:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    InvertColors(ref BLACK, ref WHITE);
                    iOps = 0;
                    break;

                // The only tile that is not square: it is 8 units wide and 7 tall, so the viewport
                // repeats every 8 units across and every 7 down. The four marks sit in columns 3
                // and 7, with the column-7 marks two rows below those in column 3.
                case GrayscalePatternType.Percent80:

                    ntileX = 8;
                    ntileY = 7;
                    fgeom.Children.Add(mp_GPoint(3, 0));
                    fgeom.Children.Add(mp_GPoint(3, 4));
                    fgeom.Children.Add(mp_GPoint(7, 2));
                    fgeom.Children.Add(mp_GPoint(7, 6));
                    InvertColors(ref BLACK, ref WHITE);
                    iOps = 0;
                    break;

                case GrayscalePatternType.Percent90:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 5));
                    fgeom.Children.Add(mp_GPoint(4, 1));
                    InvertColors(ref BLACK, ref WHITE);
                    iOps = 0;
                    break;

                // Four marks along the main diagonal of a 4-unit tile. The stroke at (3,3) ends at
                // (4,4), the next tile's corner, so the repeats join into continuous down-right
                // diagonals 4 columns apart.
                case GrayscalePatternType.LightDownwardDiagonal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    iOps = 0;
                    break;

                // Marks the cells of the anti-diagonal, from (0,3) to (3,0). Each mark is still a
                // down-right unit stroke from mp_GPoint.
                case GrayscalePatternType.LightUpwardDiagonal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(1, 2));
                    fgeom.Children.Add(mp_GPoint(2, 1));
                    fgeom.Children.Add(mp_GPoint(3, 0));
                    iOps = 0;
                    break;

                // Eight marks: the main diagonal plus the diagonal just above it, (1,0) to (3,2).
                // (0,3) continues that upper diagonal across the tile edge, giving a stripe two
                // cells thick.
                case GrayscalePatternType.DarkDownwardDiagonal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    fgeom.Children.Add(mp_GPoint(1, 0));
                    fgeom.Children.Add(mp_GPoint(2, 1));
                    fgeom.Children.Add(mp_GPoint(3, 2));
                    iOps = 0;
                    break;

                // Eight marks on the cells whose x+y is 0 or 1 modulo 4, forming an anti-diagonal
                // stripe two cells thick that wraps at the tile edges.
                case GrayscalePatternType.DarkUpwardDiagonal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(0, 1));
                    fgeom.Children.Add(mp_GPoint(1, 0));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(2, 3));
                    fgeom.Children.Add(mp_GPoint(3, 2));
                    iOps = 0;
                    break;

                // A wide stripe drawn row by row as three-cell runs that shift right by one cell
                // per row. At the right edge a run wraps into points and runs on the left, for
                // example row 3 covers cells 6, 7 and 0. The (7,7) point goes into the bgeom
                // layer.
                case GrayscalePatternType.WideDownwardDiagonal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(3, 0, 5, 0));
                    fgeom.Children.Add(mp_GLine(4, 1, 6, 1));
                    fgeom.Children.Add(mp_GLine(5, 2, 7, 2));
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GLine(6, 3, 7, 3));
                    fgeom.Children.Add(mp_GLine(0, 4, 1, 4));
                    fgeom.Children.Add(mp_GPoint(7, 4));
                    fgeom.Children.Add(mp_GLine(0, 5, 2, 5));
                    fgeom.Children.Add(mp_GLine(1, 6, 3, 6));
                    fgeom.Children.Add(mp_GLine(2, 7, 4, 7));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // The mirror of the downward case: the three-cell runs shift left by one cell per
                // row and wrap at the left edge. bgeom receives a full-tile diagonal, (0,0)-(8,8)
                // after mp_GLine.
                case GrayscalePatternType.WideUpwardDiagonal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(4, 0, 6, 0));
                    fgeom.Children.Add(mp_GLine(3, 1, 5, 1));
                    fgeom.Children.Add(mp_GLine(2, 2, 4, 2));
                    fgeom.Children.Add(mp_GLine(1, 3, 3, 3));
                    fgeom.Children.Add(mp_GLine(0, 4, 2, 4));
                    fgeom.Children.Add(mp_GLine(0, 5, 1, 5));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    fgeom.Children.Add(mp_GPoint(0, 6));
                    fgeom.Children.Add(mp_GLine(6, 6, 7, 6));
                    fgeom.Children.Add(mp_GLine(5, 7, 7, 7));
                    bgeom.Children.Add(mp_GLine(0, 0, 7, 7));
                    iOps = 0;
                    break;

                // One vertical line every 4 units.
                case GrayscalePatternType.LightVertical:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 3));
                    iOps = 0;
                    break;

                // One horizontal line every 4 units.
                case GrayscalePatternType.LightHorizontal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 3, 0));
                    iOps = 0;
                    break;

                // On a 2-unit tile the line at x=1 runs from y=0 to y=2, so every second column is
                // drawn as a line.
                case GrayscalePatternType.NarrowVertical:

                    ntileX = 2;
                    ntileY = 2;
                    fgeom.Children.Add(mp_GLine(1, 0, 1, 1));
                    iOps = 0;
                    break;

                // The horizontal counterpart: every second row is a line.
                case GrayscalePatternType.NarrowHorizontal:

                    ntileX = 2;
                    ntileY = 2;
                    fgeom.Children.Add(mp_GLine(0, 1, 1, 1));
                    iOps = 0;
                    break;

                // Two adjacent vertical lines on a 4-unit tile: columns 0 and 1 are drawn and
                // columns 2 and 3 stay empty.
                case GrayscalePatternType.DarkVertical:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 3));
                    fgeom.Children.Add(mp_GLine(1, 0, 1, 3));
                    iOps = 0;
                    break;

                // The horizontal counterpart: rows 0 and 1 are drawn and rows 2 and 3 stay empty.
                case GrayscalePatternType.DarkHorizontal:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 3, 0));
                    fgeom.Children.Add(mp_GLine(0, 1, 3, 1));
                    iOps = 0;
                    break;

                // Two four-cell diagonal dashes side by side, in columns 0 to 3 and 4 to 7, both
                // on rows 2 to 5. Rows 6, 7, 0 and 1 stay empty.
                case GrayscalePatternType.DashedDownwardDiagonal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(2, 4));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(4, 2));
                    fgeom.Children.Add(mp_GPoint(5, 3));
                    fgeom.Children.Add(mp_GPoint(6, 4));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    iOps = 0;
                    break;

                // The upward counterparts, occupying rows 4 to 7 in the same two column halves.
                case GrayscalePatternType.DashedUpwardDiagonal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 7));
                    fgeom.Children.Add(mp_GPoint(1, 6));
                    fgeom.Children.Add(mp_GPoint(2, 5));
                    fgeom.Children.Add(mp_GPoint(3, 4));
                    fgeom.Children.Add(mp_GPoint(4, 7));
                    fgeom.Children.Add(mp_GPoint(5, 6));
                    fgeom.Children.Add(mp_GPoint(6, 5));
                    fgeom.Children.Add(mp_GPoint(7, 4));
                    
                    iOps = 0;
                    break;

                // Two four-unit dashes; the second is shifted by half the tile in both directions,
                // so the dash position alternates every 4 rows.
                case GrayscalePatternType.DashedHorizontal:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(4, 0, 7, 0));
                    fgeom.Children.Add(mp_GLine(0, 4, 3, 4));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Column 0 carries two units at the bottom and two at the top of the tile; these
                // join across the tile edge into one four-unit dash. Column 4 carries a dash in
                // rows 2 to 5.
                case GrayscalePatternType.DashedVertical:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 1));
                    fgeom.Children.Add(mp_GLine(0, 6, 0, 7));
                    fgeom.Children.Add(mp_GLine(4, 2, 4, 5));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Exactly one mark in each row and each column, at scattered positions. bgeom
                // again receives the (7,7) point.
                case GrayscalePatternType.SmallConfetti:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(4, 1));
                    fgeom.Children.Add(mp_GPoint(1, 2));
                    fgeom.Children.Add(mp_GPoint(6, 3));
                    fgeom.Children.Add(mp_GPoint(3, 4));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GPoint(5, 7));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Twelve two-unit vertical strokes. They pair up in adjacent columns to form
                // blocks two units wide, including the pair in columns 7 and 0 that meets across
                // the tile edge.
                case GrayscalePatternType.LargeConfetti:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 1, 0, 2));
                    fgeom.Children.Add(mp_GLine(0, 6, 0, 7));
                    fgeom.Children.Add(mp_GLine(1, 6, 1, 7));
                    fgeom.Children.Add(mp_GLine(2, 2, 2, 3));
                    fgeom.Children.Add(mp_GLine(3, 2, 3, 3));
                    fgeom.Children.Add(mp_GLine(3, 5, 3, 6));
                    fgeom.Children.Add(mp_GLine(4, 0, 4, 1));
                    fgeom.Children.Add(mp_GLine(4, 5, 4, 6));
                    fgeom.Children.Add(mp_GLine(5, 0, 5, 1));
                    fgeom.Children.Add(mp_GLine(6, 4, 6, 5));
                    fgeom.Children.Add(mp_GLine(7, 1, 7, 2));
                    fgeom.Children.Add(mp_GLine(7, 4, 7, 5));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Two V shapes stacked 4 rows apart. The marks descend from (0,0) to a two-cell
                // bottom on row 3 and climb back to (7,0); the second copy spans rows 4 to 7.
                case GrayscalePatternType.ZigZag:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GLine(3, 3, 4, 3));
                    fgeom.Children.Add(mp_GPoint(5, 2));
                    fgeom.Children.Add(mp_GPoint(6, 1));
                    fgeom.Children.Add(mp_GPoint(7, 0));
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(1, 5));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GLine(3, 7, 4, 7));
                    fgeom.Children.Add(mp_GPoint(5, 6));
                    fgeom.Children.Add(mp_GPoint(6, 5));
                    fgeom.Children.Add(mp_GPoint(7, 4));
                    iOps = 0;
                    break;

                // Points and two-cell runs alternate between rows to form the wave. bgeom receives
                // points at (0,0) and (7,7).
                case GrayscalePatternType.Wave:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(2, 0));
                    fgeom.Children.Add(mp_GPoint(5, 0));
                    fgeom.Children.Add(mp_GPoint(7, 0));
                    fgeom.Children.Add(mp_GLine(0, 2, 1, 2));
                    fgeom.Children.Add(mp_GLine(3, 4, 4, 4));
                    fgeom.Children.Add(mp_GPoint(2, 4));
                    fgeom.Children.Add(mp_GPoint(5, 4));
                    fgeom.Children.Add(mp_GPoint(7, 4));
                    fgeom.Children.Add(mp_GLine(0, 6, 1, 6));
                    fgeom.Children.Add(mp_GLine(3, 0, 4, 0));

                    bgeom.Children.Add(mp_GPoint(0, 0));
                    bgeom.Children.Add(mp_GPoint(7, 7));

                    iOps = 0;
                    break;

                // An anti-diagonal across the whole tile, plus a main-diagonal half from (4,4) to
                // (7,7) that branches off it near the tile centre.
                case GrayscalePatternType.DiagonalBrick:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 7));
                    fgeom.Children.Add(mp_GPoint(1, 6));
                    fgeom.Children.Add(mp_GPoint(2, 5));
                    fgeom.Children.Add(mp_GPoint(3, 4));
                    fgeom.Children.Add(mp_GPoint(4, 3));
                    fgeom.Children.Add(mp_GPoint(5, 2));
                    fgeom.Children.Add(mp_GPoint(6, 1));
                    fgeom.Children.Add(mp_GPoint(7, 0));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(5, 5));
                    fgeom.Children.Add(mp_GPoint(6, 6));
                    fgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // The rows between bricks are lines on rows 2 and 6, each spanning columns 1 to 8.
                // The vertical joints sit at column 0 for rows 1 to 6 and at column 4 for rows 0,
                // 1, 6 and 7, so the joints alternate between the two brick courses.
                case GrayscalePatternType.HorizontalBrick:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    fgeom.Children.Add(mp_GPoint(4, 1));
                    fgeom.Children.Add(mp_GLine(0, 1, 0, 5));
                    fgeom.Children.Add(mp_GPoint(4, 6));
                    fgeom.Children.Add(mp_GPoint(4, 7));
                    fgeom.Children.Add(mp_GLine(1, 2, 7, 2));
                    fgeom.Children.Add(mp_GLine(1, 6, 7, 6));
                    iOps = 0;
                    break;

                case GrayscalePatternType.Weave:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(1, 1));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    fgeom.Children.Add(mp_GPoint(5, 1));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    fgeom.Children.Add(mp_GPoint(7, 3));
                    fgeom.Children.Add(mp_GPoint(5, 3));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GPoint(1, 7));
                    fgeom.Children.Add(mp_GPoint(3, 7));
                    fgeom.Children.Add(mp_GPoint(5, 5));
                    fgeom.Children.Add(mp_GPoint(6, 6));
                    fgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Solid two-row bands in columns 0 to 3 at rows 0-1 and 6-7; these meet across the
                // tile edge into a four-row band. Between the bands, rows 2 to 5 hold a checker of
                // single cells.
                case GrayscalePatternType.Plaid:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(0, 0, 3, 0));
                    fgeom.Children.Add(mp_GLine(0, 1, 3, 1));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(4, 2));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    fgeom.Children.Add(mp_GPoint(5, 3));
                    fgeom.Children.Add(mp_GPoint(7, 3));
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(2, 4));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(6, 4));
                    fgeom.Children.Add(mp_GPoint(1, 5));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(5, 5));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    fgeom.Children.Add(mp_GLine(0, 6, 3, 6));
                    fgeom.Children.Add(mp_GLine(0, 7, 3, 7));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                case GrayscalePatternType.Divot:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 1));
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(3, 7));
                    fgeom.Children.Add(mp_GPoint(4, 6));
                    fgeom.Children.Add(mp_GPoint(7, 2));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Dotted lines along row 6 and column 7, one mark every 2 units, meeting at (7,6).
                case GrayscalePatternType.DottedGrid:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(1, 6));
                    fgeom.Children.Add(mp_GPoint(3, 6));
                    fgeom.Children.Add(mp_GPoint(5, 6));
                    fgeom.Children.Add(mp_GPoint(7, 6));
                    fgeom.Children.Add(mp_GPoint(7, 4));
                    fgeom.Children.Add(mp_GPoint(7, 2));
                    fgeom.Children.Add(mp_GPoint(7, 0));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    iOps = 0;
                    break;

                // Six marks at even coordinates: four on the main diagonal plus (2,6) and (6,2).
                // Because (0,0) repeats at (8,0), the repeated tiles form dotted diagonals in both
                // directions.
                case GrayscalePatternType.DottedDiamond:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 0));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(6, 6));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    iOps = 0;
                    break;

                case GrayscalePatternType.Shingle:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(1, 4));
                    fgeom.Children.Add(mp_GPoint(2, 5));
                    fgeom.Children.Add(mp_GPoint(3, 5));
                    fgeom.Children.Add(mp_GPoint(4, 6));
                    fgeom.Children.Add(mp_GPoint(5, 6));
                    fgeom.Children.Add(mp_GPoint(6, 7));
                    fgeom.Children.Add(mp_GPoint(4, 4));
                    fgeom.Children.Add(mp_GPoint(5, 3));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    fgeom.Children.Add(mp_GPoint(7, 2));
                    fgeom.Children.Add(mp_GPoint(7, 0));
                    fgeom.Children.Add(mp_GPoint(7, 1));
                    iOps = 0;
                    break;

                // On a 4-unit tile, rows 0 and 2 are full, row 1 has its middle pair and row 3 its
                // two outer cells, so the gaps in rows 1 and 3 alternate.
                case GrayscalePatternType.Trellis:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 3, 0));
                    fgeom.Children.Add(mp_GLine(1, 1, 2, 1));
                    fgeom.Children.Add(mp_GLine(0, 2, 3, 2));
                    fgeom.Children.Add(mp_GPoint(0, 3));
                    fgeom.Children.Add(mp_GPoint(3, 3));
                    iOps = 0;
                    break;

                // Short runs and points forming rounded shapes. This case also adds (7,7) to bgeom
                // and calls InvertColors, as the Percent75 to Percent90 cases do.
                case GrayscalePatternType.Sphere:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GLine(1, 0, 3, 0));
                    fgeom.Children.Add(mp_GLine(1, 1, 3, 1));
                    fgeom.Children.Add(mp_GPoint(0, 2));
                    fgeom.Children.Add(mp_GPoint(4, 2));
                    fgeom.Children.Add(mp_GLine(1, 3, 2, 3));
                    fgeom.Children.Add(mp_GPoint(0, 6));
                    fgeom.Children.Add(mp_GPoint(4, 6));
                    fgeom.Children.Add(mp_GLine(1, 7, 3, 7));
                    fgeom.Children.Add(mp_GLine(5, 7, 6, 7));
                    fgeom.Children.Add(mp_GLine(5, 3, 7, 3));
                    fgeom.Children.Add(mp_GLine(5, 4, 7, 4));
                    fgeom.Children.Add(mp_GLine(5, 5, 7, 5));
                    bgeom.Children.Add(mp_GPoint(7, 7));
                    InvertColors(ref BLACK, ref WHITE);
                    iOps = 0;
                    break;

                // The LargeGrid construction on a 4-unit tile, so the cells are 4 units wide.
                case GrayscalePatternType.SmallGrid:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GLine(0, 0, 3, 0));
                    fgeom.Children.Add(mp_GLine(0, 0, 0, 3));
                    iOps = 0;
                    break;

                // Two 2 by 2 squares in opposite quarters of a 4-unit tile. iOps 1 fills them
                // instead of stroking them, which gives a checkerboard of 2-unit squares.
                case GrayscalePatternType.SmallCheckerboard:

                    ntileX = 4;
                    ntileY = 4;
                    fgeom.Children.Add(mp_GRect(0, 0, 2, 2));
                    fgeom.Children.Add(mp_GRect(2, 2, 2, 2));
                    iOps = 1;
                    break;

                // The same construction with 4 by 4 squares on an 8-unit tile.
                case GrayscalePatternType.LargeCheckerboard:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GRect(0, 0, 4, 4));
                    fgeom.Children.Add(mp_GRect(4, 4, 4, 4));
                    iOps = 1;
                    break;

                // Fourteen marks tracing a diamond outline. Its top and left corners are (4,0) and
                // (0,4); its right and bottom corners fall on the neighbouring tiles' copies of
                // those two marks.
                case GrayscalePatternType.OutlinedDiamond:

                    ntileX = 8;
                    ntileY = 8;
                    fgeom.Children.Add(mp_GPoint(0, 4));
                    fgeom.Children.Add(mp_GPoint(1, 3));
                    fgeom.Children.Add(mp_GPoint(2, 2));
                    fgeom.Children.Add(mp_GPoint(3, 1));
                    fgeom.Children.Add(mp_GPoint(4, 0));
                    fgeom.Children.Add(mp_GPoint(5, 1));
                    fgeom.Children.Add(mp_GPoint(6, 2));
                    fgeom.Children.Add(mp_GPoint(7, 3));
                    fgeom.Children.Add(mp_GPoint(7, 5));
                    fgeom.Children.Add(mp_GPoint(6, 6));
                    fgeom.Children.Add(mp_GPoint(5, 7));
                    fgeom.Children.Add(mp_GPoint(3, 7));
                    fgeom.Children.Add(mp_GPoint(2, 6));
                    fgeom.Children.Add(mp_GPoint(1, 5));
                    iOps = 0;
                    break;

                // The same rotated square as DiagonalCross, but with iOps 1, so it is filled
                // instead of outlined.
                case GrayscalePatternType.SolidDiamond:

                    ntileX = 7;
                    ntileY = 7;
                    fgeom.Children.Add(mp_GRect(1, 1, 5, 5));
                    fgeom.Transform = new RotateTransform(45, 3, 3);
                    iOps = 1;
                    break;
            }

            // A rectangle in the background color, filled to exactly the tile bounds, with no pen.
            GeometryDrawing bgd = new GeometryDrawing(new SolidColorBrush(WHITE),
                                                           null,
                                                           new RectangleGeometry(new System.Windows.Rect(0, 0, ntileX, ntileY)));

            // A brush in the foreground color and a 1-unit pen for the foreground shapes. Both are
            // frozen before the drawing takes them.
            SolidColorBrush blackBrush = new SolidColorBrush(BLACK);
            Pen blackPen = new Pen(blackBrush, 1);
            blackBrush.Freeze();
            blackPen.Freeze();

            // A second brush and pen, used only for the bgeom layer and frozen the same way.
            SolidColorBrush whiteBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            Pen whitePen = new Pen(whiteBrush, 1);
            whiteBrush.Freeze();
            whitePen.Freeze();

            GeometryDrawing fgd;
            // Stays null when a pattern adds nothing to bgeom; the drawing group below then leaves
            // that layer out.
            GeometryDrawing sbgd = null;

            // Mode 0 outlines the shapes with the pen and gives them no fill. The line geometries
            // from mp_GLine and mp_GPoint enclose no area, so they become visible only when
            // stroked.
            if (iOps == 0)
            {
                fgd = new GeometryDrawing(null, blackPen, fgeom);

                if (bgeom.Children.Count > 0)
                {
                    sbgd = new GeometryDrawing(null, whitePen, bgeom);
                }
            }
            else
            {
                // Mode 1 fills the shapes and draws them without a pen. The rectangles therefore
                // keep their exact grid edges instead of gaining a half-unit of stroke on each
                // side.
                fgd = new GeometryDrawing(blackBrush, null, fgeom);

                if (bgeom.Children.Count > 0)
                {
                    sbgd = new GeometryDrawing(whiteBrush, null, bgeom);
                }
            }

            // Children are drawn in the order they are added: the bgeom layer first, then the
            // white background over it, then the foreground on top.
            DrawingGroup dg = new DrawingGroup();

            if (sbgd != null)
            {
                dg.Children.Add(sbgd);
            }

            dg.Children.Add(bgd);
            dg.Children.Add(fgd);
            br.Drawing = dg;

            // Stretch.None keeps the drawing at its own size instead of scaling it. With Absolute
            // units, the viewport (0,0,ntileX,ntileY) sets each tile to the pattern's grid size (8
            // by 8 units for Horizontal), and TileMode.Tile repeats it in both directions.
            br.Stretch = Stretch.None;
            br.ViewportUnits = BrushMappingMode.Absolute;
            br.Viewport = new System.Windows.Rect(0, 0, ntileX, ntileY);
            br.TileMode = TileMode.Tile;
            // Freezing the brush also freezes its drawing, geometries and transforms. The returned
            // brush can no longer be changed and can be shared, including across threads.
            br.Freeze();
            return br;
        }


        /// <summary>
        /// Turns an inclusive run of grid cells into a line geometry. Each coordinate that differs
        /// between the two ends has its end extended by one, so (0,0,7,0) becomes (0,0)-(8,0) and
        /// covers all eight cells. All callers pass X2 ≥ X1 and Y2 ≥ Y1; when both pairs are equal,
        /// the line has zero length.
        /// </summary>
        private LineGeometry mp_GLine(int X1, int Y1, int X2, int Y2)
        {
            if (X1 != X2)
            {
                X2++;
            }

            // Checked independently of X, so a diagonal run such as (0,4,11,15) has both ends
            // extended and becomes (0,4)-(12,16), keeping its slope of 1.
            if (Y1 != Y2)
            {
                Y2++;
            }

            return new LineGeometry(new System.Windows.Point(X1, Y1), new System.Windows.Point(X2, Y2));
        }

        /// <summary>
        /// Marks one grid cell with a unit diagonal from (X1,Y1) to (X1+1,Y1+1); for example, (4,0)
        /// gives (4,0)-(5,1), whose midpoint is the cell centre. The stroke always runs down-right,
        /// whatever the surrounding pattern.
        /// </summary>
        private LineGeometry mp_GPoint(int X1, int Y1)
        {
            return new LineGeometry(new System.Windows.Point(X1, Y1), new System.Windows.Point(X1 + 1, Y1 + 1));
        }

        /// <summary>
        /// Takes a width and height rather than an end corner, so (2,2,2,2) covers 2 to 4 on both
        /// axes. The checkerboards and SolidDiamond fill the result; DiagonalCross strokes it.
        /// </summary>
        private RectangleGeometry mp_GRect(int X, int Y, int Width, int Height)
        {
            return new RectangleGeometry(new System.Windows.Rect(X, Y, Width, Height));
        }

        /// <summary>
        /// Swaps the two colors through a temporary. Both arguments are passed by reference, so the
        /// caller's variables exchange values.
        /// </summary>
        private void InvertColors(ref System.Windows.Media.Color clrForeColor, ref System.Windows.Media.Color clrBackColor)
        {
            System.Windows.Media.Color TmpColor = clrBackColor;
            clrBackColor = clrForeColor;
            clrForeColor = TmpColor;
        }
    }
}
