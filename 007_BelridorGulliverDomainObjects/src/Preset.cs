/*
 * Preset is the domain object for a scene. It owns an ordered list of preset assignments, which
 * say what the scene does to each assignable object, and it is linked to execution actions,
 * programming models, user macro associations and at most one curated content template. Instances
 * come from the shared cache or are read from the database, and each related list is built and
 * fetched on first access; the fetches restore the earlier dirty state so that loading is not
 * counted as an edit. Edits to assignments run through command objects whose Execute calls back
 * into the internal add, move, assign and unassign methods here. Copy and paste work in two passes
 * through ClipboardContext: CloneInternal picks or creates the target and records source-to-target
 * links in the clipboard cache, and CloneAssociations later pastes the assignments along those
 * links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;

using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Participant as: Scene,Shade,Fan,ABL
    /// </summary>
    public class Preset : DomainControlBase
    {
        #region Member Variables

        /// <summary>
        /// Execution actions that use this preset. The list is created on first access through
        /// AssociatedExecutionActions, or at the end of InitializeFromDatabase, and its database
        /// fetch is handed to the list as a callback.
        /// </summary>
        private AssociationList<ExecutionAction, Preset> associatedExecutionActions;
        /// <summary>
        /// Programming models that use this preset. The field stays null until
        /// AssociatedProgrammingModels first runs FetchAssociatedProgrammingModelsForThisPreset,
        /// which both creates and fills it.
        /// </summary>
        private AssociationList<ProgrammingModel, Preset> associatedProgrammingModels;
        /// <summary>
        /// Ordered child preset assignments, null until ChildPresetAssignments first builds and
        /// fetches the list. Methods that read this field directly, such as
        /// ContainsAssignableObject, read the property first so that the field is populated.
        /// </summary>
        private PresetAssignmentList childPresetAssignments;
        private CuratedContentTemplateList childCuratedContentTemplates;
        /// <summary>
        /// Cached answer to whether a TimeClock is an ancestor; null means not yet computed. Once
        /// it is set, nothing here recomputes it.
        /// </summary>
        private bool? isTimeClockPreset;
        /// <summary>
        /// Runtime wrapper created on first request and reused for the lifetime of this preset.
        /// </summary>
        private PresetRuntimeDomainObject runtimePreset;
        private AssociationList<UserMacroAssociation, Preset> associatedUserMacroAssociations;
        /// <summary>
        /// Loaded from the IsGPDPreset column and changed through SetProperty. DecodePresetType
        /// also derives it from the flag bit of a processor byte.
        /// </summary>
        private bool isGPDPreset;
        /// <summary>
        /// Loaded from the SmartProgrammingDefaultGUID column. It is copied by CopyProperties and
        /// CloneInternal and compared in IsCloneOfInternal, so two presets only count as clones
        /// when their values match.
        /// </summary>
        private Guid smartProgrammingDefaultGUID;

        #endregion

        #region Fields

        /// <summary>
        /// The IHA preset.
        /// </summary>
        internal const string IHA_PRESET = "IHA$PRESET";

        /// <summary>
        /// Regular until a constructor sets another type or InitializeFromDatabase writes the
        /// stored byte directly. The database load bypasses SetProperty.
        /// </summary>
        private PresetType presetTypeValue = PresetType.Regular;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="Preset"/> class.
        /// </summary>
        static Preset()
        {
            // Runs once, before Preset is first used, and registers the rules checked for presets
            // and their commands: unique names at the same level, unique macro names per user, an
            // execution action sharing the preset's parent, a cap on shared scenes per area, and
            // the area-versus-zone restriction for both add-assignment commands. The second name
            // rule is bound to MakeSharedPresetCommand, so converting a preset to shared is
            // checked for duplicate names as well.
            PresetNameUniqueAtSameLevel.Create(typeof(Preset), "Name", Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DuplicatePresetName);
            UniqueMacroPresetNamePerUser.Create(typeof(Preset), "Name", Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DuplicateMacroPresetNameInUser);
            ExecutionActionAndPresetHaveSameParent.Create(typeof(AssignItemCommand), typeof(ExecutionAction), Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.ExecutionActionAndPresetHaveSameParentRule);
            MaxSharedScenesPerArea.Create(typeof(MakeSharedPresetCommand), typeof(Preset), Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.TooManySharedScenesForParentRule);
            PresetNameUniqueAtSameLevel.Create(typeof(Preset), typeof(MakeSharedPresetCommand), Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DuplicatePresetName);

            // Zone and Area cannot be progammed together rules for Preset only
            CanProgramAreaAndZoneOnSamePreset.Create(typeof(AddNewPresetChildPresetAssignmentCommand), typeof(Preset), Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.AreaAndZoneCannotBeProgrammedTogetherRule);
            CanProgramAreaAndZoneOnSamePreset.Create(typeof(AddNewUnaffectedPresetAssignmentCommand), typeof(Preset), Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.AreaAndZoneCannotBeProgrammedTogetherRule);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="Preset"/> class from being created.
        /// </summary>
        protected Preset()
        {
            // Used by FetchInternal, which fills the object from the database afterwards. Name,
            // parent and PresetType keep their defaults until InitializeFromDatabase runs.
            ObjectType = ObjectType.Preset;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Preset"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="presetType">The preset type.</param>
        protected Preset(string name, ProjectDomainObjectBase belridorParent, PresetType presetType)

            : base(ObjectType.Preset, name, belridorParent)
        {
            // Set through the property so the change goes through SetProperty. When presetType is
            // the default Regular, the setter does nothing.
            PresetType = presetType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Preset"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="presetType">The preset type.</param>
        /// <param name="user">The assigned user</param>
        protected Preset(string name, ProjectDomainObjectBase belridorParent, PresetType presetType, User user)

            : base(ObjectType.Preset, name, belridorParent)
        {
            PresetType = presetType;
            // Assign a user to the macro
            if (presetType == PresetType.Macro)
            {
                // Only macros get a user link, so user is used only when presetType is Macro and
                // must then be non-null. PresetType is assigned before the link is created, so the
                // new association already sees a macro preset.
                user.AddNewUserMacroAssociation(this);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Preset"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        protected Preset(string name, ProjectDomainObjectBase belridorParent)

            : base(ObjectType.Preset, name, belridorParent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Preset"/> class.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        protected Preset(ObjectType objectType, string name, SceneController belridorParent)

            : base(objectType, name, belridorParent)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the execution actions associated with this preset.
        /// this will create a new list if not already created.
        /// </summary>
        private AssociationList<ExecutionAction, Preset> AssociatedExecutionActions
        {
            get
            {
                if (this.associatedExecutionActions == null)
                {
                    // Builds an empty list whose fetch callback is
                    // FetchAssociatedExecutionActionsForThisPreset. The database is not read here.
                    this.CreateAssociatedExecutionActionList();
                }

                return this.associatedExecutionActions;
            }
        }

        /// <summary>
        /// Gets the programming models associated with this preset.
        /// this will create a new list if not already created.
        /// </summary>
        private AssociationList<ProgrammingModel, Preset> AssociatedProgrammingModels
        {
            get
            {
                if (this.associatedProgrammingModels == null)
                {
                    // Unlike the execution action list, this list has no callback: it is created
                    // and read from the database in one step.
                    this.FetchAssociatedProgrammingModelsForThisPreset();
                }

                return this.associatedProgrammingModels;
            }
        }

        /// <summary>
        /// Gets the list of preset assignment that belong to this Preset
        /// </summary>
        /// <value>The child preset assignments.</value>
        private PresetAssignmentList ChildPresetAssignments
        {
            get
            {
                if (this.childPresetAssignments == null)
                {
                    this.childPresetAssignments = new PresetAssignmentList(this, "ChildPresetAssignments");
                    // The database is read only the first time the list is needed; later reads
                    // reuse the same list object, so entries added afterwards stay in memory.
                    this.childPresetAssignments.Fetch();
                }

                return this.childPresetAssignments;
            }
        }

        /// <summary>
        /// Gets the list of curated content templates assciated with this preset.
        /// </summary>
        /// <value>The child curated content templates.</value>
        private CuratedContentTemplateList ChildCuratedContentTemplates
        {
            get
            {
                // This isn't automatically fetched since the list should just ever contain 0 or 1 items.
                if (this.childCuratedContentTemplates == null)
                {
                    this.childCuratedContentTemplates = new CuratedContentTemplateList(this, "ChildCuratedContentTemplates");
                    this.childCuratedContentTemplates.Fetch();
                }

                return this.childCuratedContentTemplates;
            }
        }

        /// <summary>
        /// Content template id, which is an index into kContentTemplatesInProcessor[],
        /// that describes the content template associated with this preset.
        /// Will be null if no CuratedContentTemplate association exists.
        /// </summary>
        public int? CuratedContentTemplateId
        {
            get
            {
                CuratedContentTemplateList list = this.ChildCuratedContentTemplates;
                // Only the first entry is read, because the association list normally holds 0 or 1
                // items. Example: one template with ContentTemplateId 5 gives 5, and an empty list
                // gives null. The cast to int? gives both branches of the conditional the same
                // type.
                return (0 < list.Count) ? (int?)list[0].ContentTemplateId : null;
            }
        }

        /// <summary>
        /// Area in which this preset is being used.
        /// Will be null if no CuratedContentTemplate association exists.
        /// </summary>
        public uint? CuratedContentTemplateAreaId
        {
            get
            {
                CuratedContentTemplateList list = this.ChildCuratedContentTemplates;
                return (0 < list.Count) ? list[0].AreaId : null;
            }
        }

        /// <summary>
        /// Gets or sets the type of the preset.
        /// </summary>
        public PresetType PresetType
        {
            get
            {
                return this.presetTypeValue;
            }
            internal set
            {
                // Skips SetProperty when the value is unchanged, so assigning the current type
                // raises no change and does not mark the preset dirty.
                if (this.presetTypeValue != value)
                {
                    this.SetProperty("PresetType", value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is global.
        /// </summary>
        public bool IsGlobal
        {
            get
            {
                // A Regular preset directly under the Domain is global, and the same parent with
                // PresetType Macro makes it a macro, so the two flags are never both true. A
                // shared scene is neither, wherever it sits.
                return this.BelridorParent is Domain && this.PresetType == PresetType.Regular;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is macro.
        /// </summary>
        public bool IsMacro
        {
            get
            {
                return this.BelridorParent is Domain && this.PresetType == PresetType.Macro;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is double tap.
        /// </summary>
        public bool IsDoubleTap
        {
            get
            {
                // Recomputed on every read from the direct parent's DoubleTapPreset; see
                // CheckIfDoubleTapPreset.
                return this.CheckIfDoubleTapPreset();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is shared.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return this.PresetType == PresetType.SharedScene;
            }
        }

        public bool IsIHAPreset
        {
            // Identified only by name: any preset whose Name equals IHA_PRESET counts, whatever
            // its type or parent.
            get { return this.Name == IHA_PRESET; }
        }

        public bool UsePreferenceValues
        {
            get
            {
                // Logical Assignment preset does not use preference values
                bool usePreferenceValues = true;
                // Defaults to true. Under a programming model, any LoadShedding ancestor turns it
                // off; otherwise the programming model decides for this preset. Outside a
                // programming model, it is off only when this preset is the TerminatePreset of an
                // ancestor SecurityModeSequence. Example: the terminate preset of a security mode
                // sequence gives false.
                if (this.BelridorParent is ProgrammingModel programmingModel)
                {
                    if (GetAncestorObject(ObjectType.LoadShedding) is LoadShedding)
                    {
                        usePreferenceValues = false;
                    }
                    else
                    {
                        usePreferenceValues = programmingModel.ShouldPresetUsePreferenceValueForPresetAssignment(this);
                    }
                }
                else
                {
                    if (GetAncestorObject(ObjectType.SecurityModeSequence) is SecurityModeSequence securityModeSequence
                        && securityModeSequence.TerminatePreset == this)
                    {
                        usePreferenceValues = false;
                    }
                }

                return usePreferenceValues;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is created for ACPM.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is created for ACPM; otherwise, <c>false</c>.
        /// </value>
        public bool IsPresetCreatedForACPM => this.BelridorParent is AdvancedConditionalProgrammingModel;

        /// <summary>
        /// Gets or sets the smart programming default guid.
        /// </summary>
        public Guid SmartProgrammingDefaultGUID
        {
            get { return this.smartProgrammingDefaultGUID; }
            set
            {
                if (this.smartProgrammingDefaultGUID != value)
                {
                    this.SetProperty("SmartProgrammingDefaultGUID", value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance belongs to a time clock event.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance belongs to a time clock event; otherwise, <c>false</c>.
        /// </value>
        internal bool IsTimeClockPreset
        {
            get
            {
                // ??= runs the ancestor search only while the field is null. Every later read
                // returns the stored result, even if the preset is moved under or away from a
                // TimeClock afterwards.
                this.isTimeClockPreset ??= this.GetAncestorObject(ObjectType.TimeClock) is TimeClock;

                return this.isTimeClockPreset.Value;
            }
        }

        /// <summary>
        /// Gets the runtime preset.
        /// </summary>
        /// <value>The runtime preset.</value>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (this.runtimePreset == null)
                {
                    // Created on first request; later reads return the same instance.
                    this.runtimePreset = new PresetRuntimeDomainObject(this);
                }

                return this.runtimePreset;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Fetches a Preset from the database if it is not already in the cache.
        /// </summary>
        /// <param name="id">The id of the Preset.</param>
        /// <param name="reader">a database reader</param>
        /// <returns>
        /// The Preset object.
        /// </returns>
        private static Preset FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A preset queued in DeleteManager is treated as gone. Callers get null instead of a
            // cached or freshly loaded object, so they must handle null.
            if (DeleteManager.IsContained(ObjectType.Preset, id))
            {
                return null;
            }

            // The cache is checked first so that each preset id maps to one in-memory object.
            // InitializeFromDatabase adds newly loaded presets to the cache.
            Preset preset = Cache.GetCache().Get(ObjectType.Preset, id) as Preset;

            if (preset == null)
            {
                preset = new Preset();

                // With no reader, DBFetch runs its own query by id. With a reader, as in bulk
                // loading, the current row is used directly;
                // CreateNewIfNotInCacheElseReturnCachedVersion takes the id from that same row, so
                // they match.
                if (reader == null)
                {
                    preset.DBFetch(id);
                }
                else
                {
                    preset.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(preset);
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns>A preset object</returns>
        internal static Preset Create(string name, ProjectDomainObjectBase belridorParent) => new(name, belridorParent);

        /// <summary>
        /// Creates new preset using values specified by the parameters.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="presetType">The preset type.</param>
        /// <returns>A new preset object</returns>
        internal static Preset Create(string name, ProjectDomainObjectBase belridorParent, PresetType presetType) => new(name, belridorParent, presetType);

        /// <summary>
        /// Creates a new preset that is assigned to the given user when it is a macro.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="presetType">The preset type.</param>
        /// <param name="user">The assigned user.</param>
        /// <returns>A new preset object</returns>
        internal static Preset Create(string name, ProjectDomainObjectBase belridorParent, PresetType presetType, User user) => new(name, belridorParent, presetType, user);

        /// <summary>
        /// Creates a Preset object from a database reader, if the Preset is not already in the cache.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>Preset object</returns>
        internal static Preset CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) => FetchInternal(GetPresetIdFromReader(reader), reader);

        /// <summary>
        /// Fetches a Preset from the database.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Preset object</returns>
        public static Preset Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Reads the PresetID column. Calling .Value on a null result throws
        /// InvalidOperationException, so every reader passed here must carry a non-null PresetID.
        /// </summary>
        public static uint GetPresetIdFromReader(IBelridorDataReader reader) =>
            reader.GetUInt32("PresetID").Value;
        #endregion

        #region Instance Methods

        /// <summary>
        /// Creates the list.
        /// </summary>
        private void CreateAssociatedExecutionActionList()
        {
            // The list is keyed by the property name "AssociatedExecutionActions", and the fetch
            // method is passed as its loading callback.
            this.associatedExecutionActions = new AssociationList<ExecutionAction, Preset>(this, "AssociatedExecutionActions", this.FetchAssociatedExecutionActionsForThisPreset);
        }

        /// <summary>
        /// Fetch the execution actions in the database that are associated with this.
        /// </summary>
        private void FetchAssociatedExecutionActionsForThisPreset()
        {
            // Saves the dirty flag and the event suppression so that attaching fetched actions
            // through LoadItemInternal is not seen as an edit. Both are restored at the end.
            bool wasDirty = this.IsDirty;
            bool suppressEventLocal = this.SuppressEvent;
            this.SuppressEvent = true;

            // Do not fetch if this is a new object
            if (!this.IsNew)
            {
                // A new preset has no database rows yet, so the query is skipped and the list
                // stays empty.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ActionForPresetID"))
                {
                    provider.Add("@InpPresetId", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows resolve through the action cache, and a null result is skipped.
                        ExecutionAction executionAction = (ExecutionAction)ActionBase.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (executionAction != null)
                        {
                            // Each action keeps its own earlier dirty state: it is marked clean
                            // again only if it was clean before it was loaded into the list.
                            bool wasChildDirty = executionAction.IsDirty;
                            this.LoadItemInternal(executionAction);

                            if (!wasChildDirty)
                            {
                                executionAction.MarkClean();
                            }
                        }
                    }
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }

            this.SuppressEvent = suppressEventLocal;
        }

        /// <summary>
        /// Fetch the programming models in the database that are associated with this.
        /// </summary>
        private void FetchAssociatedProgrammingModelsForThisPreset()
        {
            // Restores the dirty state like the execution action fetch does, but leaves
            // SuppressEvent unchanged.
            bool wasDirty = false;
            wasDirty = this.IsDirty;

            this.associatedProgrammingModels = new AssociationList<ProgrammingModel, Preset>(this, "AssociatedProgrammingModels");
            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProgrammingModelForPresetID"))
                {
                    provider.Add("@InpPresetId", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        ProgrammingModel progMdl = ProgrammingModel.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        if (progMdl != null)
                        {
                            bool wasChildDirty = progMdl.IsDirty;
                            this.LoadItemInternal(progMdl);

                            if (!wasChildDirty)
                            {
                                progMdl.MarkClean();
                            }
                        }
                    }
                }
            }

            if (!wasDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Initializes this preset from the database.
        /// </summary>
        /// <param name="id">The id of the preset in the database.</param>
        protected virtual void DBFetch(uint id)
        {
            // Reads only the first row. If the query returns no row, the object is left
            // uninitialized and is not added to the cache.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Preset"))
            {
                provider.Add("@InpPresetID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read() == true)
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        /// <summary>
        /// Fetches the Preset object from the database using the reader.
        /// </summary>
        /// <param name="reader">The reader that has access to all the properties of the object about to be constructed.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are assigned straight from columns, bypassing
            // SetProperty, so loading raises no change notifications.
            this.SuppressEvent = true;

            this.id = GetPresetIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);

            // The stored byte is cast as it is. Unlike DecodePresetType, no flag bit is stripped
            // here, because the GPD state has its own column.
            this.presetTypeValue = (PresetType)reader.GetByte("PresetType");

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            this.needsTransfer = reader.GetBool("NeedsTransfer");
            // The parent is not loaded at this point; SetParent stores a lazy reference that
            // fetches the parent on first use.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            this.isGPDPreset = reader.GetBool("IsGPDPreset");
            this.smartProgrammingDefaultGUID = reader.GetNullableGuid("SmartProgrammingDefaultGUID", true).Value;

            // Marks the preset as an existing database object rather than a new one. The
            // association fetches depend on this, because they skip presets that are still new.
            this.MarkOld();

            this.xid = reader.GetString("Xid");
            // Rows stored without an Xid get one generated while loading.
            if (this.xid == null)
            {
                this.generateXID(true);
            }

            // Events are re-enabled and the preset is cached before its execution action list is
            // created, so later lookups of this id during fetches find this instance.
            this.SuppressEvent = false;

            Cache.GetCache().Add(this);

            this.CreateAssociatedExecutionActionList();
        }

        protected override void DeleteDescendants()
        {
            // Deletes the owned children: all preset assignments and any curated content template
            // link. Both lists are fetched first if they have not been loaded yet.
            this.ChildPresetAssignments.DeleteAll();
            this.ChildCuratedContentTemplates.DeleteAll();
        }

        /// <summary>
        /// Deletes this instance from its parent.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Brings every programming model that references this preset into memory before the
            // deletion notices below are raised and the associations are cleared.
            this.LoadAllProgrammingModels();
            if (this.IsShared)
            {
                // Shared and global scenes raise a named pseudo-property change and mark the
                // preset dirty, so listeners can react before the preset goes away. A preset is
                // never both, so at most one of these fires.
                this.RaisePropertyChangeAndMarkDirty("SharedSceneDeleting");
            }
            else if (this.IsGlobal)
            {
                this.RaisePropertyChangeAndMarkDirty("GlobalSceneDeleting");
            }

            if (this.AssociatedExecutionActions != null)
            {
                // Walks backwards because each pass removes the current entry; a forward loop
                // would skip the item after each removal. Each action is unlinked first and then
                // deleted.
                for (int i = this.AssociatedExecutionActions.GetContents().Count - 1; i >= 0; i--)
                {
                    ExecutionAction exeAction = this.AssociatedExecutionActions.GetContents()[i];
                    this.AssociatedExecutionActions.RemoveItem(exeAction);
                    exeAction.Delete();
                }
            }

            if (this.AssociatedProgrammingModels != null)
            {
                // Programming models are only unlinked here, not deleted, and are walked backwards
                // for the same reason as the actions.
                for (int i = this.AssociatedProgrammingModels.GetContents().Count - 1; i >= 0; i--)
                {
                    ProgrammingModel progMdl = this.AssociatedProgrammingModels.GetContents()[i];
                    this.AssociatedProgrammingModels.RemoveItem(progMdl);

                    // An advanced conditional programming model is handed over to another of its scenes.
                    if (progMdl is AdvancedConditionalProgrammingModel acpm)
                    {
                        // FirstOrDefault picks the first other scene in the model's list. If there
                        // is none, the model is simply dropped from this preset. Example: scenes
                        // [this, B, C] hand the model to B through AssignProgrammingModel.
                        Preset preset = acpm.ObservableScenes.FirstOrDefault(preset => preset != this);
                        preset?.AssignProgrammingModel(progMdl);
                    }
                }
            }

            this.DeleteUserMacroAssociationsIfAnyForThisPreset();

            // The debug log records the preset id and its parent's id and type before the base
            // deletion detaches the preset.
            ProgrammingCorruptionsHelper.Log.LogDebug("Tracking programming changes \r\nPreset deleted \r\n Preset ID : {PresetId}\r\nParentID : {ParentId}, Parent Type : {ParentType} \r\n", Id, BelridorParent?.Id, BelridorParent?.ObjectType);

            // The base deletion runs last, after this preset's own associations have been cleared.
            base.DeleteInternal();
        }

        /// <summary>
        /// Sets the property internally.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The old value if the property was changed.  Null otherwise.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked before any field changes. Each case returns the previous
            // value and raises a change only when the new value differs; names not handled here go
            // to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object retValue = null;
            switch (propertyName)
            {
                case "PresetType":
                    retValue = this.presetTypeValue;
                    // propertyValue is unboxed with a direct cast, so it must be a boxed
                    // PresetType, and the other cases likewise need a bool or a Guid. Any other
                    // type throws InvalidCastException.
                    PresetType presetType = (PresetType)propertyValue;
                    if (this.presetTypeValue != presetType)
                    {
                        this.presetTypeValue = presetType;
                        this.RaisePropertyChangeAndMarkDirty("PresetType");
                    }

                    break;

                case "IsGPDPreset":
                    retValue = this.isGPDPreset;
                    bool isGPDPreset = (bool)propertyValue;
                    if (this.isGPDPreset != isGPDPreset)
                    {
                        this.isGPDPreset = isGPDPreset;
                        this.RaisePropertyChangeAndMarkDirty("IsGPDPreset");
                    }

                    break;

                case "SmartProgrammingDefaultGUID":
                    retValue = this.smartProgrammingDefaultGUID;
                    Guid smartProgrammingDefaultGuid = (Guid)propertyValue;
                    if (this.smartProgrammingDefaultGUID != smartProgrammingDefaultGuid)
                    {
                        this.smartProgrammingDefaultGUID = smartProgrammingDefaultGuid;
                        this.RaisePropertyChangeAndMarkDirty("SmartProgrammingDefaultGUID");
                    }
                    break;

                default:
                    retValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return retValue;
        }

        /// <summary>
        ///     Determines whether this instance [can transfer to processor] the specified preset programming model.
        /// </summary>
        /// <returns></returns>
        internal override bool CanTransferToProcessor()
        {
            // Starts from the base decision and can only turn it off. Example: a hold preset with
            // no assignments that is neither global nor macro is not transferred. Failing that
            // case, being inside an OccupancyGroup whose ShouldCompile returns false also blocks
            // the transfer.
            bool canTransfer = base.CanTransferToProcessor();

            OccupancyGroup occupancyGroup = this.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;
            if (this.GetChildPresetAssignments().Count <= 0 && !this.IsGlobal && !this.IsMacro && this.IsHoldPreset)
            {
                // Hold Preset with no preset assignments do not need to go to the processor
                canTransfer = false;
            }
            else if (occupancyGroup != null && !occupancyGroup.ShouldCompile())
            {
                canTransfer = false;
            }

            return canTransfer;
        }

        internal bool IsHoldPreset
        {
            get
            {
                // Checks three kinds of programming model ancestor in turn and returns true as
                // soon as one names this preset as its HoldPreset. The { HoldPreset: { } } pattern
                // also rules out a missing ancestor or a null HoldPreset before the comparison.
                SingleActionProgrammingModel singleActionProgrammingModel = this.GetAncestorObject(ObjectType.SingleActionProgrammingModel) as SingleActionProgrammingModel;
                if (singleActionProgrammingModel is { HoldPreset: { } }
                                                       && singleActionProgrammingModel.HoldPreset == this)
                {
                    return true;
                }

                AdvancedToggleProgrammingModel advancedToggleProgrammingModel = this.GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel) as AdvancedToggleProgrammingModel;
                if (advancedToggleProgrammingModel is { HoldPreset: { } }
                                                       && advancedToggleProgrammingModel.HoldPreset == this)
                {
                    return true;
                }

                ToggleProgrammingModel toggleProgrammingModel = this.GetAncestorObject(ObjectType.ToggleProgrammingModel) as ToggleProgrammingModel;

                if (toggleProgrammingModel is { HoldPreset: { } }
                                              && toggleProgrammingModel.HoldPreset == this)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets list of Processor ids that the object needs to be transmitted to
        /// and adds this list to the ObjToProcMapping.
        ///
        /// This method is only used in the process of compiling Programming Changes. </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Make sure no duplicates
            var processorIDList = new Collection<uint>();
            // Processor ids are taken from the parent in order, with duplicates dropped. Example:
            // parent ids [7, 3, 7] give [7, 3], and 7 becomes the first element.
            foreach (uint id in ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds)
            {
                if (!processorIDList.Contains(id))
                {
                    processorIDList.Add(id);
                }
            }

            /* For press or release presets that have no preset assignments, the fact that the press or release preset
             * exists is all that matters to the processor (not that they have preset assignments).
             * Only a hold preset without preset assignments is left out.
             */
            if ((this.GetChildPresetAssignments().Count > 0 || IsHoldPreset == false) && processorIDList.Count > 0)
            {
                // The preset is mapped to its processors when it has assignments or is not a hold
                // preset, and at least one processor was found. The first collected id is passed
                // as the map's third argument.
                ObjectToProcessorMap.Add(this, processorIDList, processorIDList[0]);
            }
            else
            {
                // Otherwise only the id is registered, with no processor list.
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        protected override void OnNeedsTransferChanged()
        {
            // After the base handling, a preset whose programming model sits under a
            // TimeClockEvent copies its NeedsTransfer flag to that model. A macro additionally
            // raises a NeedsTransfer change notification on itself.
            base.OnNeedsTransferChanged();
            if (this.BelridorParent is ProgrammingModel && this.BelridorParent.BelridorParent is TimeClockEvent)
            {
                this.BelridorParent.NeedsTransfer = this.NeedsTransfer;
            }
            if (this.PresetType == PresetType.Macro)
            {
                this.OnPropertyChanged("NeedsTransfer");
            }
        }

        #region Instance Methods

        /// <summary>
        /// Gets this preset's list of direct child preset assignments.
        /// </summary>
        /// <returns>list of preset assignments</returns>
        public ReadOnlyCollection<PresetAssignment> GetChildPresetAssignments()
        {
            return this.ChildPresetAssignments.GetContents();
        }

        /// <summary>
        /// Gets the list of content template associations this preset has.  Normally, this should not have
        /// more than 1 item on the list.
        /// </summary>
        /// <returns></returns>
        internal CuratedContentTemplateList GetChildCuratedContentTemplates()
        {
            return this.ChildCuratedContentTemplates;
        }

        /// <summary>
        /// Set or clears the CuratedContentTemplate association.
        /// </summary>
        /// <param name="contentTemplateId"></param>
        /// <param name="areaId"></param>
        public void SetCuratedContentTemplate(int contentTemplateId, uint areaId)
        {
            CuratedContentTemplateList list = this.ChildCuratedContentTemplates;
            // Keeps at most one association: an existing first entry is updated in place,
            // otherwise a new one is added. Listeners are notified in both cases.
            if (0 < list.Count)
            {
                list[0].Update(contentTemplateId, areaId);
            }
            else
            {
                list.AddNew(contentTemplateId, areaId);
            }

            this.RaiseCuratedContentTemplateChanged();
        }

        /// <summary>
        /// Set or clears the CuratedContentTemplate association.
        /// </summary>
        public void ClearCuratedContentTemplate()
        {
            CuratedContentTemplateList list = this.ChildCuratedContentTemplates;
            // Clearing an empty list raises no notification.
            if (0 < list.Count)
            {
                list.DeleteAll();
                this.RaiseCuratedContentTemplateChanged();
            }
        }

        private void RaiseCuratedContentTemplateChanged()
        {
            // Raise changes for this & for the preset assignments (to update the CAMM field for the controls)
            this.OnPropertyChanged("CuratedContentTemplateId");
            foreach (PresetAssignment assignment in this.GetChildPresetAssignments())
            {
                // Each child assignment raises its own CuratedContentTemplateId change. On the
                // preset only the Id property is raised, not CuratedContentTemplateAreaId.
                assignment.RaiseCuratedContentTemplateIdChanged();
            }
        }

        /// <summary>
        /// Gets the list of execution action objects that use this preset.
        /// </summary>
        /// <returns>List of execution actions</returns>
        public ReadOnlyCollection<ExecutionAction> GetAssociatedExecutionAction() => this.AssociatedExecutionActions.GetContents();

        /// <summary>
        /// Gets the list of programming model objects that use this preset.
        /// </summary>
        /// <returns>List of programming model objects</returns>
        public ReadOnlyCollection<ProgrammingModel> GetAssociatedProgrammingModel() => this.AssociatedProgrammingModels.GetContents();

        /// <summary>
        /// Gets a collection of child PresetAssignment objects that this object may bind to.
        /// </summary>
        public BelridorObservableReadOnlyCollection<PresetAssignment> ObservablePresetAssignments => this.ChildPresetAssignments.GetObservableContents();

        /// <summary>
        /// It returns the Presetassignment(ex: children of preset) which has the given assignableObject.
        /// </summary>
        /// <param name="assignableObject">countainer object</param>
        /// <returns></returns>
        public PresetAssignment GetPresetAssignment(IAssignableObject assignableObject)
        {
            // Matches on database Id and ObjectType instead of reference, so a different instance
            // of the same object still matches, and the first match wins. Both sides are cast to
            // ProjectDomainObjectBase, so an assignable object of another type throws
            // InvalidCastException.
            foreach (PresetAssignment pa in this.ChildPresetAssignments)
            {
                ProjectDomainObjectBase assignedObject = (ProjectDomainObjectBase)pa.AssignableObject;
                ProjectDomainObjectBase passedInObject = (ProjectDomainObjectBase)assignableObject;
                if (assignedObject.Id == passedInObject.Id && assignedObject.ObjectType == passedInObject.ObjectType)
                {
                    return pa;
                }
            }

            return null;
        }

        public PresetAssignment GetPresetAssignment(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            foreach (PresetAssignment pa in this.ChildPresetAssignments)
            {
                ProjectDomainObjectBase assignedObject = (ProjectDomainObjectBase)pa.AssignableObject;
                ProjectDomainObjectBase passedInObject = (ProjectDomainObjectBase)assignableObject;
                // Uses the same match as the overload above and also requires the same command
                // group, so one object programmed in several groups can be told apart.
                if (assignedObject.Id == passedInObject.Id && assignedObject.ObjectType == passedInObject.ObjectType && pa.AssignmentCommandGroup == assignmentCommandGroup)
                {
                    return pa;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the list of Assignable objects associated with this preset.
        /// </summary>
        /// <returns>List of assignable object</returns>
        public ReadOnlyCollection<IAssignableObject> GetListOfAssignableObjects()
        {
            List<IAssignableObject> list = new List<IAssignableObject>();

            foreach (PresetAssignment pa in this.GetChildPresetAssignments())
            {
                // Keeps each assignable object once, in the order of its first assignment. An
                // object with assignments in two command groups appears only once.
                if (!list.Contains(pa.AssignableObject))
                {
                    list.Add(pa.AssignableObject);
                }
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Add new preset assignment with default off values
        /// </summary>
        /// <param name="assignableObject"></param>
        /// <param name="assignmentCommandGroup"></param>
        /// <returns></returns>
        public PresetAssignment AddDefaultOffPresetAssignment(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The default-off settings for the group come from the shared
            // DefaultAssignableObjectValues table. A group that is missing from DefaultOffValues
            // makes the dictionary indexer throw KeyNotFoundException.
            DefaultOffInformation defaultOffInformation = Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.DefaultOffValues[(AssignmentCommandGroup)assignmentCommandGroup];
            AssignmentCommandType assignmentCommandType = GetAssignmentCommandTypeForDefaultOffPresetAssignment(assignableObject, defaultOffInformation);

            PresetAssignment newPA;

            // Based on command type, add a new preset assignment
            if (assignmentCommandType == AssignmentCommandType.Unaffected)
            {
                // An Unaffected default produces an unaffected assignment tied to the command
                // group. Any other type is added as a regular assignment with that type.
                newPA = this.AddNewUnaffectedPresetAssignment(assignableObject, assignmentCommandGroup);
            }
            else
            {
                newPA = this.AddNewPresetAssignment(assignableObject, assignmentCommandType);
            }

            // Add and set assignment command parameters and values
            foreach (ControlCommandParameterValue ccpv in defaultOffInformation.ControlCommandParameterValues)
            {
                // Each default parameter is written with the final true argument. A WhiteTunable
                // colour temperature is first converted by GetParameterValueForAssignableObject.
                newPA.SetAssignmentCommandParameter(ccpv.ParameterType, GetParameterValueForAssignableObject(assignableObject, ccpv), true);
            }

            // This step exists only in this overload: a PhantomHVACZone assignment inside an
            // OccupancyGroup has its target point set to unaffected.
            if (newPA.GetAncestorObject(ObjectType.OccupancyGroup) is OccupancyGroup && newPA.AssignableObject is PhantomHVACZone)
            {
                newPA.UpdateHVACZoneTargetPointToUnffacted();
            }

            return newPA;
        }

        /// <summary>
        /// Add new preset assignment with default off values for NLO
        /// </summary>
        /// <param name="shadeGroup"></param>
        /// <param name="assignmentCommandGroup"></param>
        /// <param name="naturalLightOptimizerStageType"></param>
        /// <returns></returns>
        public PresetAssignment AddDefaultOffPresetAssignmentForNLO(
            ShadeGroup shadeGroup,
            AssignmentCommandGroup assignmentCommandGroup,
            NaturalLightOptimizerStageType naturalLightOptimizerStageType)
        {
            // The NLO defaults are built on each call for the shade group's ShadeType and stage,
            // then applied by the private overload that takes a ready dictionary.
            Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultOffValues =
                Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.SetCommandParameterValuesInDefaultInformationforNLO(assignmentCommandGroup, naturalLightOptimizerStageType, shadeGroup.ShadeType);

            return AddDefaultOffPresetAssignmentForNLO(shadeGroup, assignmentCommandGroup, defaultOffValues);
        }

        /// <summary>
        /// Add new preset assignment with default off values for NLO using Show
        /// </summary>
        /// <param name="shadeGroup"></param>
        /// <param name="assignmentCommandGroup"></param>
        /// <param name="naturalLightOptimizerStageType"></param>
        /// <returns></returns>
        public PresetAssignment AddDefaultOffPresetAssignmentForNLOUsingShow(
            ShadeGroup shadeGroup,
            AssignmentCommandGroup assignmentCommandGroup,
            NaturalLightOptimizerStageType naturalLightOptimizerStageType)
        {
            // Lift and tilt start at the fullyLowered and fullyClosed constants, which stay in
            // effect for any stage type other than the three below. Tilt comes from the show only
            // when NLOShowSupportsTilt is true; lift always follows the show for those three
            // stages.
            ControlType controlType = ShadeTypeExtensionMethods.GetControlTypeForProcessor(shadeGroup.ShadeType, shadeGroup.ControlType);
            const int fullyLowered = 0xFF00;
            const int fullyClosed = 0xFF00;
            int liftLevel = fullyLowered, tiltLevel = fullyClosed;
            switch (naturalLightOptimizerStageType)
            {
                case NaturalLightOptimizerStageType.FadeFighter:
                    liftLevel = shadeGroup.NaturalLightOptimizerShow.FadefighterLiftLevel;
                    tiltLevel = shadeGroup.NaturalLightOptimizerShow.NLOShowSupportsTilt ? shadeGroup.NaturalLightOptimizerShow.FadefighterTiltLevel : tiltLevel;
                    break;
                case NaturalLightOptimizerStageType.View:
                    liftLevel = shadeGroup.NaturalLightOptimizerShow.ViewLiftLevel;
                    tiltLevel = shadeGroup.NaturalLightOptimizerShow.NLOShowSupportsTilt ? shadeGroup.NaturalLightOptimizerShow.ViewTiltLevel : tiltLevel;
                    break;
                case NaturalLightOptimizerStageType.Privacy:
                    liftLevel = shadeGroup.NaturalLightOptimizerShow.PrivacyLiftLevel;
                    tiltLevel = shadeGroup.NaturalLightOptimizerShow.NLOShowSupportsTilt ? shadeGroup.NaturalLightOptimizerShow.PrivacyTiltLevel : tiltLevel;
                    break;
            }

            Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultOffValues =
                Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.GetCommandParameterValuesInDefaultInformationforNLOUsingShow(assignmentCommandGroup, controlType, liftLevel, tiltLevel);

            return AddDefaultOffPresetAssignmentForNLO(shadeGroup, assignmentCommandGroup, defaultOffValues);
        }

        /// <summary>
        /// Add new preset assignment with default off values
        /// </summary>
        /// <param name="index">Where new PA appear in the list</param>
        /// <param name="assignableObject"></param>
        /// <param name="assignmentCommandGroup"></param>
        /// <returns></returns>
        public PresetAssignment AddDefaultOffPresetAssignment(int index, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Same as the appending overload, except that the assignment is inserted at index and
            // the occupancy-group HVAC step is not applied.
            DefaultOffInformation defaultOffInformation = Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.DefaultOffValues[(AssignmentCommandGroup)assignmentCommandGroup];
            AssignmentCommandType assignmentCommandType = GetAssignmentCommandTypeForDefaultOffPresetAssignment(assignableObject, defaultOffInformation);

            PresetAssignment newPA;

            // Based on command type, add a new preset assignment
            if (assignmentCommandType == AssignmentCommandType.Unaffected)
            {
                newPA = this.AddNewUnaffectedPresetAssignment(index, assignableObject, assignmentCommandGroup);
            }
            else
            {
                newPA = this.AddNewPresetAssignment(index, assignableObject, assignmentCommandType);
            }

            // Add and set assignment command parameters and values
            foreach (ControlCommandParameterValue ccpv in defaultOffInformation.ControlCommandParameterValues)
            {
                newPA.SetAssignmentCommandParameter(ccpv.ParameterType, GetParameterValueForAssignableObject(assignableObject, ccpv), true);
            }

            return newPA;
        }

        internal static int GetParameterValueForAssignableObject(IAssignableObject assignableObject, ControlCommandParameterValue controlCommandParameterValue)
        {
            // A WhiteTunable colour temperature is converted through the zone's
            // GetColorTempLevelValue, which assumes the object is a Zone; every other parameter is
            // used as stored. ParameterValue must hold a value, because .Value on an empty
            // nullable throws.
            if (assignableObject.ControlType == ControlType.WhiteTunable && controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.ColorTemperatureLevel)
            {
                return ((Zone)assignableObject).GetColorTempLevelValue((ushort)controlCommandParameterValue.ParameterValue.Value);
            }

            return (int)controlCommandParameterValue.ParameterValue.Value;
        }

        internal static AssignmentCommandType GetAssignmentCommandTypeForDefaultOffPresetAssignment(IAssignableObject assignableObject, DefaultOffInformation defaultOffInformation)
        {
            // Starts from the table's command type and overrides it for two kinds of object: a
            // SecurityModeSequence always gets SequenceStop, and an HVACZone that supports a single
            // set point gets AdjustHvacZoneDeltas. All other objects keep the table value.
            AssignmentCommandType assignmentCommandType = defaultOffInformation.AssignmentCommandType;
            if (assignableObject is SecurityModeSequence)
            {
                // Overriding the assignment command type to achieve the default off behavior for a security mode sequence
                assignmentCommandType = AssignmentCommandType.SequenceStop;
            }
            else if (assignableObject is HVACZone hvacZone && hvacZone.DoesSupportSingleSetPoint)
            {
                assignmentCommandType = AssignmentCommandType.AdjustHvacZoneDeltas;
            }

            return assignmentCommandType;
        }
        /// <summary>
        /// Moves the preset to the domain, making it global.
        /// </summary>
        public void MakeGlobal()
        {
            if (this.IsGlobal)
            {
                return;
            }

            ProjectDomainObjectBase belridorParent = (ProjectDomainObjectBase)this.BelridorParent;

            // Climbs the parents until it reaches an object of type Domain, which takes over the
            // preset through MovePreset, so the parent chain is expected to reach a Domain. An
            // already global preset returns early and is not moved.
            while (belridorParent.ObjectType != ObjectType.Domain)
            {
                belridorParent = (ProjectDomainObjectBase)belridorParent.BelridorParent;
            }

            ((Domain)belridorParent).MovePreset(this);
        }

        /// <summary>
        /// Gets the container area object as viewed in the Areas and Devices tree.
        /// </summary>
        /// <returns>Area object</returns>
        public Area GetAncestorArea()
        {
            // The lookup depends on the type of the direct parent. Programming model parents
            // delegate to the model. Scene and system variable controllers use the nearest Area
            // ancestor or fall back to the root area. Global and security parents use the root
            // area, a Scene parent uses its Area ancestor, and an Area parent is returned as it
            // is. Any other parent type throws.
            switch (this.BelridorParent.ObjectType)
            {
                case ObjectType.InfraredProgrammingModel:
                case ObjectType.ToggleProgrammingModel:
                case ObjectType.ILimitProgrammingModel:
                case ObjectType.AdvancedToggleProgrammingModel:
                case ObjectType.EscapeProgrammingModel:
                case ObjectType.PulseProgrammingModel:
                case ObjectType.AdvancedConditionalProgrammingModel:
                case ObjectType.PhantomButtons:
                    // Preset's belridor parent is a programming model.
                    return ((ProgrammingModel)this.BelridorParent).GetAncestorArea();
                case ObjectType.SceneController:
                case ObjectType.SystemVariableController:
                    // Preset is only in a scene controller if it is a shared scene.  If not shared, and it's parent is a scene controller, skip to the scene controller's belridor parent to find actual area.
                    Area parent = this.GetAncestorObject(ObjectType.Area) as Area;
                    if (parent != null)
                    {
                        return parent;
                    }

                    // If system variable controller is used in single area , we need to supply rootarea
                    return this.RootAreaParent.RootArea;
                case ObjectType.Domain:
                case ObjectType.SecurityMode:
                case ObjectType.SecurityModeSequence:
                    // Preset is directly in a Domain or SecurityMode object, meaning that it is global.
                    // In these cases, we have to supply rootarea, as per default scene logic.
                    return this.RootAreaParent.RootArea;
                case ObjectType.Scene:
                    // Preset is directly in a Descene object
                    return (Area)this.GetAncestorObject(ObjectType.Area);
                case ObjectType.Area:
                    // Preset is directly in an Area
                    return (Area)this.BelridorParent;
                default:
                    throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Area_Not_Found);
            }
        }

        /// <summary>
        /// Convert a non-shared preset into a shared preset
        /// </summary>
        public void MakeShared()
        {
            // Goes through MakeSharedPresetCommand, so the rules registered for that command in
            // the static constructor, such as the per-area cap and unique names, are checked.
            MakeSharedPresetCommand command = new MakeSharedPresetCommand(this);
            command.Execute();
        }

        /// <summary>
        /// Convert a non-shared preset into a shared preset
        /// </summary>
        public void MakeShared(string name)
        {
            MakeSharedPresetCommand command = new MakeSharedPresetCommand(this, name);
            command.Execute();
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix() => DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);

        /// <summary>
        /// Copies all preset assignment to the input preset.
        /// </summary>
        /// <param name="preset">The preset to which the PAs should be copied</param>
        /// <returns>An array of the IDs of the new preset assignments.</returns>
        internal List<uint> CopyPresetAssignmentsForGracePeriod(Preset preset)
        {
            // Builds matching assignments on the target preset and returns their ids, in the same
            // order as the source assignments.
            List<uint> presetAssignmentIDs = new List<uint>();

            PresetAssignment newPresetAssignment = null;

            foreach (PresetAssignment presetAssignment in this.ObservablePresetAssignments)
            {
                // When this source preset is inside an OccupancyGroup, a control station
                // programmed as SceneZoneOnly is not copied as a station. Each zone assigned to
                // the station becomes its own assignment instead, with the command type taken from
                // the zone's control type by GetCommandType.
                if (GetAncestorObject(ObjectType.OccupancyGroup) is OccupancyGroup occupancyGroup &&
                    presetAssignment.AssignableObject is ControlStationDevice cSD &&
                    presetAssignment.AssignmentCommandType == AssignmentCommandType.SceneZoneOnly)
                {
                    foreach (Zone zone in cSD.GetAssignedZones())
                    {
                        // Populate zone with appropriate assignable object
                        newPresetAssignment = preset.AddNewPresetAssignment(zone, GetCommandType(zone));
                    }
                }
                else
                {
                    // Copy all Zones, Light Areas, Sequences, Other preset assignments etc.
                    if (presetAssignment.AssignmentCommandType != AssignmentCommandType.Unaffected)
                    {
                        // All other assignments keep the same object and command type; a
                        // Unaffected assignment is recreated as unaffected in the same command
                        // group.
                        newPresetAssignment = preset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                    }
                    else
                    {
                        newPresetAssignment = preset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                    }
                }

                // Setpoint and WhiteTunable parameters are then copied onto the new assignment.
                UpdateAssignmentCommandParameters(newPresetAssignment, presetAssignment);

                presetAssignmentIDs.Add(newPresetAssignment.Id);
            }

            return presetAssignmentIDs;
        }
        private AssignmentCommandType GetCommandType(IAssignableObject assignableObject)
        {
            // Maps a control type to a command type. Incandescent and WhiteTunable give
            // LightingLevel, LED and energy-code incandescent give LEDLevel, shades give Shade and
            // fan speed gives Fan. Any other control type keeps the LightingLevel default.
            AssignmentCommandType type = AssignmentCommandType.LightingLevel;

            switch (assignableObject.ControlType)
            {
                case ControlType.Incandescent:
                case ControlType.WhiteTunable:
                    type = AssignmentCommandType.LightingLevel;
                    break;
                case ControlType.LightEmittingDiode:
                case ControlType.EnergyCodeCompliantIncandescent:
                    type = AssignmentCommandType.LEDLevel;
                    break;
                case ControlType.Shade:
                    type = AssignmentCommandType.Shade;
                    break;
                case ControlType.FanSpeed:
                    type = AssignmentCommandType.FAN;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Copies all preset assignment to the input preset.
        /// </summary>
        /// <param name="preset">The preset to which the PAs should be copied</param>
        /// <returns>An array of the IDs of the new preset assignments.</returns>
        internal List<uint> CopyPresetAssignmentsTo(Preset preset)
        {
            // A plain copy with no zone expansion: each source assignment yields exactly one new
            // assignment, and its id is returned in source order.
            List<uint> presetAssignmentIDs = new List<uint>();

            PresetAssignment newPresetAssignment = null;

            foreach (PresetAssignment presetAssignment in this.ObservablePresetAssignments)
            {
                if (presetAssignment.AssignmentCommandType != AssignmentCommandType.Unaffected)
                {
                    newPresetAssignment =
                        preset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                }
                else
                {
                    newPresetAssignment = preset.AddNewUnaffectedPresetAssignment(
                        presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup);
                }
                UpdateAssignmentCommandParameters(newPresetAssignment, presetAssignment);

                presetAssignmentIDs.Add(newPresetAssignment.Id);
            }

            return presetAssignmentIDs;
        }

        /// <summary>
        /// Updates the assignment command parameters for WT preset assignments and HVAC preset assignments
        /// </summary>
        /// <param name="newPresetAssignment"></param>
        /// <param name="presetAssignment"></param>
        private static void UpdateAssignmentCommandParameters(PresetAssignment newPresetAssignment, PresetAssignment presetAssignment)
        {
            // Setpoints are handled only when the source carries both a heat and a cool value and
            // the new assignment's object is a Zone. The comparison uses the new assignment's
            // current heat value and the first fixture's SetPointHeatCoolDelta.
            Zone hvacZone = newPresetAssignment.AssignableObject as Zone;
            AssignmentCommandParameter heatSetpointParameter = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetpointTemp);
            AssignmentCommandParameter coolSetpointParameter = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetpointTemp);
            AssignmentCommandParameter newHeatSetpointParameter = newPresetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetpointTemp);

            if (coolSetpointParameter != null && heatSetpointParameter != null && hvacZone != null)
            {
                // Cool Setpoint should be atleast 3F(67 degree F) more than the heat setpoint for the delta to be maintained.
                // When the new preset assignment is created, the setpoint temp values are added based on conditions. We should honor the copied value in that scenario.
                if (coolSetpointParameter.ParameterValue - newHeatSetpointParameter.ParameterValue >= hvacZone.AssignedFixture[0].SetPointHeatCoolDelta)
                {
                    // The write order depends on the gap. If the copied cool value minus the new
                    // assignment's current heat value is at least the delta, cool is written
                    // first; otherwise heat is written first. Example: with delta 3, copied cool
                    // 75 and current heat 70, 75 - 70 = 5 is at least 3, so cool goes first; with
                    // current heat 74 the gap is 1, so heat goes first.
                    newPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetpointTemp, coolSetpointParameter.ParameterValue, true);
                    newPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetpointTemp, heatSetpointParameter.ParameterValue, true);
                }
                else
                {
                    newPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetpointTemp, heatSetpointParameter.ParameterValue, true);
                    newPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetpointTemp, coolSetpointParameter.ParameterValue, true);
                }
            }

            // For WT zones, while copying across lighting levels from one preset to another, we need to move the color temp in the reverse order of what is copied
            foreach (AssignmentCommandParameter parameter in presetAssignment.ObservableAssignmentCommandParameters)
            {
                // Every source parameter is then written again after the WhiteTunable conversion,
                // this time without the final true argument, so the two setpoints above are
                // written a second time.
                int convertedValue = newPresetAssignment.GetUpdatedAssignmentCommandParameterForWhiteTunableLoad(parameter.ParameterType, parameter.ParameterValue);
                newPresetAssignment.SetAssignmentCommandParameter(parameter.ParameterType, convertedValue);
            }
        }

        /// <summary>
        /// Copies all preset assignment to the input preset. When copying over preset assignments from a regular scene to a SST
        /// scene, we need to change the fade time and enable flash all.
        /// </summary>
        /// <param name="preset">The preset to which the PAs should be copied</param>
        /// <param name="delayValue">The delay time to use when copying</param>
        /// <returns>An array of the IDs of the new preset assignments.</returns>
        internal List<uint> CopySecurityModePresetAssignmentsTo(Preset preset, int delayValue)
        {
            // Copies assignments like CopyPresetAssignmentsTo, but writes each parameter here
            // instead of calling UpdateAssignmentCommandParameters, so no setpoint ordering or
            // WhiteTunable conversion is applied.
            List<uint> presetAssignmentIDs = new List<uint>();

            PresetAssignment newPresetAssignment = null;

            foreach (PresetAssignment presetAssignment in this.ObservablePresetAssignments)
            {
                if (presetAssignment.AssignmentCommandType != AssignmentCommandType.Unaffected)
                {
                    newPresetAssignment =
                        preset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                }
                else
                {
                    newPresetAssignment = preset.AddNewUnaffectedPresetAssignment(
                        presetAssignment.AssignableObject,
                        presetAssignment.AssignmentCommandGroup);
                }

                foreach (AssignmentCommandParameter assignmentCommandParameter in presetAssignment.ObservableAssignmentCommandParameters)
                {
                    // Fade time is replaced by delayValue, and the two load behaviour parameters
                    // get 4 ORed in, which leaves their other bits unchanged. Example: a behaviour
                    // value of 1 becomes 1 | 4 = 5, and a value that already contains 4 stays the
                    // same.
                    if (assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.FadeTime)
                    {
                        newPresetAssignment.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, delayValue);
                    }
                    else if (assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.SwitchedLegBehaviour || assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.NormalLoadBehaviour)
                    {
                        // Set Flah All as true always when copying over to SST mode
                        newPresetAssignment.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue | 4);
                    }
                    else
                    {
                        newPresetAssignment.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue);
                    }
                }

                presetAssignmentIDs.Add(newPresetAssignment.Id);
            }

            return presetAssignmentIDs;
        }


        private void LoadAllProgrammingModels()
        {
            // Calls ProgrammingModel.Fetch for every model the database lists as using this
            // preset, so that each one is in the cache; the returned objects are discarded. The
            // reference methods below depend on this because they scan CacheManager, not the
            // database. A new preset skips the query.
            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProgrammingMdlsUsingPreset"))
                {
                    provider.Add("@PresetId", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        ProgrammingModel.Fetch(reader.GetNotNullUInt32("ProgrammingModelID"));
                    }
                }
            }
        }

        public int GetGlobalPresetReferenceCount()
        {
            int referenceCount = 0;
            // A preset that is not global returns 0. Otherwise the result sums the
            // GetPresetReferenceCount value of every non-deleted cached model of the six listed
            // types.
            if (this.IsGlobal)
            {
                this.LoadAllProgrammingModels();
                foreach (ObjectType objectType in new ObjectType[] { ObjectType.InfraredProgrammingModel, ObjectType.ToggleProgrammingModel, ObjectType.ILimitProgrammingModel, ObjectType.EscapeProgrammingModel, ObjectType.PulseProgrammingModel, ObjectType.AdvancedConditionalProgrammingModel })
                {
                    foreach (ProgrammingModel progMdl in CacheManager.GetAll(objectType))
                    {
                        if (!progMdl.IsDeleted)
                        {
                            referenceCount += progMdl.GetPresetReferenceCount(this);
                        }
                    }
                }
            }

            return referenceCount;
        }

        /// <summary>
        /// This function used to return the count of presets being referred by the shared preset (PA+ProgrammingModels)
        /// We need to add the presetReference count from both execution actions and programming models GO seperately.
        /// </summary>
        /// <returns>Preset Reference count</returns>
        public int GetSharedPresetReferenceCount() => this.GetSharedPresetReferences().Count + this.AssociatedExecutionActions.GetContents().Count + this.AssociatedProgrammingModels.GetContents().Count;

        /// <summary>
        /// This function used to return the presets being referred by the shared preset (PA+ProgrammingModels)
        /// We need to add the presetReference count from both execution actions and programming models GO seperately.
        /// </summary>
        /// <returns></returns>
        public List<uint> GetSharedPresetReferences()
        {
            List<uint> updatedProgModels = new List<uint>();

            // A preset that is not shared gets an empty list. Each model of the six listed types
            // that references the preset at least once is listed once by id.
            if (this.IsShared)
            {
                this.LoadAllProgrammingModels();
                foreach (ObjectType objectType in new ObjectType[] { ObjectType.InfraredProgrammingModel, ObjectType.ToggleProgrammingModel, ObjectType.ILimitProgrammingModel, ObjectType.EscapeProgrammingModel, ObjectType.PulseProgrammingModel, ObjectType.AdvancedConditionalProgrammingModel })
                {
                    foreach (ProgrammingModel progMdl in CacheManager.GetAll(objectType))
                    {
                        if (!progMdl.IsDeleted)
                        {
                            if (progMdl.GetPresetReferenceCount(this) > 0)
                            {
                                updatedProgModels.Add(progMdl.Id);
                            }
                        }
                    }
                }
            }

            return updatedProgModels;
        }

        /// <summary>
        /// Runs the same scan as GetSharedPresetReferences but returns the model objects;
        /// IsSharedPresetAppliedOnTimeClockEvent relies on it.
        /// </summary>
        public List<ProgrammingModel> GetSharedPresetProgrammingModelReferences()
        {
            List<ProgrammingModel> updatedProgModels = new List<ProgrammingModel>();

            if (this.IsShared)
            {
                this.LoadAllProgrammingModels();
                foreach (ObjectType objectType in new ObjectType[] { ObjectType.InfraredProgrammingModel, ObjectType.ToggleProgrammingModel, ObjectType.ILimitProgrammingModel, ObjectType.EscapeProgrammingModel, ObjectType.PulseProgrammingModel, ObjectType.AdvancedConditionalProgrammingModel })
                {
                    foreach (ProgrammingModel progMdl in CacheManager.GetAll(objectType))
                    {
                        if (!progMdl.IsDeleted)
                        {
                            if (progMdl.GetPresetReferenceCount(this) > 0)
                            {
                                updatedProgModels.Add(progMdl);
                            }
                        }
                    }
                }
            }

            return updatedProgModels;
        }

        /// <summary>
        /// Returns true if the preset's assignable objects are a superset of the input preset their assignable objects.
        /// </summary>
        /// <param name="inputPreset">Input Preset whose assignable objects are compared with this preset's assignable objects.</param>
        /// <returns>Preset</returns>
        public bool IsSupersetOf(Preset inputPreset)
        {
            // Maps each assignable object of this preset to its command groups, then checks that
            // every object and group pair of the input appears in that map. An input with no
            // assignments always gives true. Example: if this preset has Zone A in groups G1 and
            // G2, an input with A in G1 gives true, and an input with A in G3 gives false.
            bool superset = true;

            Dictionary<IAssignableObject, List<AssignmentCommandGroup>> presetObjects = new Dictionary<IAssignableObject, List<AssignmentCommandGroup>>();
            foreach (PresetAssignment presetAssignment in this.GetChildPresetAssignments())
            {
                if (!presetObjects.ContainsKey(presetAssignment.AssignableObject))
                {
                    presetObjects.Add(presetAssignment.AssignableObject, new List<AssignmentCommandGroup>());
                    presetObjects[presetAssignment.AssignableObject].Add(presetAssignment.AssignmentCommandGroup);
                }
                else
                {
                    presetObjects[presetAssignment.AssignableObject].Add(presetAssignment.AssignmentCommandGroup);
                }
            }

            foreach (PresetAssignment presetAssignment in inputPreset.GetChildPresetAssignments())
            {
                if (!presetObjects.ContainsKey(presetAssignment.AssignableObject) || !presetObjects[presetAssignment.AssignableObject].Contains(presetAssignment.AssignmentCommandGroup))
                {
                    superset = false;
                    break;
                }
            }

            return superset;
        }

        /// <summary>
        /// Determines whether [contains assignable object] [the specified assignable object].
        /// </summary>
        /// <param name="assignableObject">The assignable object.</param>
        /// <returns>
        /// 	<c>true</c> if [contains assignable object] [the specified assignable object]; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsAssignableObject(IAssignableObject assignableObject)
        {
            // Reading the property loads the list, so the field used by the loop below is
            // populated. Objects are compared by reference.
            if (this.ChildPresetAssignments.Count == 0)
            {
                return false;
            }

            foreach (PresetAssignment childPA in this.childPresetAssignments)
            {
                if (childPA.AssignableObject == assignableObject)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsAssignableObject(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            if (this.ChildPresetAssignments.Count == 0)
            {
                return false;
            }

            foreach (PresetAssignment childPA in this.childPresetAssignments)
            {
                if (childPA.AssignableObject == assignableObject && childPA.AssignmentCommandGroup == assignmentCommandGroup)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsAssignableObject(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            if (this.ChildPresetAssignments.Count == 0)
            {
                return false;
            }

            // Matches on both the object reference and the exact command type; any match returns
            // true.
            PresetAssignment presetAssignment = this.ChildPresetAssignments.FirstOrDefault(p => p.AssignableObject == assignableObject && p.AssignmentCommandType == assignmentCommandType);
            return presetAssignment != null;
        }

        #endregion

        #region User-Macro Association

        private AssociationList<UserMacroAssociation, Preset> UserMacroAssociations
        {
            get
            {
                if (this.associatedUserMacroAssociations == null)
                {
                    this.FetchUserMacroAssociationsForThisPreset();
                }

                return this.associatedUserMacroAssociations;
            }
        }

        #region Query Methods

        public ReadOnlyCollection<UserMacroAssociation> GetUserMacroAssociationsForThisPreset()
        {
            return this.UserMacroAssociations.GetContents();
        }

        private void FetchUserMacroAssociationsForThisPreset()
        {
            // Follows the same pattern of restoring the dirty state and events as the execution
            // action fetch. The list is replaced with a new empty one before reading, and a new
            // preset leaves it empty.
            bool wasDirty = this.IsDirty;
            bool suppressEventLocal = this.SuppressEvent;
            this.SuppressEvent = true;
            this.associatedUserMacroAssociations = new AssociationList<UserMacroAssociation, Preset>(this, "UserMacroAssociations");

            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserMacroAssnForMacro"))
                {
                    provider.Add("@InpMacroAssignedToID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Each link is attached through AssignItemInternal, marked clean again
                        // only if it was clean before, and then marked old so it counts as an
                        // existing database object.
                        UserMacroAssociation link = UserMacroAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        bool wasChildDirty = link.IsDirty;
                        this.AssignItemInternal(link);
                        if (!wasChildDirty)
                        {
                            link.MarkClean();
                        }

                        link.MarkOld();
                    }
                }
            }

            if (!wasDirty)
            {
                this.MarkClean();
            }

            this.SuppressEvent = suppressEventLocal;
        }

        private void DeleteUserMacroAssociationsIfAnyForThisPreset()
        {
            // The associations are copied into a separate list first, because each Delete may
            // change the association list while it is being enumerated.
            List<UserMacroAssociation> items = new List<UserMacroAssociation>();

            items.AddRange(this.GetUserMacroAssociationsForThisPreset());
            foreach (UserMacroAssociation item in items)
            {
                item.Delete();
            }

            items.Clear();
        }

        #endregion

        /// <summary>
        /// For IHA. Determines whether the preset is a GPD preset
        /// </summary>
        public bool IsGPDPreset
        {
            get
            {
                return this.isGPDPreset;
            }
            set
            {
                // Always calls SetProperty. SetPropertyInternal raises a change and marks the
                // preset dirty only when the value actually differs.
                this.SetProperty("IsGPDPreset", value);
            }
        }

        #endregion //User-Macro Association

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Dispatches on the child's ObjectType. Execution actions and programming models are
            // added only if not already present, user macro associations are added without a
            // duplicate check, and other types are ignored. The Contains check reads
            // AssociatedExecutionActions, which creates that list, so the field used by AddItem is
            // not null.
            switch (child.ObjectType)
            {
                case ObjectType.ExecutionAction:
                    if (!this.AssociatedExecutionActions.Contains((ExecutionAction)child))
                    {
                        this.associatedExecutionActions.AddItem((ExecutionAction)child);
                    }

                    break;
                case ObjectType.ProgrammingModel:
                    if (!this.AssociatedProgrammingModels.Contains((ProgrammingModel)child))
                    {
                        this.AssociatedProgrammingModels.AddItem((ProgrammingModel)child);
                    }

                    break;
                case ObjectType.UserMacroAssociation:
                    this.UserMacroAssociations.AddItem((UserMacroAssociation)child);
                    break;
            }
        }

        /// <summary>
        /// Used by the database fetches to attach loaded children; other object types are ignored.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ExecutionAction:
                    this.AssociatedExecutionActions.LoadItem((ExecutionAction)child);
                    break;
                case ObjectType.ProgrammingModel:
                    this.AssociatedProgrammingModels.LoadItem((ProgrammingModel)child);
                    break;
                case ObjectType.UserMacroAssociation:
                    this.UserMacroAssociations.LoadItem((UserMacroAssociation)child);
                    break;
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ExecutionAction:
                    ExecutionAction ea = (ExecutionAction)child;
                    this.AssociatedExecutionActions.RemoveItem(ea);
                    break;
                case ObjectType.ProgrammingModel:
                    ProgrammingModel pm = (ProgrammingModel)child;
                    this.AssociatedProgrammingModels.RemoveItem(pm);
                    break;
                case ObjectType.UserMacroAssociation:
                    UserMacroAssociation uma = (UserMacroAssociation)child;
                    this.UserMacroAssociations.RemoveItem(uma);
                    break;
            }
        }

        #region Public Methods

        /// <summary>
        /// Assigns an execution action to this Preset and removes it from its last associated Preset
        /// </summary>
        /// <param name="action">Execution action object</param>
        public void AssignExecutionAction(ExecutionAction action)
        {
            // Goes through AssignItemCommand, for which the static constructor registered the rule
            // that the execution action and the preset share a parent.
            AssignItemCommand command = new AssignItemCommand((ProjectDomainObjectBase)this, (ProjectDomainObjectBase)action);
            command.Execute();
        }

        /// <summary>
        /// Removes the execution action from this Preset. Does not delete the execution action.
        /// </summary>
        /// <param name="action">Execution action</param>
        public void UnassignExecutionAction(ExecutionAction action)
        {
            UnassignItemCommand command = new UnassignItemCommand((ProjectDomainObjectBase)this, (ProjectDomainObjectBase)action);
            command.Execute();
        }

        /// <summary>
        /// Assigns a programming model to this Preset and removes it from its last associated Preset
        /// </summary>
        /// <param name="action">Programming Model object</param>
        public void AssignProgrammingModel(ProgrammingModel action)
        {
            AssignItemCommand command = new AssignItemCommand((ProjectDomainObjectBase)this, (ProjectDomainObjectBase)action);
            command.Execute();
        }

        /// <summary>
        /// Removes the programming model from this Preset. Does not delete the programming model.
        /// </summary>
        /// <param name="action">Programming Model</param>
        public void UnassignProgrammingModel(ProgrammingModel action)
        {
            UnassignItemCommand command = new UnassignItemCommand((ProjectDomainObjectBase)this, (ProjectDomainObjectBase)action);
            command.Execute();
        }

        /// <summary>
        /// Adds a new preset assignment object that will utilize the input assignable object (example: zone).
        /// </summary>
        /// <param name="assignableObject">assignable object to use in new preset assignment</param>
        /// <returns>The presetassignment added to the end of the list</returns>
        public virtual PresetAssignment AddNewPresetAssignment(IAssignableObject assignableObject)
        {
            // The command's Execute returns the preset, and the new assignment is taken as the
            // last item of its list.
            Preset preset = (Preset)new AddNewPresetChildPresetAssignmentCommand(this, assignableObject).Execute();

            return preset.ChildPresetAssignments[preset.ChildPresetAssignments.Count - 1];
        }

        /// <summary>
        /// Adds a new preset assignment object that will utilize the input assignable object (example: zone).
        /// </summary>
        /// <param name="index">location to put new preset assignment</param>
        /// <param name="assignableObject">assignable object to use in new preset assignment</param>
        /// <returns>The newly added presetassignment</returns>
        public virtual PresetAssignment AddNewPresetAssignment(int index, IAssignableObject assignableObject)
        {
            Preset preset = (Preset)new AddNewPresetChildPresetAssignmentCommand(this, assignableObject, index).Execute();

            return preset.ChildPresetAssignments[index];
        }

        /// <summary>
        /// Adds a new preset assignment object that will utilize the input assignable object (example: zone) and command type (example: lighting).
        /// </summary>
        /// <param name="assignableObject">assignable object to use in new preset assignment</param>
        /// <param name="assignmentCommandType">command type to use in new preset assignment</param>
        /// <returns>The newly added presetassignment</returns>
        public virtual PresetAssignment AddNewPresetAssignment(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            Preset preset = (Preset)new AddNewPresetChildPresetAssignmentCommand(this, assignableObject, assignmentCommandType).Execute();
            return preset.ChildPresetAssignments[preset.ChildPresetAssignments.Count - 1];
        }

        /// <summary>
        /// Adds a new preset assignment object that will utilize the input assignable object (example: zone) and command group (example: lighting).
        /// </summary>
        /// <param name="index">location to put new preset assignment</param>
        /// <param name="assignableObject">assignable object to use in new preset assignment</param>
        /// <param name="assignmentCommandType">command group to use in new preset assignment</param>
        /// <returns>The newly added presetassignment</returns>
        public virtual PresetAssignment AddNewPresetAssignment(int index, IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            // Returns the item at index, where the command inserted the new assignment.
            Preset preset = (Preset)new AddNewPresetChildPresetAssignmentCommand(this, index, assignableObject, assignmentCommandType).Execute();
            return preset.ChildPresetAssignments[index];
        }

        /// <summary>
        /// Creates a preset assignment that does not affect the input object, based on the input command group
        /// </summary>
        /// <param name="assignableObject">the object to not affect</param>
        /// <param name="assignmentCommandGroup">the command group in which no affect will be used, example: Lighting</param>
        /// <returns>The newly added presetassignment</returns>
        public virtual PresetAssignment AddNewUnaffectedPresetAssignment(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            Preset preset = (Preset)new AddNewUnaffectedPresetAssignmentCommand(this, assignableObject, assignmentCommandGroup).Execute();

            return preset.ChildPresetAssignments[preset.ChildPresetAssignments.Count - 1];
        }

        /// <summary>
        /// Creates a preset assignment that does not affect the input object, based on the input command group
        /// </summary>
        /// <param name="index">location to put new preset assignment</param>
        /// <param name="assignableObject">the object to not affect</param>
        /// <param name="assignmentCommandGroup">the command group in which no affect will be used, example: Lighting</param>
        /// <returns>The newly added presetassignment</returns>
        public virtual PresetAssignment AddNewUnaffectedPresetAssignment(int index, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            Preset preset = (Preset)new AddNewUnaffectedPresetAssignmentCommand(index, this, assignableObject, assignmentCommandGroup).Execute();

            return preset.ChildPresetAssignments[index];
        }

        /// <summary>
        /// Moves a preset assignment object from where it is to the end of this preset
        /// </summary>
        /// <param name="child">preset assignment to move to this preset</param>
        public void MovePresetAssignment(PresetAssignment child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child);
            command.Execute();
        }

        /// <summary>
        /// Moves a preset assignment to a location within this preset and bumps the other preset assignments down
        /// </summary>
        /// <param name="index">location to move the preset assignment to</param>
        /// <param name="child">preset assignment to move to this preset</param>
        public void MovePresetAssignment(int index, PresetAssignment child)
        {
            MoveChildCommand command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        /// <summary>
        /// Determines whether the input assignable object can be added to this preset
        /// </summary>
        /// <param name="assignableObject">assignable object to consider for adding to this preset</param>
        /// <returns>True, if the assignable object can be added to this preset, false otherwise.</returns>
        public bool CanAddPresetAssignment(IAssignableObject assignableObject)
        {
            // Builds the add command only to call CanExecute; nothing is added.
            AddNewPresetChildPresetAssignmentCommand command = new AddNewPresetChildPresetAssignmentCommand(this, assignableObject);
            return command.CanExecute();
        }

        /// <summary>
        /// Determines whether the Area ID exists already as part of the same preset. Note: programming Area + Zone in same preset is not allowed.
        /// </summary>
        /// <returns>
        /// True if the area and zone are not programmed together.
        /// </returns>
        public bool CanProgramAreaAndZoneTogether(IAssignableObject assignableObject, DomainObjectBase newArea = null)
        {
            // True when no conflicting area and zone pairing is found among this preset's
            // assignments.
            var programmedPath = FindAreaAndZoneProgrammedTogether(assignableObject, ObservablePresetAssignments, newArea);
            return programmedPath == null;
        }

        /// <summary>
        /// Determines whether the Area ID exists already as part of the same preset. Note: programming Area + Zone in same preset is not allowed.
        /// </summary>
        /// <returns>
        /// The path of the area or zone whose programming would be impacted if we added the other with the given programming
        /// </returns>
        public static string FindAreaAndZoneProgrammedTogether(IAssignableObject assignableObject, IEnumerable<PresetAssignment> presetAssignments, DomainObjectBase newArea = null)
        {
            // Returns null when there is no conflict and otherwise a path naming the conflicting
            // zone. Objects that are neither a Zone nor an Area always give null.
            string programmedPath = null;
            // Check for any Zones
            if (assignableObject is Zone zone)
            {
                programmedPath = FindAreaPathWithSameProgrammingAsZone(zone, newArea, presetAssignments);
            }
            // Check for any areas with supported zones (excluding 'areas with subareas')
            else if (assignableObject is DomainObjectBase obj && obj.ObjectType == ObjectType.Area)
            {
                programmedPath = FindZoneWithSameProgrammingAsArea(obj, presetAssignments);
            }
            return programmedPath;
        }

        private static string FindAreaPathWithSameProgrammingAsZone(Zone zone, DomainObjectBase newArea, IEnumerable<PresetAssignment> presetAssignments)
        {
            // Only zones whose control type is used by area scenes can conflict. The area checked
            // is newArea when given, otherwise the zone's current parent, and a conflict exists
            // when that area is already assigned as Unaffected or NoBehavior. FullPath ??
            // string.Empty keeps the result non-null for a conflict even when the zone has no
            // path.
            if (Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes().Contains(zone.ControlType))
            {
                var proposedArea = newArea ?? (DomainObjectBase)zone.BelridorParent;
                var zoneAndAreaProgrammedTogether = presetAssignments.Any(pa => pa.AssignableObject.Equals(proposedArea) &&
                    (pa.AssignmentCommandType == AssignmentCommandType.Unaffected ||
                    pa.AssignmentCommandType == AssignmentCommandType.NoBehavior));
                return zoneAndAreaProgrammedTogether ? zone.FullPath ?? string.Empty : null;
            }
            return null;
        }

        private static string FindZoneWithSameProgrammingAsArea(DomainObjectBase area, IEnumerable<PresetAssignment> presetAssignments)
        {
            // Scans every assignment, and ??= keeps the first zone whose parent is this area and
            // whose control type is in the area-scene list. Example: matching zones Z1 and then Z2
            // give Z1's path.
            var controlTypes = Gulliver.CoreInfrastructure.Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes();
            string programmedPath = null;
            foreach (var presetAssignment in presetAssignments)
            {
                if (presetAssignment.AssignableObject is Zone zone)
                {
                    bool zoneAndAreaProgrammedTogether = zone.BelridorParent.Equals(area) && controlTypes.Contains(zone.ControlType);
                    programmedPath ??= zoneAndAreaProgrammedTogether ? zone.FullPath : null;
                }
            }
            return programmedPath;
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws. Otherwise every row of every result set is read, and each
            // preset not already cached is created. The do/while processes the first result set
            // before NextResult is called.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Argument_Is_Null, "reader");
            }
            else
            {
                // Read every result set of the reader.
                do
                {
                    while (reader.Read())
                    {
                        CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    }
                }
                while (reader.NextResult());
            }
        }

        /// <summary>
        /// Removes the preset assignment from this preset. Does not delete it or assign it to another preset.
        /// </summary>
        /// <param name="assignableObject">preset assignment to remove</param>
        public void RemovePresetAssignment(IAssignableObject assignableObject)
        {
            // Deletes the first assignment that matches by id and type, and does nothing if none
            // matches. Assignments of the same object in other command groups remain.
            PresetAssignment pa = this.GetPresetAssignment(assignableObject);
            if (pa != null)
            {
                pa.Delete();
            }
        }

        public void RemovePresetAssignment(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            PresetAssignment pa = this.GetPresetAssignment(assignableObject, assignmentCommandGroup);
            if (pa != null)
            {
                pa.Delete();
            }
        }

        /// <summary>
        /// Remove all the PAs of the same assignable object.
        /// </summary>
        /// <param name="assignableObject">The Assignable Object to be removed</param>
        public void RemoveAllPresetAssignmentsOfAssignableObject(IAssignableObject assignableObject)
        {
            // ToList takes a snapshot, so deleting does not disturb the enumeration of the child
            // list. Objects are compared by reference.
            var presetAssignments = this.ChildPresetAssignments.Where(pa => assignableObject == pa.AssignableObject).ToList();
            foreach (PresetAssignment pa in presetAssignments)
            {
                pa.Delete();
            }
        }

        /// <summary>
        /// Removes all the preset assignments from this preset.
        /// </summary>
        internal void RemoveAllPresetAssignments()
        {
            // Walks backwards so that removals do not shift indices not yet visited. Dimmer
            // local-load assignments are kept, so the list can be non-empty afterwards.
            for (int i = this.ChildPresetAssignments.Count - 1; i >= 0; i--)
            {
                PresetAssignment preAssign = this.ChildPresetAssignments[i];
                if (!preAssign.IsDimmerLocalLoad)
                {
                    preAssign.Delete(false);
                }
            }
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Only PresetAssignment children can be added here and other types throw. The name and
            // index-only overloads below always throw.
            if (childObjectType == ObjectType.PresetAssignment)
            {
                return this.ChildPresetAssignments.AddNew();
            }
            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, IAssignableObject assignableObject)
        {
            if (childObjectType == ObjectType.PresetAssignment)
            {
                return this.ChildPresetAssignments.InsertNew(index, assignableObject);
            }

            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, IAssignableObject assignableObject)
        {
            if (childObjectType == ObjectType.PresetAssignment)
            {
                return this.ChildPresetAssignments.AddNew(assignableObject);
            }

            throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
        }

        internal DomainObjectBase AddNewPresetAssignmentInternal(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            return this.ChildPresetAssignments.AddNew(assignableObject, assignmentCommandType);
        }

        internal DomainObjectBase AddNewPresetAssignmentInternal(int index, IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            return this.ChildPresetAssignments.InsertNew(index, assignableObject, assignmentCommandType);
        }

        internal DomainObjectBase AddNewUnaffectedPresetAssignmentInternal(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            return this.ChildPresetAssignments.AddNew(assignableObject, assignmentCommandGroup);
        }

        internal DomainObjectBase AddNewUnaffectedPresetAssignmentInternal(int index, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            return this.ChildPresetAssignments.InsertNew(index, assignableObject, assignmentCommandGroup);
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.PresetAssignment)
            {
                this.ChildPresetAssignments.Add((PresetAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.PresetAssignment)
            {
                this.ChildPresetAssignments.Insert(index, (PresetAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
            }
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Preset newObj = null;
            // Chooses among three cases by context. A shared scene pasted into an
            // ISharedSceneParent becomes a new shared scene there, named with the next free name,
            // and its properties are copied.
            if (this.IsShared && parent is ISharedSceneParent sharedParent)
            {
                string name = sharedParent.GetNextAvailableNameInList(this.ObjectType, this.Name);
                newObj = sharedParent.AddNewPreset(PresetType.SharedScene, name);
                this.CopySingleChildProperty(newObj);
                // Assignments are pasted at once unless the parent is an Area during an area or
                // floor paste. In that case the source and new preset are recorded in the
                // clipboard cache, and CloneAssociations pastes them later.
                if (!(parent.ObjectType == ObjectType.Area && (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Area) || ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Floor))))
                {
                    this.ChildPresetAssignments.PasteAllIn(newObj);
                }
                else
                {
                    // when pasting area/floor we cannot do sub object processing in the first clone pass. So we move this one to clone associations pass.
                    ClipboardContext.Instance.Cache.Add(this, newObj);
                }
            }
            else if (parent.ObjectType == ObjectType.ProgrammingModel)
            {
                // A parent of type ProgrammingModel is cast to
                // AdvancedConditionalProgrammingModel, so this path expects that kind of model.
                // The new preset's assignments are also left for CloneAssociations.
                AdvancedConditionalProgrammingModel acpm = (AdvancedConditionalProgrammingModel)parent;
                newObj = acpm.AddNewPreset();
                this.CopySingleChildProperty(newObj);
                // when pasting Advanced Conditional Programming Model we cannot do sub object processing in the first clone pass. So we move this one to clone associations pass.
                ClipboardContext.Instance.Cache.Add(this, newObj);
            }
            else if (ClipboardContext.Instance.Options.ContainsKey(this))
            {
                // Otherwise the clipboard options may map this preset to a PresetContainer that
                // describes the paste target. With no such entry, or an entry that is not a
                // container, null is returned.
                PresetContainer container = ClipboardContext.Instance.Options[this] as PresetContainer;
                if (container != null)
                {
                    if (container.Preset == null)
                    {
                        container.CreateNewLocalPreset();
                    }

                    if (container.Preset != null)
                    {
                        // if the target is not shared or global, we clear the preset assignments.
                        if (!container.Preset.IsShared && !container.Preset.IsGlobal)
                        {
                            // A local target is reused but emptied first, except for its dimmer
                            // local loads. A shared or global target is left intact, and newObj
                            // stays null for now.
                            container.Preset.RemoveAllPresetAssignments();
                            newObj = container.Preset;
                        }

                        KeypadButton button = container.Preset.GetAncestorObject(ObjectType.Button) as KeypadButton;
                        // When the source is shared or global and the target button is not a
                        // dimmer or GrafikT slider button, the target points at a scene instead of
                        // receiving copied assignments: a newly created shared scene if
                        // GPDCloningUtility calls for one, an earlier clone from the clipboard
                        // cache, or the source itself. These paths return at once and skip the
                        // GUID copy and cache links below.
                        if (this.IsShared || this.IsGlobal)
                        {
                            if (button == null || !button.IsDimmerOrGrafikTSliderButton)
                            {
                                if (GPDCloningUtility.NeedToClonePreset(this, ClipboardContext.Instance) &&
                                    GPDCloningUtility.CanCreateSharedScene(parent))
                                {
                                    container.Preset = GPDCloningUtility.CreateSharedScene(parent, this);
                                    newObj = container.Preset;
                                }
                                else if (ClipboardContext.Instance.Cache.ContainsKey(this))
                                {
                                    container.Preset = ClipboardContext.Instance.Cache[this] as Preset;
                                    newObj = container.Preset;
                                }
                                else
                                {
                                    container.Preset = this;
                                    newObj = this;
                                }

                                return newObj;
                            }
                        }

                        // This is reached without a target when the container holds a shared or
                        // global preset that was not replaced above; a new local preset is created
                        // rather than editing that one.
                        if (newObj == null)
                        {
                            container.CreateNewLocalPreset();
                            newObj = container.Preset;
                        }

                        newObj.SmartProgrammingDefaultGUID = this.SmartProgrammingDefaultGUID;
                        // If this preset was already cloned, the chain of cache links is followed
                        // to its last clone, and that clone is linked to the new target; otherwise
                        // this preset is linked directly. Example: with A→B in the cache, cloning
                        // A to C finds that B has no entry and adds B→C, so CloneAssociations
                        // later walks A→B→C and pastes into both B and C.
                        if (ClipboardContext.Instance.Cache.ContainsKey(this))
                        {
                            object clonedObj = ClipboardContext.Instance.Cache[this];
                            while (ClipboardContext.Instance.Cache.ContainsKey(clonedObj))
                            {
                                clonedObj = ClipboardContext.Instance.Cache[clonedObj];
                            }

                            ClipboardContext.Instance.Cache.Add(clonedObj, newObj);
                        }
                        else
                        {
                            ClipboardContext.Instance.Cache.Add(this, newObj);
                        }
                    }
                }
            }

            return newObj;
        }

        internal override void CloneAssociations()
        {
            // Runs only for presets that the first pass recorded in the clipboard cache.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                foreach (PresetAssignment presetAssignment in this.ChildPresetAssignments)
                {
                    // check whether LSeg Assignment already exists in target
                    // LSeg assignments will go with assigned zone. Cloning zone again will change the assigned LSeg programming.
                    if (presetAssignment.AssignableObject is Zone zone && ClipboardContext.Instance.Cache.ContainsKey(zone))
                    {
                        // For a zone cloned in the same paste, if any of its switch legs has a
                        // clone that is not yet assigned to the cloned zone, the zone's own
                        // associations are cloned now, once per zone because of the break. The
                        // cache lookup expects every switch leg to have been cloned along with the
                        // zone.
                        Zone clonedZone = (Zone)ClipboardContext.Instance.Cache[zone];
                        foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                        {
                            SwitchLeg clonedLeg = (SwitchLeg)ClipboardContext.Instance.Cache[switchLeg];
                            if (!clonedZone.GetAssignedSwitchLegs().Contains(clonedLeg))
                            {
                                zone.CloneAssociations();
                                break;
                            }
                        }
                    }
                }

                // Collects every clone reached by following cache links from this preset, so one
                // source pastes into all of its targets. Example: A→B→C gives [B, C].
                List<Preset> clonedPresets = new List<Preset>();
                Preset preset = this;
                while (ClipboardContext.Instance.Cache.ContainsKey(preset))
                {
                    object clonedObj = ClipboardContext.Instance.Cache[preset];
                    preset = (Preset)clonedObj;
                    clonedPresets.Add(preset);
                }

                foreach (Preset clonedPreset in clonedPresets)
                {
                    // Dimmer local-load assignments are never pasted. If the target has one,
                    // source assignments to the same object are skipped as well, so the target's
                    // local-load programming is kept.
                    PresetAssignment localLoadPresetAssignment = clonedPreset.ChildPresetAssignments.FirstOrDefault(p => p.IsDimmerLocalLoad);
                    IEnumerable<PresetAssignment> sourcepresetAssignments = this.ChildPresetAssignments.Where(p => !p.IsDimmerLocalLoad);
                    if (localLoadPresetAssignment != null)
                    {
                        sourcepresetAssignments = sourcepresetAssignments.Where(pp => pp.AssignableObject != localLoadPresetAssignment.AssignableObject);
                    }

                    foreach (PresetAssignment presetAssignment in sourcepresetAssignments)
                    {
                        if (CanPasteProgramming(clonedPreset, presetAssignment))
                        {
                            presetAssignment.PasteIn(clonedPreset);
                        }
                    }
                }

                // a shared scene assigned to an area stays in the cache while an area or floor is pasted
                if (!(this.IsShared && this.BelridorParent is Area && (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Area) || ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Floor))))
                {
                    // Removing the source key means a later CloneAssociations call for this preset
                    // does nothing.
                    ClipboardContext.Instance.Cache.Remove(this);
                }
            }
        }

        /// <summary>
        /// Cannot paste if :
        /// preset assignment belongs to a source atleast one level above process panel (e.g.door) AND the clonedcontrolstation has different assignment programming.
        /// preset assignment contains the matching clonedcontrolstation has different assignment programming.
        /// scenecontroller scene not allowed in Area (logical assignment) other condition is :
        /// </summary>
        /// <param name="clonedPreset"></param>
        /// <param name="presetAssignment"></param>
        private static bool CanPasteProgramming(Preset clonedPreset, PresetAssignment presetAssignment)
        {
            // Pasting is allowed by default; Door assignments are never pasted.
            bool canPaste = true;

            // Process Panels (hardware) must already be in the target location. As a implication, we cannot clone anything apart from the PP.
            // Since already cloned object are stored in the clipboard cache, we should be able to do lookup and handle this.
            if (presetAssignment.AssignableObject is Door)
            {
                canPaste = false;
            }
            else if (ClipboardContext.Instance.Cache.ContainsKey(presetAssignment.AssignableObject))
            {
                // For an object cloned in this paste, the check is whether the target already
                // programs the clone. For a station whose IsPalladiomKeypad is true, only an
                // assignment in the same command group blocks it, so one station can be pasted
                // once per group. For other objects any existing assignment blocks the paste,
                // except a scene controller when the target also has an Area assignment.
                var clonedAssignableObject = ClipboardContext.Instance.Cache[presetAssignment.AssignableObject];

                // For Palladium keypad, the clonedControlStation could be a single gang. So we need to include command type also in the check
                // We should be able to paste two control stations with same assignable object and different command type
                var clonedControlStation = clonedAssignableObject as ControlStationDevice;
                if (clonedControlStation is not null && clonedControlStation.IsPalladiomKeypad)
                {
                    // Check if the assignable object and command type are equal
                    canPaste = clonedPreset.ChildPresetAssignments.FirstOrDefault(pa => pa.AssignableObject == clonedAssignableObject && pa.AssignmentCommandGroup == presetAssignment.AssignmentCommandGroup) == null;
                }
                else if (clonedPreset.ChildPresetAssignments.FirstOrDefault(preset => preset.AssignableObject == clonedAssignableObject) != null)
                {
                    // already programmed in the target; only an area scene controller in a logical assignment is pasted again
                    if (!(presetAssignment.AssignableObjectType == AssignObjectType.SceneController &&
                        clonedPreset.ChildPresetAssignments.Any(preset => preset.AssignableObjectType == AssignObjectType.Area)))
                    {
                        canPaste = false;
                    }
                }
            }
            else if (clonedPreset is Scene && clonedPreset.BelridorParent is SceneController && clonedPreset.BelridorParent.BelridorParent is Area)
            {
                // An object not cloned in this paste is still blocked when the target is a Scene
                // whose parent is a SceneController inside an Area.
                canPaste = false;
            }

            return canPaste;
        }

        private PresetAssignment AddDefaultOffPresetAssignmentForNLO(IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup, Dictionary<AssignmentCommandGroup, DefaultOffInformation> defaultOffValues)
        {
            // Both NLO entry points end here. It follows AddDefaultOffPresetAssignment but reads
            // the defaults from the supplied dictionary instead of the shared DefaultOffValues
            // table.
            DefaultOffInformation defaultOffInformation = defaultOffValues[(AssignmentCommandGroup)assignmentCommandGroup];
            AssignmentCommandType assignmentCommandType = GetAssignmentCommandTypeForDefaultOffPresetAssignment(assignableObject, defaultOffInformation);

            PresetAssignment newPresetAssignment;

            // Based on command type, add a new preset assignment
            if (assignmentCommandType == AssignmentCommandType.Unaffected)
            {
                newPresetAssignment = this.AddNewUnaffectedPresetAssignment(assignableObject, assignmentCommandGroup);
            }
            else
            {
                newPresetAssignment = this.AddNewPresetAssignment(assignableObject, assignmentCommandType);
            }

            // Add and set assignment command parameters and values
            foreach (ControlCommandParameterValue ccpv in defaultOffInformation.ControlCommandParameterValues)
            {
                newPresetAssignment.SetAssignmentCommandParameter(ccpv.ParameterType, GetParameterValueForAssignableObject(assignableObject, ccpv), true);
            }

            return newPresetAssignment;
        }

        /// <summary>
        /// Check whether this preset is the double tap preset of its programming model.
        /// </summary>
        /// <returns>returns if there was already a sharedscene pressed and sibling press or release allow other to be double tap.</returns>
        private bool CheckIfDoubleTapPreset()
        {
            // Get the Sibling Sharedscene preset under consideration.
            Preset sharedScene = null;
            // Reads DoubleTapPreset from the direct parent when it is one of the five listed model
            // kinds, and the first matching case wins. Any other parent, or a null
            // DoubleTapPreset, gives false.
            var presetParent = this.BelridorParent;
            switch (presetParent)
            {
                case AdvancedToggleProgrammingModel toggleAdv:
                    sharedScene = toggleAdv.DoubleTapPreset;
                    break;
                case DualActionProgrammingModel:
                    DualActionProgrammingModel duableActionProgrammingModel = (DualActionProgrammingModel)presetParent;
                    sharedScene = duableActionProgrammingModel.DoubleTapPreset;
                    break;
                case SimpleDualActionProgrammingModel simpleDualActionProgrammingModel:
                    sharedScene = simpleDualActionProgrammingModel.DoubleTapPreset;
                    break;
                case SingleActionProgrammingModel singleActionProgrammingModel:
                    sharedScene = singleActionProgrammingModel.DoubleTapPreset;
                    break;
                case ToggleProgrammingModel toggleProgrammingModel:
                    sharedScene = toggleProgrammingModel.DoubleTapPreset;
                    break;
            }

            return sharedScene != null ? sharedScene == this : false;
        }

        internal static uint? GetIdForTransfer(Preset preset)
        {
            // Returns null for a null preset or for one that CanTransferToProcessor keeps off the
            // processor; otherwise returns its id.
            uint? presetId = null;

            if (preset != null)
            {
                if (preset.CanTransferToProcessor())
                {
                    presetId = preset.Id;
                }
            }

            return presetId;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            this.CopyProperties(target);
        }

        internal void CopyProperties(DomainObjectBase target)
        {
            // The target must be a Preset, because the cast throws otherwise. IsGPDPreset and the
            // GUID are always copied, while the name is copied only from a preset that is not
            // shared.
            Preset copyTarget = (Preset)target;

            // we will use the shared scene name.
            if (!this.IsShared)
            {
                // When you have shared scene in an area, and you want to copy it to another area. You should be allowed to do this.
                // There is a restriction for shared scene name across the project. Copying a shared scene should ignore this.
                copyTarget.Name = this.Name;
            }
            copyTarget.IsGPDPreset = this.IsGPDPreset;
            copyTarget.SmartProgrammingDefaultGUID = this.SmartProgrammingDefaultGUID;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            Preset preset = (Preset)cloneDomainObject;
            // A clone matches when its assignments compare as clones and the GUIDs are equal; name
            // and type are not compared.
            return preset.ChildPresetAssignments.IsCloneOf(this.ChildPresetAssignments) && preset.SmartProgrammingDefaultGUID.Equals(this.SmartProgrammingDefaultGUID);
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // For controller and security sequence parents, the parent's template id is refreshed
            // before the base computation runs for this preset.
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.SceneController:
                case ObjectType.SystemVariableController:
                case ObjectType.SecurityModeSequence:
                    BelridorParent.SetTemplateIDBasedOnParent();
                    break;
            }
            base.SetTemplateIDBasedOnParent();
        }

        internal override void WriteProperties(IWriter visitor)
        {
            // A deleted preset writes only Id and NeedsTransfer.
            visitor.Write("Id", Id);

            if (!IsDeleted)
            {
                visitor.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are refreshed from the parent chain just before they are written.
                this.SetTemplateIDBasedOnParent();
                visitor.Write("TemplateID", TemplateID);
                visitor.Write("TemplateUsedID", TemplateUsedID);
                visitor.Write("TemplateReferenceID", TemplateReferenceID);
                visitor.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                visitor.Write("ObjectType", (ushort)ObjectType);
                visitor.Write("ParentId", BelridorParent.Id);
                visitor.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // An advanced conditional programming model parent is sent to the processor as a dual action programming model.
                if (this.BelridorParent.ObjectType == ObjectType.AdvancedConditionalProgrammingModel)
                {
                    visitor.Write("ParentTypeToProcessor", (ushort)ObjectType.DualActionProgrammingModel);
                }
                else
                {
                    visitor.Write("ParentTypeToProcessor", (ushort)BelridorParent.ObjectType);
                }

                const ushort designRevision = 1;
                visitor.Write("DesignRevision", designRevision);
                visitor.Write("DatabaseRevision", DatabaseRevision);
                visitor.Write("SortOrder", SortOrder);

                // Both the stored PresetType byte and the processor encoding, which may carry the
                // GPD flag, are written.
                byte encodedPresetType = (byte)this.EncodePresetType();
                visitor.Write("PresetType", (byte)this.presetTypeValue);
                visitor.Write("EncodedPresetType_ForProcessor", encodedPresetType);
                visitor.Write("IsGPDPreset", this.IsGPDPreset);
                visitor.Write("Name", Name);
                visitor.Write("SmartProgrammingDefaultGUID", this.smartProgrammingDefaultGUID);
                visitor.Write("Xid", Xid);
            }
            visitor.Write("NeedsTransfer", NeedsTransfer);
        }

        /// <summary>
        /// Sets the parent for this object.
        /// </summary>
        /// <param name="parentObjectType">Type of the parent object.</param>
        /// <param name="parentID">The parent ID.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Each parent kind gets a lazy reference with the matching Fetch method, so the parent
            // is loaded only on first use. All programming model types share
            // ProgrammingModel.Fetch, and SecurityMode and SecurityModeSequence share
            // Sequence.Fetch. Parent types not listed throw.
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;
                case ObjectType.InfraredProgrammingModel:
                case ObjectType.ToggleProgrammingModel:
                case ObjectType.ILimitProgrammingModel:
                case ObjectType.EscapeProgrammingModel:
                case ObjectType.PulseProgrammingModel:
                case ObjectType.PhantomButtons:
                case ObjectType.AdvancedToggleProgrammingModel:
                case ObjectType.SimpleDualActionProgrammingModel:
                case ObjectType.AdvancedConditionalProgrammingModel:
                    // Preseet's belridor parent is a programming model.
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProgrammingModel.Fetch));
                    break;
                case ObjectType.SecurityMode:
                case ObjectType.SecurityModeSequence:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sequence.Fetch));
                    break;
                case ObjectType.SequenceStep:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SequenceStep.Fetch));
                    break;
                case ObjectType.SensorConnection:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
                    break;
                case ObjectType.ProcessorSystem:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    break;
                case ObjectType.Area:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_UnspecifiedInvalidArgument);
            }
        }

        /// <summary>
        /// Loads a child where the preset is that child's parent.
        /// </summary>
        /// <param name="child">child to load</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only PresetAssignment children can be loaded; any other type throws.
            if (child.ObjectType == ObjectType.PresetAssignment)
            {
                this.ChildPresetAssignments.LoadItem((PresetAssignment)child);
            }
            else
            {
                throw new BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Logic_Object_Not_Added_To, typeof(Preset).ToString());
            }
        }

        internal Dictionary<uint, uint> GetMasterProcessorPerSystemForAllPresetAssignments()
        {
            // Maps each processor system's zero-based address to the zero-based address of the
            // first activated master processor found among the assignments, in assignment order.
            // Assignments with no master, an unknown or inactive master, or a master with no
            // system are skipped. Example: masters in systems 0, 0 and 1 give two entries, and the
            // entry for system 0 comes from the first assignment.
            Dictionary<uint, uint> masterProcessorsPerSystem = new Dictionary<uint, uint>();

            foreach (PresetAssignment pa in this.GetChildPresetAssignments())
            {
                uint? id = pa.MasterProcessorId;
                if (id != null)
                {
                    Processor master = Processor.FetchProcessor(id.Value);
                    if (master != null && master.IsActivated)
                    {
                        ProcessorSystem system = master.ProcessorSystemAssignedTo;
                        if (system != null && !masterProcessorsPerSystem.ContainsKey(system.AddressOfSystemInDomainZeroBased))
                        {
                            masterProcessorsPerSystem.Add(system.AddressOfSystemInDomainZeroBased, master.AddressOfProcessorInSystemZeroBased);
                        }
                    }
                }
            }

            return masterProcessorsPerSystem;
        }

        internal List<uint> GetProcessorsToTransferToForAllPresetAssignments()
        {
            // The union of all assignments' processor ids, in first-seen order without duplicates.
            List<uint> ptt = new List<uint>();

            foreach (PresetAssignment pa in this.GetChildPresetAssignments())
            {
                foreach (uint p in pa.ProcessorsToTransferToIds)
                {
                    if (!ptt.Contains(p))
                    {
                        ptt.Add(p);
                    }
                }
            }

            return ptt;
        }

        internal bool IsSiblingPressOnPresetShared()
        {
            bool presetOnSharedSiblingPresetEnds = false;

            // True only under a dual action, single action or advanced toggle model whose main
            // preset (press, single, or on-level) is shared and is not this preset. In addition,
            // this preset must be the double tap preset while AllowDoubleTap is true, or be the
            // release or off-level partner; the single action case has no partner clause. Other
            // parents give false.
            if (this.BelridorParent is ProgrammingModel parent)
            {
                /*
                We will need to go to 2 steps:
                    Step1: to check if container is ProgrammingModel
                    Step2: Check for Programming Model type
                    Step3: Based on type set condition for Preset is shared or not.
                */
                switch (parent.ObjectType)
                {
                    case ObjectType.DualActionProgrammingModel:
                        var duableActionProgrammingModel = (DualActionProgrammingModel)parent;
                        if (duableActionProgrammingModel.PressPreset != null && duableActionProgrammingModel.PressPreset.IsShared)
                        {
                            // if preset is not pressed preset then...
                            // check if preset is a double tap preset while double tap is allowed, or if preset belongs in the release container.
                            if ((this != duableActionProgrammingModel.PressPreset) && ((IsDoubleTap && (duableActionProgrammingModel.AllowDoubleTap != null && (bool)duableActionProgrammingModel.AllowDoubleTap)) || (this == duableActionProgrammingModel.ReleasePreset)))
                            {
                                presetOnSharedSiblingPresetEnds = true;
                            }
                        }

                        break;

                    case ObjectType.SingleActionProgrammingModel:
                        var singleActionProgrammingModel = (SingleActionProgrammingModel)parent;

                        if (singleActionProgrammingModel.Preset.IsShared && (this != singleActionProgrammingModel.Preset) &&
                            (IsDoubleTap && (singleActionProgrammingModel.AllowDoubleTap != null && (bool)singleActionProgrammingModel.AllowDoubleTap)))
                        {
                            presetOnSharedSiblingPresetEnds = true;
                        }

                        break;

                    case ObjectType.AdvancedToggleProgrammingModel:
                        var toggleAdvancedActionProgrammingModel = (AdvancedToggleProgrammingModel)parent;

                        if (toggleAdvancedActionProgrammingModel.OnLevelPreset.IsShared && (this != toggleAdvancedActionProgrammingModel.OnLevelPreset))
                        {
                            if ((IsDoubleTap && (toggleAdvancedActionProgrammingModel.AllowDoubleTap != null && (bool)toggleAdvancedActionProgrammingModel.AllowDoubleTap)) || this == toggleAdvancedActionProgrammingModel.OffLevelPreset)
                            {
                                presetOnSharedSiblingPresetEnds = true;
                            }
                        }

                        break;
                }
            }

            return presetOnSharedSiblingPresetEnds;
        }

        public bool IsSharedPresetAppliedOnTimeClockEvent()
        {
            // True when any programming model that references this shared preset has a
            // TimeClockEvent ancestor; a preset that is not shared gives false.
            return this.GetSharedPresetProgrammingModelReferences().Any(programmingModel =>
                programmingModel.GetAncestorObject(ObjectType.TimeClockEvent) != null);
        }

        public bool IsSharedPresetAppliedOnSequence()
        {
            // Uses the project's first domain. With the processor-system-based hierarchy, only the
            // sequences of the root area's first processor system are searched; otherwise
            // domain-level sequences and the sequences of every leaf area are checked. The first
            // match ends the search.
            var domain = Project.Fetch().GetDomains().First();
            if (this.IsUsingProcessorSystemBasedHierarchy)
            {
                return domain.RootArea.ObservableProcessorSystems[0].GetChildSequences().Any(sequence => sequence.IsAssociatedToPreset(this));
            }

            return domain.GetChildSequences().Any(globalSequence => globalSequence.IsAssociatedToPreset(this)) ||
                domain.RootArea.GetAllLeafAreas(false).Any(area => area.ObservableSequences.Any(areaSequence => areaSequence.IsAssociatedToPreset(this)));
        }

        internal byte EncodePresetType()
        {
            // Starts from the stored enum byte and sets 0x80 only for a GPD shared scene whose
            // enum value is above 2; every other preset is returned unchanged.
            byte presetType = (byte)this.presetTypeValue;

            // Ryuk3 Feature: GrafikT (IHA) whole building preset/shared scene support
            // PresetType enum in the FIO should not have any GPD related preset type > 2
            // If a preset type is shared scene and it belongs to a preset controller - encode the preset type with GrafikT flag set to true.
            if (((int)this.presetTypeValue > 2) && (this.presetTypeValue == PresetType.SharedScene) && this.IsGPDPreset)
            {
                presetType |= (byte)0x80;
            }

            return presetType;
        }

        internal void DecodePresetType(byte presetByte)
        {
            int presetType = presetByte;

            // IsGPDPreset is reset first and set again only when the flag is present, so decoding
            // always replaces the earlier value. Example: 0x83 ^ 0x80 = 0x03 with IsGPDPreset
            // true, while a byte below 0x80 is cast unchanged with IsGPDPreset false. The type
            // field is written directly, while IsGPDPreset goes through SetProperty.
            this.IsGPDPreset = false;

            // 0x80 is the flag that indicates that a shared scene belongs to GrafikT PC.
            // This flag needs to be unset before converting to the PresetType enum in GDE.
            if ((byte)(presetByte & 0x80) == 0x80)
            {
                presetType = presetByte ^ 0x80;
                this.IsGPDPreset = true;
            }

            this.presetTypeValue = (PresetType)presetType;
        }

        #endregion
    }
}
