/*
 * Holds the property-change logic of a switched load, its processor routing and its child-list
 * handling. SetPropertyInternal is the single entry for named property edits: it pre-validates,
 * applies the value, returns the previous value, and for many names also pushes the value into
 * every child fixture or refreshes linked drawings and controller state. The emergency-status
 * helper and SetController keep the load's controller link consistent.
 * CompileProcessorsToTransferTo records which processors receive the load at compile time. The
 * assign, unassign, list-changed and add-child overrides keep group associations, fixture
 * assignments, emergency status and graphics in step as children change.
 */
using System;
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable,
        IDomainObject, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging,
        IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IAssociationObject<IZonable, Zone>,
        IAssociationObject<IZonable, ZonableControllerBase>, IDaylightable, IAssociationObject<IDaylightable, GainGroup>,
        IAssignableObject, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
    {
        /// <summary>
        /// Compared with a control station's DeviceClassType in CompileProcessorsToTransferTo to
        /// decide whether a zone control UI's processors may carry this load.
        /// </summary>
        private const int ProcessorDeviceClassType = 0x0B060101;

        /// <summary>
        /// Applies one named property change and returns the value held before it. Cases that find
        /// the value unchanged exit early but still return the captured old value. Names not listed
        /// here fall through to the base implementation.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs for every property name, including those handled by the base, before anything
            // is read or written, so a rule failure leaves the object untouched.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                    case "Gain":
                        oldValue = this.Gain;
                        // Gain lives on DaylightValueObject rather than on a field here. Convert
                        // accepts any convertible input, so the string "42" stores 42, while a
                        // negative or too-large value throws OverflowException.
                        this.DaylightValueObject.Gain = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);
                        break;
                    case "AbsoluteMinimumLevel":
                        oldValue = AbsoluteMinimumLevel;
                        // A direct unboxing cast: the value must be a boxed byte. A boxed int such
                        // as 5 throws InvalidCastException, unlike the Convert-based cases.
                        AbsoluteMinimumLevel = (byte)propertyValue;
                        break;

                    case "BurnInTime":
                        oldValue = BurnInTime;
                        BurnInTime = (byte)propertyValue;
                        break;
                    case "ElectronicBypassLevel":
                        oldValue = ElectronicBypassLevel;
                        byte electronicBypassValue = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        // Compares against the backing field so that an unchanged level raises no
                        // notification and leaves the object clean.
                        if (electronicBypassLevel == electronicBypassValue)
                        {
                            break;
                        }
                        electronicBypassLevel = electronicBypassValue;
                        RaisePropertyChangeAndMarkDirty("ElectronicBypassLevel");
                        break;

                    case "HighEnd":
                        oldValue = HighEnd;
                        // The new value is converted twice, once for the comparison and once for
                        // the store; both use the invariant culture, so they give the same number.
                        if (HighEnd != Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture))
                        {
                            highEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                            RaisePropertyChangeAndMarkDirty("HighEnd");

                            // For colour-temperature loads the emergency and nightlight preset
                            // levels must not exceed the high end. For example, an emergency level
                            // of 4000 with HighEnd set to 3500 is lowered to 3500. The emergency
                            // preset is read without a null check, so it must exist whenever the
                            // mode type is an emergency type.
                            if (LoadType.IsColorTempLoad())
                            {
                                if (this.EmergencyModeType.IsEmergencyModeType() && EmergencyModePresetAssignment.LevelParameter.ParameterValue > highEnd)
                                {
                                    EmergencyModePresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, highEnd);
                                }
                                if (NightlightPresetAssignment != null && NightlightPresetAssignment.LevelParameter.ParameterValue > highEnd)
                                {
                                    NightlightPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, highEnd);
                                    // Only the nightlight clamp raises a separate notification,
                                    // because NightlightLevel is surfaced as a property of its
                                    // own.
                                    OnPropertyChanged("NightlightLevel");
                                }
                            }
                        }
                        break;

                    case "InrushDelay":
                        oldValue = InrushDelay;
                        InrushDelay = (byte)propertyValue;
                        break;

                    case "LampRunHoursThreshold":
                        oldValue = LampRunHoursThreshold;
                        LampRunHoursThreshold = (ushort)propertyValue;
                        break;

                    case "LowEnd":
                        oldValue = LowEnd;
                        if (LowEnd != Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture))
                        {
                            lowEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                            RaisePropertyChangeAndMarkDirty("LowEnd");
                            // Mirror of the HighEnd clamp: preset levels below the new low end are
                            // raised to it. For example, a nightlight level of 2700 with LowEnd
                            // set to 3000 becomes 3000.
                            if (LoadType.IsColorTempLoad())
                            {
                                if (this.EmergencyModeType.IsEmergencyModeType() && EmergencyModePresetAssignment.LevelParameter.ParameterValue < lowEnd)
                                {
                                    EmergencyModePresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, lowEnd);
                                }
                                if (NightlightPresetAssignment != null && NightlightPresetAssignment.LevelParameter.ParameterValue < lowEnd)
                                {
                                    NightlightPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, lowEnd);
                                    OnPropertyChanged("NightlightLevel");
                                }
                            }
                        }
                        break;

                    case "ManualOverrideLevel":
                        oldValue = ManualOverrideLevel;
                        byte manualOverrideValue = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        if (manualOverrideLevel != manualOverrideValue)
                        {
                            manualOverrideLevel = manualOverrideValue;
                            RaisePropertyChangeAndMarkDirty("ManualOverrideLevel");
                        }
                        break;

                    case "AbsoluteMaximumLevel":
                        oldValue = AbsoluteMaximumLevel;
                        AbsoluteMaximumLevel = (byte)propertyValue;
                        break;

                    case "EmergencyModeType":
                        oldValue = this.EmergencyModeType;
                        EmergencyModeType emergencyModeType = (EmergencyModeType)propertyValue;
                        bool setEmergeny = false;
                        // Chooses whether the new mode may be applied. For load types that support
                        // emergency only with an emergency controller, a non-emergency mode is
                        // always accepted and an emergency mode needs CanSetAsEmergency. For other
                        // load types, any mode, including a non-emergency one, needs
                        // IsEmergencyModeSupported.
                        if (LoadType.SupportsEmergencyOnlyWithEmergencyController())
                        {
                            setEmergeny = emergencyModeType.IsEmergencyModeType() ? this.CanSetAsEmergency : true;
                        }
                        else
                        {
                            setEmergeny = this.IsEmergencyModeSupported;
                        }

                        // When the change is refused, nothing is written but the old value is
                        // still returned. When it is accepted, the controller's status is synced
                        // before the load interface is refreshed.
                        if (setEmergeny)
                        {
                            this.EmergencyModeType = emergencyModeType;
                            SetControllerEmergencyStatus();
                            UpdateLoadInterface();
                        }

                        // Looks for an emergency-fixture link on this load and walks from its
                        // connection owner to the owning enclosure. Any missing link, owner or
                        // parent yields null and skips the refresh. This runs whether or not the
                        // mode was actually applied.
                        var connectionOwner = this.GetLinksAssignedTo()?.FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.AWNEmergencyFixture)?.ConnectionOwner;
                        Enclosure enclosure = (connectionOwner as EnclosureDevice)?.BelridorParent as Enclosure;
                        if (enclosure != null)
                        {
                            enclosure.RefreshGraphicalDataIfRequired("HasAWNEmergencyFixture");
                        }
                        break;
                    case "IsNightLight":
                        oldValue = IsNightLight;
                        IsNightLight = (bool)propertyValue;
                        break;
                    case "ProgrammedOffLevel":
                        oldValue = ProgrammedOffLevel;
                        ProgrammedOffLevel = (byte)propertyValue;
                        break;

                    case "ControllableOutputNumber":
                        oldValue = ControllableOutputNumber;
                        // The comparison goes through Convert.ToString, but the store uses a
                        // direct cast, so the incoming value must be a string or null.
                        if (Convert.ToString(propertyValue) != controllableOutputNumber)
                        {
                            controllableOutputNumber = (string)propertyValue;
                            RaisePropertyChangeAndMarkDirty("ControllableOutputNumber");
                        }
                        break;

                    case "Feed":
                        oldValue = Feed;
                        if (Convert.ToString(propertyValue) != feed)
                        {
                            // Once the feed changes, the load interface and the selected feed are
                            // recomputed, after the change notification has been raised.
                            feed = (string)propertyValue;
                            RaisePropertyChangeAndMarkDirty("Feed");
                            UpdateLoadInterface();
                            UpdateSelectedFeed();
                        }
                        break;
                    case "AFCI":
                        // The old value is read from the field. The bool cast requires a boxed
                        // bool.
                        oldValue = afci;
                        if (afci != (bool)propertyValue)
                        {
                            afci = (bool)propertyValue;
                            RaisePropertyChangeAndMarkDirty("AFCI");
                        }
                        break;
                    case "BallastInterface":
                        oldValue = ballastInterface;
                        ModelInfo modelInfo = (ModelInfo)propertyValue;
                        // oldValue is typed object, so this compares references: only the same
                        // ModelInfo instance counts as unchanged.
                        if (oldValue == modelInfo)
                        {
                            break;
                        }

                        // Captured before the field is overwritten, so it reflects whether the
                        // load was linked on entry.
                        var shouldBreakDownLink = IsAssignedToLink;
                        ballastInterface = modelInfo;
                        // Only the first matching branch runs. A power booster on the controller
                        // takes precedence over link teardown. Clearing the interface on a
                        // controlled load only re-announces LoadType. Any other change on a
                        // controlled load re-raises the smart load type.
                        if (BallastInterface != null && SwitchLegControllerAssignedTo?.PowerBoosterModelInfo != null)
                        {
                            SwitchLegControllerAssignedTo.RemoveAssociatedPowerBoosterChain();
                            RaiseSmartLoadType();
                        }
                        else if (BallastInterface != null && shouldBreakDownLink)
                        {
                            UpdateSwitchLegLinks(false);
                        }
                        else if (ZonableControllerAssignedTo != null && ballastInterface == null)
                        {
                            OnPropertyChanged("LoadType");
                        }
                        else if (ZonableControllerAssignedTo != null)
                        {
                            RaiseSmartLoadType();
                        }

                        // Every associated group that has a drawing is redrawn before the
                        // BallastInterface notification is raised.
                        foreach (SwitchLegGroup groupWithGraphic in this.GetAssociatedSwitchLegGroups().Where(swl => swl.GetAssignedGraphicalObject() != null))
                        {
                            groupWithGraphic.GetAssignedGraphicalObject().UpdateGraphicalData(true);
                        }

                        RaisePropertyChangeAndMarkDirty("BallastInterface");
                        break;


                    case "Name":
                        //Update the GraphicalSwitchLegGroup in the GDTreeview and GDCanvas when Load is renamed.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        // Both operands are typed object, so this is a reference comparison, and
                        // the redraws run unless the same instance is passed back.
                        if (oldValue != propertyValue)
                        {
                            foreach (SwitchLegGroup switchLegGroup in GetAssociatedSwitchLegGroups())
                            {
                                if (switchLegGroup.GetAssignedGraphicalObject() != null)
                                {
                                    (switchLegGroup.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup).UpdateGraphicalData(true);
                                }
                            }
                            // Collects the drawings of every receptacle device behind every
                            // fixture assignment. Distinct redraws a shared drawing once, and
                            // devices without a drawing are skipped.
                            GetFixtureAssignments()
                                .SelectMany(fa => fa.GetAssociatedReceptacleDevices().Select(
                                     device => device.DefaultAssignedGraphicalObject
                                ))
                                .Distinct().ForEach(csGDO => { csGDO?.UpdateGraphicalData(true); });
                        }
                        break;


                    case "Voltage":
                        {
                            // Precondition: at least one child fixture assignment must exist,
                            // because the old value comes from index 0. Only that first fixture is
                            // compared; if it already holds the value, none of the fixtures are
                            // touched.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.Voltage;
                            VoltageTypes voltage = (VoltageTypes)propertyValue;
                            // Equals on the boxed enum compares by value, so an identical voltage
                            // exits without suspending validation.
                            if (oldValue.Equals(voltage))
                            {
                                break;
                            }

                            // Validation is suspended while each fixture is updated, so rules do
                            // not fire against a half-updated set of fixtures. Disposing the scope
                            // at the end of the block resumes validation.
                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.Voltage = voltage;
                                }
                            }
                        }
                        break;

                    case "PhaseControl":
                        {
                            // Same pattern as Voltage: the first fixture supplies the old value
                            // and the comparison, and all fixtures receive the new value with
                            // validation suspended.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.PhaseControl;
                            PhaseControl phaseControl = (PhaseControl)propertyValue;
                            if (oldValue.Equals(phaseControl))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.PhaseControl = phaseControl;
                                }
                            }
                        }
                        break;

                    case "VoltageCompensationAlgorithm":
                        {
                            // Same pattern as Voltage, for a boolean. The value must be a boxed
                            // bool.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.VoltageCompensationAlgorithm;
                            bool voltageCompensationAlgorithm = (bool)propertyValue;
                            if (oldValue.Equals(voltageCompensationAlgorithm))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.VoltageCompensationAlgorithm = voltageCompensationAlgorithm;
                                }
                            }
                        }
                        break;

                    case "SoftStart":
                        {
                            // Same first-fixture comparison and fan-out as Voltage.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.SoftStart;
                            bool softStart = (bool)propertyValue;
                            if (oldValue.Equals(softStart))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.SoftStart = softStart;
                                }
                            }
                        }
                        break;

                    case "Slushing":
                        {
                            // Same first-fixture comparison and fan-out as Voltage.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.Slushing;
                            Slushing slushing = (Slushing)propertyValue;
                            if (oldValue.Equals(slushing))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.Slushing = slushing;
                                }
                            }
                        }
                        break;

                    case "SoftwarePll":
                        {
                            // Same first-fixture comparison and fan-out as Voltage.
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.SoftwarePll;
                            SoftwarePll softwarePll = (SoftwarePll)propertyValue;
                            if (oldValue.Equals(softwarePll))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.SoftwarePll = softwarePll;
                                }
                            }
                        }
                        break;

                    case "JogTime":
                        {
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.JogTime;
                            // The value must be a boxed byte. It is compared with the first
                            // fixture and then written to all fixtures, as for Voltage.
                            byte jogTime = (byte)propertyValue;
                            if (oldValue.Equals(jogTime))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.JogTime = jogTime;
                                }
                            }
                        }
                        break;

                    case "TimeToOff":
                        {
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.TimeToOff;
                            // The value must be a boxed byte. Same fan-out as JogTime.
                            byte timeToOff = (byte)propertyValue;
                            if (oldValue.Equals(timeToOff))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.TimeToOff = timeToOff;
                                }
                            }
                        }
                        break;

                    case "InterlockDelay":
                        {
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.InterlockDelay;
                            // Same first-fixture comparison and fan-out as Voltage.
                            InterlockDelay interlockDelay = (InterlockDelay)propertyValue;
                            if (oldValue.Equals(interlockDelay))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.InterlockDelay = interlockDelay;
                                }
                            }
                        }
                        break;

                    case "JogToLatchTime":
                        {
                            oldValue = ChildFixtureAssignments[0].AssignedFixture.JogToLatchTime;
                            // Same first-fixture comparison and fan-out as Voltage.
                            JogToLatchTime jogToLatchTime = (JogToLatchTime)propertyValue;
                            if (oldValue.Equals(jogToLatchTime))
                            {
                                break;
                            }

                            using (IDisposable businessRuleManagementScope = BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                                {
                                    fixtureAssignment.AssignedFixture.JogToLatchTime = jogToLatchTime;
                                }
                            }
                        }
                        break;

                    case ObjectActivationStatePropertyName: // enum type, no parsing required.
                        oldValue = ObjectActivationState;
                        var activationState = (ObjectActivationState)propertyValue;
                        // Compared through the property but stored to the backing field, so only a
                        // real change raises the notification.
                        if (ObjectActivationState != activationState)
                        {
                            objectActivationState = activationState;
                            RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                        }
                        break;
                    case "DaylightingDesignType":
                        {
                            oldValue = DaylightingDesignType;
                            DaylightingDesignType daylightingDesignType = (DaylightingDesignType)propertyValue;
                            if (DaylightingDesignType == daylightingDesignType)
                            {
                                break;
                            }

                            // Like Gain, this value is held on DaylightValueObject. Only a real
                            // change reaches the store and the notification.
                            this.DaylightValueObject.DaylightingDesignType = daylightingDesignType;
                            RaisePropertyChangeAndMarkDirty("DaylightingDesignType");
                        }
                        break;

                    default:
                        // Unlisted names, including Name-like base properties, are handled by the
                        // base class, which supplies the old value.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
            }

            return oldValue;
        }

        /// <summary>
        /// Pushes this load's emergency state to its controller when the two disagree. It is called
        /// after EmergencyModeType changes.
        /// </summary>
        private void SetControllerEmergencyStatus()
        {
            // When ELCDs are available and the project preference allows them, controller status
            // is not adjusted here. The explicit == true also treats a null preference as not
            // allowed.
            if (ELCDCalculator.AreELCDsAvailable() && Project.Fetch().AreELCDsAllowedInProjectPreference == true)
            {
                return;
            }

            // No sync happens for linked loads, for loads without a controller whose parent is a
            // DomainDeviceBase, or for controllers whose model is a ClearConnect type X device.
            // Past this guard, emergencyModeController is the parent device.
            if (this.IsAssignedToLink || ZonableControllerAssignedTo?.BelridorParent is not DomainDeviceBase emergencyModeController || emergencyModeController.ModelInfo.IsClearConnectTypeXDevice())
            {
                return;
            }
            var isLoadEmergency = this.EmergencyModeType.IsEmergencyModeType();

            // if endaya/eclipse/mc link isn't assigned to link, i.e. is on the canvas
            // and when switchleg is normal controlled from an emergency controller that supports both, set status to false
            // e.g. switched, hi lo, hand raised, etc
            var shouldBeEmergency = emergencyModeController.ModelInfo.CanControlNormalLoadsWithInterfaceWhenEmergency() ? !emergencyModeController.IsEmergencyController && isLoadEmergency : emergencyModeController.IsEmergencyController != isLoadEmergency;
            // For controllers able to drive normal loads while in emergency, an update happens
            // only when a non-emergency controller gains an emergency load. For other controllers,
            // any mismatch updates: an emergency controller with a normal load is told false.
            if (shouldBeEmergency)
            {
                emergencyModeController.SetEmergencyStatusOnConnectedLoadStatusChange(isLoadEmergency);
            }
        }

        /// <summary>
        /// Stores the controller ID together with the fetch function that will resolve it. Only
        /// EmitterController uses the emitter fetch; every other type uses the switch-leg
        /// controller fetch.
        /// </summary>
        private void SetController(uint controllerID, ObjectType controllerType)
        {
            if (controllerType == ObjectType.EmitterController)
            {
                associatedController = new ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase>(controllerID, EmitterController.Fetch);
            }
            else
            {
                associatedController = new ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase>(controllerID, SwitchLegController.Fetch);
            }
        }

        /// <summary>
        /// Registers this load with the processors it must be transferred to, choosing a master.
        /// The first applicable source wins. If none yields processors, only the ID is registered.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            bool hasProcessors = false;
            if (this.LoadType == LoadType.ServiceOutlet)
            {
                // Service Control must always be on Master processor
                ProcessorSystem parentProcessorSystem = (ProcessorSystem)this.GetAncestorObject(ObjectType.ProcessorSystem);
                // Every processor of the ancestor system receives the load and the first is the
                // master. For example, processors [7, 9] give master 7. Without an ancestor system
                // or processors, the fallback registration is used.
                if (parentProcessorSystem != null && parentProcessorSystem.ObservableAssignedProcessors.Count > 0)
                {
                    var processorIds = parentProcessorSystem.ObservableAssignedProcessors.Select(p => p.Id).ToList();
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorIds, processorIds[0]);
                    hasProcessors = true;
                }
            }
            else
            {
                // This local has the same name as the controller field set in SetController and
                // hides it within this block.
                ZonableControllerBase associatedController = GetAssociatedZonableControllerForProcessor();
                if (associatedController != null)
                {
                    var processorIds = associatedController.ProcessorsToTransferToIds;
                    var masterProcessorId = associatedController.MasterProcessorId;
                    // A controller counts only when it lists at least one processor and has a
                    // master ID.
                    if (processorIds.Count > 0 && masterProcessorId.HasValue)
                    {
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
                        hasProcessors = true;
                    }
                }
                else if (AssociatedZone != null && AssociatedZone.GetAllAssignedZoneControlUIs().Count > 0)
                {
                    // With no controller, only the zone's first zone control UI is considered, and
                    // only when its control station has the matching device class type.
                    var zoneControlUi = AssociatedZone.GetAllAssignedZoneControlUIs().First();
                    var controlStation = zoneControlUi.ParentControlStationDevice;
                    if (controlStation != null && (int)controlStation.DeviceClassType == ProcessorDeviceClassType)
                    {
                        var processorIds = zoneControlUi.ProcessorsToTransferToIds;
                        var masterProcessorId = zoneControlUi.MasterProcessorId;
                        if (processorIds.Count > 0 && masterProcessorId.HasValue)
                        {
                            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
                            hasProcessors = true;
                        }
                    }
                }
            }
            if (!hasProcessors)
            {
                // Fallback registration with the ID alone, reached when no branch found
                // processors.
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Accepts only group-to-load association objects; any other child type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
            {
                var newAssociation = (SwitchLegGroupSwitchLegAssociation)child;
                AssignedSwitchLegGroupSwitchLegAssociations.AddItem(newAssociation);
                // For integrated-control loads, the delete delegate is registered again after each
                // association change.
                if (IsIntegratedControlSwitchleg)
                {
                    RegisterDeleteDelegateForAutoAssociatedDevice();
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotAssignItemToClass, typeof(SwitchLeg).ToString());
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
            {
                var switchLegAssociation = (SwitchLegGroupSwitchLegAssociation)child;
                // The association is removed from the list before it is deleted, so the list never
                // holds a deleted association.
                AssignedSwitchLegGroupSwitchLegAssociations.RemoveItem(switchLegAssociation);
                switchLegAssociation.Delete();
                if (IsIntegratedControlSwitchleg)
                {
                    RegisterDeleteDelegateForAutoAssociatedDevice();
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CannotAssignItemToClass, typeof(SwitchLeg).ToString());
            }
        }

        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName,
            BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            // The base handling runs first. The rest reacts only to unsuppressed changes of the
            // fixture assignment list while at least one fixture remains.
            base.OnBelridorListChanged(sender, listName, belridorListChangedType, index, objectAffected);

            if (!SuppressListChangedEvent && listName == "ChildFixtureAssignments")
            {
                if (this.GetFixtureAssignments().Any() == true)
                {
                    if (!ClipboardContext.Instance.IsPasteInProgress)
                    {
                        // The controller owner's reference note is refreshed only outside a paste
                        // and only when every fixture assignment has at least one receptacle
                        // device.
                        if (ChildFixtureAssignments.All(fa => fa.GetAssociatedReceptacleDevices().Any()))
                        {
                            if (SwitchLegControllerAssignedTo?.ConnectionOwner != null)
                            {
                                var switchLegControllerConnectionOwnerGD = SwitchLegControllerAssignedTo.ConnectionOwner.GetAssignedGraphicalObject();
                                if (switchLegControllerConnectionOwnerGD != null)
                                {
                                    switchLegControllerConnectionOwnerGD.AddOrRemoveReferenceNote();
                                }
                            }

                        }
                    }
                    // objectAffected must be a FixtureAssignment whose ParentList is a
                    // FixtureAssignmentList; the casts throw otherwise.
                    var fixtureAssignment = (FixtureAssignment)objectAffected;

                    // Per-fixture work is skipped while the whole list is being cleared.
                    if (!((FixtureAssignmentList)fixtureAssignment.ParentList).IsDeletingAll)
                    {
                        fixtureAssignment.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().ForEach(gfa =>
                        {
                            gfa.UpdateEmergencyStatus();
                        });
                        // Graphical emergency markers are updated before the load's emergency mode
                        // type is reset, and the ELCD drawing is updated only when an ELCD model
                        // is set.
                        ResetEmergencyModeType();

                        if (ELCDModelInfo != null)
                        {
                            UpdateDefaultGraphicalObjectELCD(fixtureAssignment.GetAssignedGraphicalObjects(), false, false);
                        }
                    }
                }
            }
        }

        public ReadOnlyCollection<FixtureAssignment> GetFixtureAssignments()
        {
            // Returns the read-only contents of the child list, so callers cannot add or remove
            // fixtures through it.
            return ChildFixtureAssignments.GetContents();
        }

        public BelridorObservableReadOnlyCollection<FixtureAssignment> ObservableFixtureAssignments => ChildFixtureAssignments.GetObservableContents();

        /// <summary>
        /// Adds a new FixtureAssignment to the Switchleg and returns the new FixtureAssignment.
        /// </summary>
        public FixtureAssignment AddNewFixtureAssignment()
        {
            // Goes through the add-child command rather than calling AddNewChildInternal directly.
            // The command result must be this SwitchLeg.
            SwitchLeg modifiedSwitchLeg = (SwitchLeg)((ICommand)new AddNewChildCommand(this, ObjectType.FixtureAssignment)).Execute();
            // Relies on the new assignment being appended last in the child list.
            return modifiedSwitchLeg.ChildFixtureAssignments[modifiedSwitchLeg.ChildFixtureAssignments.Count - 1];
        }

        /// <summary>
        /// Creates a fixture assignment; any other child type throws.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            if (childObjectType == ObjectType.FixtureAssignment)
            {
                // The null argument is passed straight to the internal creator.
                var fixtureAssignment = AddNewFixtureAssignmentInternal(null);
                // The area is asked to add a drawing only once the load holds more than one
                // fixture, so the first fixture gets no drawing from here. This path requires an
                // Area ancestor.
                if (GetFixtureAssignments().Count > 1)
                {
                    (this.GetAncestorObject(ObjectType.Area) as Area).AddGraphicalItemIfRequired(fixtureAssignment);
                }
                return fixtureAssignment;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddObjectToChildList, typeof(SwitchLeg).ToString());
        }
    }
}
