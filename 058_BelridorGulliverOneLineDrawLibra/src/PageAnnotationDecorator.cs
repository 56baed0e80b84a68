/*
 * Measures and positions one numbered annotation, an ID followed by "= " and its text, on a
 * control-intent page. The constructor fixes the text and measures it at once. The caller then
 * calls ResetInsertionPoint to place the ID and the inset text, and reads Bound to reserve the
 * space.
 */
using System;
using System.Windows;

using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class is to draw the page annotationID and text on the page content. 
    /// </summary>
    public class PageAnnotationDecorator : IControlIntentDecorator
    {
        private const string equalSeperator = "= ";

        /// <summary>
        /// This variable holds the bounds of the decorator
        /// </summary>
        private Bounds bound;

        /// <summary>
        /// This variable holds the insertion point of the decorator
        /// </summary>
        private Point insertionPoint;

        /// <summary>
        /// Gets/ Sets the point where this decorator should be drawn.
        /// </summary>
        public Point InsertionPoint
        {
            get { return insertionPoint; }
            set
            {
                if (insertionPoint != value)
                {
                    insertionPoint = value;
                }
            }
        }

        /// <summary>
        /// Property to return the insertion point for ID on the page. This value is different from the insertion point for query text on the drawing.
        /// </summary>
        public Point InsertionPointForAnnotationID { get; private set; }

        /// <summary>
        /// Gets the Bounds of this item.
        /// </summary>
        public Bounds Bound
        {
            get { return bound; }
        }

        /// <summary>
        /// Constructor for the PageAnnotationDecorator. This object is used to iterate through the queries and draw the id and IDtext on the page
        /// </summary>
        /// <param name="annotationID">Annotation identity</param>
        /// <param name="annotationString">The actual query string</param>
        public PageAnnotationDecorator(int annotationID, string annotationString)
        {
            // The separator is prepended here, so both the measured size and the drawn text
            // include it.
            AnnotationString = equalSeperator + annotationString;
            AnnotationID = annotationID;
            CalculateBounds();
        }

        /// <summary>
        /// Gets the formatted QueryString
        /// </summary>
        public string AnnotationString { get; private set; }

        /// <summary>
        /// Gets the Query ID this model was created for.
        /// </summary>
        public int AnnotationID { get; private set; }

        private void CalculateBounds()
        {
            // Measured wrapped to the area width with a NaN text height. The height then gains one
            // small margin above and one below, so text 10 high with a margin of 2 gives a
            // Bound.Height of 14.
            bound = DxfDrawFactory.GetInstance().GetBoundsOfText(AnnotationString, PageProperties.DefaultFont, Double.NaN, PageProperties.AreaWidth);
            bound.Height += 2 * PageProperties.SmallMarginForReport;
        }

        public void ResetInsertionPoint(Point pointForInsertion)
        {
            // The ID sits exactly at the given point, while the text starts one small margin to
            // the right of it and one below, matching the margins added in CalculateBounds. For
            // example, point (50, 100) with margin 2 puts the text at (52, 98).
            InsertionPointForAnnotationID = new Point(pointForInsertion.X, pointForInsertion.Y);
            insertionPoint = new Point(InsertionPointForAnnotationID.X + PageProperties.SmallMarginForReport, InsertionPointForAnnotationID.Y - PageProperties.SmallMarginForReport);
        }
    }
}
