/*
 * Base for the two project-wide modes, night light and emergency, each owning a list of override
 * parameters that starts from the reference levels for its mode type. Loading goes through
 * FetchInternal: a deleted id gives null, a cached object is reused, and otherwise FetchDomainMode
 * reads the DomainModeType byte and builds the matching subclass, which caches itself. Saving goes
 * through the sealed WriteProperties, with the subclass adding its own columns in the middle. The
 * IAssignmentCommandParameterOwner members and events forward to the parameter list, so
 * subscribers attach to the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for DomainMode abstract class.
    /// </summary>
    public abstract class DomainMode : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        #region Constructor

        /// <summary>
        /// To be used only by the object fetch
        /// </summary>
        protected DomainMode(){}
    
        /// <summary>
        /// Constructor for DomainMode.
        /// </summary>
        /// <param name="name">Name of the Area.</param>
        /// <param name="belridorParent">Parent of the Area.</param>
        protected DomainMode(ObjectType objectType, string name, Domain belridorParent)
            : base(objectType, name, belridorParent)
        {
            // Only the two mode object types are valid, and any other type throws before the
            // object can be used; for example, DomainEmergencyMode sets ModeType.Emergency.
            switch (objectType)
            {
                case ObjectType.DomainNightLightMode:
                    this.modeType = ModeType.NightLight;
                    break;
                case ObjectType.DomainEmergencyMode:
                    this.modeType = ModeType.Emergency;
                    break;
                default:
                    throw new BelridorException(I18NStringKey.Invalid_object_type_for_DomainMode_of_ObjectType_X,objectType.ToString());
            }
            // modeType is already set here, as the default lookup needs; reading
            // ChildOverrideParameters creates the list with defaults if it was null, and this
            // check adds them only if the list still ended up empty.
            if (ChildOverrideParameters.Count == 0)
            {
                AddDefaultParametersToOverrideParameters();
            }
        }
  
        #endregion

        #region private members
        #endregion

        #region private methods
        #endregion

        #region Public methods

        #endregion

        #region Public Properties

        public ModeType ModeType
        {
            get
            {
                return this.modeType;
            }
        }

        /// <summary>
        /// Processor level of the Level override, or 0 when the list has no Level parameter;
        /// WriteProperties stores it as DefaultLevel.
        /// </summary>
        internal ushort DefaultLevel
        {
            get
            {
                AssignmentCommandParameter ACP = ChildOverrideParameters.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level);
                ushort level = 0;
                if (ACP != null)
                {
                    level = ACP.CalculateProcessorLevelForParameterValueAndType();
                }
                return level;
            }
        }

        /// <summary>
        /// Set only by constructors, because the ModeType property has only a getter.
        /// </summary>
        protected ModeType modeType;
        /// <summary>
        /// Created on first read by ChildOverrideParameters and replaced whole by its setter during
        /// loading.
        /// </summary>
        private AssignmentCommandParameterList<DomainMode> childOverrideParameters;

        #endregion

        #region Child Collections

        #endregion

        #region Fetch

        /// <summary>
        /// Returns a object of DomainMode with the given identified Id and reader.
        /// Also returns a null if the identified object has been deleted.
        /// </summary>
        protected static DomainMode DBFetch(uint id, IBelridorDataReader reader)
        {
            // The reader argument is ignored and replaced with one from sel_DomainMode; only the
            // first row is used, and no row gives null.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DomainMode"))
            {
                provider.Add("@InpDomainModeID", id);
                reader = provider.ExecuteReader();
                if (reader.Read())
                    return DomainMode.FetchDomainMode(reader);
            }
            return null;
        }

        /// <summary>
        /// Returns a object of DomainMode with the given classId, assumes it to be a newer class ids.
        /// Also returns a null if the identified object has been deleted.
        /// </summary>
        /// <param name="reader">a null or a instance of IBelridorDataReader</param> 
        private static DomainMode FetchInternal(uint id,IBelridorDataReader reader)
        {
            // A deleted mode of either type returns null before any cache or database lookup.
            ObjectType[] ObjectTypesToLookIn = {ObjectType.DomainEmergencyMode, ObjectType.DomainNightLightMode};
			if (DeleteManager.IsContained(ObjectTypesToLookIn, id))
				return null;

			// The cache is searched under both mode object types, because the id alone doesn't say
			// which subclass it belongs to.
			DomainMode mode = (DomainMode)Cache.GetCache().Get(ObjectTypesToLookIn, id);
			if (mode == null)
			{
                // With no reader the row is read from the database by id; with one, its current
                // row is used as it is, so the caller must have positioned it on the row for this
                // id.
                if (reader == null)
                    mode = DomainMode.DBFetch(id,reader);
                else
                    mode = DomainMode.FetchDomainMode(reader);
			}

            return ValidateAndReturn<DomainMode>(mode);
        }

        /// <summary>
        /// Returns a object of DomainMode of appropriate types from the current location of the reader provided after checking revisions and reading ClassIds..
        /// </summary>
        private static DomainMode FetchDomainMode(IBelridorDataReader reader)
        {
            DomainMode mode;
            // The mode type byte picks the subclass: NightLight builds a DomainNightLightMode,
            // Emergency a DomainEmergencyMode, and any other value throws; each subclass's
            // InitializeFromDatabase adds it to the cache.
            int modeType = reader.GetByte("DomainModeType");
            switch ((ModeType)modeType)
            {
                case ModeType.NightLight:
                    mode = new DomainNightLightMode();
                    ((DomainNightLightMode)mode).InitializeFromDatabase(reader);
                    break;
                case ModeType.Emergency:
                    mode = new DomainEmergencyMode();
                    ((DomainEmergencyMode)mode).InitializeFromDatabase(reader);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_object_type_for_DomainMode_has_been_specified);
            }
            return mode;
        }

        /// <summary>
        /// Returns a object of DomainMode of appropriate types from the current location of the reader provided.
        /// </summary>
        internal static DomainMode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first, so a cached object for that id is reused
            // instead of being built again.
            return FetchInternal(GetDomainModeIdFromReader(reader), reader);
        }

        /// <summary>
        /// Called from static domain object list to get domain object from the cache if in. 
        /// Fetches the domain object if it is not in the cache from database.
        /// </summary>
        public static DomainMode Fetch(uint id)
        {
            // A null reader makes FetchInternal read from the database when the id is neither
            // deleted nor cached.
            return DomainMode.FetchInternal(id,null);
        }

        
        /// <summary>
        /// Gets the value of the Id column.
        /// </summary>
        public static uint GetDomainModeIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("DomainModeID");
        }

        /// <summary>
        /// Loads every domain mode from all result sets of the reader into the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(ObjectType objectType, IBelridorDataReader reader)
        {
            // Walks every result set, not just the first; each row is checked against the cache,
            // so modes already loaded are not duplicated.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion

        # region WriterCollector Stuff

        /// <summary>
        /// Deleting a mode removes no descendant objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion

        #region Delete Domain Mode

        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the new value before the base class applies it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #region Internal Properties

        /// <summary>
        /// Internal Admin level management parameters which determines if 
        /// brightness levels can be modified, and any precissionor 
        /// configuration upper or lower calculations.
        /// All MangeParameters shoud contain at minimum
        /// -Level
        /// -Fade
        /// defaults will be added via AddDefaultParametersToOverrideParameters()
        /// if a deriving class gets a null or a empty string from the SqlDataReader
        /// it should call this method immediatedly afterwards.
        /// </summary>
        internal AssignmentCommandParameterList<DomainMode> ChildOverrideParameters
        {
            get 
            {
                // The field is assigned before the defaults are added, because
                // AddDefaultParametersToOverrideParameters reads this property again and would
                // otherwise find null and recurse.
                if (childOverrideParameters == null)
                {
                    childOverrideParameters = new AssignmentCommandParameterList<DomainMode>(null, this);
                    if (childOverrideParameters.Count == 0)
                    {
                        AddDefaultParametersToOverrideParameters();
                    }
                }
                return childOverrideParameters; 
            }
            set { childOverrideParameters = value; }
        }

        /// <summary>
        /// Fills the list from the reference defaults for ModeType; because it reads ModeType,
        /// modeType must be set before the first call.
        /// </summary>
        private void AddDefaultParametersToOverrideParameters()
        {
            List<ControlCommandParameterValue> defaultList;
            switch (this.ModeType)
            {
                case ModeType.NightLight:
                    defaultList = DefaultNightlightLevels.Instance.DefaultNightlightLevelsList;
                    break;
                case ModeType.Emergency:
                    defaultList = DefaultEmergencyLevels.Instance.DefaultEmergencyLevelList;
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.No_defatult_commands_for_X_have_been_defined, this.ModeType.ToString());
            }
            // add all the levels with the default value in the reference table.
            foreach (ControlCommandParameterValue level in defaultList)
            {
                // Each default is stored under its own parameter type.
                ChildOverrideParameters.SetAssignmentCommandParameter(level.ParameterType, level.ParameterValue.Value);
            }
        }

        /// <summary>
        /// Virtual so that a subclass can react after the value is stored; DomainEmergencyMode uses
        /// it to push levels to its areas.
        /// </summary>
        public virtual void SetChildOverrideParameter(ControlCommandParameterValue parameter)
        {
            ChildOverrideParameters.SetAssignmentCommandParameter(parameter.ParameterType, parameter.ParameterValue.Value);
        }


        #endregion

        #region Writing Stuff



        /// <summary>
        /// Implementation of WriteProperties() that the deriving object can override to write 
        /// the properties specific for that object owned only by the objects.
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void WriteSpecificProperties(IWriter writer);

        internal override sealed void WriteProperties(IWriter writer)
        {
            // Id is written first and is the only value written for a deleted mode.
            writer.Write("Id", this.Id);
            if (IsDeleted == true)
                return;
            
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // Template ids are refreshed from the parent before they are written, so the row
            // reflects the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)this.ObjectType);
            writer.Write("ParentId", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            // DesignRevision is always written as 1.
            writer.Write("DesignRevision", (ushort)1);
            writer.Write("DatabaseRevision", (ushort)this.DatabaseRevision);
            writer.Write("SortOrder", (int)this.SortOrder);
            writer.Write("Name", this.Name);
            writer.Write("ModeType", (byte)this.ModeType);
            // Subclass columns go here; DomainEmergencyMode writes EmergencySetLevelType.
            WriteSpecificProperties(writer);
            // Parameters are stored as text; DomainEmergencyMode.InitializeFromDatabase reads the
            // AssignmentCommandParameter column back into a new list.
            writer.Write("AssignmentCommandParameter",this.ChildOverrideParameters.ToString());
            // Derived from the Level parameter at write time, so it always matches the parameters
            // stored in the same row.
            writer.Write("DefaultLevel", this.DefaultLevel);
        }

        #endregion

        #region AssignmentCommandParameterOwner Stuff

        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            this.ChildOverrideParameters.SetAssignmentCommandParameter(parameterType, parameterValue);
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType parameterType)
        {
            return this.ChildOverrideParameters.GetAssignmentCommandParameter(parameterType);
        }

        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter)
        {
            // The mode is marked dirty before the call is forwarded, so a parameter change is
            // saved even though no property of the mode itself changed; the list then raises the
            // event for handlers attached through AssignmentCommandParameterChanged.
            this.MarkDirty(false);
            ((IAssignmentCommandParameterOwner)this.ChildOverrideParameters).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
        }
        
        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {// we are doing this so that the assignment cmd parameter of this object is passed on to handlers.
            // Handlers go onto the current list; if ChildOverrideParameters is later replaced,
            // handlers added earlier stay on the old list.
            add { this.ChildOverrideParameters.AssignmentCommandParameterChanged += value; }
            remove { this.ChildOverrideParameters.AssignmentCommandParameterChanged -= value; }
        }

        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandParameterListCleared()
        {
            ((IAssignmentCommandParameterOwner)this.ChildOverrideParameters).RaiseAssignmentCommandParameterListCleared();
        }

        public event EventHandler AssignmentCommandParameterListCleared
        {// we are doing this so that the Cleared event of this object is passed on to handlers.
            // Forwarded the same way as AssignmentCommandParameterChanged, so the same rule about
            // replacing the list applies.
            add { this.ChildOverrideParameters.AssignmentCommandParameterListCleared += value; }
            remove { this.ChildOverrideParameters.AssignmentCommandParameterListCleared -= value; }
        }
        #endregion
    }
}
