/*
 * Sends the creation and loading of floor-plan drawable items to the concrete class for each
 * GraphicalItemType. There are three switch-based entry points. The first builds an item from a
 * data reader row whose GraphicalItemType column picks the class. The second fetches an item by id
 * when the caller already knows its kind. The last two overloads create new items, either from
 * drawing data or from an existing domain object. Each case only forwards to the chosen class's
 * own static method, and a kind with no case throws NotImplementedException.
 */
using System;

using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds no state; every method is a pure dispatch on the item kind, so adding a kind means
    /// adding a case to each switch that should support it.
    /// </summary>
    internal static class GraphicalObjectFactory
    {
        /// <summary>
        /// Instantiate a new object of type InfoObject if not in current in cache. If it is in cache return the cached version.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        internal static GraphicalDomainObjectBase CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            GraphicalDomainObjectBase infoObject = null;
            // The column is read as a byte and cast straight to the enum, so the row must carry
            // GraphicalItemType. A value with no case below, including one outside the enum's
            // named members, reaches default and throws.
            GraphicalItemType itemType = (GraphicalItemType)reader.GetByte("GraphicalItemType");
            switch (itemType)
            {
                case GraphicalItemType.Area:
                    // The class method reads the same row, so the reader must still be positioned
                    // on it when this switch runs.
                    infoObject = GraphicalArea.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.FloorPlan:
                    // The FloorPlan kind is served by GraphicalSheet.
                    infoObject = GraphicalSheet.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.FixtureAssignment:
                    infoObject = GraphicalFixtureAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.SmartLamp:
                    infoObject = GraphicalSmartLamp.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.Enclosure:
                    infoObject = GraphicalEnclosure.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.Sensor:
                    infoObject = GraphicalSensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    infoObject = GraphicalSwitchLegGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
				case GraphicalItemType.ControlStation:
                    infoObject = GraphicalControlStation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.TLinkNode:
                    infoObject = GraphicalTLinkNode.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                case GraphicalItemType.ShadeSwitchLeg:
                    infoObject = GraphicalShadeSwitchLeg.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    break;
                default:
                    throw new NotImplementedException();
            }
            // No null check is made; whatever the class method returns, null included, is passed
            // on to the caller.
            return infoObject;
        }

        /// <summary>
        /// Loads an item by id and a caller-supplied kind, so no reader column is consulted; the
        /// chosen class's Fetch does the lookup.
        /// </summary>
        internal static GraphicalDomainObjectBase FetchGraphicalObject(uint id, GraphicalItemType graphicalItemType)
        {
            GraphicalDomainObjectBase graphicalObject = null;
            switch (graphicalItemType)
            {
                // The case order differs from the reader-based switch, but the kind-to-class
                // mapping is the same.
                case GraphicalItemType.Area:
                    graphicalObject = GraphicalArea.Fetch(id);
                    break;
                case GraphicalItemType.FloorPlan:
                    graphicalObject = GraphicalSheet.Fetch(id);
                    break;
                case GraphicalItemType.FixtureAssignment:
                    graphicalObject = GraphicalFixtureAssignment.Fetch(id);
                    break;
                case GraphicalItemType.SmartLamp:
                    graphicalObject = GraphicalSmartLamp.Fetch(id);
                    break;
                case GraphicalItemType.Enclosure:
                    graphicalObject = GraphicalEnclosure.Fetch(id);
                    break;
                case GraphicalItemType.Sensor:
                    graphicalObject = GraphicalSensor.Fetch(id);
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    graphicalObject = GraphicalSwitchLegGroup.Fetch(id);
                    break;
                case GraphicalItemType.ControlStation:
                    graphicalObject = GraphicalControlStation.Fetch(id);
                    break;
                case GraphicalItemType.TLinkNode:
                    graphicalObject = GraphicalTLinkNode.Fetch(id);
                    break;
                case GraphicalItemType.ShadeSwitchLeg:
                    graphicalObject = GraphicalShadeSwitchLeg.Fetch(id);
                    break;
                default:
                    throw new NotImplementedException();
            }
            
            return graphicalObject;
        }

        /// <summary>
        /// Creates a brand-new item from drawing data. Every kind except FloorPlan hard-casts
        /// drawingData to IShapeData, which throws InvalidCastException for any other IDrawingData,
        /// while a null value passes the cast unchanged.
        /// </summary>
        internal static GraphicalDomainObjectBase CreateNewGraphicalObject(GraphicalItemType graphicalItemType, string name, IDrawingData drawingData, GraphicalDomainObjectBase parent)
        {
            GraphicalDomainObjectBase graphicalObject = null;
            switch (graphicalItemType)
            {
                case GraphicalItemType.FloorPlan:
                    // FloorPlan ignores drawingData and hands parent on as a graphical object.
                    graphicalObject = GraphicalSheet.Create(name, parent);
                    break;
                case GraphicalItemType.Area:
                    // Area keeps parent as a GraphicalDomainObjectBase, while the kinds below
                    // hard-cast it to ProjectDomainObjectBase and throw if it is not one.
                    graphicalObject = GraphicalArea.Create(name, (IShapeData)drawingData, (GraphicalDomainObjectBase)parent);
                    break;
                case GraphicalItemType.Enclosure:
                    graphicalObject = GraphicalEnclosure.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
                case GraphicalItemType.Sensor:
                    graphicalObject = GraphicalSensor.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
                case GraphicalItemType.FixtureAssignment:
                    graphicalObject = GraphicalFixtureAssignment.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
                case GraphicalItemType.SmartLamp:
                    graphicalObject = GraphicalSmartLamp.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    graphicalObject = GraphicalSwitchLegGroup.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
				case GraphicalItemType.ControlStation:
                    graphicalObject = GraphicalControlStation.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;
                case GraphicalItemType.ShadeSwitchLeg:
                    graphicalObject = GraphicalShadeSwitchLeg.Create(name, (IShapeData)drawingData, (ProjectDomainObjectBase)parent);
                    break;

                default:
                    throw new NotImplementedException();
            }
            return graphicalObject;
        }

        /// <summary>
        /// Creates the graphical item that draws an existing domain object. The domain object is
        /// converted with "as", so one of the wrong class arrives as null instead of throwing.
        /// </summary>
        internal static GraphicalDomainObjectBase CreateNewGraphicalObject(GraphicalItemType graphicalItemType, string name,
            ProjectDomainObjectBase domainObject, GraphicalDomainObjectBase parentGraphicalItem)
        {
            GraphicalDomainObjectBase graphicalObject = null;
            switch (graphicalItemType)
            {
                case GraphicalItemType.Enclosure:
                    // parentGraphicalItem is hard-cast to ProjectDomainObjectBase here and in
                    // every case except TLinkNode.
                    graphicalObject = GraphicalEnclosure.Create(name, domainObject as Enclosure, (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                case GraphicalItemType.Sensor:
                    graphicalObject = GraphicalSensor.Create(name, domainObject as SensorBase, (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                case GraphicalItemType.FixtureAssignment:
                    graphicalObject = GraphicalFixtureAssignment.Create(name, domainObject as FixtureAssignment, (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                case GraphicalItemType.SmartLamp:
                    graphicalObject = GraphicalSmartLamp.Create(name, domainObject as SmartLamp, (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    graphicalObject = GraphicalSwitchLegGroup.Create(name, domainObject as SwitchLegGroup,
                        (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
				case GraphicalItemType.ControlStation:
                    graphicalObject = GraphicalControlStation.Create(name, domainObject as ControlStation,
                        (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                case GraphicalItemType.TLinkNode:
                    // TLinkNode takes parentGraphicalItem as it is, with no cast.
                    graphicalObject = GraphicalTLinkNode.Create(name, domainObject as TLinkNode,
                        parentGraphicalItem);
                    break;
                case GraphicalItemType.ShadeSwitchLeg:
                    graphicalObject = GraphicalShadeSwitchLeg.Create(name, domainObject as ShadeSwitchLeg,
                        (ProjectDomainObjectBase)parentGraphicalItem);
                    break;
                default:
                    throw new NotImplementedException();
            }

            // As in the other methods, a null from the class method is returned unchanged.
            return graphicalObject;
        }
    }
}
