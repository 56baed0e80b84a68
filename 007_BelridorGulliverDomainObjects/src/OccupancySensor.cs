/*
 * Models an occupancy sensor and its link to one occupancy group. A sensor built through Create
 * adds a new group to its root area parent and ties itself to it, while a sensor loaded from the
 * database keeps only the stored group id and fetches the group on first access. The association
 * framework reads and changes the link through the callbacks handed over in
 * SetAssociationCallback. Deleting the sensor deletes its group too, and saving writes the group
 * id or null. Validation rules for naming, serial numbers, notes and assignment are registered
 * once for the type.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    public class OccupancySensor : Sensor, IAssociationObject<OccupancySensor, OccupancyGroup>
    {
        /// <summary>
        /// The getter yields null until a reference exists. The first set wraps the group in a new
        /// lazy reference, and later sets replace its value, so a reference loaded from the
        /// database is reused instead of replaced.
        /// </summary>
        public OccupancyGroup OccupancyGroupAssignedTo { get => occupancyGroupAssignedTo?.Value; private set { if (occupancyGroupAssignedTo != null) occupancyGroupAssignedTo.Value = value; else occupancyGroupAssignedTo = new(value); } }
        
        private ReferenceLazyLoad<uint, ObjectType, OccupancyGroup> occupancyGroupAssignedTo;

        public OccupancyProgrammingType OccupancyProgrammingType
        {
            get
            {
                // A sensor whose type flags mark it as an occupancy sensor is programmed as
                // Occupancy, and every other sensor type counts as Vacancy.
                return Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypesExtensionMethods.IsOccupancySensor(SensorInfo.SensorTypes) ? OccupancyProgrammingType.Occupancy : OccupancyProgrammingType.Vacancy;
            }
        }

        public bool DoesnotParticipateInAreaOccupancy 
        { 
            get  
            {
                // A sensor whose own parent is a TenGangWhVarAlztPhantom device takes part in area
                // occupancy, even if its connection is on such a device too.
                if((BelridorParent as ControlStationDevice)?.DeviceClassType == DeviceClassType.TenGangWhVarAlztPhantom)
                {
                    return false;
                }
                else if((SensorConnectionAssignedTo?.BelridorParent as ControlStationDevice)?.DeviceClassType == DeviceClassType.TenGangWhVarAlztPhantom)
                {
                    // The result is true only when the sensor reaches a TenGangWhVarAlztPhantom
                    // device through its sensor connection without being parented by one; a
                    // missing parent or connection gives false.
                    return true;
                }
                return false;
            } 
        }


        #region Constructors

        /// <summary>
        /// Used for objects that are filled from a database row afterwards; it sets only the object
        /// type and creates no occupancy group.
        /// </summary>
        internal OccupancySensor()
        {
            ObjectType = (ObjectType)ObjectType.OccupancySensor;
        }

        private OccupancySensor(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, uint sensorNumber, ProjectDomainObjectBase belridorParent) 
            : base((ObjectType)ObjectType.OccupancySensor, name, modelInfo, sensorNumber, belridorParent)
        {
            // Every newly designed sensor starts with a group of its own, so the group link is
            // already in place when Create returns.
            CreateNewOccupacyGroup();
        }      

        private OccupancyGroup GetAssociatedOccupancyGroup()
        {
            return OccupancyGroupAssignedTo;
        }

        private void SetAssociatedOccupancyGroup(OccupancyGroup newOccupancyGroup)
        {
            // Setting the same group again raises no change event and leaves the sensor clean.
            if (OccupancyGroupAssignedTo != newOccupancyGroup)
            {
                OccupancyGroupAssignedTo = newOccupancyGroup;
                RaisePropertyChangeAndMarkDirty("OccupancyGroupAssignedTo");
            }
        }

        /// <summary>
        /// Used while an association is loaded: the link changes without a property-change event
        /// and without marking the sensor dirty, unlike SetAssociatedOccupancyGroup.
        /// </summary>
        private void LoadAssociatedOccupancyGroup(OccupancyGroup newOccupancyGroup)
        {
            if (OccupancyGroupAssignedTo != newOccupancyGroup)
            {
                OccupancyGroupAssignedTo = newOccupancyGroup;
            }
        }

        void IAssociationObject<OccupancySensor, OccupancyGroup>.SetAssociationCallback(AssociationCallbackMethods<OccupancySensor, OccupancyGroup> callbackMethods)
        {
            // The unassign delegate is chosen when this method runs: it is the current group's
            // UnassignOccupancySensor, or the framework's null delegate when no group is assigned.
            // A group assigned later is therefore not reflected in it.
            callbackMethods.SetCallbackMethods(GetAssociatedOccupancyGroup, SetAssociatedOccupancyGroup,
                OccupancyGroupAssignedTo == null ? callbackMethods.NullUnassignDelegate : OccupancyGroupAssignedTo.UnassignOccupancySensor,
                LoadAssociatedOccupancyGroup);
        }

        /// <summary>
        /// Runs once for the type, before the first OccupancySensor is used. Each rule binds a
        /// property name or a command type to the message key shown when the rule fails.
        /// </summary>
        static OccupancySensor()
        {
            BusinessRules.SensorNameUniqueAtSameLevel.Create(typeof(OccupancySensor), "Name", I18NStringKey.LRValidation_ObjectNameNotUnique);

            BusinessRules.IsSensorCompatibleToNonEcoDevice.Create(typeof(OccupancySensor), typeof(AssignItemCommand), I18NStringKey.LRValidation_EcobusSensorAssignedOnNonEcoDevice);

            BusinessRules.SerialNumberUniqueForSensorsRule.Create(typeof(OccupancySensor), "SerialNumber", I18NStringKey.LRValidation_SerialNumberNotUnique);

            BusinessRules.CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(OccupancySensor), "ModelInfo", I18NStringKey.LRValidation_AnotherIncompatibleSensorAssignedToSensorconnection);

            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(OccupancySensor), "ModelInfo", I18NStringKey.LRValidation_MultipleOccupancySensorTypesNotAllowed);

			BusinessRules.WirelessSensorCanBeAssignedToDevice.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_SensorNotCompatibleWithDeviceType);

            BusinessRules.SensorAssignmentToCompatibleDeviceRule.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_SensorNotCompatibleWithDeviceType);

            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(OccupancySensor), typeof(AssignItemCommand), I18NStringKey.LRValidation_MaxSensorReached);

            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(OccupancySensor), typeof(AssignItemCommand), I18NStringKey.LRValidation_SensorCannotBeAssignedToLink);

            BusinessRules.NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_SensorCannotBeAssignedToLink);

            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_SensorCannotBeAssignedToIncompatibleLink);

			BusinessRules.TimeClockVerificationSettingsAssignedToCompatibleSensor.Create(typeof(OccupancySensor), typeof(AssignItemCommand), I18NStringKey.LRValidation_TimeClockVerificationSettingsNotCompatibleWithSensor);

            BusinessRules.SerialNumberUniqueForDevicesRule.Create(typeof(OccupancySensor), "SerialNumber", I18NStringKey.LRValidation_SerialNumberNotUnique);

            // The pattern accepts a note of 0 to 50 characters with no line break; "a" repeated 51
            // times fails.
            BusinessRules.StringValidationRules.Create(typeof(OccupancySensor), "OneLineNote", I18NStringKey.LRValidation_OneLineNoteNotCorrectLength, "^.{0,50}$");

            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_PhotocellAssignmentLimit);

            BusinessRules.OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(OccupancySensor), typeof(AssignItemCommand), I18NStringKey.LRValidation_InputsAndOutputsForFCMustBeAssignedInSameArea);

            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(AssignItemCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_CannotSeIntegartionIdOnOccupancyGroup);

            BusinessRules.ValidateObjectActivationState.Create(typeof(OccupancySensor), "ObjectActivationState", I18NStringKey.LRValidation_ObjectActivationStateChangedBlock);

            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(OccupancySensor), "ModelInfo", I18NStringKey.LRValidation_MultipleOccupancySensorTypesNotAllowed);

            BusinessRules.StringValidationRules.Create(typeof(OccupancySensor), "Notes", I18NStringKey.LRValidation_NotesNotCorrectLength, NotesMaxLength);

            BusinessRules.VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(OccupancySensor), I18NStringKey.LRValidation_GreenPowerDeviceCannotOperate);

        }

        /// <summary>
        /// Order matters: the group is added to the root area parent's list first, then linked to
        /// this sensor, and only then are its default timeout and programming type derived from the
        /// sensor.
        /// </summary>
        private void CreateNewOccupacyGroup()
        {
            OccupancyGroup newOccupancyGroup = RootAreaParent.AddNewOccupancyGroup();
            newOccupancyGroup.AssignOccupancySensor(this);
            newOccupancyGroup.InitializeOccupancyGroupDefaultTimeOut(this);
            newOccupancyGroup.UpdateOccupancyProgrammingType(this);
        }
        #endregion

        #region Operations

        protected override void DeleteInternal()
        {
            // The base deletion runs first, and then the assigned group, if there is one, is
            // deleted along with the sensor.
            base.DeleteInternal();

            if (OccupancyGroupAssignedTo != null)
            {
                OccupancyGroupAssignedTo.Delete();
            }
        }

        public void SetOccupancyGroup(OccupancyGroup occGroup)
        {
            // Works like SetAssociatedOccupancyGroup: only an actual change raises the event and
            // marks the sensor dirty.
            if (OccupancyGroupAssignedTo != occGroup)
            {
                OccupancyGroupAssignedTo = occGroup;
                RaisePropertyChangeAndMarkDirty("OccupancyGroupAssignedTo");
            }
        }

        protected override void WriteSensorSpecificProperties(IWriter writer)
        {
            if (OccupancyGroupAssignedTo != null)
            {
                // The group is stored by id, and a sensor without a group writes a null id.
                writer.Write("OccupancyGroupAssignedToID", OccupancyGroupAssignedTo.Id);
            }
            else
            {
                writer.Write("OccupancyGroupAssignedToID", (uint?)null);
            }
        }

        /// <summary>
        /// Static and needing no instance, it writes the group id column as null, and it hides the
        /// base class's member of the same name.
        /// </summary>
        internal static new void WriteNullProperties(IWriter writer)
        {
            writer.Write("OccupancyGroupAssignedToID", (uint?)null);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            // Events are off while the reference is set, and MarkOld afterwards makes the freshly
            // loaded sensor count as unchanged.
            SuppressEvent = true;

            // Only the stored id is kept; OccupancyGroup.Fetch runs when OccupancyGroupAssignedTo
            // is first read.
            occupancyGroupAssignedTo = new(reader.GetUInt32("OccupancyGroupAssignedToID"), OccupancyGroup.Fetch);

            MarkOld();

            SuppressEvent = false;
        }

        internal static OccupancySensor Create(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, uint sensorNumber, ProjectDomainObjectBase belridorParent)
        {
            return new OccupancySensor(name, modelInfo, sensorNumber, belridorParent);
        }

        #endregion Operations

        #region CheckBoxVisibility depending on the sensorconnection 
        private bool SensorCanBeAssignedToSensorConnection(SensorBase sensorBase, SensorConnection sensorConnection)
        {
            bool canASensorBeAssignedToSC = false;
            // True only when the sensor has a model, the connection has no sensors yet, and the
            // two type flag sets share at least one bit. For example, connection flags 0b0110 and
            // sensor flags 0b0010 give 0b0010, which is above zero.
            if (sensorBase.ModelInfo != null && sensorConnection.GetAssignedSensors().Count == 0 &&
                ((sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensorBase.SensorTypes) > 0))
            {
                canASensorBeAssignedToSC = true;
            }
            return canASensorBeAssignedToSC;
        }
        #endregion
    }
}
