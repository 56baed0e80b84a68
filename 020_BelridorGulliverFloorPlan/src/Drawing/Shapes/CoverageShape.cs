/*
 * Provides the common base for coverage shapes and the arithmetic that sizes them. Once a shape is
 * placed on a canvas, it listens for scale changes from that canvas's scale provider. On placement
 * and on each change, it has the concrete shape recompute its dimensions from the current scale
 * and, where needed, the parent item's area height, then redraws. The subscription is dropped on
 * removal and on disposal. CoverageShapeDimensionHelper turns pattern data into scaled radii,
 * rectangle sizes and polygon pairs, and decides from height limits whether coverage is required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// A shape with a Width and Height coverage
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CoverageShape<T> : Shape<T>, ICoverageShape where T : IShapeData
    {
        /// <summary>
        /// Set when the shape is added to a canvas, and used later to unsubscribe from the same
        /// provider.
        /// </summary>
        private DrawingCanvas parentCanvas;

        public abstract bool CoverageDependsOnHeight { get; }

        public abstract void ResetShapeDimensions(double scaleFactor, double areaHeight);

        protected CoverageShape(T shapeData) : base(shapeData)
        { }

        public override void OnAddedInCanvas()
        {
            base.OnAddedInCanvas();
            // A shape not attached to a drawing canvas gets no scale updates and is not sized
            // here.
            parentCanvas = GetParentDrawingCanvas();

            if (parentCanvas != null)
            {
                parentCanvas.FloorPlanScaleFactorProvider.PropertyChanged += FloorPlanScaleFactorProvider_PropertyChanged;
                // Sizes the shape at once so it matches the current scale before any change event
                // arrives.
                UpdateCoverageShape();
            }
        }

        public override void RemoveFromCanvas()
        {
            if (parentCanvas != null)
                parentCanvas.FloorPlanScaleFactorProvider.PropertyChanged -= FloorPlanScaleFactorProvider_PropertyChanged;

            base.RemoveFromCanvas();
        }

        private void FloorPlanScaleFactorProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the scale factor property triggers resizing; other provider changes are
            // ignored.
            if (e.PropertyName == "FloorPlanScaleFactor")
            {
                UpdateCoverageShape();
            }
        }

        private void UpdateCoverageShape()
        {
            if (ParentGraphicalItem != null)
            {
                // Height stays 0 for shapes whose coverage does not use it, which avoids the
                // area-height lookup.
                double areaHeight = 0;
                if (CoverageDependsOnHeight)
                    areaHeight = FloorPlanScaleFactorProvider.GetAreaHeight(ParentGraphicalItem);

                if (this.parentCanvas != null)
                    ResetShapeDimensions(this.parentCanvas.FloorPlanScaleFactorProvider.FloorPlanScaleFactor, areaHeight);
                else
                    ResetShapeDimensions(FloorPlanUtilities.GetFloorScaleFactor(ParentGraphicalItem.DefaultParentFloor), areaHeight);

                RefreshDrawing();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Removing a handler that RemoveFromCanvas already removed has no effect, so both
            // paths can run.
            if (this.parentCanvas != null)
                this.parentCanvas.FloorPlanScaleFactorProvider.PropertyChanged -= FloorPlanScaleFactorProvider_PropertyChanged;
        }
    }

    internal class CoverageShapeDimensionHelper
    {
        internal static double GetCoverageCircleRadius(CircularPatternDrawingData coverageData, double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
            {
                // Every H in the expression is replaced with the height text before evaluation.
                // With height 3, H/2 becomes 3/2, and if that evaluates to 1.5, scale 20 gives 30.
                if (coverageData.DependsOnFloorHeight)
                    return ExpressionEvaluator.Evaluate(coverageData.RadiusExpression.Replace("H", areaHeight.ToString())) * scaleFactor;
                else
                    return coverageData.Radius * scaleFactor;
            }

            // Without pattern data the radius is 0.
            return 0;
        }

        internal static double GetCoverageSectorRadius(SectorPatternDrawingData coverageData, double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
            {
                if (coverageData.DependsOnFloorHeight)
                    return ExpressionEvaluator.Evaluate(coverageData.RadiusExpression.Replace("H", areaHeight.ToString())) * scaleFactor;
                else
                    return coverageData.Radius * scaleFactor;
            }

            return 0;
        }

        internal static Rect GetCoverageRectanglHeightWidth(RectanglePatternDrawingData coverageData, double scaleFactor, double areaHeight)
        {
            // Stays an empty Rect of size zero when no pattern data is given.
            Rect rect = new Rect();
            if (coverageData != null)
            {
                if (coverageData.DependsOnFloorHeight)
                {
                    string widthExpression = coverageData.WidthExpression.Replace("H", areaHeight.ToString());
                    string lengthExpression = coverageData.LengthExpression.Replace("H", areaHeight.ToString());

                    rect.Width = ExpressionEvaluator.Evaluate(widthExpression) * scaleFactor;
                    rect.Height = ExpressionEvaluator.Evaluate(lengthExpression) * scaleFactor;
                }
                else
                {
                    rect.Width = coverageData.Width * scaleFactor;
                    rect.Height = coverageData.Length * scaleFactor;
                }
            }

            return rect;
        }

        internal static List<KeyValuePair<double, double>> GetCoveragePolygonPoints(PolygonPatternDrawingData coverageData, double scaleFactor, double areaHeight)
        {
            List<KeyValuePair<double, double>> pointsCollection = new List<KeyValuePair<double, double>>();
            // The pattern's points stream is parsed through a CoveragePolygonData placed at the
            // origin, and only the resulting pairs are kept.
            CoveragePolygonData polygonData = new CoveragePolygonData(new Point(0, 0), coverageData.PointsStream);
            polygonData.PointDirectionCollection.ForEach(kvp => pointsCollection.Add(new KeyValuePair<double, double>(kvp.Key, kvp.Value * scaleFactor)));
            return pointsCollection;
        }

        internal static bool IsCoverageRequired(Belridor.Gulliver.InfoObjects.ModelInfo.CoverageInfo coverageInfo, double areaHeight)
        {
            bool IsRequired = false;
            // A limit of -1 or below means no limit, and the comparisons are strict, so a height
            // equal to a limit counts as within range. For a minimum of 2.5 and a height of 2, the
            // minimum-breach behavior decides.
            if (coverageInfo.MinimumHeight > -1 && coverageInfo.MinimumHeight > areaHeight)
            {
                // True only when the IncreaseCoverage flag is set in the chosen behavior, whatever
                // other flags it holds.
                IsRequired = (HeightBehavior.IncreaseCoverage == (coverageInfo.MinHeightBreachBehavior & HeightBehavior.IncreaseCoverage));
            }
            else if (coverageInfo.MaximumHeight > -1 && coverageInfo.MaximumHeight < areaHeight)
            {
                IsRequired = (HeightBehavior.IncreaseCoverage == (coverageInfo.MaxHeightBreachBehavior & HeightBehavior.IncreaseCoverage));
            } //Case for Succses behavior directly visible
            else if (HeightBehavior.IncreaseCoverage == (coverageInfo.SuccessHeightBehavior & HeightBehavior.IncreaseCoverage))
            {
                IsRequired = true;
            }
            return IsRequired;
        }
    }
}
