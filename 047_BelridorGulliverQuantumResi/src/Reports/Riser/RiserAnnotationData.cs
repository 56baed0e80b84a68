/*
 * Holds the data needed to draw one riser annotation: its kind, its text, an optional colour, a
 * CAD layer, the drawing block name and the font settings. Concrete subclasses create it, and the
 * visual provider reads it.
 */
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public abstract class RiserAnnotationData
    {
        public RiserAnnotationData(AnnotationType annotationType, string displayText, System.Nullable<System.Windows.Media.Color> color, string layerName, string resourceName, Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration)
        {
            AnnotationType = annotationType;
            DisplayText = displayText;
            Color = color;
            LayerName = layerName;
            ResourceName = resourceName;
            FontConfiguration = fontConfiguration;
        }

        public AnnotationType AnnotationType { get; protected set; }

        public string DisplayText { get; protected set; }

        public System.Nullable<System.Windows.Media.Color> Color { get; protected set; }

        public string ResourceName { get; protected set; }

        public Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration FontConfiguration { get; protected set; }

		/// <summary>
		/// Unlike the other properties, only this base constructor can set it; subclasses cannot
		/// change it afterwards.
		/// </summary>
		public string LayerName { get; private set; }
    }
}
