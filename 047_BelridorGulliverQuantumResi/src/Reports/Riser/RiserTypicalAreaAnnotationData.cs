/*
 * Builds the label shown for a typical area on the riser drawing, from either a RoomType or an
 * AreaTemplate. The name is uppercased and passed through a localized "typical" format, and a
 * localized quantity string follows it in parentheses. The template's background color becomes the
 * annotation color. Both factories return an annotation with AnnotationType.Typical, an empty
 * layer name and the item's Label as the resource name. The constructor is private, so these
 * factories are the only way to create one.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Text;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserTypicalAreaAnnotationData : RiserAnnotationData
    {
        private RiserTypicalAreaAnnotationData(AnnotationType annotationType,
                                                      string displayText,
                                                      Color color,
                                                      string layerName,
                                                      string resourceName,
                                                      Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration
                                                      )
            : base(annotationType, displayText, color, layerName, resourceName, fontConfiguration)
        {

        }

        public static RiserAnnotationData GetAnnotationData(RoomType roomType, int quantity, Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration)
        {

            // Black is used when the room type has no template color info, so a room type without
            // colors still yields an annotation.
            var background = Colors.Black;

            if (roomType.TemplateColorInfo != null)
                background = (Color)ColorConverter.ConvertFromString((roomType.TemplateColorInfo as TemplateColorInfo).BackgroundColor);

            var quantityString = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RiserQuantityText, quantity);
            // For the name "Suite A" and quantity 3, the typical format receives "SUITE A", and
            // the result reads "<typical text> (<quantity text>)".
            var displayText = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.R2RiserRoomTypeTypicalText, roomType.Name.ToUpperInvariant()), quantityString);
            return new RiserTypicalAreaAnnotationData(AnnotationType.Typical, displayText, background, string.Empty, roomType.Label, fontConfiguration);
        }

        public static RiserAnnotationData GetAnnotationData(AreaTemplate areaTemplate, int quantity, Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration)
        {
            var quantityString = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RiserQuantityText, quantity);
            var displayText = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.R2RiserRoomTypeTypicalText, areaTemplate.Name.ToUpperInvariant()), quantityString);
            // Unlike the room type overload, this one has no Black default: the template's color
            // info is converted directly.
            return new RiserTypicalAreaAnnotationData(AnnotationType.Typical, displayText, (Color)ColorConverter.ConvertFromString((areaTemplate.TemplateColorInfo as TemplateColorInfo).BackgroundColor), string.Empty, areaTemplate.Label, fontConfiguration);
        }
    }
}
