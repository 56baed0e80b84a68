/*
 * Draws a scale line with a centred length label in inches or centimetres, and marks the shape as
 * not resizable. RefreshDrawing expects the composite's main shape to be a Line and its first
 * child to be a TextShape; otherwise nothing is drawn.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{

    using Shapes;

    public class ScaleDrawingStrategy : DrawingStrategyBase
    {
        #region Constants
        private const int Margin = 10;
        private const int Offset = 4;
        #endregion

        #region Properties
        public override bool IsResizable
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Public Methods
        public override void RefreshDrawing(DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            Line measurementLine = this.Shape.Shape as Line;
            TextShape textShape = this.Shape.ChildShapes.FirstOrDefault() as TextShape;

            if (measurementLine != null && textShape != null)
            {
                measurementLine.Draw(drawingContext);

                // When the label width plus Margin times its left padding would not fit along the
                // line, the label top is set Offset line widths above the midpoint; otherwise the
                // label is centred vertically on the midpoint.
                if (textShape.FormattedText.Width + Margin * textShape.TextPadding.Left >= measurementLine.Length)
                {
                    textShape.Top = (measurementLine.Start.Y + measurementLine.End.Y) / 2 - Offset * measurementLine.LineWidth;
                }
                else
                {
                    textShape.Top = (measurementLine.Start.Y + measurementLine.End.Y) / 2 - textShape.DrawingRectangle.Height / 2;
                }

                // Horizontally, the label is always centred on the line's midpoint.
                textShape.Left = (measurementLine.Start.X + measurementLine.End.X) / 2 - textShape.DrawingRectangle.Width / 2;

                textShape.Text = this.GetTextFromLength(measurementLine.Length);
                textShape.RefreshDrawing();
            }
        }

        public virtual string GetTextFromLength(double length)
        {
            // The length in device-independent units divided by 96 gives inches. Example: 192
            // units give 2", or 5.08 cm in metric; the 0.### format drops trailing zeros and shows
            // at most three decimals.
            var physicalLength = Convert.ToDouble((length / 96));

            var measureUnit = (MeasurementUnit)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Application);

            if (measureUnit == MeasurementUnit.Metric)
            {
                var metricPhysicalLength = physicalLength * 2.54;// 1 inch = 2.54 centimeters
                return string.Format("{0:0.###} cm", metricPhysicalLength);
            }
            else
            {
                return string.Format("{0:0.###}\"", physicalLength);
            }
        }

        public override Point GetCentroid()
        {
            return this.Shape.Shape.GetCentroid();
        }
        #endregion
    }
}
