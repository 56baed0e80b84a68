/*
 * Builds the drawing page model for one control-intent page. The title block is fetched from the
 * source catalog with the page's text replacements, and the area composer draws the page's child
 * areas into it. Each annotation is then drawn as its ID and its wrapped text, and pages in a bid
 * or design phase also get a stamp block. One cancellation token is held here and passed to the
 * area composer; it is checked before the block is fetched and again before annotations are drawn.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Threading;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class ControlIntentPageComposer : IControlIntentPageComposer
    {
        CancellationToken cancellationToken;
        ControlIntentAreaComposer areaComposer;

        /// <summary>
        /// Fixed insertion point for the stamp block in the title block's coordinates. It is the
        /// same for every page because the D-size title block is always used.
        /// </summary>
        private readonly Point notForConstructionInsertionPoint = new Point(31, 2.3);
        private const string pageBlockDSize = "TitleBlock D-Size";
        private const string catalogKeySource = "ControlIntentSource";
        private const string notForConstruction = "TextBlock Not For Construction";

        /// <summary>
        /// Initializes an instance of the <see cref="ControlIntentPageComposer"/> class with an associated <see cref="cancellationToken"/>.
        /// </summary>
        /// <param name="token"></param>
        public ControlIntentPageComposer(CancellationToken token)
        {
            this.cancellationToken = token;
            this.areaComposer = new ControlIntentAreaComposer(token);
        }

        /// <summary>
        /// Compose <see cref="IDxfPageModel "/> from source.  
        /// How data is extracted from source is left of implementation
        /// </summary>
        /// <param name="page">IControlIntentPage to be composed into IDxfPageModel</param>
        /// <param name="composeAsync">whether the compose method should calls its data source's Load(async)</param>
        /// <returns>IDxfModel representation of page</returns>
        public IDxfPageModel ComposePage(IControlIntentPage page, PageSizeType pageSizeType, bool composeAsync, int pageNumber)
        {
            this.cancellationToken.ThrowIfCancellationRequested();

            // The D-size title block is used whatever page size is passed in. The page number
            // comes from the page itself, and composeAsync is forwarded to choose how the data
            // source loads.
            IDxfPageModel pageInstanceModel = DrawUtility.GetDxfPageModel(catalogKeySource, pageBlockDSize,page.TextReplacementContext,page.PageNumber, composeAsync);
            // Areas are drawn straight into the page model, so the annotations and the stamp are
            // added after them.
            this.areaComposer.Compose(page.ChildAreas,pageInstanceModel);

            // A cancellation raised while the areas were composed stops the method here, before
            // any annotation is drawn, and no model is returned.
            cancellationToken.ThrowIfCancellationRequested();
            // A null annotation collection means no annotations; the stamp check below still runs.
            if (page.ChildAnnotations != null)
            {
                foreach (PageAnnotationDecorator annotation in page.ChildAnnotations)
                {
                    // The annotation ID is drawn at its own insertion point with the fixed
                    // annotation text height of 0.1.
                    DxfDrawFactory.GetInstance().DrawText(annotation.AnnotationID.ToString(), pageInstanceModel, annotation.InsertionPointForAnnotationID, PageProperties.DefaultFont, PageProperties.AnnotationTextHeight);
                    // The annotation text wraps at the width of one area box, which is read from
                    // the global PageProperties.PageSize; for a D page that width is 9.
                    DxfDrawFactory.GetInstance().DrawText(annotation.AnnotationString, pageInstanceModel, annotation.InsertionPoint, PageProperties.DefaultFont, double.NaN, textWidth: PageProperties.AreaWidth);
                }
            }

            //The 'Not For Construction' text is added only when the project is in bid/design phase.
            if (Project.Fetch().ProjectPhase.IsBidOrDesignPhase)
            {
                //This change is because we need to show not for construction text in Bid and design phase
                DrawUtility.InsertBlock(pageInstanceModel, catalogKeySource, notForConstruction,this.notForConstructionInsertionPoint,page.TextReplacementContext);
            }

            return pageInstanceModel;
        }

        /// <summary>
        /// Property to get Drawing api instance
        /// </summary>
        public IDxfDraw DrawUtility
        {
            // Calls the factory on every access; DocumentPrinter and the trimming helpers use the
            // same factory call.
            get { return DxfDrawFactory.GetInstance(); }
        }
    }
}
