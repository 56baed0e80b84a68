/*
 * Collects, on a background thread, which qualifying ballasts in an area answered and are
 * addressed, which have state NotResponding, or which areas share links with those failed ones, and
 * hands the result to a callback. Each public request starts a thread that walks the area's
 * enclosure devices, filters them, and sorts those whose response state is already settled.
 * Devices still awaiting a response get a PropertyChanged handler and have their id parked in a
 * pending list. Each handler removes its device from that list once its state settles, and
 * whichever path finds the list empty delivers the result. The lists are instance fields reused by
 * every request, and both failed-ballast requests share one pair of them. The scans and the handlers
 * hold this instance's lock, so a handler waits until the scan has listed every pending device.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class BallastInfoManager
    {
        /// <summary>
        /// Receives every result; it is called without a null check, so CreateNew needs a non-null
        /// receiver.
        /// </summary>
        private IBallastAddressingCallback responseReceiver;
        /// <summary>
        /// Ballasts whose state is NotResponding; cleared at the start of each failed-ballast or
        /// affected-area scan and filled both by the scan and by the handlers.
        /// </summary>
        private List<EnclosureDevice> failedBallasts;
        /// <summary>
        /// Ballasts with state Responding and at least one addressed child link node; cleared
        /// at the start of each addressed-ballast scan.
        /// </summary>
        private List<EnclosureDevice> addressedBallasts;
        /// <summary>
        /// Ids of devices still awaiting a response for a failed-ballast or affected-area request;
        /// the result is delivered when this list becomes empty.
        /// </summary>
        private List<uint> enclosureDeviceIdsForFailedBallasts;
        /// <summary>
        /// Ids of devices still awaiting a response for an addressed-ballast request, emptied by
        /// the scan or by enclosureDeviceRuntimeDOAddressedBallasts_PropertyChanged.
        /// </summary>
        private List<uint> enclosureDeviceIdsForAddressedBallasts;
        /// <summary>
        /// Private, so instances come only from CreateNew; all four lists start empty.
        /// </summary>
        private BallastInfoManager(IBallastAddressingCallback receiver)
        {
            responseReceiver = receiver;
            addressedBallasts = new List<EnclosureDevice>();
            failedBallasts = new List<EnclosureDevice>();
            enclosureDeviceIdsForAddressedBallasts = new List<uint>();
            enclosureDeviceIdsForFailedBallasts = new List<uint>();
        }

        /// <summary>
        /// Accepts only fluorescent or LED ballast types that are not T-series; for example, an LED
        /// ballast with IsTSeriesBallast true is rejected.
        /// </summary>
        private bool IsValidBallastType(EnclosureDevice device)
        {
            return !device.IsTSeriesBallast && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.FluorescentBallast || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.LightEmittingDiodeBallast);
        }
        public static BallastInfoManager CreateNew(IBallastAddressingCallback receiver)
        {
            return new BallastInfoManager(receiver);
        }
        /// <summary>
        /// Returns at once; the scan runs on the new thread, and so does the callback if nothing is
        /// pending, otherwise the callback comes from whichever thread raises the last settling
        /// PropertyChanged.
        /// </summary>
        public void RequestAddressedBallasts(Area area)
        {
            Thread thread = new Thread(() => GetAddressedBallasts(area));
            thread.Start();
        }

        /// <summary>
        /// Passes the handler that reports the failed ballasts themselves;
        /// RequestAreasAffectedByFailedBallasts runs the same scan with a handler that reports area
        /// ids instead.
        /// </summary>
        public void RequestFailedBallasts(Area area)
        {
            Thread thread = new Thread(() => RequestFailedBallasts(area, enclosureDeviceRuntimeDOFailedBallasts_PropertyChanged, RequestType.FailedBallasts));
            thread.Start();
        }

        /// <summary>
        /// True only when the device's first link node is assigned to a link whose owner node
        /// belongs to a ControlStationDevice of class QuantumStandard and the device is a
        /// fluorescent ballast; any missing step (no link nodes, no assigned link, no owner node,
        /// owner parent of another type) gives false. Devices that return true are left out of
        /// every scan.
        /// </summary>
        private bool IsEcoBallastandAssignedOnQSGEco(EnclosureDevice ed)
        {
            bool _isEcoAssignedToQsgEco = false;
            if ((ed.ObservableLinkNodes.Count > 0) && (ed.ObservableLinkNodes[0].LinkAssignedTo != null))
            {
                var ballastParentNode = ed.ObservableLinkNodes[0].LinkAssignedTo.ObservableAssignedLinkNodes.FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner);
                if (ballastParentNode != null)
                {
                    ControlStationDevice ballastParent = ballastParentNode.BelridorParent as ControlStationDevice;
                    if (ballastParent != null)
                    {
                        _isEcoAssignedToQsgEco = (ballastParent.DeviceClassType == DeviceClass.QuantumStandard && ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.FluorescentBallast);
                    }
                }
            }
            return _isEcoAssignedToQsgEco;
        }


        /// <summary>
        /// Classifies a settled device right away, and leaves an unsettled one subscribed and
        /// listed for the handler to finish. Example: A is Responding with an addressed child
        /// node and is added, B is NotResponding and is dropped, C is Unknown and stays
        /// pending, so no callback is made here and C's handler reports once C settles.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void GetAddressedBallasts(Area area)
        {
            enclosureDeviceIdsForAddressedBallasts.Clear();
            bool enclosureDeviceRDOUpdateIsPending = false;
            addressedBallasts.Clear();
            foreach (EnclosureDevice enclosureDevice in area.GetAllEnclosureDevices())
            {
                if (IsValidBallastType(enclosureDevice) && !IsEcoBallastandAssignedOnQSGEco(enclosureDevice))
                {
                    EnclosureDeviceRuntimeDomainObject runtimeObject = (EnclosureDeviceRuntimeDomainObject)enclosureDevice.RuntimeDomainObject;
                    // Subscribing before reading the state means a change that lands just after
                    // the read still reaches the handler.
                    runtimeObject.PropertyChanged += enclosureDeviceRuntimeDOAddressedBallasts_PropertyChanged;
                    enclosureDeviceIdsForAddressedBallasts.Add(enclosureDevice.Id);
                    if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.Unknown)
                    {
                        enclosureDeviceRDOUpdateIsPending = true;
                    }
                    else
                    {
                        // The device has already settled, so the subscription and id added just
                        // above are undone before it is classified.
                        runtimeObject.PropertyChanged -= enclosureDeviceRuntimeDOAddressedBallasts_PropertyChanged;
                        enclosureDeviceIdsForAddressedBallasts.Remove(enclosureDevice.Id);
                        if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.Responding)
                        {
                            if (enclosureDevice.ChildLinkNodes.Any(ln => ln.IsBallastAddressed))
                                addressedBallasts.Add(enclosureDevice);
                        }
                    }
                }
            }
            // Reports here only when no device is pending; an area with no qualifying ballasts
            // reports an empty list.
            if (!enclosureDeviceRDOUpdateIsPending)
            {
                responseReceiver.ProcessAddressedBallastsReponse(addressedBallasts);
            }
        }

        /// <summary>
        /// Shared scan for the failed-ballast and affected-area requests; updateHandler must be the
        /// handler that matches requestType, because each handler unsubscribes only itself. Unlike
        /// the addressed scan, only devices that already have an addressed child link node are
        /// checked, and a device counts as failed when its state is NotResponding.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RequestFailedBallasts(Area area, PropertyChangedEventHandler updateHandler, RequestType requestType)
        {
            failedBallasts.Clear();
            bool enclosureDeviceRDOUpdateIsPending = false;
            enclosureDeviceIdsForFailedBallasts.Clear();
            foreach (EnclosureDevice enclosureDevice in area.GetAllEnclosureDevices())
            {
                if (IsValidBallastType(enclosureDevice) && !IsEcoBallastandAssignedOnQSGEco(enclosureDevice))
                {
                    if (enclosureDevice.ChildLinkNodes.Any(ln => ln.IsBallastAddressed))
                    {
                        EnclosureDeviceRuntimeDomainObject runtimeObject = (EnclosureDeviceRuntimeDomainObject)enclosureDevice.RuntimeDomainObject;
                        runtimeObject.PropertyChanged += updateHandler;
                        enclosureDeviceIdsForFailedBallasts.Add(enclosureDevice.Id);
                        if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.Unknown)
                        {
                            enclosureDeviceRDOUpdateIsPending = true;
                        }
                        else
                        {
                            runtimeObject.PropertyChanged -= updateHandler;
                            enclosureDeviceIdsForFailedBallasts.Remove(enclosureDevice.Id);
                            if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.NotResponding)
                            {
                                failedBallasts.Add(enclosureDevice);
                            }
                        }
                    }
                }
            }
            if (!enclosureDeviceRDOUpdateIsPending)
            {
                // Any request type other than FailedBallasts is handled as the affected-area
                // request.
                if (requestType == RequestType.FailedBallasts)
                {
                    responseReceiver.ProcessFailedBallastsResponse(failedBallasts);
                }
                else
                {
                    // Builds the same area list as
                    // enclosureDeviceRuntimeDOFailedBallasts_PropertyChangedForAffectedAreas, for
                    // the case where nothing was pending.
                    List<uint> areaIds = new List<uint>();
                    var linkNodes = GetLinkNodesAffectedByFailedBallasts(failedBallasts);
                    foreach (LinkNode affectedLinkNode in linkNodes)
                    {
                        EnclosureDevice affectedEnclosureDevice = (EnclosureDevice)affectedLinkNode.BelridorParent;
                        if (IsValidBallastType(affectedEnclosureDevice))
                        {
                            uint areaId = affectedEnclosureDevice.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area).Id;
                            if (!areaIds.Contains(areaId))
                            {
                                areaIds.Add(areaId);
                            }
                        }
                    }
                    responseReceiver.ProcessAreasAffectedByFailedBallastsResponse(areaIds);
                }              
            }
        }

        public void RequestAreasAffectedByFailedBallasts(Area area)
        {
            Thread thread = new Thread(() => RequestFailedBallasts(area, enclosureDeviceRuntimeDOFailedBallasts_PropertyChangedForAffectedAreas, RequestType.AreasAffected));
            thread.Start();
        }

        /// <summary>
        /// Finishes one pending device for the failed-ballast request: once its state leaves
        /// Unknown, the device is dropped from the pending ids, unsubscribed, and added
        /// to failedBallasts if the state is NotResponding. When no pending ids remain, the whole list
        /// goes to the callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void enclosureDeviceRuntimeDOFailedBallasts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EnclosureDeviceRuntimeDomainObject runtimeObject = sender as EnclosureDeviceRuntimeDomainObject;
            if(e.PropertyName == nameof(runtimeObject.ResponseRecievedForAllConnectedDevices))
            {
                if (runtimeObject.ResponseRecievedForAllConnectedDevices != DeviceResponseStateEnum.Unknown)
                {
                    enclosureDeviceIdsForFailedBallasts.Remove(runtimeObject.DomainObject.Id);
                    runtimeObject.PropertyChanged -= enclosureDeviceRuntimeDOFailedBallasts_PropertyChanged;
                    if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.NotResponding)
                    {
                        failedBallasts.Add((EnclosureDevice)runtimeObject.DomainObject);
                    }
                }
                
            }
            if(enclosureDeviceIdsForFailedBallasts.Count == 0)
            {
                responseReceiver.ProcessFailedBallastsResponse(failedBallasts);
            }
        }

        /// <summary>
        /// Settles a device in the same way as the failed-ballast handler, but when the pending ids
        /// run out it turns failedBallasts into area ids. Each non-owner node on the links of the
        /// failed ballasts yields its parent device, and the area ancestor of each qualifying
        /// device is listed once. Example: nodes whose devices sit in areas 7, 7 and 9 give [7, 9].
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void enclosureDeviceRuntimeDOFailedBallasts_PropertyChangedForAffectedAreas(object sender, PropertyChangedEventArgs e)
        {
            EnclosureDeviceRuntimeDomainObject runtimeObject = sender as EnclosureDeviceRuntimeDomainObject;
            if (e.PropertyName == nameof(runtimeObject.ResponseRecievedForAllConnectedDevices))
            {
                if (runtimeObject.ResponseRecievedForAllConnectedDevices != DeviceResponseStateEnum.Unknown)
                {
                    enclosureDeviceIdsForFailedBallasts.Remove(runtimeObject.DomainObject.Id);
                    runtimeObject.PropertyChanged -= enclosureDeviceRuntimeDOFailedBallasts_PropertyChangedForAffectedAreas;
                    if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.NotResponding)
                    {
                        failedBallasts.Add((EnclosureDevice)runtimeObject.DomainObject);
                    }
                }

            }
            if (enclosureDeviceIdsForFailedBallasts.Count == 0)
            {
                List<uint> areaIds = new List<uint>();
                var linkNodes = GetLinkNodesAffectedByFailedBallasts(failedBallasts);
                foreach (LinkNode affectedLinkNode in linkNodes)
                {
                    EnclosureDevice affectedEnclosureDevice = (EnclosureDevice)affectedLinkNode.BelridorParent;
                    if (IsValidBallastType(affectedEnclosureDevice))
                    {
                        uint areaId = affectedEnclosureDevice.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area).Id;
                        if (!areaIds.Contains(areaId))
                        {
                            areaIds.Add(areaId);
                        }
                    }
                }
                responseReceiver.ProcessAreasAffectedByFailedBallastsResponse(areaIds);
            }
        }

        /// <summary>
        /// Finishes one pending device for the addressed request; the device is added only if it
        /// settles to Responding and has an addressed child link node at that moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void enclosureDeviceRuntimeDOAddressedBallasts_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EnclosureDeviceRuntimeDomainObject runtimeObject = sender as EnclosureDeviceRuntimeDomainObject;
            if (e.PropertyName == nameof(runtimeObject.ResponseRecievedForAllConnectedDevices))
            {
                if (runtimeObject.ResponseRecievedForAllConnectedDevices != DeviceResponseStateEnum.Unknown)
                {
                    enclosureDeviceIdsForAddressedBallasts.Remove(runtimeObject.DomainObject.Id);
                    runtimeObject.PropertyChanged -= enclosureDeviceRuntimeDOAddressedBallasts_PropertyChanged;
                    if (runtimeObject.ResponseRecievedForAllConnectedDevices == DeviceResponseStateEnum.Responding)
                    {
                        if (((EnclosureDevice)runtimeObject.DomainObject).ChildLinkNodes.Any(ln => ln.IsBallastAddressed))
                            addressedBallasts.Add((EnclosureDevice)runtimeObject.DomainObject);
                    }
                }
            }
            if (enclosureDeviceIdsForAddressedBallasts.Count == 0)
            {
                responseReceiver.ProcessAddressedBallastsReponse(addressedBallasts);
            }
        }

        /// <summary>
        /// For every link node of every failed ballast, gathers the other nodes on the link it is
        /// assigned to, skipping the link owner node. Nodes may repeat when failed ballasts share a
        /// link; callers keep each area id only once.
        /// </summary>
        private List<LinkNode> GetLinkNodesAffectedByFailedBallasts(List<EnclosureDevice> failedBallasts)
        {
            List<LinkNode> linkNodesAffectedByFailedBallast = new List<LinkNode>();
            foreach (EnclosureDevice failedBallast in failedBallasts)
            {
                foreach (LinkNode ln in failedBallast.GetLinkNodes())
                {
                    // LinkAssignedTo is used without a null check, so each link node of a failed
                    // ballast is expected to be assigned to a link.
                    linkNodesAffectedByFailedBallast.AddRange(ln.LinkAssignedTo.GetAssignedLinkNodes().Where(node => !node.LinkNodeInfo.IsLinkOwner).ToList());
                }
            }
            return linkNodesAffectedByFailedBallast;
        }
    }
}
