/*
 * Wraps a CMYK color table keyed by zone intensity for editing. It exposes the rows as a lazily
 * built collection of row model views, exports them to CSV text, and imports them back with strict
 * validation. It also fills ranges of rows by linear interpolation in RGB or CMYK. Export and
 * import share one layout: a header row, then one row per intensity holding its number, an
 * optionally quoted color name, and red, green and blue bytes. Import reads each row with a
 * hand-written cursor parser whose helpers all move one shared index by reference, so they must be
 * called in field order. Nothing is written to the table until every row has passed, so a failed
 * import leaves the table as it was.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Windows.Media;

namespace Belridor.Gulliver.ModelViews
{
    /// <remarks>By defintion, a Model View is "wrapping" its Model</remarks>
    public class CyanMagentaYellowKeyColorTableModelView : DomainObjectModelViewBase, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>
    {
        /// <summary>
        /// Backing field for the row collection, which is built on first access and then reused.
        /// </summary>
        private CyanMagentaYellowKeyColorTableRowModelViewCollection cyanMagentaYellowKeyColorTableRowModelViewCollection;

        internal CyanMagentaYellowKeyColorTable CyanMagentaYellowKeyColorTable => (CyanMagentaYellowKeyColorTable)DomainObject;

        /// <summary>Note that this indirectly represents a RowNumber Property for CyanMagentaYellowKeyColorTableRowModelView</summary>
        public int NumberOfRows => CyanMagentaYellowKeyColorTable.NumberOfRows;

        public CyanMagentaYellowKeyColorTableRowModelViewCollection CyanMagentaYellowKeyColorTableRowModelViewCollection
        {
            get
            {
                // Created once on first read, wrapping the domain table's observable rows with
                // this model view as their parent; every later read returns the same instance.
                if (cyanMagentaYellowKeyColorTableRowModelViewCollection == null)
                {
                    cyanMagentaYellowKeyColorTableRowModelViewCollection = new CyanMagentaYellowKeyColorTableRowModelViewCollection(CyanMagentaYellowKeyColorTable.ObservableCyanMagentaYellowKeyColorTableRows, this);
                }

                return cyanMagentaYellowKeyColorTableRowModelViewCollection;
            }
        }

        /// <summary>
        /// Create a List of CSV formatted strings representing the color table.
        /// The contents of the file will be stored in strings.
        /// The first row of the file contains the column titles. 
        /// And the rest of the rows are the ColorTable contents
        /// </summary>
        /// <returns>List of CSV row</returns>
        public List<string> ExportColorTableToCSVRows()
        {
            // The header comes first, then one line per row in collection order. Only the name is
            // quoted and numbers are written bare, so row 5 named Red with RGB 255,0,0 becomes
            // 5,"Red",255,0,0. The spaces after commas in the header are accepted on import,
            // because TryReadString skips leading spaces and the header patterns allow any
            // whitespace.
            List<string> exportTable = new List<string>();
            //Title row
            exportTable.Add("Zone Intensity,Color Name, Red Value, Green Value, Blue Value");
            //Data rows
            foreach (var colorTableRow in CyanMagentaYellowKeyColorTableRowModelViewCollection)
            {
                // A null or empty name yields two adjacent commas, which TryReadString reads back
                // as an empty name.
                exportTable.Add(string.Format("{0},{1},{2},{3},{4}",
                    colorTableRow.RowNumber.ToString(),
                    CSVEncode(colorTableRow.ColorName),
                    colorTableRow.RedValue.ToString(),
                    colorTableRow.GreenValue.ToString(),
                    colorTableRow.BlueValue.ToString()
                    ));
            }
            return exportTable;
        }

        /// <summary>
        /// Import color table from CSV rows.
        /// This modelview type is for ColorPro panel therefor the CSV format is enforced for this panel type.
        /// </summary>
        /// <param name="csvRows">Rows to import</param>
        /// <returns>status of the import</returns>
        public bool ImportColorTableFromCSVRows(string[] csvRows)
        {
            //get count and create list
            List<string> csvRowsAsList = new List<string>();
            // Null and empty lines are dropped first, so blank lines anywhere (such as an empty
            // last line after a trailing newline) do not count. A line of only spaces is kept,
            // becomes empty after trimming, and then fails parsing.
            for (int index = 0; index < csvRows.Length; index++)
            {
                if (!string.IsNullOrEmpty(csvRows[index]))
                {
                    csvRowsAsList.Add(csvRows[index]);
                }
            }
            //check count
            if (csvRowsAsList.Count != 257)
            {
                // Reached when the number of non-empty lines is not exactly 257, that is, one
                // header plus 256 data rows.
                return false;
            }

            //Parse columns titles
            string csvHeader = csvRowsAsList[0].Trim();
            // The header must hold the five column names in order, matched case-insensitively.
            if (!TryParseColumnHeader(csvHeader))
            {
                return false;
            }

            //Parse the result into a list and check AND check all are there and no duplicate
            List<CSVParsedColorRow> csvParsedRowList = new List<CSVParsedColorRow>();
            for (int i = 1; i < csvRowsAsList.Count; i++)
            {
                // Trimming matters because CheckEndOfLine requires the cursor to finish exactly at
                // the string's end, so trailing whitespace would otherwise reject the row.
                string csvRow = csvRowsAsList[i].Trim();
                //Check that the row have the value it is supposed to have and that the value is in its normal range.
                CSVParsedColorRow csvParsedRow = new CSVParsedColorRow();
                // A fresh holder is used for each row; after a failed parse its contents are
                // undefined, but it is discarded along with the whole import.
                if (!TryParseColorRow(csvRow, csvParsedRow))
                {
                    return false;
                }

                //Check for duplicate
                if (csvParsedRowList.Any((a) => a.RowNumber == csvParsedRow.RowNumber))
                {
                    // RowNumber is a byte and there are exactly 256 data rows, so rejecting
                    // repeats means each value from 0 to 255 appears exactly once. The scan is
                    // linear per row, about 32,640 comparisons for a full file.
                    return false;//Duplicate row
                }
                csvParsedRowList.Add(csvParsedRow);
            }
            //Check all are here 
            if (csvParsedRowList.Count != 256)
            {
                return false;//Missing row
            }

            //Write output to color table
            foreach (CSVParsedColorRow csvParsedColorRow in csvParsedRowList)
            {
                // Every row was validated before this loop, so the table changes only for a fully
                // valid file. Each value goes to the collection row with the same RowNumber, so
                // the order of rows in the file does not matter. Red, green and blue are assigned
                // one at a time, and each setter passes all three current RGB values to the domain
                // row's SetFromRedGreenBlue.
                this.CyanMagentaYellowKeyColorTableRowModelViewCollection.First((a) => a.RowNumber == csvParsedColorRow.RowNumber).ColorName
                    = csvParsedColorRow.ColorName;
                this.CyanMagentaYellowKeyColorTableRowModelViewCollection.First((a) => a.RowNumber == csvParsedColorRow.RowNumber).RedValue
                    = csvParsedColorRow.Red;
                this.CyanMagentaYellowKeyColorTableRowModelViewCollection.First((a) => a.RowNumber == csvParsedColorRow.RowNumber).GreenValue
                    = csvParsedColorRow.Green;
                this.CyanMagentaYellowKeyColorTableRowModelViewCollection.First((a) => a.RowNumber == csvParsedColorRow.RowNumber).BlueValue
                    = csvParsedColorRow.Blue;
            }
            return true;
        }

        /// <summary>
        /// Interpolate the red,green, blue values for all of the rows between start and end zone intensity.
        /// </summary>
        /// <param name="startZoneIntensity">Inclusive start zone intensity</param>
        /// <param name="endZoneIntensity">Inclusive end zone intensity</param>
        /// <exception cref="ArgumentException">If start not less than end </exception>
        public void InterpolateUsingRGB(byte startZoneIntensity, byte endZoneIntensity)
        {
            //if start == end nothing do. 
            if (startZoneIntensity == endZoneIntensity)
            {
                return;
            }
            //If start > end this is a exception. end must always be bigger than start on a interpolate
            if (startZoneIntensity > endZoneIntensity)
            {
                throw new ArgumentException("Start zone intensity can not be more than end zone intensity for interpolate");
            }

            // Both endpoint colors are read by position in the collection before any row is
            // rewritten, so the loop's writes to the first and last rows cannot change the slope.
            byte startRed = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].RedValue;
            byte startGreen = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].GreenValue;
            byte startBlue = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].BlueValue;

            byte endRed = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].RedValue;
            byte endGreen = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].GreenValue;
            byte endBlue = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].BlueValue;

            // The range is inclusive at both ends, so the loop covers span + 1 rows.
            for (int i = 0; i <= (endZoneIntensity - startZoneIntensity); i++)
            {
                CyanMagentaYellowKeyColorTableRowModelView row = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity + i];
                
                // Integer arithmetic truncates toward zero. Red 0 at intensity 10 and 100 at 20
                // gives 100 * 5 / 10 = 50 at intensity 15. Red 100 at 0 and 0 at 3 gives 100 +
                // (-100 * 1) / 3 = 67 at intensity 1. At i = 0 the result is exactly the start
                // value and at i = span exactly the end value. Every result lies between the two,
                // so the byte cast never wraps.
                byte red = (byte)(startRed + (endRed - startRed) * i / (endZoneIntensity - startZoneIntensity));
                byte green = (byte)(startGreen + (endGreen - startGreen) * i / (endZoneIntensity - startZoneIntensity));
                byte blue = (byte)(startBlue + (endBlue - startBlue) * i / (endZoneIntensity - startZoneIntensity));

                // All three channels are set in one call; the endpoint rows are rewritten with
                // their own values.
                row.SetFromRedGreenBlue(red, green, blue);

                // Only interior rows lose their name; the two endpoint rows keep theirs.
                if (i != 0 && startZoneIntensity + i != endZoneIntensity)
                {
                    row.ColorName = "";
                }
            }
        }

        /// <summary>
        /// Follows the same steps as InterpolateUsingRGB but on the four CMYK channels, written
        /// through the row's pass-through properties. It has the same argument rules, the same
        /// truncating formula and the same clearing of interior names.
        /// </summary>
        public void InterpolateUsingCMYK(byte startZoneIntensity, byte endZoneIntensity)
        {
            //if start == end nothing do. 
            if (startZoneIntensity == endZoneIntensity)
            {
                return;
            }
            //If start > end this is a exception. end must always be bigger than start on a interpolate
            if (startZoneIntensity > endZoneIntensity)
            {
                throw new ArgumentException("Start zone intensity can not be more than end zone intensity for interpolate");
            }

            byte startCyan = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].CyanValue;
            byte startMagenta = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].MagentaValue;
            byte startYellow = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].YellowValue;
            byte startKey = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity].KeyValue;

            byte endCyan = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].CyanValue;
            byte endMagenta = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].MagentaValue;
            byte endYellow = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].YellowValue;
            byte endKey = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[endZoneIntensity].KeyValue;

            for (int i = 0; i <= (endZoneIntensity - startZoneIntensity); i++)
            {
                CyanMagentaYellowKeyColorTableRowModelView row = this.CyanMagentaYellowKeyColorTableRowModelViewCollection[startZoneIntensity + i];

                // Example: key 255 at intensity 0 and 0 at 255 gives 255 + (-255 * 128) / 255 =
                // 127 at intensity 128.
                byte cyan = (byte)(startCyan + (endCyan - startCyan) * i / (endZoneIntensity - startZoneIntensity));
                byte magenta = (byte)(startMagenta + (endMagenta - startMagenta) * i / (endZoneIntensity - startZoneIntensity));
                byte yellow = (byte)(startYellow + (endYellow - startYellow) * i / (endZoneIntensity - startZoneIntensity));
                byte key = (byte)(startKey + (endKey - startKey) * i / (endZoneIntensity - startZoneIntensity));

                row.CyanValue = cyan;
                row.MagentaValue = magenta;
                row.YellowValue = yellow;
                row.KeyValue = key;

                if (i != 0 && startZoneIntensity + i != endZoneIntensity)
                {
                    row.ColorName = "";
                }
            }
        }

        #region CSV stuff

        /// <summary>
        /// Encode a string value to a way it can not break a CSV format.
        /// encode function.
        /// </summary>
        /// <param name="value">value to encode</param>
        /// <returns>CSV encoded string</returns>
        private static string CSVEncode(string value)
        {
            // Null and empty names are written as nothing between the commas. Any other name is
            // wrapped in quotes with inner quotes doubled, so Say "Hi" becomes "Say ""Hi""" and
            // commas or quotes in a name survive the trip.
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            else
            {
                return "\"" + CSVEscape(value) + "\"";
            }
        }

        /// <summary>
        /// Escape a string to not break the CSVFormat
        /// </summary>
        /// <param name="value">String to escape</param>
        /// <returns>Escaped string</returns>
        private static string CSVEscape(string value)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var character in value)
            {
                if (character == '"')
                {
                    stringBuilder.Append('"');
                    stringBuilder.Append('"');
                }
                else
                {
                    stringBuilder.Append(character);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// This function read all the value from the index until a , or end of line is found.
        /// It matches the CSV format and convert all the value to byte values.
        /// It also read over the spaces.
        /// </summary>
        /// <param name="csvRow">Row to read from</param>
        /// <param name="index">INPUT/OUTPUT the index. Tell where the string start to read on and the function will return where it stopped reading</param>
        /// <param name="byteFromCSV">OUTPUT value in csvRow from the input index until , or EOL</param>
        /// <returns>If read OK</returns>
        private static bool TryReadByte(string csvRow, ref int index, out byte byteFromCSV)
        {
            // Collects digits and spaces until a comma or the end of the string; any other
            // character, including a sign or a tab, fails at once. The cursor is left on the comma
            // for TryReadComma. Byte.TryParse then rejects empty fields, inner spaces as in "1 2",
            // and values above 255 such as 256.
            byteFromCSV = 0;
            string value = "";
            while (csvRow.Length > index)
            {
                if (csvRow[index] >= '0' && csvRow[index] <= '9')
                {
                    value += csvRow[index];
                    index++;
                }
                else if (csvRow[index] == ' ')
                {
                    value += csvRow[index];//keep space for failure output.
                    index++;
                    continue;
                }
                else if (csvRow[index] == ',')
                {
                    break;
                }
                else
                {
                    return false;
                }
            }
            return Byte.TryParse(value.Trim(), out byteFromCSV);
        }

        /// <summary>
        /// Read a csv string formatted row for color table, If the row is valid the values will be written into csvParsedColorRow.
        /// Else is will return false. csvParsedColorRow will be in unknown state.
        /// </summary>
        /// <param name="csvRow">Row to read</param>
        /// <param name="csvParsedColorRow">Output parameter for row value</param>
        /// <returns>If the read was Ok</returns>
        private static bool TryParseColorRow(string csvRow, CSVParsedColorRow csvParsedColorRow)
        {
            // Fields are read left to right with one shared cursor: number, comma, name, comma,
            // then red, green and blue separated by commas. The cursor must end exactly at the
            // string's end, so extra fields or trailing text reject the row.
            int index = 0;
            if (!TryReadByte(csvRow, ref index, out byte rowNumber))
            {
                return false;
            }
            if (!TryReadComma(csvRow, ref index))
            {
                return false;
            }
            if (!TryReadString(csvRow, ref index, out string colorName))
            {
                return false;
            }
            // The limit applies to the decoded name, after quote pairs collapse, so a name may
            // take more than 50 characters in the file.
            if (colorName.Length > 50)
            {
                return false;
            }
            if (!TryReadComma(csvRow, ref index))
            {
                return false;
            }
            if (!TryReadByte(csvRow, ref index, out byte red))
            {
                return false;
            }
            if (!TryReadComma(csvRow, ref index))
            {
                return false;
            }
            if (!TryReadByte(csvRow, ref index, out byte green))
            {
                return false;
            }
            if (!TryReadComma(csvRow, ref index))
            {
                return false;
            }
            if (!TryReadByte(csvRow, ref index, out byte blue))
            {
                return false;
            }
            if (!CheckEndOfLine(csvRow, ref index))
            {
                return false;
            }
            //write to output.
            csvParsedColorRow.RowNumber = rowNumber;
            csvParsedColorRow.ColorName = colorName;
            csvParsedColorRow.Red = red;
            csvParsedColorRow.Green = green;
            csvParsedColorRow.Blue = blue;
            return true;
        }

        /// <summary>
        /// Try to parse a color table CSV header. If row comply with the expected format it will return true other false.
        /// </summary>
        /// <param name="headerRow">The CSV header String row to parse</param>
        /// <returns>Is it the right format</returns>
        private static bool TryParseColumnHeader(string headerRow)
        {
            // Each column name is matched case-insensitively, with any whitespace (including none)
            // allowed between its two words, so ZoneIntensity and zone  intensity both pass.
            if (headerRow == null) return false;

            headerRow = headerRow.Trim();
            int index = 0;

            //read column names.
            if (!TryReadString(headerRow, ref index, out string zoneIntensity) || !Regex.IsMatch(zoneIntensity, "Zone[\\s]*Intensity", RegexOptions.IgnoreCase))
            {
                return false;
            }
            if (!TryReadComma(headerRow, ref index))
            {
                return false;
            }
            if (!TryReadString(headerRow, ref index, out string colorName) || !Regex.IsMatch(colorName, "Color[\\s]*Name", RegexOptions.IgnoreCase))
            {
                return false;
            }
            if (!TryReadComma(headerRow, ref index))
            {
                return false;
            }
            if (!TryReadString(headerRow, ref index, out string redValue) || !Regex.IsMatch(redValue, "Red[\\s]*Value", RegexOptions.IgnoreCase))
            {
                return false;
            }
            if (!TryReadComma(headerRow, ref index))
            {
                return false;
            }
            if (!TryReadString(headerRow, ref index, out string greenValue) || !Regex.IsMatch(greenValue, "Green[\\s]*Value", RegexOptions.IgnoreCase))
            {
                return false;
            }
            if (!TryReadComma(headerRow, ref index))
            {
                return false;
            }
            if (!TryReadString(headerRow, ref index, out string blueValue) || !Regex.IsMatch(blueValue, "Blue[\\s]*Value", RegexOptions.IgnoreCase))
            {
                return false;
            }
            if (!CheckEndOfLine(headerRow, ref index))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// If this function return true the Index in the string is at the end of the string
        /// </summary>
        /// <param name="csvRow">string to read</param>
        /// <param name="index">Index in the string</param>
        /// <returns>If some thing follow the Index</returns>
        private static bool CheckEndOfLine(string csvRow, ref int index)
        {
            // Callers pass trimmed text, so trailing spaces cannot make this check fail.
            return csvRow.Length == index;
        }

        /// <summary>
        /// This function read ahead of a string that follow the CSV string format. It will try to parse it and add it ot the output if OK.
        /// And move the index over the end of the string.
        /// </summary>
        /// <param name="csvRow">String to read</param>
        /// <param name="index">Index in string tho start read from</param>
        /// <param name="stringFromCSV">OUTPUT a parsed string from the csv</param>
        /// <returns>If the read was OK</returns>
        private static bool TryReadString(string csvRow, ref int index, out string stringFromCSV)
        {

            stringFromCSV = null;
            StringBuilder stringBuilder = new StringBuilder();

            //Read over empty space.
            if (csvRow.Length - 1 == index)
            {
                return false;
            }
            // Leading spaces are skipped, which lets a field follow a comma plus a space, as in
            // the exported header.
            while (csvRow.Length > index)
            {
                if (csvRow[index] == ' ')
                {
                    index++;
                }
                else
                {
                    break;
                }
            }

            //Check if the string starts with a (one or more) ", if odd "s the string is encoded
            int numberOfEncodingQuote = 0;
            // Counts the run of quotes at the field start. An odd count means the field is quoted,
            // and its opening quote is consumed; an even count means the quotes are literal pairs.
            // For example, the field """x""" opens with three quotes, so it is treated as quoted
            // and decodes to "x".
            for (int i = 0; csvRow.Length > index + i; i++)
            {
                if (csvRow[index + i] == '"')
                {
                    numberOfEncodingQuote++;
                }
                else
                    break;
            }

            bool isEncoded = false;
            if (numberOfEncodingQuote % 2 == 1)
            {
                isEncoded = true;
                index++;
            }

            while (csvRow.Length > index)
            {
                // A doubled quote is checked before the closing-quote test, so inside a quoted
                // field it yields one literal quote rather than ending the field.
                if (csvRow[index] == '"' && csvRow.Length > index + 1 && csvRow[index + 1] == '"')
                {
                    //special case for " and ".
                    index += 2;
                    stringBuilder.Append('"');
                    continue;
                }

                // Unquoted fields stop at a comma and leave it for TryReadComma. Quoted fields
                // stop just after their closing quote, so commas inside them are kept.
                if (csvRow[index] == ',' && !isEncoded)
                {
                    //Stop when not enclosed and , found.
                    break;
                }
                else if (csvRow[index] == '"' & isEncoded)
                {
                    index++;
                    break;//Stop when enclose and " found.
                }
                else
                {
                    stringBuilder.Append(csvRow[index]);
                }
                index++;
            }
            stringFromCSV = stringBuilder.ToString();
            return true;
        }

        /// <summary>
        /// Read forward until a , character is found. Jumping over all the spaces character. If other character than , or space. Function will return false.
        /// </summary>
        /// <param name="csvRow">CSV row to read</param>
        /// <param name="index">INPUT / OUTPUT from were to read</param>
        /// <returns>If the string from input index follow the CSV format</returns>
        private static bool TryReadComma(string csvRow, ref int index)
        {
            // Skips spaces and consumes exactly one comma. Reaching the end of the string or any
            // other character returns false, so a row with a missing separator is rejected.
            while (csvRow.Length > index)
            {
                if (csvRow[index] == ',')
                {
                    index++;
                    return true;
                }
                else if (csvRow[index] == ' ')
                {
                    index++;
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        #endregion

    }
    /// <summary>
    /// Holds one parsed CSV data row; import fills one per line and applies them to the table only
    /// after all rows have passed.
    /// </summary>
    public class CSVParsedColorRow
    {
        public string ColorName { get; set; }
        public byte RowNumber { get; set; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }
}
