/*
 * Holds a partition wall's links to its adjacent areas. Fetch loads them from the database,
 * reusing cached instances. AddNew keeps at most one link per AdjacentAreaNumber: it reuses an
 * existing link rather than creating a second one.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System.Linq;

    /// <summary>
    /// This list maintains association between PartitionWall and Area
    /// </summary>
    public class PartitionWallAreaAssociationList : DomainObjectLimitedListBase<PartitionWallAreaAssociation, PartitionWall>
    {
        public PartitionWallAreaAssociationList(PartitionWall parent, string listName)
            : base(parent, listName, 2)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultPartitionWallAreaAssnBaseName, I18NManager.InvariantCulture);
        }

        #region Fetching
        public override void Fetch()
        {
            uint id = this.OwnerOfTheList.Id;
            FetchPartitionWallAreaAssociationList(id);
        }

        private void FetchPartitionWallAreaAssociationList(uint parentPartitionWallId)
        {
            // A new, unsaved wall has no rows, so the query is skipped.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PWallAreaAssnInPWall"))
                {
                    provider.Add("@InpParentPartitionWallID", (uint?)parentPartitionWallId);
                    var reader = provider.ExecuteReader();

                    // The owner is replaced by the fetched wall instance. Its list events are
                    // suppressed while rows are added.
                    this.OwnerOfTheList = PartitionWall.Fetch(parentPartitionWallId);
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        PartitionWallAreaAssociation associationObject = PartitionWallAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(associationObject);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        
        #endregion

        #region Add, Insert, HasItem, HasItemOfType methods
        public PartitionWallAreaAssociation AddNew(Area adjacentArea, AdjacentAreaNumber number)
        {
            // For example, if a link for number n already points at area A, AddNew(B, n) returns
            // that same link and assigns it to B through B.AssignItemInternal.
            PartitionWallAreaAssociation partitonWallAreaAssociation = GetPartitionWallAreaAssociation(number);

            if (partitonWallAreaAssociation == null)
            {
                partitonWallAreaAssociation = PartitionWallAreaAssociation.Create(adjacentArea, number, this.OwnerOfTheList);
                base.Add(partitonWallAreaAssociation); // base.Add is being used here as we do not want to raise Added Object Event yet, because OwnerOfTheList.AssignedPartitionWallAreaAssociation have not been completed yet
            }
            else
            {
                adjacentArea.AssignItemInternal(partitonWallAreaAssociation);
            }

            return partitonWallAreaAssociation;
        }

        internal PartitionWallAreaAssociation GetPartitionWallAreaAssociation(AdjacentAreaNumber number)
        {
            // A linear scan that returns the first link with a matching number, or null.
            return GetContents().ToList<PartitionWallAreaAssociation>().FirstOrDefault(x => x.AdjacentAreaNumber == number);
        }
        #endregion
    }
}
