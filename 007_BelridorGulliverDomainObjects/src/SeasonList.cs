/*
 * Holds the seasons of one time clock and answers which season a month falls in. Fetch loads
 * stored seasons through the Season factory. When none exist, whether because the clock is new or
 * nothing is stored, it creates one Season per season info from the reference data.
 * GetSeasonOfMonth expands every season's month range into a month-to-season map and looks the
 * month up there.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives

    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    using global::Belridor.PCDesigner.DatabaseAccessServices;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    #endregion

    /// <summary>
    /// Represents a collection of Season objects.
    /// </summary>
    internal class SeasonList : DomainObjectListBase<Season, TimeClock> {
        #region Construction and Initialization
        public SeasonList(TimeClock parent, string listName)
            : base(parent, listName) {
            // Item names default to the localized default season description.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NConstant.DEFAULT_SEASON_DESCRIPTION);           
        }

        #endregion

        #region Fetch
        /// <summary>
        /// Fetches the Season collection associated with this object.
        /// </summary>
        public override void Fetch() {
            // The clock is re-fetched by id and set back as owner after the load, so the list ends
            // up referring to that instance.
            uint timeClockId = this.OwnerOfTheList.Id;
            TimeClock timeClockObject = TimeClock.Fetch(timeClockId);
            this.FetchSeasonList(timeClockId);
            this.OwnerOfTheList = timeClockObject;
        }

        /// <summary>
        /// Gets the season that contains the specified month.
        /// </summary>
        /// <param name="month">The month to find the season for.</param>
        /// <returns>The season containing the month.</returns>
        public Season GetSeasonOfMonth(int month) {
            // Builds a map from month number to season by stepping from each start month to its
            // end month, wrapping from 12 to 1 when needed. For March to September, months 3 to 9
            // are added. For December to March, 12 is added, the counter wraps to 1, then 1, 2 and
            // 3 follow, and the loop stops at 4. Dictionary.Add throws ArgumentException if two
            // seasons claim the same month. The final lookup throws KeyNotFoundException for a
            // month no season covers.
            Dictionary<int, Season> monthToSeasonDictionary = new Dictionary<int, Season>();
            foreach (Season season in this.GetContents()) {
                int monthCounter = (int)season.StartMonth;

                // 2 types of scenario we need to handle
                // 1. Season start month <= season end month (March to September)
                // 2. Season end month < season start month (December to March)

                int tillMonth = (int)season.EndMonth;
                while (monthCounter != tillMonth + 1) {
                    monthToSeasonDictionary.Add(monthCounter, season);

                    monthCounter++;
                    // No wrap happens when the end month is 12, because the loop condition already
                    // stops the counter at 13.
                    if (monthCounter > 12 && tillMonth != 12) {
                        // Wrap around to January
                        monthCounter = 1;
                    }
                }
            }
            return monthToSeasonDictionary[month];
        }
                
        /// <summary>
        /// Fetches the Season collection associated with the specified
        /// TimeClock from the database.
        /// </summary>
        /// <param name="parentTimeClockId">The database ID of the time clock
        /// to fetch seasonObject for. </param>
        private void FetchSeasonList(uint parentTimeClockId) {

            //  First we fetch from DB if there is anything to fetch.
            //  We will not bother to fetch if the parent is new..
            if(!this.OwnerOfTheList.IsNew) {
                using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SeasonsInTimeClock")) {
                    dbProvider.Add("@TimeClockID", parentTimeClockId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // Events on the clock are suppressed from here to the end of the method, which
                    // covers both stored seasons and any defaults created below.
                    this.OwnerOfTheList = TimeClock.Fetch(parentTimeClockId);
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while(reader.Read()) {
                        Season seasonObject = Season.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(seasonObject);
                    }
                }
            }

            // Runs both for a new clock and for a stored clock with no seasons. Each season info
            // from TimeClockInfo becomes a new Season, built with the constructor directly and
            // owned by this list's clock.
            if (this.Count == 0) {
                ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, SeasonInfo> seasonInfosCollection =
                    TimeClockInfo.GetAllSeasonInfos(0);
                foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, SeasonInfo> seasonInfo in seasonInfosCollection) {
                    var seasonObject = new Season(seasonInfo.Value, this.OwnerOfTheList);
                    base.Add(seasonObject);
                }
            }
            // Events are re-enabled once loading and default creation are done.
            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
        #endregion
    }
}
