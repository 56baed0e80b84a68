/*
 * Models one control on a keypad, dimmer, enclosure or processor device that drives a single
 * assigned zone: it holds fade, preset, raise/lower and indicator settings, checks changes against
 * business rules, and reads itself from or writes itself to the project database. New objects take
 * their starting values from a ZoneControlUIInfo and then from user preferences, while database
 * rows go through FetchInternal, which checks the delete list and the cache before building the
 * subclass named by the ObjectType column. Zone assignment starts on the Zone side (AssignZone
 * only forwards to it), and this class hands the association its get, set, unassign and load
 * callbacks. SetAssignedZone does the rewiring: it moves the zone's switch legs onto the device's
 * link or onto its switch leg controller. PropertyChanged handlers on those switch legs, kept in
 * step by AddEventHandlers and RemoveEventHandlers, re-route or unassign legs when they are
 * deleted, change controller or change load type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The Zone Control UI class
    /// </summary>
    public class ZoneControlUI : ProjectDomainObjectBase, IComponent, IAssociationObject<ZoneControlUI, Zone>, IConnection
    {
        // default values
        public const int ON_LEVELVALUE = 100;
        public const int HIGH_LEVELVALUE = 100;
        public const int HOLD_FADEVALUE = 40;
        public const byte UnaffectedPresetLevel = 11;

        #region Private Attributes
        /// <summary>
        /// These initial values only survive on objects built by the parameterless constructor
        /// until InitializeFromDatabase overwrites them; the info constructor replaces most of them
        /// from ZoneControlUIInfo and then from user preferences.
        /// </summary>
        private ushort doubleTapFadeTimeOrRateValue = 2; // fade time or rate value of 2
        private FadeType doubleTapFadeType;
        private byte localButtonDoubleTapPresetLevel = 0xFF; // 255
        private byte localButtonPresetLevel = 128; // Local button preset level default to 128
        private byte longFadeToOffPrefadeTime = 0xFF;
        private ushort longFadeToOffTimeOrRateValue = 40;
        private ushort pressFadeOffTimeOrRateValue = 11; // fade time or rate value of 11
        /// <summary>
        /// Not set by either constructor, so a new control starts as not spare; only the database
        /// row or the IsSpare setter changes it.
        /// </summary>
        private bool isSpare;
        private bool isRemoteZone;
        private byte zoneOnIndicatorIntensity = 0xFF;
        private byte zoneOffIndicatorIntensity = 0xFF;
        private ushort pressFadeOnTimeOrRateValue = 3; //fade time or rate of 3 seconds -> local btn press on fade time        
        private FadeType longFadeToOffType;
        private FadeType pressFadeOffType;
        private FadeType pressFadeOnType;
        private ushort raiseLowerRate = 12; // default for colorlight is 12
        private bool saveAlways = true; //Default value of SaveAlways as true
        /// <summary>
        /// Cache filled on first read of AssociatedSwitchLegController; it stays null until a
        /// matching controller is found on the parent device.
        /// </summary>
        private SwitchLegController associatedSwitchLegController;
        /// <summary>
        /// Cache filled on first read of AssociatedRemoteSwitchLegController, and only while
        /// IsRemoteZone is true.
        /// </summary>
        private RemoteSwitchLegController associatedRemoteSwitchLegController;
        /// <summary>
        /// Set directly by the info constructor; objects loaded from the database leave it null and
        /// the ZoneControlUIInfo getter resolves it later by controlNumber.
        /// </summary>
        private ZoneControlUIInfo zoneControlUIInfo;
        /// <summary>
        /// Null means the control has never had a zone; once created, the wrapper is kept and only
        /// its Value changes, so an unassigned control can hold a wrapper whose Value is null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Zone> assignedZone;
        /// <summary>
        /// Read only by the lazy lookup in the ZoneControlUIInfo getter; it comes from the
        /// ControlNumber column or from SetControlNumberForDMX.
        /// </summary>
        private ushort controlNumber;
        /// <summary>
        /// Shared by every instance and built on the first read of AvailableZoneControlUITypes.
        /// </summary>
        private static List<ObjectType> zoneControlUITypes;
        #endregion

        /// <summary>
        /// Runs once before the type is first used and registers the rules that PreValidate in
        /// SetPropertyInternal checks: the zone-assignment rules tied to AssignItemCommand, the
        /// remote-only and remote-zone restrictions, checks on PressFadeOffTimeOrRateValue and
        /// PressFadeOnTimeOrRateValue, and a 0 to 90 range on both indicator intensities. The
        /// property names are plain strings and must match the names SetPropertyInternal switches
        /// on for a rule to be applied.
        /// </summary>
        static ZoneControlUI()
        {
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(ZoneControlUI), typeof(AssignItemCommand), I18NStringKey.MULTISWLZonesCannotBeAssignedToZCUI);
            RemoteOnlyAssignedZones.Create(typeof(ZoneControlUI), I18NStringKey.ZCUIsWithRemoteSwitchLegContollerCanbeAssignedToOnlyLocalRemote);
            RemoteZoneCannotBeSetForDevicesThatCannotSupportIt.Create(typeof(ZoneControlUI), "IsRemoteZone", I18NStringKey.RemoteZone_Disableprogramaccessisenabled);
            AssignmentCommandParameterValueRules.Create(typeof(ZoneControlUI), "PressFadeOffTimeOrRateValue", I18NStringKey.FadeOffTimeOrRateOfZCUIAssignedtoPico);
            AssignmentCommandParameterValueRules.Create(typeof(ZoneControlUI), "PressFadeOnTimeOrRateValue", I18NStringKey.FadeOffTimeOrRateOfZCUIAssignedtoPico);
            RangeValidationOfDeviceIntensityLevel.Create(typeof(ZoneControlUI), "ZoneOnIndicatorIntensity", I18NStringKey.Validation_ActiveRingLevel, 0, 90);
            RangeValidationOfDeviceIntensityLevel.Create(typeof(ZoneControlUI), "ZoneOffIndicatorIntensity", I18NStringKey.Validation_ActiveRingLevel, 0, 90);
        }

        #region constructors
        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ZoneControlUI() : base()
        {
            // Used by FetchZoneControlUI for rows read from the database; no info is passed, so
            // the ZoneControlUIInfo getter later finds it in the parent's model info by
            // controlNumber.
            this.ObjectType = ObjectType.ZoneControlUI;
        }


        /// <summary>
        /// Protected constructor for a new object for the given object type
        /// </summary>
        /// <param name="name">The name to assign the created object</param>
        /// <param name="zoneControlUIInfo">The static Zone Control UI Info properties for the created object</param>
        /// <param name="belridorParent">The belridor parent for the created object</param>
        /// <param name="objectType">The object type for the created objects</param>
        protected ZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo,
            DomainDeviceBase belridorParent,
            ObjectType objectType) : base(objectType, name, belridorParent)
        {
            // The info is required because every fade, preset and association default below is
            // copied from it.
            if (zoneControlUIInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Arg_Null_Default);
            }

            // The info values are copied first; SetPropertiesFromPreference at the end overwrites
            // some of them, so a user preference wins wherever one is stored.
            this.zoneControlUIInfo = zoneControlUIInfo;

            doubleTapFadeType = this.zoneControlUIInfo.DoubleTapFadeType;
            longFadeToOffType = this.zoneControlUIInfo.LongFadeToOffType;
            pressFadeOffType = this.zoneControlUIInfo.PressFadeOffType;
            pressFadeOnType = this.zoneControlUIInfo.PressFadeOnType;
            localButtonDoubleTapPresetLevel = this.zoneControlUIInfo.LocalButtonDoubleTapPresetLevel;
            localButtonPresetLevel = this.zoneControlUIInfo.LocalButtonPresetLevel;
            longFadeToOffPrefadeTime = this.zoneControlUIInfo.LongFadeToOffPrefadeTime;
            doubleTapFadeTimeOrRateValue = this.zoneControlUIInfo.DoubleTapFadeTimeOrRateValue;
            longFadeToOffTimeOrRateValue = this.zoneControlUIInfo.LongFadeToOffTimeOrRateValue;
            pressFadeOffTimeOrRateValue = this.zoneControlUIInfo.PressFadeOffTimeOrRateValue;
            pressFadeOnTimeOrRateValue = this.zoneControlUIInfo.PressFadeOnTimeOrRateValue;
            raiseLowerRate = this.zoneControlUIInfo.RaiseLowerRate;
            this.saveAlways = this.zoneControlUIInfo.SaveAlways;
            // A Remote association type starts the control as a remote zone, which decides whether
            // AssociatedRemoteSwitchLegController is looked up and whether switch legs are rewired
            // when a zone is assigned.
            if (this.zoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType == ZoneControlUISwitchLegControllerAssociationTypes.Remote)
            {
                this.isRemoteZone = true;
            }
            else
            {
                this.isRemoteZone = false;
            }
            // Must stay last so preferences override the info defaults; it reads BelridorParent,
            // which the base constructor has already set.
            SetPropertiesFromPreference();
        }

        /// <summary>
        /// Protected constructor for a new object
        /// </summary>
        /// <param name="name">The name to assign the created object</param>
        /// <param name="zoneControlUIInfo">The static Zone Control UI Info properties for the created object</param>
        /// <param name="belridorParent">The belridor parent for the created object</param>
        private ZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo,
            DomainDeviceBase belridorParent) : this(name, zoneControlUIInfo, belridorParent, ObjectType.ZoneControlUI)
        {
        }
        #endregion

        /// <summary>
        /// Gets the zone the Zone Control Unit is assigned.
        /// Null, if unassigned.
        /// </summary>
        public Zone AssignedZone
        {
            get
            {
                // Reading Value on a wrapper built from a database id can fetch the zone through
                // Zone.Fetch at this point; a control that never had a zone returns null without
                // any lookup.
                return this.assignedZone != null ? assignedZone.Value : null;
            }
            private set
            {
                // Reusing the existing wrapper swaps the lazy id for the object itself; only the
                // first assignment on a fresh object creates a wrapper around the given zone,
                // which may be null.
                if (this.assignedZone != null)
                {
                    this.assignedZone.Value = value;
                }
                else
                {
                    this.assignedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(value);
                }
            }
        }

        /// <summary>
        /// Gets a boolean value indicating if the control unit is the one which is going to be configured for cool zone.
        /// This property currently works only for stepsaver design option. This should be generalized.
        /// </summary>
        public bool IsConfiguredOnlyForCoolZone
        {
            get
            {
                // Depends only on the static info's ComponentNumber, so the answer never changes
                // for a given control.
                return this.ZoneControlUIInfo.ComponentNumber == 41;
            }
        }

        /// <summary>
        /// Gets the associated switchleg controller
        /// </summary>
        public virtual SwitchLegController AssociatedSwitchLegController
        {
            get
            {
                #region Get Code
                // Resolved lazily by scanning the parent's ChildSwitchLegControllers for the first
                // one whose OutputNumber equals the info's AssociatedSwitchLegControllerNumber.
                // When the info has no number or nothing matches, null is returned and the scan
                // repeats on the next read. The parent must be a DomainDeviceBase or the cast
                // throws.
                if (associatedSwitchLegController == null)
                {
                    if (this.ZoneControlUIInfo.AssociatedSwitchLegControllerNumber != null)
                    {
                        foreach (SwitchLegController slc in ((DomainDeviceBase)this.BelridorParent).ChildSwitchLegControllers.GetContents())
                        {
                            if (slc.OutputNumber == this.ZoneControlUIInfo.AssociatedSwitchLegControllerNumber.Value)
                            {
                                this.associatedSwitchLegController = slc;
                                break;
                            }
                        }
                    }
                }
                return this.associatedSwitchLegController;
                #endregion
            }
        }

        /// <summary>
        /// Gets the associated Remote switchleg controller
        /// </summary>
        public RemoteSwitchLegController AssociatedRemoteSwitchLegController
        {
            get
            {
                #region Get Code

                // Looked up only while IsRemoteZone is true; once cached it is returned even if
                // IsRemoteZone later turns false.
                if (associatedRemoteSwitchLegController == null && this.IsRemoteZone)
                {
                    associatedRemoteSwitchLegController = ((DomainDeviceBase)this.BelridorParent).RemoteSwitchLegController;
                }
                return this.associatedRemoteSwitchLegController;

                #endregion
            }
        }

        /// <summary>
        /// Gets the control number.
        /// </summary>
        /// <value>The control number.</value>
        public ushort ControlNumber
        {
            get
            {
                // Reads the info, not the controlNumber field; the field only picks which info
                // entry is used when the info is resolved lazily.
                return (ushort)this.ZoneControlUIInfo.ControlNumber;
            }
        }

        /// <summary>
        /// Gets or sets the double tap fade time or rate value.
        /// </summary>
        /// <value>The double tap fade time or rate value.</value>
        public ushort DoubleTapFadeTimeOrRateValue
        {
            get
            {
                return doubleTapFadeTimeOrRateValue;
            }
            internal set
            {
                // Internal setters like this one compare first and only raise the change and mark
                // the object dirty when the value differs; they do not pass through PreValidate,
                // which only SetPropertyInternal calls.
                if (doubleTapFadeTimeOrRateValue != value)
                {
                    doubleTapFadeTimeOrRateValue = value;
                    this.RaisePropertyChangeAndMarkDirty("DoubleTapFadeTimeOrRateValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the double tap fade type.
        /// </summary>
        /// <value>The double tap fade type.</value>
        public FadeType DoubleTapFadeType
        {
            get
            {
                return doubleTapFadeType;
            }
            internal set
            {
                if (doubleTapFadeType != value)
                {
                    doubleTapFadeType = value;
                    this.RaisePropertyChangeAndMarkDirty("DoubleTapFadeType");
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the zone is spare with the control unit
        /// </summary>
        public bool IsSpare
        {
            get
            {
                return isSpare;
            }

            internal set
            {
                // Goes through the internal setter, so a copy or a SetProperty call with an
                // unchanged value raises nothing.
                if (isSpare != value)
                {
                    isSpare = value;
                    this.RaisePropertyChangeAndMarkDirty("IsSpare");
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the zone is Remote zone is with the control unit
        /// </summary>
        public bool IsRemoteZone
        {
            get
            {
                return isRemoteZone;
            }

            set
            {
                // Forwards to SetProperty by name; the IsRemoteZone case in SetPropertyInternal
                // then writes the field directly and raises the change, so the remote-zone rule
                // registered in the static constructor gets a chance to reject it.
                this.SetProperty("IsRemoteZone", value);
            }
        }

        /// <summary>
        ///  Gets a value for IsRemoteZone which can be controlled by Link/Remote spare, used for Processor calculation.
        /// </summary>
        /// <returns>Returns the default value of IsRemoteZone, added split for testability</returns>
        public virtual bool IsRemoteZone_Processor
        {
            // Virtual so a subclass or test double can report a different value; WriteProperties
            // stores both this and IsRemoteZone in separate columns.
            get { return IsRemoteZone; }
        }

        /// <summary>
        /// Gets or sets the local button double tap preset level.
        /// </summary>
        /// <value>The local button double tap preset level.</value>
        public byte LocalButtonDoubleTapPresetLevel
        {
            get
            {
                return localButtonDoubleTapPresetLevel;
            }
            internal set
            {
                if (localButtonDoubleTapPresetLevel != value)
                {
                    localButtonDoubleTapPresetLevel = value;
                    this.RaisePropertyChangeAndMarkDirty("LocalButtonDoubleTapPresetLevel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the local button preset level.
        /// </summary>
        /// <value>The local button preset level.</value>
        public byte LocalButtonPresetLevel
        {
            get
            {
                return localButtonPresetLevel;
            }

            set
            {
                // Routed through SetProperty like the other rule-checked properties;
                // OnPresetLevelValue also ends up here.
                this.SetProperty("LocalButtonPresetLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets on preset level 
        /// It does the value conversion for DB to UI.
        /// </summary>
        public int OnPresetLevelValue
        {
            get
            {
                // Converts the stored 0 to 254 byte to a percentage: the default 128 gives 128 ×
                // 100 / 254 = 50.39, rounded to 50, and 254 gives 100.
                return Convert.ToInt32(Math.Round(LocalButtonPresetLevel * 100d / 254));
            }
            set
            {
                // The reverse step truncates: 50 gives 50 × 254 / 100 = 127, 100 gives 254 and 33
                // gives 83.82, stored as 83. The value goes through LocalButtonPresetLevel's
                // setter and so through SetProperty and its rules.
                LocalButtonPresetLevel = (byte)(value * 254f / 100);
            }
        }

        /// <summary>
        /// Gets or sets the long fade to off prefade time.
        /// </summary>
        /// <value>The long fade to off prefade time.</value>
        public byte LongFadeToOffPrefadeTime
        {
            get
            {
                return longFadeToOffPrefadeTime;
            }
            set
            {
                // Routed through SetProperty, where SetPropertyInternal converts the value with
                // Convert.ToByte, so a boxed int such as 10 is accepted.
                this.SetProperty("LongFadeToOffPrefadeTime", value);
            }
        }

        /// <summary>
        /// Gets or sets the long fade to off time or rate value.
        /// </summary>
        /// <value>The long fade to off time or rate value.</value>
        public ushort LongFadeToOffTimeOrRateValue
        {
            get
            {
                return longFadeToOffTimeOrRateValue;
            }
            internal set
            {
                if (longFadeToOffTimeOrRateValue != value)
                {
                    longFadeToOffTimeOrRateValue = value;
                    this.RaisePropertyChangeAndMarkDirty("LongFadeToOffTimeOrRateValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the long fade to off type.
        /// </summary>
        /// <value>The long fade to off type.</value>
        public FadeType LongFadeToOffType
        {
            get
            {
                return longFadeToOffType;
            }
            internal set
            {
                if (longFadeToOffType != value)
                {
                    longFadeToOffType = value;
                    this.RaisePropertyChangeAndMarkDirty("LongFadeToOffType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tap fade off time or rate value.
        /// </summary>
        /// <value>The tap fade off time or rate value.</value>
        public ushort PressFadeOffTimeOrRateValue
        {
            get
            {
                return pressFadeOffTimeOrRateValue;
            }
            set
            {
                // Goes through SetProperty so the assignment-parameter rule registered for this
                // property in the static constructor runs before the field changes.
                this.SetProperty("PressFadeOffTimeOrRateValue", value);
            }
        }

        /// <summary>
        /// Gets or sets for ZoneOnIndicatorIntensity 
        /// Default Value: 0xFF
        /// Possible values 0x00 - 0xFF
        /// </summary>
        /// <value>The LED active intensity.</value>
        public byte ZoneOnIndicatorIntensity
        {
            get
            {
                return zoneOnIndicatorIntensity;
            }

            set
            {
                // Goes through SetProperty, so the 0 to 90 range rule from the static constructor
                // applies to every change made this way.
                this.SetProperty("ZoneOnIndicatorIntensity", value);
            }
        }

        /// <summary>Gets or sets ZoneOffIndicatorIntensity 
        /// Default Value: 0xFF
        /// Possible values 0x00 - 0xFF
        /// </summary>
        /// <value>The LED inactive intensity.</value>
        public byte ZoneOffIndicatorIntensity
        {
            get
            {
                return zoneOffIndicatorIntensity;
            }

            set
            {
                // Checked by the same 0 to 90 range rule as ZoneOnIndicatorIntensity.
                this.SetProperty("ZoneOffIndicatorIntensity", value);
            }
        }

        /// <summary>
        /// Gets or sets the fade type to be used when a off button for an associated checkbox will be pressed.
        /// </summary>
        public FadeType PressFadeOffType
        {
            get
            {
                return this.pressFadeOffType;
            }

            internal set
            {
                if (this.pressFadeOffType != value)
                {
                    this.pressFadeOffType = value;
                    this.RaisePropertyChangeAndMarkDirty("PressFadeOffType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tap fade on time or rate value.
        /// </summary>
        /// <value>The tap fade on time or rate value.</value>
        public ushort PressFadeOnTimeOrRateValue
        {
            get
            {
                return pressFadeOnTimeOrRateValue;
            }
            set
            {
                // Checked by the assignment-parameter rule registered for this property name.
                this.SetProperty("PressFadeOnTimeOrRateValue", value);
            }
        }

        /// <summary>
        /// Gets or sets the fade type to be used when an on button for an associated checkbox will be pressed.
        /// </summary>
        public FadeType PressFadeOnType
        {
            get
            {
                return this.pressFadeOnType;
            }

            internal set
            {
                if (this.pressFadeOnType != value)
                {
                    this.pressFadeOnType = value;
                    this.RaisePropertyChangeAndMarkDirty("PressFadeOnType");
                }
            }
        }

        /// <summary>
        /// Gets or sets (raise/ lower) rate value.
        /// max value = 100 . negative values are represented as max+1*(-x).
        /// </summary>
        public ushort RaiseLowerRate
        {
            get
            {
                return raiseLowerRate;
            }
            // Stored here as a ushort, but WriteProperties casts it to byte when saving.
            internal set
            {
                if (raiseLowerRate != value)
                {
                    raiseLowerRate = value;
                    this.RaisePropertyChangeAndMarkDirty("RaiseLowerRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets if SaveAlways or NeverSave.
        /// </summary>
        public bool SaveAlways
        {
            get
            {
                return this.saveAlways;
            }
            set
            {
                // The related preferences hold a "protected preset enabled" flag, which the
                // preference methods invert: enabled gives SaveAlways false.
                this.SetProperty("SaveAlways", value);
            }
        }

        /// <summary>
        /// Gets Zone Control UI info.
        /// </summary>
        public ZoneControlUIInfo ZoneControlUIInfo
        {
            get
            {
                #region Get
                // Objects loaded from the database resolve their info here by taking the first
                // entry in the parent's ModelInfo.ZoneControlUIInfoList whose ControlNumber equals
                // controlNumber. If none matches, null is returned and the scan repeats on every
                // read, and members that read this info, such as ControlNumber and
                // CalculateComponentNumber, get null.
                if (this.zoneControlUIInfo == null)
                {
                    foreach (ZoneControlUIInfo controlUIInfo in ((DomainDeviceBase)this.BelridorParent).ModelInfo.ZoneControlUIInfoList)
                    {
                        if (controlUIInfo.ControlNumber == this.controlNumber)
                        {
                            this.zoneControlUIInfo = controlUIInfo;
                            break;
                        }
                    }
                }
                return zoneControlUIInfo;
                #endregion
            }
        }

        /// <summary>
        /// Gets a list of the zone types available in the system.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableZoneControlUITypes
        {
            get
            {
                // Built once on first access and then reused; callers get a read-only wrapper, so
                // the shared list cannot be changed from outside.
                if (zoneControlUITypes == null)
                {
                    zoneControlUITypes = new List<ObjectType>();
                    zoneControlUITypes.Add(ObjectType.ZoneControlUI);
                    zoneControlUITypes.Add(ObjectType.HeatingVentilationAirConditioningZoneControlUI);
                    zoneControlUITypes.Add(ObjectType.SliderZoneControlUI);
                    zoneControlUITypes.Add(ObjectType.DMXChannelZoneControlUI);
                }

                return zoneControlUITypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a bool value indication if this is a GrafikEye child.
        /// </summary>
        public bool IsGrafikEyeChild
        {
            get
            {
                // False whenever the parent is not a ControlStationDevice; otherwise true for the
                // GrafikEye device type, the three listed station types, or any station type IsQsg
                // reports.
                var owner = this.BelridorParent as ControlStationDevice;
                return owner != null && (owner.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.GrafikEye ||
                       owner.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTHybridKeypad
                       || owner.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.NYOrSetwGrafikTHybridKeypad
                       || owner.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.NYOrSetwGrafikTPro
                       || owner.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsQsg());
            }
        }

        /// <summary>
        /// Gets a bool value indication if this Device supports Loads on Link property.
        /// </summary>
        public bool IsDeviceSupportLoadsOnLink
        {
            get
            {
                var owner = this.BelridorParent as ControlStationDevice;
                // The product check comes first, so this is always false for products where
                // IsRadioRaProduct() is true, whatever the parent is.
                if(GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
                {
                    return false;
                }

                // Needs a ControlStationDevice parent; devices whose class is a CSD DALI class
                // qualify only when the product is a standalone product.
                return owner != null && (!owner.DeviceClassType.IsDeviceClassForCSDDali() || GulliverConfiguration.Instance.ProductType.IsStandAloneProduct());
            }
        }

        /// <summary>
        /// Gets the associated parent control station device.
        /// </summary>
        public ControlStationDevice ParentControlStationDevice
        {
            get
            {
                // Null when the parent is an EnclosureDevice or a Processor, which SetParent also
                // accepts.
                return (this.BelridorParent as ControlStationDevice);
            }
        }

        #region Class Methods

        /// <summary>
        /// Return an ZoneControlUI found via its id in any of the descendant types
        /// </summary>
        /// <param name="id">The descendant id of required ZCUI</param>
        /// <param name="reader">A reader that may be used to fetch the object if it is not in the cache</param>
        /// <returns>The fetched ZoneControlUI</returns>
        private static ZoneControlUI FetchInternal(uint id, IBelridorDataReader reader)
        {
            // All four subtypes are listed so the delete check and the cache lookup find the id
            // whichever subtype it was stored as.
            ObjectType[] zoneControlUITypes =
            {
                ObjectType.DMXChannelZoneControlUI,
                ObjectType.SliderZoneControlUI,
                ObjectType.HeatingVentilationAirConditioningZoneControlUI,
                ObjectType.ZoneControlUI
            };

            // A deleted id returns null even if the object is still cached or its row still
            // exists.
            if (DeleteManager.IsContained(zoneControlUITypes, id))
            {
                return null;
            }

            // A cache hit returns the existing instance and never touches the reader, so a
            // caller's row is left unread in that case.
            ZoneControlUI zoneControlUI = Cache.GetCache().Get(zoneControlUITypes, id) as ZoneControlUI;
            if (zoneControlUI == null)
            {
                // Without a reader the object is queried through sel_ZoneControlUI by id; only the
                // first row is used, no row leaves zoneControlUI null, and the object is fully
                // built before the provider is disposed.
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ZoneControlUI"))
                    {
                        dbProvider.Add("@InpZoneControlUIID", id);
                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            zoneControlUI = FetchZoneControlUI(reader);
                        }
                    }
                }
                else
                {
                    // A caller's reader must already be positioned on the row for this id, because
                    // FetchZoneControlUI reads its current row.
                    zoneControlUI = FetchZoneControlUI(reader);
                }
            }

            return ValidateAndReturn<ZoneControlUI>(zoneControlUI);
        }

        /// <summary>
        /// Fetch a zone control ui from a database reader. The actual type
        /// fetched is decided by the objectType column
        /// </summary>
        /// <param name="reader">A database reader</param>
        /// <returns>A fetched zone control ui</returns>
        private static ZoneControlUI FetchZoneControlUI(IBelridorDataReader reader)
        {
            ZoneControlUI zoneControlUI = null;
            // A null reader gives null rather than an exception.
            if (reader != null)
            {
                // Check what type of object this is.
                ObjectType type = (ObjectType)reader.GetUInt16("ObjectType");

                // based on type of ZCUI i.e CLR, SLIDER
                switch (type)
                {
                    // The ObjectType column picks the subclass, built with its parameterless
                    // constructor; InitializeFromDatabase then fills the common columns and the
                    // subclass hook reads its own.
                    case ObjectType.ZoneControlUI:
                        zoneControlUI = new ZoneControlUI();
                        break;
                    case ObjectType.HeatingVentilationAirConditioningZoneControlUI:
                        zoneControlUI = new HeatingVentilationAirConditioningZoneControlUI();
                        break;
                    case ObjectType.SliderZoneControlUI:
                        zoneControlUI = new SliderZoneControlUI();
                        break;
                    case ObjectType.DMXChannelZoneControlUI:
                        zoneControlUI = new DMXChannelZoneControlUI();
                        break;
                    default:
                        // Any other type value, even a valid ObjectType for some other object,
                        // stops the load with an exception.
                        throw new BelridorInvalidArgumentException(I18NStringKey.ObjectTypeInvalidForThisOperation, type);
                }

                if (zoneControlUI != null)
                {
                    zoneControlUI.InitializeFromDatabase(reader);
                }
            }

            return zoneControlUI;
        }
        /// <summary>
    /// Factory method for a new zone control ui for the given object type
    /// </summary>
    /// <param name="name">The name to assign the created object</param>
    /// <param name="zoneControlUIInfo">The static zone control ui info properties for the created object</param>
    /// <param name="belridorParent">The belridor parent for the created object</param>
    /// <returns>The created zone control ui</returns>
    internal static ZoneControlUI Create(string name, ZoneControlUIInfo zoneControlUIInfo,
        DomainDeviceBase belridorParent)
        {
            // The object type is always ObjectType.ZoneControlUI here; starting values come from
            // the info and then from preferences.
            return new ZoneControlUI(name, zoneControlUIInfo, belridorParent);
        }

        /// <summary>
        /// Create a zone control ui or reuse it from the cache if it is already loaded
        /// The actual object type depends on the objectType database column
        /// </summary>
        /// <param name="reader">A prepared data reader with a valid zone control ui record</param>
        /// <returns>A new, or reused, zone control ui</returns>
        internal static ZoneControlUI CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first, so a cached instance is returned as it is
            // and the row's other columns are only read on a cache miss; deleted ids give null.
            return FetchInternal(GetZoneControlUIIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches a ZoneControlUI whose ID is known
        /// The exact type of control ui fetched depends on the object type column
        /// </summary>
        /// <param name="id">The ID of the object to fetch</param>
        /// <returns>The fetched object</returns>
        public static ZoneControlUI Fetch(uint id)
        {
            // Passing no reader makes a cache miss run its own database query.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the zone control ui ID from a reader
        /// </summary>
        /// <param name="reader">A zone control ui reader</param>
        /// <returns>The zone control ui ID</returns>
        public static uint GetZoneControlUIIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, so a null ZoneControlUIID column throws at
            // .Value.
            return reader.GetUInt32("ZoneControlUIID").Value;
        }

        /// <summary>
        /// Create all zone control ui's in reader and, if necessary, create a new one
        /// </summary>
        /// <param name="reader">A reader with valid zone control ui's</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any row is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Arg_Null_Param, "reader");
            }

            // Walks every row of every result set; an empty first set still moves on to the next,
            // and rows already cached keep their cached instance.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        #region Inherited Methods
        /// <summary>
        /// Object specific initialization from database
        /// </summary>
        /// <param name="reader">Database result object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the columns are copied, are enabled only around the
            // cache add, and are cleared at the end.
            this.SuppressEvent = true;
            this.id = GetZoneControlUIIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // Int16 columns are cast to ushort, so a stored −1 would come back as 65535.
            this.doubleTapFadeTimeOrRateValue = (ushort)reader.GetNotNullInt16("DoubleTapFadeTimeOrRateValue");
            this.doubleTapFadeType = (FadeType)reader.GetByte("DoubleTapFadeType");
            this.isSpare = reader.GetBool("IsSpare");
            this.localButtonDoubleTapPresetLevel = reader.GetByte("LocalButtonDoubleTapPresetLevel");
            this.localButtonPresetLevel = reader.GetByte("LocalButtonPresetLevel");
            this.longFadeToOffPrefadeTime = reader.GetByte("LongFadeToOffPrefadeTime");
            this.longFadeToOffTimeOrRateValue = (ushort)reader.GetNotNullInt16("LongFadeToOffTimeOrRateValue");
            this.longFadeToOffType = (FadeType)reader.GetByte("LongFadeToOffType");
            this.pressFadeOffTimeOrRateValue = (ushort)reader.GetNotNullInt16("PressFadeOffTimeOrRateValue");
            this.pressFadeOffType = (FadeType)reader.GetByte("PressFadeOffType");
            this.pressFadeOnTimeOrRateValue = (ushort)reader.GetNotNullInt16("PressFadeOnTimeOrRateValue");
            this.zoneOnIndicatorIntensity = reader.GetByte("ZoneOnIndicatorIntensity");
            this.zoneOffIndicatorIntensity = reader.GetByte("ZoneOffIndicatorIntensity");
            this.pressFadeOnType = (FadeType)reader.GetByte("PressFadeOnType");
            this.raiseLowerRate = (ushort)reader.GetNotNullInt16("RaiseLowerRate");
            this.saveAlways = reader.GetBool("SaveAlways");

            // The parent type picks the fetch function in SetParent; the parent itself is not
            // loaded here.
            ObjectType parentType = (ObjectType)reader.GetUInt16("ParentDeviceType");
            uint? parentId = reader.GetUInt32("ParentDeviceID");
            this.SetParent(parentType, parentId);

            // Only the number is kept here; zoneControlUIInfo stays null until the
            // ZoneControlUIInfo getter resolves it from this number.
            this.controlNumber = reader.GetNotNullUInt16("ControlNumber");
            this.isRemoteZone = reader.GetBool("IsRemoteZone");
            
            // Marked old once the persisted columns are in place, before the xid step and the
            // cache registration.
            this.MarkOld();
            
            this.xid = reader.GetString("Xid");
            // Rows without an Xid get one generated during the load.
            if (this.xid == null)
            {
                this.generateXID(true);
            }

            // Registered in the cache before the zone reference and subclass columns are read, so
            // any lookup of this id from that point on finds this instance.
            SuppressEvent = false;
            Cache.GetCache().Add(this);
            SuppressEvent = true;

            // The zone is kept as an id with Zone.Fetch as loader and is not fetched now; a null
            // column leaves the control unassigned.
            if (reader.GetUInt32("AssignedZoneID") != null)
            {
                this.assignedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(
                    reader.GetUInt32("AssignedZoneID").Value, Zone.Fetch);
            }

            // Runs after cache registration and with events suppressed; the base version does
            // nothing.
            this.InitializeZoneControlUISpecificPropertiesFromDatabase(reader);

            SuppressEvent = false;
        }

        /// <summary>
        /// Initializes specific zone control ui specific properties from database.
        /// </summary>
        /// <param name="reader">The reader having data to be initialized.</param>
        protected virtual void InitializeZoneControlUISpecificPropertiesFromDatabase(IBelridorDataReader reader)
        {
        }
        /// <summary>
        /// Adds delete strategies for descendant objects
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Only the switch leg handlers are removed here; DeleteInternal clears the zone
            // itself.
            if (this.AssignedZone != null)
            {
                // remove event processing
                this.RemoveEventHandlers();
            }
        }

        /// <summary>
        /// Delete logic
        /// </summary>
        protected override void DeleteInternal()
        {
            // The base delete runs first; SetAssignedZone(null) then unhooks the zone's switch
            // legs, removes dimmer programming for the old zone and refreshes graphics.
            base.DeleteInternal();
            if (this.AssignedZone != null)
            {
                this.SetAssignedZone(null);
            }
        }

        /// <summary>
        ///  Sets the property value for the specified propertyName.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>Previous value of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs before any case and for every name, including those passed to the base class,
            // and receives the raw incoming value.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            // Cases that cast directly, such as (ushort)propertyValue, need the boxed value to be
            // exactly that type, so a boxed int 5 throws InvalidCastException. The Convert cases
            // accept any convertible value, so int 40 becomes ushort 40, and they throw
            // OverflowException outside the target range, such as 300 for a byte.
            switch (propertyName)
            {
                // set property values
                case "DoubleTapFadeTimeOrRateValue":
                    // The old value is captured before the change and returned whether or not
                    // anything changed.
                    oldValue = this.DoubleTapFadeTimeOrRateValue;
                    this.DoubleTapFadeTimeOrRateValue = (ushort)propertyValue;
                    break;
                case "DoubleTapFadeType":
                    oldValue = this.DoubleTapFadeType;
                    this.DoubleTapFadeType = (FadeType)propertyValue;
                    break;
                case "IsSpare":
                    oldValue = this.IsSpare;
                    this.IsSpare = (bool)propertyValue;
                    break;
                case "IsRemoteZone":
                    oldValue = this.IsRemoteZone;
                    // Written to the field here rather than through the public setter, which only
                    // forwards to SetProperty.
                    if (isRemoteZone != (bool)propertyValue)
                    {
                        this.isRemoteZone = (bool)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("IsRemoteZone");
                    }
                    break;
                case "LocalButtonDoubleTapPresetLevel":
                    oldValue = this.LocalButtonDoubleTapPresetLevel;
                    this.LocalButtonDoubleTapPresetLevel = (byte)propertyValue;
                    break;
                case "LocalButtonPresetLevel":
                    oldValue = this.LocalButtonPresetLevel;
                    // Convert.ToByte is done twice, once to compare and once to store; equal
                    // values raise nothing.
                    if (localButtonPresetLevel != Convert.ToByte(propertyValue, CultureInfo.InvariantCulture))
                    {
                        localButtonPresetLevel = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("LocalButtonPresetLevel");
                    }
                    break;
                case "LongFadeToOffPrefadeTime":
                    oldValue = this.LongFadeToOffPrefadeTime;
                    if (longFadeToOffPrefadeTime != Convert.ToByte(propertyValue, CultureInfo.InvariantCulture))
                    {
                        longFadeToOffPrefadeTime = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("LongFadeToOffPrefadeTime");
                    }
                    break;
                case "LongFadeToOffTimeOrRateValue":
                    oldValue = this.LongFadeToOffTimeOrRateValue;
                    this.LongFadeToOffTimeOrRateValue = (ushort)propertyValue;
                    break;
                case "LongFadeToOffType":
                    oldValue = this.LongFadeToOffType;
                    this.LongFadeToOffType = (FadeType)propertyValue;
                    break;
                 // The indicator intensities are converted with Convert.ToByte and raise a change
                 // only when the byte differs; PreValidate has already applied the 0 to 90 range.
                 case "ZoneOnIndicatorIntensity":
                    oldValue = this.ZoneOnIndicatorIntensity;
                    if (zoneOnIndicatorIntensity !=
                        Convert.ToByte(propertyValue, CultureInfo.InvariantCulture))
                    {
                        zoneOnIndicatorIntensity = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("ZoneOnIndicatorIntensity");
                    }
                    break;
                case "ZoneOffIndicatorIntensity":
                    oldValue = this.ZoneOffIndicatorIntensity;
                    if (this.zoneOffIndicatorIntensity !=
                        Convert.ToByte(propertyValue, CultureInfo.InvariantCulture))
                    {
                        zoneOffIndicatorIntensity = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("ZoneOffIndicatorIntensity");
                    }
                    break;
                case "PressFadeOffTimeOrRateValue":
                    oldValue = this.PressFadeOffTimeOrRateValue;
                    // Converted with Convert.ToUInt16, so any numeric boxed type in range works
                    // here, unlike the RaiseLowerRate case, which needs a boxed ushort.
                    if (pressFadeOffTimeOrRateValue != Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture))
                    {
                        pressFadeOffTimeOrRateValue = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("PressFadeOffTimeOrRateValue");
                    }
                    break;
                case "PressFadeOffType":
                    oldValue = this.PressFadeOffType;
                    this.PressFadeOffType = (FadeType)propertyValue;
                    break;
                case "PressFadeOnTimeOrRateValue":
                    oldValue = this.PressFadeOnTimeOrRateValue;
                    if (pressFadeOnTimeOrRateValue != Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture))
                    {
                        pressFadeOnTimeOrRateValue = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("PressFadeOnTimeOrRateValue");
                    }
                    break;
                case "PressFadeOnType":
                    oldValue = this.PressFadeOnType;
                    this.PressFadeOnType = (FadeType)propertyValue;
                    break;
                case "RaiseLowerRate":
                    oldValue = RaiseLowerRate;
                    this.RaiseLowerRate = (ushort)propertyValue;
                    break;
                case "SaveAlways":
                    oldValue = this.SaveAlways;
                    // Accepts anything Convert.ToBoolean accepts, such as the strings "True" and
                    // "False" or a nonzero number.
                    if (this.saveAlways != Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture))
                    {
                        this.saveAlways = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);
                        this.RaisePropertyChangeAndMarkDirty("SaveAlways");
                    }
                    break;
                default:
                    // Unknown names go to the base class, and its old value is returned.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// This method sets the values of properties as per defaults set in the system preferences
        /// </summary>
        private void SetPropertiesFromPreference()
        {
            // The parent must be a DomainDeviceBase; fan speed controllers and hybrid keypads use
            // their own preference sets and return early, so none of the general preferences below
            // apply to them.
            DomainDeviceBase parentDevice = this.BelridorParent as DomainDeviceBase;
            if(parentDevice.IsFanSpeedController)
            {
                this.SetFanControllerPropertiesFromPreference(parentDevice.IsSunnataFanControl);
                return;
            }

            if (parentDevice.IsGrafikTHybridKeypad)
            {
                this.SetGrafikTHybridKeypadPropertiesFromPreference();
                return;
            }

            // A missing preference leaves the info default in place. Values are written straight
            // to the fields, so there are no rule checks, change events or dirty marks at
            // construction time.
            PreferenceDomainObjectBase preference = PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "FadeOnRate", PreferenceTypes.User);
            if (preference != null)
            {
                this.pressFadeOnTimeOrRateValue = Convert.ToUInt16(preference.PreferenceValue, I18NManager.InvariantCulture);
            }

            preference = PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "FadeOffRate", PreferenceTypes.User);
            if (preference != null)
            {
                this.pressFadeOffTimeOrRateValue = Convert.ToUInt16(preference.PreferenceValue, I18NManager.InvariantCulture);
            }
            // Dart dimmers skip the general protected preset level and take it from the
            // RFDarterDimmers group further down instead.
            if (parentDevice.ModelInfo != null && parentDevice.ModelInfo.IsDartDimmer() == false)
            {
                preference = PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "ProtectedPresetLevel", PreferenceTypes.User);
                if (preference != null)
                {
                    this.localButtonPresetLevel = Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture);
                }
            }
            preference = PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "ProtectedPresetEnabled", PreferenceTypes.User);
            if (preference != null)
            {
                // The (int) cast unboxes, so the stored value must be a boxed int; the preference
                // is "enabled", so 1 gives SaveAlways false and 0 gives true.
                this.saveAlways = !Convert.ToBoolean((int)preference.PreferenceValue, I18NManager.InvariantCulture);
            }
            // The Maestro, Dart dimmer and Dart switch checks can each set
            // longFadeToOffPrefadeTime; if more than one matches, the later one wins.
            if (parentDevice.ModelInfo != null && parentDevice.ModelInfo.IsMaestro())
            {
                preference = PreferenceManager.Instance.GetPreference("DeviceAdvancedSettings", "DelayedLongFadeToOff", PreferenceTypes.User);
                if (preference != null)
                {
                    this.longFadeToOffPrefadeTime = Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture);
                }
            }
            if (parentDevice.ModelInfo != null && parentDevice.ModelInfo.IsDartDimmer())
            {
                // A missing ring-intensity preference leaves both indicator intensities unchanged.
                preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.DarterDimmerActiveIntensity, PreferenceTypes.User);
                this.SetZoneOnAndZoneOffIntensityBasedOnPrefValue(preference);

                preference = PreferenceManager.Instance.GetPreference("DeviceAdvancedSettings", "DelayedLongFadeToOffForDartDimmer", PreferenceTypes.User);
                if (preference != null)
                {
                    this.longFadeToOffPrefadeTime = Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture);
                }

                preference = PreferenceManager.Instance.GetPreference("RFDarterDimmers", "ProtectedPresetLevelForDartDimmer", PreferenceTypes.User);
                if (preference != null)
                {
                    this.localButtonPresetLevel = Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture);
                }
            }
            if (parentDevice.ModelInfo != null && parentDevice.ModelInfo.IsDartSwitch())
            {
                preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.DarterSwitchActiveIntensity, PreferenceTypes.User);
                this.SetZoneOnAndZoneOffIntensityBasedOnPrefValue(preference);

                preference = PreferenceManager.Instance.GetPreference("DeviceAdvancedSettings", "DelayedLongFadeToOffForDartSwitch", PreferenceTypes.User);
                if (preference != null)
                {
                    this.longFadeToOffPrefadeTime = Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Sets the ZoneOn and ZoneOffIntensity value according to prefernce value.
        /// </summary>
        /// <param name="activeRingIntensityPrefernce">Preference from DB for active ring intensity</param>
        private void SetZoneOnAndZoneOffIntensityBasedOnPrefValue(PreferenceDomainObjectBase activeRingIntensityPrefernce)
        {
            // A null preference changes nothing.
            if (activeRingIntensityPrefernce != null)
            {
                // The on intensity comes from the CCXDeviceRingIntensityLevelAttribute on the
                // preference's own enum value.
                this.zoneOnIndicatorIntensity = Convert.ToByte(((Enum)activeRingIntensityPrefernce.PreferenceValue).GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);

                // The same member name is parsed into RingInactiveIntensityLevel, so the two enums
                // are paired by name; if the name has no match, TryParse leaves the default value
                // whose underlying number is 0, and that member's attribute supplies the off
                // intensity.
                Enum.TryParse(activeRingIntensityPrefernce.PreferenceValue.ToString(), out RingInactiveIntensityLevel preferenceLevelZoneOff);
                this.zoneOffIndicatorIntensity = Convert.ToByte(preferenceLevelZoneOff.GetAttribute<CCXDeviceRingIntensityLevelAttribute>().IntensityValue);
            }
        }

        /// <summary>
        /// This method sets the values of properties as per defaults set in the system preferences for fan controller
        /// </summary>
        /// <param name="isSunnata">was it sunnata fan control</param>
        private void SetFanControllerPropertiesFromPreference(bool isSunnata)
        {
            // Only the Sunnata variant sets ring intensities; both variants read their own
            // preset-level and enabled preferences below.
            if (isSunnata)
            {
                var preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.SunnataFanControlActiveIntensity,
                                                                                 PreferenceTypes.User);
                this.SetZoneOnAndZoneOffIntensityBasedOnPrefValue(preference);

            }

            var ProtectedOnLevelPrefenece = isSunnata ? PreferenceManager.Instance.GetPreference("SunnataFanControls", "ProtectedPresetLevelForSunnataFanControl",
                PreferenceTypes.User) : PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "ProtectedPresetLevelForFanDimmer",
                PreferenceTypes.User);

            if (ProtectedOnLevelPrefenece != null)
            {
                // The byte is cast to LevelValuesForDimmerFanSpeed, and its member name is parsed
                // into LevelValuesForFanSpeedControlType, whose number becomes the preset level,
                // so both enums must share member names or Enum.Parse throws. A byte that is not a
                // defined member turns into digits, which Enum.Parse accepts, so that number
                // passes through unchanged.
                Preferences.PreferenceEnumerations.LevelValuesForDimmerFanSpeed prefPresetEnum = (Preferences.PreferenceEnumerations.LevelValuesForDimmerFanSpeed)Convert.ToByte(ProtectedOnLevelPrefenece.PreferenceValue);
                this.localButtonPresetLevel = (byte)Convert.ToInt32(Enum.Parse(typeof(LevelValuesForFanSpeedControlType), prefPresetEnum.ToString()));
            }

            var SaveAlwaysPrefenece = isSunnata ? PreferenceManager.Instance.GetPreference("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl",
                PreferenceTypes.User) : PreferenceManager.Instance.GetPreference("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled", PreferenceTypes.User);
            if (SaveAlwaysPrefenece != null)
            {
                // Same inversion as the general preference: enabled gives SaveAlways false, and
                // the value must be a boxed int.
                this.saveAlways = !Convert.ToBoolean((int)SaveAlwaysPrefenece.PreferenceValue, I18NManager.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets the fade-on and fade-off times, the protected preset level and SaveAlways from the
        /// GrafikT preference entries; each missing preference leaves the info default, and none of
        /// the general preferences are read.
        /// </summary>
        private void SetGrafikTHybridKeypadPropertiesFromPreference()
        {
            var preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.GrafikTHybridKeypadFadeOnRate, PreferenceTypes.User);
            if (preference != null)
            {
                this.pressFadeOnTimeOrRateValue = Convert.ToUInt16(preference.PreferenceValue, I18NManager.InvariantCulture);
            }

            preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.GrafikTHybridKeypadFadeOffRate, PreferenceTypes.User);
            if (preference != null)
            {
                this.pressFadeOffTimeOrRateValue = Convert.ToUInt16(preference.PreferenceValue, I18NManager.InvariantCulture);

            }

            preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel, PreferenceTypes.User);
            if (preference != null)
            {
                this.localButtonPresetLevel = (byte)(Convert.ToByte(preference.PreferenceValue, I18NManager.InvariantCulture));
            }

            preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled, PreferenceTypes.User);
            if (preference != null)
            {
                // Same inversion as elsewhere: a nonzero "enabled" value gives SaveAlways false.
                this.saveAlways = (Convert.ToBoolean((int)preference.PreferenceValue, I18NManager.InvariantCulture) == false) ? true : false;
            }
        }

        /// <summary>
        /// Gets if descendant zone control UI objects can be removed from the database on an external delete
        /// </summary>
        /// <returns>True if descendant zone control UI objects can be removed from the database on an external delete</returns>
        public override bool CanBeDeletedExternally()
        {
            // Always false for every zone control subtype, since none of them overrides this
            // sealed-by-convention answer here.
            return false;
        }

        /// <summary>
        /// Sets the template id based on parent
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent is updated first so the base calculation reads the parent's current
            // template ids.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }
        #endregion

        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            // Always throws NotImplementedException, so any caller using IConnection reconnection
            // must not reach it with this type.
            throw new NotImplementedException("Reconnection is not supported for this type");
        }
       
        #region IPersistable Methods
        /// <summary>
        /// Writes object properties using a Writer object
        /// </summary>
        /// <param name="writer">The object used to write the properties</param>
        /// <remarks>This method is sealed as the properties of the descendant Zone Control UI objects
        /// should be written on their common base class and not individually for each descendant. </remarks>
        internal sealed override void WriteProperties(IWriter writer)
        {
            // Only the Id is written for a deleted object; every other column is written only when
            // the object is not deleted.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recomputed from the parent just before they are written, so the
                // saved values follow the parent's current template.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                // Both component numbers come from the info;
                // CalculateComponentNumberInCommunicationsMaster would give 0 for a deleted
                // object, but this block only runs when it is not deleted.
                writer.Write("ComponentNumber", this.CalculateComponentNumber());
                writer.Write("ComponentNumberInCommunicationsMaster", this.CalculateComponentNumberInCommunicationsMaster());
                // With no communications master the column gets a database null.
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                // The same control number is written twice, once narrowed to a byte for the
                // processor and once as the ushort.
                writer.Write("ControlNumberForProcessor", (byte)this.ControlNumber);
                writer.Write("ControlNumber", this.ControlNumber);
                writer.Write("IsSpare", this.IsSpare);
                writer.Write("LocalButtonDoubleTapPresetLevel", this.LocalButtonDoubleTapPresetLevel);
                writer.Write("DoubleTapFadeTimeOrRateValue", this.DoubleTapFadeTimeOrRateValue);
                writer.Write("DoubleTapFadeType", (byte)this.DoubleTapFadeType);
                writer.Write("LocalButtonPresetLevel", this.LocalButtonPresetLevel);
                // The raw level and the fan-mapped processor level are both stored; they differ
                // only for fan zones.
                writer.Write("LocalButtonPresetLevel_Processor", this.GetLocalButtonPresetLevelForProcessor());
                writer.Write("PressFadeOffTimeOrRateValue", this.PressFadeOffTimeOrRateValue);
                writer.Write("PressFadeOffType", (byte)this.PressFadeOffType);
                writer.Write("PressFadeOnTimeOrRateValue", this.PressFadeOnTimeOrRateValue);
                writer.Write("PressFadeOnType", (byte)this.PressFadeOnType);
                // Widened to ushort for the writer; the stored range stays that of a byte.
                writer.Write("ZoneOnIndicatorIntensity", (ushort)this.ZoneOnIndicatorIntensity);
                writer.Write("ZoneOffIndicatorIntensity", (ushort)this.ZoneOffIndicatorIntensity);
                writer.Write("LongFadeToOffPrefadeTime", this.LongFadeToOffPrefadeTime);
                writer.Write("LongFadeToOffTimeOrRateValue", this.LongFadeToOffTimeOrRateValue);
                writer.Write("LongFadeToOffType", (byte)this.LongFadeToOffType);
                writer.Write("RaiseLowerRate", (byte)this.RaiseLowerRate);
                writer.Write("SaveAlways", this.SaveAlways);
                writer.Write("Xid", this.Xid);

                // 0 is written when no zone is assigned; reading AssignedZone here can trigger the
                // lazy zone fetch.
                if (this.AssignedZone != null)
                {
                    writer.Write("AssignedZoneID", this.AssignedZone.Id);
                }
                else
                {
                    writer.Write("AssignedZoneID", (uint)0);
                }
                writer.Write("Name", this.Name);
                writer.Write("IsRemoteZone", this.IsRemoteZone);
                writer.Write("IsRemoteZone_Processor", this.IsRemoteZone_Processor);

                // Reading AssociatedSwitchLegController can scan the parent's controllers the
                // first time; 0 is written when none is found.
                if (this.AssociatedSwitchLegController != null)
                {
                    writer.Write("AssociatedSwitchLegControllerID", this.AssociatedSwitchLegController.Id);
                }
                else
                {
                    writer.Write("AssociatedSwitchLegControllerID", (uint)0);
                }
                // Written last; the base version writes nulls for all subtype columns.
                this.WriteZoneControlUISpecificProperties(writer);

            }
        }

        /// <summary>
        /// Get local button preset level based on device
        /// </summary>
        /// <returns>Returns LocalButtonPresetLevel if Zone is not fan else processorLevel translation</returns>
        internal byte GetLocalButtonPresetLevelForProcessor()
        {
            //check if the assigned zone is fan else use the existing level
            byte level = this.LocalButtonPresetLevel;
            // For a fan zone, the raw level is named as a LevelValuesForFanSpeedControlType member
            // and that name is parsed into ProcessorLevelValuesForFanSpeedControlType, whose
            // number becomes the processor level. Unassigned or non-fan zones keep the raw byte.
            // An undefined raw value turns into digits, which Enum.Parse accepts, so it passes
            // through as the same number.
            if (this.AssignedZone != null && this.AssignedZone.ControlType == ControlType.Fan)
            {
                level = (byte)(ProcessorLevelValuesForFanSpeedControlType)Enum.Parse(typeof(ProcessorLevelValuesForFanSpeedControlType), ((LevelValuesForFanSpeedControlType)this.LocalButtonPresetLevel).ToString());
            }

            return level;
        }

        /// <summary>
        /// Write zone control ui specific properties depending on device/model.
        /// </summary>
        /// <param name="writer">The object used to write the properties</param>
        protected virtual void WriteZoneControlUISpecificProperties(IWriter writer)
        {
            // Writes nulls for all three subtypes' column sets, so every row carries the full
            // parameter list; subclasses override this to write their own values.
            HeatingVentilationAirConditioningZoneControlUI.WriteNullProperties(writer);
            SliderZoneControlUI.WriteNullProperties(writer);
            DMXChannelZoneControlUI.WriteNullProperties(writer);
        }
        #endregion

        #region Association Make logic
        /// <summary>
        /// Assigns the zone control ui to a zone
        /// </summary>
        /// <param name="zone">The zone to assign</param>
        public void AssignZone(Zone zone)
        {
            // A null zone is ignored; the zone performs the assignment, and AssignedZone is not
            // set here.
            if (zone != null)
            {
                // Assigns zone to zone control unit
                zone.AssignZoneControlUI(this);
            }
        }

        /// <summary>
        /// Assigned swicthleg property changed event handler.
        /// This register for changes is made for Assigned switchleg
        /// and not for all assosciated. OR logic for assigned is taken from service level.
        /// </summary>
        internal void AssignedSwitchLeg_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // One handler is shared by every switch leg it is attached to, and it acts only when
            // the sender is a SwitchLeg.
            if (sender is SwitchLeg)
            {
                SwitchLeg assignedSwitchLeg = sender as SwitchLeg;
                // When a leg is deleted or moves to another controller, all subscriptions are
                // dropped first and then rebuilt from the zone's current legs.
                if (e.PropertyName == "IsDeleted" || e.PropertyName == "SwitchLegControllerAssignedTo")
                {
                    //before removing event handlers, first unsubscribe from assigned sw legs.
                    RemoveEventHandlers();

                    // Add the event handler again only if the zone is still attached.
                    if (AssignedZone == null)
                    {
                        // This event handler was attached so first remove it.
                        assignedSwitchLeg.PropertyChanged -= AssignedSwitchLeg_PropertyChanged;
                    }
                    // Only legs still on a zonable controller count; with none left the zone is
                    // unassigned, otherwise each leg gets −= then +=, so the handler is attached
                    // exactly once per leg.
                    if (this.AssignedZone != null)
                    {
                        var associatedSwitchLegs = AssignedZone.GetAssignedSwitchLegs().Where(sl => sl.ZonableControllerAssignedTo != null).ToList();
                        if (associatedSwitchLegs.Count == 0)
                        {
                            UnassignZone(this.AssignedZone);
                        }
                        else
                        {
                            foreach (var sl in associatedSwitchLegs)
                            {
                                sl.PropertyChanged -= AssignedSwitchLeg_PropertyChanged;
                                sl.PropertyChanged += AssignedSwitchLeg_PropertyChanged;
                            }
                        }
                    }
                }
                else if (e.PropertyName == "IsSmartLoadType" && GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
                {
                    // remove anything previously assigned ad reassign
                    assignedSwitchLeg.PropertyChanged -= AssignedSwitchLeg_PropertyChanged;
                    // On a smart-load change the sender is detached and the controller's current
                    // leg unassigned; AssignSwitchLegsToLink then decides again between link and
                    // controller and attaches the handler again.
                    if (this.AssociatedSwitchLegController != null && this.AssociatedSwitchLegController.AssignedSwitchLeg != null)
                    {
                        // unassign assigned sw leg
                        this.AssociatedSwitchLegController.UnassignSwitchLeg(this.AssociatedSwitchLegController.AssignedSwitchLeg);
                    }
                    AssignSwitchLegsToLink(assignedSwitchLeg);
                }
                else if (e.PropertyName == "LoadType" && GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
                {
                    // Based on load type change - reassigned sw leg and reassign eco sw leg
                    if (!assignedSwitchLeg.LoadType.IsSmartLoadType())
                    {
                        // A non-smart leg moves from the link to the controller only when it
                        // should not stay on the link and the controller has no leg yet; the
                        // handler is then attached to the controller's new leg.
                        if (!ShouldSwitchLegBeAssignedOnLink(assignedSwitchLeg) && this.AssociatedSwitchLegController != null
                            && this.AssociatedSwitchLegController.AssignedSwitchLeg == null)
                        {
                            // remove anything previously assigned ad reassign
                            assignedSwitchLeg.PropertyChanged -= AssignedSwitchLeg_PropertyChanged;
                            assignedSwitchLeg.UnassignFromLink();

                            this.AssociatedSwitchLegController.AssignSwitchLeg(assignedSwitchLeg);
                            this.AssociatedSwitchLegController.AssignedSwitchLeg.PropertyChanged += AssignedSwitchLeg_PropertyChanged;
                        }
                    }
                }
                else if (e.PropertyName == "DisplayName" && GulliverConfiguration.Instance.ProductType.IsDesignToolProduct() && this.ConnectionOwner != null)
                {
                    //on reference domain object name change - update graphical data
                    GraphicalDomainObjectBase gObj = this.ConnectionOwner.GetAssignedGraphicalObject();
                    // A name change on a referenced object refreshes the reference note on the
                    // owner's graphical object, if it has one.
                    if (gObj != null)
                    {
                        gObj.AddOrRemoveReferenceNote();
                    }
                }
            }
        }

        /// <summary>
        /// Unassigns all switchlegs from link and perform associated cleanup tasks.
        /// </summary>
        private void UnassignAllSwitchlegsFromLink()
        {
            // Remote zones keep their wiring, so nothing is unhooked or unassigned for them.
            if (!IsRemoteZone)
            {
                //before removing event handlers, first unsubscribe from assigned sw legs.
                RemoveEventHandlers();

                // AssignedZone is read without a null check; SetAssignedZone only calls this while
                // a zone is still assigned. The zone leaves the link before its legs leave the
                // controller.
                if (IsDeviceSupportLoadsOnLink && this.AssignedZone.IsSmartLoadZone())
                {
                    //Unassign the assigned zone from link before unassigning the switchleg to avoid new fixture being created.
                    AssignedZone.UnAssignZoneFromLink();
                }

                // The controller's leg stays in place when
                // AutoUnassignSwitchLegFromSwitchLegController is false.
                if (AutoUnassignSwitchLegFromSwitchLegController && AssociatedSwitchLegController != null && AssociatedSwitchLegController.AssignedSwitchLeg != null)
                {
                    AssociatedSwitchLegController.UnassignSwitchLeg(AssociatedSwitchLegController.AssignedSwitchLeg);
                }

            }
        }

        /// <summary>
        /// Returns true if it all scopes, false if Parent is Palladiom Thermostat
        /// All Scope: New Designs, Migrated old and Design from Config tool
        /// False Scope: Parent is PalThermostat, migrated old ala Legacy files and Design from Configuration Tool
        /// </summary>
        private bool AutoUnassignSwitchLegFromSwitchLegController
        {
            get
            {
                // True for every parent except one whose ModelInfo.IsPalladiomThermostat() is
                // true; there, AssignSwitchLegsToLink only subscribes, and
                // UnassignAllSwitchlegsFromLink leaves the controller's leg assigned.
                bool autoUnassignSwitchLegFromSwitchLegController = true;
                if (this.ParentControlStationDevice != null && this.ParentControlStationDevice.ModelInfo.IsPalladiomThermostat())
                {
                    autoUnassignSwitchLegFromSwitchLegController = false;
                }
                return autoUnassignSwitchLegFromSwitchLegController;
            }
        }

        /// <summary>
        /// Removes all event handlers link and perform associated cleanup tasks.
        /// </summary>
        internal void RemoveEventHandlers()
        {
            // Removing with a new delegate works because delegates compare by target and method,
            // and removing a handler that was never attached does nothing, so this can be called
            // any number of times.
            if (this.AssignedZone != null)
            {
                if (this.AssignedZone.GetAssignedSwitchLegs().Any())
                {
                    foreach (SwitchLeg switchLeg in this.AssignedZone.GetAssignedSwitchLegs())
                    {
                        // assigned switch leg is also part of this list so go ahead and uinsubscribe.
                        switchLeg.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                    }
                }
            }

            // Runs even when no zone is assigned, so the controller's leg is unhooked in that case
            // too.
            if (this.AssociatedSwitchLegController != null && this.AssociatedSwitchLegController.AssignedSwitchLeg != null)
            {
                // assigned switch leg is also part of this list so go ahead and uinsubscribe.
                this.AssociatedSwitchLegController.AssignedSwitchLeg.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
            }
        }

        /// <summary>
        /// Unassigns a control unit to a specified zone
        /// </summary>
        /// <param name="zone">The zone to unassign</param>
        public virtual void UnassignZone(Zone zone)
        {
            // Delegates to the zone; a null zone is ignored.
            if (zone != null)
            {
                // Un-Assigns zone to zone control unit
                zone.UnassignZoneControlUI(this);
            }
        }

        /// <summary>
        /// Unassigns a Zone that it is currently assigned to.
        /// </summary>
        public void UnassignZone()
        {
            // Uses the current zone and does nothing when the control is unassigned.
            if (this.AssignedZone != null)
            {
                // Un-Assigns zone to zone control unit
                this.AssignedZone.UnassignZoneControlUI(this);
            }
        }

        /// <summary>
        /// Sets AssignedZone directly, without SetAssignedZone's rewiring, dirty marking or
        /// graphics refresh, then subscribes to the controller's assigned leg when the zone is
        /// non-remote, has legs, a controller exists and the parent is not a stairwell fixture
        /// device; that controller is expected to have an assigned leg by then.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            this.AssignedZone = (Zone)child;

            if (!IsRemoteZone && AssignedZone.GetAssignedSwitchLegs().Any() && this.AssociatedSwitchLegController != null && !(this.BelridorParent as DomainDeviceBase).IsStairwellFixtureDevice)
            {
                this.AssociatedSwitchLegController.AssignedSwitchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
            }
        }
        #endregion

        #region IComponent Methods

        /// <summary>
        /// The Communications Master device for this zone control ui
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // The parent must be a DomainDeviceBase; the device decides which master applies.
                return ((DomainDeviceBase)this.BelridorParent).CommunicationsMasterDevice;
            }
        }

        /// <summary>
        /// calculates the component number of the zone control ui for remote ouput communication on link.
        /// </summary>
        /// <returns>The component number.</returns>
        public ushort CalculateComponentNumber()
        {
            // Taken straight from the info, so it needs the info to be resolvable.
            return (ushort)ZoneControlUIInfo.ComponentNumber;
        }

        /// <summary>
        /// calculates the component number of the zone control ui remote ouput communication on link.
        /// </summary>
        /// <returns>The component number.</returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            if (this.IsDeleted)
            {
                // A deleted control reports 0 instead of its info's component number.
                return 0;
            }
            else
            {
                return this.CalculateComponentNumber();
            }
        }
        #endregion

        #region Association Methods

        /// <summary>
        /// Gets the zone control ui's assigned zone
        /// </summary>
        /// <returns>The zone control ui's assigned zone</returns>
        private Zone GetAssignedZone()
        {
            // Handed to the association as its get callback in SetAssociationCallback.
            return this.AssignedZone;
        }

        /// <summary>
        /// Sets the object for association.
        /// </summary>
        /// <param name="newZone">Zone to be set for association</param>
        protected virtual void SetAssignedZone(Zone newZone)
        {
            // The old zone is captured first because the HVAC step and the dimmer programming
            // cleanup below need it after AssignedZone has changed.
            DomainDeviceBase parentDevice = this.BelridorParent as DomainDeviceBase;
            Zone oldAssignedZone = AssignedZone;
            // Legs of the outgoing zone are unhooked and unassigned before the new zone is set,
            // while AssignedZone still points at the old zone.
            if (this.AssignedZone != null && !this.AssignedZone.Equals(newZone))
            {
                UnassignAllSwitchlegsFromLink();
            }

            // Assigning the zone that is already assigned skips the rewiring and dirty marking,
            // but the HVAC, connectable and graphics steps below still run. For example, moving
            // from zone A to zone B unhooks A's legs, sets B, refreshes link addresses and places
            // B's legs.
            if (this.AssignedZone == null || !this.AssignedZone.Equals(newZone))
            {
                this.AssignedZone = newZone;
                // If a new zone is being assigned and not being reloaded to memory on a cancel
                if (this.AssignedZone != null)
                {
                    // Link addresses on the parent device are refreshed before the new zone's legs
                    // are placed.
                    parentDevice.RefreshDevicePropertyAddressesOnAssignedLink();
                    // Each leg of a non-remote zone goes through AssignSwitchLegsToLink, which
                    // picks link or controller per leg.
                    if (!IsRemoteZone && AssignedZone.GetAssignedSwitchLegs().Any())
                    {
                        foreach (SwitchLeg assignedSwichLeg in AssignedZone.GetAssignedSwitchLegs())
                        {
                            AssignSwitchLegsToLink(assignedSwichLeg);
                        }
                    }
                }
                else
                {
                    // Clearing the zone removes the old zone's preset programming from a dimmer's
                    // local buttons.
                    DeleteProgrammingForDimmerLocalLoad(oldAssignedZone);
                }
                // Raised once for any real change, whether the zone was set or cleared.
                this.RaisePropertyChangeAndMarkDirty("AssignedZone");
            }
            // adjust available properties after reassignment for required devices
            if (ParentControlStationDevice != null && ParentControlStationDevice.IsPalladiomThermostat)
            {
                // For thermostat parents, a new HVAC zone has its properties and modes adjusted,
                // and an old HVAC zone is told it was unassigned when the new one is not HVAC.
                if (AssignedZone is HVACZone)
                {
                    (AssignedZone as HVACZone).AdjustHVACZoneAvailableProperties();
                    (AssignedZone as HVACZone).AdjustOperatingModesForZoneConfiguration();
                }
                else if(oldAssignedZone is HVACZone)
                {
                    (oldAssignedZone as HVACZone).OnAfterUnAssignedFromZoneControlUI();
                }
            }

            // Listeners on Connectables are notified after every call, even when the zone did not
            // change.
            this.UpdateConnectedConnectables();
            if (this.ConnectionOwner != null)
            {
                GraphicalDomainObjectBase gObj = this.ConnectionOwner.GetAssignedGraphicalObject();
                if (gObj != null)
                {
                    gObj.AddOrRemoveReferenceNote();
                }
            }
            // The station device's own parent is cast to ControlStation and its default graphical
            // object is redrawn when there is one.
            if(this.ParentControlStationDevice != null && 
               (this.ParentControlStationDevice.BelridorParent as ControlStation).DefaultAssignedGraphicalObject != null)
            {
                (this.ParentControlStationDevice.BelridorParent as ControlStation).DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }
        }

        private void DeleteProgrammingForDimmerLocalLoad(Zone previousAssignedZone)
        {
            // Only dimmer-family parents and fan dimmer controls are handled; the first child
            // button's programming model stands for the device, and a device with no buttons is
            // skipped.
            ControlStationDevice parentDevice = this.BelridorParent as ControlStationDevice;
            if (previousAssignedZone != null && parentDevice != null)
            {
                if (parentDevice.DeviceFamilyType == DeviceFamily.Dimmer ||
                    parentDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType ==
                    ControlStationDeviceType.FanDimmerControl)
                {
                    if (parentDevice.ChildButtons.Count > 0)
                    {
                        ProgrammingModel programmingModel = parentDevice.ChildButtons[0].ProgrammingModel;
                        if (programmingModel != null)
                        {
                            programmingModel.RemoveAllPresetAssignmentsForAssignableObject(
                                previousAssignedZone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assigns a switchleg associated with this control unit to its own or shares that of the link controllers assigned to the zone(EcoSystem). 
        /// </summary>
        /// <param name="assignedSwitchLeg">Assigned Sw leg.</param>
        internal void AssignSwitchLegsToLink(SwitchLeg assignedSwitchLeg)
        {
            // Sensors assigned to the leg's enclosure device are saved here because assigning a
            // leg to the link removes them; they are put back at the end.
            Dictionary<SensorTypes, Sensor> assignedSensors = new Dictionary<SensorTypes, Sensor>();
            // When auto-unassign is off, the leg is only subscribed and stays where it is.
            if (!AutoUnassignSwitchLegFromSwitchLegController)
            {
                assignedSwitchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
            }
            else if (assignedSwitchLeg.SwitchLegControllerAssignedTo != this.AssociatedSwitchLegController)
            {
                // Get Link color association.
                GraphicalLinkColorAssociation assignedAssociation = null;

                EnclosureDevice ownerDevice;
                // Throws if the leg has no fixture assignments, since First() needs at least one.
                Fixture switchlegFixture = assignedSwitchLeg.GetFixtureAssignments().First().AssignedFixture;
                // if enclosure device is this devices parent ,then save the assigned sensors
                // for reassign after the switchleg is assigned to the link
                // as that process removes all the assigned sensors
                if (assignedSwitchLeg.ZonableControllerAssignedTo != null)
                {
                    // Sensors and the link colour association are saved only when the leg has a
                    // ballast link and sits on an EnclosureDevice.
                    Link ballastCtrlLink = assignedSwitchLeg.AssociatedBallastLink;
                    ownerDevice = assignedSwitchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                    if (ballastCtrlLink != null && ownerDevice != null)
                    {
                        assignedSensors = ownerDevice.GetAssignedSensorsForDevice();
                        assignedAssociation = ballastCtrlLink.AssociatedGraphicalLinkColorAssociation;
                    }

                    // if this is an eco or ecosytem device ,unassign the switch leg because it is going to be re-assigned if necesssary
                    // later on. the sensors are reassigned at the end of this method.
                    if (switchlegFixture != null && (switchlegFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Eco ||
                        switchlegFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.EcoSystem))
                    {
                        // Eco and EcoSystem fixtures leave the link first, because they may be
                        // placed on it again below.
                        assignedSwitchLeg.UnassignFromLink();
                    }
                }

                // When the leg belongs on the link, it is assigned to the link of every link node
                // on the parent that owns its link; otherwise it goes to this control's switch leg
                // controller.
                if (ShouldSwitchLegBeAssignedOnLink(assignedSwitchLeg))
                {
                    //iterate though link nodes and if the owner link node is present assign the switchleg to it
                    foreach (LinkNode linkNode in ((DomainDeviceBase)BelridorParent).GetLinkNodes())
                    {
                        if (linkNode.LinkNodeInfo.IsLinkOwner)
                        {
                            //it does not matter than an individual eco or an ecosystem as this type is determined by the fl=xture below in the call 
                            Link linkAssignedTo = linkNode.LinkAssignedTo;
                            assignedSwitchLeg.AssignToLink(linkAssignedTo);
                        }
                    }

                    // The owner device is read again after the link assignment, and the saved
                    // sensors and colour association are applied to it.
                    ownerDevice = assignedSwitchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                    if (ownerDevice != null)
                    {
                        ownerDevice.ReassignSensorsOnNewDevice(assignedSensors);
                        // Retain the assignment color for graphical association
                        assignedSwitchLeg.RetainLinkColorAssociationOnLinkUpdate(assignedAssociation);
                    }
                }
                else
                {
                    // With no controller, a leg that does not belong on the link stays unassigned.
                    if (this.AssociatedSwitchLegController != null)
                    {
                        this.AssociatedSwitchLegController.AssignSwitchLeg(assignedSwitchLeg);
                    }
                }
                // Stairwell fixture devices get no handler, so later leg changes are not tracked
                // for them.
                if (!(this.BelridorParent as DomainDeviceBase).IsStairwellFixtureDevice)
                {
                    // add handler for property changed for assigned switchleg.
                    assignedSwitchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// determine if the zone should be assigned to the link
        /// </summary>
        /// <param name="zone">zone to check if assignable to link.</param>
        /// <returns>returns true if these conditions are met
        /// 1.) zone has eco fixture present
        /// 2.) The product configured as classic/qsys
        /// 3.) zone control unit has an eco/eco-ecosystem ballast associated device type configured
        /// 4.) IF triac zcu type, then the zone should not be a single non smart switchleg</returns>
        public bool ShouldZoneBeAssignedOnLink(Zone zone)
        {
            // grab a copy of the switchleg fixture to be used as if it is eco\ecosystem,
            // the fixture should have the link assigned for that entire link and not indvidual switchlegs
            Fixture switchlegFixture = zone.GetAssignedSwitchLegs().First().GetFixtureAssignments().First().AssignedFixture;
            // Needs a ControlStationDevice parent with an eco or DALI link; otherwise the answer
            // is false. The zone must have at least one leg with a fixture assignment, or First()
            // throws.
            DomainDeviceBase parentDevice = this.BelridorParent as ControlStationDevice;

            if (parentDevice != null && parentDevice.HasEcoOrDaliLink)
            {
                List<BallastInterfaceResult> ballastInterfaces = new List<BallastInterfaceResult>();

                // Ballast interface results are only computed when the parent owns a DALI link.
                if (parentDevice.GetOwnerLinkNodes(LinkType.Dali).Count > 0)
                {
                    ballastInterfaces = zone.GetBallastInterfaceResults(this).ToList<BallastInterfaceResult>();
                }

                // Only the Qsys product can return true. There, a smart fixture or any ballast
                // interface makes it true unless the controller is a triac type and the zone has
                // exactly one non-smart leg; for example, one non-smart leg on a triac controller
                // gives false, and two legs give true.
                if (GulliverConfiguration.Instance.ProductType == ProductType.Qsys)
                {
                    if (switchlegFixture.IsSmartLoadFixture || ballastInterfaces.Count > 0)
                    {
                        return (!(this.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController &&
                                    zone.GetAssignedSwitchLegs().Count() == 1 &&
                                    !zone.GetAssignedSwitchLegs().First().IsSmartLoad));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the switch leg is updated on link.
        /// </summary>
        /// <param name="assignedSwitchLeg">The assigned switch leg.</param>
        /// <returns>whether the switch leg is updated on link.</returns>
        public bool ShouldSwitchLegBeAssignedOnLink(SwitchLeg assignedSwitchLeg)
        {
            // False unless the device supports loads on link, the leg has at least one fixture
            // assignment and the parent is a ControlStationDevice with an eco or DALI link.
            if (this.IsDeviceSupportLoadsOnLink)
            {
                if(assignedSwitchLeg.ObservableFixtureAssignments.Count > 0)
                {
                    // grab a copy of the switchleg fixture to be used as if it is eco\ecosystem,
                    // the fixture should have the link assigned for that entire link and not indvidual switchlegs
                    Fixture switchlegFixture = assignedSwitchLeg.GetFixtureAssignments().First().AssignedFixture;
                    DomainDeviceBase parentDevice = this.BelridorParent as ControlStationDevice;

                    if (parentDevice != null && parentDevice.HasEcoOrDaliLink)
                    {
                        // The leg's zone parameters are used both for the ballast check and for
                        // the load interface check below.
                        ZoneParameters assignedZoneParameters = assignedSwitchLeg.GetZoneParameters();

                        // If the Inclandsent/Halogen load type is sent to Loads On Link adjust/validate the ballast
                        // This is to prevent the warning for ballast not compatible with the load type i.e Incandesent/Halogen
                        List<BallastInterfaceResult> ballastInterfaces = new List<BallastInterfaceResult>();
                        if(parentDevice.GetOwnerLinkNodes(LinkType.Dali).Count > 0)
                        {
                            // On a DALI link with an Eco fixture, the ballast is replaced by the
                            // first valid ballast for the fixture when the current one is not in
                            // the valid list; this changes the object GetZoneParameters returned
                            // before the ballast interfaces are computed.
                            if(switchlegFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Eco)
                            {
                                var validBallasts = BallastCalculator.GetFilteredBallastList(assignedZoneParameters.LoadType,
                                    (int)switchlegFixture.LampWattage, (int)switchlegFixture.LampQuantity,
                                    switchlegFixture.DimmingRange, switchlegFixture.FixtureLampType);

                                if (validBallasts.Count > 0 && !validBallasts.Any(ballast => ballast.ModelInfo.Equals(assignedZoneParameters.BallastInfo)))
                                {
                                    assignedZoneParameters.BallastInfo = validBallasts[0].ModelInfo;
                                }
                            }

                            // Without a DALI owner link node, the interface list stays empty and
                            // only a smart fixture can make the result true.
                            ballastInterfaces = BallastInterfaceDataManager.Instance.GetBallastInterfaceResults(assignedZoneParameters).ToList<BallastInterfaceResult>();
                        }

                        if (switchlegFixture.IsSmartLoadFixture || ballastInterfaces.Count > 0)
                        {
                            // A triac controller whose leg is the only one in its zone keeps a
                            // non-smart load unless the controller will not control it and has no
                            // load interfaces for the leg; a smart leg always goes to the link.
                            if (this.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController &&
                                assignedSwitchLeg.AssociatedZone != null && assignedSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() == 1)
                            {
                                // If the switch leg controller does not control the loads,
                                // then control load through the link by adding it to the link
                                // else (if control loads by the connected controller) do not assign
                                if (assignedSwitchLeg.IsSmartLoad)
                                {
                                    return true;
                                }
                                else if(!LoadInterfaceCalculator.WillSwitchLegControllerInfoControlLoad(
                                    AssociatedSwitchLegController.SwitchLegControllerInfo, assignedZoneParameters, ((DomainDeviceBase)AssociatedSwitchLegController.BelridorParent).GetDeviceParameters().NumberOfFinsBroken,
                                    ((DomainDeviceBase)AssociatedSwitchLegController.BelridorParent).GetDeviceParameters().IsNeutralAvailable, ((DomainDeviceBase)AssociatedSwitchLegController.BelridorParent).GetDeviceParameters().BreakerSizeType) &&
                                    AssociatedSwitchLegController.GetLoadInterfacesForSwitchLeg(assignedSwitchLeg, assignedZoneParameters.TotalWattage != 0).Count == 0)
                                {
                                    return true;
                                }                                
                            }
                            else
                            {
                                // Every other controller type, or a zone with more than one leg,
                                // puts a smart or ballast-backed leg on the link.
                                return true;
                            }
                        }
                    }
                }                
            }
            return false;
        }


        /// <summary>
        /// Loads the Assigned Zone
        /// </summary>
        /// <param name="newZone">Assigned Zone</param>
        private void LoadAssignedZone(Zone newZone)
        {
            // Used on reload: the zone is set without rewiring legs or marking dirty, and only the
            // handlers are attached again.
            if (this.AssignedZone == null || !this.AssignedZone.Equals(newZone))
            {
                this.AssignedZone = newZone;
            }

            this.AddEventHandlers();
        }

        /// <summary>
        /// Adds all event handlers on fixture and zone object.
        /// </summary>
        internal void AddEventHandlers()
        {
            // Handlers are attached only for a non-remote zone with legs on a parent that is not a
            // stairwell fixture device.
            if (this.AssignedZone != null && !IsRemoteZone && this.AssignedZone.GetAssignedSwitchLegs().Any()
                    && !(this.BelridorParent as DomainDeviceBase).IsStairwellFixtureDevice)
            {
                if (AssociatedSwitchLegController != null)
                {
                    if (this.AssociatedSwitchLegController.AssignedSwitchLeg != null)
                    {
                        // When the controller already holds a leg, only that leg is subscribed;
                        // with no leg on it, a Qsys smart-load zone subscribes every leg instead.
                        this.AssociatedSwitchLegController.AssignedSwitchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                    }
                    else if (GulliverConfiguration.Instance.ProductType == ProductType.Qsys && AssignedZone.IsSmartLoadZone())
                    {
                        foreach (SwitchLeg switchLeg in this.AssignedZone.GetAssignedSwitchLegs())
                        {
                            switchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                        }
                    }
                }

                // For QuantumResi and RadioRa3 products every leg gets −= then +=, so a leg
                // already subscribed above still ends up with a single handler.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    foreach (SwitchLeg switchLeg in this.AssignedZone.GetAssignedSwitchLegs())
                    {
                        switchLeg.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                        switchLeg.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedSwitchLeg_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the association call back.
        /// </summary>
        /// <param name="callbackMethods">The call back methods to be set for association</param>
        public void SetAssociationCallback(AssociationCallbackMethods<ZoneControlUI, Zone> callbackMethods)
        {
            // Set the call back methods
            callbackMethods.SetCallbackMethods(
                new AssociationBase<ZoneControlUI, Zone>.GetAssignedObjectMethod(this.GetAssignedZone),
                new AssociationBase<ZoneControlUI, Zone>.SetAssignedObjectMethod(this.SetAssignedZone),
                this.AssignedZone != null ? new AssociationBase<ZoneControlUI, Zone>.UnassignObjectMethod(this.AssignedZone.UnassignZoneControlUI) : callbackMethods.NullUnassignDelegate,
                new AssociationBase<ZoneControlUI, Zone>.LoadAssignedObjectMethod(this.LoadAssignedZone));
        }
        #endregion Association Methods

        #region Copy Clone Romote Methods
        /// <summary>
        /// Copies the zone control ui specific properties from this instance to an other instance
        /// </summary>
        /// <param name="target">The target instance to copy to</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be a ZoneControlUI or the cast throws. Public setters go through
            // SetProperty, so the business rules run on the target, and AssignedZone is not
            // copied.
            ZoneControlUI copyZoneControlUI = (ZoneControlUI)target;
            copyZoneControlUI.Name = this.Name;
            copyZoneControlUI.IsSpare = this.IsSpare;
            copyZoneControlUI.LocalButtonDoubleTapPresetLevel = this.LocalButtonDoubleTapPresetLevel;
            copyZoneControlUI.DoubleTapFadeTimeOrRateValue = this.DoubleTapFadeTimeOrRateValue;
            copyZoneControlUI.DoubleTapFadeType = this.DoubleTapFadeType;
            copyZoneControlUI.LocalButtonPresetLevel = this.LocalButtonPresetLevel;
            copyZoneControlUI.PressFadeOffTimeOrRateValue = this.PressFadeOffTimeOrRateValue;
            copyZoneControlUI.PressFadeOffType = this.PressFadeOffType;
            copyZoneControlUI.PressFadeOnTimeOrRateValue = this.PressFadeOnTimeOrRateValue;
            copyZoneControlUI.ZoneOnIndicatorIntensity = this.ZoneOnIndicatorIntensity;
            copyZoneControlUI.ZoneOffIndicatorIntensity = this.ZoneOffIndicatorIntensity;
            copyZoneControlUI.PressFadeOnType = this.PressFadeOnType;
            copyZoneControlUI.LongFadeToOffPrefadeTime = this.LongFadeToOffPrefadeTime;
            copyZoneControlUI.LongFadeToOffTimeOrRateValue = this.LongFadeToOffTimeOrRateValue;
            copyZoneControlUI.LongFadeToOffType = this.LongFadeToOffType;
            copyZoneControlUI.RaiseLowerRate = this.RaiseLowerRate;
            copyZoneControlUI.SaveAlways = this.SaveAlways;
            copyZoneControlUI.IsRemoteZone = this.IsRemoteZone;

            // The subtype extras assume the target is the same subtype as this object, or the cast
            // throws.
            if (this is HeatingVentilationAirConditioningZoneControlUI)
            {
                HeatingVentilationAirConditioningZoneControlUI copyHVACZoneControlUI = (HeatingVentilationAirConditioningZoneControlUI)target;
                HeatingVentilationAirConditioningZoneControlUI hvacZoneControlUI = (HeatingVentilationAirConditioningZoneControlUI)this;
                copyHVACZoneControlUI.SeeTempModeLedIntensity = hvacZoneControlUI.SeeTempModeLedIntensity;
                copyHVACZoneControlUI.TemperatureLedIntensity = hvacZoneControlUI.TemperatureLedIntensity;
            }
            else if (this is SliderZoneControlUI)
            {
                SliderZoneControlUI copySliderZoneControlUI = (SliderZoneControlUI)target;
                SliderZoneControlUI sliderZoneControlUI = (SliderZoneControlUI)this;
                copySliderZoneControlUI.SliderLowEndType = sliderZoneControlUI.SliderLowEndType;
            }
        }

        /// <summary>
        /// Determines whether this instance is a clone of the specified object.
        /// </summary>
        /// <param name="cloneDomainObject"></param>
        /// <returns>
        /// 	<c>true</c> if this instance is clone of the specified object.
        ///  otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The argument must be a ZoneControlUI or the cast throws.
            ZoneControlUI zoneControlUI = (ZoneControlUI)cloneDomainObject;

            if (zoneControlUI.IsSpare == this.IsSpare &&
                zoneControlUI.LocalButtonDoubleTapPresetLevel == this.LocalButtonDoubleTapPresetLevel &&
                zoneControlUI.DoubleTapFadeTimeOrRateValue == this.DoubleTapFadeTimeOrRateValue &&
                zoneControlUI.DoubleTapFadeType == this.DoubleTapFadeType && zoneControlUI.LocalButtonPresetLevel == this.LocalButtonPresetLevel &&
                zoneControlUI.PressFadeOffTimeOrRateValue == this.PressFadeOffTimeOrRateValue && zoneControlUI.PressFadeOffType == this.PressFadeOffType &&
                zoneControlUI.PressFadeOnTimeOrRateValue == this.PressFadeOnTimeOrRateValue && zoneControlUI.PressFadeOnType == this.PressFadeOnType &&
                zoneControlUI.LongFadeToOffPrefadeTime == this.LongFadeToOffPrefadeTime && zoneControlUI.LongFadeToOffTimeOrRateValue == this.LongFadeToOffTimeOrRateValue &&
                zoneControlUI.LongFadeToOffType == this.LongFadeToOffType && zoneControlUI.RaiseLowerRate == this.RaiseLowerRate &&
                zoneControlUI.SaveAlways == this.SaveAlways && zoneControlUI.IsRemoteZone == this.IsRemoteZone &&
                zoneControlUI.ZoneOnIndicatorIntensity == this.ZoneOnIndicatorIntensity && zoneControlUI.ZoneOffIndicatorIntensity == this.ZoneOffIndicatorIntensity)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the parent of this zone control ui based on the parent object type
        /// </summary>
        /// <param name="parentObjectType">The parent object type</param>
        /// <param name="parentID">The parent ID</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Five station-related parent types all load through ControlStationDevice.Fetch;
            // enclosure and processor parents use their own fetch, and the parent is only loaded
            // when first read.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.Dimmer3ChannelUI:
                case ObjectType.KeypadParameterization:
                case ObjectType.QSGUI:
                case ObjectType.KeypadParameterizationForDesignerIllustration:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
                default:
                    // Any other parent type stops the load with an exception naming both types.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ZoneControlUIParentTypeInvalid, parentObjectType, this.ObjectType);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Set the control number for the ZCUI in the case of DMX.
        /// </summary>
        /// <param name="dmxChannelNumber">The next available DMX channel</param>
        internal void SetControlNumberForDMX(ushort dmxChannelNumber)
        {
            // Only the lazy info lookup reads this field, and only while no info has been cached
            // yet.
            this.controlNumber = dmxChannelNumber;
        }

        /// <summary>
        /// Connects the specified connection parameters.
        /// </summary>
        /// <param name="connectionParameters">The connection parameters.</param>
        public void Connect(IConnectionParameters connectionParameters)
        {
            Zone newZone = null;
            // The connectable must be a FixtureAssignment or the cast throws; the zone comes from
            // its parent switch leg, and a leg with no associated zone assigns nothing.
            SwitchLeg swLeg = ((FixtureAssignment)connectionParameters.Connectable).BelridorParent as SwitchLeg;
            if (swLeg != null)
            {
                newZone = swLeg.AssociatedZone;
            }

            if (newZone != null)
            {
                this.AssignZone(newZone);
            }
        }

        /// <summary>
        /// Disconnects the specified item.
        /// </summary>
        /// <param name="item">The peer item.</param>
        public void Disconnect(IConnectable item)
        {
            Zone oldZone = null;
            // Same cast as Connect; the zone unassigned is the leg's current zone, which may
            // differ from this control's AssignedZone.
            SwitchLeg swLeg = ((FixtureAssignment)item).BelridorParent as SwitchLeg;
            if (swLeg != null)
            {
                oldZone = swLeg.AssociatedZone;
            }

            if (oldZone != null)
            {
                this.UnassignZone(oldZone);
            }
        }

        /// <summary>
        /// Gets the connection owner.
        /// </summary>
        /// <value>The connection owner.</value>
        public IConnectionOwner ConnectionOwner
        {
            // Null when the parent does not implement IConnectionOwner, which skips the graphical
            // updates elsewhere in this class.
            get { return this.BelridorParent as IConnectionOwner; }
        }

        /// <summary>
        /// Gets the connection types.
        /// </summary>
        /// <value>The connection types.</value>
        public virtual IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                // Find out which types of connection type this zone is currently using
                if (this.AssignedZone == null)
                {
                    // An unassigned control offers both connection types; an assigned one offers
                    // only the type matching whether its zone is a smart-load zone.
                    return new OutputConnection[] { OutputConnection.NonEcoDaliZone, OutputConnection.EcoDaliZone };
                }
                else if (this.AssignedZone.IsSmartLoadZone())
                {
                    return new OutputConnection[] { OutputConnection.EcoDaliZone };
                }
                else
                {
                    return new OutputConnection[] { OutputConnection.NonEcoDaliZone };
                }
            }
        }

        /// <summary>
        /// Updates the connected connectables.
        /// </summary>
        public void UpdateConnectedConnectables()
        {
            // Raised on every zone assignment through SetAssignedZone.
            this.OnPropertyChanged("Connectables");
        }

        /// <summary>
        /// Checks if more connectables can be connected to the zone control ui
        /// </summary>
        /// <value><c>true</c> if [allow more connectable]; otherwise, <c>false</c>.</value>
        public bool AllowMoreConnectable
        {
            // Only an unassigned, non-remote control accepts a connection, so it holds at most one
            // zone.
            get { return this.AssignedZone == null && !this.IsRemoteZone; }
        }

        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <value>The order.</value>
        public int Order
        {
            // Ordering follows the persisted SortOrder column.
            get { return this.SortOrder; }
        }
        #endregion
    }
}
