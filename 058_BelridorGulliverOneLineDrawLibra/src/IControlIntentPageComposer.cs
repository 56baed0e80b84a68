/*
 * Declares the contract that turns one report page into a DXF page model for a given page size and
 * page number, and exposes its drawing utility.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IControlIntentPageComposer
{
    IDxfDraw DrawUtility { get; }
    IDxfPageModel ComposePage(IControlIntentPage page, PageSizeType pageSizeType, bool composeAsync, int pageNumber);
}
