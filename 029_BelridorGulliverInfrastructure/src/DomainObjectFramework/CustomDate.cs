/*
 * Holds a month and day with an optional year, where a null year means the date recurs every year.
 * The Create factories check each date by formatting it as text and parsing it back strictly.
 * ToString and GetCustomDate read and write the text form "M,d[,yyyy]", and lists of dates are
 * joined with ':'. Equality, comparisons, sorting and ToDateTime all treat a recurring date as
 * falling in year 2000. ToByteArray and ToCustomDate(byte[]) convert to and from a four-byte wire
 * form in which a year of zero marks a recurring date.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// This class represents date which is Day/Month/Year or only Day/Month
    /// </summary>
    [BelridorLogging]
    public partial class CustomDate : INotifyPropertyChanged
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Separates whole dates in the list string form; for example "1,20:3,1,2022" holds two
        /// dates.
        /// </summary>
        private const char DefaultDateSeperator = ':';
            
        /// <summary>
        /// Four zero bytes; ToCustomDate(byte[]) returns null for exactly this array instead of
        /// building a date.
        /// </summary>
        internal static readonly byte[] DefaultValueForProcessor = new byte[4] { 0, 0, 0, 0 };
        
        /// <summary>
        /// Separates month, day and optional year inside one date's string form, e.g. "3,1" or
        /// "3,1,2022".
        /// </summary>
        private const char DayMonthYearSeparator = ',';

        /// <summary>
        /// Create replaces the commas of ToString with slashes and the result must match one of
        /// these; they allow a one- or two-digit month and day, month first, so "2/29/2000" and
        /// "12/05/2021" both fit.
        /// </summary>
        internal static readonly string[] ValidFormats = { "MM/dd/yyyy", "M/d/yyyy", "M/dd/yyyy", "MM/d/yyyy" };

        /// <summary>
        /// specified the number of bytes used for holding day , month , year
        /// 1 byte for month , 1 byte for day, 2 bytes for year
        /// </summary>
        public const int NumOfBytesRequiredForSingleDate = 4;

        public const int NumOfBytesRequiredToSpecifyDateCount = 2;

        private byte dayOfMonth;

        private MonthOfYear monthOfYear;

        /// <summary>
        /// Null means the date recurs every year; the methods below check HasValue to tell the two
        /// kinds apart.
        /// </summary>
        private ushort? year;

        /// <summary>
        /// Year used whenever a recurring date must become a real DateTime (validation, ToDateTime,
        /// comparison, sorting); 2000 is a leap year, so 29 February is accepted as a recurring
        /// date.
        /// </summary>
        public const ushort RecurringDateYear = 2000;

        /// <summary>
        /// Day of the Month
        /// </summary>
        public byte DayOfMonth
        {
            get { return this.dayOfMonth;  }
        }

        /// <summary>
        /// Month of the year
        /// </summary>
        public MonthOfYear MonthOfYear
        {
            get { return this.monthOfYear; }
        }

        /// <summary>
        /// Year. If year is null , the date is considered to be a recurring date
        /// </summary>
        public ushort? Year 
        { 
            get 
            {
                return this.year;
            }
            // Goes through SetPropertyInternal, so assigning it raises no PropertyChanged event;
            // ToRecurring and ToNonRecurring raise IsRecurring themselves afterwards.
            internal set
            {
                this.SetPropertyInternal("Year", value);
            }
        }

        /// <summary>
        /// Computed on each read; it is WeekDays.None for a recurring date because a weekday needs
        /// a year.
        /// </summary>
        public WeekDays Day { get { return this.GetWeekDay(); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDate" /> class.
        /// Private default ctor used for serialization
        /// </summary>
        private CustomDate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDate"/> class.
        /// Private ctor for creating a CustomDate
        /// </summary>
        /// <param name="monthOfYear">Month helper object</param>
        /// <param name="dayOfMonth">Day</param>
        /// <param name="year">Year</param>
        private CustomDate(MonthOfYear monthOfYear, byte dayOfMonth, ushort? year)
        {
            this.monthOfYear = monthOfYear;
            this.dayOfMonth = dayOfMonth;
            this.year = year;
        }
        
        /// <summary>
        /// Create a CustomDate
        /// </summary>
        /// <param name="monthOfYear">Month helper object</param>
        /// <param name="dayOfMonth">Day of Month</param>
        /// <param name="year">Year</param>
        /// <returns>CustomDate object</returns>
        /// <exception cref="BelridorInvalidArgumentException">If a non null argument is invalid or logically a CustomDate object cannot be created.</exception>
        internal static CustomDate Create(MonthOfYear monthOfYear, byte dayOfMonth, ushort year)
        {
            // The date is built first without checks; its ToString form, e.g. "2,29,2000", becomes
            // "2/29/2000" and is parsed exactly with the invariant culture, which rejects
            // impossible days such as "2/30/2000".
            CustomDate date = new CustomDate(monthOfYear, dayOfMonth, year);
            DateTime localDateTime = DateTime.MinValue;
            var input = date.ToString().Replace(",", "/");
           
            // Parsing serves only as a check: the parsed DateTime is discarded and the unparsed
            // CustomDate is returned.
            if (!DateTime.TryParseExact(input, ValidFormats, CultureInfo.InvariantCulture, 0, out localDateTime))
            {
                var formats = string.Join(",", ValidFormats);
                Log.LogInformation("{FormattedDate} could not be parsed into a valid datetime format.Valid formats are {ValidFormats}", input, formats);
                // Invalid input ends here with BelridorInvalidArgumentException; TryNew relies on
                // this throw to report false.
                throw new BelridorInvalidArgumentException(I18NStringKey.ApplicationV2_00015027_ValidDate, ExceptionSeverity.High);
            }

            return date;
        }

        /// <summary>
        /// Create a CustomDate for a recurring date
        /// </summary>
        /// <param name="monthOfYear">Month</param>
        /// <param name="dayOfMonth">Day</param> 
        /// <returns>CustomDate object</returns>
        /// <exception cref="BelridorInvalidArgumentException">If a non null argument is invalid or logically a CustomDate object cannot be created.</exception>
        internal static CustomDate Create(MonthOfYear monthOfYear, byte dayOfMonth)
        {
            // Validated as a date in year 2000, then made recurring by clearing the field
            // directly, so no PropertyChanged event is raised while the date is being built.
            CustomDate date = Create(monthOfYear, dayOfMonth, RecurringDateYear);
            date.year = null;
            return date;
        }

        /// <summary>
        /// Create a CustomDate from another CustomDate instance
        /// </summary>
        /// <param name="date">CustomDate instance</param>
        /// <returns>CustomDate object</returns>
        /// <exception cref="BelridorInvalidArgumentException">If a non null argument is invalid or logically a CustomDate object cannot be created.</exception>
        internal static CustomDate Create(CustomDate date)
        {
            // Builds a new instance through the validating factories, so a source whose fields
            // form an impossible date makes this throw.
            return date.Year == null ? Create(date.MonthOfYear, date.DayOfMonth) : Create(date.MonthOfYear, date.DayOfMonth, date.Year.Value);
        }

        /// <summary>
        /// Creates a string out of given CustomDate List
        /// </summary>
        /// <param name="dates">CustomDate List</param>
        /// <returns>String created out of dates list</returns>
        public static string ToString(IList<CustomDate> dates)
        {
            // A null or empty list gives null, not an empty string.
            return ToString(dates, DefaultDateSeperator);
        }

        /// <summary>
        /// Converts a CustomDate to a Recurring date i.e a date that recurs on a yearly basis
        /// </summary>
        public void ToRecurring()
        {
            this.Year = null;
            // Raised after the Year assignment because the setter itself notifies nothing.
            this.OnPropertyChanged("IsRecurring");
        }

        /// <summary>
        /// Converts a CustomDate to a NonRecurring date i.e a date that occurs for the given year only
        /// </summary>
        /// <param name="year">year</param>
        public void ToNonRecurring(ushort year)
        {
            this.Year = year;
            this.OnPropertyChanged("IsRecurring");
        }

        /// <summary>
        /// Determines of a CustomDate is recurring. A date is said to be recurring if it does not have a year.
        /// e.g January 1 or January 1 , 2000
        /// </summary>
        /// <returns>True if the Custom Date has no value for its year, false otherwise </returns>
        public bool IsRecurring()
        {
            return !this.Year.HasValue;
        }

        
        /// <summary>
        /// To Date long string
        /// </summary>
        /// <returns>Date formatted string</returns>
        public string ToLongDateString()
        {
            // ToDateTime returns a value or throws, never null. A recurring date is formatted from
            // year 2000 with DateTimeHelper.RecurringDateFormat; a dated one uses the current
            // culture, e.g. "March 01, 2022 (Tue)" in English.
            var dateTime = this.ToDateTime();
            return dateTime.Value.ToString(this.IsRecurring() ? DateTimeHelper.RecurringDateFormat :  "MMMM dd, yyyy (ddd)");
        }

        #region Public

        /// <summary>
        /// Creates a string out of given CustomDate List
        /// </summary>
        /// <param name="dates">CustomDate List</param>
        /// <param name="seperator">The seperator with which the CustomDate ToString is to be separated with</param>
        /// <returns>String created out of dates list</returns>
        private static string ToString(IList<CustomDate> dates, char seperator)
        {
            // For a non-empty list, each date's ToString is appended followed by the separator;
            // [3,1] and [3,1,2022] become "3,1:3,1,2022".
            if (dates == null || dates.Count <= 0)
            {
                return null;
            }

            string datestring = string.Empty;

            foreach (CustomDate date in dates)
            {
                datestring = datestring + date.ToString() + seperator;
            }

            // Drops the separator appended after the last date; the list has at least one entry
            // here, so the string is never empty.
            datestring = datestring.Remove(datestring.Length - 1);
            return datestring;
        }

        private bool IsValidDateTime()
        {
            var isValid = false;
            try
            {
               // Constructing the DateTime is the check. The constructor throws for impossible
               // values such as day 31 of month 4, and a recurring date is tested in year 2000.
               new DateTime(Convert.ToInt16(this.Year ?? RecurringDateYear), Convert.ToInt16(this.MonthOfYear), Convert.ToInt16(this.DayOfMonth));
               isValid = true;
            }
            catch(Exception ex)
            {
                // The failure is logged and swallowed, so callers just see false.
                Log.LogError(ex, "Invalid date: Year={Year}, MonthOfYear={MonthOfYear}, DayOfMonth={DayOfMonth}",this.Year, Convert.ToInt16(this.MonthOfYear), Convert.ToInt16(this.DayOfMonth) );
            }
            return isValid;
        }

        /// <summary>
        /// Returns long strings only for dates that can form a DateTime and silently drops the
        /// others. Sorting is by the DateTime value, so recurring dates sort as if in year 2000.
        /// The order is newest first unless isAscendingorder is true.
        /// </summary>
        public static List<string> ToLongDateString(IList<CustomDate> customDates, bool isAscendingorder = false)
        {
            List<string> dates = new List<string>();
            List<CustomDate> validDates = new List<CustomDate>();
            foreach(CustomDate date in customDates)
            {
                // Filtering must come before sorting because the sort key calls ToDateTime, which
                // throws for an impossible date.
                if (date.IsValidDateTime())
                    validDates.Add(date);
            }
            if (isAscendingorder)
            {
                customDates = validDates.OrderBy(date => (date.ToDateTime().Value)).ToList(); 
            }
            else
            {
                customDates = validDates.OrderByDescending(date => (date.ToDateTime().Value)).ToList();
            }

            foreach (CustomDate date in customDates)
            {
                dates.Add(date.ToLongDateString());
            }

            return dates;
        }

        /// <summary>
        /// Converts a string to a list of CustomDate
        /// </summary>
        /// <param name="dates"> input string </param>
        /// <returns> List of CustomDate object </returns>
        /// <remarks> 
        /// Date string should have dates exactly seperated by :
        /// each date should have the month number, the day of month number and optionally the year, separated by commas e.g 1,20:1,30:3,1,2022
        /// </remarks>
        public static IList<CustomDate> ToCustomDate(string dates)
        {
            // Example: "1,20:3,1,2022" gives a recurring 20 January and 1 March 2022; null or
            // empty input gives null.
            return ToCustomDate(dates, DefaultDateSeperator);
        }

        /// <summary>
        /// Creates a CustomDate from a month, a day and an optional year.
        /// </summary>
        /// <param name="month"> Month number </param> 
        /// <param name="day"> Day of month </param>
        /// <param name="year"> Year; when not positive a recurring date is created.</param>
        /// <returns> CustomDate object, or null if month or day is not positive </returns>
        public static CustomDate ToCustomDate(int? month, int? day, int? year)
        {
            // Stays null when month or day is null or not positive, because lifted comparisons on
            // a null int? are false.
            CustomDate customDate = default;

            // GetValueOrDefault turns a null month into 0 here; the cast value is used only once
            // the month is known to be positive.
            MonthOfYear monthOfYear = (MonthOfYear)month.GetValueOrDefault();

            if (month > 0 && day > 0)
            {
                // A null, zero or negative year selects the recurring overload. For example, (2,
                // 29, 0) gives a recurring 29 February, while (2, 29, 2023) throws from Create
                // because 2023 is not a leap year.
                if (year > 0)
                {
                    customDate = CustomDate.Create(monthOfYear, (byte)day.Value, (ushort)year.Value);
                }
                else
                {
                    customDate = CustomDate.Create(monthOfYear, (byte)day.Value);
                }
            }

            return customDate;
        }

        /// <summary>
        /// Converts a string to a list of CustomDate
        /// </summary>
        /// <param name="dates"> input string </param>
        /// <param name="seperator"> seperator </param>
        /// <returns> List of CustomDate object </returns>
        /// <remarks> 
        /// Date string should have dates exactly seperated by the given seperator
        /// each date should have the month number, the day of month number and optionally the year, separated by commas e.g 1,20:1,30:3,1,2022
        /// </remarks>
        private static IList<CustomDate> ToCustomDate(string dates, char seperator)
        {
            if (string.IsNullOrEmpty(dates))
            {
                return null;
            }

            List<CustomDate> data = new List<CustomDate>();
            // Each piece is parsed on its own; an empty piece, as in "1,20::3,1", adds a null
            // entry instead of being skipped.
            string[] customDates = dates.Split(seperator);
           
            foreach (string str1 in customDates)
            {
                data.Add(GetCustomDate(str1));
            }

            return data;
        }

        /// <summary>
        /// Gets the week-day from the calendar, for the given date.
        /// </summary>
        /// <returns>Day of the week.</returns>
        private WeekDays GetWeekDay()
        {
            var workingDay = WeekDays.None;
            // Recurring dates have no weekday, so they keep WeekDays.None.
            if (this.year.HasValue)
            {
                // The constructor throws if the stored fields form an impossible date.
                var currentDate = new DateTime(this.year.Value, (int)this.monthOfYear, this.dayOfMonth);
                workingDay = this.GetWeekDayFromDayOfWeek(currentDate.DayOfWeek);
            }
            return workingDay;
        }

        /// <summary>
        /// Convert a formatted date string into a CustomDate object
        /// </summary>
        /// <param name="date">Formatted date</param>
        /// <returns>CustomDate object</returns>
        public static CustomDate GetCustomDate(string date)
        {
            // Null or empty input gives null rather than throwing.
            if (string.IsNullOrEmpty(date))
            {
                return null;
            }

            // Fields are set directly on the instance from the private constructor, not through
            // Create, so the day is not checked against the month or year here.
            CustomDate customdate = new CustomDate();
            string[] monthdateyear = date.Split(DayMonthYearSeparator);
            // Enum.Parse accepts the numeric text that ToString writes, such as "3", as well as an
            // enum name; "3,1,2022" gives month 3, day 1, year 2022.
            customdate.monthOfYear = (MonthOfYear)Enum.Parse(typeof(MonthOfYear), monthdateyear[0]);
            // A missing day part throws IndexOutOfRangeException, and text that is not a number
            // from 0 to 255 makes Convert.ToByte throw.
            customdate.dayOfMonth = Convert.ToByte(monthdateyear[1]);
            // Two parts mean a recurring date; any parts after the third are ignored.
            if (monthdateyear.Length >= 3)
            {
                customdate.year = new ushort?(Convert.ToUInt16(monthdateyear[2]));
            }

            return customdate;
        }

        /// <summary>
        /// Formatted string of structure's variables
        /// </summary>
        /// <returns>Formatted string</returns>
        public override string ToString()
        {
            // The month is written as its numeric value and the fields are joined by commas, e.g.
            // "3,1,2022" or, when recurring, "3,1"; GetCustomDate and Create both depend on this
            // layout.
            return this.Year.HasValue ? string.Format("{0}{1}{2}{3}{4}", (byte)this.MonthOfYear, DayMonthYearSeparator, this.DayOfMonth, DayMonthYearSeparator, this.Year) :
                string.Format("{0}{1}{2}", (byte)this.MonthOfYear, DayMonthYearSeparator, this.DayOfMonth);
        }
       
        /// <summary>
        /// CustomDate equality check. If both the object are recurring, it
        /// only compares the month and day part of the date.
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>Boolean True if the two objects are the same, false otherwise</returns>
        public override bool Equals(object obj)
        {
            var isEqual = false;
            // Objects of different runtime types never compare equal, so a subclass instance is
            // not equal to a plain CustomDate.
            if(obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            CustomDate customDate = (CustomDate)obj;
            // A recurring date equals only another recurring date with the same month and day.
            // Recurring 1 January and 1 January 2000 are not equal, even though both map to the
            // same DateTime.
            if (this.IsRecurring())
            {
                isEqual = (customDate.IsRecurring() && this.MonthOfYear.Equals(customDate.MonthOfYear) && this.DayOfMonth.Equals(customDate.DayOfMonth));
            }
            else
            {
                // Year.Equals on a nullable compares the values and is false when the other date
                // is recurring.
                isEqual = (this.MonthOfYear.Equals(customDate.MonthOfYear) && this.DayOfMonth.Equals(customDate.DayOfMonth) && this.Year.Equals(customDate.Year));
            }

            return isEqual;
        }

        /// <summary>
        /// Less than or equal to Comparison
        /// </summary>
        /// <param name="date1">Custom date object</param>
        /// <param name="date2">Custom date object</param>
        /// <returns>Boolean True if date1 is smaller or equal to date2</returns>
        public static bool operator <=(CustomDate date1, CustomDate date2)
        {
            // Both sides go through ToDateTime, so recurring dates compare as year 2000: recurring
            // 1 March is less than 1 February 2022. Only ordering operators are defined, so == and
            // != still compare references; use Equals for value equality.
            var localdate1 = date1.ToDateTime();
            var localdate2 = date2.ToDateTime();
            if (!localdate1.HasValue || !localdate2.HasValue)
            {
                return false;
            }

            var comparisonResult = localdate1.GetValueOrDefault() <= localdate2.GetValueOrDefault();
            return comparisonResult;
        }

        /// <summary>
        /// Smaller than Comparison
        /// </summary>
        /// <param name="date1">Custom date object</param>
        /// <param name="date2">Custom date object</param>
        /// <returns>Boolean True if date1 is smaller than  date2</returns>
        public static bool operator <(CustomDate date1, CustomDate date2)
        {
            // Same conversion as <=; two equal dates give false here.
            var localdate1 = date1.ToDateTime();
            var localdate2 = date2.ToDateTime();
            if (!localdate1.HasValue || !localdate2.HasValue)
            {
                return false;
            }

            var comparisonResult = localdate1.GetValueOrDefault() < localdate2.GetValueOrDefault();
            return comparisonResult;
        }

        /// <summary>
        /// Greater than or equal to Comparison
        /// </summary>
        /// <param name="date1">Custom date object</param>
        /// <param name="date2">Custom date object</param>
        /// <returns>Boolean True if date1 is larger or equal to date2</returns>
        public static bool operator >=(CustomDate date1, CustomDate date2)
        {
            var localdate1 = date1.ToDateTime();
            var localdate2 = date2.ToDateTime();
            if (!localdate1.HasValue || !localdate2.HasValue)
            {
                return false;
            }

            var comparisonResult = localdate1.GetValueOrDefault() >= localdate2.GetValueOrDefault();
            return comparisonResult;
        }

        /// <summary>
        /// Greater than Comparison
        /// </summary>
        /// <param name="date1">CustomDate object</param>
        /// <param name="date2">CustomDate object</param>
        /// <returns>Boolean True if date1 is larger than date2</returns>
        public static bool operator >(CustomDate date1, CustomDate date2)
        {
            // Strictly later; for example, 1 January 2001 > recurring 31 December is true because
            // the recurring date is read as 31 December 2000.
            var localdate1 = date1.ToDateTime();
            var localdate2 = date2.ToDateTime();
            if (!localdate1.HasValue || !localdate2.HasValue)
            {
                return false;
            }

            var comparisonResult = localdate1.GetValueOrDefault() > localdate2.GetValueOrDefault();
            return comparisonResult;
        }

        /// <summary>
        /// Converts from DateTime to CustomDate
        /// </summary>
        /// <param name="dateTimetoConvert">DateTime to be converted</param>
        /// <returns>CustomDate object</returns>
        public static CustomDate FromDateTime(DateTime? dateTimetoConvert)
        {
            // Null and DateTime.MinValue both give null; the time of day is dropped and the result
            // is never recurring.
            if (dateTimetoConvert.HasValue && dateTimetoConvert > DateTime.MinValue)
            {
                return CustomDate.Create((MonthOfYear)dateTimetoConvert.Value.Month, (byte)dateTimetoConvert.Value.Day, (ushort)dateTimetoConvert.Value.Year);
            }
            else
            {
                return null;
            }
        }
       
        /// <summary>
        /// Converts a CustomDate to its corresponding DateTime
        /// </summary>
        /// <returns>DateTime object</returns>
        public DateTime? ToDateTime()
        {
            // Recurring dates get year 2000. The constructor throws ArgumentOutOfRangeException
            // when the fields form an impossible date, so this either returns a value or throws.
            return new DateTime(Convert.ToInt16(this.Year ?? RecurringDateYear), Convert.ToInt16(this.MonthOfYear), Convert.ToInt16(this.DayOfMonth));
        }

        /// <summary>
        /// GetHashCode Function
        /// </summary>
        /// <returns>Hash code for object</returns>
        public override int GetHashCode()
        {
            // Combines all three fields with XOR. Equal dates have equal fields, including a null
            // Year for two recurring dates, so equal objects get equal hashes.
            return this.MonthOfYear.GetHashCode() ^ this.DayOfMonth.GetHashCode() ^ this.Year.GetHashCode();
        }

        /// <summary>
        /// Safe way of creating CustomDate. This checks whether the input
        /// parameters can compose a valid CustomDate.
        /// </summary>
        /// <param name="monthOfYear">Month of Year</param>
        /// <param name="dayOfMonth">Day of Month</param>
        /// <param name="year">Year</param>
        /// <param name="customDate">Parsed CustomDate</param>
        /// <returns>True if a valid CustomDate could be created, false otherwise</returns>
        public static bool TryNew(MonthOfYear monthOfYear, byte dayOfMonth, ushort year, out CustomDate customDate)
        {
            bool result = false;
            try
            {
                // Any exception from Create, not only an invalid-argument one, is caught and
                // turned into false with a null result.
                customDate = Create(monthOfYear, dayOfMonth, year);
                result = true;
            }
            catch
            {
                customDate = null;
            }

            return result;
        }

        #endregion

        #region Private

        /// <summary>
        /// Set an internal property's value without raising PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The property name to set</param>
        /// <param name="propertyValue">The property value to set</param>
        /// <returns>Old value of the property</returns>
        private object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Returns the old value and does nothing for a name it does not recognise. Values are
            // unboxed, so propertyValue must box exactly a byte, a MonthOfYear, or a ushort or
            // null to match the name, or the cast throws InvalidCastException.
            object retVal = null;

            switch (propertyName)
            {
                case "DayOfMonth":
                    retVal = this.dayOfMonth;
                    if (this.dayOfMonth != (byte)propertyValue)
                    {
                        this.dayOfMonth = (byte)propertyValue;
                    }

                    break;
                case "MonthOfYear":
                    retVal = this.monthOfYear;
                    if (this.monthOfYear != (MonthOfYear)propertyValue)
                    {
                        this.monthOfYear = (MonthOfYear)propertyValue;
                    }

                    break;
                case "Year":
                    retVal = this.year;
                    var value = (ushort?)this.year;
                    // Old and new years are both lifted to int? so that null and a number compare
                    // correctly; the field is written only when they differ.
                    var currentValue = value == null ? new int?() : new int?(value.GetValueOrDefault());

                    value = (ushort?)propertyValue;
                    var isnewValue = value == null ? default(int?) : new int?(value.GetValueOrDefault());

                    if (currentValue != isnewValue)
                    {
                        this.year = (ushort?)propertyValue;
                    }

                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the <see cref="WeekDays"/> the corresponds to the DayOfWeek sent from the current instance of CustomDate.
        /// </summary>
        /// <param name="dayOfWeek">Working day from the DayOfWeek enumeration</param>
        /// <returns>Corresponding WeekDays value</returns>
        private WeekDays GetWeekDayFromDayOfWeek(DayOfWeek dayOfWeek)
        {
            var returnValue = WeekDays.None;
            switch (dayOfWeek)
            {
                case DayOfWeek.Friday:
                    returnValue = WeekDays.Friday;
                    break;

                case DayOfWeek.Monday:
                    returnValue = WeekDays.Monday;
                    break;

                case DayOfWeek.Saturday:
                    returnValue = WeekDays.Saturday;
                    break;

                case DayOfWeek.Sunday:
                    returnValue = WeekDays.Sunday;
                    break;

                case DayOfWeek.Thursday:
                    returnValue = WeekDays.Thursday;
                    break;

                case DayOfWeek.Tuesday:
                    returnValue = WeekDays.Tuesday;
                    break;

                case DayOfWeek.Wednesday:
                    returnValue = WeekDays.Wednesday;
                    break;
            }

            return returnValue;
        }

        #endregion

        #region Protocol Helper

        /// <summary>
        /// Notify external clients of a property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise the <see cref="PropertyChanged"/> event
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Handlers are invoked synchronously on the thread that changed the date.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ToByteArray

        /// <summary>
        /// To protocol byte array
        /// </summary>
        /// <returns>Protocol encoded array</returns>
        public byte[] ToByteArray()
        {
            // Layout: month number, day, then the year as two big-endian bytes, with zeros for a
            // recurring date. Example: 1 March 2022 gives {3, 1, 0x07, 0xE6} since 2022 is 0x07E6,
            // and recurring 1 March gives {3, 1, 0, 0}.
            byte[] data = new byte[NumOfBytesRequiredForSingleDate];
            data[0] = (byte)this.MonthOfYear;
            data[1] = this.DayOfMonth;
            if (this.Year == null)
            {
                data[2] = 0;
                data[3] = 0;
            }
            else
            {
                byte[] yearbyte = BitConverter.GetBytes((ushort)this.Year);
                // BitConverter follows the machine's byte order, so the bytes are reversed on
                // little-endian hosts to keep the high byte first.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(yearbyte);
                }

                Array.Copy(yearbyte, 0, data, 2, 2);
            }

            return data;
        }

        /// <summary>
        /// Convert from a protocol byte array to a <see cref="CustomDate"/> instance. 
        /// </summary>
        /// <param name="dateArray">dateArray data</param>
        /// <returns>Instance of CustomDate. </returns>
        public static CustomDate ToCustomDate(byte[] dateArray)
        {
            // All four bytes zero means no date and gives null. Only the first four bytes are
            // read, and a shorter array throws.
            if (dateArray.SequenceEqual(DefaultValueForProcessor))
            {
                return null;
            }

            var month = (MonthOfYear)dateArray[0];
            var day = dateArray[1];
            var givenYear = new byte[] { dateArray[2], dateArray[3] };
            // Reversed on little-endian hosts because the wire holds the high byte first; {0x07,
            // 0xE6} reads as 2022.
            if (BitConverter.IsLittleEndian)
            {
                 Array.Reverse(givenYear);
            }

            ushort year = BitConverter.ToUInt16(givenYear, 0);
            // A year of 0 marks a recurring date. Both branches validate through Create, so bytes
            // such as month 2, day 30 throw BelridorInvalidArgumentException.
            if (year != 0)
            {
                return CustomDate.Create(month, day, year);
            }
            else
            {
                return CustomDate.Create(month, day);
            }
        }

        #endregion
    }
}
