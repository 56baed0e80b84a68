using System.Collections.ObjectModel;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
	/// <summary>
	/// Defines the methods for all drawable shapes in the Partition Tool
	/// </summary>
	public interface IDrawable
	{

		/// <summary>
		/// Gets the points.
		/// </summary>
		/// <returns>Return the collection of points for this shape</returns>
		ReadOnlyCollection<ShapePoint> GetPoints();


		/// <summary>
		/// Moves the shape by the specified offset.
		/// </summary>
		/// <param name="dx">The horizontal offset.</param>
		/// <param name="dy">The vertical offset.</param>
		void MoveBy(int dx, int dy);

		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		Color Color { get; set; }


		/// <summary>
		/// Closes to pint.
		/// </summary>
		/// <param name="p">The p.</param>
		/// <returns></returns>
		bool CloseToPoint(Point p);

		/// <summary>
		/// Determines whether [contains pint].
		/// </summary>
		/// <param name="p">The p.</param>
		/// <returns></returns>
		bool ContainsPoint(Point p);

		/// <summary>
		/// Draws the specified graphic content.
		/// </summary>
		/// <param name="drawAgent"></param>
		void Draw(IDrawAgent drawAgent);
	}
}
