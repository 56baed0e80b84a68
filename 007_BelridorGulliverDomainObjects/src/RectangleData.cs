/*
 * Axis-aligned rectangle shape data kept as four edge values. The bottom-origin cases set top to
 * startY - height, so Top is the smaller y. Constructors build it either from edges or from an
 * origin point plus a size. Hit testing turns the edges into four corners for the shared even-odd
 * test, and equality and GeoJSON output work from the same edges.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class RectangleData : ShapeData
	{
		private double top;
		private double left;
		/// <summary>
		/// A default rectangle spans 0 to 20 on both axes.
		/// </summary>
		private double right = 20.0;
		private double bottom = 20.0;


		public RectangleData() : base()
		{
		}

		/// <summary>
		/// Arguments run top, left, right, bottom, matching SetCoordinates.
		/// </summary>
		public RectangleData(double top, double left, double right, double bottom) : this()
		{
			SetCoordinates(top, left, right, bottom);
		}

		/// <summary>
		/// Example with Center: startX 10, startY 10, width 4 and height 2 give left 8, top 9,
		/// right 12 and bottom 11. An OriginPosition value not listed keeps the default 0-to-20
		/// edges.
		/// </summary>
		internal RectangleData(double startX, double startY, double width, double height, OriginPosition originPosition)
		{
			switch (originPosition)
			{
				case OriginPosition.Center:
					startX = startX - width / 2;
					startY = startY - height / 2;
					SetCoordinates(startY, startX, startX + width, startY + height);
					break;

				case OriginPosition.TopLeft:
					SetCoordinates(startY, startX, startX + width, startY + height);
					break;

				case OriginPosition.TopRight:
					SetCoordinates(startY, startX - width, startX, startY + height);
					break;

				case OriginPosition.BottomLeft:
					SetCoordinates(startY - height, startX, startX + width, startY);
					break;

				case OriginPosition.BottomRight:
					SetCoordinates(startY - height, startX - width, startX, startY);
					break;
			}
		}

		/// <summary>
		/// Unlike the styling properties, the edge setters raise no PropertyChanged.
		/// </summary>
		public double Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		public double Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		public double Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
			}
		}

		public double Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}

		public Point CenterPoint
		{
			get { return new Point((Left + Right) / 2, (Top + Bottom) / 2); }
		}

		public override bool IsPointWithinShape(Point pointToVerify)
		{
			var endPoints = GetEndPoints();
			return IsPointWithin(endPoints, pointToVerify);
		}

		public override Point? GetLeftTopPoint()
		{
			return new Point(Left, Top);
		}

		protected void SetCoordinates(double top, double left, double right, double bottom)
		{
			this.top = top;
			this.left = left;
			this.right = right;
			this.bottom = bottom;
		}

		/// <summary>
		/// All four edges must match after rounding to five decimals; styling is not compared. A
		/// non-RectangleData argument gives false.
		/// </summary>
		public override bool IsValueEqualTo(object obj)
		{
			bool areEqual = false;
			RectangleData rectangleData = obj as RectangleData;

			if (rectangleData != null)
			{
				areEqual = (Math.Round(this.Top, 5) == Math.Round(rectangleData.Top, 5)
							&& Math.Round(this.Right, 5) == Math.Round(rectangleData.Right, 5)
							&& Math.Round(this.Left, 5) == Math.Round(rectangleData.Left, 5)
							&& Math.Round(this.Bottom, 5) == Math.Round(rectangleData.Bottom, 5));
			}
			return areEqual;
		}

		/// <summary>
		/// The corners run left-top, right-top, right-bottom, left-bottom, so consecutive points
		/// form the edges that the even-odd test walks. The method is virtual so subclasses can
		/// supply a different outline.
		/// </summary>
		protected virtual IList<Point>  GetEndPoints()
		{
			List<Point> endPoints = new List<Point>
			{
				new Point(Left, Top),
				new Point(Right, Top),
				new Point(Right, Bottom),
				new Point(Left, Bottom)
			};

			return endPoints;
		}
		/// <summary>
		/// Closes the ring by repeating the left-top corner as the fifth position.
		/// </summary>
		public override object GetJeoJsonCoordinates()
		{
			return new List<List<List<double>>>() { new List<List<double>>()
			{
			new List<double>(){Left,Top},
			new List<double>(){Right,Top},
			new List<double>(){Right,Bottom },
			new List<double>(){Left,Bottom },
			new List<double>(){Left,Top}
			}};
		}
	}
}
