/*
 * Shared base for conditional, execution and delay actions. It holds the Notes text and loads
 * actions by id, checking in order the delete manager, the cache, and the sel_Action procedure or
 * a row the caller supplies. It builds the right subclass from the ObjectType column, and it
 * writes the common columns before handing over to the subclass. Property changes are
 * pre-validated through BusinessRuleManager before they are stored. The static constructor sets up
 * the Notes string validation with NotesMaxLength as its limit.
 */
using System.Collections.ObjectModel;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using static Belridor.Gulliver.DomainObjects.BusinessRules.StringValidationRules;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Base class for the Action domain object.
	/// </summary>
	public abstract class ActionBase : ProjectDomainObjectBase
	{
		#region Constants

        /// <summary>
        /// Error string key thrown when a database row has an object type that is none of the three
        /// action types.
        /// </summary>
        private const int ActionTypeNotValidError = 20357;
        
        /// <summary>
        /// String key for the Notes length error, passed to the rule built in the static
        /// constructor.
        /// </summary>
        private const int NOTES_LENGTH_INVALID = 14979;

        private const string NOTES_NAME = "Notes";

        private const uint NotesMaxLength = 255;
        #endregion Constants

        #region Static Fields

        /// <summary>
        /// Built by AvailableActionTypes on first read and reused afterwards.
        /// </summary>
        private static List<ObjectType> actionBaseTypes;

        #endregion Static Fields

        #region Constructors

        /// <summary>
        /// Runs before ActionBase or any subclass is first used, so the Notes rule exists before
        /// any Notes change.
        /// </summary>
        static ActionBase()
        {
            Create(typeof(ActionBase), NOTES_NAME, (I18NStringKey)NOTES_LENGTH_INVALID, NotesMaxLength);
        }

        protected ActionBase()
        { }

        protected ActionBase( string name, ProjectDomainObjectBase belridorParent, ObjectType objectType)
            : base(objectType, name, belridorParent)
		{ }

        #endregion Constructors

        #region Fields


        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        protected string notes=string.Empty; 
        #endregion Fields

        #region Properties

        public String Notes
        {
            get { return notes; }

            set
            {
                // Equal values are skipped; a different value goes through SetProperty instead of
                // the field, so the NOTES_NAME case in SetPropertyInternal stores it after
                // pre-validation.
                if (notes != value)
                {
                    SetProperty(NOTES_NAME, value);
                }
            }
        }

		/// <summary>
		/// Each read returns a new read-only wrapper over the same list; ActionList passes these
		/// types to the cache when it looks up a trigger's children.
		/// </summary>
		public static ReadOnlyCollection<ObjectType> AvailableActionTypes
		{
			get
			{
				if (actionBaseTypes == null)
				{
					actionBaseTypes = new List<ObjectType>();
					actionBaseTypes.Add(ObjectType.ConditionalAction);
					actionBaseTypes.Add(ObjectType.ExecutionAction);
					actionBaseTypes.Add(ObjectType.DelayAction);
				}

				return actionBaseTypes.AsReadOnly();
			}
		}

        #endregion Properties

        #region Static Methods

        private static ActionBase FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The id is searched across all three types because the caller does not know the
            // subclass.
            ObjectType[] types = { ObjectType.ConditionalAction, ObjectType.ExecutionAction, ObjectType.DelayAction };


            // Ids already marked as deleted return null, even if they are still cached or stored.
            if (DeleteManager.IsContained(types, id))
            {
                return null;
            }

            // A cache hit skips the database and ignores any row the caller supplied.
            ActionBase actionBase = (ActionBase)Cache.GetCache().Get(types, id);
            if (actionBase == null)
            {
                // Without a reader, the single row is queried by id; if no row comes back,
                // actionBase stays null.
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Action"))
                    {
                        provider.Add("@InpActionID", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            actionBase = FetchAction(reader);
                        }
                    }
                }
                else
                {
                    // The caller's reader is already positioned on this action's row and is read
                    // as it is.
                    actionBase = FetchAction(reader);
                }
            }
            return ValidateAndReturn(actionBase);
        }

        private static ActionBase FetchAction(IBelridorDataReader reader)
        {
            ActionBase actionBase;

            // ObjectType is read as a byte; any value outside the three action types throws
            // instead of returning a half-built object.
            switch ((ObjectType)reader.GetByte("ObjectType"))
            {
                case ObjectType.ConditionalAction:
                    actionBase = new ConditionalAction();
                    break;
                case ObjectType.ExecutionAction:
                    actionBase = new ExecutionAction();
                    break;
                case ObjectType.DelayAction:
                    actionBase = new DelayAction();
                    break;
                default:
                    throw new BelridorInvalidArgumentException(ActionTypeNotValidError);
            }

            actionBase.InitializeFromDatabase(reader);

            return actionBase;
        }

        internal static ActionBase CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Used by bulk loaders that hold a positioned row. The id comes from the ActionID
            // column, and the row becomes an object only when that id is not cached.
            return FetchInternal(reader.GetUInt32("ActionID").Value, reader);
        }

        public static ActionBase Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion Static Methods

        #region Overridden Methods

        protected override void DeleteDescendants()
        {
            //Not supported (Descendants should always be 0)
        }

        /// <summary>
        /// Reads every row of every result set, so a batch returning several result sets loads all
        /// of them; the created actions are not kept here.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(CoreStringKeys.ERRORPARAMETERVALUEMISSING_WITH_ONE_PLACEHOLD, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

            } while (reader.NextResult());
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            // Every property, Name included, is pre-validated before the switch decides how to
            // store it.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case NOTES_NAME:
                    oldValue = this.notes;
                    string textPropertyValue = (string)propertyValue;
                    if (this.notes != textPropertyValue)
                    {
                        this.notes = textPropertyValue;
                        RaisePropertyChangeAndMarkDirty(NOTES_NAME);
                    }
                    break;
                case "Name":
                    // An action's Name cannot be set through this path.
                    throw new NotSupportedException();
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            // Returns the previous value, and for Notes it returns it even when the value did not
            // change.
            return oldValue;
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

			// A deleted action writes only its Id; every other column, subclass columns included,
			// is skipped.
			if (!IsDeleted)
			{
				writer.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are refreshed along the parent chain just before they are written.
                SetTemplateIDBasedOnParent();                
                
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
				writer.Write("ObjectType", (ushort)ObjectType);
				// DesignRevision is the fixed ACTION_TABLE version, the same for every action.
				writer.Write("DesignRevision", (ushort)BelridorMainVersionFileDBVersion.ACTION_TABLE);
				writer.Write("DatabaseRevision", DatabaseRevision);
				// A non-deleted action must have a BelridorParent here, or this dereference throws.
				writer.Write("ParentId", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				writer.Write("SortOrder", SortOrder);
				writer.Write(NOTES_NAME, notes);
		
				// Subclass columns are written after all the shared ones.
				WriteSpecificProperties(writer);
			}
        }

        #endregion Overridden Methods

        #region Abstract Methods

        protected abstract void WriteSpecificProperties(IWriter writer);

        #endregion Abstract Methods

        #region Compilation Specific Methods

        #region Methods

        public override void CompileProcessorsToTransferTo()
        {
            // For RadioRa product types the action's own Id goes straight into the processor map
            // and the base computation is skipped.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        #endregion Methods

        #region Virtual Methods

        internal override void SetTemplateIDBasedOnParent()
        {
            
            // The parent is updated before this action, so the chain is refreshed from the top
            // down, each level after its ancestor.
            BelridorParent.SetTemplateIDBasedOnParent();   
            base.SetTemplateIDBasedOnParent();
            
        }        
        #endregion Virtual Methods

        #endregion Compilation Specific Methods
    }
}
