/*
 * Represents the project-wide emergency mode of a domain and decides how its override levels reach
 * each area's own emergency mode. A new instance comes from Create, which goes through the
 * DomainMode constructor so the default emergency levels are filled in. A stored instance comes
 * from the parameterless constructor followed by InitializeFromDatabase, which reads the row,
 * marks the object unchanged and caches it. Changing EmergencySetLevelType or an override
 * parameter calls UpdateAllOverrideParametersAndModeAssignments, which walks the root area and all
 * its areas. When the mode is saved, the shared DomainMode writer calls WriteSpecificProperties in
 * the middle of the row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for DomainEmergencyMode object.
    /// </summary>
    public class DomainEmergencyMode : DomainMode
    {
        #region Constructor

        /// <summary>
        /// To be used only by the object fetch
        /// </summary>
        internal DomainEmergencyMode()
        {
            // The fetch path skips the DomainMode constructor, so mode type and object type are
            // set here; modeType must be set before ChildOverrideParameters is first read, because
            // the default levels are chosen by mode type.
            this.modeType = Gulliver.DomainObjects.ModeType.Emergency;
            this.ObjectType = Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DomainEmergencyMode;
        }

        /// <summary>
        /// Constructor for DomainEmergencyMode.
        /// </summary>
        /// <param name="name">Name of the object.</param>
        /// <param name="belridorParent">Parent of object.</param>
        private DomainEmergencyMode(string name, Domain belridorParent)
            : base(Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DomainEmergencyMode, name, belridorParent)
        {
            // New emergency modes start with every area sharing the domain's level; the field is
            // set directly, so nothing is pushed to areas and no change event is raised during
            // construction.
            this.emergencySetLevelType = EmergencySetLevelType.AllAreasSetToSameLevel;

        }

        #endregion

        #region private members

        /// <summary>
        /// Written through the EmergencySetLevelType property when areas must follow the change,
        /// and directly during construction and loading when they must not.
        /// </summary>
        private EmergencySetLevelType emergencySetLevelType;

        #endregion

        #region private methods

        /// <summary>
        /// The only way to build a new emergency mode outside the fetch path; the fixed name passed
        /// here becomes the object's stored name.
        /// </summary>
        internal static DomainEmergencyMode Create(Domain belridorParent)
        {
            // A mode must be owned by a domain, so a null parent fails at once with a localized
            // argument exception.
            if (belridorParent == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainEmergencyModeNotOwned);
            }
            DomainEmergencyMode emergencyMode = new DomainEmergencyMode("DomainEmergencyMode", belridorParent);            

            return emergencyMode;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the domain object with embedded sql query.
        /// </summary>
        /// <param name="reader">Reader of IBelridorDataReader type.
        /// The Reader should not be  null and doesn't have next result set reset and doesn't call IBelridorDataReader.Close() method.
        /// It's an irreversible error to violate these assumptions,in such case readers, connections and transactions would be leaked
        /// and the GC wouldn't be able to clean them up.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled, so loading doesn't look like an
            // edit; they are turned back on only after MarkOld.
            SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("DomainModeID");
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is set as a lazy reference resolved through Domain.Fetch with the
            // ParentDomainID column.
            SetParent(
                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentDomainID"), Domain.Fetch));

            // Stored as a byte and cast back unchecked; an unknown byte gives an enum value that
            // matches no case in UpdateAllOverrideParametersAndModeAssignments.
            this.emergencySetLevelType = (EmergencySetLevelType)reader.GetByte("EmergencySetLevelType");
            // Replaces the parameter list with one built from the stored text; the backing field
            // is set through the setter, so the getter's default levels are not added here.
            this.ChildOverrideParameters = new AssignmentCommandParameterList<DomainMode>(reader.GetString("AssignmentCommandParameter"), this);


            // MarkOld comes after every field is set, so the loaded object counts as unchanged;
            // the cache add is last, so the cached object is fully initialized.
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Sets an internal property value. Called by the base classes SetProperty.
        /// Must return the original value of the property after updating it to propertyValue.
        /// </summary>
        /// <param name="propertyName">Name of the property being changed.</param>
        /// <param name="propertyValue">New property value.</param>
        /// <returns>Original property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object res = null;
            switch (propertyName)
            {
                // Returns the old value as the contract requires and assigns through the property,
                // so the new setting reaches the areas and marks the object dirty.
                case "EmergencySetLevelType":
                    res = this.EmergencySetLevelType;
                    this.EmergencySetLevelType = (EmergencySetLevelType)propertyValue;
                    break;
                default:
                    res = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return res;
        }

        /// <summary>
        /// After the parameter is stored in this mode's list, the areas are refreshed according to
        /// EmergencySetLevelType; with AllAreasSetToSameLevel the new value reaches every area's
        /// emergency mode right away.
        /// </summary>
        public override void SetChildOverrideParameter(ControlCommandParameterValue parameter)
        {
            base.SetChildOverrideParameter(parameter);
            UpdateAllOverrideParametersAndModeAssignments();
        }


        public override void CompileProcessorsToTransferTo()
        {
            // When the configured product type passes this check, the mode is mapped by its own Id
            // instead of going through the base compilation.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }

        }


        #endregion


        #region Application Commands

        #endregion

        #region Public Properties

        public EmergencySetLevelType EmergencySetLevelType
        {
            get { return emergencySetLevelType; }
            internal set
            {
                // An equal value is ignored, so setting the current value neither pushes to areas
                // nor marks the object dirty; areas are updated before the change event, so
                // handlers see them already in line.
                if (emergencySetLevelType != value)
                {
                    emergencySetLevelType = value;
                    this.UpdateAllOverrideParametersAndModeAssignments();
                    RaisePropertyChangeAndMarkDirty("EmergencySetLevelType");
                }
            }
        }


        #endregion

        #region Child Collections

        #endregion

        #region IO Stuff

        /// <summary>
        /// Updates the override parameter of each assigned mode if it belongs to certain areas 
        /// </summary>
        public void UpdateAllOverrideParametersAndModeAssignments()
        {
            // collect all the areas.
            List<Area> allAreas = new List<Area>(Domain.RootArea.GetAreas());
            // The root area is added explicitly so it is updated together with the areas returned
            // by GetAreas.
            allAreas.Add(Domain.RootArea);
            // update the override parameters of each assigned mode
            switch (this.EmergencySetLevelType)
            {
                // Every area's emergency mode gets a read-only copy of this domain's parameters,
                // so all of them follow one level; for example, a Level of 50 set on the domain
                // becomes the Level override of each area's emergency mode.
                case EmergencySetLevelType.AllAreasSetToSameLevel:
                    foreach (Area area in allAreas)
                    {
                        // Areas without an emergency mode are skipped.
                        if (area.EmergencyMode != null)
                        {
                            area.EmergencyMode.UpdateOverrideParametersAndModeAssignments(this.ChildOverrideParameters.GetReadOnlyAssignmentCommandParameters());
                        }
                    }
                    break;
                // Areas keep their own override parameters and only rebuild their mode assignments
                // from them.
                case EmergencySetLevelType.EachAreaIsSetToUniqueLevel:
                    foreach (Area area in allAreas)
                    {
                        if (area.EmergencyMode != null)
                        {
                            area.EmergencyMode.UpdateAllModeAssignments();
                        }
                    }
                    break;
                case EmergencySetLevelType.EachSwitchLegIsSetToUniqueLevel:
                    break;
            }
        }
        #endregion


        #region Writing Stuff for Domain

        protected override void WriteSpecificProperties(IWriter writer)
        {
            // Cast to byte to match the byte that InitializeFromDatabase reads back.
            writer.Write("EmergencySetLevelType", (byte)EmergencySetLevelType);
            DomainNightLightMode.WriteNullProperties(writer);
        }

        /// <summary>
        /// Writes 0 into the EmergencySetLevelType column for a row that carries no emergency
        /// setting; internal static so callers outside this type can use it.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            // The properties added here should be nullable in the DB!
            writer.Write("EmergencySetLevelType", (byte)0);
        }
        #endregion

    }
}
