/*
 * Groups a main shape with child shapes, and sends rotation, translation and the top point to the
 * main shape only. The children are held but not moved or rotated by these members. Those members
 * need ShapeData to be set, yet the parameterless and children-only constructors leave it null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class CompositeShapeData : ShapeData
	{
		public IShapeData ShapeData { get; set; }

		public List<IShapeData> ChildShapeDatas { get; private set; }

		public Point? CenterPoint { get; set; }

		public CompositeShapeData() : this(shapeData: null, new List<IShapeData>()) { }

		public CompositeShapeData(IEnumerable<IShapeData> childShapeDatas) : this(shapeData: null, childShapeDatas) { }

		public CompositeShapeData(IShapeData shapeData) : this(shapeData, new List<IShapeData>()) { }

		public CompositeShapeData(IShapeData shapeData, IEnumerable<IShapeData> childShapeDatas)
		{
			ShapeData = shapeData;
			// ToList copies the given sequence, so later changes to the caller's collection do not
			// reach ChildShapeDatas.
			ChildShapeDatas = childShapeDatas.ToList();
		}

		public override double RotationAngle
		{
			get { return ShapeData.RotationAngle; }
			set
			{
				// The change notification is raised only when the inner angle actually changes.
				if (ShapeData.RotationAngle != value)
				{
					ShapeData.RotationAngle = value;
					OnPropertyChanged(nameof(RotationAngle));
				}
			}
		}

		public override Point? GetLeftTopPoint()
		{
			return ShapeData.GetLeftTopPoint();
		}

		public override void Translate(double deltaX, double deltaY)
		{
			ShapeData.Translate(deltaX, deltaY);
		}
	}
}
