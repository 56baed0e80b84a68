/*
 * Holds the emergency test schedules of one DaliEmergencyTestGroup. Fetch loads them through the
 * stored procedure keyed by group id, reusing cached schedules. AddNew creates a schedule of the
 * requested test type, parented to the owning group, and appends it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DaliEmergencyTestScheduleList
    /// </summary>
    internal class DaliEmergencyTestScheduleList : DomainObjectListBase<DaliEmergencyTestSchedule, DaliEmergencyTestGroup>
    {
        #region Constructors/Factory/Cloning

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="parent">Assignee for this list of DaliEmergencyTestScheduleList.</param>
        /// <param name="listName">List name for the objects.</param>
        public DaliEmergencyTestScheduleList(DaliEmergencyTestGroup parent, string listName)
            : base(parent, listName)
        {
            // The default item base name comes from the localized SchedulerPodGroupDefaultName
            // string.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SchedulerPodGroupDefaultName);
        }

        #endregion

        #region Database Utilities

        /// <summary>
        /// Fetches the DaliEmergencyTestSchedule objects from DB
        /// </summary>
        public override void Fetch()
        {
            // Unlike the domain list, the owner is replaced only inside the load, so a new group
            // stays the owner unchanged.
            uint parentDaliEmergencyTestGroupId = this.OwnerOfTheList.Id;
            this.FetchDaliEmergencyTestScheduleList(parentDaliEmergencyTestGroupId);
        }

        /// <summary>
        /// Fetches all Dali Emergency Test Schedule Task under Dali Emergency Test group.
        /// </summary>
        /// <param name="parentDaliEmergencyTestGroupId">Dali Emergency Test Group Id.</param>
        private void FetchDaliEmergencyTestScheduleList(uint parentDaliEmergencyTestGroupId)
        {
            // Since this is a new object, there is no parent to retrieve.
            if (!this.OwnerOfTheList.IsNew)
            {
                // Only an owner that already exists is queried; a new group keeps an empty list.
                using (IDBProvider statementProvider = DataAccessManager.NewProjectProvider("sel_DaliEmergencyTestSchedulesInTestGroup"))
                {
                    // Add parameter
                    statementProvider.Add("@DaliEmergencyTestGroupId", parentDaliEmergencyTestGroupId);

                    // Fetch from DB
                    IBelridorDataReader reader = statementProvider.ExecuteReader();
                    // The owner is replaced with the fetched group before events are suppressed on
                    // it.
                    this.OwnerOfTheList = DaliEmergencyTestGroup.Fetch(parentDaliEmergencyTestGroupId);
                    // List-changed events are off while rows are added, and are set back to false
                    // afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Each row yields the cached schedule for its id when one exists, so
                        // reloading does not duplicate instances.
                        DaliEmergencyTestSchedule daliEmergencyTestSchedule = DaliEmergencyTestSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(daliEmergencyTestSchedule);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region Fetch/Insert/Add methods

        /// <summary>
        /// Create and add a new <see cref="DaliEmergencyTestSchedule"/> to the list
        /// </summary>
        /// <param name="testType">Dali Emergency Test Type</param>
        /// <returns>DaliEmergencyTestSchedule</returns>
        public DaliEmergencyTestSchedule AddNew(DaliEmergencyTestType testType)
        {
            // The name comes from DaliEmergencyTestSchedule.Create, built from the test type, not
            // from GetNextObjectName.
            DaliEmergencyTestSchedule daliEmergencyTestSchedule = DaliEmergencyTestSchedule.Create(testType, this.OwnerOfTheList);
            this.Add(daliEmergencyTestSchedule);

            return daliEmergencyTestSchedule;
        }

        #endregion
    }
}
