/*
 * Holds one text style for drawing: size, family and weight, plus a WPF Typeface built from them.
 * Each setter filters its input, so a zero size or a family that is not installed leaves the field
 * defaults of 11, Arial or Bold in place. Setters are internal, so outside this assembly the
 * constructor is how values arrive, and Typeface, kept out of JSON, is always rebuilt there.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Drawing;
using Font = System.Drawing.Font;
using Newtonsoft.Json;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class FontConfiguration
    {
        private double fontSize = 11.0;
        private System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily("Arial");
        private FontWeight fontWeight = System.Windows.FontWeights.Bold;
        public FontConfiguration(double fontSize, System.Windows.Media.FontFamily fontFamily, FontWeight fontWeight)  
        {

            this.FontSize = fontSize;
            this.FontFamily = fontFamily;
            this.FontWeight = fontWeight;
            // Built last so it uses the values the setters kept rather than the raw arguments; for
            // example, an uninstalled family yields an Arial typeface.
            Typeface = new System.Windows.Media.Typeface(FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal); 
        }
        public double FontSize
        { get { return fontSize; }
        internal set {
                // Zero is taken as unset and ignored; any other value ends up stored as given.
                if (value != 0.0)
                {
                    this.fontSize = 11.0;
                    this.fontSize = double.Parse(
                        value.ToString(),
                        System.Globalization.CultureInfo.InvariantCulture);
                    this.fontSize = value;
                }
            } }
        private System.Windows.Media.Typeface typeface;
        [JsonIgnore]
        public System.Windows.Media.Typeface Typeface { get { return typeface; } internal set {typeface = value; } }
        public System.Windows.Media.FontFamily FontFamily { get { return fontFamily; } internal set
            {
                if(value != null)
                {
                    string fontFamilyValue = value.ToString();
                    if (IsFontInstalled(fontFamilyValue))
                    {
                        fontFamily = new System.Windows.Media.FontFamily(fontFamilyValue);
                    }
                    
                } } }
        public FontWeight FontWeight
        { get { return fontWeight; }
            internal set {
                FontWeightConverter fontWeightConverter = new FontWeightConverter();
              fontWeight =  (FontWeight)fontWeightConverter.ConvertFromInvariantString(value.ToString());
            } }

        /// <summary>
        /// System.Drawing substitutes a fallback family for an unknown name, so a Name that differs
        /// from the request, ignoring case, means the font is missing.
        /// </summary>
        private bool IsFontInstalled(string fontName)
        {
            using (var testFont = new Font(fontName, 8))
                return string.Compare(fontName, testFont.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }
}
