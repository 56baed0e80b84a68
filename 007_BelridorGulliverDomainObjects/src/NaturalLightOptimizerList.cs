/*
 * Holds a Domain's NaturalLightOptimizers and loads them from the database by the domain's id.
 * Each row goes through NaturalLightOptimizer's cache-or-create method, so optimizers already in
 * memory are reused. AddNew creates an optimizer owned by the domain under the next default name
 * and adds it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class NaturalLightOptimizerList : DomainObjectListBase<NaturalLightOptimizer, Domain>
    {
        public NaturalLightOptimizerList(Domain parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._1000088A1);
        }

        public override void Fetch()
        {
            // Throws when the list has no owning domain.
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey._100001FBE);
            }

            FetchNaturalLightOptimizerList(this.OwnerOfTheList.Id);
        }

        private void FetchNaturalLightOptimizerList(uint parentId)
        {
            // A new domain has nothing stored yet, so no query runs.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerInObject"))
                {
                    dbProvider.Add("@ParentID", parentId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // The owner's list-changed events stay off while the loaded optimizers are
                    // added.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        NaturalLightOptimizer naturalLightOptimizer = NaturalLightOptimizer.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(naturalLightOptimizer);
                    }
                    
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// The new optimizer gets the owning domain as parent and the next default name from this
        /// list.
        /// </summary>
        public override NaturalLightOptimizer AddNew()
        {
            NaturalLightOptimizer naturalLightOptimizer = NaturalLightOptimizer.Create(GetNextObjectName(), this.OwnerOfTheList);
            this.Add(naturalLightOptimizer);
            return naturalLightOptimizer;
        }
    }
}
