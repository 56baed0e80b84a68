/*
 * Builds and redraws a shade symbol as a composite shape whose children are a head-rail rectangle
 * and a name label, both filled with the colour from ShadeSwitchLegDataStrategy. A parent-item
 * change on the shape sets Shape.IsChildShapeRecreationRequired, and the next RefreshDrawing
 * deletes and rebuilds the children, places the rail above the text, recolours them and adds
 * assignment or power markers. The rail dimensions are read from
 * FloorPlanShapeConfigurationManager once per instance, while the label's font and colour are
 * chosen by whether the shade has a name. A Fabric change on the parent item only recolours the
 * existing children.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.ComponentModel;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public class ShadeSwitchLegStampingStrategy : DrawingStrategyBase
    {
        private TextShape shadeNameText = null;
        /// <summary>
        /// Read from the configuration singleton when the strategy is constructed, so later
        /// configuration changes do not reach an existing symbol.
        /// </summary>
        private double shadeRailHeight = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeIconHeadRailHeight;
        private double shadeRailWidth = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeIconHeadRailWidth;
        private double shadeRailGap = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeIconHeadRailGap;
        private Rectangle shadeHeadRail = null;
        private RectangleBase parentShape = null;

        public ShadeSwitchLegStampingStrategy(ShadeParameters shadeParameter, DrawingType drawingType) : base(new ShadeSwitchLegDataStrategy(shadeParameter, drawingType), drawingType)
        {
        }

        private ShadeSwitchLegDataStrategy ShadeSwitchLegDataStrategy { get { return DrawingStrategyData as ShadeSwitchLegDataStrategy; } }

        public override bool IsResizable => false;
        /// <summary>
        /// With the label pinned at its middle-centre, absolute-position drawings centre the label
        /// on the shape's single point.
        /// </summary>
        private ContentAlignment FixedPointPosition => ContentAlignment.MiddleCenter;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after base disposal so the rail and label this strategy created are deleted and
            // both references are cleared.
            ResetLocalShapes();
        }

        protected override void Shape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Shape_PropertyChanged(sender, e);
            // Rebuilding is requested only while the parent item exists and is not deleted, so a
            // shade being removed does not regenerate its children.
            if (Shape.ParentGraphicalItem != null && !Shape.ParentGraphicalItem.IsDeleted)  // AFTERNOTE - To Handle Shade Stamping Not getting Refreshed When Assgn Changes From Combined Assgn to Primary Assgn
            {
                if (e.PropertyName == "ParentGraphicalItem")
                {
                    // Setting the flag before RefreshDrawing makes RecreateChildShapesIfRequired
                    // rebuild the children during that refresh.
                    Shape.IsChildShapeRecreationRequired = true;
                    Shape.RefreshDrawing();
                }
            }
        }

        public override void ParentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Fabric")
            {
                // A fabric change keeps the existing geometry and only swaps the fill brush of the
                // rail and label.
                ResetShapeColor();
            }
        }

        public override Point GetCentroid()
        {
            // Uses the label, not the rail, so the centroid is the label centre; this needs the
            // children built by a prior RefreshDrawing.
            return shadeNameText.GetCentroid();
        }

        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            RectangleBase r = Shape.Shape as RectangleBase;
            RecreateChildShapesIfRequired();
            // Captures the position before the bounds are recomputed so the difference can be
            // passed to Move below.
            double oldLeft = r.Left;
            double oldTop = r.Top;
            RectangleData data = Shape.GetBounds();
            r.Left = data.Left;
            r.Right = data.Right;
            r.Top = data.Top;
            r.Bottom = data.Bottom;
         
            // Drawings at absolute position place the label from the stored single point; all
            // other drawings move the shape by the old position minus the new, for example
            // Move(-5, ...) when Left goes from 20 to 25.
            if (drawingType.ShouldDrawAtAbsolutePosition())
            {
                UpdateShapePositionForSinglePointData(shadeNameText, FixedPointPosition, ((Shape.ShapeData as CompositeShapeData).ShapeData as SinglePointData));
            }
            else
            {
                Shape.Move(oldLeft - r.Left, oldTop - r.Top, false);
            }
            r.Draw(drawingContext);
           
            // On the normal canvas children are drawn into the supplied context, while absolute
            // drawings let each child refresh itself.
            if (!drawingType.ShouldDrawAtAbsolutePosition())
            {
                foreach (IDrawableShape child in Shape.ChildShapes)
                    child.Draw(drawingContext);
            }
            else
            {
                foreach (IDrawableShape child in Shape.ChildShapes)
                    child.RefreshDrawing();
            }
        }

        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            // Snapping uses the label bounds only, so the rail does not take part in snapping.
            if (shapeBoundsType == ShapeBoundsTypes.Snapping)
            {
                return shadeNameText.GetBounds();
            }

            return base.GetBounds(shapeBoundsType);
        }

        private void ResetShapeColor()
        {
            // One brush is shared by both children, and each is skipped while it has not been
            // created.
            SolidColorBrush shadeColor = new SolidColorBrush(ShadeSwitchLegDataStrategy.ShadeFixtureColor);
            if(shadeHeadRail != null)
            {
                shadeHeadRail.FillBrush = shadeColor;
                shadeHeadRail.RefreshDrawing();
            }
            
            if(shadeNameText != null)
            {
                shadeNameText.FillBrush = shadeColor;
                shadeNameText.RefreshDrawing();
            }
        }

        private void RecreateChildShapesIfRequired()
        {
            // The order matters: the rail can only be placed once the label exists, and
            // recolouring needs both children, so this must run before the flag is cleared.
            if (Shape.IsChildShapeRecreationRequired)
            {
                ResetLocalShapes();
                RecreateChildShapes();
                UpdateShadeHeadRail();
                ResetShapeColor();
                Shape.IsChildShapeRecreationRequired = false;
            }
        }

        private void ResetLocalShapes()
        {
            if (shadeHeadRail != null)
                shadeHeadRail.DeleteShape();

            if (shadeNameText != null)
                shadeNameText.DeleteShape();

            shadeHeadRail = null;
            shadeNameText = null;
        }

        private void RecreateChildShapes()
        {
            //AFTERNOTE - Clear Child Shapes
            Shape.ClearAllChildShapes();
            // The rail is added before the label, so when children are drawn in order the label is
            // drawn over it.
            shadeHeadRail = AddShadeHeadRail();
            shadeNameText = AddShadeTextShape();
            parentShape = shadeNameText;

            (Shape.Shape as RectangleBase).BoundingFrame = new Rect(new Point(shadeNameText.DrawingRectangle.TopLeft.X, shadeNameText.DrawingRectangle.TopLeft.Y), new Point(shadeNameText.DrawingRectangle.BottomRight.X, shadeNameText.DrawingRectangle.BottomRight.Y));
            CreateAssignmentOrPowerInformationForDevice();
            CreateCrossSystemAssignmentForDevice();
        }

        private TextShape AddShadeTextShape()
        {
            TextShape shadeTextShape = null;
            string shadeNameString = ShadeSwitchLegDataStrategy.ShadeFixtureName;
            // A nameless shade uses the undefined-shade configuration; a named one is styled like
            // a fixture label.
            if (string.IsNullOrEmpty(shadeNameString))
            {
                ShadeShapeConfiguration shadeNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.UndefinedShadeRectangleConfiguration;
                shadeTextShape = AddFixtureOrShadeTextShape(shadeNameString, shadeNameConfig);
            }
            else
            {
                FixtureShapeConfiguration fixtureNameConfig = Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleConfiguration;
                shadeTextShape = AddFixtureOrShadeTextShape(shadeNameString, fixtureNameConfig);
            }
            Shape.AddShape(shadeTextShape, ChildRelationType.DirectChild);
            return shadeTextShape;
        }

        private TextShape AddFixtureOrShadeTextShape(string shadeName, FixtureShapeConfiguration fixtureNameConfig)
        {
            TextShape shadeName_Text;
            // Layered drawings get an empty rectangle that is sized later, every shape transform,
            // and the owner's layer; other drawings place the text at 0,0.
            if (drawingType.ShouldAddToLayer())
            {
                shadeName_Text = new TextShape(new RectangleData(), shadeName, fixtureNameConfig.ColorName.ForegroundColor, fixtureNameConfig.Padding,
                                   fixtureNameConfig.Font.FontSize, fixtureNameConfig.Font.Typeface)
                { LineWidth = 0 };

                shadeName_Text.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                shadeName_Text.LayerType = Shape.LayerType;
            }
            else
            {
                shadeName_Text = new TextShape(shadeName, 0.0, 0.0, fixtureNameConfig.ColorName.ForegroundColor, fixtureNameConfig.Padding,
                                fixtureNameConfig.Font.FontSize, fixtureNameConfig.Font.Typeface);

            }
            return shadeName_Text;
        }
        private TextShape AddFixtureOrShadeTextShape(string shadeName, ShadeShapeConfiguration shadeNameConfig)
        {
            TextShape shadeName_Text;
            // Same construction as the fixture overload, but reading the ShadeShapeConfiguration
            // used for a shade with no name.
            if (drawingType.ShouldAddToLayer())
            {
                shadeName_Text = new TextShape(new RectangleData(), shadeName, shadeNameConfig.ColorName.ForegroundColor, shadeNameConfig.Padding,
                                   shadeNameConfig.Font.FontSize, shadeNameConfig.Font.Typeface)
                { LineWidth = 0 };

                shadeName_Text.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                shadeName_Text.LayerType = Shape.LayerType;
            }
            else
            {
                shadeName_Text = new TextShape(shadeName, 0.0, 0.0, shadeNameConfig.ColorName.ForegroundColor, shadeNameConfig.Padding,
                                shadeNameConfig.Font.FontSize, shadeNameConfig.Font.Typeface);

            }
            return shadeName_Text;
        }
        private Rectangle AddShadeHeadRail()
        {
            // Created with no geometry; UpdateShadeHeadRail sets its edges once the label exists.
            Rectangle shadeHeadRail = new Rectangle() { LineWidth = 0 };
            if (drawingType.ShouldAddToLayer())
            {
                shadeHeadRail.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                shadeHeadRail.LayerType = Shape.LayerType;
            }
            Shape.AddShape(shadeHeadRail, ChildRelationType.DirectChild);
            return shadeHeadRail;
        }

        private void UpdateShadeHeadRail()
        {
            // The rail sits above the label with a gap and extends half the rail width past each
            // side: a label spanning 10 to 50 with Top 100, height 4, gap 2 and width 8 gives a
            // rail from 6 to 54, Top 94 and Bottom 98.
            shadeHeadRail.Top = shadeNameText.Top - (shadeRailHeight + shadeRailGap);
            shadeHeadRail.Bottom = shadeNameText.Top - shadeRailGap;
            shadeHeadRail.Left = shadeNameText.Left - (shadeRailWidth / 2.0);
            shadeHeadRail.Right = shadeNameText.Right + (shadeRailWidth / 2.0);
        }

        public override Point GetRotationAnchorPoint()
        {
            // Every call sets the anchor to Top before the base computes the point, so the symbol
            // always rotates about its top edge.
            Shape.AnchorAlignment = AnchorAlignment.Top;
            return base.GetRotationAnchorPoint();
        }

        internal void CreateAssignmentOrPowerInformationForDevice()
        {
            // Markers are added only for the NormalShade drawing type, and the data strategy
            // decides whether the unassigned icon is shown.
            if (drawingType == DrawingType.NormalShade)
                CreateAssignmentOrPowerInformationForDevice(ShadeSwitchLegDataStrategy.IsUnassignedIconNeeded());
        }
    }
}
