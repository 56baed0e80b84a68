/*
 * Holds the associations that link one switch leg group to its switch legs. Fetch runs a stored
 * procedure for the group's Id, takes each association from the object cache when it is there, and
 * then replaces the owner with the group that SwitchLegGroup.Fetch returns. AddNew and InsertNew
 * create associations parented by the owning group, deriving a name when none is given. Unlike
 * SwitchLegGroupList, rows are not filtered by parent and nothing is renamed on insertion.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class to hold a list of SwitchLegGroupSwitchLegAssociations
    /// </summary>
    public class SwitchLegGroupSwitchLegAssociationList : DomainObjectListBase<SwitchLegGroupSwitchLegAssociation, SwitchLegGroup>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        public SwitchLegGroupSwitchLegAssociationList(SwitchLegGroup parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "SwitchLegGroupAssociation";
        }

        /// <summary>
        /// Method to fetch the associations in the owning SwitchLegGroup
        /// </summary>
        public override void Fetch()
        {
            // Fetch needs the owner's Id, so a list with no owning group throws instead of
            // querying.
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.MsgListOwnerNotSet);
            }

            uint id = this.OwnerOfTheList.Id;
            // The associations are read first, and then the owner is replaced with the instance
            // SwitchLegGroup.Fetch returns for the same Id.
            this.FetchSwitchLegGroupAssociationList(id);
            this.OwnerOfTheList = SwitchLegGroup.Fetch(id);
        }

        /// <summary>
        /// Method to add an instance of class SwitchLegGroupSwitchLegAssociation to the list with derived name
        /// </summary>
        /// <returns></returns>
        public override SwitchLegGroupSwitchLegAssociation AddNew()
        {
            // The name is derived with the SwitchLegGroup object type and then passed to
            // AddNew(string).
            return AddNew(this.GetNextObjectName((uint)(ObjectType.SwitchLegGroup)));
        }

        /// <summary>
        /// Method to add an instance of class SwitchLegGroupSwitchLegAssociation to the list with a name given as input
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override SwitchLegGroupSwitchLegAssociation AddNew(string name)
        {
            // The association is created with the owning group as its parent before it is added to
            // the list.
            var newSwitchLegGroupSwitchLegAssociation = SwitchLegGroupSwitchLegAssociation.Create(name, this.OwnerOfTheList);
            base.Add(newSwitchLegGroupSwitchLegAssociation);
            return newSwitchLegGroupSwitchLegAssociation;
        }

        /// <summary>
        /// Method to insert an instance of class SwitchLegGroupSwitchLegAssociation to the list with derived name
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override SwitchLegGroupSwitchLegAssociation InsertNew(int index)
        {
            // Derives the name the same way as AddNew(), but places the new association at the
            // given index.
            return this.InsertNew(index, this.GetNextObjectName((uint)(ObjectType.SwitchLegGroup)));
        }

        /// <summary>
        /// Method to insert an instance of class SwitchLegGroupSwitchLegAssociation to the list with a name given as inpput
        /// </summary>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public override SwitchLegGroupSwitchLegAssociation InsertNew(int index, string name)
        {
            // The index is applied as given, and the name is used as supplied.
            var newSwitchLegGroupSwitchLegAssociation = SwitchLegGroupSwitchLegAssociation.Create(name, this.OwnerOfTheList);
            base.Insert(index, newSwitchLegGroupSwitchLegAssociation);
            return newSwitchLegGroupSwitchLegAssociation;
        }

        /// <summary>
        /// method to fetch the SwitchLegGroupSwitchLegAssociationList in an SwitchLegGroup, given the SwitchLegGroup Id
        /// </summary>
        /// <param name="parentSystemId"></param>
        private void FetchSwitchLegGroupAssociationList(uint parentSystemId)
        {
            // A group not yet saved has no association rows, so the query is skipped and the list
            // is left unchanged.
            if (this.OwnerOfTheList.IsNew)
            {
                return;
            }

            using (IDBProvider instance = DataAccessManager.NewProjectProvider(StoredProcedure.SelSLGrpAssociationInSLGrp))
            {
                instance.Add(StoredProcedureArgument.InpSwitchlegGroupId, parentSystemId);
                IBelridorDataReader reader = instance.ExecuteReader();
                // The owner is refreshed before any row is read, in the same order as
                // SwitchLegGroupList.
                this.OwnerOfTheList = SwitchLegGroup.Fetch(parentSystemId);
                while (reader.Read())
                {
                    // Each row comes from the cache when it is already loaded, and the result is
                    // added to the list exactly as returned.
                    SwitchLegGroupSwitchLegAssociation newAssociation = SwitchLegGroupSwitchLegAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    base.Add(newAssociation);
                }
            }
        }
    }
}
