/*
 * Holds one NaturalLightOptimizer's per-facade stage programmings and loads them from the database
 * by parent id. Loading goes through NaturalLightOptimizerFadeFighterProgramming's cache, so a
 * programming already in memory is added as that same instance rather than a second copy. AddNew
 * creates a programming owned by the list's owner under the next default name and adds it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class NaturalLightOptimizerFadeFighterProgrammingList : DomainObjectListBase<NaturalLightOptimizerFadeFighterProgramming, ProjectDomainObjectBase>
    {
        public NaturalLightOptimizerFadeFighterProgrammingList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // New items take their default base name from a localised string, which
            // GetNextObjectName uses when AddNew names a programming.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._1000088A6);
        }
        
        /// <summary>
        /// A list without an owner cannot be loaded and throws.
        /// </summary>
        public override void Fetch()
        {
            if (this.OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey._100001FBE);
            }

            FetchNaturalLightOptimizerFadeFighterProgrammingList(this.OwnerOfTheList.Id);
        }

        private void FetchNaturalLightOptimizerFadeFighterProgrammingList(uint parentId)
        {
            // An owner that is still new has no stored rows, so the query is skipped and the list
            // stays as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerFadeFighterProgrammingInObject"))
                {
                    dbProvider.Add("@ParentID", parentId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // Suppresses the owner's list-changed events while rows are added. The flag is
                    // reset only on normal completion, since there is no finally.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    
                    while (reader.Read())
                    {
                        NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming = NaturalLightOptimizerFadeFighterProgramming.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(naturalLightOptimizerFadeFighterProgramming);
                    }
                    
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        
        /// <summary>
        /// The programming's parent is the list's owner, and its name comes from GetNextObjectName.
        /// </summary>
        public NaturalLightOptimizerFadeFighterProgramming AddNew(Facade facade, NaturalLightOptimizerStage viewStage, NaturalLightOptimizerStage privacyStage, NaturalLightOptimizerStage fadeFighterStage)
        {
            NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming = NaturalLightOptimizerFadeFighterProgramming.Create(GetNextObjectName(), this.OwnerOfTheList, facade, viewStage, privacyStage, fadeFighterStage);
            this.Add(naturalLightOptimizerFadeFighterProgramming);
            return naturalLightOptimizerFadeFighterProgramming;
        }
    }
}
