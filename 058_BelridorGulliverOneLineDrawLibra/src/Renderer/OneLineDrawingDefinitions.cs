/*
 * OneLineDrawingDefinitions: declared nowhere in the first commit. LetterSizeConnectionHelper reads
 * convertor.DrawLineAcrossMultipalSheet, the lines that run across several sheets, each as the grid cell it ends in
 * (x the row, y the column) and the column dx it reaches. No file of the first commit adds to it, so it stays empty
 * and only the page's own rows let a connection through.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal static class OneLineDrawingDefinitions
    {
        internal static readonly Convertor convertor = new Convertor();

        internal class Convertor
        {
            public List<(int x, int y, int dx)> DrawLineAcrossMultipalSheet { get; } = new List<(int x, int y, int dx)>();
        }
    }
}
