/*
 * Formats and checks user-entered delay times and level values for display. GetFormattedTimeValue
 * first rounds the fractional seconds to a quarter second through RoundSeconds,
 * SecondsOverflowAdjustment and ConstructNewTimeString. It then normalizes plain-seconds, M:S or
 * H:M:S input by carrying surplus seconds into minutes and minutes into hours, with CheckOverFlow
 * detecting a leading value that would not fit two digits. Decimal separators come from
 * I18NUtilities, while the time separator is always a colon. The class also trims text to a
 * printed width and cuts strings at a null character.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class StringFormattingUtilities
    {
        #region Variables

        /// <summary>
        /// Set once by the static constructor and used for the seconds abbreviation and the
        /// not-applicable text in GetFormattedValueForLevel.
        /// </summary>
        private static IBelridorI18NReaderInstance stringManager;
        private const int MinutesInHours = 60;
        private const int SecondsInMinutes = 60;
        /// <summary>
        /// Equals 99 × 3600, matching the 99 placed in the hours slot when plain seconds overflow.
        /// </summary>
        private const int MaxHoursCarryOverSeconds = 356400;

        private static string timeDurationSeparator = ":";


        static StringFormattingUtilities()
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        #endregion Private Variables

        #region Functions

        ///<summary>
        ///Method: Reformats a Delay Time in seconds, into the form of (HH:)MM:SS.SS
        ///Parameters: string
        ///Returns: string
        ///</summary>
        public static string GetFormattedTimeValue(string value)
        {
            // Slots hold hours, minutes and seconds for the H:M:S shapes; for single-colon input,
            // slot 0 holds minutes and slot 1 holds seconds.
            double[] processedSeconds;
            string[] timeStringConstructor;
            char[] charArrayDelimiter = timeDurationSeparator.ToCharArray();
            processedSeconds = new double[3];
            timeStringConstructor = new string[3];

            processedSeconds[0] = 0.0;
            processedSeconds[1] = 0.0;
            processedSeconds[2] = 0.0;

            // Rounding happens before any split, so the parts below already carry a quarter-second
            // fraction and any whole second gained from it.
            value = RoundSeconds(value);

            // Without a colon the whole string is a count of seconds, and the output is always
            // H:M:S because timeStringConstructor still has three slots: "3725.5" rounds to
            // "3725.50", which gives 62 minutes and 5.5 seconds, then 1 hour and 2 minutes,
            // printed as 01:02:05.50 where the culture uses a period.
            if (value.IndexOf(timeDurationSeparator) < 0)
            {
                if (CheckOverFlow(timeStringConstructor, value))
                {
                    // On overflow the hours are pinned at 99 and the rest is split with integer
                    // arithmetic, so any fraction is lost; if the minutes still need three digits,
                    // they are pinned at 99 too and the seconds take the remainder.
                    processedSeconds[0] = 99;
                    processedSeconds[1] = (ConvertToNonEmptyIntValue(value) - MaxHoursCarryOverSeconds) / MinutesInHours;
                    processedSeconds[2] = ConvertToNonEmptyIntValue(value) - MaxHoursCarryOverSeconds - 60 * processedSeconds[1];

                    if (processedSeconds[1].ToString().Length > 2)
                    {
                        processedSeconds[1] = 99;
                        processedSeconds[2] = ConvertToNonEmptyIntValue(value) - MaxHoursCarryOverSeconds - 60 * processedSeconds[1];
                    }
                }
                else
                {

                    // GetMinutesOutOfSeconds truncates to whole minutes, so the seconds keep the
                    // fraction: 125.75 gives 2 minutes and 5.75 seconds.
                    processedSeconds[1] = GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(value));
                    processedSeconds[2] = ConvertToNonEmptyDoubleValue(value) - processedSeconds[1] * SecondsInMinutes;

                    if (processedSeconds[1] >= MinutesInHours)
                    {
                        processedSeconds[0] = GetHoursOutOfMinutes((int)processedSeconds[1]);
                        processedSeconds[1] = processedSeconds[1] - processedSeconds[0] * MinutesInHours;
                    }

                }

            }
            else if (CountCharactersInString(value, timeDurationSeparator) > 1)
            {
                // With two or more colons the parts are read from the right; CheckOverFlow only
                // handles exactly two colons, so four or more parts always go to the loop.
                timeStringConstructor = value.Split(charArrayDelimiter);
                if (CheckOverFlow(timeStringConstructor, value))
                {
                    // When the hours would need more than two digits, the three typed parts are
                    // used as they are, with no carrying.
                    double.TryParse(timeStringConstructor[0], out processedSeconds[0]);
                    double.TryParse(timeStringConstructor[1], out processedSeconds[1]);
                    double.TryParse(timeStringConstructor[2], out processedSeconds[2]);
                }
                else
                {
                    // The last part splits into carried minutes and seconds, the next adds that
                    // carry and splits into hours and minutes, the third adds its hours, and any
                    // nonzero part further left clamps the result to 24:00:00. So "1:75:90" gives
                    // 1 minute and 30 seconds, then 76 minutes as 1 hour 16 minutes, then 2 hours:
                    // 02:16:30.00.
                    for (int i = timeStringConstructor.Length - 1; i >= 0; i--)
                    {
                        if (i == timeStringConstructor.Length - 1)
                        {
                            processedSeconds[1] = GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(timeStringConstructor[i]));
                            processedSeconds[2] = ConvertToNonEmptyDoubleValue(timeStringConstructor[i]) - processedSeconds[1] * SecondsInMinutes;
                        }
                        else if (i == timeStringConstructor.Length - 2)
                        {
                            processedSeconds[0] = GetHoursOutOfMinutes(ConvertToNonEmptyIntValue(timeStringConstructor[i]) + (int)processedSeconds[1]);
                            processedSeconds[1] = processedSeconds[1] + ConvertToNonEmptyIntValue(timeStringConstructor[i]) - processedSeconds[0] * MinutesInHours;
                        }
                        else if (i == timeStringConstructor.Length - 3)
                        {
                            processedSeconds[0] = processedSeconds[0] + ConvertToNonEmptyIntValue(timeStringConstructor[i]);
                        }
                        else if (ConvertToNonEmptyIntValue(timeStringConstructor[i]) != 0)
                        {
                            processedSeconds[0] = 24;
                            processedSeconds[1] = 0;
                            processedSeconds[2] = 0;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (CheckOverFlow(timeStringConstructor, value))
                {
                    double.TryParse(timeStringConstructor[0], out processedSeconds[0]);
                    double.TryParse(timeStringConstructor[1], out processedSeconds[1]);
                }
                else
                {
                    // A single colon means minutes and seconds; surplus seconds carry into
                    // minutes, but minutes never carry into hours, so "2:75.5" becomes 03:15.50
                    // while "90:00" stays 90:00.00.
                    timeStringConstructor = value.Split(charArrayDelimiter);
                    processedSeconds[0] = ConvertToNonEmptyIntValue(timeStringConstructor[0]) + GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(timeStringConstructor[1]));
                    processedSeconds[1] = ConvertToNonEmptyDoubleValue(timeStringConstructor[1]) - GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(timeStringConstructor[1])) * SecondsInMinutes;

                }
            }

            timeStringConstructor[0] = processedSeconds[0].ToString("00");
            timeStringConstructor[1] = processedSeconds[1].ToString("00");


            // The array's length decides the shape: three or more slots print H:M:S with
            // two-decimal seconds last, and two slots print M:S with the fraction on the second
            // slot.
            if (timeStringConstructor.Length > 2)
            {
                timeStringConstructor[2] = processedSeconds[2].ToString("00.00", I18N.I18NManager.CurrentCulture);
                return timeStringConstructor[0] + timeDurationSeparator + timeStringConstructor[1] + timeDurationSeparator + timeStringConstructor[2];
            }
            else
            {
                timeStringConstructor[1] = processedSeconds[1].ToString("00.00", I18N.I18NManager.CurrentCulture);
                return timeStringConstructor[0] + timeDurationSeparator + timeStringConstructor[1];
            }
        }

        /// <summary>
        /// Normalizes the parts as GetFormattedTimeValue does and reports true when the leading
        /// value needs more than two characters; for one colon that value is minutes. With no
        /// colon, 360000 seconds gives 100 hours and overflows, while 359999 gives 99 hours 59
        /// minutes and does not. Other colon counts return false, and tempStringArray is read only
        /// for the one- and two-colon cases.
        /// </summary>
        public static bool CheckOverFlow(string[] tempStringArray, string value)
        {
            bool isOverflow = false;
            double[] processedSeconds = new double[3];
            switch (CountCharactersInString(value, timeDurationSeparator))
            {
                case 2:
                    processedSeconds = new double[3];
                    processedSeconds[1] = GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(tempStringArray[2]));
                    processedSeconds[2] = ConvertToNonEmptyDoubleValue(tempStringArray[2]) - processedSeconds[1] * SecondsInMinutes;
                    processedSeconds[0] = GetHoursOutOfMinutes(ConvertToNonEmptyIntValue(tempStringArray[1]) + (int)processedSeconds[1]);
                    processedSeconds[1] = processedSeconds[1] + ConvertToNonEmptyIntValue(tempStringArray[1]) - processedSeconds[0] * MinutesInHours;
                    processedSeconds[0] = processedSeconds[0] + ConvertToNonEmptyIntValue(tempStringArray[0]);
                    if (processedSeconds[0].ToString().Length > 2)
                    {
                        isOverflow = true;
                    }
                    break;
                case 1:
                    processedSeconds[0] = ConvertToNonEmptyIntValue(tempStringArray[0]) + GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(tempStringArray[1]));
                    processedSeconds[1] = ConvertToNonEmptyDoubleValue(tempStringArray[1]) - GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(tempStringArray[1])) * SecondsInMinutes;
                    if (processedSeconds[0].ToString().Length > 2)
                    {
                        isOverflow = true;
                    }
                    break;
                case 0:
                    processedSeconds[1] = GetMinutesOutOfSeconds(ConvertToNonEmptyDoubleValue(value));
                    processedSeconds[2] = ConvertToNonEmptyDoubleValue(value) - processedSeconds[1] * SecondsInMinutes;

                    if (processedSeconds[1] >= MinutesInHours)
                    {
                        processedSeconds[0] = GetHoursOutOfMinutes((int)processedSeconds[1]);
                        processedSeconds[1] = processedSeconds[1] - processedSeconds[0] * MinutesInHours;
                    }
                    if (processedSeconds[0].ToString().Length > 2)
                    {
                        isOverflow = true;
                    }
                    break;
            }
            return isOverflow;
        }


        /// <summary>
        /// Parses as a double so decimals are accepted, then truncates toward zero: "12.9" gives
        /// 12, and unparsable, empty or null text gives 0.
        /// </summary>
        public static int ConvertToNonEmptyIntValue(string timeValueToConvert)
        {
            double returnValue;
            double.TryParse(timeValueToConvert, out returnValue);
            return (int)returnValue;
        }

        public static double ConvertToNonEmptyDoubleValue(string timeValueToConvert)
        {
            double returnValue;
            double.TryParse(timeValueToConvert, out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Reads each side of the decimal separator as an integer, so the fraction is a digit
        /// string, not a decimal: "5.5" gives 5 and 5, while "5.50" gives 5 and 50. More than two
        /// parts leave both outputs at 0.
        /// </summary>
        public static void processSeconds(string seconds, out int wholeSeconds, out int fractionOfSeconds)
        {
            wholeSeconds = 0;
            fractionOfSeconds = 0;

            string[] seconds_parts = seconds.Split(I18NUtilities.DecimalSeparator.ToCharArray());

            if (seconds_parts.Length == 1)
            {
                int.TryParse(seconds_parts[0], out wholeSeconds);
                fractionOfSeconds = 0;
            }
            else if (seconds_parts.Length == 2)
            {
                int.TryParse(seconds_parts[0], out wholeSeconds);
                int.TryParse(seconds_parts[1], out fractionOfSeconds);
            }
        }     

        /// <summary>
        /// Accepts digit strings with optional colons and a decimal fraction; a leading separator
        /// gets a zero prepended, so ".5" is checked as "0.5". Parts after a second decimal
        /// separator are not examined.
        /// </summary>
        public static bool Validate(string value)
        {
            bool isValid = true;

            if (value.StartsWith(I18NUtilities.DecimalSeparator))
            {
                value = "0" + value;
            }

            string[] timeParts = value.Split(I18NUtilities.DecimalSeparator.ToCharArray());

            // Text containing colons does not parse as a number here and counts as 0, so this
            // check only rejects plain negative numbers.
            if (ConvertToNonEmptyIntValue(value) < 0)
            {
                isValid = false;
            }

            if (timeParts.Length == 1)
            {
                isValid = isValid && ValidateTimeWithoutSubseconds(timeParts[0]);
            }
            else
            {
                isValid = isValid && ValidateTimeWithoutSubseconds(timeParts[0]) && ValidateSubseconds(timeParts[1]);
            }

            return isValid;
        }

        private static bool ValidateTimeWithoutSubseconds(string str)
        {
            int temp;
            // Each colon becomes a digit, so "1:30" is checked as 1030; any other character, or
            // digits beyond int range, fail.
            if (int.TryParse(str.Replace(timeDurationSeparator, "0"), out temp))
            {
                return true;
            }
            return false;
        }

        private static bool ValidateSubseconds(string str)
        {
            int temp;
            if (int.TryParse(str, out temp))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts occurrences by cutting the string just past each match; with the colon, this
        /// tells plain seconds, M:S and H:M:S apart.
        /// </summary>
        public static int CountCharactersInString(string value, string ch)
        {
            int total = 0;
            while (value.IndexOf(ch) >= 0)
            {
                total++;
                value = value.Substring(value.IndexOf(ch) + 1);
            }
            return total;
        }

        /// <summary>
        /// Method: rounds subseconds to the nearest quarter second, carrying a full second into the seconds.
        /// Subseconds with more than two digits are first truncated to two digits.
        /// </summary>
        private static string RoundSeconds(string timeStringInput)
        {
            // Only the last of up to three colon parts holds the seconds; with four or more parts,
            // seconds stays empty and the input is returned unchanged.
            string[] timeString = timeStringInput.Split(new char[] { ':' });
            string[] seconds = new string[] { };
            int subSeconds = 0;
            int multiplier = 1;
            string returnString = "";

            switch (timeString.Length)
            {
                case 1:
                    seconds = timeString[0].Split((I18NUtilities.DecimalSeparator.ToCharArray()));
                    break;
                case 2:
                    seconds = timeString[1].Split((I18NUtilities.DecimalSeparator.ToCharArray()));
                    break;
                case 3:
                    seconds = timeString[2].Split((I18NUtilities.DecimalSeparator.ToCharArray()));
                    break;
            }

            if (seconds.Length == 2 && seconds[1].Length > 2)
            {
                RoundToTwoDigits(ref seconds[1]);
            }

            // A single nonzero fraction digit means tenths, so "5" becomes 50 hundredths; a
            // two-digit fraction is already hundredths.
            if (seconds.Length == 2 && seconds[1][0] != '0' && seconds[1].Length == 1)
            {
                multiplier = 10;
            }

            if (seconds.Length == 2)
            {
                int.TryParse(seconds[1], out subSeconds);
                subSeconds *= multiplier;
                subSeconds = RoundToQuart(subSeconds);
                // For example, "59.9" gives 90, which rounds to 100, and SecondsOverflowAdjustment
                // turns the seconds into "60.00" for GetFormattedTimeValue to carry into minutes.
                seconds[1] = subSeconds.ToString("00");

                seconds = SecondsOverflowAdjustment(seconds);
                returnString = ConstructNewTimeString(timeString, seconds);
            }
            else
            {
                returnString = timeStringInput;
            }
            return returnString;
        }

        /// <summary>
        /// Re-reads the seconds pair, carries a fraction of exactly 100 into one more whole second,
        /// and pads both halves to two digits, so ["5", "75"] becomes ["05", "75"].
        /// </summary>
        private static string[] SecondsOverflowAdjustment(string[] seconds)
        {
            int wholeSeconds = -1;
            int newCarry = -1;
            int subSeconds = -1;

            processSeconds(String.Join(I18NUtilities.DecimalSeparator, seconds), out wholeSeconds, out subSeconds);

            if (subSeconds == 100)
            {
                newCarry = 1;
                wholeSeconds += newCarry;
                subSeconds = 0;
            }
            else
            {
                newCarry = 0;
            }
            seconds[0] = wholeSeconds.ToString("00");
            seconds[1] = subSeconds.ToString("00");

            return seconds;
        }

        /// <summary>
        /// Joins the unchanged hour and minute parts with the new seconds; it is only reached with
        /// one to three parts, the only lengths it handles.
        /// </summary>
        private static string ConstructNewTimeString(string[] timeString, string[] seconds)
        {
            string newTimeString = "";
            string secondsString = "";

            switch (timeString.Length)
            {
                case 1:
                    newTimeString = string.Join(I18NUtilities.DecimalSeparator, seconds);
                    break;
                case 2:
                    string tempString = string.Join(timeDurationSeparator, timeString, 0, 1);
                    secondsString = String.Join(I18NUtilities.DecimalSeparator, seconds);
                    newTimeString = tempString + 
                                    timeDurationSeparator + 
                                    secondsString;
                    break;
                case 3:
                    string tempString2 = string.Join(timeDurationSeparator, timeString, 0, 2);
                    secondsString = String.Join(I18NUtilities.DecimalSeparator, seconds);
                    newTimeString = tempString2 + 
                                    timeDurationSeparator + 
                                    secondsString;
                    break;
            }

            return newTimeString;
        }

        /// <summary>
        /// Rounds to the nearest multiple of 25, with a halfway mark of 12 from integer division:
        /// 12 rounds to 0, 13 to 25, 37 to 25, and 88 to 100, which SecondsOverflowAdjustment then
        /// carries.
        /// </summary>
        public static int RoundToQuart(int numberToRound)
        {
            int quart = 25;
            int returnValue = 0;
            int quartQuart = quart / 2;
            int inQuartModulus = numberToRound % quart;

            if (inQuartModulus > quartQuart)
            {
                returnValue = numberToRound + (quart - inQuartModulus);
            }
            else
            {
                returnValue = numberToRound - inQuartModulus;
            }

            return returnValue;
        }

        /// <summary>
        /// Truncates rather than rounds to the first two digits, dividing by 10 to the power of the
        /// extra digit count: "1289" divided by 100 gives "12".
        /// </summary>
        private static void RoundToTwoDigits(ref string number)
        {
            int divisor = 1; //10^num

            for (int i = number.Length - 2; i > 0; i--)
            {
                divisor *= 10;
            }

            int result;
            int.TryParse(number, out result);
            result = result / divisor;

            number = result.ToString("00");
        }

        /// <summary>
        /// The seconds are cut to an int before integer division, so 125.75 gives 2.
        /// </summary>
        public static double GetMinutesOutOfSeconds(double seconds)
        {
            return ((int)seconds / SecondsInMinutes);
        }

        /// <summary>
        /// Integer division, so 150 minutes gives 2.
        /// </summary>
        public static double GetHoursOutOfMinutes(int minutes)
        {
            return (minutes / MinutesInHours);
        }

        /// <summary>
        /// Normalizes a user-entered level for the control type: the raw value is scaled, the
        /// symbol is stripped, and a value that does not parse or falls outside the type's range is
        /// replaced by oldValue, which defaults to the minimum when null. Types not listed return
        /// newValue unchanged, and the not-applicable text passes through as it is.
        /// </summary>
        public static string GetFormattedValueForLevel(string newValue, string oldValue, ControlType controlType)
        {
            string temp = newValue;
            double val, max, min;
            string symbol;

            switch (controlType)
            {
                case ControlType.ContactClosurePulsed:
                    // Pulsed values are divided by 4 and must land between 0.25 and 20 seconds; 6
                    // becomes "1.50", inside that range.
                    temp = newValue == null || double.TryParse(newValue, out val) ? (Convert.ToDouble(newValue) / 4.0).ToString("#0.00") : newValue;
                    max = 20;
                    min = 0.25;
                    symbol = stringManager.GetString(I18NStringKey.SecondsAbbreviation);
                    oldValue = oldValue == null ? min.ToString("#0.00") : oldValue;
                    break;
                case ControlType.Dimmed:
                case ControlType.OccupancyGroup:
                case ControlType.DaylightingGroup:
                    // Dimmed and group levels are checked as typed against 0 to 100 and shown as
                    // whole percentages; "150" falls back to oldValue, or to "0" when none was
                    // given.
                    max = 100;
                    min = 0;
                    symbol = I18NUtilities.PercentSymbol;
                    oldValue = oldValue == null ? "0" : oldValue;
                    break;
                case ControlType.Qed:
                case ControlType.QSShade:
                case ControlType.VenetianBlind:
                    // Shade values are divided by 100, so 5025 becomes "50.25", which is checked
                    // against 0 to 100 and later shown as a percentage with two decimals.
                    temp = newValue == null || double.TryParse(newValue, out val) ? (Convert.ToDouble(newValue) / 100.0).ToString("#0.00") : newValue;
                    max = 100;
                    min = 0;
                    symbol = I18NUtilities.PercentSymbol;
                    oldValue = oldValue == null ? "0" : oldValue;
                    break;
                default:
                    return temp;
            }

            if (String.IsNullOrEmpty(temp))
            {
                return string.Empty;
            }

            if (temp.ToLower() == stringManager.GetString(I18NStringKey.NA).ToLower())
            {
                return temp;
            }

            if (temp != null)
            {
                if (symbol != I18NUtilities.PercentSymbol)
                {
                    // Only the final character is removed when the value ends with the symbol.
                    if (temp.ToString().EndsWith(symbol))
                    {
                        temp = temp.ToString().Substring(0, temp.ToString().Length - 1);
                    }
                }
                else if (temp.Contains(symbol))
                {
                    temp = I18NUtilities.RemovePercentSymbol(temp);
                }

                if (!Double.TryParse(temp.ToString(), out val) || Convert.ToDouble(temp) > max || Convert.ToDouble(temp) < min)
                {
                    temp = oldValue;
                }
            }
            else
            {
                temp = oldValue;
            }

            string resultString = temp;

            // A result that already contains the symbol, such as a fallback oldValue, is returned
            // without reformatting.
            if (resultString.IndexOf(symbol) >= 0)
            {
                return resultString;
            }

            if (double.TryParse(resultString, out val))
            {
                switch (controlType)
                {
                    case ControlType.Qed:
                    case ControlType.QSShade:
                    case ControlType.VenetianBlind:
                        return I18NUtilities.ConvertToPercentString(val, 2);
                    case ControlType.Dimmed:
                    case ControlType.OccupancyGroup:
                    case ControlType.DaylightingGroup:
                        return I18NUtilities.ConvertToPercentString(val, 0);
                    case ControlType.ContactClosurePulsed:
                    default:
                        return resultString + symbol;
                }
            }
            else
                return resultString;
        }

        /// <summary>
        /// This method takes a string, a max size in inches (based on text allocation in Collumns), and a font and size, and returns the original string trimmed to fit the constraints given above.
        /// It utilizes the System.Drawing.Graphics class MeasureString function to determine pixels per character, removes a character and then remeasures until the maximum size is not ecceeded.
        /// </summary>
        /// <param name="originalText">String to trim.</param>
        /// <param name="maxSizeInInches">Maximum size in incehs for resulting string, based on how much text space is allocated in parent gui elements.</param>
        /// <param name="fontFamily">Gui font family.</param>
        /// <param name="fontSize">Gui font size.</param>
        /// <returns>The original originalText string, trimmed according to maxSizeInInches.</returns>
        public static string GetTextTrimmedInInches(string originalText, Double maxSizeInInches, System.Windows.Media.FontFamily fontFamily, int fontSize)
        {
            string tempString = originalText.Trim();
            // The 1×1 bitmap only supplies a Graphics to measure with; inch page units make
            // MeasureString widths directly comparable with maxSizeInInches. Every measurement
            // uses the trimmed working copy.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphic = Graphics.FromImage(bitmap))
            using (System.Drawing.Font font = new System.Drawing.Font(fontFamily.Source, fontSize, System.Drawing.FontStyle.Regular))
            {
                graphic.PageUnit = GraphicsUnit.Inch;

                var widthByInches = graphic.MeasureString(tempString, font);

                while (widthByInches.Width > maxSizeInInches)
                {
                    tempString = tempString.Remove(tempString.Length - 1).Trim();
                    widthByInches = graphic.MeasureString(tempString, font);
                }
            }

            return tempString;
        }

        /// <summary>
        /// Same as RemoveTrailingNullCharacterWithoutTrim but also trims spaces after removing null terminator.
        /// </summary>
        /// <param name="stringWithNullCharacters">String that may contain a null terminator.</param>
        public static string RemoveTrailingNullCharacter(string stringWithNullCharacters)
        {
            return RemoveTrailingNullCharacterWithoutTrim(stringWithNullCharacters).Trim();
        }

        /// <summary>
        /// Removes the trailing '\0' null terminated strings.
        /// </summary>
        public static string RemoveTrailingNullCharacterWithoutTrim(string stringWithNullCharacters)
        {
            // Cuts at the first null character and drops everything after it, not only trailing
            // characters, so AB, then a null, then CD gives AB.
            var indexOfNul = stringWithNullCharacters.IndexOf("\0");
            if (indexOfNul != -1)
            {
                stringWithNullCharacters = stringWithNullCharacters.Substring(0, indexOfNul);
            }
            return stringWithNullCharacters;
        }
        #endregion Functions

    }
}
