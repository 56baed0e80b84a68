/*
 * Static color math shared by `ExtendedColor` and the converters. CMY is the plain complement of
 * RGB with K fixed at 0, and CMYK to RGB scales each complement by (255 - K). RGB and HSL convert
 * both ways, with hue scaled to 0..239 and saturation and luminance to 0..240. Every result is
 * truncated to a byte, so round trips can drift. For example green (0, 255, 0) becomes HSL hue 79
 * and comes back as (4, 255, 0).
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
    public static class ColorConversionUtilityFuntions
    {
        public static byte GetRedFromCK(byte cyan, byte key)
        {
            // Integer math with truncating division, and the largest result is 255 * 255 / 255 =
            // 255, so the cast fits. For example cyan 55 with key 51 gives 200 * 204 / 255 = 160.
            return (byte)((255 - cyan) * (255 - key) / 255);
        }
        public static byte GetGreenFromMK(byte magenta, byte key)
        {
            return (byte)((255 - magenta) * (255 - key) / 255);
        }
        public static byte GetBlueFromYK(byte yellow, byte key)
        {
            return (byte)((255 - yellow) * (255 - key) / 255);
        }
        public static byte GetCyanFromRed(byte red)
        {
            // For example red 200 gives cyan 55; black gives 255 for C, M and Y.
            return (byte)(255 - red);
        }
        public static byte GetMagentaFromGreen(byte green)
        {
            return (byte)(255 - green);
        }
        public static byte GetYellowFromBlue(byte blue)
        {
            return (byte)(255 - blue);
        }
        public static byte GetKeyColor()
        {
            // K is always 0, so on the RGB and HSL paths C, M and Y alone carry the color.
            return 0;
        }
        public static void ConvertCMYKColorsIntoRGB(byte cyan, byte magenta, byte yellow, byte key, out byte red, out byte green, out byte blue)
        {
            // Same formulas as the three single-channel functions, returned through out
            // parameters.
            red = GetRedFromCK(cyan, key);
            green = GetGreenFromMK(magenta, key);
            blue = GetBlueFromYK(yellow, key);
        }

        public static HSL RGBtoHSL(RGB RGB)
        {
            double H, S, L;

            // Channels are normalized to 0..1 before the standard min/max HSL formulas are
            // applied.
            double var_R = ((double)RGB.Red / 255);
            double var_G = ((double)RGB.Green / 255);
            double var_B = ((double)RGB.Blue / 255);

            double var_Min = Math.Min(Math.Min(var_R, var_G), var_B);  //Min. value of RGB
            double var_Max = Math.Max(Math.Max(var_R, var_G), var_B);  //Max. value of RGB
            double del_Max = var_Max - var_Min;             //Delta RGB value

            L = (var_Max + var_Min) / 2;

            // Equal channels mean a gray: H and S are 0, and only L carries the level. For example
            // white (255, 255, 255) gives (0, 0, 240).
            if (var_Max == 0 || del_Max == 0) //This is a gray, no chroma...
            {
                S = 0;
                H = 0;
            }
            else                               //Chromatic data...
            {
                // The lightness branch keeps S within 0..1. The gray check above rules out zero
                // denominators here.
                if (L < 0.5)
                {
                    S = (var_Max - var_Min) / (var_Max + var_Min);
                }
                else
                {
                    S = (var_Max - var_Min) / (2 - var_Max - var_Min);
                }

                // Ties go to red first, then green. Each branch places hue in a 60-degree sector:
                // red near 0, green near 2, blue near 4.
                if (var_R == var_Max)
                {
                    H = (var_G - var_B) / del_Max;
                }
                else if (var_G == var_Max)
                {
                    H = 2 + (var_B - var_R) / del_Max;
                }
                else
                {
                    H = 4 + (var_R - var_G) / del_Max;
                }
            }

            H *= 60.0;

            // Only the red branch can go negative (blue above green), in the range -60..0, which
            // wraps to 300..360.
            if (H < 0)
            {
                H += 360;
            }
            // Hue stays inside [0, 360), so the scaled byte never exceeds 238. For example (255,
            // 0, 0) gives (0, 240, 120). The casts truncate and do not round.
            return new HSL((byte)((H / 360) * 239), (byte)(S * 240), (byte)(L * 240));
        }

        public static RGB HSLtoRGB(HSL HSL)
        {
            double R, G, B;
            R = G = B = 0;

            // Reverses the byte scales. A stored hue above 239 gives more than 360 degrees, which
            // pushes h above 6; no sector below matches and the result is a gray at the lum level.
            double Hue = HSL.Hue * 360d / 239;
            double Saturation = HSL.Saturation / 240d;
            double Lum = HSL.Lum / 240d;
            double C, h, X, R1, G1, B1, m;

            if (Lum <= 0.5)
            {
                // Chroma is the color's strength for this lightness: it peaks at Lum 0.5 and drops
                // to 0 at both ends.
                C = 2 * Lum * Saturation;
            }
            else
            {
                C = (2 - (2 * Lum)) * Saturation;
            }

            h = Hue / 60;
            // Computes X = C * (1 - |h mod 2 - 1|) with an explicit sign branch; X rises and falls
            // within each sector.
            if (((h % 2) - 1) >= 0)
            {
                X = C * (1 - ((h % 2) - 1));
            }
            else
            {
                X = C * (1 - (-1 * ((h % 2) - 1)));
            }

            R1 = 0; G1 = 0; B1 = 0;

            // Picks which channel takes C and which takes X from the hue sector; for example h = 0
            // with C = 1 gives (1, 0, 0).
            if (h >= 0 && h < 1)
            {
                R1 = C; G1 = X; B1 = 0;
            }
            else if (h >= 1 && h < 2)
            {
                R1 = X; G1 = C; B1 = 0;
            }
            else if (h >= 2 && h < 3)
            {
                R1 = 0; G1 = C; B1 = X;
            }
            else if (h >= 3 && h < 4)
            {
                R1 = 0; G1 = X; B1 = C;
            }
            else if (h >= 4 && h < 5)
            {
                R1 = X; G1 = 0; B1 = C;
            }
            else if (h >= 5 && h <= 6)
            {
                R1 = C; G1 = 0; B1 = X;
            }

            // The offset lifts all three channels so that their midpoint equals Lum.
            m = Lum - 0.5 * C;

            R = R1 + m;
            G = G1 + m;
            B = B1 + m;
            // Caps each channel at 1 so the `* 255` byte cast cannot go above 255.
            if (R > 1)
            {
                R = 1;
            }
            if (G > 1)
            {
                G = 1;
            }
            if (B > 1)
            {
                B = 1;
            }
            return new RGB((byte)(R * 255), (byte)(G * 255), (byte)(B * 255));
        }
    }
}
