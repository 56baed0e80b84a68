/*
 * Loads and creates the NaturalLightOptimizerStage items owned by one NaturalLightOptimizer. Fetch
 * first requires an owner, then reads that owner's stage rows from the project database, and
 * list-changed events on the owner are switched off while rows are added. AddNew builds one fresh
 * stage under the owner with a generated name and appends it.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Specifies the stages for the NaturalLightOptimizer
    /// </summary>
    public class NaturalLightOptimizerStageList : DomainObjectListBase<NaturalLightOptimizerStage, NaturalLightOptimizer>
    {
        public NaturalLightOptimizerStageList(NaturalLightOptimizer parent, string listName)
            : base(parent, listName)
        {
            // Localized base name for new items in this list, read from the current language's
            // string table.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_35157);
        }

        public override void Fetch()
        {
            if (OwnerOfTheList == null)
            {
                // Without an owner there is no id to query by, so fetching stops here with a
                // localized exception.
                throw new BelridorException(I18NStringKey.TELNERIA_8166);
            }
            FetchNaturalLightOptimizerFadeFighterProgrammingList(OwnerOfTheList.Id);
        }



        /// <summary>
        /// Fetches the <see cref="NaturalLightOptimizerStage"/> objects
        /// using the parent id.
        /// </summary>
        private void FetchNaturalLightOptimizerFadeFighterProgrammingList(uint parentId)
        {
            // An owner marked new has nothing to query, so the list is left unchanged.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerStageForNaturalLightptimizer"))
                {
                    // Add NaturalLightOptimizer Ids
                    provider.Add("@NaturalLightOptimizerID", parentId);

                    // Make a call to the RepositoryDatabase, which will in turn populate the data table with values.
                    IBelridorDataReader rs = provider.ExecuteReader();

                    // Suppress the events, so when objects are loaded, no event is triggered.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    // CreateNewIfNotInCacheElseReturnCachedVersion supplies the object for each
                    // row, and Add appends it while the owner's events stay suppressed.
                    while (rs.Read())
                    {
                        NaturalLightOptimizerStage nlfp = NaturalLightOptimizerStage.CreateNewIfNotInCacheElseReturnCachedVersion(rs);
                        Add(nlfp);
                    }
                    // Reset the suppress event flag
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds new <see cref="NaturalLightOptimizerStage"/> object.
        /// </summary>
        /// <remarks>
        /// This method should be used by client to add a new <see cref="NaturalLightOptimizerStage"/> object to a list.
        /// </remarks>
        public override NaturalLightOptimizerStage AddNew()
        {
            // The stage is created with the owner as its parent and a name from GetNextObjectName,
            // then appended before being returned.
            NaturalLightOptimizerStage nlfp = NaturalLightOptimizerStage.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(nlfp);
            return nlfp;
        }
    }
}
