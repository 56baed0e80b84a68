using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

public class PagePlaceholderTests
{
    /// <summary>
    /// A page's placeholder filled twice, as the footers fill {pageinfo} and {D7}: an overwrite replaces the
    /// stored text, and an add without overwrite leaves it.
    /// </summary>
    [Fact]
    public void PageOverwritesAPlaceholderItAlreadyHolds()
    {
        Page page = new(PageSizeType.Letter, 1);

        page.AddTextReplacement("{pageinfo}", "PAGE 1 OF 2");
        page.AddTextReplacement("{pageinfo}", "PAGE 2 OF 2", true);
        page.AddTextReplacement("{pageinfo}", "PAGE 3 OF 3");

        Assert.Equal("PAGE 2 OF 2", page.TextReplacementContext.Single(k => k.TextPlaceHolder == "{pageinfo}").TextToReplace);
    }
}
