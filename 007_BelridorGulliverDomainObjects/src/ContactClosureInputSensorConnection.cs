/*
 * Represents one contact closure input on a device as a sensor connection that can carry assigned
 * sensors, a local or shared programming model, and engraving positions. Property changes enter
 * through SetPropertyInternal, which pre-validates with the business rule manager and then uses
 * the private or internal setters that raise change notification and mark the object dirty.
 * Loading reads columns through SetSensorConnectionSpecificProperties and engraving children
 * through LoadChildInternal. Saving writes the matching columns plus null placeholders for other
 * sensor connection kinds. Copy, clone comparison and delete handle the programming model and
 * engraving list together, and the normal state drives the programming model's default preset
 * names.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// <NameLocation ResType="Strings" Key="ContactClosureInputSensorConnectionObjectName"/> directly
    /// connects to a single contact closure input.
    /// </summary>
    public class ContactClosureInputSensorConnection : SensorConnection, IProgrammableItem, IEngravableItem
    {
        /// <summary>
        /// Default OccupancySensorTimeoutInTensOfSeconds is 4 minutes i.e 48 * 10 = 480 seconds
        /// According to CC 1201532, Quantum occupancy sensor default timeout is 4 min(480 seconds)
        /// </summary>
        private const int DefaultQSOccSensorTimeoutInTenOfSeconds = 48;

        /// <summary>
        /// keep track of button engraving.
        /// </summary>
        protected EngravingPositionList engravingMembers;

        /// <summary>
        /// Backing field for <see cref="ContactClosureInputNormalState"/>
        /// </summary>
        private ContactNormalState contactClosureInputNormalState;

        /// <summary>
        /// Backing field for <see cref="ContactClosureInputType"/>
        /// </summary>
        private ContactClosureInputType contactClosureInputType;

        /// <summary>
        /// Backing field for <see cref="OccupancySensorTimeoutInTensOfSeconds"/>
        /// </summary>
        private uint occupancySensorTimeoutInTensOfSeconds;

        /// <summary>
        /// Backing field for <see cref="ProgrammingModelContainer"/>
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer;

        /// <summary>
        /// Runs once, before the type is first used. Each call ties one business rule to
        /// reconnecting a sensor onto this connection type, together with the string key for that
        /// rule's exception message. A new restriction on this connection is added by registering
        /// another rule here.
        /// </summary>
        static ContactClosureInputSensorConnection()
        {
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionSensorPartitionOccupancyOrVacancyAssignedOnlyOnQSClass5PowerSupplyOutput);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionCannotAssignSensorOnAreaWhichContainsPartOrPho);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionSelectedSensorMaxSensorsAssignedOnLink);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(ContactClosureInputSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
            MaxPicoIRWallControlsOnLink.Create(typeof(ContactClosureInputSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.ExceptionSelectedSensorMaxIrVisorPicoControlsAssignedOnLink);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionSelectedSensorNotCompatibleWithDevice);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionSensorPhotoCellDaylight);
            BusinessRules.IsSensorCompatibleToNonEcoDevice.Create(typeof(ContactClosureInputSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.ExceptionSelectedSensorIncompatibleWithDevice2);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(ContactClosureInputSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.ExceptionContactClosureInputSensorMustInSameArea);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(ContactClosureInputSensorConnection), I18NStringKey.ExceptionIsMarkedBusinessRuleAllowedCCIInputSensorsOnLink);
        }

        /// <summary>
        /// get a BelridorI18NReaderInstance, access the I18NStrings.xml
        /// </summary>
        protected IBelridorI18NReaderInstance modelInfoStringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// For internal only
        /// </summary>
        internal ContactClosureInputSensorConnection()
        {
            // This constructor sets only the object type and the two enum defaults. The occupancy
            // timeout therefore stays 0 until it is read or set, and the product-dependent default
            // of the other constructor is not applied.
            ObjectType = ObjectType.ContactClosureInputSensorConnection;

            // Initialize non-nullable enum properties to their defaults
            contactClosureInputNormalState = ContactNormalState.NormallyOpen;
            contactClosureInputType = ContactClosureInputType.Maintained;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="sensorConnectionDetailInfo">SensorConnectionDetailInfo</param>
        /// <param name="belridorParent">parent</param>
        private ContactClosureInputSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo,
                                                    DomainDeviceBase belridorParent)
            : this(ObjectType.ContactClosureInputSensorConnection, name, sensorConnectionDetailInfo, belridorParent)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objType"> 
        /// Object Type that associated with this Object
        /// </param>
        /// <param name="name"> 
        /// Name of this Object
        /// </param>
        /// <param name="sensorConnectionDetailInfo">
        /// Model representing detail information about sensor connection 
        /// </param>
        /// <param name="belridorParent"> 
        /// Parent for this instance
        /// </param>
        protected ContactClosureInputSensorConnection(ObjectType objType, string name,
                                                      SensorConnectionDetailInfo sensorConnectionDetailInfo,
                                                      DomainDeviceBase belridorParent)
            : base(objType, name, sensorConnectionDetailInfo, belridorParent)
        {
            // Initialize non-nullable enum properties to their defaults
            contactClosureInputNormalState = ContactNormalState.NormallyOpen;
            contactClosureInputType = ContactClosureInputType.Maintained;

            // Set Default Occupancy Sensor Timeout only for the QS Quantum 4 series devices
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // Goes through the property setter, so a newly created connection raises a change
                // and is marked dirty with 48 tens of seconds, which is 480 seconds. On other
                // product types the timeout stays 0.
                OccupancySensorTimeoutInTensOfSeconds = DefaultQSOccSensorTimeoutInTenOfSeconds;
            }
        }

        /// <summary>
        /// Gets the engraving position list, creating and fetching it on first access.
        /// </summary>
        internal EngravingPositionList EngravingMembers
        {
            get
            {
                // Created lazily and fetched once; later reads reuse the same list. If
                // LoadChildInternal has already created the list, no fetch happens here.
                if (engravingMembers == null)
                {
                    engravingMembers = new EngravingPositionList(this, PropertyNameConstants.ChildEngravingPositions);
                    engravingMembers.Fetch();
                }

                return engravingMembers;
            }
        }

        /// <summary>
        /// Returns the assigned sensor type for this object
        /// </summary>
        public override SensorTypes AssignedSensorType
        {
            get
            {
                // Only the first assigned sensor decides the displayed type. No sensors gives
                // None, and a first sensor whose model info is missing gives Unknown.
                if (GetAssignedSensors().Count > 0)
                {
                    SensorTypes typeToDisplay;
                    // SensorInfo will be null if the sensor does not have a matching model
                    if (GetAssignedSensors()[0].ModelInfo != null)
                    {
                        typeToDisplay = GetAssignedSensors()[0].SensorInfo.SensorTypes;

                        //For showing Hardwired Delayed off sensor as regular Occupancy sensor
                        if (typeToDisplay == SensorTypes.OccupancyHardwiredDelayedOff ||
                            typeToDisplay == SensorTypes.VacancyHardwiredDelayedOn)
                        {
                            typeToDisplay = SensorTypes.Occupancy;
                        }

                        // turn on only the bits between 0-3.  a few sensors have extra bits turned on for
                        // things like range even though they are occupancy sensors.
                        if ((int)typeToDisplay > (int)byte.MaxValue)
                        {
                            // Worked example: a type value of 0x0203 is above 255, so it is
                            // shifted here to 0x02 and the mask below keeps 2. A value of 0x21
                            // skips the shift and is masked to 1.
                            typeToDisplay = (SensorTypes)((int)typeToDisplay >> 8);
                        }

                        // The byte cast keeps only the low eight bits and the mask then keeps the
                        // low four, so the displayed type is always in the range 0 to 15.
                        typeToDisplay = (SensorTypes)((byte)typeToDisplay & 0x0F);
                    }
                    else
                    {
                        typeToDisplay = SensorTypes.Unknown;
                    }

                    return typeToDisplay;
                }
                else
                {
                    // Reached only when no sensor is assigned; an assigned sensor with no model
                    // gives Unknown instead.
                    return SensorTypes.None;
                }
            }
        }

        /// <summary>
        /// Returns true if DomainObject is Full Security Contact closure Input Sensor Connection
        /// </summary>
        public bool IsFullSecurityCCI
        {
            get
            {
                // Reads the type from the connection's detail info, not from any assigned sensor,
                // so the result holds even when nothing is assigned.
                return (SensorConnectionDetailInfo.SensorTypes == SensorTypes.FullSecurity);
            }
        }

        /// <summary>
        /// Returns true if DomainObject is Flash Security Contact closure Input Sensor Connection
        /// </summary>
        public bool IsFlashSecurityCCI
        {
            get
            {
                // Same rule as IsFullSecurityCCI but for the flash-security type; a connection
                // matches at most one of the two.
                return (SensorConnectionDetailInfo.SensorTypes ==
                        (SensorTypes.FlashSecurity));
            }
        }

        /// <summary>
        /// Returns whether a door sensor is assigned to this SensorConnection.
        /// </summary>
        public bool IsDoorSensorAssigned
        {
            get
            {
                // A door sensor anywhere in the assigned list counts. The same check blocks
                // copying programming and makes the stored assigned sensor type Door.
                return GetAssignedSensors().Any(sensor => sensor.IsMyRoomDoorSensor);
            }
        }


        /// <summary>
        /// Flag that shows whether it Generic Input Device or not
        /// </summary>
        public bool HasGenericInputDevice => FeatureFlagType.GenericInputDevice.IsFeatureFlagEnabled() &&
                                             this.ProgrammingModel != null &&
                                             this.ProgrammingModel.IsProgrammed() && !GetAssignedSensorsBase().Any();

        /// <summary>
        /// Gets/sets the ContactClosureInputNormalState property
        /// Determines whether the contact closure is normally open or normally closed
        /// </summary>
        public ContactNormalState ContactClosureInputNormalState
        {
            get
            {
                return contactClosureInputNormalState;
            }

            // The setter is private, so outside code changes the normal state through
            // SetPropertyInternal, where pre-validation runs first.
            private set
            {
                // The field is written before the preset names are refreshed, because
                // GetDefaultPresetName and the dual-action branch read the new state. Setting the
                // same value does nothing and raises no change.
                if (contactClosureInputNormalState != value)
                {
                    contactClosureInputNormalState = value;

                    // With no programming model there are no preset containers to rename, so only
                    // the property change is raised.
                    if (ProgrammingModel != null)
                    {
                        UpdatePresetContainerDefaultName(ProgrammingModel);
                    }

                    RaisePropertyChangeAndMarkDirty(PropertyNameConstants.ContactClosureInputNormalState);
                }
            }
        }

        /// <summary>
        /// Gets/sets the ContactClosureInputType property
        /// </summary>       
        public ContactClosureInputType ContactClosureInputType
        {
            get
            {
                return contactClosureInputType;
            }
            private set
            {
                // Only a real change raises notification and marks the object dirty; assigning the
                // current value is a no-op.
                if (contactClosureInputType != value)
                {
                    contactClosureInputType = value;
                    RaisePropertyChangeAndMarkDirty(PropertyNameConstants.ContactClosureInputType);
                }
            }
        }

        private void UpdatePresetContainerDefaultName(ProgrammingModel programingModel)
        {
            // Only single-action, single-scene raise/lower, dual-action and simple conditional
            // models get new default names. A model of any other type is left unchanged.
            switch (programingModel.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    ((SingleActionProgrammingModel)programingModel).PresetContainer.DefaultName = GetDefaultPresetName();
                    break;
                case ObjectType.SingleSceneRaiseLowerProgrammingModel:
                    ((SingleSceneRaiseLowerProgrammingModel)programingModel).PresetContainer.DefaultName = GetDefaultPresetName();
                    break;
                case ObjectType.DualActionProgrammingModel:
                    DualActionProgrammingModel dualActionProgrammingModel = (DualActionProgrammingModel)programingModel;
                    // A normally open contact names the press preset with the closed-contact
                    // string and the release preset with the open-contact string. A normally
                    // closed contact swaps the two, matching GetDefaultPresetName for the
                    // single-preset models.
                    if (ContactClosureInputNormalState == ContactNormalState.NormallyOpen)
                    {
                        dualActionProgrammingModel.PressPresetContainer.DefaultName =
                            modelInfoStringManager.GetString(I18NStringKey.ContactClosedClient);

                        dualActionProgrammingModel.ReleasePresetContainer.DefaultName =
                            modelInfoStringManager.GetString(I18NStringKey.ContactOpenClient);
                    }
                    else
                    {
                        dualActionProgrammingModel.PressPresetContainer.DefaultName =
                            modelInfoStringManager.GetString(I18NStringKey.ContactOpenClient);

                        dualActionProgrammingModel.ReleasePresetContainer.DefaultName =
                            modelInfoStringManager.GetString(I18NStringKey.ContactClosedClient);
                    }
                    break;
                case ObjectType.SimpleConditionalProgrammingModel:
                    SimpleConditionalProgrammingModel simpleConditionalProgrammingModel = (SimpleConditionalProgrammingModel)programingModel;
                    // Recurses into each conditional state's own model, so nested models of the
                    // handled types are renamed too. States without a model are skipped.
                    foreach (var conditionalState in simpleConditionalProgrammingModel.ObservableConditionalStates)
                    {
                        if (conditionalState.ProgrammingModel != null)
                        {
                            UpdatePresetContainerDefaultName(conditionalState.ProgrammingModel);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets/sets the OccupancySensorTimeoutInTensOfSeconds property
        /// Units are in tens of seconds.
        /// </summary>       
        public uint OccupancySensorTimeoutInTensOfSeconds
        {
            get
            {
                return occupancySensorTimeoutInTensOfSeconds;
            }
            internal set
            {
                // No range check is applied here. The unit is tens of seconds, so 48 means 480
                // seconds, and the uint type rules out negative values.
                if (occupancySensorTimeoutInTensOfSeconds != value)
                {
                    occupancySensorTimeoutInTensOfSeconds = value;
                    RaisePropertyChangeAndMarkDirty(PropertyNameConstants.OccupancySensorTimeoutInTensOfSeconds);
                }
            }
        }

        /// <summary>
        /// Gets the container holding the ProgrammingModel
        /// </summary>
        private ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                // The container is created on first access without fetching anything. The model
                // itself is fetched only when SetSensorConnectionSpecificProperties finds a stored
                // id.
                if (programmingModelContainer == null)
                {
                    programmingModelContainer = new ProgrammingModelContainer(this, PropertyNameConstants.ProgrammingModel);
                }

                return programmingModelContainer;
            }
        }

        /// <summary>
        /// Gets/sets the ProgrammingModel property
        /// </summary>
        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return ProgrammingModelContainer.ProgrammingModel;
            }

            set
            {
                // Setting goes through SetProperty under the ProgrammingModel name instead of
                // writing the container directly. The reference-equality check and dirty marking
                // for that name are in SetPropertyInternal.
                this.SetProperty(PropertyNameConstants.ProgrammingModel, value);
            }
        }

        /// <summary>
        /// Creates and Adds ProgrammingModel Member.
        /// </summary>
        /// <param name="objectType">
        /// type of ProgrammingModel to create
        /// </param>
        /// <returns> return newly created ProgrammingModel </returns>
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            var command = new CreateProgrammingModelCommand(this, objectType);
            // The command performs the creation. The cast expects Execute to return this
            // connection, and the new model is then read back from it.
            return ((ContactClosureInputSensorConnection)command.Execute()).ProgrammingModel;
        }

        /// <summary>
        /// Createa an instance of a ProgrammingModel of type <see cref="ObjectType.SimpleConditionalProgrammingModel"/> that
        /// that is a member of this CCI, Pico, or (BACNet) DOUT with the conditional state list set up with the states of the
        /// Minimum Status variable for this object.
        /// </summary>
        /// <param name="associatedVariableObject">The Minimum Status variable created (or found) in the VariableManager.</param>
        /// <returns>The owning instance created in the database.</returns>
        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
        {
            var command = new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject);
            // Same pattern as CreateProgrammingModel: the command does the work and the model is
            // read back from the returned connection.
            return ((ContactClosureInputSensorConnection)command.Execute()).ProgrammingModel;
        }

        /// <summary>
        /// Creates and Adds ProgrammingModel Member which is local to this object.
        /// </summary>
        /// <param name="objectType">
        /// type of ProgrammingModel to create
        /// </param>
        /// <returns>
        /// created ProgrammingModel
        /// </returns>
        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // An existing model of the requested type is returned unchanged, with no change
            // raised. Otherwise a new local model replaces it; for example, asking for dual-action
            // while single-action is set creates a new dual-action model.
            if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
            {
                this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);

                RaisePropertyChangeAndMarkDirty(PropertyNameConstants.ProgrammingModel);
            }

            return ProgrammingModel;
        }

        /// <summary>
        /// Createa an instance of a ProgrammingModel of type <see cref="ObjectType.SimpleConditionalProgrammingModel"/> that
        /// is a member of this CCI, Pico, or (BACNet) DOUT object with the conditional state list set up with the states of the
        /// Minimum Status variable for this object.
        /// </summary>
        /// <param name="variableObject">The Minimum Status variable.</param>
        /// <returns>A local programming model object set on this object.</returns>
        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
        {
            // Unlike CreateProgrammingModelInternal there is no check for an existing model. Every
            // call creates a new local conditional model and marks the object dirty.
            this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);

            RaisePropertyChangeAndMarkDirty(PropertyNameConstants.ProgrammingModel);

            return ProgrammingModel;
        }

        /// <summary>
        /// select Sensor and remove it from this connection.
        /// </summary>
        /// <param name="door">door Sensor</param>
        public void UnassignDoor(Door door)
        {
            // Removal runs as a command on this connection, with the door as the item to unassign.
            UnassignItemCommand command = new UnassignItemCommand(this, door);
            command.Execute();
        }

        /// <summary>
        /// constructor used when creating a new ContactClosureInputSensorConnection.
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="sensorConnectionDetailInfo">SensorConnectionDetailInfo</param>
        /// <param name="belridorParent">parent</param>
        /// <returns>ContactClosureInputSensorConnection</returns>
        internal static ContactClosureInputSensorConnection Create(string name,
                                                                   SensorConnectionDetailInfo sensorConnectionDetailInfo,
                                                                   DomainDeviceBase belridorParent)
        {
            // Wraps the private constructor, so instances made here get the product-dependent
            // timeout default.
            ContactClosureInputSensorConnection domainCCI = new ContactClosureInputSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
            return domainCCI;
        }

        /// <summary>
        /// This method will be invoked when controller detects a parent object being deleted. This method
        /// will delete all the children of this object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Delete the programming model
            this.ProgrammingModelContainer.Clear();

            // Reading EngravingMembers here may first fetch the list from the database before
            // every position is deleted.
            EngravingMembers.DeleteAll();
        }

        /// <summary>
        /// This method will set ContactClosureInput specific properties
        /// </summary>
        /// <param name="reader">reader</param>
        protected override void SetSensorConnectionSpecificProperties(IBelridorDataReader reader)
        {
            // The stored byte is cast directly to the enum. The timeout column read here is named
            // differently from the name written in WriteSensorConnectionSpecificProperties.
            ContactClosureInputNormalState = ((ContactNormalState)reader.GetByte("ContactClosureInputNormalState"));
            OccupancySensorTimeoutInTensOfSeconds = reader.GetNotNullUInt32("OccSensorTimeoutInTensOfSecs");

            // A null id leaves the container without a fetched model. Any stored id is fetched
            // through the container.
            if (reader.GetUInt32("ProgrammingModelID").HasValue)
            {
                this.ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("ProgrammingModelID").Value);
            }
        }

        /// <summary>
        /// This is a protected virtual method in a parent sensor that must be implemented in the subclasses.
        /// Use this method instead of calling <see cref="IDomainObject.Clone"/> on an instance of
        /// <see cref="ContactClosureInputSensorConnection"/>
        /// </summary>
        /// <param name="parent">The new parent on the cloned object.</param>
        /// <returns>The newly cloned Area.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The passed object serves as the clone itself only when it is already a contact
            // closure input connection. Otherwise null is returned and nothing is copied.
            ContactClosureInputSensorConnection clonedSensor = null;

            // If we have a valid parent, then it must be a Link, EPS, EDN, Pico, DinRail device that we are copying in.
            if (parent.ObjectType == ObjectType.ContactClosureInputSensorConnection)
            {
                clonedSensor = (ContactClosureInputSensorConnection)parent;
            }

            if (clonedSensor != null)
            {
                CopySingleChildProperty(clonedSensor);
            }

            return clonedSensor;
        }

        /// <summary>
        /// Sets the property of the object.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="propertyValue">The value to be set to the property.</param>
        /// <returns>The PreValidateValue after the change or an exception if PreValidate fails.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before the switch, so a rejected value throws before any field
            // changes. Each case captures the previous value before assigning, and that value is
            // returned.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object preValidatePropertyValue;

            switch (propertyName)
            {
                case PropertyNameConstants.ContactClosureInputNormalState:
                    preValidatePropertyValue = ContactClosureInputNormalState;
                    ContactClosureInputNormalState = (ContactNormalState)propertyValue;
                    break;

                case PropertyNameConstants.ContactClosureInputType:
                    preValidatePropertyValue = ContactClosureInputType;
                    ContactClosureInputType = ((ContactClosureInputType)propertyValue);
                    break;

                case PropertyNameConstants.OccupancySensorTimeoutInTensOfSeconds:
                    preValidatePropertyValue = OccupancySensorTimeoutInTensOfSeconds;
                    // Convert.ToUInt32 accepts any convertible value; for example, an int 30
                    // becomes 30u. A negative number throws OverflowException even though
                    // pre-validation has passed.
                    OccupancySensorTimeoutInTensOfSeconds = Convert.ToUInt32(propertyValue);
                    break;

                case PropertyNameConstants.ProgrammingModel:
                    preValidatePropertyValue = ProgrammingModel;
                    ProgrammingModel programmingModel = propertyValue as ProgrammingModel;

                    // Assigning the same model reference breaks out early without marking dirty. A
                    // value that is not a ProgrammingModel becomes null through the as-cast, and
                    // null is then stored.
                    if (ProgrammingModelContainer.ProgrammingModel == programmingModel)
                    {
                        break;
                    }

                    ProgrammingModelContainer.ProgrammingModel = programmingModel;
                    RaisePropertyChangeAndMarkDirty(PropertyNameConstants.ProgrammingModel);
                    break;

                default:
                    // Property names not handled here go to the base class, whose returned value
                    // is passed back unchanged.
                    preValidatePropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return preValidatePropertyValue;
        }

        /// <summary>
        /// Creates Copy of single child as per the controller object type will be copied from source
        /// to target control object. 
        /// </summary>
        /// <param name="target"> ControllerObject target to which child will be copied.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ContactClosureInputSensorConnection targetCci = (ContactClosureInputSensorConnection)target;
            // Normal state, timeout and name are always copied. Programming is copied only when
            // CanCopyProgramming allows it, and engraving is copied in every case.
            targetCci.ContactClosureInputNormalState = this.ContactClosureInputNormalState;
            targetCci.OccupancySensorTimeoutInTensOfSeconds = OccupancySensorTimeoutInTensOfSeconds;
            targetCci.Name = this.Name;
            if (CanCopyProgramming())
            {
                if (this.ProgrammingModel != null)
                {
                    // A global model is shared by reference between source and target. A local
                    // model is pasted into the target as a new copy after the target's existing
                    // model is cleared.
                    if (this.ProgrammingModel.IsGlobal)
                    {
                        targetCci.ProgrammingModel = this.ProgrammingModel;
                    }
                    else
                    {
                        // Clearing first ensures the pasted copy does not sit alongside whatever
                        // local model the target already held.
                        targetCci.ProgrammingModelContainer.Clear();
                        this.ProgrammingModel.PasteIn(targetCci);
                    }
                }
            }
            
            // Runs regardless of the programming check, so engraving text follows the copy even
            // when a door sensor blocks programming.
            EngravingMembers.CopyChildrenProperties(targetCci.GetEngravingPositions());
        }

        /// <summary>
        /// Checks and fixes the database Integrity issue for the domain object being checked.
        /// </summary>
        /// <returns>Collection of DatabaseIntegrityIssueDetail</returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Integrity checking and repair are delegated entirely to the association resolver,
            // with this object as the subject.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Iterate through all Children.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Base associations are cloned first, then those of the programming model when one is
            // set.
            base.CloneAssociations();
            if (this.ProgrammingModel != null)
            {
                this.ProgrammingModel.CloneAssociations();
            }
        }

        /// <summary>
        /// This method overrides the base IsCloneOf.
        /// </summary>
        /// <param name="cloneDomainObject">object to be matched</param>
        /// <returns>true if match found</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (!base.IsCloneOfInternal(cloneDomainObject))
            {
                return false;
            }

            ContactClosureInputSensorConnection target = (ContactClosureInputSensorConnection)cloneDomainObject;

            // The programming model is compared by reference, so two connections holding equal but
            // separate local models are not clones. Engraving is compared through the list's own
            // IsCloneOf.
            if (target.ContactClosureInputNormalState != ContactClosureInputNormalState ||
                target.OccupancySensorTimeoutInTensOfSeconds != OccupancySensorTimeoutInTensOfSeconds ||
                target.ProgrammingModel != ProgrammingModel ||
                !EngravingMembers.IsCloneOf(target.EngravingMembers))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The overridden method is executed when source Domain object is being assigned to us.
        /// </summary>
        /// <param name="child">object to be assigned</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // The base assignment runs first, so the sensor is attached before the area's presence
            // detection is adjusted.
            base.AssignItemInternal(child);
            // When the OccupancySensor  DOES NOT Participate with Area Occupancy the Area Presence Detection must be disabled.
            OccupancySensor occSensor = child as OccupancySensor;
            // Only an occupancy sensor flagged as not participating, whose parent is an Area,
            // triggers the changes below. Any other child stops after the base assignment.
            if (occSensor != null && occSensor.DoesnotParticipateInAreaOccupancy)
            {
                Area area = occSensor.BelridorParent as Area;
                if (area != null)
                {
                    // The occupancy group stops contributing to presence detection before the
                    // vacancy check below decides the programming type.
                    DomainObjectUtilities.StopOccupancyGroupContributingToPresenceDetection(area);

                    // If there are no Occ Participating Sensors but there are Vacancy sensors assigned to area then
                    // Switch Off PresenceDetection.
                    if (!area.HasOccupancySensorParticipatingInAreaOccupancy() && area.HasVacancySensor())
                    {
                        // Example: an area left with vacancy sensors but no participating
                        // occupancy sensor switches its occupancy group to Vacancy programming. An
                        // area with neither kind of sensor keeps its setting.
                        area.OccupancyGroupAssignedTo.OccupancyProgrammingType = OccupancyProgrammingType.Vacancy;
                    }
                }
            }
        }

        /// <summary>
        /// The overridden method is executed when source Domain object is to be unassigned.
        /// </summary>
        /// <param name="child">Object to be unassigned</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            OccupancySensor occSensor = child as OccupancySensor;
            // The flag is read before the base unassign, so it reflects the sensor as it was while
            // assigned. A non-occupancy child gives null, which GetValueOrDefault treats as false.
            bool? doesnotParticipateInAreaOccupancy = occSensor?.DoesnotParticipateInAreaOccupancy;
            base.UnassignItemInternal(child);

            // Basic requirement is that when ever the sensor does not participate with Area Occupancy, Normal life safety must be
            // used.

            if (doesnotParticipateInAreaOccupancy.GetValueOrDefault())
            {
                // The parent is passed with an as-cast, so a sensor whose parent is not an Area
                // passes null as the area.
                DomainObjectUtilities.OccupancyGroupContributeToPresenceDetection(occSensor, occSensor.BelridorParent as Area);
            }
        }

        /// <summary>
        /// This method checks if the copy programming is false or a door is assigned to the sensor connection
        /// These two conditions will result in the clipboard in not copying programming
        /// </summary>
        /// <returns>Return true if the programming can be copied, false if the programming cannot</returns>
        private bool CanCopyProgramming()
        {
            var options = ClipboardContext.Instance.Options;

            // Starts as true, so programming is copied when there are no clipboard options at all.
            var canCopyProgramming = true;
            // An assigned door sensor wins over everything: the CopyProgramming option is not
            // consulted.
            if (this.IsDoorSensorAssigned)
            {
                canCopyProgramming = false;
            }
            else if (options.ContainsKey("CopyProgramming"))
            {
                // The option value is unboxed to bool, so a stored value of any other type throws
                // InvalidCastException.
                canCopyProgramming = (bool)ClipboardContext.Instance.Options["CopyProgramming"];
            }

            // The paste-special check applies only when more than one option is present. For
            // example, CopyProgramming=true plus an unselected InputOutputAssigned option gives a
            // count of 2 and returns false. The InputOutputAssigned option alone, with a count of
            // 1, leaves the result true.
            if (canCopyProgramming && options.Count > 1 && options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned)
                && !((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected)
            {
                canCopyProgramming = false;
            }

            return canCopyProgramming;
        }

        /// <summary>
        /// Gets the default preset name.
        /// </summary>
        /// <returns>The default preset name.</returns>
        public string GetDefaultPresetName()
        {
            // Reads the backing field directly. Normally open gives the closed-contact string and
            // normally closed gives the open-contact string.
            if (contactClosureInputNormalState == ContactNormalState.NormallyOpen)
            {
                return modelInfoStringManager.GetString(I18NStringKey.ContactClosedClient);
            }
            else
            {
                return modelInfoStringManager.GetString(I18NStringKey.ContactOpenClient);
            }
        }

        /// <summary>
        /// Clears Engraving from the button positions.
        /// </summary>
        internal void ClearEngraving()
        {
            // Each position is cleared in place; the list keeps all its members.
            foreach (EngravingPosition engravingPosition in EngravingMembers)
            {
                engravingPosition.ClearEngraving();
            }
        }

        /// <summary>
        /// Returns a read only collection of EngravingPosition
        /// </summary>
        /// <returns> ReadOnlyCollection containing Engraving Positions </returns>
        public ReadOnlyCollection<EngravingPosition> GetEngravingPositions()
        {
            // Both this method and ObservableEngravingPositions go through EngravingMembers, so
            // the first call may fetch positions from the database.
            return EngravingMembers.GetContents();
        }

        /// <summary>
        /// Returns a read only collection of EngravingPosition
        /// </summary>
        /// <returns> ReadOnlyCollection containing Engraving Positions </returns>
        public BelridorObservableReadOnlyCollection<EngravingPosition> ObservableEngravingPositions
        {
            get
            {
                return EngravingMembers.GetObservableContents();
            }
        }


        /// <summary>
        /// This method will write SensorConnection specific properties to writer object
        /// </summary>
        /// <param name="writer">writer</param>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            // The enum is stored as a byte, the same form SetSensorConnectionSpecificProperties
            // reads back.
            writer.Write("ContactClosureInputNormalState", (byte)ContactClosureInputNormalState);
            writer.Write("OccupancySensorTimeoutInTensOfSeconds", OccupancySensorTimeoutInTensOfSeconds);
            if (this.ProgrammingModel != null)
            {
                writer.Write("ProgrammingModelID", this.ProgrammingModel.Id);
            }
            else
            {
                // The null is typed as uint? so that a null value is written for the column when
                // no model is set.
                writer.Write("ProgrammingModelID", (uint?)null);
            }

            // The value written is GetAssignedSensorType, which becomes Door when a door sensor is
            // assigned. It can therefore differ from AssignedSensorType.
            writer.Write("AssignedSensorType", GetAssignedSensorType());

            // write null for infrared and daylight sensor connection properties
            InfraredSensorConnection.WriteNullProperties(writer);
            DaylightingSensorConnection.WriteNullProperties(writer);
        }

        /// <summary>
        /// Set this sensor connections TemplateID on the database for this sensor connection.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template id is set before this connection's own, so the base call runs
            // after the parent has been updated.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// This method will write Null sensor connection specific properties of this type to writer object
        /// </summary>
        /// <param name="writer">writer</param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Zero state, zero timeout and a null model id fill this type's columns, using the
            // same column names that WriteSensorConnectionSpecificProperties writes.
            writer.Write("ContactClosureInputNormalState", (byte)0);
            writer.Write("OccupancySensorTimeoutInTensOfSeconds", 0u);
            writer.Write("ProgrammingModelID", (uint?)null);
        }

        /// <summary>
        /// Gets the assigned sensor type
        /// </summary>
        /// <returns>assigned sensor type</returns>
        internal byte GetAssignedSensorType()
        {
            // Example: an assigned occupancy sensor gives the masked occupancy value, but when any
            // assigned sensor is a door sensor the result is Door instead.
            byte assignedSensorType = (byte)AssignedSensorType;

            /*
             * Entry System or Alternative Entry System Doors.The assigned sensor type is changed to Door.
             * This is to distinguish Full security CCI from Main Door CCI and Flash Security CCI from Alt Door CCI.
             * 
             */
            if (IsDoorSensorAssigned)
            {
                assignedSensorType = (byte)SensorTypesForProcessor.DoorSensorForProcessor;
            }
            return assignedSensorType;
        }

        /// <summary>
        /// Returns true if any of the positions is engraved
        /// </summary>
        public bool IsEngraved
        {
            get
            {
                // Stops at the first engraved position; an empty list gives false.
                foreach (EngravingPosition engravingPosition in EngravingMembers)
                {
                    if (engravingPosition.IsEngraved)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Used by the engraving item
        /// </summary>
        public double? EngravableWidth
        {
            get
            {
                // Read from the connection model's detail info, not from the engraving positions.
                return SensorConnectionDetailInfo.SensorConnectionInfo.EngravableWidth;
            }
        }

        /// <summary>
        /// <para>
        /// This method is called when controller loads children once they are fetched from database.
        /// This class loads only EngravingPosition children.
        /// </para>
        /// </summary>
        /// <param name="child">child</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.EngravingPosition:
                    // The list is created without Fetch because the loader is supplying the
                    // children. EngravingMembers then finds it non-null and never fetches.
                    if (engravingMembers == null)
                    {
                        engravingMembers = new EngravingPositionList(this, PropertyNameConstants.ChildEngravingPositions);
                    }

                    engravingMembers.LoadItem((EngravingPosition)child);
                    break;
                default:
                    // Any child other than an engraving position throws, which stops the load of
                    // that child.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionBadObjectLoadIntoDevice,
                        typeof(Domain).ToString());

            }
        }

        /// <summary>
        /// Returns ConditionOperandValues for this ContactClosureInput
        /// </summary>
        /// <param name="propertyEnum">RuntimePropertyNumberEnum</param>
        /// <param name="conditionType">ConditionType</param>
        /// <returns>ConditionOperandValueBase for this ContactClosureInput</returns>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            // Only PropertyID12 gets a fixed operand list, holding Closed then Open; every other
            // property is left to the base class.
            if (propertyEnum == RuntimePropertyNumberEnum.PropertyID12)
            {
                List<object> values = new List<object>();

                values.Add(ContactClosureInputSensorConnectionValue.Closed);
                values.Add(ContactClosureInputSensorConnectionValue.Open);

                return new EnumBasedConditionOperand(values);
            }

            return base.GetConditionOperandValue(propertyEnum, conditionType);

        }
    }
}
