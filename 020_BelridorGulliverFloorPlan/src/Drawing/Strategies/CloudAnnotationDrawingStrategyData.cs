/*
 * Carries the cloud annotation template next to the drawing type held by the base data, so the
 * cloud strategy can read line colour, width and style when it builds the decorator and the label.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
	/// <summary>
	/// Represent Cloud Annotation Drawing Strategy data
	/// </summary>
	internal class CloudAnnotationDrawingStrategyData : DrawingStrategyDataBase
	{
		/// <summary>
		/// Constructor to create CloudAnnotationDrawingStrategyData
		/// </summary>
		/// <param name="cloudAnnotationTemplate">cloud annotation template</param>
		/// <param name="drawingType">drawing type</param>
		internal CloudAnnotationDrawingStrategyData(CloudAnnotationTemplate cloudAnnotationTemplate, DrawingType drawingType) : base(drawingType)
		{
			// Set only here; the private setter keeps other classes from replacing the template.
			CloudAnnotationTemplate = cloudAnnotationTemplate;
		}

		/// <summary>
		/// Gets the cloud annotation tool template
		/// </summary>
		internal CloudAnnotationTemplate CloudAnnotationTemplate { get; private set; }
	}
}
