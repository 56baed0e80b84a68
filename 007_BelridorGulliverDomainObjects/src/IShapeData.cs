using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The interface for the drawing shapes
    /// </summary>
    public interface IShapeData : IDrawingData, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// the line width
        /// </summary>
        double LineWidth { get; set; }

        /// <summary>
        /// The brush to fill
        /// </summary>
        Color FillColor { get; set; }

        /// <summary>
        /// The border brush color
        /// </summary>
        Color BorderColor { get; set; }

        /// <summary>
        /// the width of the dash pattern.
        /// </summary>
        double DashWidth { get; set; }

        /// <summary>
        /// the rotation angle
        /// </summary>
        double RotationAngle { get; set; }

        /// <summary>
        /// the dash offset
        /// </summary>
        double DashOffset { get; set; }

        /// <summary>
        /// switch for hide shape.
        /// </summary>
        bool HideShape { get; set; }

        /// <summary>
        /// Whether the sent point is within bounding box.
        /// </summary>
        /// <param name="point"> point to check. </param>
        /// <returns> true if the point param is inside the bouding rectangle of this shape. </returns>
        bool IsPointWithinShape(Point point);

        /// <summary>
        /// clone the shape
        /// </summary>
        IShapeData Clone();

        /// <summary>
        /// Translates a shape.
        /// </summary>
        /// <param name="deltaX"> The translate x. </param>
        /// <param name="deltaY"> The translate y. </param>
        void Translate(double deltaX, double deltaY);

        /// <summary>
        /// Calculate the left top pint for top left anchor of bound box.
        /// </summary>
        /// <returns> The point object. </returns>
        Point? GetLeftTopPoint();

        /// <summary>
        /// Whether the values of the shape are the same as the object, usefull for potential undo changes over multiple properties.
        /// </summary>
        /// <param name="objectToCompare"> object to compare. </param>
        /// <returns> true if all the values are the same. </returns>
        bool IsValueEqualTo(object objectToCompare);

        /// <summary>
        /// Returns anchor point.
        /// </summary>
        /// <returns> anchor point object. </returns>
        Point GetAnchorPoint();
    }
}
