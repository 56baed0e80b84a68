/*
 * Wraps an address string to at most three display lines by inserting "\r\n" breaks.
 * DisplayAddressInThreeLines walks the existing breaks and keeps up to two lines, splitting any
 * line longer than boxWidth through GetRemainingValue. It then wraps or joins whatever is left as
 * the last lines. GetRemainingValue only inserts a break after a space, so characters are never
 * removed; leftover breaks may only become spaces.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides methods to handle address display in three lines if the box is not big enough
    /// </summary>
    internal class AddressDisplayHelper
    {
        // New line character.
        const string NewLineChars = "\r\n";
        /// <summary>
        /// The length of NewLineChars, added to a break's index to step past it. Only the "\r\n"
        /// pair counts as a break, not a lone "\n".
        /// </summary>
        const int TotalNewLineChars = 2;

        /// <summary>
        /// Displays and trims the given address in three lines if not fits in two lines.
        /// </summary>
        /// <param name="valuePassed">The address string.</param>
        /// <param name="boxWidth">Width of the box.</param>
        /// <returns>Return address with max three address lines</returns>
        public static string DisplayAddressInThreeLines(string valuePassed, int boxWidth)
        {
            // Note: All of this so that we can add a max of 3 lines to trimmed text

            // Initializing local variables.
            string remaningValue = valuePassed;
            // Collects the finished lines, each ending in "\r\n".
            string processedValue = string.Empty;

            // Initializing currentLineCount
            int currentLineCount = 0;
            // Initializing expectedTotalLine
            int expectedTotalLine = 2;
            // Loop through the value and trim the value as per the requirement.
            for (int length = 0; length < remaningValue.Length; length++)
            {
                // Determining new line. i.e. \r\n character.
                int lastindex = remaningValue.IndexOf(NewLineChars);

                // If no new lines or current allowable space, stop processing.
                if (lastindex < 0 || currentLineCount >= expectedTotalLine)
                {
                    // Stops at the first remainder without a break, or once two lines have been
                    // taken; whatever is left becomes the last line or lines.
                    break;
                }

                // Index up to which the value is processed.
                int processedValueIndex = 0;

                // If the line does not fit into the given space, breaking it.
                if (lastindex > boxWidth)
                {
                    // Getting processed value index.
                    remaningValue = GetRemainingValue(remaningValue, boxWidth);
                    // The first break now present may be the inserted one or the original,
                    // whichever comes first; either way the taken line ends right after it.
                    processedValueIndex = remaningValue.IndexOf(NewLineChars) + TotalNewLineChars;
                }
                else
                {
                    // Otherwise taking the line up to the new line.
                    processedValueIndex = lastindex + TotalNewLineChars;
                }

                // Increasing current line count.
                currentLineCount++;
                // Moves the taken line, break included, from the remainder to the result.
                processedValue += remaningValue.Substring(0, processedValueIndex);
                remaningValue = remaningValue.Substring(processedValueIndex);
            }

            // If at most one line processed.
            if (currentLineCount == 0 || currentLineCount == 1)
            {
                // Setting remaining value.
                if (remaningValue.Length > boxWidth)
                {
                    // With at most one line taken, a remainder longer than boxWidth gets one break
                    // so that it spans two lines. When no line was taken, a remainder still longer
                    // than twice boxWidth gets a second break, searched from (2 × boxWidth) - 4.
                    remaningValue = GetRemainingValue(remaningValue, boxWidth);
                }
            }

            // First remaining if grater than width*2
            if (currentLineCount == 0 && remaningValue.Length > (boxWidth * 2))
            {
                // Trimming to fix in box.
                remaningValue = GetRemainingValue(remaningValue, ((boxWidth * 2) - 4));
            }

            // If the remaning value is not accommodated into three lines,
            // then we will truncate the characters to fit into three lines.
            if (currentLineCount >= expectedTotalLine)
            {
                // After two lines, the remainder's breaks become spaces, making it a single third
                // line. For example, with boxWidth 10, "aaaa\r\nbbbb\r\ncccc\r\ndddd" takes "aaaa"
                // and "bbbb" and joins the rest as "cccc dddd".
                remaningValue = remaningValue.Replace(NewLineChars, " ");
            }

            // Assigning remainng value..
            valuePassed = processedValue + remaningValue;

            // Returning processed value.
            return valuePassed;
        }

        /// <summary>
        /// Gets the remaining value using the box width given.
        /// </summary>
        /// <param name="remaningValue">The remaning value string.</param>
        /// <param name="boxWidth">Width of the box.</param>
        /// <returns>Returns remaining string value.</returns>
        private static string GetRemainingValue(string remaningValue, int boxWidth)
        {
            // Fiding whethere there is any character after given width.
            // If found, then create new line from there.
            int charFound = remaningValue.IndexOf(' ', boxWidth);
            // A space at or after boxWidth gets the break right after it, so the line runs to the
            // end of the word that crosses the width. For example, with boxWidth 10, "aaaa
            // bbbbbbbb cc" has its space at index 13 and becomes "aaaa bbbbbbbb \r\ncc". Callers
            // pass only strings longer than boxWidth, as IndexOf's start index requires.
            if (charFound == -1)
            {
                // Finding the last space of the current line, from the box width back to the
                // line's start, so a break is never put right after an earlier one.
                int lineStart = remaningValue.LastIndexOf(NewLineChars, boxWidth) + 1;
                charFound = remaningValue.LastIndexOf(' ', boxWidth, boxWidth - lineStart + 1);
                if (charFound != -1)
                {
                    // Creating new line from space found.
                    remaningValue = remaningValue.Insert(charFound + 1, NewLineChars);
                }
                else
                {
                    // No space found, so breaking the line before the box width.
                    remaningValue = remaningValue.Insert(boxWidth - 5, NewLineChars);
                }
            }
            else
            {
                // Creating new line from space found.
                remaningValue = remaningValue.Insert(charFound + 1, NewLineChars);
            }

            return remaningValue;
        }
    }
}
