/*
 * Holds the default schedules of one Schedule. Fetch loads the rows for the owner's id through
 * sel_DefaultSchedulesInSchedule, reusing cached instances, and keeps the owner's list change
 * events suppressed while it adds them. The add and insert methods create entries through
 * DefaultSchedule.Create with the owner as parent, using either a given name or a generated one,
 * then append them or place them at an index.
 */
namespace Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

/// <summary>
/// Class to represent Default Schedule List
/// </summary>
internal class DefaultScheduleList : DomainObjectListBase<DefaultSchedule, Schedule>
{
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultScheduleList"/> class.
    /// </summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="listName">Name of default schedule list.</param>
    public DefaultScheduleList(Schedule parent, string listName) : base(parent, listName)
    {
        // The base name for new items comes from the localized string table.
        this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultScheduleDefaultItemName, null);
    }
    #endregion

    #region Methods

    /// <summary>
    /// This method performs a fetch operation to instantiate the object and all its properties.
    /// </summary>
    public override void Fetch()
    {
        // The owner is replaced with the instance Schedule.Fetch returns for this id, both inside
        // the load and again after it, so the list ends up pointing at that instance even when no
        // query runs.
        uint parentScheduleId = this.OwnerOfTheList.Id;

        // Cache this parent schedule to avoid recursive call to child objects
        Schedule parentScheduleInstance = Schedule.Fetch(parentScheduleId);

        // Fetching same schedule, whose list is going to be fetched
        this.FetchDefaultScheduleList(parentScheduleId);

        // Reassign this parent schedule to the list
        this.OwnerOfTheList = parentScheduleInstance;
    }

    /// <summary>
    /// Fetches the default schedule list.
    /// </summary>
    /// <param name="parentScheduleId">The parent schedule id.</param>
    private void FetchDefaultScheduleList(uint parentScheduleId)
    {
        // A new owner has nothing stored yet, so no query runs and the list is left as it is;
        // Fetch still replaces the owner afterwards.
        if (!this.OwnerOfTheList.IsNew)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DefaultSchedulesInSchedule"))
            {
                provider.Add("@ScheduleID", parentScheduleId);
                IBelridorDataReader reader = provider.ExecuteReader();

                // Cache parent schedule to prevent recursive call
                this.OwnerOfTheList = Schedule.Fetch(parentScheduleId);
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                // Fetching all default schedule in the list and reassign parent for fetched schedule
                while (reader.Read())
                {
                    // A schedule already in memory is added as the cached instance instead of
                    // being rebuilt from the row.
                    DefaultSchedule newDefaultSchedule = DefaultSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.Add(newDefaultSchedule);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
    }

    /// <summary>
    /// Adds a new object to the  list with parent same as that of other default schedule's.
    /// </summary>
    /// <returns>Newly created default schedule object.</returns>
    public override DefaultSchedule AddNew()
    {
        // The new entry gets a generated name and is appended at the end.
        DefaultSchedule newItem = DefaultSchedule.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
        this.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Inserts new object to the  list with parent same as that of other default schedule's.
    /// </summary>
    /// <param name="index">Index at which the new default schedule need to be inserted</param>
    /// <returns>Newly created default schedule object.</returns>
    public override DefaultSchedule InsertNew(int index)
    {
        // Same as AddNew, but the entry is placed at index instead of appended.
        DefaultSchedule newItem = DefaultSchedule.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
        this.Insert(index, newItem);
        return newItem;
    }

    /// <summary>
    /// Adds a new object to the  list with parent same as that of other default schedule's.
    /// </summary>
    /// <param name="name">The name of the object to be created.</param>
    /// <returns>Newly created default schedule object.</returns>
    public override DefaultSchedule AddNew(string name)
    {
        DefaultSchedule newItem = DefaultSchedule.Create(name, this.OwnerOfTheList);
        this.Add(newItem);
        return newItem;
    }

    /// <summary>
    /// Inserts new object to the  list with parent same as that of other default schedule's.
    /// </summary>
    /// <param name="index">The position at which the default schedule needs to be inserted.</param>
    /// <param name="name">The name of the object to be created.</param>
    /// <returns>Newly created default schedule object.</returns>
    public override DefaultSchedule InsertNew(int index, string name)
    {
        DefaultSchedule newItem = DefaultSchedule.Create(name, this.OwnerOfTheList);
        this.Insert(index, newItem);
        return newItem;
    }
    #endregion
}
