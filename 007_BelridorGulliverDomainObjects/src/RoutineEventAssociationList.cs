/*
 * Holds the event links of one daily routine. Fetch loads the links of a saved routine from the
 * project database and reuses instances already in the cache. The AddNew overloads create a link,
 * either with a generated name or a given one, and append it to the list.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Custom list to store RoutineEventAssociations of a DailyRoutine.
    /// </summary>
    [Serializable]
    internal class RoutineEventAssociationList : DomainObjectListBase<RoutineEventAssociation, DailyRoutine>
    {
        #region Constructors
        /// <summary>
        /// Public constructor to create the list, this will set
        /// the default base name of new RoutineEventAssociations.
        /// </summary>
        /// <param name="parent">The BelridorParent</param>
        /// <param name="listName">The name of the list</param>
        public RoutineEventAssociationList(DailyRoutine parent, String listName)
            : base(parent, listName)
        {
            // Set the base name for new items
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RES_DOM_Routine_EventAssociationList_BaseName);
        }
        #endregion

        #region DBInteraction
        /// <summary>
        /// Stored procedure sel_RtnEvtAssnsInDailyRtn sfor a daily routine to get all the RoutineEventAssociations 
        /// that are in this object; call RoutineEventAssociation to create instances with the definition(data)
        /// given by the reader
        /// </summary>
        public override void Fetch()
        {
            // The routine that owns the list supplies the id passed to the stored procedure.
            uint parentDailyRoutineId = this.OwnerOfTheList.Id;

            this.FetchRoutineEventAssociationList(parentDailyRoutineId);
        }


        private void FetchRoutineEventAssociationList(uint parentDailyRoutineId)
        {    
            // A routine that has not been saved has no stored links, so nothing is read from the
            // database.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_RtnEvtAssnsInDailyRtn"))
                {

                    dbProvider.Add("@DailyRoutineID", parentDailyRoutineId);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // Change events are muted while the rows are appended, so loading does not
                    // look like an edit.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Links already in the cache are reused, and links waiting to be deleted
                        // come back as null.
                        RoutineEventAssociation routineEventAssociation = RoutineEventAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        // base.Add is called directly, bypassing any Add override this list might
                        // have.
                        base.Add(routineEventAssociation);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion

        public RoutineEventAssociation AddNew(TimeClockEvent timeClockEvent)
        {
            // Create throws when the event is null or belongs to another project, and in that case
            // nothing is added to the list.
            RoutineEventAssociation eventAssociation = RoutineEventAssociation.Create(this.GetNextObjectName(3), timeClockEvent, this.OwnerOfTheList);
            Add(eventAssociation);

            return eventAssociation;
        }

        public RoutineEventAssociation AddNew(string name, TimeClockEvent timeClockEvent)
        {
            // The given name is used exactly as passed, with no check for duplicate names in the
            // list.
            RoutineEventAssociation eventAssociation = RoutineEventAssociation.Create(name, timeClockEvent, this.OwnerOfTheList);
            Add(eventAssociation);

            return eventAssociation;
        }
    }
}
