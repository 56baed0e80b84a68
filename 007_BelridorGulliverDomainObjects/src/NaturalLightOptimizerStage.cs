/*
 * Represents one persisted stage of a daylight-lighting feature, always parented by a
 * `NaturalLightOptimizer`. Stages enter memory through the bulk reader load, `Fetch` or `Create`,
 * and the fetch paths first skip stages pending deletion and reuse cached instances. A stage
 * loaded from the database gets only its id, parent, sort order and a generated name. Its
 * programming model is fetched lazily by id, and its role (view, fade fighter or privacy) is
 * resolved lazily by searching the parent's fade fighter programming list. On save it writes its
 * id and, unless deleted, its sort order and parent.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.NaturalLightOptimizerStageType;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class NaturalLightOptimizerStage : ProjectDomainObjectBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private ProgrammingModelContainer programmingModelContainer;
        /// <summary>
        /// `Unkown` (0) marks a role not yet resolved by the `NaturalLightOptimizerStageType`
        /// getter.
        /// </summary>
        private NaturalLightOptimizerStageType naturalLightOptimizerStageType = NaturalLightOptimizerStageType.Unkown;

        /// <summary>
        /// Used by the fetch paths: only the object type is set here, and the remaining state comes
        /// from `InitializeFromDatabase`.
        /// </summary>
        protected NaturalLightOptimizerStage()
        {
            ObjectType = ObjectType.NaturalLightOptimizerStage;
        }

        protected NaturalLightOptimizerStage(ProjectDomainObjectBase belridorParent, string name)
            : base(ObjectType.NaturalLightOptimizerStage, name, belridorParent)
        {
            // Touching the container first creates it and fetches programming for the current
            // `Id`, then a local single-action programming model is created before
            // preference defaults are applied.
            ProgrammingModelContainer.CreateNewLocalProgrammingModel(ObjectType.SingleActionProgrammingModel);
            InitializeDefaultValuesFromPreference();
        }

        internal static NaturalLightOptimizerStage Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new NaturalLightOptimizerStage(belridorParent, name);
        }

        internal ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                // Created on first access and filled from the database by this stage's `Id`, so
                // the id must be set before the first access.
                if (programmingModelContainer == null)
                {
                    programmingModelContainer = new ProgrammingModelContainer(this, nameof(ProgrammingModel));
                    programmingModelContainer.FetchProgramingForNaturalLightOptimizerStage(Id);
                }
                return programmingModelContainer;
            }
        }

        public ProgrammingModel ProgrammingModel => ProgrammingModelContainer.ProgrammingModel;

        public NaturalLightOptimizerStageType NaturalLightOptimizerStageType
        {
            get
            {
                // The role is cached once found; if no list entry matches, it stays `Unkown`
                // and the search runs again on the next read.
                if (naturalLightOptimizerStageType == NaturalLightOptimizerStageType.Unkown)
                {
                    // The cast assumes the parent is a `NaturalLightOptimizer`, which `SetParent`
                    // enforces for stages loaded from the database.
                    NaturalLightOptimizerFadeFighterProgrammingList nloFadeFighterProgrammingList = ((NaturalLightOptimizer)BelridorParent).ChildNaturalLightOptimizerFadeFighterProgramming;

                    // View is checked before fade fighter and privacy, so the first matching role
                    // wins.
                    if (nloFadeFighterProgrammingList.Any(i => i.ViewStage.Id == Id))
                    {
                        naturalLightOptimizerStageType = View;
                    }
                    else if (nloFadeFighterProgrammingList.Any(i => i.FadeFighterStage.Id == Id))
                    {
                        naturalLightOptimizerStageType = FadeFighter;
                    }
                    else if (nloFadeFighterProgrammingList.Any(i => i.PrivacyStage.Id == Id))
                    {
                        naturalLightOptimizerStageType = Privacy;
                    }
                }
                  
                return naturalLightOptimizerStageType;
            }
        }

        protected override void DeleteDescendants()
        {
            // Deleting a stage clears its programming model container.
            ProgrammingModelContainer.Clear();
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled from the row, so loading raises no
            // change notifications.
            SuppressEvent = true;
            id = GetNLOStageIDFromReader(reader);
            // The name is generated from the id, for example id 7 gives "Stage 7".
            name = $"Stage {id}";
            SetParent((ObjectType)reader.GetInt32("ParentType"), reader.GetUInt32("ParentID"));
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // Marks the object as matching the database before it is cached, so later fetches by
            // id return this same instance.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        public static uint GetNLOStageIDFromReader(IBelridorDataReader reader) => reader.GetUInt32("NaturalLightOptimizerStageID").Value;

        internal override void WriteProperties(IWriter writer)
        {
            Log.LogDebug("Writing NLO Stage Id {StageId} to database", Id);
            writer.Write(nameof(Id), Id);
            // A deleted stage writes only its id; sort order and parent are written only for live
            // stages.
            if (!IsDeleted)
            {
                writer.Write(nameof(SortOrder), SortOrder);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected with an exception; otherwise every row is turned into
                // a stage or matched to its cached instance.
                throw new BelridorInvalidArgumentException(I18NStringKey.MessageCreateIsInvalid, nameof(reader));
            }

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }

        #region Fetch Methods

        public static NaturalLightOptimizerStage Fetch(uint id) => FetchInternal(id);

        #endregion

        #region Private Methods

        internal static NaturalLightOptimizerStage CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) => FetchInternal(GetNaturalLightOptimizerStageIdFromReader(reader), reader);

        public static uint GetNaturalLightOptimizerStageIdFromReader(IBelridorDataReader reader) => reader.GetUInt32("NaturalLightOptimizerStageID").Value;

        private static NaturalLightOptimizerStage FetchInternal(uint id, IBelridorDataReader reader = null)
        {
            // Stages pending deletion return null, even when cached.
            if (DeleteManager.IsContained(ObjectType.NaturalLightOptimizerStage, id))
            {
                return null;
            }

            NaturalLightOptimizerStage stage = Cache.GetCache().Get(ObjectType.NaturalLightOptimizerStage, id) as NaturalLightOptimizerStage;
            if (stage == null)
            {
                // On a cache miss the stage is built from the supplied row or, with no reader,
                // fetched by id with its own query.
                stage = new NaturalLightOptimizerStage();
                if (reader == null)
                {
                    stage.DBFetch(id);
                }
                else
                {
                    stage.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(stage);
        }

        protected void DBFetch(uint id)
        {
            // Runs the stage select procedure for this id; if no row comes back, the stage keeps
            // only its object type.
            using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerStage"))
            {
                db.Add("@NaturalLightOptimizerStageID", id);
                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only a `NaturalLightOptimizer` parent is accepted; it is held as a lazy reference
            // resolved through `NaturalLightOptimizer.Fetch`. Any other parent type throws.
            if (parentObjectType == ObjectType.NaturalLightOptimizer)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, NaturalLightOptimizer.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.MessageUnexpectedValue, parentObjectType, ObjectType);
            }
        }

        #endregion
    }
}
