/*
 * Picks a shade level icon from three bound values: a lift-or-tilt flag, the level and the theme.
 * The constructor fills four lookup tables, light and dark for lift and for tilt, all keyed by the
 * same six band names. Convert chooses a table, maps the level to a band, and loads that image
 * from the application's Resources/Images folder.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NLOShowLevelImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Same value as in NLOLevelValueToDisplayLevelValueConverter, used here to pick the
        /// unaffected icon.
        /// </summary>
        private const int UnaffectedLevel = 65280;

        /// <summary>
        /// Tables are built once per converter instance and only read after that. Each must hold
        /// all six keys, or the lookups in Convert throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> nloShowLiftLevelImagePath;
        private readonly Dictionary<string, string> nloShowTiltLevelImagePath;

        private readonly Dictionary<string, string> nloShowLiftLevelImagePathForDarkTheme;
        private readonly Dictionary<string, string> nloShowTiltLevelImagePathForDarkTheme;

        public NLOShowLevelImageConverter()
        {
            nloShowLiftLevelImagePath = new Dictionary<string, string>();
            nloShowLiftLevelImagePath.Add("0-10", "0-10_Open.png");
            nloShowLiftLevelImagePath.Add("10-40", "10-40_Open.png");
            nloShowLiftLevelImagePath.Add("40-60", "40-60_Open.png");
            nloShowLiftLevelImagePath.Add("60-90", "60-90_Open.png");
            nloShowLiftLevelImagePath.Add("90-100", "90-100_Open.png");
            nloShowLiftLevelImagePath.Add("Unaffected", "Unaffected.png");

            nloShowTiltLevelImagePath = new Dictionary<string, string>();
            nloShowTiltLevelImagePath.Add("0-10", "0-10_Tilt.png");
            nloShowTiltLevelImagePath.Add("10-40", "10-40_Tilt.png");
            nloShowTiltLevelImagePath.Add("40-60", "40-60_Tilt.png");
            nloShowTiltLevelImagePath.Add("60-90", "60-90_Tilt.png");
            nloShowTiltLevelImagePath.Add("90-100", "90-100_Tilt.png");
            nloShowTiltLevelImagePath.Add("Unaffected", "Unaffected.png");

            nloShowLiftLevelImagePathForDarkTheme = new Dictionary<string, string>();
            nloShowLiftLevelImagePathForDarkTheme.Add("0-10", "0-10_Open_Dark.png");
            nloShowLiftLevelImagePathForDarkTheme.Add("10-40", "10-40_Open_Dark.png");
            nloShowLiftLevelImagePathForDarkTheme.Add("40-60", "40-60_Open_Dark.png");
            nloShowLiftLevelImagePathForDarkTheme.Add("60-90", "60-90_Open_Dark.png");
            nloShowLiftLevelImagePathForDarkTheme.Add("90-100", "90-100_Open_Dark.png");
            nloShowLiftLevelImagePathForDarkTheme.Add("Unaffected", "Unaffected_Dark.png");

            nloShowTiltLevelImagePathForDarkTheme = new Dictionary<string, string>();
            nloShowTiltLevelImagePathForDarkTheme.Add("0-10", "0-10_Tilt_Dark.png");
            nloShowTiltLevelImagePathForDarkTheme.Add("10-40", "10-40_Tilt_Dark.png");
            nloShowTiltLevelImagePathForDarkTheme.Add("40-60", "40-60_Tilt_Dark.png");
            nloShowTiltLevelImagePathForDarkTheme.Add("60-90", "60-90_Tilt_Dark.png");
            nloShowTiltLevelImagePathForDarkTheme.Add("90-100", "90-100_Tilt_Dark.png");
            nloShowTiltLevelImagePathForDarkTheme.Add("Unaffected", "Unaffected_Dark.png");
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isUnSetValue(object value)
            {
                return (value == null || value.Equals(DependencyProperty.UnsetValue));
            }
            // Exactly three values that are non-null and set are required. Otherwise DoNothing
            // keeps the current image.
            if (values.Length != 3 || Array.Exists(values, isUnSetValue))
            {
                return Binding.DoNothing;
            }
            // Direct casts throw InvalidCastException for other types. For example, a boxed int
            // level instead of a double fails here.
            bool isLiftOrTilt = (bool)values[0];
            double location = (double)values[1];
            var theme = (Themes)values[2];

            // True selects lift images and false selects tilt. Every theme except Dark uses the
            // light tables.
            var levelImage = isLiftOrTilt ? nloShowLiftLevelImagePath : nloShowTiltLevelImagePath;
            if (theme == Themes.Dark)
            {
                levelImage = isLiftOrTilt ? nloShowLiftLevelImagePathForDarkTheme : nloShowTiltLevelImagePathForDarkTheme;
            }

            string imagePath;
            // The unaffected level is tested first, because its large value would otherwise fall
            // into the last branch.
            if(location == UnaffectedLevel)
            {
                imagePath = levelImage["Unaffected"];
            }
            else if(location >= 0 && location < 10)
            {
                imagePath = levelImage["0-10"];
            }
            else if (location >= 10 && location < 40)
            {
                imagePath = levelImage["10-40"];
            }
            else if(location >= 40 && location < 60)
            {
                imagePath = levelImage["40-60"];
            }
            else if(location >= 60 && location < 90)
            {
                imagePath = levelImage["60-90"];
            }
            else
            {
                // Each band includes its lower bound: 10 gives 10-40 and 60 gives 60-90. Any value
                // not matched above, such as 95, gives 90-100.
                imagePath = levelImage["90-100"];
            }

            if(!String.IsNullOrEmpty(imagePath))
            {
                // A new BitmapImage is created on every conversion, from a relative URI under
                // Resources/Images.
                return new BitmapImage(new Uri("/Resources/Images/" + imagePath, UriKind.RelativeOrAbsolute));
            }            
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: using it in a two-way binding throws.
            throw new NotSupportedException();
        }
    }
}
