/*
 * Maps drawing item kinds (GraphicalItemType) to a domain ObjectType and to a paste category, and
 * sorts kinds into groups: annotation, copyable, device, fixture, connection-capable,
 * selection-only and area-child. Each helper is a plain switch or comparison with no shared state,
 * so the calls can be made in any order. GetObjectType and GetPasteType throw
 * NotSupportedException for any kind they do not list, while the Is and Can predicates return
 * false instead. Copying is split into kinds backed by domain objects and annotation kinds copied
 * without them, and CanCopy accepts either.
 */
using System;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class defines the required gui related extension methods for GraphicalItemType
    /// </summary>
    public static class GraphicalItemTypeExtensionMethods
    {
        /// <summary>
        /// Returns the domain object type behind a drawing item kind; for example FloorPlan maps to
        /// GraphicalFloorPlan and TLinkNode to LinkNode, while annotation kinds such as Line throw
        /// rather than returning Invalid.
        /// </summary>
        public static ObjectType GetObjectType(this GraphicalItemType graphicalItemType)
        {
            // The Invalid start value is never returned, because every path through the switch
            // either assigns a mapped type or throws.
            ObjectType objectType = ObjectType.INVALID;

            switch (graphicalItemType)
            {
                case GraphicalItemType.Area:
                    objectType = ObjectType.Area;
                    break;

                case GraphicalItemType.Enclosure:
                    objectType = ObjectType.Enclosure;
                    break;

                case GraphicalItemType.Sensor:
                    objectType = ObjectType.Sensor;
                    break;

                case GraphicalItemType.FloorPlan:
                    objectType = ObjectType.GraphicalFloorPlan;
                    break;

                case GraphicalItemType.FixtureAssignment:
                    objectType = ObjectType.FixtureAssignment;
                    break;

                case GraphicalItemType.SwitchLegGroup:
                    objectType = ObjectType.SwitchLegGroup;
                    break;

                case GraphicalItemType.ControlStation:
                    objectType = ObjectType.ControlStation;
                    break;

                case GraphicalItemType.TLinkNode:
                    objectType = ObjectType.LinkNode;
                    break;

                case GraphicalItemType.ShadeSwitchLeg:
                    objectType = ObjectType.ShadeSwitchLeg;
                    break;
                
                case GraphicalItemType.SmartLamp:
                    objectType = ObjectType.SmartLamp;
                    break;

                // Line, Note, Perimeter, Cloud, Void and any other unlisted kind end here, so
                // callers must pass only kinds that have a backing domain object.
                default:
                    throw new NotSupportedException("Not supported for this GraphicalItemType");
            }

            return objectType;
        }

        /// <summary>
        /// Check if the give GraphicalItemType is one of the annotation types without actually fetching the annotation
        /// template
        /// </summary>
        public static bool IsAnnotationType(this GraphicalItemType graphicalItemType)
        {
            // These four kinds are exactly the ones CanCopyItemsWithoutDomainObjects accepts, so
            // every annotation kind is copyable without a domain object.
            return
                (graphicalItemType == GraphicalItemType.Perimeter || graphicalItemType == GraphicalItemType.Note ||
                 graphicalItemType == GraphicalItemType.Line || graphicalItemType == GraphicalItemType.Cloud);
        }

        /// <summary>
        /// Groups kinds by how a paste is handled: Enclosure, Sensor and ControlStation all share
        /// DeviceLocation, and FixtureAssignment pastes as SwitchLeg. TLinkNode, ShadeSwitchLeg and
        /// SmartLamp, which GetObjectType accepts, throw here, as do annotation kinds.
        /// </summary>
        public static PasteTypes GetPasteType(this GraphicalItemType graphicalItemType)
        {
            // None is never returned; each listed case assigns a value and every other kind
            // throws.
            PasteTypes pasteType = PasteTypes.None;

            switch (graphicalItemType)
            {
                case GraphicalItemType.Area:
                    pasteType = PasteTypes.Area;
                    break;
                case GraphicalItemType.Enclosure:
                case GraphicalItemType.Sensor:
                case GraphicalItemType.ControlStation:
                    pasteType = PasteTypes.DeviceLocation;
                    break;
                case GraphicalItemType.FloorPlan:
                    pasteType = PasteTypes.Floor;
                    break;
                case GraphicalItemType.FixtureAssignment:
                    pasteType = PasteTypes.SwitchLeg;
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    pasteType = PasteTypes.SwitchLegGroup;
                    break;
                default:
                    throw new NotSupportedException("Not supported for this GraphicalItemType");
            }

            return pasteType;
        }

        /// <summary>
        /// Checks if the given types can be copy/pasted
        /// </summary>
        public static bool CanCopy(this GraphicalItemType graphicalItemType)
        {
            // The two sets do not overlap, so a kind is copyable when it is either domain-backed
            // (for example Sensor) or an annotation (for example Cloud); FloorPlan, TLinkNode and
            // Void fall in neither and return false.
            return CanCopyItemsWithDomainObjects(graphicalItemType) || CanCopyItemsWithoutDomainObjects(graphicalItemType);
        }

        /// <summary>
        /// Checks if it can copy items with corresponding domain objects
        /// </summary>
        public static bool CanCopyItemsWithDomainObjects(this GraphicalItemType graphicalItemType)
        {
            // Unlike GetObjectType, this leaves out FloorPlan and TLinkNode, so those kinds have a
            // domain type but are not copied.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Area:
                case GraphicalItemType.Enclosure:
                case GraphicalItemType.FixtureAssignment:
                case GraphicalItemType.Sensor:
                case GraphicalItemType.SwitchLegGroup:
                case GraphicalItemType.ControlStation:
                case GraphicalItemType.ShadeSwitchLeg:
                case GraphicalItemType.SmartLamp:

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the annotation kinds only; they are copied as drawing items with no backing
        /// domain object.
        /// </summary>
        public static bool CanCopyItemsWithoutDomainObjects(this GraphicalItemType graphicalItemType)
        {
            switch (graphicalItemType)
            {

                case GraphicalItemType.Line:
                case GraphicalItemType.Note:
                case GraphicalItemType.Perimeter:
                case GraphicalItemType.Cloud:

                    return true;

                default:
                    return false;
            }
        }


        /// <summary>
        /// Only ShadeSwitchLeg has its connection rebuilt when its power information changes; every
        /// other kind returns false.
        /// </summary>
        public static bool ShouldRecreateConnectionOnPowerInfoUpdated(this GraphicalItemType graphicalItemType)
        {
            return graphicalItemType == GraphicalItemType.ShadeSwitchLeg;
        }

        /// <summary>
        /// Determines if the type is a device
        /// </summary>
        public static bool IsDevice(this GraphicalItemType graphicalItemType)
        {
            // These are the same three kinds GetPasteType treats as DeviceLocation.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Enclosure:
                case GraphicalItemType.Sensor:
                case GraphicalItemType.ControlStation:
                    return true;
    
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the type is connection supported
        /// </summary>
        public static bool IsConnectionSupported(this GraphicalItemType graphicalItemType)
        {
            // Accepts every kind GetObjectType maps except Area and FloorPlan; annotation kinds
            // and Void return false.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Enclosure:
                case GraphicalItemType.FixtureAssignment:
                case GraphicalItemType.Sensor:
                case GraphicalItemType.SwitchLegGroup:
                case GraphicalItemType.ControlStation:
                case GraphicalItemType.TLinkNode:
                case GraphicalItemType.ShadeSwitchLeg:
                case GraphicalItemType.SmartLamp:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the connection not supported but requires selection
        /// </summary>
        public static bool IsConnectionNotSupportedButSelectionRequired(this GraphicalItemType graphicalItemType)
        {
            // Area and the four annotation kinds take part in selection without having
            // connections; no kind is accepted both here and by IsConnectionSupported.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Area:
                case GraphicalItemType.Line:
                case GraphicalItemType.Note:
                case GraphicalItemType.Perimeter:
                case GraphicalItemType.Cloud:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the type to be fixture
        /// </summary>
        public static bool IsFixture(this GraphicalItemType graphicalItemType)
        {
            // ShadeSwitchLeg is not counted as a fixture, although it is connection-capable and
            // copyable.
            switch (graphicalItemType)
            {
                case GraphicalItemType.FixtureAssignment:
                case GraphicalItemType.SwitchLegGroup:
                case GraphicalItemType.SmartLamp:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the given GraphicalItemType can be a child of an area.
        /// </summary>
        public static bool IsAreaChild(this GraphicalItemType graphicalItemType)
        {
            // Area is listed, so areas may sit inside other areas; Void counts as an area child
            // even though GetObjectType has no mapping for it, while FloorPlan, TLinkNode and
            // annotation kinds do not.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Area:
                case GraphicalItemType.Enclosure:
                case GraphicalItemType.FixtureAssignment:
                case GraphicalItemType.Void:
                case GraphicalItemType.Sensor:
                case GraphicalItemType.ControlStation:
                case GraphicalItemType.SwitchLegGroup:
                case GraphicalItemType.ShadeSwitchLeg:
                case GraphicalItemType.SmartLamp:
                    return true;
                default:
                    return false;
            }
        }

    }
}
