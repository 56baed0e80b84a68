/*
 * Lays out the area boxes of each floor onto report pages, filling each page column by column from
 * top to bottom and starting a new page when the columns run out. BreakPages runs
 * PopulateAreasToDraw per floor, which gets a slot from GetNextAvailablePoint, splits areas taller
 * than the page limit and records notes for similar areas. When no slot remains, AddPage and
 * PopulateAreasToDraw recurse onto a fresh page. The cursor, column index, page count and pending
 * notes are fields shared by every method. Pending notes are placed after layout, then every
 * footer is filled.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    using Belridor.Gulliver.Infrastructure.ProgressNotifier;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// breaks the pages for one line draw.
    /// </summary>
    public class ControlIntentPageBreaker : IControlIntentPageBreaker
    {
        /// <summary>
        /// Stores the avaibale point.
        /// </summary>
        private Point nextAvailablePoint = PageProperties.PageTopLeftPoint;

        /// <summary>
        /// Stores the page count.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// Stores the page number
        /// </summary>
        private IList<IControlIntentPage> pages;

        /// <summary>
        /// Stores the current column index.
        /// </summary>
        private int currentColumnIndex;

        /// <summary>
        /// Annotations for report.
        /// </summary>
        private Dictionary<int, string> AnnotationsForReport;

        /// <summary>
        /// Stores the cancellation token.
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// Stores the number of total areas getting printed.
        /// </summary>
        private int totalAreas;

        /// <summary>
        /// Stores the number of Areas Popuplated.
        /// </summary>
        private int areasPopuplated;

        /// <summary>
        /// Reference to report items.
        /// </summary>
        private IEnumerable<NameParameterItemForReport> reportItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentPageBreaker"/> class
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        public ControlIntentPageBreaker(CancellationToken token)
        {
            // The token is checked before each floor and each area, so a cancellation throws
            // OperationCanceledException out of BreakPages partway through layout.
            this.cancellationToken = token;
        }

        /// <summary>
        /// Breaks the pages.
        /// </summary>
        /// <param name="data">Data of Floors.</param>
        /// <param name="controlIntentParameters">Parameters For Control Intent.</param>
        /// <param name="progressCallback">Call back for progress notification.</param>
        /// <returns>List of pages.</returns>
        public IList<IControlIntentPage> BreakPages(IList data, ControlIntentParameters controlIntentParameters, Action<ProgressEventArgs> progressCallback)
        {
            // Page numbers continue from PreviousPageCount because AddPage pre-increments it: with
            // 4 earlier pages, the first page made here is number 5.
            this.pageCount = controlIntentParameters.PreviousPageCount;
            this.reportItems = controlIntentParameters.ReportItems;
            this.pages = new List<IControlIntentPage>();
            // Only FloorControlIntentItem entries are used, and other items in data are ignored.
            // The query is deferred, so it is enumerated again for the count, the loop and
            // LastOrDefault.
            var floors = data.OfType<FloorControlIntentItem>();
            this.AnnotationsForReport = new Dictionary<int, string>();
            // A first page always exists before any floor is laid out, so pages.Last() and
            // LastOrDefault below never see an empty list.
            this.AddPage();
            // The count is taken before layout because it is the denominator of the progress
            // percentage.
            this.totalAreas = floors.SelectMany(floor => floor.ChildAreas).Count();
            foreach (var floor in floors)
            {
                this.cancellationToken.ThrowIfCancellationRequested();
                // This copy lets splitting and removal during layout leave floor.ChildAreas
                // untouched. Each floor also gets its own decorator map.
                var areasToAccomodate = new List<AreaControlIntentItem>(floor.ChildAreas);
                var decoratorMaps = new Dictionary<IControlIntentItem, AreaControlIntentDecorator>();
                // Layout always continues on the latest page, which may have been added while
                // laying out the previous floor. Cursor and column state carry over from that
                // floor too.
                this.PopulateAreasToDraw(this.pages.Last(), floor, areasToAccomodate, progressCallback, decoratorMaps);
            }

            // Notes for similar areas from all floors are placed only after every area, starting
            // at the current cursor on the last page.
            this.AddAnnotationsForPage(this.pages.LastOrDefault(), floors.LastOrDefault());
            this.cancellationToken.ThrowIfCancellationRequested();
            foreach (var page in pages)
            {
              // The total passed is TotalPageCount plus the pages made here. Footers are filled
              // last because that count is known only once layout ends.
              page.FillFooter(controlIntentParameters.TotalPageCount + pages.Count, controlIntentParameters.IsPartOfReportPackage);
            }

            return this.pages;
        }

        /// <summary>
        /// Populates Areas To Draw.
        /// </summary>
        /// <param name="page">Page To Print Area.</param>
        /// <param name="floorItem">Floor plan of areas.</param>
        /// <param name="areasToAccomodate">Total Areas to accomodate.</param>
        /// <param name="progressCallback">Total Areas to accomodate.</param>
        /// <param name="decoratorMaps">Total Areas to accomodate.</param>
        private void PopulateAreasToDraw(IControlIntentPage page, FloorControlIntentItem floorItem, List<AreaControlIntentItem> areasToAccomodate, Action<ProgressEventArgs> progressCallback, Dictionary<IControlIntentItem, AreaControlIntentDecorator> decoratorMaps)
        {
            // A floor's first area asks for a new column unless the cursor already sits at a
            // column top. Later areas stack beneath it.
            var startFromNewColumn = true;
            while (areasToAccomodate.Any())
            {
                this.cancellationToken.ThrowIfCancellationRequested();
                var area = areasToAccomodate[0];
                // A decorator is built once per area. An area retried on a new page, or a split
                // remainder registered by SplitAreaDecoratorIfRequired, reuses its entry.
                if (!decoratorMaps.ContainsKey(area))
                {
                    decoratorMaps.Add(area, new AreaControlIntentDecorator(area, floorItem, this.reportItems));
                }

                AreaControlIntentDecorator areaDecorator = decoratorMaps[area];
                Point? nextAvlPoint = this.GetNextAvailablePoint(areaDecorator, startFromNewColumn);
                if (nextAvlPoint.HasValue)
                {
                    // Splitting happens before placement, and the remainder is inserted right
                    // after this area, so it is laid out next, possibly in a new column or on a
                    // new page.
                    this.SplitAreaDecoratorIfRequired(areasToAccomodate, decoratorMaps, areaDecorator);
                    this.CheckAndFillAnnotations(areaDecorator);
                    areaDecorator.InsertionPoint = nextAvlPoint.Value;
                    page.ChildAreas.Add(areaDecorator);

                    this.areasPopuplated++;
                    if (progressCallback != null)
                    {
                        // The percentage is rounded up: after 3 of 8 areas, Math.Ceiling(300 /
                        // 8.0) gives 38. This runs only after an area is placed, so a totalAreas
                        // of zero never reaches the division.
                        progressCallback(new ProgressEventArgs(Math.Ceiling((double)(this.areasPopuplated * 100) / this.totalAreas)));
                    }

                    // A floor is mapped only to the first column where it appears on this page.
                    // The page's FillFooter reads this mapping to label the columns.
                    if (!page.FloorColumnMapping.Values.Contains(floorItem))
                    {
                        page.FloorColumnMapping[this.currentColumnIndex] = floorItem;
                    }
                }
                else
                {
                    // The area is not removed, so the recursive call retries it first on the new
                    // page. The break ends this loop because the recursion has already worked
                    // through the shared list.
                    this.AddPage(floorItem, areasToAccomodate, progressCallback, decoratorMaps);
                    break;
                }

                startFromNewColumn = false;
                // Removal comes after placement, so a split remainder inserted at index 1 moves to
                // index 0 for the next pass.
                areasToAccomodate.RemoveAt(0);
            }
        }

        /// <summary>
        /// Split Area Decorator if its more than that can be accomodated in page.
        /// </summary>
        /// <param name="areasToAccomodate">List of areas which needs to be drawn.</param>
        /// <param name="decoratorMaps">Area control intent descorator map.</param>
        /// <param name="areaDecorator">Area which needs to be printed.</param>
        private void SplitAreaDecoratorIfRequired(List<AreaControlIntentItem> areasToAccomodate, Dictionary<IControlIntentItem, AreaControlIntentDecorator> decoratorMaps, AreaControlIntentDecorator areaDecorator)
        {
            // Y falls toward the page bottom, so the cursor's Y minus the bottom point's Y is the
            // room left in the column.
            double? remainingHeightToBeSplit = null;

            //Calculate the space left before page Bottom
            double spaceLeft = this.nextAvailablePoint.Y - PageProperties.PageBottomLeftPoint.Y;

            // An area taller than MaxHeight is split at spaceLeft when at least 2 units remain,
            // otherwise at MaxHeight. Shorter areas are never split. spaceLeft is measured from
            // the cursor as GetNextAvailablePoint left it.
            if (spaceLeft >= 2d && areaDecorator.Bound.Height > PageProperties.MaxHeight)
            {
                remainingHeightToBeSplit = spaceLeft;
            }
            else if (areaDecorator.Bound.Height > PageProperties.MaxHeight)
            {
                remainingHeightToBeSplit = PageProperties.MaxHeight;
            }

            if (remainingHeightToBeSplit.HasValue)
            {
                var splitAreaControIntentDecorator = areaDecorator.SplitAreaControlIntentDecorator(remainingHeightToBeSplit.Value);
                // A null result means nothing was split off, and the list and map stay unchanged.
                if (splitAreaControIntentDecorator != null)
                {
                    // Either branch puts the remainder directly after the current area at index 0,
                    // so it is placed before the next original area.
                    if (areasToAccomodate.Count > 1)
                    {
                        areasToAccomodate.Insert(1, (AreaControlIntentItem)splitAreaControIntentDecorator.ObjectToDecorate);
                    }
                    else
                    {
                        areasToAccomodate.Add((AreaControlIntentItem)splitAreaControIntentDecorator.ObjectToDecorate);
                    }

                    // The remainder is registered so PopulateAreasToDraw reuses this decorator.
                    // Dictionary.Add throws if its item is already a key.
                    decoratorMaps.Add(splitAreaControIntentDecorator.ObjectToDecorate, splitAreaControIntentDecorator);
                    this.totalAreas++;
                }
            }
        }

        /// <summary>
        /// Add Annotations For page
        /// </summary>
        /// <param name="page">The current page for annotations.</param>
        /// <param name="floorItem">The current floor item for annotations.</param>
        private void AddAnnotationsForPage(IControlIntentPage page, FloorControlIntentItem floorItem)
        {
            // -1 marks that no notes are pending. Real keys start at 1 in CheckAndFillAnnotations,
            // so the marker never clashes with one.
            int annotationStartKey = this.AnnotationsForReport.Count > 0 ? this.AnnotationsForReport.Keys.FirstOrDefault() : -1;
            while (annotationStartKey != -1)
            {
                var annotationDecorator = new PageAnnotationDecorator(annotationStartKey, this.AnnotationsForReport[annotationStartKey]);
                Point? nextPossibleAnnotationPoint = null;

                // A note fits if it ends above the page bottom. At the page's top-left point it is
                // placed whatever its height.
                if ((this.nextAvailablePoint.Y - annotationDecorator.Bound.Height) > PageProperties.PageBottomLeftPoint.Y || PageProperties.PageTopLeftPoint == this.nextAvailablePoint)
                {
                    nextPossibleAnnotationPoint = this.nextAvailablePoint;
                    annotationStartKey = this.AnnotationsForReport.Count > 0 ? this.AnnotationsForReport.Keys.FirstOrDefault() : -1;
                }
                else
                {
                    // Otherwise the cursor moves to the top of the next column. Past the last
                    // column no point is set, and a new page follows.
                    this.currentColumnIndex += 1;
                    if (this.currentColumnIndex < PageProperties.NumberOfAreasPerRow)
                    {
                        this.nextAvailablePoint = new Point(this.nextAvailablePoint.X + PageProperties.AreaWidth + PageProperties.MarginBetweenAreaBoxes, PageProperties.PageTopLeftPoint.Y);
                        nextPossibleAnnotationPoint = this.nextAvailablePoint;
                    }
                }

                if (nextPossibleAnnotationPoint.HasValue)
                {
                    // Notes are stacked with no margin between them, unlike areas.
                    annotationDecorator.ResetInsertionPoint(this.nextAvailablePoint);
                    page.ChildAnnotations.Add(annotationDecorator);
                    this.AnnotationsForReport.Remove(annotationStartKey);
                    annotationStartKey = this.AnnotationsForReport.Count > 0 ? this.AnnotationsForReport.Keys.FirstOrDefault() : -1;
                    this.nextAvailablePoint = new Point(this.nextAvailablePoint.X, this.nextAvailablePoint.Y - annotationDecorator.Bound.Height);
                }
                else
                {
                    // The recursive call places all remaining notes on the new page, adding
                    // further pages as needed, so the dictionary is empty on return and this loop
                    // ends.
                    this.AddAnnotationsForPage(this.AddPage(), floorItem);
                    annotationStartKey = this.AnnotationsForReport.Count > 0 ? this.AnnotationsForReport.Keys.FirstOrDefault() : -1;
                }
            }
        }

        /// <summary>
        /// Check and fills Anootations.
        /// </summary>
        /// <param name="areaDecorator">Area decorator to be added.</param>
        private void CheckAndFillAnnotations(AreaControlIntentDecorator areaDecorator)
        {
            // Only similar areas that are not drawn inside their own box, and that have names to
            // list, get a numbered note. With no notes yet LastOrDefault gives 0, so the first ID
            // is 1 and the next is 2. The note text is the names joined by commas.
            if (areaDecorator.HasSimilarAreas && !areaDecorator.PrintAllSimilarAreasWithinAreaBox && areaDecorator.AreasToIncludeAsAnnotation.Count > 0)
            {
                int lastAnnotationKey = this.AnnotationsForReport.Keys.LastOrDefault();
                areaDecorator.AnnotationID = lastAnnotationKey + 1;
                this.AnnotationsForReport.Add(lastAnnotationKey + 1, string.Join(", ", areaDecorator.AreasToIncludeAsAnnotation));
            }
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="floorItem">Floor item.</param>
        /// <param name="areasToAccomoadate">Areas to accomodate in the new page.</param>
        /// <param name="progressCallback">callback for progress update.</param>
        /// <param name="decoratorMaps">Area Decorator maps.</param>
        private void AddPage(FloorControlIntentItem floorItem, List<AreaControlIntentItem> areasToAccomoadate, Action<ProgressEventArgs> progressCallback, Dictionary<IControlIntentItem, AreaControlIntentDecorator> decoratorMaps)
        {
            // A fresh page is started and the same remaining list is laid out there, while the
            // caller breaks its own loop.
            var newPage = this.AddPage();
            this.PopulateAreasToDraw(newPage, floorItem, areasToAccomoadate, progressCallback, decoratorMaps);
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <returns>page added.</returns>
        private IControlIntentPage AddPage()
        {
            // The cursor returns to the top-left and the column to 0, so every page fills from its
            // first column.
            this.nextAvailablePoint = PageProperties.PageTopLeftPoint;
            this.currentColumnIndex = 0;
            // The count is pre-incremented, so page numbers never repeat within one run.
            var newPage = new ControlIntentPage(++this.pageCount);
            this.pages.Add(newPage);
            return newPage;
        }

        /// <summary>
        /// Gets nextavailable point.
        /// </summary>
        /// <param name="areaDecorator">Area decorator for which we need avaibale point.</param>
        /// <param name="startFromNewColumn">True if we need to draw in new coumn.</param>
        /// <returns>Next avaible point for area decorator.</returns>
        private Point? GetNextAvailablePoint(AreaControlIntentDecorator areaDecorator, bool startFromNewColumn)
        {
            Point? nextAvlPoint = null;

            // The cursor is reused when a floor is continuing or when it sits at a column top.
            // Otherwise a floor's first area jumps to the next column.
            if (startFromNewColumn == false || this.nextAvailablePoint.Y == PageProperties.PageTopLeftPoint.Y)
            {
                // At the page's top-left point an area is always accepted whatever its height,
                // which leaves a tall area to SplitAreaDecoratorIfRequired.
                if ((this.nextAvailablePoint.Y - areaDecorator.Bound.Height > PageProperties.PageBottomLeftPoint.Y) || PageProperties.PageTopLeftPoint == this.nextAvailablePoint)
                {
                    nextAvlPoint = this.nextAvailablePoint;
                }
                else
                {
                    // The column index advances even when this takes it past the last column. The
                    // null return then makes the caller add a page, and AddPage resets the index.
                    this.currentColumnIndex += 1;
                    if (this.currentColumnIndex < PageProperties.NumberOfAreasPerRow)
                    {
                        // In the next column X moves right by AreaWidth plus
                        // MarginBetweenAreaBoxes, and Y returns to the page top.
                        this.nextAvailablePoint = new Point(this.nextAvailablePoint.X + PageProperties.AreaWidth + PageProperties.MarginBetweenAreaBoxes, PageProperties.PageTopLeftPoint.Y);
                        nextAvlPoint = this.nextAvailablePoint;
                    }
                }
            }
            else
            {
                this.currentColumnIndex += 1;
                if (this.currentColumnIndex < PageProperties.NumberOfAreasPerRow)
                {
                    this.nextAvailablePoint = new Point(this.nextAvailablePoint.X + PageProperties.AreaWidth + PageProperties.MarginBetweenAreaBoxes, PageProperties.PageTopLeftPoint.Y);
                    nextAvlPoint = this.nextAvailablePoint;
                }
            }

            if (nextAvlPoint.HasValue)
            {
                // The cursor moves below the placed area plus one margin, so the next area starts
                // there.
                this.nextAvailablePoint = new Point(this.nextAvailablePoint.X, this.nextAvailablePoint.Y - areaDecorator.Bound.Height - PageProperties.MarginBetweenAreaBoxes);
            }

            return nextAvlPoint;
        }
    }
}
