/*
 * Describes one parameter of a report function and classifies its kind through a set of IsType
 * predicates over the parameterType field. Instances are shared through the reference cache.
 * CreateNew builds one from the reader row a caller is already walking, as ReportFunctionInfo does
 * while listing parameters, while Fetch runs its own query by id. Both check the cache first, so a
 * given id yields one object no matter which path created it.
 */
using System;

using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ReportFunctionParameterInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Private so that every instance goes through CreateNew or Fetch and ends up in the cache.
        /// </summary>
        private ReportFunctionParameterInfo() : base(ReferenceInfoObjectType.ReportFunctionParameterInfo) { }

        ReportFunctionParameterType parameterType;
        public ReportFunctionParameterType ParameterType { get { return parameterType; } }


        /// <summary>
        /// Reads the id, the description key and the parameter type from the current row; the type
        /// column is cast straight to the enum.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("ReportFunctionParameterInfoID");
            this.DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            this.parameterType = (ReportFunctionParameterType)reader.GetNotNullInt32("ParameterType");
        }


        /// <summary>
        /// Uses the reader's current row and never calls Read, so the caller owns iteration. On a
        /// cache hit the row's other columns are ignored and the cached object is returned
        /// unchanged; on a miss the row is parsed and the new object is cached without a validity
        /// check.
        /// </summary>
        public static ReportFunctionParameterInfo CreateNew(IBelridorDataReader reader)
        {
            ReportFunctionParameterInfo parameterInfo =
                (ReportFunctionParameterInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ReportFunctionParameterInfo, reader.GetNotNullUInt32("ReportFunctionParameterInfoId"));

            if (parameterInfo == null)
            {
                parameterInfo = new ReportFunctionParameterInfo();
                parameterInfo.InitializeFromDatabase(reader);

                ReferenceInfoObjectCache.GetCache().Cache.Add(parameterInfo);
            }
            return parameterInfo;
        }

        /// <summary>
        /// Fecth object from database.
        /// </summary>
        /// <param name="id"></param>
        public static ReportFunctionParameterInfo Fetch(uint id)
        {
            ReportFunctionParameterInfo parameterInfo =
                (ReportFunctionParameterInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ReportFunctionParameterInfo, id);

            // Same pattern as ReportFunctionInfo.Fetch: a miss triggers a query, and an object
            // without a valid id is returned as null and left out of the cache.
            if (parameterInfo == null)
            {
                parameterInfo = new ReportFunctionParameterInfo();
                parameterInfo.DBFetch(id);
                if (!parameterInfo.HasValidId)
                    parameterInfo = null;
                else
                    ReferenceInfoObjectCache.GetCache().Cache.Add(parameterInfo);
            }
            return parameterInfo;
        }

        /// <summary>
        /// Fecth object from database. This is only for internal use.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ReportFunctionParameterInfo", true))
            {
                provider.Add("@InpReportFunctnParameterInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // At most the first row is used; if there is none, InitializeFromDatabase does not
                // run.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Date and DateRange both count as dates, so a DateRange parameter answers true here and
        /// in IsTypeTimePeriod.
        /// </summary>
        public bool IsTypeDate()
        {

            switch (parameterType)
            {
                case ReportFunctionParameterType.DateRange:
                case ReportFunctionParameterType.Date:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only DateRange is a time period; a plain Date is not.
        /// </summary>
        public bool IsTypeTimePeriod()
        {
            switch (parameterType)
            {
                case ReportFunctionParameterType.DateRange:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Resolution is the only type matched; unlike the date checks it overlaps with no other
        /// predicate.
        /// </summary>
        public bool IsTypeResolution()
        {
            switch (parameterType)
            {
                case ReportFunctionParameterType.Resolution:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each predicate from here on tests parameterType against a single enum value with Equals,
        /// so unlike IsTypeDate none of them covers more than one type.
        /// </summary>
        public bool IsTypeListOfDomainObjects()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfDomainObjects);
        }

        public bool IsTypeEnergyConsumptionSource()
        {
            return parameterType.Equals(ReportFunctionParameterType.EnergyConsumptionSource);
        }

        public bool IsTypeListOfActivityGroup()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfActivityGroupTypes);
        }

        public bool IsTypeListOfAlertStatusFilter()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfAlertStatus);
        }

        public bool IsTypeListOfAlertTypesFilter()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfAlertTypes);
        }

        public bool IsTypeListOfDeviceStatus()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfDeviceStatus);
        }

        public bool IsTypeListOfDaliEmergencyTestType()
        {
            return parameterType.Equals(ReportFunctionParameterType.DALIEmergencyTestType);
        }

        public bool IsTypeListOfDaliEmergencyTestStatus()
        {
            return parameterType.Equals(ReportFunctionParameterType.DALIEmergencyTestStatus);
        }

        public bool IsTypeListOfSensorStatus()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfSensorStatus);
        }

        public bool IsTypeTimeDurationType()
        {
            return parameterType.Equals(ReportFunctionParameterType.TimeDuration);
        }

        public bool IsTypeComparedTo()
        {
            return parameterType.Equals(ReportFunctionParameterType.ComparedTo);
        }

        public bool IsTypeSavingsByStrategy()
        {
            return parameterType.Equals(ReportFunctionParameterType.SavingsByStrategyType);
        }

        /// <summary>
        /// Tests the WorkHourReportParameterType parameter type, the kind of a work-hour report value.
        /// </summary>
        public bool IsWorkHoursReportParameterType()
        {
            return parameterType.Equals(ReportFunctionParameterType.WorkHourReportParameterType);
        }

        public bool IsSubsystemIDParameterType()
        {
            return parameterType.Equals(ReportFunctionParameterType.ListOfSubsystemIDs);
        }

    }
}
