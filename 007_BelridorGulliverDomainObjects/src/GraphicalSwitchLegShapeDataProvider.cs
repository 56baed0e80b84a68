/*
 * Places a switch leg label on a floor plan, sized to its fixture name measured as Arial text at
 * size 10 plus 2 units of padding on each side. GetDefaultShapeData fits that box against the
 * parent graphical area and returns its centre. UpdateDrawingDataToSinglePointData keeps an
 * existing box's left and top edges, resizes it to the current text and returns the new centre.
 * Both paths make the point through GetSinglePointData with MiddleCenter.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalSwitchLegShapeDataProvider : GraphicalShapeDataProvider
    {
        private readonly ProjectDomainObjectBase load;
        private readonly string fixtureName;
        /// <summary>
        /// Em size passed to FormattedText, in WPF device-independent units.
        /// </summary>
        private const double fontSize = 10f;
        /// <summary>
        /// Padding on each side, so the text's width and height each grow by 4.
        /// </summary>
        private const double TextPadding = 2;
        private const System.Drawing.ContentAlignment FixedPointPosition = System.Drawing.ContentAlignment.MiddleCenter;

        /// <summary>
        /// Uses an empty fixture name for the label text.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public GraphicalSwitchLegShapeDataProvider(ProjectDomainObjectBase lightingItem)
            : this(lightingItem, string.Empty)
        {
        }

        public GraphicalSwitchLegShapeDataProvider(ProjectDomainObjectBase load, string fixtureName)
        {
            this.load = load;
            this.fixtureName = fixtureName;
        }

        internal IShapeData GetDefaultShapeData()
        {
            if (load != null)
            {
                // Needs a load whose ancestor Area has a GraphicalArea as its default graphical
                // object; otherwise an empty SinglePointData is returned.
                var parentArea = load.GetAncestorObject(ObjectType.Area) as Area;
                if (parentArea?.DefaultAssignedGraphicalObject is GraphicalArea parentGraphicalArea)
                {
                    return GetDefaultShapeData(parentGraphicalArea);
                }
            }

            return new SinglePointData();
        }

        internal override IShapeData GetDefaultShapeData(GraphicalArea graphicalArea)
        {
            if (load != null && graphicalArea != null)
            {
                FormattedText formattedText = GetFormattedText();
                return GetShapeData(graphicalArea, formattedText);
            }
            return new SinglePointData();
        }
        private FormattedText GetFormattedText()
        {
            var typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            System.Windows.Media.Brush brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            // Measured in the current UI culture with a pixelsPerDip of 1.0.
            return new FormattedText(fixtureName, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, fontSize, brush, 1.0);
        }

        private SinglePointData GetShapeData(GraphicalArea parentGraphicalArea, FormattedText formattedText)
        {
            const double xMargin = TextPadding * 2;
            const double yMargin = TextPadding * 2;
            // Example: text 30 wide and 12 high gives a box 34 by 16.
            double widthOfShape = formattedText.Width + xMargin;
            double heightOfShape = formattedText.Height + yMargin;
            var polygonData = GetDefaultBoundingRectangleData(parentGraphicalArea, widthOfShape, heightOfShape);
            return GetSinglePointData(polygonData, FixedPointPosition);
        }

        /// <summary>
        /// A CompositeShapeData is reduced to a point. Its inner rectangle keeps Left and Top but
        /// takes the current text size, so a renamed fixture is re-centred from the same corner.
        /// Other shape data is returned unchanged.
        /// </summary>
        internal IShapeData UpdateDrawingDataToSinglePointData(IShapeData drawingData)
        {
            if (drawingData is CompositeShapeData compositeShapeData)
            {
                const double xMargin = TextPadding * 2;
                const double yMargin = TextPadding * 2;
                var formattedText = GetFormattedText();
                double widthOfShape = formattedText.Width + xMargin;
                double heightOfShape = formattedText.Height + yMargin;
                RectangleData rectangleData = compositeShapeData.ShapeData as RectangleData;
                RectangleData updatedData = new RectangleData(rectangleData.Left, rectangleData.Top, widthOfShape, heightOfShape, OriginPosition.Left);
                SinglePointData singlePointData = GetSinglePointData(updatedData, FixedPointPosition);
                // Unlike GetDefaultShapeData, this path passes the new point to the shared
                // connection data manager before returning it.
                CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData(singlePointData, true);
                return singlePointData;
            }
            return drawingData;
        }
    }
}
