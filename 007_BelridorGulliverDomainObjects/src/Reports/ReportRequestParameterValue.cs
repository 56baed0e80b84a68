/*
 * Wraps one report request parameter as a raw string plus its declared parameter type, and turns
 * that string into the typed value a report needs on demand. Every accessor first checks that the
 * declared type matches, and throws a BelridorException with a localized key if it does not. It
 * then parses the text as comma-separated IDs, a date pair, a relative period code, an hour or day
 * count, an enum code or an XML data table. The hours flag and the reporting mode are set at
 * construction and decide how the date accessors read the text.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.IO;
using Belridor.Gulliver.Infrastructure.Occupancy;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Immutable once built, except for the rounding flag; parsing happens on each accessor call,
    /// so a malformed string only surfaces when the matching accessor is used.
    /// </summary>
    [Serializable]
    public class ReportRequestParameterValue : IReportRequestParameterValue
    {
        #region Fields

        /// <summary>
        /// Raw text whose layout depends on parameterType: "12,40,7" for ID lists, "start,end" for
        /// absolute dates, a single number for relative periods or enum codes, or XML for a data
        /// table.
        /// </summary>
        private string data;
        private ReportFunctionParameterType parameterType;
        /// <summary>
        /// When true, a single number in a date-type value counts hours rather than days or a
        /// relative period code.
        /// </summary>
        private bool timePeriodGivenInHours;
        private bool roundEndDateToMostRecentDayBoundary = true;
        /// <summary>
        /// Chooses the date format string that the start and end date accessors pass to ParseExact.
        /// </summary>
        private ReportingMode reportingMode = ReportingMode.Serial;

        #endregion Fields

        #region Constructor

        public ReportRequestParameterValue()
        {
            timePeriodGivenInHours = false;
            roundEndDateToMostRecentDayBoundary = true;
        }

        public ReportRequestParameterValue(ReportFunctionParameterType parameterType) : this()
        {
            this.parameterType = parameterType;
        }

        public ReportRequestParameterValue(ReportFunctionParameterType parameterType, string data)
            : this(parameterType)
        {
            this.data = data;
        }

        public ReportRequestParameterValue(ReportFunctionParameterType parameterType, string data, bool timePeriodGivenInHours, ReportingMode reportingMode)
            : this(parameterType, data)
        {
            this.timePeriodGivenInHours = timePeriodGivenInHours;
            this.reportingMode = reportingMode;
        }

        /// <summary>
        /// Copies type, string value, hours flag, rounding flag and reporting mode from a template
        /// value, so a request built from a template parses its dates the same way the template
        /// did.
        /// </summary>
        public ReportRequestParameterValue(ReportTemplateParameterValue reportTemplateParameterValue)
            : this(reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType, reportTemplateParameterValue.GetValueAsString())
        {
            timePeriodGivenInHours = reportTemplateParameterValue.TimePerdiodGivenInHours;
            roundEndDateToMostRecentDayBoundary = reportTemplateParameterValue.RoundEndDateToMostRecentDayBoundary;
            reportingMode = reportTemplateParameterValue.ReportingMode;
        }

        #endregion Constructor

        #region Properties

        public bool TimePeriodGivenInHours
        {
            get { return timePeriodGivenInHours; }
        }

        public bool RoundEndDateToMostRecentDayBoundary
        {
            get { return roundEndDateToMostRecentDayBoundary; }
            set
            {
                if (roundEndDateToMostRecentDayBoundary != value)
                {
                    roundEndDateToMostRecentDayBoundary = value;
                }
            }
        }

        public string Data
        {
            get
            {
                return data;
            }
        }

        public ReportFunctionParameterType ParameterType
        {
            get
            {
                return parameterType;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Splits the text on commas and converts each piece to an unsigned ID, so "12,40,7" gives
        /// [12, 40, 7] and empty text gives an empty list; a negative or non-numeric piece makes
        /// Convert throw.
        /// </summary>
        public List<uint> GetValuesAsIds()
        {
            if (!IsTypeListOfDomainObjects())
            {
                throw new BelridorException(I18NStringKey.R_2005);
            }
            List<uint> ids = new System.Collections.Generic.List<uint>();
            if (data.Length > 0)
            {
                string[] strIds = data.Split(',');
                foreach (string strId in strIds)
                {
                    ids.Add(Convert.ToUInt32(strId));
                }
            }
            return ids;
        }

        /// <summary>
        /// Reads the part before the first comma of a "start,end" pair, using the exact format
        /// chosen by reportingMode and the current culture.
        /// </summary>
        public DateTime GetValueAsStartDate()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (!(data.Contains(",")))
            {
                throw new BelridorException(I18NStringKey.R_1999);
            }
            string format = ReportUtilities.GetDateTimeFormat(reportingMode);
            DateTime dateValue = DateTime.ParseExact(data.Split(',')[0], format, null);
            return dateValue;
        }

        /// <summary>
        /// Reads the part after the first comma of a "start,end" pair, parsed with the same format
        /// as the start date.
        /// </summary>
        public DateTime GetValueAsEndDate()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (!(data.Contains(",")))
            {
                throw new BelridorException(I18NStringKey.R_1999);
            }

            string format = ReportUtilities.GetDateTimeFormat(reportingMode);
            DateTime dateValue = DateTime.ParseExact(data.Split(',')[1], format, null);
            return dateValue;
        }

        /// <summary>
        /// Parses exactly like GetValueAsStartDate; the two methods differ only in the exception
        /// key raised when the text has no comma.
        /// </summary>
        public DateTime GetValueAsFirstStartDate()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (!(data.Contains(",")))
            {
                throw new BelridorException(I18NStringKey.R_2003);
            }

            string format = ReportUtilities.GetDateTimeFormat(reportingMode);
            DateTime dateValue = DateTime.ParseExact(data.Split(',')[0], format, null);
            return dateValue;
        }

        /// <summary>
        /// Same parse as GetValueAsEndDate, reading the second comma-separated field, with the
        /// comparison-period exception key when no comma is present.
        /// </summary>
        public DateTime GetValueAsSecondStartDate()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (!(data.Contains(",")))
            {
                throw new BelridorException(I18NStringKey.R_2003);
            }

            string format = ReportUtilities.GetDateTimeFormat(reportingMode);
            DateTime dateValue = DateTime.ParseExact(data.Split(',')[1], format, null);
            return dateValue;
        }

        /// <summary>
        /// Reads the third comma-separated field as an integer, so "start,end,7" gives 7.
        /// </summary>
        public int GetValueAsDuration()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (!(data.Contains(",")))
            {
                throw new BelridorException(I18NStringKey.R_2003);
            }
            return (int.Parse(data.Split(',')[2]));
        }

        /// <summary>
        /// Empty text falls back to AFTER_DATA_COLLECTION_START_TIME; otherwise the number is cast
        /// to the enum without checking that it names a defined member.
        /// </summary>
        public TimeDurationType GetValueAsTimeDurationType()
        {
            if (!IsTypeTimeDurationType())
            {
                throw new BelridorException(I18NStringKey.R_24328);
            }
            if (data.Length > 0)
            {
                return (TimeDurationType)int.Parse(data);
            }
            else
            {
                return TimeDurationType.AFTER_DATA_COLLECTION_START_TIME;
            }
        }

        /// <summary>
        /// Turns a single count into a span: with the hours flag, "36" gives 1 day 12 hours;
        /// without it, "36" gives 36 days. Empty text gives a zero span instead of throwing.
        /// </summary>
        public TimeSpan GetValueAsTimeSpan()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (string.IsNullOrEmpty(data))
            {
                return new System.TimeSpan(); //  return empty timespan.
            }
            return timePeriodGivenInHours ?
                    new TimeSpan(int.Parse(data), 0, 0) : // Hours To TimeSpan
                    new TimeSpan(int.Parse(data), 0, 0, 0);  // Days To TimeSpan
        }

        /// <summary>
        /// Picks one of three readings. A comma means an absolute range built from the start and
        /// end date accessors. Without the hours flag, the number is a ReportTimePeriod code that
        /// must be relative. With the hours flag, the number is a look-back window.
        /// </summary>
        public DatePeriod GetDateTimePeriod()
        {
            if (!IsTypeDate())
            {
                throw new BelridorException(I18NStringKey.R_2010);
            }
            if (data.Contains(","))
            {
                return DatePeriod.NewPeriod(GetValueAsStartDate(), GetValueAsEndDate());
            }
            if (string.IsNullOrEmpty(data))
            {
                throw new BelridorException("Value not set for TimePeriod, Incorrect Usage");
            }
            ReportTimePeriod reportTimePeriod;
            // A non-relative period code has no dates of its own to resolve, so it is rejected
            // here rather than guessed.
            if (timePeriodGivenInHours == false)
            {
                reportTimePeriod = ((ReportTimePeriod)int.Parse(data));
                if (reportTimePeriod.IsRelative())
                {
                    return reportTimePeriod.GetDateTimePeriod();
                }
                else
                {
                    throw new BelridorException("Incorrect Usage of the TimePeriod parameter");
                }
            }
            // Hours are measured back from the local clock at call time, so "24" yields the 24
            // hours ending now, and two calls return slightly different periods.
            DateTime now = System.DateTime.Now;
            return DatePeriod.NewPeriod(now.Subtract(new TimeSpan(int.Parse(data), 0, 0)), now);
        }

        /// <summary>
        /// Empty text defaults to CALCULATED; a number is cast straight to the enum.
        /// </summary>
        public EnergyConsumptionSource GetEnergySourceType()
        {
            if (!IsTypeEnergyConsumptionSource())
            {
                throw new BelridorException(I18NStringKey.R_24355);
            }
            if (data.Length > 0)
            {
                return (EnergyConsumptionSource)int.Parse(data);
            }
            else
            {
                return EnergyConsumptionSource.CALCULATED;
            }
        }

        /// <summary>
        /// Treats both null and empty text as not set.
        /// </summary>
        public bool HasValueBeenSet()
        {
            return (!string.IsNullOrEmpty(data));
        }

        /// <summary>
        /// Empty text means FullResolution; otherwise the number is cast to ReportResolution.
        /// </summary>
        public ReportResolution GetValueAsResolution()
        {
            if (!IsTypeResolution())
            {
                throw new BelridorException(I18NStringKey.R_2002);
            }
            if (data.Length > 0)
            {
                return (ReportResolution)int.Parse(data);
            }
            else
            {
                return ReportResolution.FullResolution;
            }
        }

        /// <summary>
        /// True only for a non-empty, comma-free date value, which GetDateTimePeriod reads either
        /// as a relative period code or as an hour count.
        /// </summary>
        public bool IsRelativeDate()
        {
            return (IsTypeDate() && (!(data.Contains(","))) && (!string.IsNullOrEmpty(data)));
        }

        /// <summary>
        /// Splits the text on commas like the ID list; each number passes through byte before the
        /// enum cast, so unless checked arithmetic is on, a value outside 0 to 255 keeps only its
        /// low byte, for example 257 becomes 1.
        /// </summary>
        public List<ActivityGroupType> GetValuesAsActivityGroupTypeList()
        {
            if (!IsTypeListOfActivityGroupType())
            {
                throw new BelridorException(I18NStringKey.R_2006);
            }
            List<ActivityGroupType> activityGroupTypeValues = new System.Collections.Generic.List<ActivityGroupType>();
            if (data.Length > 0)
            {
                string[] actGroupTypeValues = data.Split(',');
                foreach (string actGroupTypeValue in actGroupTypeValues)
                {
                    activityGroupTypeValues.Add((ActivityGroupType)((byte)(Convert.ToInt32(actGroupTypeValue))));
                }
            }
            return activityGroupTypeValues;
        }

        /// <summary>
        /// Empty text defaults to comparing against TemplatePeriod.
        /// </summary>
        public ComparedToType GetValueAsComparedToType()
        {
            if (!IsTypeComparedTo())
            {
                throw new BelridorException(I18NStringKey.R_24521);
            }
            if (data.Length > 0)
            {
                return ((ComparedToType)int.Parse(data));
            }
            else
            {
                return (ComparedToType.TemplatePeriod);
            }
        }

        /// <summary>
        /// Empty text defaults to Energy savings; this shares the exception key used by
        /// GetValueAsComparedToType.
        /// </summary>
        public SavingsByStrategyTypes GetValueAsSavingsByStrategyType()
        {
            if (!IsTypeSavingsByStrategy())
            {
                throw new BelridorException(I18NStringKey.R_24521);
            }
            if (data.Length > 0)
            {
                return ((SavingsByStrategyTypes)(int.Parse(data)));
            }
            else
            {
                return (SavingsByStrategyTypes.Energy);
            }
        }

        /// <summary>
        /// The parsed int is narrowed to byte before the enum cast; empty text defaults to
        /// WEEKDAYS_ONLY.
        /// </summary>
        public WorkHourReportParameterType GetValueAsWorkHourReportParameterType()
        {
            if (!IsWorkHourReportParameterType())
            {
                throw new BelridorException(I18NStringKey.R_27531);
            }
            if (data.Length > 0)
            {
                return (WorkHourReportParameterType)(byte)(int.Parse(data));
            }
            else
            {
                return (WorkHourReportParameterType.WEEKDAYS_ONLY);
            }
        }

        /// <summary>
        /// Parses the same comma-separated unsigned layout as GetValuesAsIds, but is accepted only
        /// for the ListOfSubsystemIDs type.
        /// </summary>
        public List<uint> GetValueAsSubsystemIDs()
        {
            if (!IsSubsystemIDParameterType())
            {
                throw new BelridorException(I18NStringKey.R_2005);
            }
            List<uint> ids = new System.Collections.Generic.List<uint>();
            if (data.Length > 0)
            {
                string[] strIds = data.Split(',');
                foreach (string strId in strIds)
                {
                    ids.Add(Convert.ToUInt32(strId));
                }
            }
            return ids;
        }

        /// <summary>
        /// The text must be XML that DataSet.ReadXml understands; only the first table it yields is
        /// returned, and any further tables are dropped.
        /// </summary>
        public DataTable GetValueAsDataTable()
        {
            if (!parameterType.Equals(ReportFunctionParameterType.DataTableParameterType))
            {
                throw new BelridorException(I18NStringKey.R_2005);
            }

            DataSet ds = new DataSet();
            using (StringReader reader = new StringReader(data))
            {
                ds.ReadXml(reader);
            }

            return ds.Tables[0];
        }

        /// <summary>
        /// Returns null rather than an empty string when no name was given, so callers can test for
        /// null alone.
        /// </summary>
        public string GetValueAsName()
        {
            if (!IsNameParameterType())
            {
                throw new BelridorException(I18NStringKey.R_2005);
            }
            string name = null;
            if (data.Length > 0)
            {
                name = data;
            }
            return name;
        }

        /// <summary>
        /// DATE and TIME_SPAN share this check, so every date, duration and time span accessor
        /// accepts either type.
        /// </summary>
        private bool IsTypeDate()
        {
            if ((parameterType.Equals(ReportFunctionParameterType.Date)) || (parameterType.Equals(ReportFunctionParameterType.TIME_SPAN)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Internal rather than private, so other code in the assembly can test the type before
        /// calling GetValueAsResolution.
        /// </summary>
        internal bool IsTypeResolution()
        {
            if (parameterType.Equals(ReportFunctionParameterType.Resolution))
            {
                return true;
            }
            return false;
        }

        internal bool IsTypeEnergyConsumptionSource()
        {
            if (parameterType.Equals(ReportFunctionParameterType.EnergyConsumptionSource))
            {
                return true;
            }
            return false;
        }

        private bool IsTypeTimeDurationType()
        {
            return parameterType.Equals(ReportFunctionParameterType.TimeDuration);
        }

        private bool IsTypeListOfDomainObjects()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfDomainObjects);
        }

        private bool IsTypeListOfActivityGroupType()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfActivityGroupTypes);
        }

        private bool IsTypeComparedTo()
        {
            return parameterType.Equals(ReportFunctionParameterType.ComparedTo);
        }

        private bool IsTypeSavingsByStrategy()
        {
            return parameterType.Equals(ReportFunctionParameterType.SavingsByStrategyType);
        }

        private bool IsWorkHourReportParameterType()
        {
            return parameterType.Equals(ReportFunctionParameterType.WorkHourReportParameterType);
        }

        private bool IsSubsystemIDParameterType()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfSubsystemIDs);
        }

        private bool IsNameParameterType()
        {
            return parameterType.Equals(ReportFunctionParameterType.Name);
        }

        #endregion Methods
    }
}
