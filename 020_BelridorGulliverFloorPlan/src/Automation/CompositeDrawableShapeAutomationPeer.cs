/*
 * Exposes a composite shape to UI Automation with one child peer per child shape, so tools can
 * walk into its parts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation.Peers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Automation
{
	public class CompositeDrawableShapeAutomationPeer : DrawableShapeAutomationPeer
	{
		public override CompositeShape Shape { get { return (CompositeShape)base.Shape; } }

		public CompositeDrawableShapeAutomationPeer(CompositeShape shape) : base(shape) 
		{
		}

		/// <summary>
		/// Creates new peers on every call, in ChildShapes order.
		/// </summary>
		protected override List<AutomationPeer> GetChildrenCore()
		{
			return Shape.ChildShapes 
				.Select(shape => shape.CreateAutomationPeer())
				.ToList<AutomationPeer>();
		}
	}
}
