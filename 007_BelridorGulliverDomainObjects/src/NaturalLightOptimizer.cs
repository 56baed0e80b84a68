/*
 * Represents a daylight-driven shade optimizer that belongs to a domain and links to areas and
 * timeclock associations, owns a list of stages and a list of per-facade programming entries, and
 * can hold a weather manager. New instances come from Create, which builds a by-day schedule and
 * one programming entry with three fresh stages for each facade of the parent domain. Saved
 * instances come from Fetch or LoadAllObjectsFromDB: the cache is checked first, and otherwise a
 * row is read through InitializeFromDatabase, which registers the object in the cache. Child
 * lists, associations, the schedule container and the weather manager are created only when first
 * read, so reading them may query the database. CompileProcessorsToTransferTo uses the assigned
 * areas and shade groups to decide which processors receive the data.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Creation, assignment and unassignment go through command objects such as AssignItemCommand
    /// and AddNewChildCommand, while the matching *Internal methods do the actual change.
    /// </summary>
    [BelridorLogging]
    public class NaturalLightOptimizer : AssignableObjectBase
    {
        /// <summary>
        /// Backing field for EventScheduleContainer, created when the property is first read.
        /// </summary>
        private TimeClockEventScheduleContainer eventScheduleContainer;

        //Children
        private NaturalLightOptimizerFadeFighterProgrammingList childNaturalLightOptimizerFadeFighterProgramming;
        /// <summary>
        /// Backing fields for the two child lists, fetched from the database when first read.
        /// </summary>
        private NaturalLightOptimizerStageList childNaturalLightOptimizerStage;

        //Associated 
        private AssociationList<Area, NaturalLightOptimizer> areas;
        /// <summary>
        /// Backing fields for association lists: areas are filled by a loader callback, and
        /// timeclock associations are filled directly by
        /// FetchTimeclockAssignableObjectAssociationsForNLO.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;

        // Manager
        private NaturalLightOptimizerWeatherManager nloWeatherManager;

        /// <summary>
        /// Used only by FetchInternal to make an empty shell that DBFetch or InitializeFromDatabase
        /// then fills, so it sets nothing beyond the object type.
        /// </summary>
        private NaturalLightOptimizer():base()
        {
            ObjectType = ObjectType.NaturalLightOptimizer;
        }

        /// <summary>
        /// Builds a brand-new optimizer; belridorParent must be a Domain, because
        /// CreateNaturalLightOptimizerFadeFighterProgramming casts it to Domain to read its
        /// facades.
        /// </summary>
        private NaturalLightOptimizer(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.NaturalLightOptimizer, name, belridorParent)
        {            
            SetIntegrationId();

            // The default schedule is by day and covers every weekday, so a new optimizer starts
            // active on all days.
            var schedule = CreateEventSchedule(TimeclockEventScheduleType.ByDay);
            ((TimeClockEventScheduleByDay)schedule).WeekDays = Belridor.Gulliver.Infrastructure.DomainObjectFramework.WeekDays.All;
            
            // Creates one programming entry for each facade that exists at creation time; facades
            // added later are not covered by this call.
            CreateNaturalLightOptimizerFadeFighterProgramming();
        }
        /// <summary>
        /// These timing values come from one shared NaturalLightOptimizerSetting instance, so every
        /// optimizer reports the same start and end times and the same offsets.
        /// </summary>
        public uint StartTime => Singleton<NaturalLightOptimizerSetting>.Instance.StartTime;

        public uint EndTime => Singleton<NaturalLightOptimizerSetting>.Instance.EndTime;

        public int StartTimeOffSet => Singleton<NaturalLightOptimizerSetting>.Instance.StartTimeOffSet;

        public int EndTimeOffSet => Singleton<NaturalLightOptimizerSetting>.Instance.EndTimeOffSet;

        public NaturalLightOptimizerFadeFighterProgrammingList ChildNaturalLightOptimizerFadeFighterProgramming
        {
            get
            {
                // The first read creates the list and fetches its stored rows, and later reads
                // return the same list.
                if (childNaturalLightOptimizerFadeFighterProgramming == null)
                {
                    childNaturalLightOptimizerFadeFighterProgramming = new NaturalLightOptimizerFadeFighterProgrammingList(this, "ChildNaturalLightOptimizerFadeFighterProgramming");
                    childNaturalLightOptimizerFadeFighterProgramming.Fetch();
                }
                return childNaturalLightOptimizerFadeFighterProgramming;
            }
        }

        public NaturalLightOptimizerStageList ChildNaturalLightOptimizerStage
        {
            get
            {
                if (childNaturalLightOptimizerStage == null)
                {
                    childNaturalLightOptimizerStage = new NaturalLightOptimizerStageList(this, "ChildNaturalLightOptimizerStage");
                    childNaturalLightOptimizerStage.Fetch();
                }
                return childNaturalLightOptimizerStage;
            }
        }

        /// <summary>
        /// Reading this view triggers the lazy fetch of the programming list when that has not
        /// happened yet.
        /// </summary>
        public BelridorObservableReadOnlyCollection<NaturalLightOptimizerFadeFighterProgramming> ObservableNLOFadeFighterProgramming =>
            ChildNaturalLightOptimizerFadeFighterProgramming.GetObservableContents();

        public TimeClockEventScheduleContainer EventScheduleContainer
        {
            get
            {
                // The container is created without a database fetch, unlike the child lists above.
                if (eventScheduleContainer == null)
                {
                    eventScheduleContainer = new TimeClockEventScheduleContainer(this, "TimeClockEventSchedule");
                }
                return eventScheduleContainer;
            }
        }

        internal AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                // FetchTimeclockAssignableObjectAssociationsForNLO assigns the backing field
                // itself, so the property returns the loaded list.
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForNLO();
                }
                return timeclockAssignableObjectAssociations;
            }
        }

        public override ControlType ControlType
        {
            get
            {
                return ControlType.NaturalLightOptimizer;
            }
        }

        public NaturalLightOptimizerWeatherManager NLOWeatherManager
        {
            get
            {
                // A null field means the weather manager has not been loaded yet, so every read
                // while it is null retries NaturalLightOptimizerWeatherManager.Fetch with this Id.
                if(nloWeatherManager == null)
                {
                    nloWeatherManager = NaturalLightOptimizerWeatherManager.Fetch(this.Id);
                }
                return (nloWeatherManager);
            }
            // Setting the property also raises a change notification and marks the optimizer
            // dirty, which direct writes to the field do not do.
            private set
            {
                nloWeatherManager = value;
                RaisePropertyChangeAndMarkDirty("NLOWeatherManager");
            }
        }

        internal static NaturalLightOptimizer Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new NaturalLightOptimizer(name, belridorParent);
        }

        /// <summary>
        /// Returns null when the object is queued for deletion, and otherwise returns the cached
        /// instance or a new one loaded from the database.
        /// </summary>
        public static NaturalLightOptimizer Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return TimeclockAssignableObjectAssociations.GetContents();
        }

        internal static NaturalLightOptimizer CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Each reader row either builds a new instance from that row or returns the cached
            // one, so reading the same ID twice never creates a second object.
            return FetchInternal(GetNaturalLightOptimizerIdFromReader(reader), reader);
        }

        public static uint GetNaturalLightOptimizerIdFromReader(IBelridorDataReader reader)
        {
            // The column is read as a nullable value, so a null NaturalLightOptimizerID makes
            // .Value throw InvalidOperationException.
            return reader.GetUInt32("NaturalLightOptimizerID")!.Value;
        }

        private static NaturalLightOptimizer FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects that are pending deletion are reported as absent, even when they are still
            // in the cache.
            if (DeleteManager.IsContained(ObjectType.NaturalLightOptimizer, id))
            {
                return null;
            }

            var retNaturalLightOptimizer = Cache.GetCache().Get(ObjectType.NaturalLightOptimizer, id) as NaturalLightOptimizer;

            // On a cache miss, the object is loaded by its own query when no reader is given, or
            // from the current row of the caller's reader otherwise.
            if (retNaturalLightOptimizer == null)
            {
                retNaturalLightOptimizer = new NaturalLightOptimizer();

                if (reader == null)
                {
                    retNaturalLightOptimizer.DBFetch(id);
                }
                else
                {
                    retNaturalLightOptimizer.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(retNaturalLightOptimizer);
        }

        /// <summary>
        /// Runs sel_NaturalLightOptimizer for one ID; when no row comes back,
        /// InitializeFromDatabase is not called and the object keeps only the state set by the
        /// private constructor.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizer"))
            {
                provider.Add("@NaturalLightOptimizerID", id);

                var reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Reads every remaining row of a reader that the caller has already run and loads each
        /// optimizer through the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObjectReaderMissing, "reader");
            }

            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }


        /// <summary>
        /// Builds the timeclock association list while events are suppressed, and restores both the
        /// previous dirty state and the previous event setting afterwards, so a plain read does not
        /// look like an edit.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForNLO()
        {
            var itemsAreDirty = false;
            var savedSuppressEvent = SuppressEvent;

            SuppressEvent = true;
            // The dirty flag is recorded before AssignItemInternal runs, so the MarkClean call at
            // the end can undo any dirtiness caused by the load.
            itemsAreDirty = IsDirty;
            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this,
                "TimeclockAssignableObjectAssociations");

            // A new optimizer has no stored rows, so its list stays empty and no query runs.
            if (IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    provider.Add("@InpAssignableObjectAssignedToID", Id);
                    var reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        var association = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each association's own dirty flag is kept across the assign, and MarkOld
                        // tells the framework that the association already exists in the database.
                        var associationIsDirty = association.IsDirty;
                        AssignItemInternal(association);
                        if (!associationIsDirty)
                        {
                            association.MarkClean();
                        }
                        association.MarkOld();
                    }
                }
            }
            if (!itemsAreDirty)
            {
                MarkClean();
            }
            SuppressEvent = savedSuppressEvent;
        }
        /// <summary>
        /// Fills fields directly so that no change events fire, marks the object as stored, and
        /// only then adds it to the cache and prepares the lazy area list.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent is set back to false at the end, not to the value it had before this
            // call.
            SuppressEvent = true;

            id = GetNaturalLightOptimizerIdFromReader(reader);
            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent type is stored as a byte and cast to ObjectType, and SetParent accepts
            // only Domain.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

            MarkOld();
            SuppressEvent = false;
            // Once it is cached, later FetchInternal calls for this ID return this instance.
            Cache.GetCache().Add(this);
            CreateAssignedAreasList();
        }

        /// <summary>
        /// Writes the Id always, and writes the other properties only for an object that is not
        /// deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("Name", Name);
                writer.Write("SortOrder", SortOrder);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // The null check reads the property, which may load the weather manager, so the
                // field it then uses has been populated when one exists.
                if (NLOWeatherManager != null)
                {
                    nloWeatherManager.Write();
                }
            }
        }

        /// <summary>
        /// Removes the weather manager first, then clears the occupied and unoccupied schedule,
        /// then deletes the programming entries and finally the stages they use.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Delete NLO Schedule for Weather Manager
            DeleteWeatherManager();

            // Delete NLO Schedule for Occupied and Unoccupied Event
            EventScheduleContainer.Clear();
            ChildNaturalLightOptimizerFadeFighterProgramming.DeleteAll();
            ChildNaturalLightOptimizerStage.DeleteAll();
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.Domain)
            {
                // The domain is not loaded here; the lazy reference calls Domain.Fetch with
                // parentID only when the parent is first needed.
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParentForObjectType, parentObjectType, ObjectType);
            }
        }

        /// <summary>
        /// Both directions can be called safely more than once, because creating returns early when
        /// a manager exists and deleting returns early when none exists.
        /// </summary>
        public void ToggleWeather(bool enable)
        {
            if (enable)
            {
                CreateAndAssignWeatherManager();
            }
            else
            {
                DeleteWeatherManager();
            }
        }

        public void CreateAndAssignWeatherManager()
        {
            // Reading the property first tries to load a stored manager, so a saved one is reused
            // and not replaced by a second one.
            if(NLOWeatherManager != default)
            {
                return;
            }

            Log.LogDebug("Creating Weather Manager for Natural Light Optimizer {nloId}", this.id);
            // The field is assigned directly and the notification is raised by hand, which matches
            // what the private setter does.
            nloWeatherManager = new NaturalLightOptimizerWeatherManager(this.Id);
            RaisePropertyChangeAndMarkDirty("NLOWeatherManager");
        }

        public void DeleteWeatherManager()
        {
            // Return if Weather Manager is not created
            if (NLOWeatherManager == default)
            {
                return;
            }
            
            // Delete Weather Manager
            Log.LogDebug("Deleting Weather Manager for Natural Light Optimizer {nloId}", this.id);
            // Deletes the manager's stored data, then clears it through the setter so the
            // optimizer is marked dirty.
            nloWeatherManager.Delete();
            NLOWeatherManager = null;
        }

        /// <summary>
        /// Runs the creation through a command and reads the resulting schedule back from the
        /// optimizer that the command returns.
        /// </summary>
        private TimeClockEventSchedule CreateEventSchedule(TimeclockEventScheduleType scheduleType)
        {
            CreateTimeClockEventScheduleCommand command = new CreateTimeClockEventScheduleCommand(this, scheduleType);
            var ret = command.Execute() as NaturalLightOptimizer;
            return ret.EventScheduleContainer.TimeClockEventSchedule;
        }

        internal TimeClockEventSchedule CreateEventScheduleInternal(TimeclockEventScheduleType scheduleType)
        {
            // A new schedule is created only when there is none or the requested type differs; for
            // example, asking for ByDay when a ByDay schedule exists returns that schedule
            // unchanged and does not mark the optimizer dirty.
            if (EventScheduleContainer.TimeClockEventSchedule == null || EventScheduleContainer.ScheduleType != scheduleType)
            {
                EventScheduleContainer.CreateNewTimeClockEventSchedule(scheduleType);
                this.RaisePropertyChangeAndMarkDirty("TimeClockEventSchedule");
            }

            return EventScheduleContainer.TimeClockEventSchedule;
        }

        internal void CreateNaturalLightOptimizerFadeFighterProgramming(Facade facade)
        {
            Log.LogInformation("Creating new NaturalLightOptimizer Stages");
            // C# evaluates arguments from left to right, so the three stages are created in order
            // and become the view, privacy and fade-fighter stages respectively.
            AddNewNaturalLightOptimizerFadeFighterProgrammigCommand command = new AddNewNaturalLightOptimizerFadeFighterProgrammigCommand(this, facade, CreateNaturalLightOptimizerStage(), CreateNaturalLightOptimizerStage(), CreateNaturalLightOptimizerStage());
            command.Execute();
        }

        /// <summary>
        /// Convenience overload that creates three new stages through commands and then adds the
        /// programming entry directly, without a command.
        /// </summary>
        internal NaturalLightOptimizerFadeFighterProgramming AddNewNaturalLightOptimizerFadeFighterProgrammingInternal(Facade associatedFacade)
        {
            return AddNewNaturalLightOptimizerFadeFighterProgrammingInternal(
            associatedFacade,
            CreateNaturalLightOptimizerStage(),
            CreateNaturalLightOptimizerStage(),
            CreateNaturalLightOptimizerStage());
        }

        public NaturalLightOptimizerFadeFighterProgramming AddNewNaturalLightOptimizerFadeFighterProgrammingInternal(Facade associatedFacade, NaturalLightOptimizerStage viewStage, NaturalLightOptimizerStage privacyStage, NaturalLightOptimizerStage fadeFighterStage)
        {
            return ChildNaturalLightOptimizerFadeFighterProgramming.AddNew(associatedFacade, viewStage, privacyStage, fadeFighterStage);
        }

        /// <summary>
        /// Collects the distinct shade groups assigned in the first preset of each stage's
        /// programming model, skipping stages that have no model; the query is deferred, so Any()
        /// stops at the first result.
        /// </summary>
        public IEnumerable<ShadeGroup> GetAssignedShadeGroups()
        {
            return ChildNaturalLightOptimizerFadeFighterProgramming.
                SelectMany(pro => pro.AssociatedNLOStages).
                Where(stage => stage.ProgrammingModel != null).
                Select(stage => stage.ProgrammingModel).
                SelectMany(prog => prog.ObservablePresets[0].ObservablePresetAssignments.Select(assignanble => assignanble.AssignableObject as ShadeGroup)).
                Distinct();
        }

        /// <summary>
        /// Stages are the only child type this optimizer creates, and any other type throws.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            if (childObjectType == ObjectType.NaturalLightOptimizerStage)
            {
                return this.ChildNaturalLightOptimizerStage.AddNew();
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.UnsupportedDomainObjectChild, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Creates a stage through AddNewChildCommand, which comes back to AddNewChildInternal, and
        /// returns the command's child.
        /// </summary>
        NaturalLightOptimizerStage CreateNaturalLightOptimizerStage()
        {
            var command = new AddNewChildCommand(this, ObjectType.NaturalLightOptimizerStage);
            command.Execute();
            var stage = command.Child as NaturalLightOptimizerStage;
            Log.LogDebug("Newly created Natural Light Optimizer Stage: {StageId}", stage.Id);
            return stage;
        }

        /// <summary>
        /// The parent is cast to Domain, and every facade of that domain gets its own programming
        /// entry with three stages.
        /// </summary>
        void CreateNaturalLightOptimizerFadeFighterProgramming()
        {
            var facades = ((Domain)BelridorParent).ChildFacades;
            foreach (var facade in facades)
            {
                Log.LogDebug("Creating NaturalLightOptimizerFadeFighterProgramming for Facade: {FacadeId}", facade.Id);
                CreateNaturalLightOptimizerFadeFighterProgramming(facade);
            }

        }

		/// <summary>
		/// Integrity checking and repair are handled by the shared association resolver.
		/// </summary>
		public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
		{
			return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
		}

		internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Area:
                    AssignedAreas.AddItem(child as Area);
                    // Assigning an area also renames the optimizer after it; for example,
                    // assigning an area named Lobby makes the name Lobby.
                    name = (child as Area).Name;
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.AddItem(child as TimeclockAssignableObjectAssociation);
                    break;
                default:
                    // Only areas and timeclock associations can be assigned, and every other type
                    // throws.
                    throw new BelridorInvalidArgumentException(I18NStringKey.CannotAssignNonScheduleItemToProcessor, this.GetType().ToString());
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Area:
                    AssignedAreas.RemoveItem(child as Area);
                    // After a removal the name follows the first remaining area, or becomes
                    // "Domain" when no areas are left.
                    if (areas.Any())
                    {
                        name = areas.GetContents()[0].Name;
                    }
                    else
                    {
                        name = "Domain";
                    }
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.RemoveItem(child as TimeclockAssignableObjectAssociation);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.CannotAssignNonScheduleItemToProcessor, this.GetType().ToString());
            }
        }

        /// <summary>
        /// Goes through AssignItemCommand, which routes to AssignItemInternal; UnassignArea does
        /// the same through UnassignItemCommand.
        /// </summary>
        public void AssignArea(Area area)
        {
            var command = new AssignItemCommand(this, area);
            command.Execute();
        }

        public void UnassignArea(Area area)
        {
            var command = new UnassignItemCommand(this, area);
            command.Execute();
        }

        public ReadOnlyCollection<Area> GetAssignedAreas()
        {
            return AssignedAreas.GetContents();
        }

        /// <summary>
        /// An optimizer with areas but no shade groups is mapped only by its own Id, while one with
        /// shade groups, or one with no areas, uses the base compilation.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //Association to an available area qualifies the processor(s) of the NLO for transfer
            if (GetAssignedAreas().Any())
            {
                if (GetAssignedShadeGroups().Any())
                {
                    base.CompileProcessorsToTransferTo();
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        /// <summary>
        /// Creates the lazy area list when it has not been set, since InitializeFromDatabase is
        /// skipped for new objects.
        /// </summary>
        private AssociationList<Area, NaturalLightOptimizer> AssignedAreas
        {
            get
            {
                if (areas == null)
                {
                    CreateAssignedAreasList();
                }
                return areas;
            }
        }

        private void CreateAssignedAreasList()
        {
            // FetchAreasForThisNLO is passed to the list as its loader, and the list does not
            // query the database itself.
            areas = new AssociationList<Area, NaturalLightOptimizer>(this, "AreaAssignedToNaturalLightOptimizer", FetchAreasForThisNLO);
        }

        private void FetchAreasForThisNLO()
        {
            // The dirty flag is taken before loading, so that renaming during the load does not
            // leave a clean optimizer marked dirty.
            var itemsAreDirty = IsDirty;
            if (IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreaToNaturalLightOptimizer"))
                {
                    provider.Add("@NaturalLightOptimizerID", Id);
                    var reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        var area = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (area != null)
                        {
                            // Areas are added with LoadItem rather than AssignItemInternal, and
                            // the name is overwritten for each row, so it ends as the name of the
                            // last area read.
                            areas.LoadItem(area);
                            name = area.Name;
                        }
                    }
                }
            }
            if (!itemsAreDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// One logger is shared by every instance, taken from BelridorLogging.
        /// </summary>
        private static ILogger<NaturalLightOptimizer> Log => BelridorLogging<NaturalLightOptimizer>.Log;
    }
}
