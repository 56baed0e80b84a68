/*
 * Answers connection questions about one wrapped project object. Type classifies that object by
 * the connection interfaces it implements, and every query branches on that classification. A
 * connectable owner is answered by combining the results of all its connectables, while a plain
 * connectable is answered on its own. The link and shade queries apply only when the object is an
 * Enclosure. Each call rebuilds a new list from the object's current state, so there is no cache
 * to invalidate and no call order to keep.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
	public class ConnectionInfo
	{
		/// <summary>
		/// Set once by the constructor; every member reads it afresh, so results always reflect the
		/// object's current connections.
		/// </summary>
		private ProjectDomainObjectBase associatedDomainObject;
		public ConnectionInfo(ProjectDomainObjectBase domainObject)
		{
			associatedDomainObject = domainObject;
		}
		public ConnectionObjectType Type
		{
			get
			{
				// Flags are OR-ed together, so an object implementing several interfaces carries
				// several bits. One implementing none stays None, and every query below then
				// returns an empty list.
				ConnectionObjectType connectionObjectType = ConnectionObjectType.None;
				if (associatedDomainObject is IConnectionOwner)
				{
					connectionObjectType = connectionObjectType | ConnectionObjectType.ConnectionOwner;
				}
				if (associatedDomainObject is IConnectableOwner)
				{
					connectionObjectType = connectionObjectType | ConnectionObjectType.ConnectableOwner;
				}
				if (associatedDomainObject is IConnectable)
				{
					connectionObjectType = connectionObjectType | ConnectionObjectType.Connectable;
				}
				return connectionObjectType;
			}
		}
		public IEnumerable<ConnectionType> ConnectableConnectionTypes
		{
			get
			{
				List<ConnectionType> list = new List<ConnectionType>();
				ConnectionObjectType type = Type;
				// The owner branch takes precedence, so an object that is both an owner and a
				// connectable reports its connectables' types, not its own.
				if (type.IsConnectableOwner())
				{
					// Distinct merges types shared across connectables, e.g. two connectables that
					// both support one type add it once.
					list.AddRange(((IConnectableOwner)associatedDomainObject).GetConnectables().SelectMany((IConnectable connactable) => connactable.ConnectionTypes).Distinct());
				}
				else
				{
					type = Type;
					if (type.IsConnectable())
					{
						// No Distinct on this branch, so repeats within the connectable's own
						// ConnectionTypes are kept.
						list.AddRange(((IConnectable)associatedDomainObject).ConnectionTypes);
					}
				}
				return list;
			}
		}
		public IEnumerable<ConnectionType> ConnectedConnectionTypes
		{
			get
			{
				List<ConnectionType> list = new List<ConnectionType>();
				ConnectionObjectType type = Type;
				if (type.IsConnectableOwner())
				{
					// These are the types of the connections actually attached, not the types the
					// connectables could accept.
					list.AddRange(((IConnectableOwner)associatedDomainObject).GetConnectables().SelectMany((IConnectable connactable) => connactable.ConnectedTo().SelectMany((IConnection connection) => connection.ConnectionTypes)).Distinct());
				}
				else
				{
					type = Type;
					if (type.IsConnectable())
					{
						list.AddRange(((IConnectable)associatedDomainObject).ConnectedTo().SelectMany((IConnection connection) => connection.ConnectionTypes).Distinct());
					}
				}
				return list;
			}
		}
		public IEnumerable<IConnectable> GetConnectedConnectables()
		{
			List<IConnectable> list = new List<IConnectable>();
			ConnectionObjectType type = Type;
			if (type.IsConnectableOwner())
			{
				// Keeps only connectables that have at least one connection.
				list.AddRange(((IConnectableOwner)associatedDomainObject).GetConnectables().Where((IConnectable connectable) => connectable.ConnectedTo().Any()).Distinct());
			}
			else
			{
				type = Type;
				if (type.IsConnectable())
				{
					IConnectable connectable = (IConnectable)associatedDomainObject;
					if (connectable.ConnectedTo().Any())
					{
						list.Add(connectable);
					}
				}
			}
			return list;
		}
		public bool HasIncomingPoEConnection()
		{
			// Relies on an object that reports HasPoESwitch being an Enclosure, since it is then
			// read as one.
			if (this.associatedDomainObject.HasPoESwitch)
			{
				return (this.associatedDomainObject as Enclosure).HasIncomingEthernetConnection;
			}
			return false;
		}
		/// <summary>
		/// Concatenates several sources without Distinct, so an object reached by more than one
		/// path can appear more than once.
		/// </summary>
		public IEnumerable<IConnectable> GetAllConnectedObjects()
		{
			List<IConnectable> list = new();
			ConnectionObjectType type = Type;
			if (type.IsConnectableOwner())
			{
				list.AddRange(GetConnectedConnectables());
			}
			if (type.IsConnectionOwner())
			{
				list.AddRange(((IConnectionOwner)associatedDomainObject).GetConnectedObjects());
				if (associatedDomainObject is Enclosure enclosure)
				{
					list.AddRange(enclosure.GetProcessorConnectedObjects());
				}
				else if (associatedDomainObject is ControlStation controlStation && controlStation.ObservableControlStationDevices.Any() && controlStation.ObservableControlStationDevices[0].IsHWQSPalladiomThermostat)
				{
					// Finds the owning end of an assigned thermostat-from-station link, then adds
					// that link's non-owner nodes, which are the far ends of the link.
					LinkNode linkNode = controlStation.ObservableControlStationDevices[0].ChildLinkNodes.FirstOrDefault((ln) => ln.LinkNodeInfo.IsLinkOwner && ln.LinkAssignedTo != null && ln.LinkType == LinkType.Thermostat);
					if (linkNode != null)
					{
						list.AddRange(linkNode.LinkAssignedTo.GetAssignedLinkNodes().Where((ln) => !ln.LinkNodeInfo.IsLinkOwner));
					}
				}
			}
			return list;
		}
		public IEnumerable<IConnectable> GetConnectedConnectables(IConnection connection)
		{
			List<IConnectable> list = new List<IConnectable>();
			ConnectionObjectType type = Type;
			if (type.IsConnectableOwner())
			{
				// Matches the given connection by Equals rather than by connection type.
				list.AddRange(((IConnectableOwner)associatedDomainObject).GetConnectables().Where((IConnectable connectable) => connectable.ConnectedTo().Any((IConnection connectableConnection) => connectableConnection.Equals(connection))).Distinct());
			}
			else
			{
				type = Type;
				if (type.IsConnectable())
				{
					IConnectable connectable = (IConnectable)associatedDomainObject;
					if (connectable.ConnectedTo().Any((IConnection connectableConnection) => connectableConnection.Equals(connection)))
					{
						list.Add(connectable);
					}
				}
			}
			return list;
		}
		public IEnumerable<IConnectable> GetConnectablesThatCanConnect()
		{
			List<IConnectable> list = new List<IConnectable>();
			ConnectionObjectType type = Type;
			if (type.IsConnectableOwner())
			{
				// Filters by CanConnectOnCanvas only, whether or not the connectable is already
				// connected.
				list.AddRange(((IConnectableOwner)associatedDomainObject).GetConnectables().Where((IConnectable connectable) => connectable.CanConnectOnCanvas));
			}
			else
			{
				type = Type;
				if (type.IsConnectable())
				{
					IConnectable connectable = (IConnectable)associatedDomainObject;
					if (connectable.CanConnectOnCanvas)
					{
						list.Add(connectable);
					}
				}
			}
			return list;
		}
		public IEnumerable<IConnection> GetAllShadePowerSupplyOutputOnLink()
		{
			// OfType drops every output that is not a PowerSupplyOutput before the TTap filter is
			// applied.
			return GetAllShadePowerSupplyOutputs().OfType<PowerSupplyOutput>().Where((PowerSupplyOutput pso) => pso.RequiresTTapLink);
		}
		public IEnumerable<IConnection> GetAllShadePowerSupplyOutputs()
		{
			List<IConnection> list = new List<IConnection>();
			// A non-Enclosure, or an Enclosure that is not a shade power supply, gives an empty
			// list.
			if ((associatedDomainObject as Enclosure)?.IsShadePowerSupply ?? false)
			{
				list.AddRange((associatedDomainObject as Enclosure).GetConnections(OutputConnection.PowerSupplyOutput).Connections);
			}
			return list;
		}
		public IEnumerable<IConnection> GetProcessorWiredLinkConnections()
		{
			List<IConnection> list = new List<IConnection>();
			ConnectionObjectType type = Type;
			if (type.IsConnectionOwner())
			{
				Enclosure enclosure = associatedDomainObject as Enclosure;
				if (enclosure != null)
				{
					// Gathers the link nodes of every device in the enclosure and yields the links
					// assigned to owner nodes.
					IEnumerable<LinkNode> linkNodes = enclosure.ObservableEnclosureDevices.SelectMany((EnclosureDevice device) => device.GetLinkNodes());
					// Wireless processor links are excluded here; GetAllProcessorLinkConnections
					// below keeps them.
					list.AddRange(from linkNode in linkNodes
					where linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType.IsProcessorLink() && !linkNode.LinkType.IsWirelessLinkConnection() && linkNode.LinkAssignedTo != null
					select linkNode.LinkAssignedTo);
				}
			}
			return list;
		}
		public IEnumerable<IConnection> GetAllProcessorLinkConnections()
		{
			List<IConnection> list = new List<IConnection>();
			ConnectionObjectType type = Type;
			if (type.IsConnectionOwner())
			{
				Enclosure enclosure = associatedDomainObject as Enclosure;
				if (enclosure != null)
				{
					IEnumerable<LinkNode> linkNodes = enclosure.ObservableEnclosureDevices.SelectMany((EnclosureDevice device) => device.GetLinkNodes());
					list.AddRange(from linkNode in linkNodes
					where linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType.IsProcessorLink() && linkNode.LinkAssignedTo != null
					select linkNode.LinkAssignedTo);
				}
			}
			return list;
		}
		public IConnection GetCompatibleLinkForConnection(LinkType desiredLinkType)
		{
			IConnection result = null;
			ConnectionObjectType type = Type;
			if (type.IsConnectionOwner() && (associatedDomainObject as Enclosure) != null)
			{
				// Picks the first connection of the link's connection type, or null when there is
				// none. A non-Enclosure also gives null.
				result = ((Enclosure)associatedDomainObject).GetConnections(desiredLinkType.GetLinkConnectionType()).Connections.FirstOrDefault();
			}
			return result;
		}
		public IEnumerable<TLinkNode> GetTLinkNodes()
		{
			List<TLinkNode> list = new List<TLinkNode>();
			if (associatedDomainObject != null)
			{
				// A T-link node answers with itself alone.
				if (associatedDomainObject is TLinkNode)
				{
					list.Add((TLinkNode)associatedDomainObject);
				}
				else
				{
					List<TLinkNode> nodes = new List<TLinkNode>();
					List<DomainDeviceBase> childDevices = new List<DomainDeviceBase>();
					if (associatedDomainObject.ObjectType == ObjectType.Enclosure)
					{
						childDevices.AddRange(((Enclosure)associatedDomainObject).ObservableEnclosureDevices);
						// For each wired processor link that is a Link, each device contributes
						// its visible T-link node on that link, if it has one.
						GetProcessorWiredLinkConnections().OfType<Link>().ForEach(delegate(Link link)
						{
							nodes.AddRange(childDevices.Select((DomainDeviceBase d) => d.GetVisibleTLinkNodeForDevice(link)).OfType<TLinkNode>());
						});
					}
					else if (associatedDomainObject.ObjectType == ObjectType.ControlStation)
					{
						childDevices.AddRange(((ControlStation)associatedDomainObject).ObservableControlStationDevices);
					}
					// Object types other than Enclosure and ControlStation leave childDevices
					// empty, so they yield no nodes.
					nodes.AddRange(childDevices.Select((DomainDeviceBase d) => d.GetVisibleTLinkNodeForDevice(null)).OfType<TLinkNode>());
					using IEnumerator<TLinkNode> enumerator = nodes.Distinct().OrderBy((TLinkNode node) => node.SortOrder).GetEnumerator();
					while (enumerator.MoveNext())
					{
						TLinkNode current = enumerator.Current;
						TLinkNode nextDeviceNode = current.GetNextDeviceNode();
						// When both device nodes belong to this object, the Link-type nodes
						// strictly between them are added, e.g. devices at sort orders 2 and 6
						// pull in link nodes at 3, 4 and 5.
						if (nextDeviceNode != null && current != null && nodes.Contains(nextDeviceNode))
						{
							// Assumes a node's BelridorParent is a TLink.
							TLink parent = (TLink)current.BelridorParent;
							list.AddRange(from node in parent.ObservableChildTLinkNodes
								where node.TLinkNodeType == TLinkNodeType.Link && node.SortOrder > current.SortOrder && node.SortOrder < nextDeviceNode.SortOrder
								select node);
						}
					}
					list.AddRange(nodes);
				}
			}
			// Distinct removes nodes added both as in-between links and as device nodes.
			return list.Distinct();
		}
		public IEnumerable<GraphicalDomainObjectBase> GetConnectedGraphicalObjectsByLinkType(LinkType linkType)
		{
			List<IConnectable> list = new List<IConnectable>();
			IConnectionOwner connectionOwner = associatedDomainObject as IConnectionOwner;
			if (connectionOwner != null)
			{
				list.AddRange(connectionOwner.GetConnectedObjects());
			}
			// Keeps connected objects with a Link of the requested type, then maps them to their
			// graphical objects. OfType drops null results.
			return (from connectable in list.Where((IConnectable connectable) => connectable.ConnectedTo().OfType<Link>().Any((Link link) => link.LinkInfo.LinkType == linkType))
				select connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>();
		}
	}
}
