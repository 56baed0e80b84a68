/*
 * Keeps the programming criteria that belong to one RentableSpace. The instance members create
 * criteria through RentableSpaceProgrammingCriteria.Create and append or insert them. Fetch
 * reloads the owner and then reads its criteria rows from the project database. The static members
 * give a whole list default start times, either spread across a fixed span or split between
 * sunrise-relative and sunset-relative offsets, and they propose the next start time or offset
 * from the previous criteria. Times use the scale bounded by MAX_MINS_PER_DAY, and a start time
 * equal to a TimeFunction value marks a criteria as sun-relative rather than a clock time.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Container class that represents the collection of RentableSpaceProgrammingCriteria objects 
    /// contained by the RentableSpace object to which it belongs.
    /// </summary>
    /// <Remarks>Class added as part of Rentable space programming criteria feature</Remarks>
    public class RentableSpaceProgrammingCriteriaList : DomainObjectListBase<RentableSpaceProgrammingCriteria, RentableSpace>
    {
        public static readonly int MAX_PROGRAMMING_CRITERIA_FOR_PROGRAMMING_TYPE = 9;
        
        /// <summary>
        /// Both fixed defaults use the same scale as MAX_MINS_PER_DAY, and
        /// SetProgrammingCriteriaListDefaultsFixed divides the 600 gap between them among the
        /// criteria.
        /// </summary>
        public static readonly int DEFAULT_FIXED_START_TIME = 480;
        
        public static readonly int DEFAULT_FIXED_END_TIME = 1080;
        
        /// <summary>
        /// Used as the step to the next fixed start time and as the gap between consecutive sunrise
        /// or sunset offsets.
        /// </summary>
        public static readonly int DEFAULT_TIME_OFFSET = 60;
        
        public static readonly int MAX_MINS_PER_DAY = 1440;

        #pragma warning disable CS1591
        public RentableSpaceProgrammingCriteriaList(RentableSpace parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = "RSProgrammingCriteria";
        }

        #region Public Methods

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Creates a new entity of RentableSpaceProgrammingCriteria & adds it to the collection.
        /// </summary>
        /// <returns>RentableSpaceProgrammingCriteria</returns>
        // -----------------------------------------------------------------------------
        public override RentableSpaceProgrammingCriteria AddNew()
        {
            // Unlike AddNew(string), the name comes from GetNextObjectName, and the item is
            // created with this list's owner before it is appended.
            RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.Create(GetNextObjectName(3), this.OwnerOfTheList);
            base.Add(item);
            return item;
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Creates a new entity of RentableSpaceProgrammingCriteria & adds it to the collection.
        /// </summary>
        /// <param name="name">Name of the new entity.</param>
        /// <returns>RentableSpaceProgrammingCriteria</returns>
        // -----------------------------------------------------------------------------
        public override RentableSpaceProgrammingCriteria AddNew(string name)
        {
            RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.Create(name, this.OwnerOfTheList);
            base.Add(item);
            return item;
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Creates a new entity of RentableSpaceProgrammingCriteria & adds it to the collection.
        /// </summary>
        /// <param name="presenceDetectionProgrammingType">PresenceDetectionProgrammingType.</param>
        /// <returns>RentableSpaceProgrammingCriteria</returns>
        // -----------------------------------------------------------------------------
        public RentableSpaceProgrammingCriteria AddNew(PresenceDetectionProgrammingType presenceDetectionProgrammingType)
        {
            // Named like AddNew(), but the new criteria is created with the given
            // presence-detection programming type.
            RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.Create(GetNextObjectName(3), this.OwnerOfTheList,presenceDetectionProgrammingType);
            base.Add(item);
            return item;
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Override to cleanup the child entities when entity is removed from the collection
        /// </summary>
        /// <param name="item">RentableSpaceProgrammingCriteria</param>
        /// <param name="suppressListchangedEvent">Bool</param>
        // -----------------------------------------------------------------------------
        protected override void OnItemRemoved(RentableSpaceProgrammingCriteria item, bool suppressListchangedEvent)
        {
            base.OnItemRemoved(item, suppressListchangedEvent);
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Inserts new entity of RentableSpaceProgrammingCriteria at the given location & adds it to 
        /// the collection.
        /// </summary>
        /// <param name="index">Index with in the collection where the new entity should be added.</param>
        /// <returns>RentableSpaceProgrammingCriteria</returns>
        // -----------------------------------------------------------------------------
        public override RentableSpaceProgrammingCriteria InsertNew(int index)
        {
            RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.Create(GetNextObjectName(3), this.OwnerOfTheList);
            // Named like AddNew(), but the item goes in at index instead of at the end.
            base.Insert(index, item);
            return item;
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Inserts new entity of RentableSpaceProgrammingCriteria at the given location & adds it to 
        /// the collection.
        /// </summary>
        /// <param name="index">Index with in the collection where the new entity should be added.</param>
        /// <param name="name">Name of the new entity.</param>
        /// <returns>RentableSpaceProgrammingCriteria</returns>
        // -----------------------------------------------------------------------------
        public override RentableSpaceProgrammingCriteria InsertNew(int index, string name)
        {
            RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.Create(name, this.OwnerOfTheList);
            base.Insert(index, item);
            return item;
        }

        // -----------------------------------------------------------------------------
        /// <summary>
        /// Loads the collection based on its parent entity
        /// </summary>
        // -----------------------------------------------------------------------------
        public override void Fetch()
        {
            // The owner's Id is needed both to reload the owner and as the query's parent key, so
            // a missing owner fails early with a localized BelridorException.
            if (this.OwnerOfTheList == null) throw new BelridorException(I18NStringKey.ex_OblaniaParentIDMissing);
            // Replaces the owner with a freshly fetched RentableSpace before loading, so the IsNew
            // check and the Id used below come from the fetched object.
            this.OwnerOfTheList = RentableSpace.Fetch(OwnerOfTheList.Id);
            FetchRentableSpaceProgrammingCriteriaList(this.OwnerOfTheList.Id);
        }

        #pragma warning restore CS1591

        private void FetchRentableSpaceProgrammingCriteriaList(uint parentSystemId)
        {
            // An owner still marked new is not queried, and the list is left as it is.
            if (!this.OwnerOfTheList.IsNew)
            {

                // The using block disposes the provider once all rows have been read.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(DIQueries.sel_RentableSpaceProgrammingCriteriaInRentableSpace.ToString()))
                {
                    dbProvider.Add("@ParentID", parentSystemId);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dr = dbProvider.ExecuteReader();

                    while (dr.Read())
                    {
                        // Takes the cached instance for the row if there is one and otherwise
                        // builds a new one from the reader; either way the result is added to this
                        // list.
                        RentableSpaceProgrammingCriteria item = RentableSpaceProgrammingCriteria.CreateNewIfNotInCacheElseReturnCachedVersion(dr);
                        base.Add(item);
                    }

                }

            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Initializes the programming criteria list based on its time standard
        /// </summary>
        /// <param name="criteriaList">List of criteria</param>
        /// <param name="timeStandard">Time standard for lighting programming</param>
        public static void SetProgrammingCriteriaListDefaults(List<RentableSpaceProgrammingCriteria> criteriaList, TimeStandard timeStandard)
        {
            // An empty list is left untouched.
            if (criteriaList.Any())
            {
                // A single criteria is handled before timeStandard is looked at, so the standard
                // has no effect on it.
                if (criteriaList.Count == 1)
                {
                    // In single criteria mode, there will not be any time standard selected, so start and end times are cleared
                    var firstCriteria = criteriaList[0];
                    firstCriteria.UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange.StartTime, null, null);
                    firstCriteria.UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange.EndTime, null, null);
                }
                else if (timeStandard == TimeStandard.FixedTime)
                {
                    // Any standard other than FixedTime takes the astronomic layout. For two or
                    // more criteria only start times are set, and end times keep their values.
                    SetProgrammingCriteriaListDefaultsFixed(criteriaList);
                }
                else
                {
                    SetProgrammingCriteriaListDefaultsAstronomic(criteriaList);
                }
            }

        }
        
        /// <summary>
        /// Initializes the programming criteria list for fixed/wall clock standard
        /// </summary>
        /// <param name="criteriaList">Criteria list</param>
        private static void SetProgrammingCriteriaListDefaultsFixed(List<RentableSpaceProgrammingCriteria> criteriaList)
        {
            // Spreads the criteria evenly from the default start toward the default end, and
            // integer division rounds the step down to a multiple of 30; Math.Max keeps the
            // divisor at least 1. For example, with 4 criteria 600 / 3 = 200 and 200 / 30 * 30 =
            // 180, giving starts 480, 660, 840 and 1020. Three criteria give 480, 780 and 1080,
            // and two give 480 and 1080.
            int offset = (Math.Abs(DEFAULT_FIXED_START_TIME - DEFAULT_FIXED_END_TIME) / (Math.Max(criteriaList.Count, 2) - 1)) / 30 * 30; // Should have offset a multiple of  30.
            int startTime = DEFAULT_FIXED_START_TIME;
            foreach (var criteria in criteriaList)
            {
                // Fixed times always carry an offset of 0, unlike the astronomic layout.
                criteria.UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange.StartTime, startTime, 0);
                startTime += offset;
            }
        }

        /// <summary>
        /// Initializes the programming criteria list for astronomic standard
        /// </summary>
        /// <param name="criteriaList">Criteria list</param>
        private static void SetProgrammingCriteriaListDefaultsAstronomic(List<RentableSpaceProgrammingCriteria> criteriaList)
        {
            // Distribute criteria list into two halves one for sunrise relative and other for sunset relative offsets
            int firstHalf = criteriaList.Count / 2;
            // With an odd count the extra criteria goes to the sunset half, so 5 criteria give 2
            // sunrise and 3 sunset.
            int secondHalf = criteriaList.Count - firstHalf;
            
            // The sunrise half starts at -60 only when it has more than two entries, and the
            // sunset half only when it has more than one; each later entry is 60 more. For
            // example, 5 criteria give sunrise 0 and 60 and sunset -60, 0 and 60; 9 criteria give
            // sunrise -60 to 120 and sunset -60 to 180.
            int startTimeOffset = firstHalf > 2 ? -DEFAULT_TIME_OFFSET : 0;
            foreach (var criteria in criteriaList.GetRange(0, firstHalf))
            {
                // The TimeFunction value itself is stored as the start time, and GetTimeStandard
                // relies on this to recognise astronomic criteria.
                criteria.UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange.StartTime, (int)AstronomicEventType.Sunrise, startTimeOffset);
                startTimeOffset += DEFAULT_TIME_OFFSET;
            }
            
            startTimeOffset = secondHalf>1 ? -DEFAULT_TIME_OFFSET : 0;
            // GetRange(firstHalf, secondHalf) covers exactly the remaining entries, because the
            // two halves add up to Count.
            foreach (var criteria in criteriaList.GetRange(firstHalf, secondHalf))
            {
                criteria.UpdateProgrammingCriteriaTimeInternal(CriteriaTimeRange.StartTime, (int)AstronomicEventType.Sunset, startTimeOffset);
                startTimeOffset += DEFAULT_TIME_OFFSET;
            }
        }

        /// <summary>
        /// Returns the time standard of given criteria
        /// </summary>
        /// <param name="criteria">Criteria</param>
        /// <returns>Time standard</returns>
        public static TimeStandard? GetTimeStandard(RentableSpaceProgrammingCriteria criteria)
        {
            // With no start time no standard can be told, as with a single criteria whose times
            // were cleared.
            if (!criteria.TimeOfDayStartTime.HasValue)
            {
                return null;
            }
            else
            {
                // Only the Sunrise and Sunset codes count as astronomic; every other start value
                // is read as a clock time.
                if (criteria.TimeOfDayStartTime == (int)AstronomicEventType.Sunrise || criteria.TimeOfDayStartTime == (int)AstronomicEventType.Sunset)
                {
                    return TimeStandard.Astronomic;
                }
                else
                {
                    return TimeStandard.FixedTime;
                }
            }
        }

        /// <summary>
        /// Get next default progamming criteria start time (wall-clock type)
        /// </summary>
        /// <param name="previousCriteria">previous criteria</param>
        /// <returns>next programming criteria default start time</returns>
        public static int? GetNextStartTimeOfDay(RentableSpaceProgrammingCriteria previousCriteria)
        {
            // The standard comes from the criteria's own GetTimeStandard. Any result other than
            // FixedTime, including none, keeps the previous start, so the next criteria stays on
            // the same sun function and only its offset moves.
            if (previousCriteria.GetTimeStandard() == TimeStandard.FixedTime)
            {
                return GetNextFixedTime(previousCriteria.TimeOfDayStartTime);
            }
            else
            {
                return previousCriteria.TimeOfDayStartTime;
            }
        }

        /// <summary>
        /// Get next default progamming criteria start offset (time function type)
        /// </summary>
        /// <param name="previousCriteria">previous criteria</param>
        /// <returns>next programming criteria default start offset</returns>
        public static int? GetNextStartTimeOffset(RentableSpaceProgrammingCriteria previousCriteria)
        {
            if (previousCriteria.GetTimeStandard() == TimeStandard.FixedTime)
            {
                // Clock-time criteria need no offset, so the next one gets 0.
                return 00;
            }
            else
            {
                // Sun-relative criteria advance by DEFAULT_TIME_OFFSET, so -60 becomes 0.
                return GetNextAstronomicTimeOffset(previousCriteria.TimeOfDayStartOffset);
            }
        }

        /// <summary>
        /// Get next default fixed time
        /// </summary>
        /// <param name="previousCriteriaStartTime">previous criteria start time</param>
        /// <returns>next template criteria default start time</returns>
        private static int? GetNextFixedTime(int? previousCriteriaStartTime)
        {
            // Steps 60 forward unless that would reach the day limit, in which case it moves
            // halfway to the limit, so any start below 1440 gives a result below 1440. For
            // example, 1000 gives 1060, while 1400 gives (1400 + 1440) / 2 = 1420. A null start
            // stays null through the lifted arithmetic.
            if (previousCriteriaStartTime + DEFAULT_TIME_OFFSET >= MAX_MINS_PER_DAY)
                return (previousCriteriaStartTime + MAX_MINS_PER_DAY) / 2;
            else
                return previousCriteriaStartTime + DEFAULT_TIME_OFFSET;
        }

        /// <summary>
        /// Get next default astronomic time offset
        /// </summary>
        /// <param name="previousCriteriaOffset">previous criteria offset</param>
        /// <returns>next programming criteria default time</returns>
        private static int? GetNextAstronomicTimeOffset(int? previousCriteriaOffset)
        {
            // A null offset gives null.
            return previousCriteriaOffset + DEFAULT_TIME_OFFSET;
        }
        #endregion
    }
}
