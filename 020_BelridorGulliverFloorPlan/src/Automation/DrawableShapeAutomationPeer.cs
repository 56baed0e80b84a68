/*
 * Lets UI Automation clients see a shape on the drawing canvas: its screen bounds and click point,
 * a class name chosen from the graphical item type, and the selection and transform patterns.
 * Selection calls go to the parent canvas as a one-item list, while move and rotate go to the
 * shape itself. Each pattern is offered only when the shape's SupportedFeatureType flags allow it,
 * and the transform pattern never includes resizing.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore.Automation;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Automation
{
	public class DrawableShapeAutomationPeer : CustomAutomationPeer<IDrawableShape>, 
		IAutomationPatternSupport<ISelectionItemProvider>, ISelectionItemProvider,
		IAutomationPatternSupport<ITransformProvider>, ITransformProvider
	{
		public DrawableShapeAutomationPeer(IDrawableShape shape) : base(shape) { }

		public virtual IDrawableShape Shape { get { return Owner; } }

		protected DrawingVisual Visual { get { return Owner as DrawingVisual; } }
		protected DrawingCanvas Canvas { get { return Shape.GetParentDrawingCanvas(); } }

		protected Point ToScreenCoords(Point point)
		{
			return Visual.PointToScreen(point);
		}

		protected Rect ToScreenCoords(Rect rect)
		{
			// Converts the two corners separately; an empty rect stays empty instead of its
			// infinite corners being converted.
			return rect.IsEmpty ? Rect.Empty : 
				new Rect(ToScreenCoords(rect.TopLeft), ToScreenCoords(rect.BottomRight));
		}

		protected override Rect? GetBoundingRectIfAnyCore() { return ToScreenCoords(Shape.GetBounds().ToRect()); }
		/// <summary>
		/// The click point is the shape's centroid in screen coordinates, not the centre of its
		/// bounds.
		/// </summary>
		protected override Point? GetClickablePointIfAnyCore() { return ToScreenCoords(Shape.GetCentroid()); }

		protected override string GetLocalizedControlTypeCore() { return "drawable shape"; }

		public override bool IsVisible
		{
			get { return Shape.IsVisible; }
		}

		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.DataItem;
		}

		protected override string GetClassNameCore()
		{
			// Switch, dimmer and keypad devices all report CanvasViewDevice, for example; a shape
			// with no parent item, or with an unlisted type, falls back to the base name.
			return (Shape.ParentGraphicalItem?.GraphicalItemType) switch
			{
				GraphicalItemType.SwitchDevice => "CanvasViewDevice",
				GraphicalItemType.DimmerDevice => "CanvasViewDevice",
				GraphicalItemType.KeypadDevice => "CanvasViewDevice",
				GraphicalItemType.FixtureAssignment => "CanvasViewFixture",
				GraphicalItemType.RatSensor => "CanvasViewFixture",
				GraphicalItemType.Sensor => "CanvasViewFixture",
				GraphicalItemType.Label => "CanvasViewAnnotation",
				GraphicalItemType.LabelCallout => "CanvasViewAnnotation",
				GraphicalItemType.MaskingObject => "CanvasViewAnnotation",
				GraphicalItemType.Picture => "CanvasViewAnnotation",
				GraphicalItemType.Area => "CanvasViewArea",
				GraphicalItemType.ShadeSwitchLeg => "CanvasViewShade",
				GraphicalItemType.FloorPlan => "CanvasFloorPlan",
				GraphicalItemType.TernaryNode => "CanvasTLinkNode",
				_ => base.GetClassNameCore(),
			};
		}

		protected override string GetItemTypeCore()
		{
			// Gives the enum member name, such as Fixture; with no parent item it uses the base
			// class name instead.
			return Shape.ParentGraphicalItem?.GraphicalItemType.ToString() ?? base.GetClassNameCore();	
		}
   
		bool IAutomationPatternSupport<ISelectionItemProvider>.IsPatternSupported 
		{ 
			get { return Shape.SupportedFeatureType.HasFlag(SupportedFeatureType.Selection); }
		}
	
		public bool IsSelected { get { return Shape.IsSelected; } }
		/// <summary>
		/// Builds a new canvas peer on each read.
		/// </summary>
		public IRawElementProviderSimple SelectionContainer { get { return ProviderFromPeer(new DrawingCanvasAutomationPeer(Canvas)); } }

		public void AddToSelection()
		{
			// Adds this shape to the current selection, whereas Select below passes it to
			// SelectShapes.
			Canvas.AppendSelection(new SingleItemEnumerable<IDrawableShape>(Shape), false);
		}

		public void RemoveFromSelection()
		{
			Canvas.RemoveSelection(new SingleItemEnumerable<IDrawableShape>(Shape));
		}

		public void Select()
		{
			Canvas.SelectShapes(new SingleItemEnumerable<IDrawableShape>(Shape), true);
		}

		bool IAutomationPatternSupport<ITransformProvider>.IsPatternSupported
		{
			// Offered if any transform is possible; because CanResize is always false, this means
			// move or rotate.
			get { return CanMove || CanResize || CanRotate ; }
		}

		public bool CanMove
		{
			get { return Shape.SupportedFeatureType.HasFlag(SupportedFeatureType.Move); }
		}

		public bool CanResize
		{
			get { return false; }
		}

		public bool CanRotate
		{
			get { return Shape.SupportedFeatureType.HasFlag(SupportedFeatureType.RotationThumb); }
		}

		public void Move(double x, double y)
		{
			var rect = GetBoundingRectangle();
			// UI Automation passes the new top-left in screen coordinates, so the shape moves by
			// the difference from its bounding rectangle: bounds at (100, 50) and Move(130, 80)
			// give a shift of (30, 30).
			Shape.Move(x - rect.Left, y - rect.Top, true /*isMouseEvent*/);
		}

		public void Resize(double width, double height)
		{
		}

		public void Rotate(double degrees)
		{
			// Passes the degrees straight to the shape with no range check.
			Shape.ApplyRotation(degrees);
		}
	}
}
