/*
 * Stores and loads one facade's stage programming under a NaturalLightOptimizer: a record tying a
 * Facade to three NaturalLightOptimizerStage objects for view, fade fighter and privacy. Objects
 * built by Create hold the live instances. Objects read from the database hold only Ids and
 * resolve each reference through its Fetch delegate on first use. Loading goes through
 * FetchInternal, which returns a cached instance when one exists and otherwise fills a blank one
 * from a given reader row or its own query. WriteProperties stores the four reference Ids, and
 * deleting the object deletes its three stages.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class NaturalLightOptimizerFadeFighterProgramming : ProjectDomainObjectBase
    {
        /// <summary>
        /// The lazy references are assigned only by the full constructor or by
        /// InitializeFromDatabase, so the parameterless constructor leaves them null until one of
        /// those runs.
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, Facade> associatedFacade;
        protected ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage> viewStage;
        protected ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage> fadeFighterStage;
        protected ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage> privacyStage;
        /// <summary>
        /// Built on first read of AssociatedNLOStages and kept afterwards.
        /// </summary>
        private List<NaturalLightOptimizerStage> associatedNLOStages;

        private static ILogger<NaturalLightOptimizerFadeFighterProgramming> Log => BelridorLogging<NaturalLightOptimizerFadeFighterProgramming>.Log;

        /// <summary>
        /// Sets only the object type. FetchInternal fills everything else from the database.
        /// </summary>
        private NaturalLightOptimizerFadeFighterProgramming()
        {
            ObjectType = ObjectType.NaturalLightOptimizerFadeFighterProgramming;
        }

        /// <summary>
        /// Wraps the given live objects directly, so none of the four references needs a database
        /// fetch.
        /// </summary>
        private NaturalLightOptimizerFadeFighterProgramming(string name, ProjectDomainObjectBase belridorParent, Facade facade, NaturalLightOptimizerStage viewStage, NaturalLightOptimizerStage privacyStage, NaturalLightOptimizerStage fadeFighterStage)
            : base(ObjectType.NaturalLightOptimizerFadeFighterProgramming, name, belridorParent)
        {
            associatedFacade = new ReferenceLazyLoad<uint, ObjectType, Facade>(facade);
            this.viewStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(viewStage);
            this.privacyStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(privacyStage);
            this.fadeFighterStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(fadeFighterStage);
        }

        public Facade AssociatedFacade => associatedFacade.Value;

        public NaturalLightOptimizerStage ViewStage => viewStage.Value;

        public NaturalLightOptimizerStage PrivacyStage => privacyStage.Value;

        public NaturalLightOptimizerStage FadeFighterStage => fadeFighterStage.Value;

        /// <summary>
        /// Built once, in the order fade fighter, view, privacy. Reading it resolves all three lazy
        /// stage references. Each call returns a new read-only view over the same list.
        /// </summary>
        public ReadOnlyCollection<NaturalLightOptimizerStage> AssociatedNLOStages
        {
            get
            {
                if (associatedNLOStages == null)
                {
                    associatedNLOStages = new List<NaturalLightOptimizerStage>();
                    associatedNLOStages.Add(FadeFighterStage);
                    associatedNLOStages.Add(ViewStage);
                    associatedNLOStages.Add(PrivacyStage);
                }
                return associatedNLOStages.AsReadOnly();
            }
        }

        /// <summary>
        /// The only way to create a new programming outside the class. The list's AddNew passes the
        /// owning optimizer as parent.
        /// </summary>
        internal static NaturalLightOptimizerFadeFighterProgramming Create(string name, ProjectDomainObjectBase belridorParent, Facade facade, NaturalLightOptimizerStage viewStage, NaturalLightOptimizerStage privacyStage, NaturalLightOptimizerStage fadeFighterStage)
        {
            return new NaturalLightOptimizerFadeFighterProgramming(name, belridorParent, facade, viewStage, privacyStage, fadeFighterStage);
        }

        public static NaturalLightOptimizerFadeFighterProgramming Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Used when a query has already positioned the reader on a row, so FetchInternal uses that
        /// row instead of querying again.
        /// </summary>
        internal static NaturalLightOptimizerFadeFighterProgramming CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetNaturalLightOptimizerFadeFighterProgrammingIdFromReader(reader), reader);
        }

        public static uint GetNaturalLightOptimizerFadeFighterProgrammingIdFromReader(IBelridorDataReader reader)
        {
            // Value throws if the column is null, since the id is required.
            return reader.GetUInt32("NaturalLightOptimizerFadeFighterProgrammingID").Value;
        }

        /// <summary>
        /// Returns null when DeleteManager holds this id under the
        /// NaturalLightOptimizerFadeFighterProgramming object type. A cache hit is returned
        /// without touching the database. On a miss, a blank object
        /// is filled either from the given reader row or by DBFetch when the reader is null. Every
        /// non-null path ends in ValidateAndReturn.
        /// </summary>
        private static NaturalLightOptimizerFadeFighterProgramming FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.NaturalLightOptimizerFadeFighterProgramming, id))
            {
                return null;
            }

            NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming = Cache.GetCache().Get(ObjectType.NaturalLightOptimizerFadeFighterProgramming, id) as NaturalLightOptimizerFadeFighterProgramming;

            if (naturalLightOptimizerFadeFighterProgramming == null)
            {
                naturalLightOptimizerFadeFighterProgramming = new NaturalLightOptimizerFadeFighterProgramming();

                if (reader == null)
                {
                    naturalLightOptimizerFadeFighterProgramming.DBFetch(id);
                }
                else
                {
                    naturalLightOptimizerFadeFighterProgramming.InitializeFromDatabase(reader);
                }
            }
            
            return ValidateAndReturn(naturalLightOptimizerFadeFighterProgramming);
        }

        /// <summary>
        /// Turns each remaining row of the reader into a cached instance, and a null reader is
        /// rejected with BelridorInvalidArgumentException. The created objects are not returned,
        /// only left in the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey._1100000a8, "reader");
            }

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }

        /// <summary>
        /// Runs the select procedure for one id and reads only the first row. When no row exists,
        /// the object stays blank and is never added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerFadeFighterProgramming"))
            {
                dbProvider.Add("@NaturalLightOptimizerFadeFighterProgrammingID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled and are re-enabled before the
            // object is cached.
            SuppressEvent = true;
            
            this.id = GetNaturalLightOptimizerFadeFighterProgrammingIdFromReader(reader);
            this.name = reader.GetNotNullString("Name");
            // Goes through the SetParent override below, so a row whose parent type is not
            // NaturalLightOptimizer throws here.
            this.SetParent((ObjectType)reader.GetInt32("ParentType").Value, reader.GetUInt32("ParentID"));
            
            // Each reference keeps only the stored Id plus a Fetch delegate; the facade and stages
            // are loaded on first access to their property.
            this.associatedFacade = new ReferenceLazyLoad<uint, ObjectType, Facade>(reader.GetUInt32("FacadeID").Value, Facade.Fetch);
            this.viewStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(reader.GetUInt32("ViewStageID").Value, NaturalLightOptimizerStage.Fetch);
            this.fadeFighterStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(reader.GetUInt32("FadeFighterStageID").Value, NaturalLightOptimizerStage.Fetch);
            this.privacyStage = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerStage>(reader.GetUInt32("PrivacyStageID").Value, NaturalLightOptimizerStage.Fetch);
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            MarkOld();
            
            SuppressEvent = false;
            
            // Cached last, so any later lookup by id finds the fully initialised object.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Id is always written; all other columns only while the object is not deleted. Reading
        /// the four reference properties resolves any lazy references not yet loaded.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            Log.LogDebug("Writing NaturalLightOptimizerFadeFighterProgramming ID: {ProgrammingId} to database", this.Id);
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("SortOrder", this.SortOrder);
                
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                
                Log.LogDebug("Writing FacadeID: {FacadeId} to database", AssociatedFacade.Id);
                writer.Write("FacadeID", AssociatedFacade.Id);
                Log.LogDebug("Writing ViewStageID: {ViewStageId} to database", ViewStage.Id);
                writer.Write("ViewStageID", ViewStage.Id);
                Log.LogDebug("Writing FadeFighterStageID: {FadeFighterStageId} to database", FadeFighterStage.Id);
                writer.Write("FadeFighterStageID", FadeFighterStage.Id);
                Log.LogDebug("Writing PrivacyStageID: {PrivacyStageId} to database", PrivacyStage.Id);
                writer.Write("PrivacyStageID", PrivacyStage.Id);
            }
        }

        /// <summary>
        /// Only a NaturalLightOptimizer parent is accepted, resolved lazily from the parent id; any
        /// other type throws BelridorInvalidArgumentException.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.NaturalLightOptimizer)
            {
                this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, NaturalLightOptimizer.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey._100000397, parentObjectType, this.ObjectType);
            }
        }

        /// <summary>
        /// Deletes the three stages in the order fade fighter, view, privacy. The facade is only
        /// referenced, so it is left alone.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.FadeFighterStage.Delete();
            this.ViewStage.Delete();
            this.PrivacyStage.Delete();
        }
    }
}
