/*
 * Holds the area associations that belong to one integration port. It loads them from the database
 * on Fetch and creates new ones on request. Loaded rows go through the association's cache-aware
 * factory, so entries already in memory are reused rather than duplicated.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    class IntegrationPortAreaAssociationList : DomainObjectListBase<IntegrationPortAreaAssociation, IntegrationPort>
    {
        #region Constructor

        public IntegrationPortAreaAssociationList(IntegrationPort parent, string listName)
            :base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Label_IntegrationPortAreaAssociationName);
        }

        #endregion

        #region Implementation of IDomainObjectList
        /// <summary>
        /// The owner is fetched again by id and, once the list is loaded, replaced by that
        /// instance. The list therefore ends up owned by the port the cache returns for this id,
        /// while the load itself runs against the previous owner.
        /// </summary>
        public override void Fetch()
        {
            var parentIntegrationPortId = this.OwnerOfTheList.Id;
            var integrationPort = IntegrationPort.Fetch(parentIntegrationPortId);
            FetchIntegrationPortAreaAssociationList(parentIntegrationPortId);
            this.OwnerOfTheList = integrationPort;
        }

        private void FetchIntegrationPortAreaAssociationList(uint parentIntegrationPortId)
        {
            // A port that was never saved has no stored rows, so the query is skipped.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntgrnPortAreaAssnInPort"))
            {
                dbProvider.Add("@IntegrationPortID", parentIntegrationPortId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // List-changed events are suppressed on the owner while rows are added in bulk,
                // and restored afterwards.
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    var objAdded = IntegrationPortAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Associations pending deletion come back null and are left out.
                    if (objAdded != null)
                    {
                        this.Add(objAdded);
                    }
                }
                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
            
        }

        #endregion

        #region Methods

        public IntegrationPortAreaAssociation AddNew(ProjectDomainObjectBase area)
        {
            // The new association takes its name from the list's default base name through
            // GetNextObjectName; the area is registered inside Create.
            IntegrationPortAreaAssociation intgrnPortAreaAssn = IntegrationPortAreaAssociation.Create(
                this.GetNextObjectName(3), area, this.OwnerOfTheList);
            this.Add(intgrnPortAreaAssn);
            return intgrnPortAreaAssn;
        }

        public IntegrationPortAreaAssociation AddNew(string name, ProjectDomainObjectBase associatedArea)
        {
            IntegrationPortAreaAssociation intgrnPortAreaAssn1 = IntegrationPortAreaAssociation.Create(
                name, associatedArea, this.OwnerOfTheList);
            this.Add(intgrnPortAreaAssn1);
            return intgrnPortAreaAssn1;
        }

        #endregion

    }
}
