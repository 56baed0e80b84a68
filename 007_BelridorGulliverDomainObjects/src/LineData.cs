/*
 * Line shape data with a start and an end point, carrying its own stroke width that defaults wider
 * than other shapes.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class LineData : ShapeData
	{
		/// <summary>
		/// The defaults describe a unit-length vertical segment from (0,0) to (0,1).
		/// </summary>
		private Point lineStart = new Point(0, 0);
		private Point lineEnd = new Point(0, 1);
		private double lineWidth;


		/// <summary>
		/// LineWidth is overridden with its own field, so the base default of 2 does not apply and
		/// a new line starts at 6.
		/// </summary>
		public LineData() : base()
		{
			lineWidth = 6;
		}

		public Point Start
		{
			get
			{
				return lineStart;
			}
			set
			{
				lineStart = value;
				OnPropertyChanged("Start");
			}
		}

		public Point End
		{
			get { return lineEnd; }
			set
			{
				lineEnd = value;
				OnPropertyChanged("End");
			}
		}

		public override double LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				lineWidth = value;
				OnPropertyChanged("LineWidth");
			}
		}

		/// <summary>
		/// Returns Start as the reference corner, wherever End lies.
		/// </summary>
		public override Point? GetLeftTopPoint()
		{
			return Start;
		}

		/// <summary>
		/// Compares styling only. Start, End and RotationAngle are left out, so two lines with the
		/// same style at different places compare equal.
		/// </summary>
		public override bool IsValueEqualTo(object objectToCompare)
		{
			LineData lineToCompare = objectToCompare as LineData;
			if (lineToCompare == null)
			{
				return false;
			}
			return LineWidth == lineToCompare.LineWidth
				&& FillColor == lineToCompare.FillColor
				&& BorderColor == lineToCompare.BorderColor
				&& DashWidth == lineToCompare.DashWidth
				&& DashOffset == lineToCompare.DashOffset
				&& StartLineCap == lineToCompare.StartLineCap
				&& EndLineCap == lineToCompare.EndLineCap;
		}
	}
}
