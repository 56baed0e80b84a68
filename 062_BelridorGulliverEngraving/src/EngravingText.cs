/*
 * One text line of a button's engraving, which EngravingInfo reads for alias lines, font size and
 * alignments.
 */
using System.Diagnostics.CodeAnalysis;
namespace Belridor.Gulliver.Engraving;
public class EngravingText
{
    public int Line { get; set; }
    public string String { get; set; }
    public int Size { get; set; }
    public string Vertical_Alignment { get; set; }
    public string Horizontal_Alignment { get; set; }
}
