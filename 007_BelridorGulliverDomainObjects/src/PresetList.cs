/*
 * Keeps an owner's presets of one type as a domain-object list. Fetch fills the list from the
 * cache when the owner's presets are already loaded, and otherwise from a stored procedure. The
 * constructor fixes the preset type that Fetch filters on and a localized base name from which
 * GetNextObjectName builds default names. The AddNew and InsertNew overloads all create a preset
 * through Preset.Create under the list's owner, with an optional name, type and user, then append
 * it or insert it. Inserting an item also runs the removal hook, so an owner that is a processor
 * system re-raises NextSharedSceneName after either change.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents a list of Preset objects
    /// </summary>
    class PresetList : DomainObjectListBase<Preset, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Stays Regular when the name-based constructor is used, so Fetch then loads Regular
        /// presets.
        /// </summary>
        private PresetType presetType = PresetType.Regular;

        /// <summary>
        /// Represents a domain object list for presets
        /// </summary>
        /// <param name="parent">The owner of the list of presets</param>
        /// <param name="listName">The list name that uniquely identifies a list of presets within the owner object</param>
        /// <param name="type">The type of preset this list will represent</param>
        public PresetList(ProjectDomainObjectBase parent, string listName, PresetType type)
            : base (parent, listName)
        {
            presetType = type;
            // For any type other than these three, DefaultItemBaseName is not set here.
            if (type == PresetType.Regular)
            {
                this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonStrings_ProgrammingModel_MessagePreset);
            }
            else if (type == PresetType.Macro)
            {
                this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonStrings_ProgrammingModel_Message_MacroPreset);
            }
            else if (type == PresetType.SharedScene)
            {
                this.DefaultItemBaseName =  BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonStrings_Presets_SharedScene);
            }
        }

        /// <summary>
        /// Constructor for the presets. This constructor is explicitely for Macros to add the press action floormap for a macro
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        /// <param name="defaultItemBaseName"></param>
        public PresetList(ProjectDomainObjectBase parent, string listName,string defaultItemBaseName)
            : base (parent, listName)
        {
            // presetType keeps its Regular default in this constructor.
            DefaultItemBaseName = defaultItemBaseName;
        }

        /// <summary>
        /// Fetch the list of presets for the owner of the list
        /// </summary>
        public override void Fetch()
        {
            // The id is read before the owner is replaced, and that same id drives both the cache
            // lookup and the database query.
            uint parentSystemId = this.OwnerOfTheList.Id;

            // The owner is replaced with a freshly fetched object of the same kind; any other
            // object type keeps the current owner.
            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.ProcessorSystem:
                    this.OwnerOfTheList = ProcessorSystem.Fetch(parentSystemId);
                    break;

                case ObjectType.Domain:
                    this.OwnerOfTheList = Domain.Fetch(parentSystemId);
                    break;

                case ObjectType.ProgrammingModel:
                    this.OwnerOfTheList = ProgrammingModel.Fetch(parentSystemId);
                    break;
            }

            this.FetchPresetList(parentSystemId);
        }

        #region Preset fetch(privates)

        private void FetchPresetList( uint parentSystemId)
        {

            CacheGetAllChildrenResult result = Cache.GetCache().GetAllChildren(parentSystemId, ObjectType.Preset);
            // Any status other than AllObjectsNotLoaded means presets for this id are in memory, so the list
            // is built from the cache and the database is not queried.
            if (result.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                this.CreateListFromMemory(result, new ObjectType[] { ObjectType.Preset }, true);
                return;
            }

            // Nothing is read for an owner that is still new.
            if (!this.OwnerOfTheList.IsNew)
            {

                using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PresetsForPresetType"))
                {
                    dbProvider.Add("@InpSystemID", new uint?(parentSystemId));
                    // Rows are filtered by this list's preset type, passed as its ushort value.
                    dbProvider.Add("@InpPresetType", new ushort?((ushort)presetType));
                    
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Reuses the cached preset for a row when there is one, so the list shares
                        // instances with the cache.
                        Preset preset = Preset.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(preset);                      
                    }
                }
            }
        
        }
        #endregion

        
        /// <summary>
        /// Adds and returns a newly created preset 
        /// </summary>
        /// <returns>The newly created preset</returns>
        public override Preset AddNew()
        {
            // The name comes from GetNextObjectName(3), which works from DefaultItemBaseName.
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(preset);
            return preset;
        }

        /// <summary>
        /// The overloads below differ only in whether the name is given or generated and whether a
        /// type and user are passed to Preset.Create; each one appends the new preset and returns
        /// it.
        /// </summary>
        public override Preset AddNew(string name)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList);
            this.Add(preset);
            return preset;
        }
        internal Preset AddNew(PresetType presetType)
        {
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList, presetType);
            this.Add(preset);
            return preset;
        }

        internal Preset AddNew(PresetType presetType, User user)
        {
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList, presetType, user);
            this.Add(preset);
            return preset;
        }

     
        internal Preset AddNew(string name, PresetType presetType)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList, presetType);
            this.Add(preset);
            return preset;
        }

        internal Preset AddNew(string name, PresetType presetType, User user)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList, presetType, user);
            this.Add(preset);
            return preset;
        }
        /// <summary>
        /// Inserts and returns a newly created preset at the correct location
        /// </summary>
        /// <returns>The newly created preset</returns>
        public override Preset InsertNew(int index)
        {
            // Works like AddNew, except that the preset is placed at index instead of appended.
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Insert(index, preset);
            return preset;
        }

        public override Preset InsertNew(int index, string name)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList);
            this.Insert(index, preset);
            return preset;
        }
        
        internal Preset InsertNew(int index, PresetType presetType)
        {
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList, presetType);
            this.Insert(index, preset);
            return preset;
        }     
        
        internal Preset InsertNew(int index, string name, PresetType presetType)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList, presetType);
            this.Insert(index, preset);
            return preset;
        }

        internal Preset InsertNew(int index, PresetType presetType, User user)
        {
            Preset preset = Preset.Create(this.GetNextObjectName(3), this.OwnerOfTheList, presetType,user);
            this.Insert(index, preset);
            return preset;
        }

        internal Preset InsertNew(int index, string name, PresetType presetType, User user)
        {
            Preset preset = Preset.Create(name, this.OwnerOfTheList, presetType, user);
            this.Insert(index, preset);
            return preset;
        }

        protected override void InsertItem(int index, Preset item)
        {
            base.InsertItem(index, item);
            // After the base insert, the removal hook runs with the owner's suppression flag, so
            // an insert also re-raises NextSharedSceneName on a processor-system owner.
            this.OnItemRemoved(item, this.OwnerOfTheList.SuppressListChangedEvent);
        }

        protected override void OnItemRemoved(Preset item, bool suppressListchangedEvent)
        {
            // Nothing is raised while the owner suppresses list-changed events or when the owner
            // is not a processor system.
            if (!suppressListchangedEvent)
            {
                ProcessorSystem processorSystem = this.OwnerOfTheList as ProcessorSystem;
                if (processorSystem != null)
                {
                    processorSystem.RaisePropertyChange("NextSharedSceneName");
                }
            }
        }
    }
}
