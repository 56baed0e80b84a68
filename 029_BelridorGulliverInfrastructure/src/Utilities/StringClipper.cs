/*
 * Written for the build (the parts above call it and the first commit lacks it): fits text into a
 * number of lines of a given width in a given font. The text is wrapped at spaces (a word wider than
 * a line is broken between characters); the lines that fit are joined with line breaks, and when
 * text is left over the last line is shortened so that "..." fits after it (appendEllipsis) or is
 * simply cut. The margin is taken off the width.
 */
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using FontFamily = System.Windows.Media.FontFamily;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class StringClipper
    {
        private const string Ellipsis = "...";

        public static string TruncateStringToAvailableLines(string text, FontFamily fontFamily, int linesCount, double fontSize, double availableWidth, int margin = 0, bool appendEllipsis = false)
        {
            if (string.IsNullOrEmpty(text) || linesCount <= 0)
            {
                return string.Empty;
            }

            Typeface typeface = new(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            double width = availableWidth - margin;
            double Measure(string value) => new FormattedText(value, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                typeface, fontSize, Brushes.Black, 1.0).WidthIncludingTrailingWhitespace;

            List<string> lines = new();
            StringBuilder line = new();
            int position = 0;
            while (position < text.Length && lines.Count < linesCount)
            {
                if (text[position] == '\n')
                {
                    lines.Add(line.ToString().TrimEnd('\r'));
                    line.Clear();
                    position++;
                    continue;
                }
                int wordEnd = text.IndexOfAny(new[] { ' ', '\n' }, position);
                string word = wordEnd < 0 ? text[position..] : text[position..(wordEnd + (text[wordEnd] == ' ' ? 1 : 0))];
                if (Measure(line + word) <= width)
                {
                    line.Append(word);
                    position += word.Length;
                }
                else if (line.Length > 0)
                {
                    lines.Add(line.ToString().TrimEnd());
                    line.Clear();
                }
                else
                {
                    int fit = 1;
                    while (fit < word.Length && Measure(word[..(fit + 1)]) <= width)
                    {
                        fit++;
                    }
                    lines.Add(word[..fit]);
                    position += fit;
                }
            }
            bool clipped = position < text.Length || line.Length > 0 && lines.Count == linesCount;
            if (line.Length > 0 && lines.Count < linesCount)
            {
                lines.Add(line.ToString().TrimEnd());
            }

            if (clipped && appendEllipsis)
            {
                string last = lines[^1];
                while (last.Length > 0 && Measure(last + Ellipsis) > width)
                {
                    last = last[..^1];
                }
                lines[^1] = last.TrimEnd() + Ellipsis;
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
