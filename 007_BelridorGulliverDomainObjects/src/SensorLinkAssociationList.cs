/*
 * Holds a link's sensor associations, loading them for a saved link and creating new ones with the
 * lowest free sensor address. Fetch checks the owner, then FetchSensorLinkAssociationList reads
 * the rows for the parent id and routes each through the association's cache check. AddNew names
 * the new association, picks its address from the current items and adds it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// SensorLinkAssociationList is a collection of SensorLinkAssociation objects,
    /// used for grouping sensors assigned to a link.
    /// </summary>
    public class SensorLinkAssociationList : DomainObjectListBase<SensorLinkAssociation, Link>
    {
        /// <summary>
        /// Constructor for the Sensor Link Association List.
        /// </summary>
        /// <param name="parent">owner of the list.</param>
        /// <param name="listName">name of the list.</param>
        public SensorLinkAssociationList(Link parent, string listName)
            : base(parent, listName)
        {
            // A fixed base name, used when GetNextObjectName builds names for AddNew.
            this.DefaultItemBaseName = "SensorLinkAssociation";
        }

        /// <summary>
        /// Fetch Sensor link association list. Performs low-level Sql calls
        /// to get the list.
        /// </summary>
        public override void Fetch()
        {
            // A list without an owner throws instead of querying with no parent id.
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.Argumentt_Instance_Uninitialized_Exception);
            }

            uint parentId = this.OwnerOfTheList.Id;
            this.FetchSensorLinkAssociationList(parentId);
        }

        /// <summary>
        /// Actually fetch the list from the database.
        /// </summary>
        /// <param name="parentLinkId">Parent Link Id.</param>
        private void FetchSensorLinkAssociationList(uint parentLinkId)
        {
            // A new owner has no rows in the database yet, so nothing is queried and the list is
            // left as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(ProcedureTable.SelectSensorLinkAssociationsInParentProcedure))
                {
                    provider.Add(SensorLinkAssociationTable.InpParentIDKey, parentLinkId);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner's list-change events are suppressed while rows are added in bulk,
                    // and restored after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        SensorLinkAssociation outObject = SensorLinkAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Null comes back for associations queued for deletion; those are left out
                        // of the list.
                        if (outObject != null)
                        {
                            this.Add(outObject);
                        }
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// This method creates a new item of type SensorLinkAssociation, and adds the
        /// newly created item to this list. The default name of this object will be 
        /// retrieved from and must be set in the constructor.
        /// </summary>
        /// <param name="sensor">instance of the sensor to add to the list.</param>
        /// <returns>returns the newly created item.</returns>
        public SensorLinkAssociation AddNew(Sensor sensor)
        {
            // The address is computed from the items already in the list before the new item is
            // added, so it never counts itself; 3 is passed as the number length of the generated
            // name.
            SensorLinkAssociation item = SensorLinkAssociation.Create(this.GetNextObjectName(3), sensor, this.OwnerOfTheList, this.GetNextSensorAddress());
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Calculates the next sensor address based on the existing sensor link associations. There can be gaps in the 
        /// address range if previously assigned sensor link associations have been deleted.
        /// </summary>
        /// <returns>The next lowest integer for the sensor address.</returns>
        private int GetNextSensorAddress()
        {
            int i = 0;

            // Items are walked in ascending address order while i counts up from 0, and the first
            // address above i marks a gap. For example, addresses 0, 1 and 3 reach the item with 3
            // at i = 2, so 2 is returned; addresses 0, 1 and 2 give 3; an empty list gives 0.
            foreach (SensorLinkAssociation sla in this.OrderBy(association => association.SensorAddress))
            {
                if (i < sla.SensorAddress)
                {
                    break;
                }
                i++;
            }
            return i;
        }
    }
}
