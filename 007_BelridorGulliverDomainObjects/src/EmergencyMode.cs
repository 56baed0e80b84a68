/*
 * Represents an area's emergency mode as an AreaMode that accepts assignments only for switch legs
 * whose emergency type is not Normal. A new object is built through Create with a localized
 * display name. A stored object is built from a database row by InitializeFromDatabase, which
 * fills the inherited fields, records the parent area by ID with Area.Fetch and caches the result.
 * Property changes are pre-validated before the base applies them, and this class writes no
 * mode-specific columns.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using FrameworkCache = Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Emergency mode within an area.
    /// </summary>
    public class EmergencyMode : AreaMode
    {
        // Written here from InitializeFromDatabase: the columns an area mode is read from, the names
        // the night-light mode reads (ConstDBColumnName).
        private const string AreaModeIdProperty = "AreaModeID";
        private const string NameProperty = "Name";
        private const string DatabaseRevisionProperty = "DatabaseRevision";
        private const string SortOrderProperty = "SortOrder";
        private const string TemplateIDProperty = "TemplateID";
        private const string TemplateUsedIDProperty = "TemplateUsedID";
        private const string TemplateReferenceIDProperty = "TemplateReferenceID";
        private const string TemplateInstanceNumberProperty = "TemplateInstanceNumber";
        private const string BelridorParentIDProperty = "ParentAreaID";
        private const string AssignmentCommandParameterProperty = "AssignmentCommandParameter3";


        #region Constants - Private

        /// <summary>
        /// Name of the emergency mode
        /// </summary>
        private const string DefaultEmergencyModeName = "EmergencyMode";

        #endregion Constants - Private

        #region Constructors - Internal

        /// <summary>
        /// Initializes a new instance of the EmergencyMode class.
        /// This constructor is only used by the base when reconstituting from the database.
        /// </summary>
        internal EmergencyMode()
        {
            // The loading constructor runs the base's parameterless constructor, so it sets the
            // mode type and object type itself before InitializeFromDatabase fills in the rest.
            base.modeType = ModeType.Emergency;

            ObjectType = ObjectType.EmergencyMode;
        }

        /// <summary>
        /// Initializes a new instance of the EmergencyMode class.
        /// This constructor is only used internally when adding a new instance of this object
        /// </summary>
        private EmergencyMode(string name, Area belridorParent) :
            base(ObjectType.EmergencyMode, name, belridorParent)
        { }
        #endregion Constructors - Internal

        #region Methods - Internal

        /// <summary>
        /// Method to create a new instance of EmergencyMode
        /// </summary>
        internal static EmergencyMode Create(Area belridorParent)
        {
            // The display name comes from the current I18N reader, so it follows the active
            // language, while GetDefaultName returns the fixed EmergencyMode constant.
            return new EmergencyMode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EmergencyModeTreeDescription), belridorParent);
        }


        /// <summary>
        /// Initialize the emergency mode object from the database
        /// </summary>
        /// <param name="reader">Belridor data reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly while events are off, which bypasses validation.
            SuppressEvent = true;

            id = reader.GetNotNullUInt32(AreaModeIdProperty);

            uint whereUsedId = reader.GetNotNullUInt32(WhereUsedIdProperty);

            // Template fields are read with GetUInt32, while the ID and where-used ID are read
            // with GetNotNullUInt32.
            templateID = reader.GetUInt32(TemplateIDProperty);
            templateUsedID = reader.GetUInt32(TemplateUsedIDProperty);
            templateReferenceID = reader.GetUInt32(TemplateReferenceIDProperty);
            templateInstanceNumber = reader.GetUInt32(TemplateInstanceNumberProperty);

            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString(NameProperty);

            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionProperty);

            sortOrder = reader.GetNotNullInt32(SortOrderProperty);

            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(BelridorParentIDProperty), Area.Fetch));

            // The override parameters are rebuilt from a single string column and tied to this
            // mode.
            ChildOverrideParameters = new AssignmentCommandParameterList<AreaMode>(reader.GetString(AssignmentCommandParameterProperty), this);

            MarkOld();

            SuppressEvent = false;

            // The mode is cached last, after MarkOld and after events are switched back on, so
            // later fetches with this ID return this instance.
            FrameworkCache.Cache.GetCache().Add(this);
        }

        #endregion Methods - Internal

        #region Methods - Public

        /// <summary>
        /// Sets the specific property value.
        /// </summary>
        /// <param name="propertyName">Property Name to set</param>
        /// <param name="propertyValue">Value</param>
        /// <returns>returns the old property value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs for every property before the base applies it; this override adds no
            // property cases of its own.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #endregion Methods - Public

        /// <summary>
        /// Add new object assignment or returns existing
        /// </summary>
        /// <param name="assignableObject">Assignable object.</param>
        /// <returns>Preset assignment</returns>
        public PresetAssignment AddNewModeAssignmentOrReturnExisting(IAssignableObject assignableObject)
        {
            // An existing assignment is returned before any type check, so the switch leg checks
            // below apply only to new assignments.
            PresetAssignment existingModeAssignment = this.GetModeAssignmentForAssignableObject(assignableObject);

            if (existingModeAssignment != null)
            {
                return existingModeAssignment;
            }

            // Every assignable object must be a ProjectDomainObjectBase; any other type fails this
            // cast with an InvalidCastException.
            ProjectDomainObjectBase domainObject = (ProjectDomainObjectBase)assignableObject;

            // Only switch legs pass, and only those whose EmergencyModeType is not Normal. Any
            // other object type throws an exception that names the rejected type.
            if (domainObject.ObjectType == ObjectType.SwitchLeg)
            {
                if (((SwitchLeg)domainObject).EmergencyModeType == EmergencyModeType.Normal)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.EmergencyModeNormalSwitchLegEmergencyModeNotSupported);
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.EmergencyModeSupportedOnlyForSwitchLeg, domainObject.ObjectType);
            }

            return base.AddNewModeAssignment(assignableObject);
        }

        /// <summary>
        /// Gets the default name for the specified mode type.
        /// </summary>
        /// <returns>Instance of the default name of the emergency preset.</returns>
        protected override string GetDefaultName()
        {
            return DefaultEmergencyModeName;
        }

        /// <summary>
        /// Gets the type of the mode.
        /// </summary>
        /// <returns>Instance of the mode containing the Emergency ModeType.</returns>
        protected override ModeType GetModeType()
        {
            return ModeType.Emergency;
        }

        /// <summary>
        /// Writes the properties specific to the mode type
        /// </summary>
        /// <param name="writer">writer</param>
        protected override void WriteSpecificProperties(IWriter writer)
        {
            // Writes nothing itself and leaves the mode-specific part to
            // NightLightMode.WriteNullProperties.
            NightLightMode.WriteNullProperties(writer);
        }

        /// <summary>
        /// Writes the null properties.
        /// </summary>
        /// <param name="writer">Instance of writer.</param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // None needed
        }
    }
}
