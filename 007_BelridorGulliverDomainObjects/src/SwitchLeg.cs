/*
 * Holds the field state of a switched lighting load, as one part of a partial class, including the
 * constant bounds for its manual-override and electronic-bypass levels. The zone and controller
 * are held as lazy references keyed by a uint and an ObjectType, so they are resolved only when
 * read. The class also keeps level, emergency, daylight, lamp and group-membership data, along
 * with the details that the cloud and project sync interfaces it implements rely on.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Engraving;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.TelsaTra;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a switched load.
    /// </summary>
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IDaylightable, IBelridorCloudSyncable, IMyProjectSyncable, IEmergencyLoad
    {
        /// <summary>
        /// The CloudSyncableObjectDetails for this object
        /// </summary>
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;

        /// <summary>
        /// Manual override levels range from MinManualOverrideLevel to this value, which is 0 to
        /// 100.
        /// </summary>
        public const byte MaxManualOverrideLevel = 100;

        public const byte MinManualOverrideLevel = 0;

        /// <summary>
        /// The ballast interface
        /// </summary>
        private Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface;

        /// <summary>
        /// Starts as null. While it is null, no controller model ID is held.
        /// </summary>
        private uint? lazyLoadedELCDModelInfoID = null;

        /// <summary>
        /// The default sits at the top of the 0 to 100 manual override range.
        /// </summary>
        public const byte DefaultManualOverrideLevel = 100;

        /// <summary>
        /// Electronic bypass levels range from MinElectronicBypassLevel to this value, which is 0
        /// to 100.
        /// </summary>
        public const byte MaxElectronicBypassLevel = 100;

        public const byte MinElectronicBypassLevel = 0;

        /// <summary>
        /// The default sits at the bottom of the 0 to 100 bypass range.
        /// </summary>
        public const byte DefaultElectronicBypassLevel = 0;

        /// <summary>
        /// Keeps the activation-state name in one constant so every reference to it uses the same
        /// spelling.
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";

        /// <summary>
        /// Holds the zone as a lazy reference keyed by uint and ObjectType, so the Zone is resolved
        /// only when it is needed.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Zone> associatedZone;

        private FixtureAssignmentList childFixtureAssignments;

        /// <summary>
        /// Holds the controller the same way as the zone, typed as ZonableControllerBase so any
        /// zonable controller type fits.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase> associatedController;

        /// <summary>
        /// Nullable, so null marks a load that has no output number on the link.
        /// </summary>
        private ushort? outputNumberOnLink;

        private LoadType currentLoadType;

        private byte absoluteMinimumLevel;

        private byte electronicBypassLevel;

        private byte inrushDelay;

        private ushort lowEnd;

        private SwitchLegRuntimeDomainObject runtimeSwitchLeg;

        /// <summary>
        /// Starts as EmergencyModeType.Normal until an emergency mode is set.
        /// </summary>
        private EmergencyModeType emergencyModeType = EmergencyModeType.Normal;

        private bool isNightLight;

        private byte programmedOffLevel;

        /// <summary>
        /// Controllable Output Number
        /// </summary>
        private string controllableOutputNumber;

        private string feed;

        /// <summary>
        /// AFCI
        /// </summary>
        private bool afci = false;

        /// <summary>
        /// The daylight value object
        /// </summary>
        private DaylightValueObject daylightValueObject;

        /// <summary>
        /// Holds the lamp settings that this class exposes as an ILampSettingsContainerOwner.
        /// </summary>
        private LampSettingsContainer lampSettingsContainer;

        /// <summary>
        /// Records which switch leg groups this load belongs to, one association entry per group.
        /// </summary>
        private AssociationList<SwitchLegGroupSwitchLegAssociation, SwitchLeg> assignedSwitchLegGroupSwitchLegAssociations;

        /// <summary>
        /// List which holds switch leg types.
        /// </summary>
        private static List<ObjectType> switchLegTypes = new List<ObjectType>() { ObjectType.SwitchLeg, ObjectType.HIGHPOWERSWITCH, ObjectType.ELVSWITCH, ObjectType.ECOSYSTEMSWITCH, ObjectType.SPECTRUMTUNABLESWITCH, ObjectType.ShadeSwitchLeg, ObjectType.VenetianBlindSwitchLeg, ObjectType.DeviceSwitchLeg };

        /// <summary>
        /// Object activation state.
        /// </summary>
        private ObjectActivationState objectActivationState;

        /// <summary>
        /// Caps gain groups at 4 on a standalone link.
        /// </summary>
        public const int MAX_GAIN_GROUPS_ON_STANDALONE_LINK = 4;
        /// <summary>
        /// Caps gain groups at 2 on a POW PAK ECO.
        /// </summary>
        public const int MAX_GAIN_GROUPS_ON_POW_PAK_ECO = 2;

        private IGraphicalData graphicalData;

        /// <summary>
        /// Maps project items to domain objects for the project sync.
        /// </summary>
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;
    }
}
