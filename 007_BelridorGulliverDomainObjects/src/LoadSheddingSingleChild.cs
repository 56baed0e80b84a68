/*
 * Manages the single LoadShedding child of a ProcessorSystem. Fetch skips the database for a new
 * processor system. Otherwise it runs sel_LoadSheddingsInProcessorSystem for the owner's Id and
 * passes each row's item, taken from the cache or built from the row, to Set, with the owner's
 * list-changed events suppressed meanwhile. SetNew and ReplaceNew both create a fresh item named
 * "LoadShedding" under the owner; SetNew hands it to Set and ReplaceNew to Replace.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class LoadSheddingSingleChild : DomainObjectSingleChildBase<LoadShedding, ProcessorSystem>
    {
        public LoadSheddingSingleChild(ProcessorSystem parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            if (!Owner.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_LoadSheddingsInProcessorSystem"))
                {
                    dataProvider.Add("@InpParentID", Owner.Id);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();
                    Owner.SuppressListChangedEvent = true;
                    try
                    {
                        while (reader.Read())
                        {
                            LoadShedding loadShedding = LoadShedding.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            Set(loadShedding);
                        }
                    }
                    finally
                    {
                        Owner.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        public LoadShedding SetNew()
        {
            LoadShedding loadShedding = LoadShedding.Create("LoadShedding", Owner);
            Set(loadShedding);
            return loadShedding;
        }
        public LoadShedding ReplaceNew()
        {
            LoadShedding loadShedding = LoadShedding.Create("LoadShedding", Owner);
            Replace(loadShedding);
            return loadShedding;
        }
    }

}
