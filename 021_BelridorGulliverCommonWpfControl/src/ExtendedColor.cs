/*
 * Keeps one color in three forms at once: an `RGB` struct, an `HSL` struct and four CMYK bytes.
 * Every setter recomputes the other forms through `ColorConversionUtilityFuntions` and raises
 * `PropertyChanged` for each affected property plus `CalculatedColor`. Setting an RGB channel
 * updates only its matching C, M or Y byte and the HSL form. Setting H, S or L rebuilds RGB and
 * then all of CMYK. Setting C, M or Y rebuilds one RGB channel and the HSL form. Every setter
 * returns early on an unchanged value, so no change events are raised for it.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Extended color class which is used to represent all colors in
    /// 3 color standards (RGB, HSL, CMYK)
    /// </summary>
    public class ExtendedColor : INotifyPropertyChanged
    {
        #region RGB Properties

        /// <summary>
        /// The single source for `CalculatedColor`, and for the RGB comparison the palette uses
        /// when matching recent colors.
        /// </summary>
        private RGB rgb;

        #endregion RGB Properties

        #region HSL Properties

        /// <summary>
        /// HSL color having Hue (0 to 239), Sat(0 to 240) and Lum(0 to 240) values 
        /// </summary>
        private HSL hsl;

        #endregion HSL Properties

        #region CMYK Properties

        /// <summary>
        /// Cyan value (0 to 255)
        /// </summary>
        private byte c = 0;

        /// <summary>
        /// Magenta Value (0 to 255)
        /// </summary>
        private byte m = 0;

        /// <summary>
        /// Yellow Value (0 to 255)
        /// </summary>
        private byte y = 0;

        /// <summary>
        /// Key Value (0 to 255)
        /// </summary>
        private byte k = 0;

        #endregion CMYK Properties

        /// <summary>
        /// Constructor to initialize 
        /// </summary>
        /// <param name="red">Red Value</param>
        /// <param name="green">Green Value</param>
        /// <param name="blue">Blue Value</param>
        public ExtendedColor(byte red, byte green, byte blue)
        {

            // C, M and Y are the complements of their channels, and K is 0. For example (255, 0,
            // 0) gives C 0, M 255, Y 255, and HSL (0, 240, 120).
            rgb.Red = red;
            rgb.Green = green;
            rgb.Blue = blue;
            c = ColorConversionUtilityFuntions.GetCyanFromRed(rgb.Red);
            m = ColorConversionUtilityFuntions.GetMagentaFromGreen(rgb.Green);
            y = ColorConversionUtilityFuntions.GetYellowFromBlue(rgb.Blue);
            k = ColorConversionUtilityFuntions.GetKeyColor();
            hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
        }

        /// <summary>
        /// Constructor to Initialize
        /// </summary>
        /// <param name="cyan">Cyan Value</param>
        /// <param name="megenta">Magent Value</param>
        /// <param name="yellow">Yellow Value</param>
        /// <param name="key">Key Value</param>
        public ExtendedColor(byte cyan, byte megenta, byte yellow, byte key)
        {
            // Unlike the RGB paths, K is kept as given. Each RGB channel comes from its CMY byte
            // and K, for example C 0, M 255, Y 255, K 0 gives (255, 0, 0), and HSL is then derived
            // from that RGB.
            this.c = cyan;
            this.m = megenta;
            this.y = yellow;
            this.k = key;
            rgb.Red = ColorConversionUtilityFuntions.GetRedFromCK(c, k);
            rgb.Green = ColorConversionUtilityFuntions.GetGreenFromMK(m, k);
            rgb.Blue = ColorConversionUtilityFuntions.GetBlueFromYK(y, k);
            hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
        }

        /// <summary>
        /// Red Value (0 to 255)
        /// Recalculates CMYK and HSL
        /// </summary>
        public byte Red
        {
            get => rgb.Red;
            set
            {
                // Because of the equality guard, an unchanged value raises no events and
                // recomputes nothing. Only cyan depends on red, so magenta and yellow are left
                // alone. K is reset to 0 through `GetKeyColor`.
                if (value != rgb.Red)
                {
                    rgb.Red = value;
                    c = ColorConversionUtilityFuntions.GetCyanFromRed(rgb.Red);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Red));
                    OnPropertyChanged(nameof(Cyan));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        /// <summary>
        /// Green Value (0 to 255)
        /// Recalculates CMYK and HSL
        /// </summary>
        public byte Green
        {
            get => rgb.Green;
            set
            {
                // Same pattern as `Red`: only magenta follows green, then HSL is recomputed and K
                // reset to 0.
                if (value != rgb.Green)
                {
                    rgb.Green = value;
                    m = ColorConversionUtilityFuntions.GetMagentaFromGreen(rgb.Green);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Green));
                    OnPropertyChanged(nameof(Magenta));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        /// <summary>
        /// Blue Value (0 to 255)
        /// Recalculates CMYK and HSL
        /// </summary>
        public byte Blue
        {
            get => rgb.Blue;
            set
            {
                // Same pattern as `Red`: only yellow follows blue, then HSL is recomputed and K
                // reset to 0.
                if (value != rgb.Blue)
                {
                    rgb.Blue = value;
                    y = ColorConversionUtilityFuntions.GetYellowFromBlue(rgb.Blue);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Blue));
                    OnPropertyChanged(nameof(Yellow));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        public byte Cyan
        {
            get => c;
            set
            {
                // Red is rebuilt with the current K; for example cyan 55 with K 0 gives red (255 -
                // 55) * 255 / 255 = 200. HSL then follows the new RGB.
                if (value != c)
                {
                    c = value;
                    rgb.Red = ColorConversionUtilityFuntions.GetRedFromCK(c,k);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    OnPropertyChanged(nameof(Cyan));
                    OnPropertyChanged(nameof(Red));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        public byte Magenta
        {
            get => m;
            set
            {
                // Rebuilds green from the new magenta and the current K, then HSL.
                if (value != m)
                {
                    m = value;
                    rgb.Green = ColorConversionUtilityFuntions.GetGreenFromMK(m,k);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    OnPropertyChanged(nameof(Magenta));
                    OnPropertyChanged(nameof(Green));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        public byte Yellow
        {
            get => y;
            set
            {
                // Rebuilds blue from the new yellow and the current K, then HSL.
                if (value != y)
                {
                    y = value;
                    rgb.Blue = ColorConversionUtilityFuntions.GetBlueFromYK(y, k);
                    hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
                    OnPropertyChanged(nameof(Yellow));
                    OnPropertyChanged(nameof(Blue));
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        public byte Key
        {
            get => k;
            set
            {
                if (value != k)
                {
                    k = value;
                    // Rebuilds all three channels with the new K; for example K 51 with C = M = Y
                    // = 0 gives (255 * 204) / 255 = 204 for each channel.
                    UpdateRGBOnCMYKChange();
                    OnPropertyChanged(nameof(Key));
                }
            }
        }

        /// <summary>
        /// Hue Value (0 to 239)
        /// </summary>
        public byte Hue
        {
            get => hsl.Hue;
            set
            {
                if (value != hsl.Hue)
                {
                    // The whole HSL struct, including the current Sat and Lum, feeds `HSLtoRGB`.
                    // CMY then follows RGB and K returns to 0. With Lum 0 any hue gives black, and
                    // with Lum 240 any hue gives white.
                    hsl.Hue = value;
                    rgb = ColorConversionUtilityFuntions.HSLtoRGB(hsl);
                    c = ColorConversionUtilityFuntions.GetCyanFromRed(rgb.Red);
                    m = ColorConversionUtilityFuntions.GetMagentaFromGreen(rgb.Green);
                    y = ColorConversionUtilityFuntions.GetYellowFromBlue(rgb.Blue);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Hue));
                    OnPropertyChanged(nameof(Red));
                    OnPropertyChanged(nameof(Green));
                    OnPropertyChanged(nameof(Blue));
                    OnPropertyChanged(nameof(Cyan));
                    OnPropertyChanged(nameof(Magenta));
                    OnPropertyChanged(nameof(Yellow));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        /// <summary>
        /// Sat Value (0 to 240)
        /// </summary>
        public byte Sat
        {
            get => hsl.Saturation;
            set
            {
                if (value != hsl.Saturation)
                {
                    // Same rebuild as `Hue`. Saturation 0 gives a gray whose level depends only on
                    // Lum; for example Lum 120 gives (127, 127, 127).
                    hsl.Saturation = value;
                    rgb = ColorConversionUtilityFuntions.HSLtoRGB(hsl);
                    c = ColorConversionUtilityFuntions.GetCyanFromRed(rgb.Red);
                    m = ColorConversionUtilityFuntions.GetMagentaFromGreen(rgb.Green);
                    y = ColorConversionUtilityFuntions.GetYellowFromBlue(rgb.Blue);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Sat));
                    OnPropertyChanged(nameof(Red));
                    OnPropertyChanged(nameof(Green));
                    OnPropertyChanged(nameof(Blue));
                    OnPropertyChanged(nameof(Cyan));
                    OnPropertyChanged(nameof(Magenta));
                    OnPropertyChanged(nameof(Yellow));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        /// <summary>
        /// Lum Value (0 to 240)
        /// </summary>
        public byte Lum
        {
            get => hsl.Lum;
            set
            {
                if (value != hsl.Lum)
                {
                    // Same rebuild as `Hue`. For example Lum 240 makes chroma 0 and the offset 1,
                    // so RGB becomes (255, 255, 255) whatever the hue.
                    hsl.Lum = value;
                    rgb = ColorConversionUtilityFuntions.HSLtoRGB(hsl);
                    c = ColorConversionUtilityFuntions.GetCyanFromRed(rgb.Red);
                    m = ColorConversionUtilityFuntions.GetMagentaFromGreen(rgb.Green);
                    y = ColorConversionUtilityFuntions.GetYellowFromBlue(rgb.Blue);
                    k = ColorConversionUtilityFuntions.GetKeyColor();
                    OnPropertyChanged(nameof(Lum));
                    OnPropertyChanged(nameof(Red));
                    OnPropertyChanged(nameof(Green));
                    OnPropertyChanged(nameof(Blue));
                    OnPropertyChanged(nameof(Cyan));
                    OnPropertyChanged(nameof(Magenta));
                    OnPropertyChanged(nameof(Yellow));
                    OnPropertyChanged(nameof(Key));
                    OnPropertyChanged(nameof(CalculatedColor));
                }
            }
        }

        /// <summary>
        /// Calculated Windows Media Color.
        /// It represents the combination of RGB values passed by user
        /// </summary>
        public Color CalculatedColor
        {
            get
            {
                // Built fresh from `rgb` on every read and always opaque. Because nothing is
                // cached, every setter raises `CalculatedColor` for bindings to refresh.
                Color color = new Color();
                color.R = Red;
                color.G = Green;
                color.B = Blue;
                color.A = 255;
                return color;
            }
        }

        public void UpdateRGBOnCMYKChange()
        {
            // Recomputes all three RGB channels from the current CMYK bytes, then HSL, and raises
            // the RGB, HSL and `CalculatedColor` notifications.
            rgb.Red = ColorConversionUtilityFuntions.GetRedFromCK(c, k);
            rgb.Green = ColorConversionUtilityFuntions.GetGreenFromMK(m, k);
            rgb.Blue = ColorConversionUtilityFuntions.GetBlueFromYK(y, k);
            hsl = ColorConversionUtilityFuntions.RGBtoHSL(rgb);
            OnPropertyChanged(nameof(Red));
            OnPropertyChanged(nameof(Green));
            OnPropertyChanged(nameof(Blue));
            OnPropertyChanged(nameof(Hue));
            OnPropertyChanged(nameof(Sat));
            OnPropertyChanged(nameof(Lum));
            OnPropertyChanged(nameof(CalculatedColor));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Raised synchronously on the calling thread for each property name; with no
            // subscribers nothing happens.
            PropertyChanged?.Invoke(this, new(propertyName));
        }

        public static Color ExtendedColorToColorConverter(ExtendedColor color)
        {
            // Gives the same opaque `Color` as `CalculatedColor`, for a given instance.
            Color resultColor = new Color();
            resultColor.R = color.Red;
            resultColor.G = color.Green;
            resultColor.B = color.Blue;
            resultColor.A = 255;
            return resultColor;
        }
    }
}
