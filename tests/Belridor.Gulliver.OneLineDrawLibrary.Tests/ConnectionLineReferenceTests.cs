using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

/// <summary>Mends of 058 that a run here can show.</summary>
public class ConnectionLineReferenceTests
{
    /// <summary>
    /// A wire's page reference is first written, then overwritten with the section text (as the letter-size
    /// helper's AddToSectionReference does): the stored placeholder takes the new text, once.
    /// </summary>
    [Fact]
    public void OverwritingAConnectionLinesReferenceTextStoresTheNewText()
    {
        Grid grid = new(GridType.Fixed8RowInfiniteColumn);
        ConnectionLine line = new(1, 0, 1, 1, grid);

        line.AddTextReplacement("To Page {###} for input {####}", "TO PAGE 4");
        line.AddTextReplacement("To Page {###} for input {####}", "TO SECTION 2", true);

        OneLineTextReplacementPlaceHolder entry = Assert.Single(line.TextReplacementContext);
        Assert.Equal("TO SECTION 2", entry.TextToReplace);
    }
}
