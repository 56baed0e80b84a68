/*
 * Turns one laid-out page and its one-line items into a DXF page model of a given size and number.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.OneLine;
namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    internal interface IPageComposer
    {
        IDxfPageModel ComposePage(IPage page, PageSizeType pageSizeType, bool addMultipleModels, int pageNumber, IEnumerable<IOneLineItem> oneLineItems);
    }
}
