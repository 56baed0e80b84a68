/*
 * Splits a grid into a list of pages of the breaker's PageSizeType, given the page count before it
 * and the total page count.
 */
using System.Collections.Generic;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal interface IGridPageBreaker
    {
        PageSizeType PageSizeType { get; }

        IList<IPage> BreakPages(IGrid data, int previousPageCount, int totalPageCount, bool isPartOfReportPackage);
    }
}
