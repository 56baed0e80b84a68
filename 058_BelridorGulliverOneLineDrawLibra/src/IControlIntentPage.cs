/*
 * Declares a report page as a report item that also takes part in text replacement. The page
 * carries its page number, its child area and annotation decorators, and an int-keyed
 * FloorColumnMapping. FillFooter takes the total page count and whether the page is part of a
 * report package.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IControlIntentPage : IControlIntentItem, ITextReplacementContextAware
{
    int PageNumber { get; }
    IList<AreaControlIntentDecorator> ChildAreas { get; }
    IList<PageAnnotationDecorator> ChildAnnotations { get; }
    IDictionary<int, IControlIntentItem> FloorColumnMapping { get; }
    void FillFooter(int pageCount, bool isPartOfReportPackage);
}
