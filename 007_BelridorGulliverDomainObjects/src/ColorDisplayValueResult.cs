/*
 * Carries the display pieces of one colour setting and flattens them into a list of objects.
 * GetValueAsObjectArray adds, in order, the level text if non-empty, the colour value if present,
 * then the colour and vibrancy texts if non-null. An empty colour or vibrancy string is still
 * added, while an empty level text is not.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ColorDisplayValueResult : IColorDisplayValueResult
    {
        /// <summary> Represents the intensity level in its display string form. </summary>
        /// <example> "65%", "Unaffected", "Full" </example>
        public string LevelDisplayValue { get; set; }

        /// <summary> Represents the color value. </summary>
        public CIE1931Color? CIE1931Color { get; set; }

        /// <summary> Represents the color or offset value in its display string form. </summary>
        /// <example> "(x,y): (0.45,0.93)", "Unaffected", "3000 K" </example>
        public string ColorDisplayValue { get; set; }

        /// <summary> Represents the vibrancy value in its display string form. </summary>
        /// <example> "Auto Color vibrancy: 0" </example>
        public string VibrancyDisplayValue { get; set; }

        public IEnumerable<object> GetValueAsObjectArray()
        {
            // A new list is built on every call, so callers never share one.
            var values = new List<object>();

            if (!string.IsNullOrEmpty(LevelDisplayValue))
            {
                values.Add(LevelDisplayValue);
            }

            if (CIE1931Color.HasValue)
            {
                // The nullable property is boxed as the underlying colour value.
                values.Add(CIE1931Color);
            }

            if (ColorDisplayValue != null)
            {
                values.Add(ColorDisplayValue);
            }

            if (VibrancyDisplayValue != null)
            {
                values.Add(VibrancyDisplayValue);
            }

            return values;
        }
    }
}
