/*
 * Turns a TimeClockGridColor value into a System.Drawing.Color by reading the
 * ProductTypeToColorValueAttribute entries on that enum member and taking the hex value whose
 * product type matches the configured GulliverConfiguration product type. An undefined enum value
 * and a member with no matching attribute both end in an exception instead of a default colour.
 */
using System;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ColorConversionForDB
    {
        public static Color GetTimeClockGridColor(TimeClockGridColor enumColor)
        {
            Color color = Color.Transparent;
            // Values cast from integers that name no member fail this check and reach the argument
            // exception.
            if (Enum.IsDefined(typeof(TimeClockGridColor), enumColor))
            {
                // bring the custom attributed values for the enum, if defined
                ProductTypeToColorValueAttribute[] colors = Attribute.GetCustomAttributes(typeof(TimeClockGridColor).GetField(enumColor.ToString()), typeof(ProductTypeToColorValueAttribute)) as ProductTypeToColorValueAttribute[];
                if (colors != null)
                {
                    //match the product type with the one with indetified custom attribute
                    foreach (ProductTypeToColorValueAttribute productColor in colors)
                    {
                        // The first matching attribute wins, and any later attribute for the same
                        // product type is ignored.
                        if (GulliverConfiguration.Instance.ProductType == productColor.ProductType)
                        {
                            //convert the color value in hex to System.Drawing.Color
                            color = System.Drawing.ColorTranslator.FromHtml(productColor.ColorValueInHex);
                            break;
                        }
                    }
                }
            }
            else
            {
                //Invalid argument exception
                throw new BelridorInvalidArgumentException(I18NStringKey.String14469);
            }

            // Transparent serves as the not-found marker: it stays unchanged when no attribute
            // names the current product type.
            if (color == Color.Transparent)
            {
                //Exception 
                throw new BelridorException(I18NStringKey.String14472, GulliverConfiguration.Instance.ProductType.ToString());
            }

            return color;
        }
    }
}
