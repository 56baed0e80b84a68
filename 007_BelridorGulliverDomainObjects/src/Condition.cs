/*
 * Represents one condition of conditional programming: an object to test, one of its runtime
 * properties, a comparison operator and a second operand that is either a plain number or the id
 * of another project object. The condition is set up from a ConditionObjectWrapper, and the
 * wrapper's tree of choices is searched again whenever only the object and property are known. It
 * subscribes to change events on the first operand, a fan zone's fixture, an LED's button group
 * and any second-term object. When one of those changes in a way the condition can no longer
 * express, the condition deletes itself. Property changes that need a different kind of condition
 * are handed to the parent through ConvertTo. The class loads from and writes to database rows,
 * converts the second operand to the form the processor uses, and copies and re-links conditions
 * during paste.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using ObjectTypeEnum = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using OccupancyStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.OccupancyStatus;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class contains the condition properties.
    /// </summary>
    public class Condition : EvaluationBase
    {
        #region Constants

        /// <summary>
        /// Public bounds of the intensity scale, 0 to 100 inclusive.
        /// </summary>
        public const uint IntensityMinValue = 0;
        public const uint IntensityMaxValue = 100;

        protected const string CONDITION_NAME = "Condition";
        protected const string FIRST_OPERAND_OBJECT = "FirstOperandObject";
        private const string FIRST_OPERAND_PROPERTY = "FirstOperandProperty";
        public const string SECOND_OPERAND = "SecondOperand";
        private const string CONDITIONTYPE = "ConditionType";
        private const string ConditionObjectWrapper_Name = "ConditionObjectWrapper";
        /// <summary>
        /// Passed as the message key when the parent is neither a ConditionalAction nor a
        /// Relationship.
        /// </summary>
        private const int OBJECT_TYPE_NOT_VALID_PARENT_FOR_EVALUATION_ERROR = 20406;

        #endregion

        #region Fields

        /// <summary>
        /// Must be a ProjectDomainObjectBase, because AddHandlers, RemoveHandlers and
        /// WriteConditionSpecificProperties cast to that type without checking.
        /// </summary>
        private IConditionObject firstOperandObject;
        private RuntimePropertyNumberEnum firstOperandProperty;
        /// <summary>
        /// Cached wrapper. Null means the ConditionObjectWrapper getter rebuilds it from the first
        /// operand, property and condition type.
        /// </summary>
        private ConditionObjectWrapper conditionObjectWrapper;
        private uint secondOperand;
        protected ConditionType conditionType;
        /// <summary>
        /// The object whose id is in secondOperand when IsSecondTermADomainObject is true. It is
        /// kept so that its deletion can be observed, and so that its processors and its copy can
        /// be found.
        /// </summary>
        private ProjectDomainObjectBase secondTermDomainObject;
        /// <summary>
        /// Cached list of properties offered for the first operand. Setting it to null makes the
        /// FirstOperandProperties getter ask the wrapper again.
        /// </summary>
        private IList<RuntimePropertyNumberEnum> firstOperandProperties;

        /// <summary>
        /// HVAC properties that form a group of their own. Changing the first operand property into
        /// or out of this group converts the condition through the parent instead of editing it in
        /// place.
        /// </summary>
        private static readonly List<RuntimePropertyNumberEnum> hvacConditionProperties = new List<RuntimePropertyNumberEnum>
        {
            RuntimePropertyNumberEnum.FanMode,
            RuntimePropertyNumberEnum.OperatingMode,
            RuntimePropertyNumberEnum.EcoMode
        };

        #endregion

        #region Constructors

        /// <summary>
        /// The rules are registered against this type and a property name, the same pair that
        /// SetPropertyInternal passes to PreValidate. One rule covers the first operand object and
        /// one checks the range of the second operand.
        /// </summary>
        static Condition()
        {
            // Business rules.
            CannotApplyAndOperatorOnSameObjectWithinSameCondition.Create(
                typeof(Condition),
                Condition.FIRST_OPERAND_OBJECT,
                (I18NStringKey)ERROR_MESSAGE_STRING_ID);
            SecondOperandRangeValidation.Create(
                typeof(Condition),
                Condition.SECOND_OPERAND,
                BusinessRulesStrings.ID_OPERAND_PROGRAMMING_RANGE_ERROR_MESSAGE);
        }

        /// <summary>
        /// Constructor for API-level creation.
        /// </summary>
        internal Condition()
        {
            // Only the object type is set here. The operands stay unset until
            // InitializeFromDatabase or the setters fill them.
            this.ObjectType = ObjectTypeEnum.Condition;
        }

        private Condition(ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper)
            : this(belridorParent, conditionObjectWrapper, ObjectTypeEnum.Condition)
        {
        }

        /// <summary>
        /// This constructor is used to create Condition Domain Object.
        /// </summary>
        /// <param name="belridorParent">Parent of this domain object.</param>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        /// <param name="objectType">Object type of the parent domain object</param>
        protected Condition(ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper, ObjectType objectType) : base(CONDITION_NAME, belridorParent, objectType)
        {
            // A wrapper is required, because the condition type and every operand value are taken
            // from it.
            if (conditionObjectWrapper == null)
            {
                throw new BelridorInvalidArgumentException(
                    StringId.ID_HANDLED_EXCEPTION_TEXT,
                    new object[] { ConditionObjectWrapper_Name });
            }

            // Must be assigned before the update below, since
            // UpdateConditionUsingConditionObjectWrapper and ShouldObjectChangeOnPropertyChange
            // both read conditionType.
            this.conditionType = conditionObjectWrapper.ConditionType;

            // firstOperandObject is still null here, so the lighting-zone conversion branch cannot
            // fire, and a new condition is always filled in place through SetConditionValues.
            this.UpdateConditionUsingConditionObjectWrapper(conditionObjectWrapper);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the first operand object of the condition.
        /// This is mandatory.
        /// </summary>
        public IConditionObject FirstOperandObject
        {
            get
            {
                return this.firstOperandObject;
            }

            set
            {
                // A null assignment is ignored, so the first operand can be replaced but never
                // cleared through this property.
                if (value != null)
                {
                    this.SetProperty(FIRST_OPERAND_OBJECT, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the RuntimePropertyNumberEnum of the first operand to be used in a condition to evaluate a value.
        /// This is mandatory.
        /// </summary>
        public RuntimePropertyNumberEnum FirstOperandProperty
        {
            get
            {
                return this.firstOperandProperty;
            }

            set
            {
                this.SetProperty(FIRST_OPERAND_PROPERTY, value);
            }
        }

        /// <summary>
        /// Gets the list of RuntimeProperties to be used in the condition.
        /// </summary>
        public IList<RuntimePropertyNumberEnum> FirstOperandProperties
        {
            get
            {
                // Built lazily from the wrapper. If no wrapper can be found for the current object
                // and property, this returns null.
                if (this.firstOperandProperties == null && this.ConditionObjectWrapper != null)
                {
                    this.firstOperandProperties = this.ConditionObjectWrapper.GetAllRuntimeProperties();
                }

                return this.firstOperandProperties;
            }
        }

        /// <summary>
        /// Gets or sets the value of the Second Operand in a condition.
        /// </summary>
        public uint SecondOperand
        {
            get { return this.secondOperand; }
            set { this.SetProperty(SECOND_OPERAND, value); }
        }

        internal ConditionType ConditionType
        {
            get
            {
                return this.conditionType;
            }
        }

        /// <summary>
        /// Gets the condition object wrapper object.
        /// </summary>
        public ConditionObjectWrapper ConditionObjectWrapper
        {
            get 
            {
                if (this.conditionObjectWrapper == null)
                {
                    // The depth-first search below only finds a wrapper when the current first
                    // operand, or for a time period the current property, appears in the condition
                    // type's tree. Otherwise the field stays null and the search runs again on the
                    // next read.
                    this.conditionObjectWrapper = GetConditionObjectWrapperUsingConditionObject(
                        this.firstOperandObject,
                        this.firstOperandProperty,
                        this.conditionType);
                }

                return this.conditionObjectWrapper; 
            }
        }

        /// <summary>
        /// Returns a value indicating whether condition operand property should be transferred and
        /// Shown in processor q7.8 format or admin Starting at q8.7 format.
        /// </summary>
        protected virtual bool TransferOperandPropertiesInQ87Format
        {
            // Subclasses return true so that CalculateProcessorValueForSecondOperand sends the
            // operand in q8.7 form after dividing it by ten.
            get
            {
                return false;
            }
        }

        #endregion

        #region Internal properties

        internal bool IsSecondTermADomainObject
        {
            get
            {
                bool isSecondTermADomainObject = false;

                // For these types the second operand holds an object id and not a level. Shadow
                // and temperature sensors count only for plain conditions, because a
                // RangeBasedCondition compares against numbers.
                if (this.conditionType == ConditionType.Variable 
                    || this.conditionType == ConditionType.LightingArea 
                    || this.conditionType == ConditionType.ShadeGroup
                    || ((this.conditionType == ConditionType.ShadowSensors
                        || this.conditionType == ConditionType.TemperatureSensors)
                        && !(this is RangeBasedCondition)))
                {
                    isSecondTermADomainObject = true;
                }
                else if (this.conditionType == ConditionType.Sequences && this.FirstOperandProperty == RuntimePropertyNumberEnum.CurrentScene)
                {
                    isSecondTermADomainObject = true;
                }

                return isSecondTermADomainObject;
            }
        }

        private bool IsSecondTermNeedToCalculateForProcessorValue
        {
            get
            {
                bool isTrue = false;

                // Lighting zones, CCOs and receptacles need level conversion, except for the
                // object type excluded here. That excluded type falls through to the later
                // LightingZone branch of CalculateProcessorValueForSecondOperand.
                if (!this.ObjectType.Equals(ObjectTypeEnum.OblaniaCondition))
                {
                    if (this.conditionType == ConditionType.LightingZone
                        || this.conditionType == ConditionType.CCO
                        || this.conditionType == ConditionType.Receptacles)
                    {
                        isTrue = true;
                    }
                }

                return isTrue;
            }
        }

        #endregion

        internal static ConditionObjectWrapper GetConditionObjectWrapperUsingConditionObject(
            IConditionObject conditionObject,
            RuntimePropertyNumberEnum runtimeProperty,
            ConditionType conditionType)
        {
            ConditionObjectWrapper wrapper = null;
            // Tries each top-level wrapper of the condition type in order and stops at the first
            // subtree that yields a match. Returns null when nothing matches.
            foreach (ConditionObjectWrapper w in conditionType.GetItems().Cast<ConditionObjectWrapper>())
            {
                wrapper = GetConditionObjectWrapperUsingConditionObjectInternal(conditionObject, runtimeProperty, w);
                if (wrapper != null)
                {
                    break;
                }
            }

            return wrapper;
        }

        private static ConditionObjectWrapper GetConditionObjectWrapperUsingConditionObjectInternal(
            IConditionObject conditionObject,
            RuntimePropertyNumberEnum propertyEnum,
            ConditionObjectWrapper wrapper)
        {
            ConditionObjectWrapper matchedWrapper = null;
            // Time-period wrappers are matched by runtime property and their children are not
            // searched. Every other wrapper is matched by reference equality of its condition
            // object, then searched depth-first through its children.
            if (wrapper.ConditionType == ConditionType.TimePeriod)
            {
                // We are forcing it to send only one wrapper for the current property in case of a time period.
                // Whatever property has been set as the default property for the tmie period, will have a dedicated entry for it in the
                // sub object list. If it matches, the we return it, else null will be returned.
                if (wrapper.CurrentRuntimeProperty == propertyEnum)
                {
                    return wrapper;
                }
            }
            else
            {
                if (wrapper.ConditionObject == conditionObject)
                {
                    return wrapper;
                }

                foreach (ConditionObjectWrapper w in wrapper.GetItems().Cast<ConditionObjectWrapper>())
                {
                    matchedWrapper = GetConditionObjectWrapperUsingConditionObjectInternal(conditionObject, propertyEnum, w);
                    if (matchedWrapper != null)
                    {
                        break;
                    }
                }
            }

            return matchedWrapper;
        }

        /// <summary>
        /// This method sets the condition values from the conditionObjectWrapper.
        /// </summary>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        private void SetConditionValues(ConditionObjectWrapper conditionObjectWrapper)
        {
            // Goes through the property setter, so handlers move from the old object to the new
            // one and the change is raised and marked dirty.
            this.FirstOperandObject = conditionObjectWrapper.ConditionObject;

            // Store the wrapper, to avoid issues after reopening the file.
            this.conditionObjectWrapper = conditionObjectWrapper;

            // Update the properties available for the side menu, and check if the current one is available for the new one.
            this.firstOperandProperties = conditionObjectWrapper.GetAllRuntimeProperties();
            this.OnPropertyChanged("FirstOperandProperties");

            // If the current value is not available on the list, or do not have any value, assign the default value.
            // Pay attention that this will change the type in a HVAC condition object.
            if (!this.firstOperandProperties.Contains(this.firstOperandProperty))
            {
                // The default property is taken when the current one is not offered for the new
                // object, for example when the property is still Undefined on a new condition.
                RuntimePropertyNumberEnum defaultProperty = conditionObjectWrapper.GetDefaultRuntimeProperty();
                // Worked out before the assignment. If the assignment does not convert, it
                // overwrites firstOperandProperty, and the either-or test would then compare the
                // new property with itself.
                bool objectChange = this.ShouldObjectChangeOnPropertyChange(defaultProperty);
                this.FirstOperandProperty = defaultProperty;
                if (objectChange)
                {
                    // The setter has already asked the parent to replace this condition with an
                    // HVAC one built from the new wrapper, so this instance must not update its
                    // operands any further.
                    return;
                }
            }
            else
            {
                this.OnPropertyChanged(FIRST_OPERAND_PROPERTY);
            }

            this.OnPropertyChanged(ConditionObjectWrapper_Name);
            // Resets the second operand to the wrapper's default for the chosen property, so a
            // value left over from the previous object is never kept.
            this.SetOperandValues(conditionObjectWrapper);

            // Update the operator, if necessary.
            if (conditionObjectWrapper.CurrentEvaluationOperator != EvaluationOperator.None)
            {
                this.EvaluationOperator = conditionObjectWrapper.CurrentEvaluationOperator;
            }
        }

        /// <summary>
        /// This method can be overriden if the operand values have to be different on certain conditions.
        /// </summary>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        protected virtual void SetOperandValues(ConditionObjectWrapper conditionObjectWrapper)
        {
            this.SecondOperand = conditionObjectWrapper.GetSecondOperandValues(this.FirstOperandProperty).GetDefautValue().Value;
        }

        /// <summary>
        /// Returns the value written to SecondOperand_Processor. The branches are tried in order
        /// and only the first that applies converts; every other case returns the stored value
        /// unchanged.
        /// </summary>
        internal uint CalculateProcessorValueForSecondOperand()
        {
            uint processorSecondOperand = this.secondOperand;
            if (this.IsSecondTermNeedToCalculateForProcessorValue)
            {
                // For example, a lighting-zone level of 50 is passed through
                // CalculateProcessorLevel and the result replaces the stored 50.
                processorSecondOperand = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(this.secondOperand);
            }
            else if (this.conditionType == ConditionType.LightingZone)
            {
                // This branch is only reached by lighting zones of the object type excluded in
                // IsSecondTermNeedToCalculateForProcessorValue. For a color-tunable zone, the
                // stored value is first cut to ushort and then turned into the zone's percentage.
                Zone zone = this.firstOperandObject as Zone;
                if (zone != null && zone.ControlType == ControlType.ColorTunableLighting)
                {
                    processorSecondOperand = zone.GetColorTempPercentage((ushort)this.secondOperand);
                }
            }
            else if (this.conditionType == ConditionType.VacationMode)
            {
                TimeClock timeClock = this.firstOperandObject as TimeClock;
                if (timeClock != null && timeClock.TimeClockType == TimeClockType.VacationMode)
                {
                    // Only the timer-expired index is remapped. Any other vacation-mode value is
                    // sent as stored.
                    if (this.secondOperand == (uint)VacationModePropertyIndex.TimerHasExpired)
                    {
                        processorSecondOperand = (uint)VacationModePresetLevelValues.TimerHasExpired;
                    }
                }
            }
            else if (this.TransferOperandPropertiesInQ87Format)
            {
                // The division by 10.0 is done in floating point, so a stored 215 becomes 21.5
                // before the q8.7 conversion.
                processorSecondOperand = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertToQ87Format(this.secondOperand / (double)10);
            }
            else if (this.conditionType == ConditionType.Fan)
            {
                // The stored value is read as a fan-speed level, the name of that enum member is
                // parsed as a member of the processor enum, and that member's number is returned.
                processorSecondOperand = (ushort)(Belridor.Gulliver.InfoObjects.ReferenceInfo.ProcessorPresetLevelValuesForFanSpeedControlType)
                    Enum.Parse(typeof(Belridor.Gulliver.InfoObjects.ReferenceInfo.ProcessorPresetLevelValuesForFanSpeedControlType),
                    ((Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForFanSpeedControlType)this.secondOperand).ToString());
            }

            return processorSecondOperand;
        }

        private void UpdateSecondOperand(uint newSecondOperand)
        {
            // Drops the old subscription first, so that at most one second-term object is being
            // watched at a time.
            if (this.secondTermDomainObject != null)
            {
                this.secondTermDomainObject.PropertyChanged -= this.SecondTermDomainObject_PropertyChanged;
                this.secondTermDomainObject = null;
            }

            // Written directly to the field. The caller raises the change and marks the object
            // dirty.
            this.secondOperand = newSecondOperand;
            if (this.IsSecondTermADomainObject && this.ConditionObjectWrapper != null)
            {
                // The id must be among the wrapper's possible values for the current property,
                // otherwise First throws. This is why firstOperandProperty and conditionType have
                // to be set before this call.
                this.secondTermDomainObject = this.ConditionObjectWrapper.GetSecondOperandValues(this.FirstOperandProperty).GetAllPossibleValueList().OfType<ProjectDomainObjectBase>().First(i => i.Id == newSecondOperand);
                this.secondTermDomainObject.PropertyChanged += this.SecondTermDomainObject_PropertyChanged;
            }
        }

        private void SecondTermDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDeleted":
                    // Unsubscribes and clears the field before Delete, so that DeleteInternal
                    // finds no second-term object to detach.
                    this.secondTermDomainObject.PropertyChanged -= this.SecondTermDomainObject_PropertyChanged;
                    this.secondTermDomainObject = null;
                    this.Delete();
                    break;
            }
        }

        private void AddHandlers()
        {
            ((ProjectDomainObjectBase)this.firstOperandObject).PropertyChanged += this.ConditionObject_PropertyChanged;
            Zone zone = this.firstOperandObject as Zone;

            if (zone != null && zone.ControlType == ControlType.Fan)
            {
                Fixture fixture = zone.GetFirstAssignedFixture();
                if (fixture != null)
                {
                    fixture.PropertyChanged += this.fixture_PropertyChanged;
                }
            }

            Led led = this.firstOperandObject as Led;
            if (led != null)
            {
                if (led.ButtonGroupAssignedTo != null)
                {
                    led.ButtonGroupAssignedTo.PropertyChanged += this.ConditionObject_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Must run while firstOperandObject still points at the old object, because it undoes
        /// exactly the subscriptions that AddHandlers made for that object.
        /// </summary>
        private void RemoveHandlers()
        {
            ((ProjectDomainObjectBase)this.firstOperandObject).PropertyChanged -= this.ConditionObject_PropertyChanged;
            Zone zone = this.firstOperandObject as Zone;

            if (zone != null && zone.ControlType == ControlType.Fan)
            {
                Fixture fixture = zone.GetFirstAssignedFixture();
                if (fixture != null)
                {
                    fixture.PropertyChanged -= this.fixture_PropertyChanged;
                }
            }

            Led led = this.firstOperandObject as Led;
            if (led != null && led.ButtonGroupAssignedTo != null)
            {
                led.ButtonGroupAssignedTo.PropertyChanged -= this.ConditionObject_PropertyChanged;
            }
        }

        internal void RemoveHandlersForSecondOperand()
        {
            // Only VariableState second terms are detached here. The field keeps its reference.
            if (this.secondTermDomainObject != null && this.secondTermDomainObject is VariableState)
            {
                this.secondTermDomainObject.PropertyChanged -= this.SecondTermDomainObject_PropertyChanged;
            }
        }

        /// <summary>
        /// Each case deletes the condition when the watched object changes in a way this condition
        /// cannot follow. Property names not listed here are ignored.
        /// </summary>
        internal virtual void ConditionObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ControlType":
                    // As of now disallowing control type to change for zone condition object.
                    if (this.FirstOperandObject is Zone)
                    {
                        this.Delete();
                    }
                    break;

                case "IsDeleted":
                    // As of now disallowing deletion of object.
                    if (this.FirstOperandObject != null && this.FirstOperandObject.Equals(sender))
                    {
                        this.Delete();
                    }
                    break;

                case "SequenceType":
                    // As of now disallowing sequence type to change for sequence condition object.
                    if (this.FirstOperandObject is Sequence)
                    {
                        this.Delete();
                    }
                    break;

                case "IsLeaf":
                    // As of now disallowing area type to change for condition object.
                    if (this.FirstOperandObject is Area && !((Area)this.FirstOperandObject).IsLeaf)
                    {
                        this.Delete();
                    }
                    break;

                case "IsValid":
                    // As of now disallowing button engraving to change for Led condition object.
                    Led firstLoadableOperand = this.FirstOperandObject as Led;
                    // Any validity notification deletes a condition whose first operand is an LED,
                    // whether the new value is true or false.
                    if (firstLoadableOperand != null)
                    {
                        this.Delete();
                    }
                    break;

                case "ProgrammingTypeForConditionalProgramming":
                    OccupancyGroup occupancyFirstOperand = this.FirstOperandObject as OccupancyGroup;
                    if (occupancyFirstOperand != null)
                    {
                        OccupancyProgrammingType? occupancyProgrammingType = occupancyFirstOperand.ProgrammingTypeForConditionalProgramming;
                        // A null programming type means occupancy can no longer be tested. A
                        // vacancy-only group cannot be compared against the Vacant status, so that
                        // combination is deleted too.
                        if (!occupancyProgrammingType.HasValue)
                        {
                            this.Delete();
                        }
                        else if(occupancyProgrammingType.Value == OccupancyProgrammingType.Vacancy && this.SecondOperand == (uint)OccupancyStatus.Unoccupied)
                        {
                            this.Delete();
                        }
                    }
                    break;

                case "AutoSetIntensityValues":
                    ControlStationDevice controlStationDevice = sender as ControlStationDevice;
                    if (controlStationDevice != null)
                    {
                        // The keypad LED state and occupancy state properties do not work once
                        // intensity values are set automatically. In every case the cached
                        // property list is cleared so that it is rebuilt.
                        if (controlStationDevice.AutoSetIntensityValues && (this.FirstOperandProperty == RuntimePropertyNumberEnum.CSDKeypadButtonLedState || this.FirstOperandProperty == RuntimePropertyNumberEnum.CSDOccupancyStatusState))
                        {
                            this.Delete();
                            controlStationDevice.PropertyChanged -= this.ConditionObject_PropertyChanged;
                        }

                        this.firstOperandProperties = null;
                        this.RaisePropertyChangeAndMarkDirty("FirstOperandProperties");
                    }

                    break;

                case "SetpointType":
                    if (this.conditionType == ConditionType.HVAC && (this.FirstOperandProperty == RuntimePropertyNumberEnum.CoolSetPoint || this.FirstOperandProperty == RuntimePropertyNumberEnum.HeatSetPoint || this.FirstOperandProperty == RuntimePropertyNumberEnum.DehumidifySetPoint))
                    {
                        // Underlying device capability might have changed, so delete the condition.
                        this.Delete();
                    }
                    break;

                case "IsPresenceDetectionEnabled":
                    RentableSpace rentableSpace = this.FirstOperandObject as RentableSpace;
                    if (rentableSpace != null)
                    {
                        // If presence detection is turned off while the condition tests that
                        // status, the condition is deleted. Any other change only refreshes the
                        // list of offered properties.
                        if (!rentableSpace.IsPresenceDetectionEnabled && this.FirstOperandProperty == RuntimePropertyNumberEnum.FloorPresenceDetectionStatus)
                        {
                            this.Delete();
                        }
                        else
                        {
                            this.firstOperandProperties = null;
                            this.OnPropertyChanged("FirstOperandProperties");
                        }
                    }

                    break;
            }
        }

        private void ValidateProgrammingForOperatingModeOrFanMode(Fixture fixture)
        {
            // Only HVAC conditions are checked. Properties not named in the switch keep isValid as
            // true.
            if (this.conditionType == ConditionType.HVAC)
            {
                bool isValid = true;
                switch (this.FirstOperandProperty)
                {
                    case RuntimePropertyNumberEnum.OperatingMode:
                        isValid = fixture.IsValidForOperatingModeProgramming;
                        if (isValid)
                        {
                            Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes requiredOperatingMode =
                                ((Belridor.Gulliver.InfoObjects.ReferenceInfo.HvacOperatingMode)this.SecondOperand).GetHvacZoneOperatingModeCorrespondingToDeviceOperatingMode();
                            // Every bit of the required mode must be among the available modes.
                            // For example, required 0100 with available 0110 gives 0100 and stays
                            // valid, while available 0011 gives 0000 and the condition is deleted.
                            isValid = (fixture.AvailableOperatingModes & requiredOperatingMode) == requiredOperatingMode;
                        }

                        break;
                    case RuntimePropertyNumberEnum.CoolSetPoint:
                        isValid = fixture.IsValidForCoolSetPointProgramming;
                        break;
                    case RuntimePropertyNumberEnum.HeatSetPoint:
                        isValid = fixture.IsValidForHeatSetPointProgramming;
                        break;
                    case RuntimePropertyNumberEnum.FanMode:
                        isValid = fixture.IsValidForFanModeProgramming;
                        if (isValid)
                        {
                            Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds requiredFanSpeed =
                            ((Belridor.Gulliver.InfoObjects.ReferenceInfo.HvacFanSpeed)this.SecondOperand).GetHvacZoneFanSpeedCorrespondingToDeviceFanSpeed();
                            isValid = (fixture.AvailableFanSpeeds & requiredFanSpeed) == requiredFanSpeed;
                        }

                        break;
                }

                if (!isValid)
                {
                    this.Delete();
                    return;
                }

                // updating first operand enabled or disabled states
                this.firstOperandProperties = this.ConditionObjectWrapper.GetAllRuntimeProperties();
                this.OnPropertyChanged("FirstOperandProperties");
            }
        }

        private void fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Fixture fixture = (Fixture)sender;

            switch (e.PropertyName)
            {
                case "AvailableOperatingModes":
                case "AvailableFanSpeeds":
                case "FanType":
                    ValidateProgrammingForOperatingModeOrFanMode(fixture);
                    break;

                // When the fixture is deleted, the subscription is removed but the condition is
                // kept.
                case "IsDeleted":
                    ((Fixture)sender).PropertyChanged -= this.fixture_PropertyChanged;
                    break;
            }
        }

        /// <summary>
        /// This method updates the Condiotion's First Operand Object, Second Operand, First Operand Property and dependency list.
        /// it is important to note that ConditionObjectWrapper Changed Event handler is called from here.
        /// </summary>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        public void UpdateConditionUsingConditionObjectWrapper(ConditionObjectWrapper conditionObjectWrapper)
        {
            // Only the leaf wrapper is applied. For lighting zones, a change of control type
            // between the old and new zone needs a different condition object, so the parent
            // replaces this one instead of it being edited in place.
            ConditionObjectWrapper leafConditionObjectWrapper = ConditionType.GetLeafConditionObjectWrapper(conditionObjectWrapper);
            Zone newselectedZone = leafConditionObjectWrapper.ConditionObject as Zone;

            if (this.conditionType.Equals(ConditionType.LightingZone) && this.firstOperandObject != null &&
                ((Zone)this.firstOperandObject).ControlType != newselectedZone.ControlType)
            {
                this.ConvertTo(leafConditionObjectWrapper);
            }
            else
            {
                this.SetConditionValues(leafConditionObjectWrapper);
            }
        }

        /// <summary>
        /// Convert existing <see cref="Condition"/> to different <see cref="Condition"/>.
        /// </summary>
        /// <param name="newConditionObjectWrapper">Condition to which this one should be converted to.</param>
        private void ConvertTo(ConditionObjectWrapper newConditionObjectWrapper)
        {
            // Auto-save stays off while the parent swaps conditions, so the half-replaced state is
            // not saved.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                switch (this.BelridorParent.ObjectType)
                {
                    // A ConditionalAction receives only the new wrapper, while a Relationship is
                    // also told which of its conditions to replace.
                    case ObjectTypeEnum.ConditionalAction:
                        ((ConditionalAction)this.BelridorParent).ReplaceCondition(newConditionObjectWrapper);
                        break;
                    case ObjectTypeEnum.Relationship:
                        ((Relationship)this.BelridorParent).ReplaceCondition(this, newConditionObjectWrapper);
                        break;
                    default:
                        throw new BelridorInvalidArgumentException(
                            (I18NStringKey)OBJECT_TYPE_NOT_VALID_PARENT_FOR_EVALUATION_ERROR,
                            new object[] { typeof(Condition).ToString() });
                }
            }
        }

        /// <summary>
        /// This method cleans all the cache and raises the ConditionObjectWrapper_Name event to all bindings.
        /// </summary>
        public void Invalidate()
        {
            // The next read of ConditionObjectWrapper rebuilds it, and the property list keeps its
            // cached value until it is cleared elsewhere.
            this.conditionObjectWrapper = null;
            this.OnPropertyChanged(ConditionObjectWrapper_Name);
        }

        /// <summary>
        /// This method is used to create Condition Domain Object.
        /// </summary>
        /// <param name="belridorParent">Parent of this domain object.</param>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        /// <returns></returns>
        internal static Condition Create(ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper)
        {
            return new Condition(belridorParent, conditionObjectWrapper);
        }

        /// <summary>
        /// Extended classes can use this method to initialize their specific data from the database.
        /// </summary>
        /// <param name="reader">Reader instance with the data.</param>
        protected virtual void InitializeSpecificProperties(IBelridorDataReader reader)
        {
        }

        /// <summary>
        /// This method initializes this instance with data from the database
        /// </summary>
        /// <param name="reader">IBelridorDataReader instance</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed and fields are written directly, so loading does not run
            // business rules, raise changes or mark the object dirty.
            SuppressEvent = true;
            this.id = reader.GetUInt32("EvaluationID").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.evaluationOperator = (EvaluationOperator)reader.GetByte(EVALUATION_OPERATOR_NAME);
            // The parent is resolved from its stored type and id, before the first operand is
            // fetched.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            ObjectType firstOperandObjectType = (ObjectType)reader.GetUInt16("FirstOperandObjectType");
            uint firstOperandObjectID = reader.GetNotNullUInt32("FirstOperandObjectID");
            this.name = CONDITION_NAME;

            // Each stored object type is fetched through its own class. Zone variants and both
            // sequence types share one fetch, and an unknown type stops the load.
            switch (firstOperandObjectType)
            {
                case ObjectType.Area:
                    this.firstOperandObject = Area.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.Domain:
                    this.firstOperandObject = Domain.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.Led:
                    this.firstOperandObject = Led.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.Zone:
                case ObjectType.FanZone:
                case ObjectType.TaskTuningZone:
                case ObjectType.ColorTunableLightingZone:
                    this.firstOperandObject = Zone.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.TimeClock:
                    this.firstOperandObject = TimeClock.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.ShadeGroup:
                    this.firstOperandObject = ShadeGroup.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.Sequence:
                case ObjectType.SequenceOfActions:
                    this.firstOperandObject = Sequence.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.Variable:
                    this.firstOperandObject = Variable.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.SensorConnection:
                    this.firstOperandObject = SensorConnection.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.OccupancyGroup:
                    this.firstOperandObject = OccupancyGroup.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.ControlStationDevice:
                    this.firstOperandObject = ControlStationDevice.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.EnclosureDevice:
                    this.firstOperandObject = EnclosureDevice.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.PartitionWall:
                    this.firstOperandObject = PartitionWall.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.SensorModeManager:
                    this.firstOperandObject = SensorModeManager.Fetch(firstOperandObjectID);
                    break;
                case ObjectType.RentableSpace:
                    this.firstOperandObject = RentableSpace.Fetch(firstOperandObjectID);
                    break;
                default:
                    throw new NotImplementedException(stringManager.GetExceptionString(StringId.ID_FIRST_OPERAND_DOMAIN_OBJECT_TYPE_NOT_IMPLEMENTED, new object[] { firstOperandObjectType.ToString() }));
            }

            // The property and condition type must be read before UpdateSecondOperand, which uses
            // both to decide whether the second operand is an object id and to look that object
            // up.
            this.firstOperandProperty = (RuntimePropertyNumberEnum)reader.GetByte("FirstOperandRefProperty");
            this.conditionType = ConditionType.FromOrdinal(reader.GetByte(CONDITIONTYPE));
            this.UpdateSecondOperand(reader.GetUInt32(SECOND_OPERAND).Value);
            // Subclasses read their own columns here, after the base operands and before handlers
            // are attached.
            this.InitializeSpecificProperties(reader);
            this.AddHandlers();
            // Marked as unchanged before events are turned back on, and only then placed in the
            // cache.
            this.MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// This method adds a new object to the list.
        /// </summary>
        /// <param name="evaluationOperator">Logical Operator of the condition.</param>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        /// <returns>Evaluation object</returns>
        public override EvaluationBase AddNewCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
        {
            // New conditions always go to the parent, so a sibling is added next to this condition
            // and not under it.
            switch (this.BelridorParent.ObjectType)
            {
                case ObjectTypeEnum.ConditionalAction:
                    return ((ConditionalAction)this.BelridorParent).AddNewCondition(evaluationOperator, conditionObjectWrapper);
                case ObjectTypeEnum.Relationship:
                    return ((Relationship)this.BelridorParent).AddNewCondition(evaluationOperator, conditionObjectWrapper);
                default:
                    throw new BelridorInvalidArgumentException(
                        (I18NStringKey)OBJECT_TYPE_NOT_VALID_PARENT_FOR_EVALUATION_ERROR,
                        new object[] { typeof(Condition).ToString() });
            }
        }

        /// <summary>
        /// This method assigns the property value for the given property name.
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>old object</returns>
        public override Object SetPropertyInternal(string propertyName, Object propertyValue)
        {
            // Runs before any field changes, so a failing rule leaves the condition as it was.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            Object previousValue;

            switch (propertyName)
            {
                case FIRST_OPERAND_OBJECT:
                    previousValue = this.FirstOperandObject;
                    IConditionObject newFirstOperand = (IConditionObject)propertyValue;
                    // Reassigning the same object does nothing. Otherwise handlers are moved and a
                    // change is raised.
                    if (this.firstOperandObject != newFirstOperand)
                    {
                        if (this.firstOperandObject != null)
                        {
                            this.RemoveHandlers();
                        }

                        this.firstOperandObject = newFirstOperand;
                        this.AddHandlers();
                        this.RaisePropertyChangeAndMarkDirty(FIRST_OPERAND_OBJECT);
                    }

                    break;

                case FIRST_OPERAND_PROPERTY:
                    previousValue = this.firstOperandProperty;
                    RuntimePropertyNumberEnum newFirstOperandProperty = (RuntimePropertyNumberEnum)propertyValue;

                    if (this.firstOperandProperty != newFirstOperandProperty)
                    {
                        // Example: moving an HVAC condition from OperatingMode to CoolSetPoint
                        // leaves the HVAC group and converts the condition. Moving from FanMode to
                        // OperatingMode stays inside the group and is edited in place.
                        if (this.ShouldObjectChangeOnPropertyChange(newFirstOperandProperty))
                        {
                            ConditionObjectWrapper conditionObjectWrapperNew = new ConditionObjectWrapper(this.firstOperandObject, ConditionType.HVAC, newFirstOperandProperty);
                            this.ConvertTo(conditionObjectWrapperNew);
                        }
                        else
                        {
                            this.firstOperandProperty = newFirstOperandProperty;
                            this.RaisePropertyChangeAndMarkDirty(FIRST_OPERAND_PROPERTY);

                            // Since Range operators are not common between the different runtime conditions, if not predefined in the UI they need
                            // to be set automatically here.
                            if (this is RangeBasedCondition)
                            {
                                ((RangeBasedCondition)this).AdjustSetpointsToIntegerValue();
                            }

                            // Range conditions on temperature, humidity or outdoor temperature
                            // default to IsFrom. All others take the wrapper's default operator
                            // for the new property.
                            if (this is RangeBasedCondition && this.IsRangeBasedConditionValid())
                            {
                                this.EvaluationOperator = EvaluationOperator.IsFrom;
                            }
                            else
                            {
                                this.EvaluationOperator = this.ConditionObjectWrapper.GetDefaultEvaluationOperator(newFirstOperandProperty);
                            }

                            // The old second operand may not make sense for the new property, so
                            // it is reset to the wrapper's default.
                            this.SetOperandValues(this.ConditionObjectWrapper);
                        }
                    }

                    break;

                case SECOND_OPERAND:
                    previousValue = this.secondOperand;
                    uint newSecondOperand = (uint)propertyValue;
                    // Must run before UpdateSecondOperand. For sequences it picks SequenceState or
                    // CurrentScene from the value, and that choice decides whether the value is
                    // treated as a scene id.
                    this.UpdateRuntimePropertyForCondition(newSecondOperand);
                    this.UpdateSecondOperand(newSecondOperand);
                    this.RaisePropertyChangeAndMarkDirty(SECOND_OPERAND);
                    break;

                case EVALUATION_OPERATOR_NAME:
                    previousValue = this.evaluationOperator;
                    if (this.evaluationOperator != (EvaluationOperator)propertyValue)
                    {
                        bool needToChangeToFromCondition = false;
                        // Moving between IsFrom and Equal or NotEqual changes between range and
                        // plain comparison, which needs a different condition object. Moving
                        // between Equal and NotEqual changes only the field.
                        if (((EvaluationOperator)propertyValue == EvaluationOperator.IsFrom) && (this.EvaluationOperator == EvaluationOperator.Equal || this.EvaluationOperator == EvaluationOperator.NotEqual))
                        {
                            needToChangeToFromCondition = true;
                        }
                        else if ((this.EvaluationOperator == EvaluationOperator.IsFrom) && ((EvaluationOperator)propertyValue == EvaluationOperator.Equal || (EvaluationOperator)propertyValue == EvaluationOperator.NotEqual))
                        {
                            needToChangeToFromCondition = true;
                        }

                        // Set before the wrapper is built, so the replacement condition is created
                        // with the new operator.
                        this.evaluationOperator = (EvaluationOperator)propertyValue;

                        if (needToChangeToFromCondition)
                        {
                            ConditionObjectWrapper conditionObjectWrapperNew = new ConditionObjectWrapper(this.firstOperandObject, this.conditionType, this.firstOperandProperty, this.evaluationOperator);

                            // Send wrapper to evaluation base to replace it.
                            this.ConvertTo(conditionObjectWrapperNew);
                        }

                        this.RaisePropertyChangeAndMarkDirty(EVALUATION_OPERATOR_NAME);
                    }

                    break;

                default:
                    previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return previousValue;
        }

        private bool IsRangeBasedConditionValid()
        {
            bool isRangeBasedConditionValid = false;
            switch (this.FirstOperandProperty)
            {
                case RuntimePropertyNumberEnum.Temperature:
                case RuntimePropertyNumberEnum.Humidity:
                case RuntimePropertyNumberEnum.OutdoorTemperature:
                    isRangeBasedConditionValid = true;
                    break;
            }

            return isRangeBasedConditionValid;
        }

        private bool ShouldObjectChangeOnPropertyChange(RuntimePropertyNumberEnum newFirstOperandProperty)
        {
            // The ^ operator binds tighter than &&. The result is true only for HVAC conditions
            // with a defined current property where exactly one of the old and new properties is
            // in the HVAC group.
            return this.conditionType == ConditionType.HVAC &&
                this.firstOperandProperty != RuntimePropertyNumberEnum.Undefined &&
                hvacConditionProperties.Contains(firstOperandProperty) ^
                hvacConditionProperties.Contains(newFirstOperandProperty);
        }

        private void UpdateRuntimePropertyForCondition(uint secondOperand)
        {
            // Example: a second operand equal to Running sets SequenceState. Any value outside
            // the three run states sets CurrentScene, and that value is then read as a scene id.
            if (this.conditionType.Equals(ConditionType.Sequences))
            {
                SequenceState sequenceState = (SequenceState)secondOperand;

                switch (sequenceState)
                {
                    case SequenceState.Stopped:
                    case SequenceState.Paused:
                    case SequenceState.Running:
                        this.firstOperandProperty = RuntimePropertyNumberEnum.SequenceState;
                        break;

                    default:
                        this.firstOperandProperty = RuntimePropertyNumberEnum.CurrentScene;
                        break;
                }
            }
        }

        /// <summary>
        /// This check is done to optimizes and endusers time.This check does following perticular steps if condition found Satisifes.
        /// 1.If this.ParentList is not EvaluationList and this condition not referenced in any other place.
        /// 2.If This LutornParent is Relationship.
        /// 3.If this BelridorParent does not exists in diffrent places.
        /// 4.If Relationship condition count greater 1.
        /// 5.Deleting This Condition and Setting other condition to the this LuorutnParent.
        /// </summary>
        private void ConvertOneChildRelationshipToCondition()
        {
            Relationship selectedRelationship = this.BelridorParent as Relationship;

            // Runs only when this condition is leaving a relationship that still has other
            // conditions and no delete-all is under way. The first other condition is lifted out
            // of the relationship, the relationship is deleted, and that condition takes its place
            // in the grandparent.
            if (selectedRelationship != null && selectedRelationship.GetConditions().Count > 1)
            {
                bool IsDeletingAll = this.ParentList != null && ((EvaluationList)this.ParentList).IsDeletingAll == true;
                bool IsReferencedInOtherPlaces = selectedRelationship.GetConditions().Contains(this);
                EvaluationBase evaluation = selectedRelationship.GetConditions().Where(p => p != this).FirstOrDefault();

                if (IsReferencedInOtherPlaces == true && IsDeletingAll == false && evaluation != null)
                {
                    // The survivor is detached without being deleted before the relationship is
                    // deleted, so it is not removed along with it.
                    evaluation.RemoveFromParentListWithoutDelete<EvaluationBase, EvaluationBase>(true);

                    ProjectDomainObjectBase belridorParent = selectedRelationship.BelridorParent as ProjectDomainObjectBase;
                    int sortOrder = selectedRelationship.SortOrder;

                    selectedRelationship.Delete();

                    // Under a ConditionalAction the survivor is appended. Under a Relationship it
                    // is inserted at the removed relationship's sort order.
                    if (belridorParent is ConditionalAction)
                    {
                        ((ConditionalAction)belridorParent).AddNewConditionInternal(evaluation);
                    }
                    else if (belridorParent is Relationship)
                    {
                        ((Relationship)belridorParent).InsertNewConditionInternal(sortOrder, evaluation);
                    }
                }
            }
        }

        /// <summary>
        /// A condition has no child objects to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // Runs before base.DeleteInternal while this condition is still in the relationship's
            // list, which the Contains check needs.
            this.ConvertOneChildRelationshipToCondition();

            base.DeleteInternal();
            if (this.BelridorParent is ConditionalAction)
            {
                // Notifies the ConditionalAction that its conditions changed.
                this.BelridorParent.RaisePropertyChangeAndMarkDirty(CONDITION_NAME);
            }

            // Remove handlers on object
            this.RemoveHandlers();
            if (this.secondTermDomainObject != null)
            {
                this.secondTermDomainObject.PropertyChanged -= this.SecondTermDomainObject_PropertyChanged;
            }
        }

        /// <summary>
        /// This method call the method add to Object ToProcessor map and set processorsTo transferTo in case of condition.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            IList<uint> processorToTransfer = null;
            processorToTransfer = (this.GetAncestorObject(ObjectTypeEnum.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel).ProcessorsToTransferToIds;
            // Uses the processors chosen by the ancestor model, unless that list is empty or the
            // configured product type check is true. In those cases only the id is registered.
            if ((processorToTransfer.Count > 0) && (!GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()))
            {
                // Conditions on time periods, time clocks, sequences and variables keep the
                // model's processors. Others also need every processor that holds the first
                // operand or the second-term object.
                if (this.ConditionType != ConditionType.TimePeriod && this.ConditionType != ConditionType.TimeClock && this.ConditionType != ConditionType.Sequences && this.ConditionType != ConditionType.Variable)
                {
                    // Transfer Condition objects to all processors needed
                    ProjectDomainObjectBase firstOperandObject = this.FirstOperandObject as ProjectDomainObjectBase;
                    // Union keeps the model's ids first and drops duplicates. For example {1,2}
                    // merged with {2,3} gives {1,2,3}, so the id passed at index 0 is still the
                    // model's first processor.
                    processorToTransfer = processorToTransfer.Union(firstOperandObject.ProcessorsToTransferToIds).ToList();

                    if (this.secondTermDomainObject != null)
                    {
                        // Transfer 2nd operand to object all processors needed
                        processorToTransfer = processorToTransfer.Union(this.secondTermDomainObject.ProcessorsToTransferToIds).ToList();
                    }
                }

                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorToTransfer, processorToTransfer[0]);
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// This method writes the actions's attributes to save to the database
        /// </summary>
        /// <param name="writer">IWriter instance</param>
        protected void WriteConditionSpecificProperties(IWriter writer)
        {
            ProjectDomainObjectBase firstOperandObject = (ProjectDomainObjectBase)this.firstOperandObject;

            // First Operand Object ID.
            writer.Write("FirstOperandObjectID", firstOperandObject.Id);

            // First Operand Object Type.
            writer.Write("FirstOperandObjectType", (UInt16)firstOperandObject.ObjectType);

            // First Operand Property Object.
            writer.Write("FirstOperandRefProperty", (byte)this.firstOperandProperty);

            // Set second operand enum as property value.
            writer.Write(SECOND_OPERAND, this.secondOperand);

            // If second operand is domain/lightingzone object derived from dommainobjecbase
            // than set default level value to 2nd operand because controller
            // only recognize default level values irrespective of domain,zone level
            // setting stored in DB
            writer.Write("SecondOperand_Processor", this.CalculateProcessorValueForSecondOperand());

            // Condition Type
            writer.Write(CONDITIONTYPE, (byte)this.conditionType.EnumValue);
        }

        /// <summary>
        /// This method writes the Condition's attributes to save to the database
        /// </summary>
        /// <param name="writer">IWriter instance</param>
        public override void WriteSpecificProperties(IWriter writer)
        {
            this.WriteConditionSpecificProperties(writer);
            // A plain condition leaves the range-specific columns at their null defaults.
            RangeBasedCondition.WriteNullProperties(writer);
        }

        /// <summary>
        /// Writes properties with default values to the database.
        /// </summary>
        /// <param name="writer">Writer instance</param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // First Operand Object ID.
            writer.Write("FirstOperandObjectID", (uint)0);

            // First Operand Object Type.
            writer.Write("FirstOperandObjectType", (byte)0);

            // First Operand Property Object.
            writer.Write("FirstOperandRefProperty", (byte)0);

            // Set second operand enum as property value.
            writer.Write(SECOND_OPERAND, (uint)0);

            // Condition Type
            writer.Write(CONDITIONTYPE, (byte)0);
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Condition newCondition = null;

            // Most types reuse the cached wrapper. Types whose wrapper does not hold the chosen
            // property or operator get a new one that carries it across to the copy.
            ConditionObjectWrapper conditionObjectWrapper = this.ConditionObjectWrapper;
            if (this.conditionType == ConditionType.HVAC)
            {
                conditionObjectWrapper = new ConditionObjectWrapper(conditionObjectWrapper.ConditionObject, ConditionType.HVAC, this.FirstOperandProperty);
            }
            else if (this.conditionType == ConditionType.TemperatureSensors || this.conditionType == ConditionType.ShadowSensors)
            {
                // Sensor copies start from the wrapper's default property but keep this
                // condition's operator.
                conditionObjectWrapper = new ConditionObjectWrapper(conditionObjectWrapper.ConditionObject, conditionObjectWrapper.ConditionType, conditionObjectWrapper.GetDefaultRuntimeProperty(), this.evaluationOperator);
            }
            else if (this.conditionType == ConditionType.Devices)
            {
                DomainDeviceBase device = this.FirstOperandObject as DomainDeviceBase;
                if (device != null && device.IsPalladiomKeypad)
                {
                    conditionObjectWrapper = new ConditionObjectWrapper(conditionObjectWrapper.ConditionObject, conditionObjectWrapper.ConditionType, this.FirstOperandProperty);
                }
            }
            else if (this.conditionType == ConditionType.RoomProperties)
            {
                conditionObjectWrapper = new ConditionObjectWrapper(conditionObjectWrapper.ConditionObject, conditionObjectWrapper.ConditionType, this.firstOperandProperty);
            }

            switch (parent.ObjectType)
            {
                case ObjectTypeEnum.ConditionalAction:
                    ConditionalAction conditionalActionParent = (ConditionalAction)parent;
                    newCondition = this.CloneConditionObject(conditionalActionParent, conditionObjectWrapper);
                    conditionalActionParent.AddNewConditionInternal(newCondition);
                    break;
                case ObjectTypeEnum.Relationship:
                    Relationship relationshipParent = (Relationship)parent;
                    newCondition = this.CloneConditionObject(relationshipParent, conditionObjectWrapper);
                    relationshipParent.AddNewConditionInternal(newCondition);
                    break;
                default:
                    throw new NotImplementedException("Cannot create clone  for " +
                    this.GetType().ToString() +
                    "parent" + parent.GetType().ToString() +
                    ".");
            }

            // Maps the original to its copy so that CloneAssociations can find the copy later. The
            // operator and second operand are copied after the copy is attached to its parent.
            ClipboardContext.Instance.Cache.Add(this, newCondition);
            this.CopySingleChildPropertyInternal(newCondition);
            return newCondition;
        }

        protected virtual Condition CloneConditionObject(ProjectDomainObjectBase parent, ConditionObjectWrapper newConditionObjectWrapper)
        {
            return Condition.Create(parent, newConditionObjectWrapper);
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            Condition targetCondition = (Condition)target;
            // The operator is copied first, so the second operand is checked against the copy's
            // final operator.
            targetCondition.EvaluationOperator = this.EvaluationOperator;

            try
            {
                targetCondition.SecondOperand = this.SecondOperand;
            }
            catch (PreValidationException bex)
            {
                // The source value may lie outside the range of a color-tunable zone whose limits
                // changed. For example, with min 30 and a source value of 20, the copy gets 30.
                // Range failures on other objects are rethrown.
                Zone zone = targetCondition.ConditionObjectWrapper.ConditionType == ConditionType.LightingZone ? targetCondition.FirstOperandObject as Zone : null;
                if (bex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.Range
                    && zone != null
                    && zone.ControlType == ControlType.ColorTunableLighting)
                {
                    // This means that the zone scenario was changed, so we need check the limits again.
                    uint min = zone.MaxValueOfLowEnd();
                    uint max = zone.MinValueOfHighEnd();
                    if (this.SecondOperand < min)
                    {
                        targetCondition.SecondOperand = min;
                    }
                    else if (this.SecondOperand > max)
                    {
                        targetCondition.SecondOperand = max;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        internal override void CloneAssociations()
        {
            // We need to create a new condition to guarantee that all associations are updated.
            if (this.CanCreateNewCondition() == true
                && ClipboardContext.Instance.Cache.ContainsKey(this.FirstOperandObject) == true)
            {
                ConditionObjectWrapper newConditionObjectWrapper =
                    GetConditionObjectWrapperUsingConditionObject((IConditionObject)ClipboardContext.Instance.Cache[this.FirstOperandObject], this.FirstOperandProperty, this.conditionType);
                if (newConditionObjectWrapper != null)
                {
                    ((Condition)ClipboardContext.Instance.Cache[this]).SetConditionValuesForNewCondition(newConditionObjectWrapper);
                }
            }
        }

        private bool CanCreateNewCondition()
        {
            if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Area) == true
                || ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Floor) == true)
            {
                uint? gcuCount = Project.Fetch().GetDomains().First().GCUCount;
                uint numberOfGCUs = 0;
                if (gcuCount > numberOfGCUs)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method updates the Condiotion's First Operand Object, Second Operand, First Operand Property and dependency list.
        /// it is important to note that ConditionObjectWrapper Changed Event handler is called from here.
        /// </summary>
        /// <param name="conditionObjectWrapper">Condition Object wrapper to identify the condition to be evaluated.</param>
        private void SetConditionValuesForNewCondition(ConditionObjectWrapper conditionObjectWrapper)
        {
            // The second term is captured before the first operand changes, so it can be mapped to
            // its counterpart in the pasted objects.
            DomainObjectBase secondOperand = this.secondTermDomainObject;
            this.FirstOperandObject = conditionObjectWrapper.ConditionObject;

            // Store the wrapper, to avoid issues after reopening the file.
            this.conditionObjectWrapper = conditionObjectWrapper;
            this.OnPropertyChanged(ConditionObjectWrapper_Name);

            if (secondOperand != null)
            {
                // A copied second object is swapped for its copy. Otherwise a scene is matched by
                // number in the scene controller of the new first operand, which is read as an
                // Area.
                if (ClipboardContext.Instance.Cache.ContainsKey(secondOperand))
                {
                    this.UpdateSecondOperand(((ProjectDomainObjectBase)ClipboardContext.Instance.Cache[secondOperand]).Id);
                }
                else if (secondOperand is Scene)
                {
                    Scene oldScene = (Scene)secondOperand;
                    var newScene = ((Area)this.FirstOperandObject).SceneController.ObservableScenes.FirstOrDefault(a => a.Number == oldScene.Number);
                    if (newScene != null)
                    {
                        uint newSceneId = newScene.Id;
                        this.UpdateSecondOperand(newSceneId);
                    }
                }
            }
        }
    }
}
