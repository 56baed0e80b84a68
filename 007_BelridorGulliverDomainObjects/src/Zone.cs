/*
 * Declares the constants and private state behind the Zone partial class: its number and optional
 * link address, association lists for zonables, zone controls, timeclocks, touchscreen interfaces
 * and climate areas, plus its colour, layer, configuration, activation state, runtime counterpart
 * and identifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Common;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
        #region Public Members

        /// <summary>
        /// Signed, unlike the uint number and count bounds below, so -1 lies outside all of them.
        /// </summary>
        public const int EmergencyInvalidValue = -1;
        public const int MaxZonableCount=99;
        public const uint MaxZoneNumber = 999;
        public const uint MaxZoneCount = 100;

        #endregion

        #region Private members

        /// <summary>
        /// Holds the property name as one constant so its spelling lives in one place.
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";
        private AssociationList<IZonable, Zone> zonables;
        private AssociationList<ZoneControlUI, Zone> assignedZoneControlUIs;
        private uint zoneNumber;
        /// <summary>
        /// Nullable so that "no address" stays distinct from address 0.
        /// </summary>
        private uint? addressOnLink;
        private RaiseLowerConfiguration raiseLowerConfiguration;
        private ControlType currentControlType;
        /// <summary>
        /// The master device is kept both as a numeric id and as an object reference.
        /// </summary>
        private uint communicationsMasterDeviceId;
        private DomainDeviceBase communicationsMasterDevice;
        /// <summary>
        /// The other side of this association is typed as ProjectDomainObjectBase, not Zone.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
        private AssociationList<TouchscreenZoneUserInterface, Zone> associatedTouchscreenZoneUserInterfaces;
        private AssociationList<HvacZoneAreaAssociation, Zone> associatedHvacZoneAreaAssociation;
        /// <summary>
        /// Created here, so the colour starts non-null for every new zone.
        /// </summary>
        private ZoneColorInfo zoneColor = new ZoneColorInfo();
        /// <summary>
        /// Static, so every Zone instance shares this one list; it is AvailableZoneTypes (its getter's own list is never
        /// built) and holds the types the zone classes carry, under which the cache holds them.
        /// </summary>
        private static List<ObjectType> zoneTypes = new List<ObjectType> { ObjectType.Zone, ObjectType.WirelessZone,ObjectType.WrlsEmergency,
            ObjectType.ShadeZone, ObjectType.SoftSheerZone, ObjectType.VenetianBlindZone, ObjectType.HVACZone, ObjectType.PhantomHVACZone, ObjectType.DeviceZone, ObjectType.ChromaZone};
        private Belridor.Gulliver.Infrastructure.ObjectActivationState objectActivationState;
        private ZoneConfigurations zoneConfiguration;
        private ZoneLayerType zoneLayer;
        private ZoneRuntimeDomainObject runtimeZone=null;
        /// <summary>
        /// Starts as Guid.Empty until a value is assigned.
        /// </summary>
        private Guid guid = Guid.Empty;
        private AreaBasedAssignableObject assignableObjectHelper;
        #endregion 
    }
}
