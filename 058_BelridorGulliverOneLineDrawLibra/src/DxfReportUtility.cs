/*
 * Prepares text for drawing. It escapes backslashes and braces, trims text to a width measured
 * with a font through the draw factory, and strips listed characters from block names. The
 * trimming methods measure repeatedly with GetBoundsOfText and add the localized trimming marker
 * where text was cut. The marker is read once, when the class is first used.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Class to add number of static methods to supporting to draw the report elements
    /// </summary>
    public static class DxfReportUtility
    {
        // Localized trimming character appended or prepended to trimmed text
        private static readonly string TrimmingEllipsis = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RightTrimOrAlignmentCharacter);

        /// <summary>
        /// Method to escape all special chars available in given input
        /// </summary>
        /// <param name="input">string to be escaped</param>
        /// <returns>escaped string</returns>
        public static string EscapeSpecicalChars(string input)
        {
            // Backslashes are doubled first so that the backslashes added before braces are not
            // doubled again: a{b\c becomes a\{b\\c. Null and empty input give an empty string.
            return string.IsNullOrEmpty(input) ? string.Empty : input.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}");
        }

        /// <summary>
        /// Method to get left trimmed text based on availableWidth
        /// </summary>
        /// <param name="text">text to be trimmed</param>
        /// <param name="availableWidth">width availble to display text</param>
        /// <param name="maxCharacterWidth">max number of char for the text display</param>
        /// <param name="font">To identify the width of the text</param>
        /// <returns>left trimmed text</returns>
        public static string GetLeftTrimmedText(string text, double availableWidth, int maxCharacterWidth = int.MaxValue, Font font = null)
        {
            // A null font falls back to the shared default Arial 12 font.
            font = font ?? PageProperties.DefaultFont;

            string textToDraw = text;
            Bounds bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);
            // Text that already fits is returned unchanged.
            if (bounds.Width > availableWidth)
            {
                if (textToDraw.Length > maxCharacterWidth)
                {
                    // Keeps the end of the text with the marker in front, at maxCharacterWidth
                    // characters in total. A 200-character text with a limit of 166 keeps its last
                    // 166 minus marker-length characters, which gives 166 with the marker.
                    textToDraw = TrimmingEllipsis + textToDraw.Substring(textToDraw.Length - maxCharacterWidth + TrimmingEllipsis.Length);
                    bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);
                }

                while (bounds.Width > availableWidth)
                {
                    // Each pass drops the leading marker-length-plus-one characters and puts the
                    // marker back in front. Once the marker is in place, each pass removes one
                    // more character of the text, until the measured width fits.
                    textToDraw = TrimmingEllipsis + textToDraw.Substring(TrimmingEllipsis.Length + 1);
                    bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);
                }
            }

            return textToDraw;
        }

        /// <summary>
        /// Method to get right trimmed text based on availableWidth, textToAppend
        /// </summary>
        /// <param name="text">text to be trimmed</param>
        /// <param name="availableWidth">width availble to display text</param>
        /// <param name="textToAppend">list of texts need to be appended at end of the text</param>
        /// <param name="seperator">to concatinate segments in text</param>
        /// <param name="maxCharacterWidth">max number of char for the text display</param>
        /// <param name="font">To identify the width of the text</param>
        /// <returns>right trimmed text</returns>
        public static string GetRightTrimmedText(string text, double availableWidth, List<string> textToAppend, string seperator, int maxCharacterWidth = int.MaxValue, Font font = null)
        {
            font = font ?? PageProperties.DefaultFont;

            // The escaped text is the fallback result. The candidate below starts as the escaped text,
            // followed by the separator and the marker.
            string textWithoutAdd = EscapeSpecicalChars(text);
            string textToDraw = textWithoutAdd + seperator + TrimmingEllipsis;
            string newText = string.Empty;
            string addText = string.Empty;

            Bounds textBounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textWithoutAdd, font);
            Bounds newBounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);

            // If the text alone, or the text with a separator and marker, does not fit, nothing is
            // appended and the escaped text is right-trimmed instead.
            if (textBounds.Width > availableWidth || newBounds.Width > availableWidth)
            {
                // This call passes the caller's character limit and font on to the plain overload.
                return GetRightTrimmedText(textWithoutAdd, availableWidth, maxCharacterWidth, font);
            }
            else
            {
                textWithoutAdd = textToDraw;
                // Appends items in list order. Each accepted item is removed from the caller's
                // list, so afterwards the list holds the items that were left out.
                while (textToAppend.Count != 0)
                {
                    addText = EscapeSpecicalChars(textToAppend.FirstOrDefault());

                    if (textToAppend.Count > 1)
                    {
                        // While more items follow, the item and a separator go just before the
                        // trailing marker. With text Room, separator ", " and items A and B,
                        // "Room, " plus the marker becomes "Room, A, " plus the marker.
                        textToDraw = textToDraw.Insert(textWithoutAdd.Length - TrimmingEllipsis.Length, addText + seperator);
                    }
                    else
                    {
                        // The last item replaces the marker and gets no separator after it, so the
                        // example ends as "Room, A, B".
                        textToDraw = textWithoutAdd.Substring(0, textWithoutAdd.Length - TrimmingEllipsis.Length) + addText;
                    }

                    newBounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);

                    // The text must be strictly narrower than the available width. The first item
                    // that does not fit stops the loop, and the last accepted text is returned,
                    // ending in a separator and the marker.
                    if (newBounds.Width < availableWidth)
                    {
                        textToAppend.RemoveAt(0);
                        textWithoutAdd = textToDraw;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return textWithoutAdd;
        }

        /// <summary>
        /// Method to get right trimmed text based on availableWidth
        /// </summary>
        /// <param name="text">text to be trimmed</param>
        /// <param name="availableWidth">width availble to display text</param>
        /// <param name="maxCharacterWidth">max number of char for the text display</param>
        /// <param name="font">To identify the width of the text</param>
        /// <returns>right trimmed text</returns>
        public static string GetRightTrimmedText(string text, double availableWidth, int maxCharacterWidth = int.MaxValue, Font font = null)
        {
            font = font ?? PageProperties.DefaultFont;

            string textToDraw = text;
            Bounds bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);
            // The marker's width is reserved up front, so the trimmed text plus the marker fits
            // within the original width.
            availableWidth -= DxfDrawFactory.GetInstance().GetBoundsOfText(TrimmingEllipsis, font).Width;

            if (bounds.Width > availableWidth)
            {
                while (bounds.Width > availableWidth)
                {
                    textToDraw = textToDraw.Substring(0, textToDraw.Length - 1);
                    bounds = DxfDrawFactory.GetInstance().GetBoundsOfText(textToDraw, font);
                }

                // The marker is added only when trimming happened; text that already fits the
                // reduced width is returned as it was.
                textToDraw = textToDraw + TrimmingEllipsis;
            }

            return textToDraw;
        }

        /// <summary>
        /// Represents method to get a valid block name - which is used to parse special characters in info object names
        /// </summary>
        /// <param name="blockName">blockName to be validated for special characters</param>
        /// <returns>a string containing valid block name with out special characters</returns>
        public static string GetValidBlockName(string blockName)
        {
            char[] separator = new char[] { '\\', '<', '>', '/', '?', '"', ':', ';', '*', '|', ',', '=', '!', '`', '^', '&', '~', '@', '#', '$', '%' };
            // Splitting on each listed character and joining the pieces deletes those characters;
            // then outer spaces are trimmed. For example, A/B: C# becomes AB C.
            return string.Concat(blockName.ToString().Split(separator, System.StringSplitOptions.RemoveEmptyEntries)).Trim();
        }
    }
}
