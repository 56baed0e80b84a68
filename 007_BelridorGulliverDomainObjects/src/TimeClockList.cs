/*
 * Holds the time clocks that belong to one parent domain object. It loads them from the project
 * database by the owner's id, and adds or inserts new clocks with either a generated name or a
 * name the caller gives. Loaded clocks come through TimeClock's cache-aware factory, so a clock
 * already in memory is reused rather than duplicated.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class manages the collection of TimeClocks.
    /// </summary>

    public class TimeClockList : DomainObjectListBase<TimeClock, ProjectDomainObjectBase>
    {
        /// <summary>
        /// The default item base name is read from the localized string resources, so it follows
        /// the current language.
        /// </summary>
        public TimeClockList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModelManagement_TimeClock, null);
        }

        #region Fetch 
        /// <summary>
        /// Obtains a complete list of all of the time clocks.
        /// This method defers to a private method to do its work.
        /// </summary>
        public override void Fetch()
        {
            // Always uses the current owner's Id. Unlike the event template list, the owner is not
            // fetched again first.
            FetchTimeClockList(this.OwnerOfTheList.Id);
        }

        /// <summary>
        /// Obtains a list of all the Time Clocks in a given object
        /// </summary>
        /// <param name="parentId">
        /// The Id of the object owning the time clocks
        /// </param>
        private void FetchTimeClockList(uint parentId)
        {
            // No query runs for an owner that is still new, so its list keeps whatever it already
            // holds.
            if (!this.OwnerOfTheList.IsNew)
            {
                //retrieve the TimeClockList
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClocksInObject"))
                {
                    provider.Add("@ObjectID", parentId);
                    // Only the first result set is read. NextResult is never called here.
                    IBelridorDataReader readData = provider.ExecuteReader();

                    // Events on the owner are suppressed while rows are added and then set to
                    // false, not restored to any earlier value.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    //while not at the end of a result set
                    while (readData.Read())
                    {
                        TimeClock newItem = TimeClock.CreateNewIfNotInCacheElseReturnCachedVersion(readData);
                        //Add the time clock to the TimeClockList and continue...
                        base.Add(newItem);
                    }//end of while not at the end of a result set
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion Fetch

        #region AddNew 
        /// <summary>
        /// This method creates a new TimeClock DomainObject for this specific 
        /// TimeClockList instance and automatically adds it, using the next 
        /// available and unique default object name.
        /// </summary>
        /// <returns>
        /// The new TimeClock object that was added to this instance's list.
        /// </returns>
        public override TimeClock AddNew()
        {
            // Uses the next free name from GetNextObjectName. The parent is passed as the general
            // ProjectDomainObjectBase.
            TimeClock newTimeClock = TimeClock.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            //add the new time clock to the list
            base.Add(newTimeClock);
            //return the newly created TimeClock to the caller for later use
            return newTimeClock;
        }

        #endregion AddNew

        #region InsertNew 
        /// <summary>
        /// This method inserts a new TimeClock DomainObject into this specific 
        /// TimeClockList instance at the given index, using the next 
        /// available and unique default object name.
        /// </summary>
        /// <returns>
        /// The new TimeClock object that was added to this instance's list.
        /// </returns>
        public override TimeClock InsertNew(int index)
        {
            TimeClock newTimeClock = TimeClock.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            //Insert the new time clock to the list
            base.Insert(index, newTimeClock);
            //return the newly created TimeClock to the caller for later use
            return newTimeClock;
        }

        /// <summary>
        /// Uses the caller's name unchanged, with no uniqueness check in this method.
        /// </summary>
        public override TimeClock AddNew(string name)
        {
            TimeClock newTimeClock = TimeClock.Create(name, this.OwnerOfTheList);
            //add the new time clock to the list
            base.Add(newTimeClock);
            //return the newly created TimeClock to the caller for later use
            return newTimeClock;
        }

        /// <summary>
        /// The owner is cast to Domain to reach this TimeClock.Create overload, so calling it on a
        /// list whose owner is not a Domain throws InvalidCastException.
        /// </summary>
        public TimeClock AddNew(string name, bool isSystemTimeclock)
        {
            TimeClock newTimeClock = TimeClock.Create(name, isSystemTimeclock, (Domain)this.OwnerOfTheList);
            //add the new time clock to the list
            base.Add(newTimeClock);
            //return the newly created TimeClock to the caller for later use
            return newTimeClock;
        }

        /// <summary>
        /// Like AddNew(name), but the clock is inserted at index. Index checking is left to
        /// base.Insert.
        /// </summary>
        public override TimeClock InsertNew(int index, string name)
        {
            TimeClock newTimeClock = TimeClock.Create(name, this.OwnerOfTheList);
            //Insert the new time clock to the list
            base.Insert(index, newTimeClock);
            //return the newly created TimeClock to the caller for later use
            return newTimeClock;
        }
        #endregion InsertNew
    }
}
