/*
 * Keeps the IsConnectionRepresentative flags on drawn connection data in step with the domain
 * model, deciding which drawn symbol stands for a wiring connection. Register hooks the manager
 * onto a ControlStation's device collection or a SwitchLeg's fixture-assignment collection. The
 * two CollectionChanged handlers then re-run RecalculateConnectionRepresentative or
 * SetReceptacleConnectionRepresentative as items come and go. A GraphicalControlStation's
 * connection info list is positional, one entry per entry of ObservableControlStationDevices, so
 * every lookup first finds the device's index in that collection.
 * IsConnectableConnectionRepresentative and IsGraphicalControlStationConnectionRepresentative read
 * the flags back.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalDeviceConnectionDataManager : Singleton<GraphicalDeviceConnectionDataManager>
    {
        /// <summary>
        /// The constructor is private, so instances come only through the Singleton base.
        /// </summary>
        private GraphicalDeviceConnectionDataManager()
        {
        }

        /// <summary>
        /// Subscribes to the collection that drives recalculation for a control station or a switch
        /// leg, and ignores any other ObjectType. Calling it twice for the same object attaches the
        /// handler twice, so each change is processed twice; Unregister removes one subscription
        /// per call.
        /// </summary>
        public void Register(DomainObjectBase obj)
        {
			switch(obj.ObjectType)
            {
				case Infrastructure.DomainObjectFramework.ObjectType.ControlStation:
					ControlStation parentCS = (ControlStation)obj;
					parentCS.ObservableControlStationDevices.CollectionChanged += ObservableControlStationDevices_CollectionChanged;
					break;
				case Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg:
					SwitchLeg switchLeg = (SwitchLeg)obj;
					switchLeg.ObservableFixtureAssignments.CollectionChanged += ObservableFixtureAssignments_CollectionChanged;
					break;
			}
        }

        /// <summary>
        /// Mirror of Register; call it before an object is discarded so the manager's handlers stop
        /// firing for it.
        /// </summary>
        public void Unregister(DomainObjectBase obj)
        {
			switch(obj.ObjectType)
            {
				case Infrastructure.DomainObjectFramework.ObjectType.ControlStation:
					ControlStation parentCS = (ControlStation)obj;
					parentCS.ObservableControlStationDevices.CollectionChanged -= ObservableControlStationDevices_CollectionChanged;
					break;
				case Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg:
					SwitchLeg switchLeg = (SwitchLeg)obj;
					switchLeg.ObservableFixtureAssignments.CollectionChanged -= ObservableFixtureAssignments_CollectionChanged;
					break;
			}
        }

        /// <summary>
        /// Two paths: an assignment backed by receptacle devices is treated as zoned and flagged
        /// per control station device entry, while any other assignment is flagged on the first
        /// connection entry of its drawn fixture assignment. A null argument does nothing.
        /// </summary>
        public void SetConnectionRepresentative(FixtureAssignment fixtureAssignment)
        {
			if (fixtureAssignment != null)
			{
				if (fixtureAssignment.GetAssociatedReceptacleDevices().Any())
				{
					//Zoned Receptacle
					var fixtureAssignments = ((SwitchLeg)fixtureAssignment.BelridorParent).ObservableFixtureAssignments;
					// The chosen assignment takes the flag only when every receptacle device on
					// every sibling assignment is downstream; otherwise nothing changes. Example:
					// with siblings A and B both downstream, passing A marks A true and B false.
					if (fixtureAssignments.SelectMany(fA => fA.GetAssociatedReceptacleDevices()).All(rd => rd.IsDownstreamReceptacle))
					{
						foreach (var zonedReceptacle in fixtureAssignments)
						{
							// Passes true for the given assignment and false for every sibling, so
							// exactly one of them stays representative.
							SetReceptacleConnectionRepresentative(zonedReceptacle, zonedReceptacle.Equals(fixtureAssignment));
						}
					}
				}
				else
				{
					//Non Zoned Receptacle
					GraphicalFixtureAssignment connectedGFA = fixtureAssignment.GetAssignedGraphicalObject() as GraphicalFixtureAssignment;
					if (connectedGFA != null)
					{
						// Every other graphical object of the same switch leg loses the flag on
						// its first connection entry, and then the given one gains it.
						foreach (GraphicalFixtureAssignment disconnectedGFA in ((SwitchLeg)fixtureAssignment.BelridorParent).GetAssignedGraphicalObjects().Where(gdo => !gdo.Equals(connectedGFA)))
						{
							SetOrAddFirstConnectionInfoData((SinglePointData)disconnectedGFA.DrawingData, false);
						}
						SetOrAddFirstConnectionInfoData((SinglePointData)connectedGFA.DrawingData);
					}
				}
			}
        }

        /// <summary>
        /// Writes the flag into entry 0 when that entry exists. When GetConnectionInfoAt(0) yields
        /// null, the whole list is replaced by a single new entry carrying the flag. Only the first
        /// connection is ever touched.
        /// </summary>
        internal void SetOrAddFirstConnectionInfoData(SinglePointData shapeData, bool isConnectionRepresentative = true)
        {
            var firstConnectionInfoData = shapeData.GetConnectionInfoAt(0);
            if (firstConnectionInfoData != null)
            {
                firstConnectionInfoData.IsConnectionRepresentative = isConnectionRepresentative;
            }
            else
            {
                shapeData.SetConnectionInfoDatas(new List<ConnectionInfoData> { new ConnectionInfoData(isConnectionRepresentative) });
            }
        }

        /// <summary>
        /// Takes the assignment's first receptacle device, finds its position in the station's
        /// device collection and reads the connection entry at that same position. Returns false
        /// for a null assignment or when no entry is found.
        /// </summary>
        public bool IsGraphicalControlStationConnectionRepresentative(GraphicalControlStation graphicalControlStation, FixtureAssignment associatedFixtureAssignment)
        {
            if (associatedFixtureAssignment != null)
			{
				ControlStationDevice receptacleControlStationDevice = associatedFixtureAssignment.GetAssociatedReceptacleDevices().FirstOrDefault();
				int indexOfControlStationDevice = graphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices.IndexOf(receptacleControlStationDevice);
				ConnectionInfoData connectionInfoData = ((SinglePointData)graphicalControlStation.DrawingData).GetConnectionInfoAt(indexOfControlStationDevice);
				return connectionInfoData == null ? false : connectionInfoData.IsConnectionRepresentative;
			}
        	return false;
        }

        /// <summary>
        /// Defaults to true. Only a FixtureAssignment drawn as a control station is checked against
        /// its per-device flag; anything with no graphical object, or drawn as another item type,
        /// counts as representative.
        /// </summary>
        public bool IsConnectableConnectionRepresentative(IConnectable connectable)
        {
            var gdo = connectable.GetAssignedGraphicalObject();
            return gdo == null || 
                gdo.GraphicalItemType != GraphicalItemType.ControlStation || 
                !(connectable is FixtureAssignment) || 
                IsGraphicalControlStationConnectionRepresentative((GraphicalControlStation)gdo, (FixtureAssignment)connectable);
        }

        /// <summary>
        /// Rebuilds the station's whole connection list, one entry per device in collection order,
        /// but only when the station holds at least one receptacle device; otherwise the existing
        /// list is kept. Example: devices [switch, downstream receptacle, plain receptacle] become
        /// [true, false, true]. The reference note and the connections are refreshed in both cases,
        /// and nothing happens when the station has no drawn object.
        /// </summary>
        public void RecalculateConnectionRepresentative(ControlStation parentCS)
        {
			GraphicalControlStation parentGCS = (GraphicalControlStation)parentCS.GetAssignedGraphicalObject();
			if (parentGCS != null)
			{
				SinglePointData parentCSSPD = parentGCS.DrawingData as SinglePointData;
				List<ConnectionInfoData> connectionInfoData = new List<ConnectionInfoData>();
				if (parentCS.ObservableControlStationDevices.Any(csd => csd is ReceptacleControlStationDevice))
				{
					foreach (ControlStationDevice csd in parentCS.ObservableControlStationDevices)
					{
						ConnectionInfoData cId = new ConnectionInfoData(true);
						if (csd is ReceptacleControlStationDevice)
						{
							// For a switch leg assigned to a zonable controller, the first drawn
							// station already flagged wins. This entry turns false when a
							// receptacle on the same leg in another drawn station is
							// representative, and downstream status is not consulted.
							if (((ReceptacleControlStationDevice)csd).AssociatedSwitchLeg.ZonableControllerAssignedTo != null)
							{
								foreach (ReceptacleControlStationDevice loopCSD in ((ReceptacleControlStationDevice)csd).AssociatedSwitchLeg.GetAllAssociatedReceptacleDevices().Where(rcsd => !rcsd.BelridorParent.Equals(parentCS) && rcsd.GetAssignedGraphicalObject() != null))
								{
									// Reads the other station's list by position directly, so that
									// station's list must already hold an entry for each of its
									// devices.
									int loopCSDIndex = ((ControlStation)loopCSD.BelridorParent).ObservableControlStationDevices.IndexOf(loopCSD);
									if (((SinglePointData)((GraphicalControlStation)loopCSD.GetAssignedGraphicalObject()).DrawingData).ConnectionInfoDataList[loopCSDIndex].IsConnectionRepresentative == true)
									{
										cId.IsConnectionRepresentative = false;
										break;
									}
								}
								connectionInfoData.Add(cId);
								continue;
							}
							// Without a zonable controller, a downstream receptacle never
							// represents the connection.
							if (((ReceptacleControlStationDevice)csd).IsDownstreamReceptacle)
							{
								cId.IsConnectionRepresentative = false;
							}
						}
						connectionInfoData.Add(cId);
					}
					parentCSSPD.SetConnectionInfoDatas(connectionInfoData);
				}
				parentGCS.AddOrRemoveReferenceNote();
				parentGCS.RecreateConnections();
			}
        }

        /// <summary>
        /// Fires on changes to a registered SwitchLeg's assignments. Added receptacle assignments
        /// start as non-representative, so an existing representative keeps its flag. Replace, Move
        /// and Reset are ignored.
        /// </summary>
        private void ObservableFixtureAssignments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action==NotifyCollectionChangedAction.Add)
            {
                foreach(FixtureAssignment fA in e.NewItems)
                {
                    if (fA.GetAssociatedReceptacleDevices().Any())
                    {
                        SetReceptacleConnectionRepresentative(fA, false);

                    }
                }
            }
            else if(e.Action==NotifyCollectionChangedAction.Remove)
            {
                foreach (FixtureAssignment fA in e.OldItems)
                {
                    // A removed assignment matters only if the switch leg still has receptacle
                    // devices and the removed one held the flag or is marked deleted. Then the
                    // station of the first receptacle of the first remaining assignment that has
                    // one is recalculated so the flag can pass on. This relies on the removed item
                    // still reporting its SwitchLeg parent.
                    if (((SwitchLeg)fA.BelridorParent).GetAllAssociatedReceptacleDevices().Any())
                    {
                        GraphicalControlStation gCS = fA.GetAssignedGraphicalObject() as GraphicalControlStation;
                        if ((gCS != null && IsGraphicalControlStationConnectionRepresentative(gCS, fA)) || fA.IsDeleted)
                        {
                            FixtureAssignment fixtureAssignment = ((SwitchLeg)fA.BelridorParent).ObservableFixtureAssignments.FirstOrDefault(fa => !ReferenceEquals(fa, fA) && fa.GetAssociatedReceptacleDevices().Any());
                            if (fixtureAssignment != null)
                            {
                                RecalculateConnectionRepresentative(fixtureAssignment.GetAssociatedReceptacleDevices().First().BelridorParent as ControlStation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires on changes to a registered station's devices. Connection entries are matched to
        /// devices by index, so adding, removing or moving a device shifts positions and forces a
        /// full recalculation. Replace and Reset are not handled.
        /// </summary>
        private void ObservableControlStationDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ControlStationDevice csd in e.NewItems)
                {
                    RecalculateConnectionRepresentative(csd.BelridorParent as ControlStation);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ControlStationDevice csd in e.OldItems)
                {
                    RecalculateConnectionRepresentative(csd.BelridorParent as ControlStation);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // A move stays within one station, so the first moved item's parent is enough.
                RecalculateConnectionRepresentative(((ControlStationDevice)e.NewItems[0]).BelridorParent as ControlStation);
            }
        }

        /// <summary>
        /// The assignment must have at least one receptacle device; callers check this first. The
        /// flag is written only when it changes, and only then are the drawn station's cross-sheet
        /// references refreshed, so repeated calls with the same value do no extra work.
        /// </summary>
        private static void SetReceptacleConnectionRepresentative(FixtureAssignment fa, bool isRepresentative)
        {
            ControlStationDevice csd = fa.GetAssociatedReceptacleDevices().FirstOrDefault();
            int csdIndex = ((ControlStation)csd.BelridorParent).ObservableControlStationDevices.IndexOf(csd);

            GraphicalControlStation gCS = fa.GetAssignedGraphicalObject() as GraphicalControlStation;
            if (gCS != null)
            {
                ConnectionInfoData connectionData = ((SinglePointData)gCS.DrawingData).GetConnectionInfoAt(csdIndex);
                if (connectionData != null)
                {
                    if (connectionData.IsConnectionRepresentative != isRepresentative)
                    {
                        connectionData.IsConnectionRepresentative = isRepresentative;
                        gCS.UpdateAllCrossSheetReferences();
                    }
                }
            }
        }
    }
}
