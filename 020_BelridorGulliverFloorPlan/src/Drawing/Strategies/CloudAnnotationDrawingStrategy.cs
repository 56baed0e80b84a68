/*
 * Renders and edits a revision-cloud markup held by a composite shape, whose main shape is a
 * polygon and whose single child is a text label. Each refresh first rebuilds the cloud decorator
 * and label when the composite asks for it. It then styles and draws the polygon, moves the label
 * onto the composite's top-left point and refreshes the children. Point edits go straight to the
 * polygon, and moves shift the polygon and its children together. Undo restores from the cloned
 * shape data that StartRevertableOperation stored on the parent graphical item.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
	/// <summary>
	/// Class to implement Cloud Annotation specific drawing behaviors
	/// </summary>
	public class CloudAnnotationDrawingStrategy : DrawingStrategyBase, IHitTestCore
	{
		#region Private Fields

		/// <summary>
		/// CompositeShape which represents text 
		/// </summary>
		private CompositeShape txtShape;

		#endregion

		#region Private Propeties
		/// <summary>
		/// The constructor always passes a CloudAnnotationDrawingStrategyData to the base, so this
		/// cast yields the template-carrying data unless the base data is replaced by another type,
		/// in which case it is null.
		/// </summary>
		private CloudAnnotationDrawingStrategyData CloudAnnotationDrawingStrategyData
		{
			get
			{
				return DrawingStrategyData as CloudAnnotationDrawingStrategyData;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Secondary Constructor. This is the 2-Step construction process for Cloud Annotation
		/// </summary>
		/// <param name="cloudAnnotationTemplate">cloud annotation template</param>
		/// <param name="drawingType">drawing type</param>
		internal CloudAnnotationDrawingStrategy(CloudAnnotationTemplate cloudAnnotationTemplate, DrawingType drawingType)
			: base(new CloudAnnotationDrawingStrategyData(cloudAnnotationTemplate, drawingType), drawingType)
		{
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Refresh Drawing
		/// </summary> 
		///<param name="drawingContext">drawing Context</param>
		/// <param name="fillBrush">fillBrush</param>
		public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
		{
			// This must run before drawing, because it installs the cloud decorator on the polygon
			// and creates the label that the position update and child loop below rely on.
			RecreateChildShapes();

			// Take a temp reference
			var tempShapeRef = Shape.Shape as Polygon;

			// Colours and dashes are set on every refresh, so the border always follows the
			// current selection state before the polygon is drawn.
			ApplySelectionStyle();
			tempShapeRef.Draw(drawingContext);

			//Move the Text Shape to be aligned with the border
			UpdateTextShapePosition();

			// Now refresh the child shapes
			foreach (var shape in Shape.ChildShapes)
			{
				// The children are refreshed after UpdateTextShapePosition, so the label is drawn
				// at its corrected position.
				shape.RefreshDrawing();
			}
		}

		/// <summary>
		/// On selection status change.
		/// </summary>
		public override void ShapeSelectionChanged()
		{
			var parentCanvas = Shape.Parent as DrawingCanvas;
			// In data-only mode selection changes leave the layers untouched.
			if (!FloorPlanRenderer.Instance.IsOnlyDataMode)
			{
				if (parentCanvas == null || Shape.ParentGraphicalItem == null)
				{
					return;
				}

				if (Shape.IsSelected)
				{
					// A selected cloud's layer is raised using the layer type and the parent
					// item's layer controller id, and nothing else happens.
					parentCanvas.BringLayerToTopOnSelection(Shape.LayerType, Shape.ParentGraphicalItem.GetLayerController().Id);
					return;
				}
				if (Shape.ParentGraphicalItem.IsDeleted == false)
				{
					parentCanvas.ResetlayerOnSelection(Shape.LayerType, Shape.ParentGraphicalItem.GetLayerController().Id);
				}
				else
				{
					// For a deleted parent item, the layer is reset from the canvas's layer info
					// for this shape instead of from the parent's layer controller.
					parentCanvas.ResetlayerOnSelection(parentCanvas.GetLayerInfo(Shape));
				}
			}
		}

		/// <summary>
		/// Moves the Shape by the deltaX & deltaY provided
		/// </summary>
		/// <param name="deltaX">change in X</param>
		/// <param name="deltaY">change in Y</param>
		/// <returns>True if move occurs successfully, False otherwise</returns>
		public override bool MoveShape(double deltaX, double deltaY)
		{
			// The polygon and every child move by the same delta, so the label keeps its offset;
			// the method always returns true.
			Shape.Shape.Move(deltaX, deltaY, false);
			foreach (var shape in Shape.ChildShapes)
			{
				shape.Move(deltaX, deltaY, false);
			}
			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Applies Selection Style
		/// </summary>
		private void ApplySelectionStyle()
		{
			// Take a temp reference
			var tempShapeRef = Shape.Shape as Polygon;
			if (Shape.IsSelected)
			{
				tempShapeRef.BorderColor = new SolidColorBrush(FloorPlanShapeConfigurationManager.Instance.CloudPolygonConfiguration.CloudSelection.Border.SelectionBorderColor).Color;
				// The selected branch assigns the configured dash style; the unselected branch
				// resets it to solid.
				tempShapeRef.BorderPen.DashStyle = GetDashStyle();
			}
			else
			{
				tempShapeRef.BorderColor = new SolidColorBrush(FloorPlanShapeConfigurationManager.Instance.CloudPolygonConfiguration.CloudDrawing.Border.SelectionBorderColor).Color;
				tempShapeRef.BorderPen.DashStyle = DashStyles.Solid;
			}
		}

		/// <summary>
		/// The configured DashStyle is constructed here
		/// </summary>
		/// <returns>DashStyle - required style for drawing dash bordes</returns>
		private System.Windows.Media.DashStyle GetDashStyle()
		{
			// The dash pattern is two entries, dash width then BorderDashOffset, read from the
			// selection border settings, and the pattern starts at offset 0.
			return new DashStyle(new List<double>() { FloorPlanShapeConfigurationManager.Instance.CloudPolygonConfiguration.CloudSelection.Border.BorderDashWidth, FloorPlanShapeConfigurationManager.Instance.CloudPolygonConfiguration.CloudSelection.Border.BorderDashOffset }, 0);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the centroid value for the composite shape
		/// </summary>
		/// <returns>Point</returns>
		public override Point GetCentroid()
		{
			// Only the polygon's centroid is used, so the label does not shift the result.
			return Shape.Shape.GetCentroid();
		}

		/// <summary>
		/// Starts a revertable operation by generating a temporary backup of the pertinent
		/// shape data for use when cancelling an operation.
		/// </summary>
		/// <returns>True if shape started, False otherwise</returns>
		public override bool StartRevertableOperation()
		{
			var opSucceeded = false;

			if (Shape.ParentGraphicalItem != null)
			{
				// A clone is stored, so later edits to the live shape data do not change the
				// backup that Undo reads.
				Shape.ParentGraphicalItem.SetProperty("DrawingData", Shape.ShapeData.Clone());
				opSucceeded = true;
			}

			// Returns false with no backup when the shape has no parent graphical item.
			return opSucceeded;
		}

		/// <summary>
		/// Reverts to a saved state depending on what was done between
		/// the calls to StartRevertableOperation and Undo. 
		/// </summary>
		/// <returns>True if shape reverted successfully, False otherwise</returns>
		public override bool Undo()
		{
			var opSucceeded = false;

			if (Shape.ParentGraphicalItem != null)
			{
				// This reads the drawing data of the same parent item that
				// StartRevertableOperation wrote its clone to under "DrawingData".
				var savedShapeData = ((IGraphicalObject)Shape.ParentGraphicalItem).GetDrawingData() as CompositeShapeData;

				//update CompositeShape
				Shape.UpdateShapeData(savedShapeData);

				//update only the polygon and not the complete descendants
				(Shape.Shape as Polygon).UpdateShapeData((PointData)savedShapeData.ShapeData);
				// The polygon gets the saved point data directly, because the composite update
				// above is not relied on to restore its descendants.
				opSucceeded = true;
			}

			return opSucceeded;
		}

		/// <summary>
		/// Moves the text shape by the amount that the Text Shape shape moves. ie. when ever the full Cloud shape moves, then move the text shape.
		/// </summary>
		private void UpdateTextShapePosition()
		{
			if (txtShape != null)
			{
				var compositeShapeTopLeft = Shape.GetShapeData().GetLeftTopPoint().Value;
				var txtShapeTopLeft = txtShape.ShapeData.GetLeftTopPoint().Value;
				// Example: if the composite's top-left is (100, 50) and the label's is (90, 40),
				// the label moves by (10, 10). Equal points skip the move.
				if (txtShapeTopLeft.Equals(compositeShapeTopLeft) == false)
				{
					txtShape.Move(compositeShapeTopLeft.X - txtShapeTopLeft.X, compositeShapeTopLeft.Y - txtShapeTopLeft.Y, false);
				}
			}
		}

		/// <summary>
		/// Recreates all the child shapes based on the shape properties
		/// </summary>
		private void RecreateChildShapes()
		{
			// The txtShape field is cleared before CreateTextShape, because that method only
			// builds a label when the field is null.
			if (Shape.IsChildShapeRecreationRequired)
			{
				//text 
				txtShape = null;

				// Clear off all the child shapes
				Shape.ClearAllChildShapes();
				//Set revision cloud decorator to polygon shape.
				Shape.Shape.Decorator = new PolygonDecorator(CloudAnnotationDrawingStrategyData.CloudAnnotationTemplate.LineColor, CloudAnnotationDrawingStrategyData.CloudAnnotationTemplate.LineWidth, CloudAnnotationDrawingStrategyData.CloudAnnotationTemplate.Style);
				// If there is no parent graphical item yet, no label is created, but the flag
				// below is still cleared. The label appears once Shape_PropertyChanged sets the
				// flag again.
				CreateTextShape();

				// Clearing the flag makes later refreshes skip the rebuild until something sets it
				// again.
				Shape.IsChildShapeRecreationRequired = false;
			}
		}

		/// <summary>
		/// Creates the shape for the Text Shape.
		/// </summary>
		private void CreateTextShape()
		{
			if (txtShape == null && Shape.ParentGraphicalItem != null)
			{
				var compositeShapeData = Shape.GetShapeData() as CompositeShapeData;
				// This resets the child data to a single point at the composite's top-left, so
				// First() below always returns that point.
				UpdateTextPositionToDefault(compositeShapeData);
				txtShape = DrawingShapeCreator.CreateShapeForCloudLabel(compositeShapeData.ChildShapeDatas.First(), CloudAnnotationDrawingStrategyData.CloudAnnotationTemplate);
				// The label gets its own layer type, counts toward the parent's bounds, and only
				// supports moving.
				txtShape.LayerType = Belridor.Gulliver.DomainObjects.FloorPlan.LayerType.RevisionCloudText;
				txtShape.ShapeIncludesInBound = ShapeIncludesInBound.Parent;
				txtShape.SupportedFeatureType = SupportedFeatureType.Move;
				Shape.AddShape(txtShape, ChildRelationType.DirectChild);
			}
		}

		private static void UpdateTextPositionToDefault(CompositeShapeData compositeShapeData)
		{
			compositeShapeData.ChildShapeDatas.Clear();
			// Any earlier label position is discarded, so a rebuilt label always starts centred on
			// the cloud's top-left corner.
			compositeShapeData.ChildShapeDatas.Add(new SinglePointData { Point = ((ShapeData)compositeShapeData).GetLeftTopPoint().Value, PointPosition = System.Drawing.ContentAlignment.MiddleCenter });
		}

		#endregion

		/// <summary>
		/// Listen to shape update
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance</param>
		protected override void Shape_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.Shape_PropertyChanged(sender, e);
			if (e.PropertyName == "ParentGraphicalItem")
			{
				// Set child shape recreation as the Floor plan annotation is associated to its parent
				Shape.IsChildShapeRecreationRequired = true;
				// The refresh runs right away, so the label is created now that the parent item is
				// set.
				Shape.RefreshDrawing();
			}
		}

		#region IDrawingStrategy Members
		/// <summary>
		/// Add Point to the revision cloud
		/// </summary>
		/// <param name="point">Point to be added</param>
		public override void AddPoint(Point point)
		{
			((Polygon)Shape.Shape).AddPoint(point);
			// Only AddPoint triggers a redraw here; InsertPoint and RemovePoint change the polygon
			// without calling RefreshDrawing.
			Shape.RefreshDrawing();
		}

		/// <summary>
		/// Insert Point into the revision cloud
		/// </summary>
		/// <param name="index">Index to which point to be added</param>
		/// <param name="point">Point to be added</param>
		public override void InsertPoint(int index, Point point)
		{
			((Polygon)Shape.Shape).InsertPoint(index, point);
		}

		/// <summary>
		/// Remove Point from the revision cloud
		/// </summary>
		/// <param name="point">Point to be removed</param>
		public override void RemovePoint(Point point)
		{
			((Polygon)Shape.Shape).RemovePoint(point);
		}

		/// <summary>
		/// Normalizes the Shape
		/// </summary>
		/// <param name="revertLastPoint">revertLastPoint</param>
		/// <param name="normalizeShapeOnly">Normalize only shape is changed for cloud annotation</param>
		/// <returns>True if success, False otherwise</returns> 
		public override bool NormalizeShape(bool revertLastPoint, bool normalizeShapeOnly)
		{
			// The polygon's Commit does the work; revertLastPoint is passed through unchanged.
			return Shape.Shape.Commit(revertLastPoint, true);
		}
        #endregion

        #region IHitTestCore Members	

        /// <summary>
        /// Returns a hit-test result as to whether the object 
        /// specified by the hitTestParameters parameter includes this point.
        /// </summary>
        /// <param name="hitTestParameters">hit-test parameters</param>
        /// <returns>HitTest result</returns>
        public HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters)
        {
            // A point counts as a hit if it lies on the polygon or on its cloud decorator.
            if ((Shape.Shape.PointHitTestCore(hitTestParameters) != null) || Shape.Shape.Decorator.IsPointInHitTestCore(hitTestParameters))
            {
                // The result names the composite Shape rather than the polygon, so the whole
                // markup, label included, is what gets hit.
                return new PointHitTestResult(Shape, hitTestParameters.HitPoint);
            }
            return null;
        }

        #endregion
    }
}
