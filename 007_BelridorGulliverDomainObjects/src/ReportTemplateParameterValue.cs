/*
 * Keeps one report template parameter setting as a single text string. Typed SetValue overloads
 * encode dates, ranges, enum codes and id lists into that string, and matching GetValue methods
 * parse it back. Every encoder and decoder first asks the linked ReportFunctionParameterInfo
 * whether the parameter's kind fits and throws a BelridorException if it does not, so that link
 * must be set before any of them is called. Lists are stored as comma-joined integers, date ranges
 * as two or three comma-separated parts in the current ReportingMode's format, and single codes as
 * one number. Instances come from Fetch or the bulk loader, which consult the cache and fill
 * fields from a data reader row, and WriteProperties sends the same columns back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.Occupancy;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// ReportTemplateParameterValue 
    /// </summary>
    public class ReportTemplateParameterValue : ProjectDomainObjectBase
    {
        #region Private data

        /// <summary>
        /// All settings live in this one string, and its shape depends on the parameter kind:
        /// "3,7,12" for an id list, two or three comma-separated parts for date ranges, or a single
        /// integer code.
        /// </summary>
        private string value;
        /// <summary>
        /// Only SetValueInHours sets this to true. GetDateTimePeriod reads it to decide whether the
        /// stored number is a count of hours or a ReportTimePeriod code. Both constructors start it
        /// at false.
        /// </summary>
        private bool timePeriodGivenInHours;

        /// <summary>
        /// Lazy reference to the parameter's declared kind. On an instance made by the protected
        /// constructor it stays null until InitializeFromDatabase fills it with an id and a fetch
        /// delegate.
        /// </summary>
        private ReferenceLazyLoad<UInt32,
            ReferenceInfoObjectType,
            ReportFunctionParameterInfo> parameterInfo;

        #endregion Private Data

        #region Static constructor

        /// <summary>
        /// Runs once for the type and registers a rule for the "Value" property with the business
        /// rule framework. SetPropertyInternal passes that property name to PreValidate before
        /// storing any new text.
        /// </summary>
        static ReportTemplateParameterValue()
        {
            BusinessRules.PricingFactorRange.Create(
                typeof(ReportTemplateParameterValue),
                "Value",
                I18NStrings.PricingFactorNotAValidPositiveNumber);
        }

        #endregion Static constructor

        #region Defaults

        private bool roundEndDateToMostRecentDayBoundary = true;
        private ReportingMode reportingMode = ReportingMode.GulliverReportingMode;

        #endregion Defaults

        #region Constructors/Destructors

        /// <summary>
        /// Used only by FetchInternal, which fills the object from the database straight
        /// afterwards. The parameter info link is left unset here.
        /// </summary>
        protected ReportTemplateParameterValue()
        {
            ObjectType = ObjectType.ReportTemplateParameterValue;
            timePeriodGivenInHours = false;
            roundEndDateToMostRecentDayBoundary = true;
            reportingMode = ReportingMode.GulliverReportingMode;
        }

        /// <summary>
        /// ReportTemplateParameterValue constructor
        /// </summary>
        public ReportTemplateParameterValue(string name, ReportFunctionParameterInfo functionParameter, ReportTemplate belridorParent)
            : base(ObjectType.ReportTemplateParameterValue,
            name,
            belridorParent)
        {
            // Goes through the private setter, so a null functionParameter throws before the value
            // is initialised.
            this.ReportFunctionParameterInfo = functionParameter;
            // Starts empty, which HasValueBeenSet reports as not set and several enum getters map
            // to their defaults.
            this.value = string.Empty;
            this.timePeriodGivenInHours = false;
            this.roundEndDateToMostRecentDayBoundary = true;
        }

        #endregion Constructors/Destructors

        #region Properties

        /// <summary>
        /// value
        /// </summary>
        private string Value
        {
            get
            {
                return this.value;
            }
            // Changes go through SetProperty under the name "Value" instead of writing the field
            // directly. SetPropertyInternal and CancelChanges match on that same key.
            set
            {
                SetProperty("Value", value);
            }
        }

        public bool TimePerdiodGivenInHours
        {
            get
            {
                return this.timePeriodGivenInHours;
            }
        }

        public bool RoundEndDateToMostRecentDayBoundary
        {
            get
            {
                return roundEndDateToMostRecentDayBoundary;
            }
            set
            {
                if (roundEndDateToMostRecentDayBoundary != value)
                {
                    roundEndDateToMostRecentDayBoundary = value;
                }
            }
        }


        /// <summary>
        /// Report function parameter information
        /// </summary>
        public ReportFunctionParameterInfo ReportFunctionParameterInfo
        {
            get
            {
                // Returns null while no reference exists, so any SetValue or GetValue call made in
                // that state fails when it dereferences the result.
                if (parameterInfo == null)
                {
                    return null;
                }
                return (ReportFunctionParameterInfo)parameterInfo.Value;
            }

            private set
            {
                // A null argument is rejected with an exception; it never clears the link.
                if (value == null)
                {
                    throw new BelridorInvalidArgumentException(I18NStrings.ParameterCannotBeNull);
                }

                // The first assignment creates the lazy reference around the given object. Later
                // assignments replace its target only when a different instance is given.
                if (parameterInfo == null)
                {
                    parameterInfo = new ReferenceLazyLoad<UInt32,
                        ReferenceInfoObjectType,
                        ReportFunctionParameterInfo>(value);
                }
                else
                {
                    if (parameterInfo.Value != value)
                    {
                        parameterInfo.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the date format that ReportUtilities.GetDateTimeFormat returns for both writing
        /// and parsing dates. It must therefore hold the same mode when a range is read as when it
        /// was written. Neither InitializeFromDatabase nor WriteProperties touches it, so every
        /// instance begins at the default.
        /// </summary>
        public ReportingMode ReportingMode
        {
            get
            {
                return this.reportingMode;
            }
            set
            {
                if (reportingMode != value)
                {
                    reportingMode = value;
                }
            }
        }

        #endregion Properties

        #region Methods

        #region Public methods

        /// <summary>
        /// SetValue
        /// </summary>
        public void SetValue(string value)
        {
            Value = value;
        }

        public void SetValue(bool value)
        {
            // Stores the bool's text form, with no kind check.
            Value = value.ToString();
        }


        public void SetValue(TimeDurationType timeDurationType)
        {
            // The enum overloads share one pattern: check the declared kind, then store the enum's
            // integer as decimal text. For example, a member with value 2 becomes "2".
            if (ReportFunctionParameterInfo.IsTypeTimeDurationType())
            {
                Value = ((int)timeDurationType).ToString();
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidTimeDurationType);
            }
        }

        public void SetValue(ReportTimePeriod timePeriod)
        {
            if (ReportFunctionParameterInfo.IsTypeDate())
            {
                // Stores the period code as a single integer string with no comma, which
                // IsRelativeDate treats as a relative date.
                Value = ((int)timePeriod).ToString();
                timePeriodGivenInHours = false;
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }
        }

        public void SetValueInHours(int hours)
        {
            if (ReportFunctionParameterInfo.IsTypeDate())
            {
                // Stores the hour count, and the flag set next makes GetDateTimePeriod read it as
                // hours. For example, "24" gives the 24 hours ending now.
                Value = hours.ToString();
                timePeriodGivenInHours = true;
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }
        }


        public void SetValue(ReportResolution resolution)
        {
            if (ReportFunctionParameterInfo.IsTypeResolution())
            {
                Value = ((int)resolution).ToString();
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidResolutionType);
            }
        }

        public void SetValue(DateTime startDate, DateTime endDate)
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDateSecondMethod);
            }

            // Equal dates pass, because only a positive CompareTo result is rejected.
            if (startDate.CompareTo(endDate) > 0)
            {
                throw new BelridorException(I18NStrings.InvalidDateRangeStartDateMustPrecedeEndDate);
            }

            // Both dates use the same format, which GetValueAsStartDate and GetValueAsEndDate
            // later pass to DateTime.ParseExact. The stored result has the shape "start,end".
            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);
            this.Value = string.Format("{0},{1}", startDate.ToString(dateFormat), endDate.ToString(dateFormat));
        }

        public void SetValue(DateTime firstStartDate, DateTime secondStartDate, int numberOfDays)
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDateSecondMethod);
            }
            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);

            // Produces three parts, "first,second,days". GetValueAsFirstStartDate,
            // GetValueAsSecondStartDate and GetValueAsDuration read them back at indexes 0, 1 and
            // 2.
            this.Value = string.Format("{0},{1},{2}",
                firstStartDate.ToString(dateFormat),
                secondStartDate.ToString(dateFormat),
                numberOfDays.ToString());
        }

        public void SetValue<T>(List<T> objectList) where T : IReportable
        {
            // The kind check comes before the null check, so a wrong kind throws even when the
            // list is null.
            if (!ReportFunctionParameterInfo.IsTypeListOfDomainObjects())
            {
                throw new BelridorException(I18NStrings.InvalidListOfDomainObjects);
            }

            // A null list returns without touching the stored text, so the previous setting stays.
            // An empty list instead stores an empty string.
            if (objectList == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            foreach (T obj in objectList)
            {
                // The cast always succeeds for a non-null element because of the IReportable
                // constraint. A null element makes the Id access throw.
                IReportable reportObj = obj as IReportable;

                sb.Append(reportObj.Id.ToString() + ",");
            }
            // Each id is appended with a trailing comma, so the last comma is cut off here. For
            // example, ids 3 and 7 build "3,7," and end as "3,7".
            if (objectList.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            Value = sb.ToString();
        }

        /// <summary>
        /// Same encoding as the generic overload but taking raw ids; GetValuesAsIds reverses it.
        /// </summary>
        public void SetValue(List<UInt32> idList)
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfDomainObjects())
            {
                throw new BelridorException(I18NStrings.InvalidListOfDomainObjects);
            }

            if (idList == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();


            foreach (UInt32 id in idList)
            {

                sb.Append(id.ToString() + ",");
            }

            if (idList.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            Value = sb.ToString();
        }
        public void SetValue(List<ActivityGroupType> activityGroupList)
        {

            if (!ReportFunctionParameterInfo.IsTypeListOfActivityGroup())
            {
                throw new BelridorException(I18NStrings.InvalidTypeActivityGroups);
            }
            if (activityGroupList == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();


            foreach (ActivityGroupType activityGroup in activityGroupList)
            {
                // Convert.ToInt32 takes the enum's underlying value, matching the Convert.ToInt32
                // parse in GetValuesAsActivityGroupList.
                sb.Append(Convert.ToInt32(activityGroup).ToString() + ",");
            }

            if (activityGroupList.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            Value = sb.ToString();

        }
        #region Alerts
        public void SetValue(List<AlertStatus> alertStatusGroupList)
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfAlertStatusFilter())
            {
                throw new BelridorException(I18NStrings.InvalidTypeAlertStatusFilter);
            }
            if (alertStatusGroupList == null)
            {
                return;
            }

            StringBuilder sb;
            // The helper converts each member with Convert.ToUInt32, so a member whose underlying
            // value is negative would throw OverflowException.
            sb = GetCommaSeparatedValues(alertStatusGroupList);

            Value = sb.ToString();


        }

        public void SetValue(List<AlertTypes> alertTypesGroupList)
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfAlertTypesFilter())
            {
                throw new BelridorException(I18NStrings.InvalidTypeAlertTypesFilter);
            }
            if (alertTypesGroupList == null)
            {
                return;
            }

            StringBuilder sb;
            sb = GetCommaSeparatedValues(alertTypesGroupList);

            Value = sb.ToString();


        }
        /// <summary>
        /// Encoded like the activity group list and read back by GetValuesAsDeviceStatusList.
        /// </summary>
        public void SetValue(List<DeviceStatus> deviceStatusList)
        {

            if (!ReportFunctionParameterInfo.IsTypeListOfDeviceStatus())
            {
                throw new BelridorException(I18NStrings.InvalidTypeDeviceStatus);
            }
            if (deviceStatusList == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();


            foreach (DeviceStatus deviceStatus in deviceStatusList)
            {
                sb.Append(Convert.ToInt32(deviceStatus).ToString() + ",");
            }

            if (deviceStatusList.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            Value = sb.ToString();

        }
        public void SetValue(List<SensorStatus> sensorStatusList)
        {

            if (!ReportFunctionParameterInfo.IsTypeListOfSensorStatus())
            {
                throw new BelridorException(I18NStrings.InvalidTypeSensorStatus);
            }
            if (sensorStatusList == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();


            foreach (SensorStatus sensorStatus in sensorStatusList)
            {
                sb.Append(Convert.ToInt32(sensorStatus).ToString() + ",");
            }

            if (sensorStatusList.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            Value = sb.ToString();
        }
        #endregion

        public void SetValue(ComparedToType comparedToType)
        {
            if (ReportFunctionParameterInfo.IsTypeComparedTo())
            {
                Value = ((int)comparedToType).ToString();
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidComparedToReportType);
            }
        }

        public void SetValue(SavingsByStrategyTypes strategies)
        {
            if (ReportFunctionParameterInfo.IsTypeSavingsByStrategy())
            {
                // The enum is cast to UInt16 before formatting; GetValueAsSavingsByStrategyTypes
                // parses the text with int.Parse.
                Value = ((UInt16)strategies).ToString();
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidTypeSavingsByStrategiesReportType);
            }
        }

        public void SetValue(WorkHourReportParameterType workHourReportParameterType)
        {
            if (ReportFunctionParameterInfo.IsWorkHoursReportParameterType())
            {
                // Unlike the other enum overloads, this stores the result of the enum's ToString
                // and not its integer.
                Value = workHourReportParameterType.ToString();
            }
            else
            {
                throw new BelridorException(I18NStrings.InvalidTypeProductDetailCompareByReportType);
            }
        }

        /// <summary>
        /// Obtain the value as a time duration.
        /// </summary>
        /// <returns>
        /// Object of type TimeDurationType</returns>
        public TimeDurationType GetValueAsTimeDurationType()
        {
            if (!ReportFunctionParameterInfo.IsTypeTimeDurationType())
            {
                throw new BelridorException(I18NStrings.InvalidTimeDurationType);
            }

            // An empty value maps to 0 instead of throwing. Any other text must parse as an int,
            // or int.Parse throws FormatException.
            if (value.Length > 0)
            {
                return (TimeDurationType)int.Parse(value);
            }
            else
            {
                return 0;
            }
        }

        public List<uint> GetValuesAsIds()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfDomainObjects())
            {
                throw new BelridorException(I18NStrings.InvalidListOfDomainObjects);
            }

            List<UInt32> ids = new List<uint>();

            // An empty value yields an empty list. Otherwise each comma-separated part must parse
            // as UInt32, so "3,7" gives [3, 7], while an empty or non-numeric part makes
            // Convert.ToUInt32 throw.
            if (this.value.Length > 0)
            {
                string[] strIds = this.Value.Split(new char[] { ',' });
                foreach (string strId in strIds)
                {
                    ids.Add(Convert.ToUInt32(strId));
                }
            }
            return ids;
        }

        /// <summary>
        /// Obtain the value as the EnergyConsumptionSource
        /// </summary>
        /// <returns>EnergyConsumptionSource</returns>
        public EnergyConsumptionSource GetValueAsEnergyConsumptionSource()
        {
            if (!ReportFunctionParameterInfo.IsTypeEnergyConsumptionSource())
            {
                throw new BelridorException(I18NStrings.InvalidEnergyConsumptionSourceType);
            }

            // There is no empty-value default here: an unset value makes int.Parse throw.
            return (EnergyConsumptionSource)int.Parse(this.Value);
        }

        /// <summary>
        /// Obtain the value as the resolution.
        /// </summary>
        /// <returns>
        /// Object of type ReportResolution
        /// </returns>
        public ReportResolution GetValueAsResolution()
        {
            if (!ReportFunctionParameterInfo.IsTypeResolution())
            {
                throw new BelridorException(I18NStrings.InvalidResolutionType);
            }
            if (value.Length > 0)
            {
                return (ReportResolution)int.Parse(value);
            }
            else
            {
                // An empty value falls back to ReportResolution.Yearly.
                return ReportResolution.Yearly;
            }
        }

        /// <summary>
        /// Obtain the value as a start date.  (Throws an exception when either not of type date or if the
        /// value is only a date.)
        /// </summary>
        /// <returns>
        /// </returns>
        public DateTime GetValueAsStartDate()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            // A value without a comma is a single relative code or hour count, not a range, so it
            // is rejected.
            if (!Value.Contains(","))
            {
                throw new BelridorException(I18NStrings.InvalidParameterTypeForGetStartDate);
            }

            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);
            // Takes the part before the first comma and parses it with the format of the current
            // ReportingMode. The null provider means the current culture is used.
            return DateTime.ParseExact(Value.Split(new Char[] { ',' })[0], dateFormat, null);
        }

        public DateTime GetValueAsEndDate()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            if (!Value.Contains(","))
            {
                throw new BelridorException(I18NStrings.InvalidParameterTypeForGetStartDate);
            }

            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);
            // Takes the part at index 1. On a three-part value that part is the second start date.
            return DateTime.ParseExact(Value.Split(new Char[] { ',' })[1], dateFormat, null);
        }

        /// <summary>
        /// Obtain the value as the start date for a duration.  (Throws an exception when either not of type date or if the
        /// value is only a date.)
        /// </summary>
        /// <returns>
        /// </returns>
        public DateTime GetValueAsFirstStartDate()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            if (!Value.Contains(","))
            {
                throw new BelridorException(I18NStrings.InvalidDateForDateRange);
            }

            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);
            // Reads the same part as GetValueAsStartDate; the two differ only in the message used
            // when no comma is present.
            return DateTime.ParseExact(Value.Split(new Char[] { ',' })[0], dateFormat, null);
        }

        /// <summary>
        /// Obtain the value as the start date for a duration.  (Throws an exception when either not of type date or if the
        /// value is only a date.)
        /// </summary>
        /// <returns>
        /// </returns>
        public DateTime GetValueAsSecondStartDate()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            if (!Value.Contains(","))
            {
                throw new BelridorException(I18NStrings.InvalidDateForDateRange);
            }

            string dateFormat = ReportUtilities.GetDateTimeFormat(ReportingMode);
            return DateTime.ParseExact(Value.Split(new Char[] { ',' })[1], dateFormat, null);
        }

        public int GetValueAsDuration()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            if (!Value.Contains(","))
            {
                throw new BelridorException(I18NStrings.InvalidDateForDateRange);
            }
            // Reads the third part, so a two-part range passes the comma check but fails here with
            // IndexOutOfRangeException.
            return int.Parse(Value.Split(new Char[] { ',' })[2]);
        }

        public TimeSpan GetValueAsTimeSpan()
        {
            if (!ReportFunctionParameterInfo.IsTypeDate())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            // An empty value gives a zero TimeSpan.
            if (string.IsNullOrEmpty(Value))
            {
                return new TimeSpan();
            }

            // The stored number counts days here, so "3" gives a span of 3 days.
            return new TimeSpan(int.Parse(Value), 0, 0, 0);

        }

        public ReportTimePeriod GetValueAsTimePeriod()
        {
            if (!ReportFunctionParameterInfo.IsTypeTimePeriod())
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }
            // There is no empty check: an unset value makes int.Parse throw.
            return (ReportTimePeriod)int.Parse(Value);
        }

        public DatePeriod GetDateTimePeriod()
        {
            // Compares ParameterType directly against TimePeriod instead of using an IsType
            // helper.
            if (ReportFunctionParameterInfo.ParameterType != ReportFunctionParameterType.TimePeriod)
            {
                throw new BelridorException(I18NStrings.InvalidDate);
            }

            if (string.IsNullOrEmpty(Value))
            {
                throw new BelridorException("Value not set for TimePeriod, Incorrect Usage");
            }

            // A code stored by SetValue(ReportTimePeriod) is turned into dates only when it is
            // relative; a fixed code throws.
            if (!this.timePeriodGivenInHours)
            {
                ReportTimePeriod timePeriod = (ReportTimePeriod)int.Parse(Value);

                if (timePeriod.IsRelative())
                {
                    return timePeriod.GetDateTimePeriod();
                }
                else
                {
                    throw new BelridorException("Incorrect Usage of the TimePeriod parameter");
                }
            }
            else
            {
                // Hours mode measures back from the current local time. For example, "6" read at
                // 14:00 gives 08:00 to 14:00, so two calls can return different periods.
                DateTime endDate = DateTime.Now;
                return DatePeriod.NewPeriod(endDate.Subtract(new TimeSpan(int.Parse(Value), 0, 0)), endDate);
            }
        }


        /// <summary>
        /// Returns the raw text without any kind check.
        /// </summary>
        public string GetValueAsString()
        {
            return Value;
        }

        public List<ActivityGroupType> GetValuesAsActivityGroupList()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfActivityGroup())
            {
                throw new BelridorException(I18NStrings.InvalidTypeActivityGroups);
            }

            List<ActivityGroupType> activityGroupList = new List<ActivityGroupType>();

            // Same parsing pattern as GetValuesAsIds: empty text gives an empty list, each part
            // goes through Convert.ToInt32 and is cast to the enum, and a non-numeric part throws.
            if (value.Length > 0)
            {
                string[] strActivityGroups = this.Value.Split(new char[] { ',' });
                foreach (string strActivityGroup in strActivityGroups)
                {
                    activityGroupList.Add((ActivityGroupType)Convert.ToInt32(strActivityGroup));
                }
            }
            return activityGroupList;
        }
        #region Alerts
        /// <summary>
        /// Reverses the Convert.ToUInt32 encoding of SetValue(List&lt;AlertStatus&gt;) by parsing
        /// each part as Int32 and casting.
        /// </summary>
        public List<AlertStatus> GetValuesAsAlertStatusGroupList()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfAlertStatusFilter())
            {
                throw new BelridorException(I18NStrings.InvalidTypeAlertStatusFilter);
            }

            List<AlertStatus> alertStatusGroupList = new List<AlertStatus>();

            if (value.Length > 0)
            {
                string[] strAlertStatus = this.Value.Split(new char[] { ',' });
                foreach (string strAlertStatusValue in strAlertStatus)
                {
                    alertStatusGroupList.Add((AlertStatus)Convert.ToInt32(strAlertStatusValue));
                }
            }
            return alertStatusGroupList;
        }

        public List<AlertTypes> GetValuesAsAlertTypesGroupList()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfAlertTypesFilter())
            {
                throw new BelridorException(I18NStrings.InvalidTypeAlertTypesFilter);
            }

            List<AlertTypes> alertTypeGroupList = new List<AlertTypes>();

            if (value.Length > 0)
            {
                string[] strAlertType = this.Value.Split(new char[] { ',' });
                foreach (string strAlertTypeValue in strAlertType)
                {
                    alertTypeGroupList.Add((AlertTypes)Convert.ToInt32(strAlertTypeValue));
                }
            }
            return alertTypeGroupList;
        }

        public List<DeviceStatus> GetValuesAsDeviceStatusList()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfDeviceStatus())
            {
                throw new BelridorException(I18NStrings.InvalidTypeDeviceStatus);
            }

            List<DeviceStatus> deviceStatusList = new List<DeviceStatus>();

            if (value.Length > 0)
            {
                string[] strDeviceStatus = this.Value.Split(new char[] { ',' });
                foreach (string strDeviceStatusValue in strDeviceStatus)
                {
                    deviceStatusList.Add((DeviceStatus)Convert.ToInt32(strDeviceStatusValue));
                }
            }
            return deviceStatusList;
        }

        /// <summary>
        /// Failing the kind check raises the device status message, the same one used by
        /// GetValuesAsDeviceStatusList.
        /// </summary>
        public List<DaliEmergencyTestType> GetValuesAsDaliEmergencyTestTypeList()
        {
            if (!this.ReportFunctionParameterInfo.IsTypeListOfDaliEmergencyTestType())
            {
                throw new BelridorException(I18NStrings.InvalidTypeDeviceStatus);
            }

            var testTypeList = new List<DaliEmergencyTestType>();

            if (this.value.Length > 0)
            {
                var strDaliEmergencyTestStatus = this.Value.Split(',');
                foreach (var strDaliEmergencyTestStatusValue in strDaliEmergencyTestStatus)
                {
                    testTypeList.Add((DaliEmergencyTestType)Convert.ToInt32(strDaliEmergencyTestStatusValue));
                }
            }

            return testTypeList;
        }

        public List<DaliEmergencyTestStatus> GetValuesAsDaliEmergencyTestStatusList()
        {
            if (!this.ReportFunctionParameterInfo.IsTypeListOfDaliEmergencyTestStatus())
            {
                throw new BelridorException(I18NStrings.InvalidTypeDeviceStatus);
            }

            var testStatusList = new List<DaliEmergencyTestStatus>();

            if (this.value.Length > 0)
            {
                var strDaliEmergencyTestStatus = this.Value.Split(',');
                foreach (var strDaliEmergencyTestStatusValue in strDaliEmergencyTestStatus)
                {
                    testStatusList.Add((DaliEmergencyTestStatus)Convert.ToInt32(strDaliEmergencyTestStatusValue));
                }
            }

            return testStatusList;
        }

        public List<SensorStatus> GetValuesAsSensorStatusList()
        {
            if (!ReportFunctionParameterInfo.IsTypeListOfSensorStatus())
            {
                throw new BelridorException(I18NStrings.InvalidTypeSensorStatus);
            }

            List<SensorStatus> sensorStatusList = new List<SensorStatus>();

            if (value.Length > 0)
            {
                string[] strSensorStatus = this.Value.Split(new char[] { ',' });
                foreach (string strSensorStatusValue in strSensorStatus)
                {
                    sensorStatusList.Add((SensorStatus)Convert.ToInt32(strSensorStatusValue));
                }
            }
            return sensorStatusList;
        }
        #endregion
        public override void CancelChanges()
        {
            // Walks the saved entries of the base class's propertyDictionary; only "Value" and
            // "IsDirty" keys are handled.
            foreach (string key in this.propertyDictionary.Keys)
            {
                switch (key)
                {
                    case "Value":
                        // Restores the saved text through the Value setter, so the change passes
                        // through SetProperty like any other edit.
                        this.Value = this.propertyDictionary[key].ToString();
                        break;

                    case "IsDirty":
                        bool isDirty = (bool)this.propertyDictionary[key];
                        // When the saved flag is false the object is marked old again; a saved
                        // true changes nothing here.
                        if (isDirty == false)
                        {
                            this.MarkOld();
                        }
                        break;

                    default:
                        // Any other key throws NotSupportedException, so tracking a new property
                        // needs a case here.
                        throw new NotSupportedException();
                }
            }
        }

        public ComparedToType GetValueAsComparedToType()
        {
            if (!ReportFunctionParameterInfo.IsTypeComparedTo())
            {
                throw new BelridorException(I18NStrings.InvalidComparedToReportType);
            }
            // An empty value defaults to ComparedToType.LastPeriod.
            if (value.Length > 0)
            {
                return (ComparedToType)int.Parse(value);
            }
            else
            {
                return ComparedToType.LastPeriod;
            }
        }

        public SavingsByStrategyTypes GetValueAsSavingsByStrategyTypes()
        {
            if (!ReportFunctionParameterInfo.IsTypeSavingsByStrategy())
            {
                throw new BelridorException(I18NStrings.InvalidComparedToReportType);
            }
            if (value.Length > 0)
            {
                return (SavingsByStrategyTypes)int.Parse(value);
            }
            else
            {
                // An empty value defaults to SavingsByStrategyTypes.All.
                return SavingsByStrategyTypes.All;
            }
        }

        public WorkHourReportParameterType GetValueAsWorkHourReportParameterType()
        {
            if (!ReportFunctionParameterInfo.IsWorkHoursReportParameterType())
            {
                throw new BelridorException(I18NStrings.InvalidTypeProductDetailCompareByReportType);
            }
            if (value.Length > 0)
            {
                // Parses either a member name or its number. An empty value
                // defaults to ByLightLevel.
                return (WorkHourReportParameterType)Enum.Parse(typeof(WorkHourReportParameterType), value);
            }
            else
            {
                return WorkHourReportParameterType.ByLightLevel;
            }
        }

        public bool HasValueBeenSet()
        {
            // True for any non-empty text, whatever the parameter kind.
            return !string.IsNullOrEmpty(Value);
        }

        /// <summary>
        /// Checks to see if the timeperiod is a Relative date.
        /// </summary>
        /// <returns>
        /// True or False
        /// </returns>
        /// 
        public bool IsRelativeDate()
        {
            // A relative date is a non-empty, date-kind value with no comma: a single number from
            // SetValue(ReportTimePeriod) or SetValueInHours. Ranges always contain a comma.
            return (ReportFunctionParameterInfo.IsTypeDate() &&
                (!Value.Contains(",")) &&
                (!string.IsNullOrEmpty(Value)));
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Shared by the alert list setters, so it takes a non-generic IList that accepts any enum
        /// list. It converts each item with Convert.ToUInt32 and trims the trailing comma, so
        /// members 1 and 4 give "1,4". An empty list gives an empty builder.
        /// </summary>
        private StringBuilder GetCommaSeparatedValues(IList listOfItems)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Object item in listOfItems)
            {
                sb.Append(Convert.ToUInt32(item).ToString() + ",");
            }

            if (listOfItems.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            return sb;
        }

        #endregion Private methods

        #endregion Methods

        #region Traits
        
        /// <summary>
        /// Create a new ReportTemplateParameterValue object
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="belridorParent">Parent project</param>
        /// <returns>Newly created ReportTemplateParameterValue object</returns>
        internal static ReportTemplateParameterValue Create(
            string name,
            ReportFunctionParameterInfo functionParameter,
            ReportTemplate belridorParent)
        {
            ReportTemplateParameterValue reportTemplateParameterValue;
            // A null parent is rejected before construction.
            if (belridorParent != null)
            {
                reportTemplateParameterValue = new ReportTemplateParameterValue(
                    name,
                    functionParameter,
                    belridorParent);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStrings.NullParent);
            }
            return reportTemplateParameterValue;
        }

        /// <summary>
        /// Fetch a ReportTemplateParameterValue object by its id
        /// </summary>
        /// <param name="id">The id of the requested object</param>
        /// <returns>
        /// Requested project object if found, otherwise return null
        /// </returns>
        public static new ReportTemplateParameterValue Fetch(uint id)
        {
            // Passing a null reader makes FetchInternal load the row itself through DBFetch.
            return FetchInternal(id, null);
        }

        private static ReportTemplateParameterValue FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids that DeleteManager holds return null without touching the cache or the database.
            if (DeleteManager.IsContained(ObjectType.ReportTemplateParameterValue, id))
            {
                return null;
            }

            ICache cache = Cache.GetCache();

            ReportTemplateParameterValue reportTemplateParameterValue =
                cache.Get(ObjectType.ReportTemplateParameterValue,
                    Convert.ToUInt32(id)) as ReportTemplateParameterValue;

            // On a cache miss a blank object is built and filled either by its own query or from
            // the caller's current reader row. Both paths reach InitializeFromDatabase when a row
            // exists, and that adds the object to the cache.
            if (reportTemplateParameterValue == null)
            {
                reportTemplateParameterValue = new ReportTemplateParameterValue();
                if (reader == null)
                {
                    reportTemplateParameterValue.DBFetch(id);
                } else
                {
                    reportTemplateParameterValue.InitializeFromDatabase(reader);
                }
            }
            // Cached and newly loaded objects both pass through ValidateAndReturn before being
            // handed out.
            return ReportTemplateParameterValue.ValidateAndReturn(reportTemplateParameterValue);
        }

        /// <summary>
        /// Load a ReportTemplateParameterValue object from the database by its id
        /// </summary>
        /// <param name="id">The id of the object to fetch</param>
        protected void DBFetch(uint id)
        {
            // Runs the sel_ReportParameterValue procedure with the id as its only parameter.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ReportParameterValue"))
            {
                provider.Add("@InpParameterValueID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // If no row comes back, the object stays as the protected constructor left it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal static ReportTemplateParameterValue CreateNewIfNotInCacheElseReturnCachedVersion(
            IBelridorDataReader reader)
        {
            // Reads the id from the reader's current row, so the caller must already have advanced
            // the reader with Read.
            uint parameterValueId = (uint)reader.GetUInt32("ParameterValueID");

            // Passing the reader lets a cache miss be filled from this row instead of a fresh
            // query.
            return ReportTemplateParameterValue.FetchInternal(parameterValueId, reader);
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStrings.Param1CannotBeNull, "reader");
            }

            // Reads every row of every result set. An id already in the cache is not reloaded,
            // because FetchInternal returns the cached object.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// This function sets the passed property with the passed value.
        /// </summary>
        /// <param name="propertyName">
        /// Property name</param>
        /// <param name="propertyValue">Property
        /// value</param>
        /// <returns>
        /// Returns old value of the property.
        /// </returns>
        /// 
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // The rule manager sees every proposed change, for Value and for base properties
            // alike, before anything is stored.
            BusinessRuleManager.GetInstance().PreValidate(
                GetType(),
                this,
                propertyName,
                propertyValue);

            object oldValue;

            if (propertyName == "Value")
            {
                // The old text is returned even when nothing changes.
                oldValue = value;

                // The comparison ignores case, so text that differs only in letter case is not
                // stored and raises no change. A null propertyValue throws from ToString.
                if (string.Compare(value, propertyValue.ToString(), true) != 0)
                {
                    value = propertyValue.ToString();
                    RaisePropertyChangeAndMarkDirty(propertyName);
                }
            }
            else
            {
                // Other property names go to the base class, which returns their old value.
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldValue;
        }

        #endregion Traits

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled from the row and are turned back on
            // after MarkOld.
            this.SuppressEvent = true;

            id = (uint)reader.GetUInt32("ParameterValueID");
            uint whereUsedId = (uint)reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = (int)reader.GetInt32("SortOrder");
            this.name = reader.GetString("Name");

            UInt32 featureAttributeValueID =
                (UInt32)reader.GetUInt32("ParameterID");

            uint parentId =
                (uint)reader.GetUInt32("TemplateID");
            // Parent and parameter info are stored as ids with fetch delegates, so the referenced
            // objects are loaded only when first used.
            this.SetParent(
                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, ReportTemplate.Fetch));

            parameterInfo = new ReferenceLazyLoad<UInt32,
                ReferenceInfoObjectType,
                ReportFunctionParameterInfo>(
                featureAttributeValueID,
                ReportFunctionParameterInfo.Fetch);

            // The stored text is assigned directly, not through the Value setter, so loading
            // raises no change and runs no business rule.
            this.value = reader.GetString("ParameterValue");

            // Marks the freshly loaded object as clean before it is cached.
            MarkOld();
            SuppressEvent = false;

            // Adding to the cache here is what lets later FetchInternal calls for this id return
            // this instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Holds no child objects, so there is nothing to delete below it.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted object writes only its Id.
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("Name", Name);
                // Reads through the lazy reference, which can trigger a fetch of the parameter
                // info.
                writer.Write("ParameterID", parameterInfo.Value.Id);
                writer.Write("TemplateID", BelridorParent.Id);
                writer.Write("ParameterValue", Value);

                // DesignRevision is always written as 1, not taken from the object.
                UInt16 DesignRevision = 1;
                writer.Write("DesignRevision", DesignRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
            }
        }
    }
}
