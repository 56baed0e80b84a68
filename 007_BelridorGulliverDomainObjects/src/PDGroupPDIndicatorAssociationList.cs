/*
 * Holds the indicator links that belong to one presence-detection group. The group is the owner of
 * the list. Fetch loads the saved links for the owner through the association's cache-aware reader
 * path. The AddNew overloads create new links through PDGroupPDIndicatorAssociation.Create and
 * append them.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class PDGroupPDIndicatorAssociationList : DomainObjectListBase<PDGroupPDIndicatorAssociation, PresenceDetectionGroup>
    {
        #region Construction

        public PDGroupPDIndicatorAssociationList(PresenceDetectionGroup parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "PDGroupPDIndicatorAssociation";
        }
        #endregion

        public override void Fetch()
        {
            // A list without an owner cannot be fetched and throws.
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.DM_NULL_PARENT);
            }

            if (this.OwnerOfTheList.ObjectType == ObjectType.PresenceDetectionGroup)
            {
                // Replaces the owner with the instance PresenceDetectionGroup.Fetch returns for
                // the same id.
                this.OwnerOfTheList = PresenceDetectionGroup.Fetch(this.OwnerOfTheList.Id);
            }
            FetchPDGroupPDIndicatorAssociationList(this.OwnerOfTheList.Id);
        }

        private void FetchPDGroupPDIndicatorAssociationList(uint parentId)
        {
            // A new owner has no stored rows, so nothing is queried.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PDGPDIndAssn_In_PDGroup"))
                {
                    provider.Add("@ParentID", parentId);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    // List-changed events on the owner are suppressed while the rows are added one
                    // by one, then turned back on.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        PDGroupPDIndicatorAssociation pdGroupPdIndicatorAssociation = PDGroupPDIndicatorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(pdGroupPdIndicatorAssociation);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #region AddNew Method

        public PDGroupPDIndicatorAssociation AddNew(ProjectDomainObjectBase associatedObject)
        {
            // The name comes from GetNextObjectName; an indicator that is not a valid type throws
            // from Create before anything is added.
            PDGroupPDIndicatorAssociation pdGroupPdIndicatorAssociation = PDGroupPDIndicatorAssociation.Create(GetNextObjectName(3), associatedObject, this.OwnerOfTheList);
            Add(pdGroupPdIndicatorAssociation);
            return pdGroupPdIndicatorAssociation;
        }

        public PDGroupPDIndicatorAssociation AddNew(string name, ProjectDomainObjectBase associatedObject )
        {
            PDGroupPDIndicatorAssociation pdGroupPdIndicatorAssociation = PDGroupPDIndicatorAssociation.Create(name, associatedObject, this.OwnerOfTheList);
            Add(pdGroupPdIndicatorAssociation);
            return pdGroupPdIndicatorAssociation;
        }
        #endregion
    }
}
