/*
 * Places sensors and sensor groups on free sensor connections and moves a device's loads across a
 * model change. Sensor searches look either at this device's own connections or, through link
 * nodes this device owns, at the connections of the other devices on those links, and the first
 * connection that accepts the sensor wins. Zone and switch-leg queries merge three sources (zone
 * control UIs, switch-leg controllers and loads on owned links), removing duplicates and, for
 * zones, skipping deleted ones. A model swap first records the preserved link's sensors, addressed
 * loads, emitters and, for a processor, its attached devices. It then changes the model, adjusts
 * the owner link node's link type and reattaches what it recorded, while timeclock associations
 * are loaded from the project database without changing the device's dirty state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Extensions.Logging;

using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IBleapActivatableObject
    {
        /// <summary>
        /// When creating energy analysis composite economic zone, the next available sensor should be assigned to the  newly created composite economic zone. This method help to find the next composite economic zone and assign the sensor.
        /// Here devices means primarily RDWS and WPD
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public bool AssignSensorToNextAvailableBallastSensorConnection(Sensor sensor)
        {
            // Only link nodes whose info marks them as link owner are tried. For each owned link,
            // the two-argument overload searches the other devices on that link, and the first
            // success ends the search. The result is false when this device owns no link or when
            // no connection on any owned link accepts the sensor.
            foreach (LinkNode linkNode in GetLinkNodes())
            {
                if (linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    Link link = linkNode.LinkAssignedTo;
                    // The overload returns true only after it has actually assigned the sensor, so
                    // returning here leaves the remaining owned links untouched.
                    if (AssignSensorToNextAvailableBallastSensorConnection(sensor, link))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the given link's assigned nodes in the order the link returns them and gives the
        /// sensor to the first sensor connection that passes SensorCanBeAssignedToSensorConnection.
        /// The test is always called on this device, even though the connection belongs to another
        /// device on the link.
        /// </summary>
        public bool AssignSensorToNextAvailableBallastSensorConnection(Sensor sensor, Link link)
        {
            foreach (LinkNode linkNode in link.GetAssignedLinkNodes())
            {
                // Nodes belonging to this device are skipped, so the sensor always lands on
                // another device on the link. Every remaining node's parent is cast to
                // DomainDeviceBase, so a node whose parent is of another type throws
                // InvalidCastException.
                if (!this.GetLinkNodes().Contains(linkNode))
                {
                    foreach (SensorConnection sensorconnection in ((DomainDeviceBase)linkNode.BelridorParent).ChildSensorConnections)
                    {
                        if (this.SensorCanBeAssignedToSensorConnection(sensor, sensorconnection))
                        {
                            // The method assigns and returns at once, so one call never places the
                            // sensor on more than one connection.
                            sensorconnection.AssignSensor(sensor);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only this device's own sensor connections are tried, in collection order, and the first
        /// accepted one receives the sensor. It returns false when none accepts it, which includes
        /// a device with no sensor connections at all.
        /// </summary>
        public bool AssignToNextAvailableSensorConnection(Sensor sensor)
        {
            foreach (SensorConnection sensorConnection in this.ChildSensorConnections)
            {
                if (this.SensorCanBeAssignedToSensorConnection(sensor, sensorConnection))
                {
                    sensorConnection.AssignSensor(sensor);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A group is placed only if SensorGroupCanBeAssignedToDevice agrees. The starting
        /// connection is the first one with no assigned sensors whose type mask shares a bit with
        /// the group's types. For example, a connection mask of binary 0110 and a group mask of
        /// 0010 match, because their AND is 0010, which is non-zero.
        /// </summary>
        internal bool AssignToNextAvailableSensorConnection(SensorGroup sensorGroup)
        {
            if (SensorGroupCanBeAssignedToDevice(sensorGroup))
            {
                SensorConnection sensorConnection = this.ChildSensorConnections.FirstOrDefault(p => p.GetAssignedSensors().Count == 0 && (p.SensorConnectionDetailInfo.SensorTypes & sensorGroup.SensorTypes) > 0);
                // AssignSensor puts the group's first child on this connection and spreads the
                // remaining children over the following connections.
                AssignSensor(sensorConnection, sensorGroup);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the runtime type. A Sensor goes to the single-sensor overload, and any
        /// other SensorBase is passed on as a SensorGroup.
        /// </summary>
        public bool AssignToNextAvailableSensorConnection(SensorBase sensorBase)
        {
            Sensor sensor = sensorBase as Sensor;
            if (sensor != null)
            {
                return AssignToNextAvailableSensorConnection(sensor);
            }
            else
            {
                return AssignToNextAvailableSensorConnection(sensorBase as SensorGroup);
            }
        }

        /// <summary>
        /// The first child sensor goes on the given connection. Each further child goes to the next
        /// acceptable connection, searched onward from the first child's connection, so the group
        /// fills connections in collection order starting there.
        /// </summary>
        internal void AssignSensor(SensorConnection connection, SensorGroup sensorGroup)
        {
            ReadOnlyCollection<Sensor> childSensors = sensorGroup.GetChildSensors();
            this.AssignSensor(connection, childSensors[0]);

            SensorConnection sensorconnection = null;

            for (int index = 1; index < childSensors.Count; ++index)
            {
                Sensor childSensor = childSensors[index];
                // When the first child is linked to connections on more than one device, its
                // SensorConnectionAssignedTo need not be on this device. The search therefore
                // starts from the association whose connection belongs to this device.
                if (childSensors[0].ObservableChildSensorSensorConnectionAssociation.Count > 1)
                {
                    SensorConnection associatedConnectionOnCurrentDevice = childSensors[0].ObservableChildSensorSensorConnectionAssociation.First(sc => sc.AssociatedSensorConnection.BelridorParent.Equals(this)).AssociatedSensorConnection;
                    // The index of the first child's connection becomes the search start, so later
                    // children fill the connections after it and then wrap around. With five
                    // connections and the first child on index 2, the search tries 2, 3 and 4,
                    // then 0 and 1.
                    sensorconnection = GetNextAvailableSensorConnection(childSensor, this.childSensorConnections.IndexOf(associatedConnectionOnCurrentDevice));
                }
                else
                {
                    sensorconnection = this.GetNextAvailableSensorConnection(childSensor, this.childSensorConnections.IndexOf(childSensors[0].SensorConnectionAssignedTo));
                }

                // Each child is assigned before the loop moves on, so the next child's search runs
                // against the updated assignments.
                this.AssignSensor(sensorconnection, childSensor);
            }
        }

        /// <summary>
        /// Circular scan. It runs from startIndex to the end, then from zero up to just before
        /// startIndex, so each connection is checked once. It returns null when no connection
        /// accepts the sensor.
        /// </summary>
        private SensorConnection GetNextAvailableSensorConnection(Sensor sensor, int startIndex)
        {
            for (int index = startIndex; index < childSensorConnections.Count; ++index)
            {
                SensorConnection sensorConnection = this.ChildSensorConnections[index];
                if (SensorCanBeAssignedToSensorConnection(sensor, sensorConnection))
                {
                    return sensorConnection;
                }
            }

            for (int index = 0; index < startIndex; ++index)
            {
                SensorConnection sensorConnection = this.ChildSensorConnections[index];
                if (this.SensorCanBeAssignedToSensorConnection(sensor, sensorConnection))
                {
                    return sensorConnection;
                }
            }

            return null;
        }

        /// <summary>
        /// Releases every child sensor of the group from the connection it is currently assigned
        /// to, using the per-sensor UnassignSensor.
        /// </summary>
        internal void UnassignSensor(SensorGroup sensorGroup)
        {
            ReadOnlyCollection<Sensor> sensors = sensorGroup.GetChildSensors();
            foreach (Sensor sensor in sensors)
            {
                UnassignSensor(sensor.SensorConnectionAssignedTo, sensor);
            }
        }

        /// <summary>
        /// This method finds whether sensor types in sensorTypeList assign able on any one of the devices on any one of the links,
        /// if device found this method returns the device otherwise returns null.
        /// </summary>        
        public DomainDeviceBase GetBallastWithAvailableSensorConnections(List<SensorTypes> sensorTypeList)
        {

            // As with sensor assignment, only links this device owns are searched, and the first
            // device found on any of them is returned.
            foreach (LinkNode linkNode in GetLinkNodes())
            {
                if (linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    Link link = linkNode.LinkAssignedTo;
                    DomainDeviceBase devicecontainsSensorType = GetBallastWithAvailableSensorConnections(sensorTypeList, link);
                    if (devicecontainsSensorType != null)
                    {
                        return devicecontainsSensorType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method finds whether sensor types in activeSensorTypeList assign able on any one of the devices on the given link,
        /// if device found this method returns the device otherwise returns null.
        /// </summary>
        /// <param name="sensorTypeList"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public DomainDeviceBase GetBallastWithAvailableSensorConnections(List<SensorTypes> sensorTypeList, Link link)
        {
            // A device on the link qualifies only if every requested sensor type has at least one
            // empty sensor connection whose type mask overlaps that type. This device's own nodes
            // are never candidates.
            foreach (LinkNode usedLinkNode in link.GetAssignedLinkNodes())
            {
                if (!this.GetLinkNodes().Contains(usedLinkNode))
                {
                    // The flag starts false and is reset for each type. An empty sensorTypeList
                    // therefore never sets it, and no device is returned.
                    bool allSensorTypesAvailable = false;

                    foreach (SensorTypes sensorType in sensorTypeList)
                    {
                        allSensorTypesAvailable = false;
                        foreach (SensorConnection sensorconnection in ((DomainDeviceBase)usedLinkNode.BelridorParent).ChildSensorConnections)
                        {
                            // A connection counts as free only when ObservableAssignedSensors is
                            // empty and its mask ANDed with the requested type is non-zero. Types
                            // are checked one at a time, so a single free connection whose mask
                            // covers two requested types satisfies both.
                            if (sensorconnection.ObservableAssignedSensors.Count == 0 && ((sensorconnection.SensorConnectionDetailInfo.SensorTypes & sensorType) > 0)) //SensorConnection can take this sensor
                            {
                                allSensorTypesAvailable = true;
                                break;
                            }
                        }
                        // One type without a free connection rules the device out, and the
                        // remaining types are not checked.
                        if (!allSensorTypesAvailable)
                        {
                            break;
                        }
                    }
                    if (allSensorTypesAvailable)
                    {
                        return (DomainDeviceBase)usedLinkNode.BelridorParent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method returns the sensors assigned to the devices on the link other than the given device.
        /// Here the sensors are the ones added for the application e.g. Smart Lighting Solution, Smart RDWS etc.        
        /// In other words it will return all the sensors assigned to devices other than the given device on the link.
        /// </summary>
        /// <returns></returns>        
        public ReadOnlyCollection<SensorBase> GetSensorsOnAssignedDevice()
        {
            // Collects the sensors on the sensor connections of every other node on each link this
            // device owns.
            List<SensorBase> currentLinkSensors = new List<SensorBase>();
            foreach (LinkNode linkNode in GetLinkNodes())
            {
                if (linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    foreach (LinkNode node in linkNode.LinkAssignedTo.GetAssignedLinkNodes())
                    {
                        // The comparison is with the owner node itself, not with every node this
                        // device has on the link.
                        if (node != linkNode)
                        {
                            foreach(SensorConnection sensorConnection in ((DomainDeviceBase)node.BelridorParent).ChildSensorConnections)
                            {
                                foreach (Sensor sensor in sensorConnection.ObservableAssignedSensors)
                                {
                                    // Null entries are skipped, and the Contains check keeps each
                                    // sensor once even when it shows up on several connections or
                                    // links.
                                    if(sensor != null && !currentLinkSensors.Contains(sensor))
                                    {
                                        currentLinkSensors.Add(sensor);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return currentLinkSensors.AsReadOnly();
        }

        /// <summary>
        /// create a new telnet port on this device, if a port doesn't already exist
        /// </summary>
        public TelnetPort AddNewTelnetPort(TelnetPortInfo telnetPortInfo, string userName, string password)
        {
            // The command performs the addition. Its Execute result is cast to the device that now
            // holds the port.
            ICommand addTelnetPortCommand = new AddNewTelnetPortCommand(this, telnetPortInfo, userName, password);

            DomainDeviceBase telnetPortUpdatedDevice = (DomainDeviceBase)addTelnetPortCommand.Execute();
            // Returns the last entry of that device's ChildTelnetPorts, so this assumes the
            // command appends the new port at the end. An empty port list would make the index -1
            // and throw.
            return telnetPortUpdatedDevice.ChildTelnetPorts[telnetPortUpdatedDevice.ChildTelnetPorts.Count - 1];
        }

        #region Static Methods
        /// <summary>
        /// This method checks whether IR Sensor listed in the model info supports by its connected EnclosureDevice/ControlStationDevice or not.
        /// </summary>
        public static Boolean CheckIRSensor(InfraredSensorConnection IRSensorConnection)
        {
            // All three types start as Unknown. When an ancestor is missing, its type stays
            // Unknown and only that value reaches the checks below.
            EnclosureDeviceType enclosureDeviceType = EnclosureDeviceType.Unknown;
            EnclosureDeviceType deviceLocatedTypeOnAgtBallast = EnclosureDeviceType.Unknown;
            ControlStationDeviceType controlStationDeviceType = ControlStationDeviceType.Unknown;

            // Both ancestors are looked up independently. A cast of null succeeds, so either one
            // may be absent without error.
            EnclosureDevice enclosureDevice = (EnclosureDevice)IRSensorConnection.GetAncestorObject(ObjectType.EnclosureDevice);
            ControlStationDevice controlStationDevice = (ControlStationDevice)IRSensorConnection.GetAncestorObject(ObjectType.ControlStationDevice);

            if (enclosureDevice != null)
            {
                enclosureDeviceType = enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                if(enclosureDevice.CommunicationsMasterDevice != null)
                {
                    // The type of the enclosure's communications master is checked as well,
                    // because an IR sensor is also accepted when its enclosure is attached to an
                    // AgtBallast, Processor or HWI master.
                    deviceLocatedTypeOnAgtBallast = enclosureDevice.CommunicationsMasterDevice.ModelInfo.
                EnclosureDeviceInfo.EnclosureDeviceType;
                }
            }
            if (controlStationDevice != null)
            {
                controlStationDeviceType = controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            }

            // Any one condition is enough: the enclosure type supports IR sensors, the master is
            // one of the three accepted types, or the control station is a GarnetDWSMotionSensor.
            if (enclosureDeviceType.SupportIRSensors() || deviceLocatedTypeOnAgtBallast == EnclosureDeviceType.AgtBallast || 
                deviceLocatedTypeOnAgtBallast == EnclosureDeviceType.Processor || deviceLocatedTypeOnAgtBallast == EnclosureDeviceType.HWI || 
                controlStationDeviceType == ControlStationDeviceType.GarnetDWSMotionSensor)
            {
                return true;
            }
            else { return false;
            }
        }

        /// <summary>
        /// Returns true only when the sensor's enclosure ancestor has a communications master of
        /// type HWI. Without an enclosure or a master, the type stays Unknown and the result is
        /// false.
        /// </summary>
        public static Boolean IsIRSensorConnectedToBallastOnDBI(InfraredSensorConnection IRSensorConnection)
        {
            EnclosureDeviceType deviceLocatedTypeOnDBI = EnclosureDeviceType.Unknown;
            EnclosureDevice enclosureDevice = (EnclosureDevice)IRSensorConnection.GetAncestorObject(ObjectType.EnclosureDevice);

            if (enclosureDevice != null)
            {
                EnclosureDeviceType enclosureDeviceType = enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                if (enclosureDevice.CommunicationsMasterDevice != null)
                {
                    deviceLocatedTypeOnDBI = enclosureDevice.CommunicationsMasterDevice.ModelInfo.
                EnclosureDeviceInfo.EnclosureDeviceType;
                }
            }            

            if (deviceLocatedTypeOnDBI == EnclosureDeviceType.HWI)
            {
                return true;
            }
            else { return false; }
        }
        #endregion

        #region Non Persistent Methods
        private DomainDeviceBase CalculateCommunicationsMasterDevice()
        {
            // The master device is the parent of LinkNodeOnCommunicationsMasterDevice. A device
            // with no such node yields null instead of throwing.
            LinkNode communicationsMasterDeviceLinkNode = LinkNodeOnCommunicationsMasterDevice;
            if (communicationsMasterDeviceLinkNode == null)
            {
                return null;
            }
            return (DomainDeviceBase)communicationsMasterDeviceLinkNode.BelridorParent;
        }

        #region Fetch Methods
        /// <summary>
        /// Rebuilds the timeclock association list from scratch. For a saved device it then refills
        /// the list from the project database, and at the end it restores the device's earlier
        /// dirty state and event suppression.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisDevice()
        {
            bool dirtyFlag = false;
            bool oldSuppressEvent = this.SuppressEvent;

            // Events are suppressed while the list is rebuilt and filled, and the earlier setting
            // is put back at the end.
            this.SuppressEvent = true;

            //when an object is created and a value is added to association list, IsDirty flag gets true, 
            //never documented why fetch logic is called from CalculateDirtyFlag, hence doing this suboptimal
            //approach to save the current dirty flag and retain it after we are done with the fetch

            dirtyFlag = this.IsDirty;

            //sample call stack to show the problem:
            //Belridor.Gulliver.Infrastructure.Repository.utility.ReferenceCountException was unhandled
            //  Message=User may not be added to repository twice.
            //StackTrace:
            //     at Belridor.Gulliver.Infrastructure.Repository.utility.ObjectCache.Add(RepositoryObjectBase repositoryObjectBase) in ObjectCache.cs:line 383
            //     at Belridor.Gulliver.DomainObjects.TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader dataReader) in TimeclockAssignableObjectAssociation.cs:line 111
            //     at Belridor.Gulliver.DomainObjects.DomainDeviceBase.FetchTimeclockAssignableObjectAssociationsForThisDevice() in DomainDeviceBase.cs:line 5582
            //     at Belridor.Gulliver.DomainObjects.DomainDeviceBase.get_TimeclockAssignableObjectAssociations() in DomainDeviceBase.cs:line 5495
            //     at Belridor.Gulliver.DomainObjects.DomainDeviceBase.CalculateDirtyFlag() in DomainDeviceBase.cs:line 5664
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.CalculateDirtyFlagIfFlagIsInvalid() in DomainObjectBase.cs:line 588
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.get_IsDirty() in DomainObjectBase.cs:line 412
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.OnDirtyFlagCalced(Boolean dirtyFlag) in DomainObjectBase.cs:line 1839
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.CalculateDirtyFlagIfFlagIsInvalid() in DomainObjectBase.cs:line 597
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.get_IsDirty() in DomainObjectBase.cs:line 412
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.get_IsDirty() in DomainObjectBase.cs:line 704
            //     at Belridor.Gulliver.DomainObjects.PowerSupplyOutput.get_IsDirty() in PowerSupplyOutput.cs:line 177
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.get_FieldData() in DomainObjectBase.cs:line 115
            //     at Belridor.Gulliver.Infrastructure.DomainObjectFramework.DomainObjectBase.get_FieldData() in DomainObjectBase.cs:line 99
            //     at Belridor.Gulliver.DomainObjects.Commands.UnAssignObjectCommand.get_Description() in UnAssignObjectCommand.cs:line 78
            //     at Belridor.Gulliver.Infrastructure.UndoFramework.UdoCommand.get_Description() in UdoCommand.cs:line 112
            //     at Belridor.Gulliver.Infrastructure.UndoFramework.UdoManager.AddToUndoRWForThisUowAndClearRedoRW() in UdoManager.cs:line 168
            //     at Belridor.Gulliver.Infrastructure.UndoFramework.UdoManager.LogAndExecutePayloads() in UdoManager.cs:line 215
            //     at Belridor.Gulliver.Infrastructure.UndoFramework.UdoManager.ExecuteCommand(ICommand command) in UdoManager.cs:line 97
            //     at Belridor.Gulliver.DesignTools.Actions.ProjectActionBase.ExecuteCommand(ICommand command) in ProjectActionBase.cs:line 59
            //     at Belridor.Gulliver.DesignTools.Actions.ProjectMenu.DeleteProductActionClass.DeleteProductObjects(Object sender, CommandDataEventArgs e) in DeleteProductActionClass.cs:line 244
            //     at System.Windows.Input.ExecutedRoutedEventArgs.InvokeEventHandler(Delegate genericHandler, Object genericTarget)

            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");

            // A new device has no stored rows, so the query runs only for persisted devices and is
            // keyed on this device's Id.
            if (!this.IsNew)
            {
                using (IDBProvider aProvider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    aProvider.Add("@InpAssignableObjectAssignedToID", this.Id);
                    IBelridorDataReader aReader = aProvider.ExecuteReader();
                    while (aReader.Read())
                    {
                        // If the association is already in the object cache, that instance is
                        // reused and not created again.
                        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(aReader);

                        // The association's dirty flag is read before AssignItemInternal because
                        // adding it to the list can mark it dirty. It is cleaned again only if it
                        // was clean before, and MarkOld flags it as already stored.
                        bool dirtyFlag2 = timeclockAssignableObjectAssociation.IsDirty;

                        AssignItemInternal(timeclockAssignableObjectAssociation);
                        if (!dirtyFlag2)
                        {
                            timeclockAssignableObjectAssociation.MarkClean();
                        }
                        timeclockAssignableObjectAssociation.MarkOld();
                    }
                }
            }

            // A device that was already dirty before the fetch stays dirty. Only a device that was
            // clean is marked clean again.
            if (!dirtyFlag)
            {
                this.MarkClean();
            }

            this.SuppressEvent = oldSuppressEvent;
        }

        /// <summary>
        /// Only TimeclockAssignableObjectAssociation children may be attached through this path.
        /// Any other object type throws BelridorInvalidArgumentException.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    this.TimeclockAssignableObjectAssociations.AddItem(child as TimeclockAssignableObjectAssociation);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Err_TelneriaEx_InAr_BAD_AS_SUP_PAR, typeof(DomainDeviceBase).ToString());
            }
        }

        /// <summary>
        /// Mirrors AssignItemInternal: it removes timeclock associations and rejects every other
        /// object type with the same exception.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    this.TimeclockAssignableObjectAssociations.RemoveItem(child as TimeclockAssignableObjectAssociation);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Err_TelneriaEx_InAr_BAD_AS_SUP_PAR, typeof(DomainDeviceBase).ToString());
            }
        }
        #endregion

        #region Private Instance Methods

        public void ResetColorTable()
        {
            // Nothing happens when the model defines no colour table.
            if (ModelInfo.CyanMagentaYellowKeyColorTableInfo != null)
            {
                // Only the device's first colour table is reset. Rows are looked up by RowNumber,
                // so the table must hold a row at every RowNumber that the model info lists.
                ReadOnlyCollection<CyanMagentaYellowKeyColorTableRow> cyanMagentaYellowKeyColorTableRows = this.childCyanMagentaYellowKeyColorTables[0].GetChildCyanMagentaYellowKeyColorTableRows();
                foreach (CyanMagentaYellowKeyColorTableRowInfo colorTableRowInfo in this.ModelInfo.CyanMagentaYellowKeyColorTableInfo.Rows)
                {
                    CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = cyanMagentaYellowKeyColorTableRows[colorTableRowInfo.RowNumber];
                    cyanMagentaYellowKeyColorTableRow.CyanValue = colorTableRowInfo.CyanValue;
                    cyanMagentaYellowKeyColorTableRow.MagentaValue = colorTableRowInfo.MagentaValue;
                    cyanMagentaYellowKeyColorTableRow.YellowValue = colorTableRowInfo.YellowValue;
                    cyanMagentaYellowKeyColorTableRow.KeyValue = colorTableRowInfo.KeyValue;
                    // Row zero gets the localized default colour name, and every other row's name
                    // is cleared.
                    if (colorTableRowInfo.RowNumber == 0)
                    {
                        cyanMagentaYellowKeyColorTableRow.ColorName = stringManager.GetString(I18NStringKey.ColourTable_defaultColor_Name);
                    }
                    else
                    {
                        cyanMagentaYellowKeyColorTableRow.ColorName = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// By default, a device's zonables are all its assigned switch legs, including those
        /// reached through remote zones. Derived types may override this.
        /// </summary>
        public virtual ReadOnlyCollection<IZonable> GetAssignedZonables()
        {
            return new List<IZonable>(GetAssignedSwitchLegs()).AsReadOnly();
        }
        #endregion

        /// <summary>
        /// Passing true includes switch legs reached through remote zone control UIs.
        /// </summary>
        public ReadOnlyCollection<SwitchLeg> GetAssignedSwitchLegs()
        {
            return GetAssignedSwitchLegs(true);
        }

        /// <summary>
        /// Passing false leaves out zones marked as remote on the zone control UIs.
        /// </summary>
        public ReadOnlyCollection<SwitchLeg> GetLocallyAssignedSwitchLegs()
        {
            return GetAssignedSwitchLegs(false);
        }

        /// <summary>
        /// Gathers zones from three sources in turn. These are non-remote zone control UIs, the
        /// zones of the switch legs on this device's controllers, and the zones on links this
        /// device owns. Deleted zones are skipped, and the first occurrence of each zone is kept.
        /// </summary>
        public ReadOnlyCollection<Zone> GetLocallyAssignedZones()
        {
            var zones = new List<Zone>();

            foreach (ZoneControlUI zoneControlUIObject in this.ChildZoneControlUIs)
            {
                if (zoneControlUIObject.AssignedZone != null && !zoneControlUIObject.IsRemoteZone)
                {
                    Zone zone = zoneControlUIObject.AssignedZone;
                    if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                    {
                        zones.Add(zone);
                    }
                }
            }

            // Here the zone comes from the controller's AssignedSwitchLeg. GetAssignedZones
            // instead uses AssignedZonable and also requires that zonable to have a controller.
            foreach (SwitchLegController switchLegControllerObject in this.ChildSwitchLegControllers)
            {
                if (switchLegControllerObject.AssignedSwitchLeg != null)
                {
                    Zone zone = switchLegControllerObject.AssignedSwitchLeg.AssociatedZone;
                    if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                    {
                        zones.Add(zone);
                    }
                }
            }

            // Only links this device owns add their zones.
            foreach (LinkNode linkNode in this.ChildLinkNodes)
            {
                if (linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    foreach (Zone zone in linkNode.LinkAssignedTo.GetAssignedZones())
                    {
                        if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                        {
                            zones.Add(zone);
                        }
                    }
                }
            }

            return zones.AsReadOnly();
        }

        /// <summary>
        /// Uses the same three sources as GetLocallyAssignedZones but keeps remote zones. Derived
        /// types may override it.
        /// </summary>
        public virtual ReadOnlyCollection<Zone> GetAssignedZones()
        {
            var zones = new List<Zone>();

            foreach (ZoneControlUI zoneControlUIObject in this.ChildZoneControlUIs)
            {
                if (zoneControlUIObject.AssignedZone != null)
                {
                    Zone zone = zoneControlUIObject.AssignedZone;
                    if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                    {
                        zones.Add(zone);
                    }
                }
            }

            foreach (SwitchLegController switchLegControllerObject in this.ChildSwitchLegControllers)
            {
                // A controller contributes a zone only when its zonable is set and that zonable
                // has ZonableControllerAssignedTo set.
                if (switchLegControllerObject.AssignedZonable != null && switchLegControllerObject.AssignedZonable.ZonableControllerAssignedTo != null)
                {
                    Zone zone = switchLegControllerObject.AssignedZonable.AssociatedZone;
                    if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                    {
                        zones.Add(zone);
                    }
                }
            }

            foreach (LinkNode linkNode in this.ChildLinkNodes)
            {
                if (linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    foreach (Zone zone in linkNode.LinkAssignedTo.GetAssignedZones())
                    {
                        if (zone != null && !zone.IsDeleted && !zones.Contains(zone))
                        {
                            zones.Add(zone);
                        }
                    }
                }
            }

            return zones.AsReadOnly();
        }

        public ReadOnlyCollection<Zone> GetAssignedNonShadeZones()
        {
            // Drops the zones whose control type is a shade control type.
            return this.GetAssignedZones().Where(zone => !zone.ControlType.IsShadeControlType()).ToList().AsReadOnly();
        }

        /// <summary>
        /// Two checks are made in order. The load interface must be compatible, and then the change
        /// command's CanExecute must pass, without the command being executed. The result is false
        /// if either check fails.
        /// </summary>
        public bool CanChangeModelInfo(ModelInfo newModelInfo)
        {
            bool valid = false;
            if (this.IsLoadInterfaceCompatibleWithNewModel(newModelInfo))
            {
                ChangeModelInfoForDeviceCommand changeModelInfoCommand = new ChangeModelInfoForDeviceCommand(this, newModelInfo);
                valid = changeModelInfoCommand.CanExecute();
            }

            return valid;
        }

        /// <summary>
        /// The check applies only when the device has switch-leg controllers, its first controller
        /// has a power booster model and the new model defines controllers. In every other case the
        /// result is true. Only the first controller on each side is compared.
        /// </summary>
        private bool IsLoadInterfaceCompatibleWithNewModel(ModelInfo newModelInfo)
        {
            bool loadInterfaceCompatible = true;

            if (this.ChildSwitchLegControllers.Count > 0 && newModelInfo.SwitchLegControllerInfoList.Count > 0 && this.ChildSwitchLegControllers.First().PowerBoosterModelInfo != null)
            {
                loadInterfaceCompatible = false;
                foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo> item in newModelInfo.SwitchLegControllerInfoList.First().CompatibleLoadInterfaceList)
                {
                    // Lazy entries with a null Value are skipped. For example, a booster model
                    // with Id 42 is compatible if any listed load interface also has Id 42.
                    if (item.Value != null && item.Value.Id == this.ChildSwitchLegControllers.First().PowerBoosterModelInfo.Id)
                    {
                        loadInterfaceCompatible = true;
                        break;
                    }
                }
            }

            return loadInterfaceCompatible;
        }

        /// <summary>
        /// Executes the change command without a move flag and without a link to preserve.
        /// </summary>
        public void ChangeModelInfo(ModelInfo newModelInfo)
        {
            ChangeModelInfoForDeviceCommand changeModelInfoCommand = new ChangeModelInfoForDeviceCommand(this, newModelInfo);
            changeModelInfoCommand.Execute();
        }

        /// <summary>
        /// Passes isMoving through to the change command.
        /// </summary>
        public void ChangeModelInfo(ModelInfo newModelInfo, bool isMoving)
        {
            ChangeModelInfoForDeviceCommand changeModelInfoCommand = new ChangeModelInfoForDeviceCommand(this, newModelInfo, isMoving);
            changeModelInfoCommand.Execute();
        }

        /// <summary>
        /// Passes the link whose loads, sensors and emitters should survive the change.
        /// </summary>
        public void ChangeModelInfo(ModelInfo newModelInfo, Link linkToBePreserved)
        {
            ChangeModelInfoForDeviceCommand changeModelInfoCommand = new ChangeModelInfoForDeviceCommand(this, newModelInfo, linkToBePreserved);
            changeModelInfoCommand.Execute();
        }

        /// <summary>
        /// Everything tied to the preserved link is recorded before the single-argument
        /// ChangeModelInfoInternal runs. The recorded state therefore reflects the link as it stood
        /// before the swap.
        /// </summary>
        internal virtual void ChangeModelInfoInternal(ModelInfo newModelInfo, Link linkToBePreserved)
        {
            // Get assigned sensor onthe link
            ReadOnlyCollection<Sensor> assignedSensorOnLink = linkToBePreserved.GetAssignedSensorsOnLink(SensorTypes.None, true);
            // Store all the loads connected to the link
            Dictionary<Zone, uint> mappingsZoneWithAddressOnLink = new Dictionary<Zone, uint>();
            // Each dictionary maps a zone or switch leg to the address it held on the link, so it
            // can be put back at the same address afterwards.
            Dictionary<SwitchLeg, uint> mappingsSwitchLegWithAddressOnLink = new Dictionary<SwitchLeg, uint>();
            // Store all the Emitters connected to the link
            ReadOnlyCollection<Emitter> assignedEmitters = linkToBePreserved.GetAssignedEmittersOnLink();
            IEnumerable<ILinkAssignable> assignedDevices = null;

            // For a processor, the non-processor devices on the link are copied into a list now so
            // they can be reattached after the swap.
            if (this.IsProcessor)
            {
                assignedDevices = linkToBePreserved.DevicesOnLink.Where(device => !device.IsProcessor).ToList();
            }

            CreateDictionaryOfAssingedLoads(linkToBePreserved, mappingsZoneWithAddressOnLink, mappingsSwitchLegWithAddressOnLink);

            //ChangeModelInfoInternal
            ChangeModelInfoInternal(newModelInfo);

            LinkInfo linkInfo = linkToBePreserved.LinkInfo;
            // Only the first owner link node is adjusted. If the new configuration has none, loads
            // are not reassigned, but sensors are still reassigned below.
            LinkNode ownerLinkNode = ChildLinkNodes.FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner);

            if (ownerLinkNode != null)
            {
                if (linkInfo.LinkType != ownerLinkNode.LinkType)
                {
                    // If the node accepts the old link type, that type is copied over. Otherwise,
                    // when switch legs were recorded, the first compatible ballast link type for
                    // the first leg's LoadType is tried, and the node's type is left unchanged
                    // when that lookup gives LinkType.Unknown.
                    if (ownerLinkNode.IsCompatibleWithLinkType(linkInfo.LinkType))
                    {
                        ownerLinkNode.LinkType = linkInfo.LinkType;
                    }
                    else if (mappingsSwitchLegWithAddressOnLink.Any()) //IF there are loads the lets change link type
                    {
                        LinkType linkType = LinkTypeExtensionMethods.GetCompatibleBallastLinkTypes(mappingsSwitchLegWithAddressOnLink.First().Key.LoadType)
                            .FirstOrDefault(l => ownerLinkNode.IsCompatibleWithLinkType(l));

                        if (linkType != LinkType.Unknown)
                        {
                            ownerLinkNode.LinkType = linkType;
                        }
                    }
                }

                ReAssignLoads(mappingsZoneWithAddressOnLink, mappingsSwitchLegWithAddressOnLink, assignedEmitters);
            }

            // Sensors are reassigned whether or not an owner link node exists.
            this.ReassignBallastSensors(assignedSensorOnLink);

            if (this.IsProcessor)
            {
                this.ReassignDevicesOnLink(assignedDevices);
            }
        }

        private void ReassignDevicesOnLink(IEnumerable<ILinkAssignable> assignedDevices)
        {
            // Each device's link node to its communications master is added again to the link on
            // this device's first child link node. Every entry is cast to DomainDeviceBase.
            foreach (DomainDeviceBase device in assignedDevices)
            {
                this.ChildLinkNodes[0].LinkAssignedTo.AssignItemInternal(device.LinkNodeToCommunicationsMasterDevice);
            }
        }

        private void ReAssignLoads(Dictionary<Zone, uint> mappingsZoneWithAddressOnLink, Dictionary<SwitchLeg, uint> mappingsSwitchLegWithAddressOnLink, IEnumerable<Emitter> assignedEmitters)
        {
            if (mappingsZoneWithAddressOnLink.Count == 0 && mappingsSwitchLegWithAddressOnLink.Count == 0 && !assignedEmitters.Any())
            {
                return;
            }

            // Loads go to the link of the first owner link node. First would throw without one,
            // but the only caller reaches this point only after finding an owner node.
            Link link = this.ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;

            // Zones return to the addresses they held before the swap.
            foreach (KeyValuePair<Zone, uint> kp in mappingsZoneWithAddressOnLink)
            {
                kp.Key.AssignZoneToLink(link, kp.Value);
            }

            // A switch leg that CanAssignSwitchLegToLink rejects at its old address is left
            // unassigned.
            foreach (KeyValuePair<SwitchLeg, uint> kp in mappingsSwitchLegWithAddressOnLink.Where(map => map.Key.CanAssignSwitchLegToLink(link, map.Value)))
            {
                kp.Key.AssignSwitchLegToLink(link, kp.Value);
            }

            // Emitters are reattached to the link without an address.
            foreach (Emitter anEmitter in assignedEmitters)
            {
                anEmitter.AssignToLink(link);
            }
        }

        /// <summary>
        /// Loads are recorded only for ballast-type links. For any other link type both
        /// dictionaries stay empty, so no loads are reassigned.
        /// </summary>
        private static void CreateDictionaryOfAssingedLoads(Link linkToBePreserved, Dictionary<Zone, uint> mappingsZoneWithAddressOnLink, Dictionary<SwitchLeg, uint> mappingsSwitchLegWithAddressOnLink)
        {
            if (linkToBePreserved.LinkInfo.LinkType.IsLinkTypeBallast())
            {
                // Switch legs without a zone, or whose zone has no link address, are recorded one
                // by one. Each takes the address of the first link node of the device whose
                // controller drives it, so a leg on a device whose first node has address 7 is
                // stored as that leg with 7.
                linkToBePreserved.GetAssignedSwitchLegsOnLink(true)
                    .Where(swl => swl.AssociatedZone == null || !swl.AssociatedZone.AddressOnLink.HasValue)
                    .ForEach(load =>
                {
                    DomainDeviceBase anylinkDevice = load.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                    mappingsSwitchLegWithAddressOnLink.Add(load, anylinkDevice.ChildLinkNodes[0].AddressOnLink.Value);
                });

                // Zones that do have an address are stored with it, so switch legs inside such
                // zones are not stored as separate entries. Dictionary.Add throws if the same zone
                // or leg appears twice.
                linkToBePreserved.GetAssignedNonShadeZones().Where(zone => zone.AddressOnLink.HasValue).ForEach(zone =>
                {
                    mappingsZoneWithAddressOnLink.Add(zone, zone.AddressOnLink.Value);
                });
            }
        }

        /// <summary>
        /// Combines three sources in order. These are the switch legs of zones on zone control UIs
        /// (remote ones only when includeRemote is true), the switch legs on this device's
        /// controllers and the switch legs on links this device owns. Duplicates are dropped and
        /// the first occurrence keeps its place.
        /// </summary>
        protected virtual ReadOnlyCollection<SwitchLeg> GetAssignedSwitchLegs(bool includeRemote)
        {
            List<SwitchLeg> switchLegs = new List<SwitchLeg>();

            foreach (ZoneControlUI zoneControlUI in this.ChildZoneControlUIs)
            {
                if (zoneControlUI.AssignedZone != null)
                {
                    if (includeRemote || !zoneControlUI.IsRemoteZone)
                    {
                        foreach (SwitchLeg switchLeg in zoneControlUI.AssignedZone.GetAssignedSwitchLegs())
                        {
                            if (!switchLegs.Contains(switchLeg))
                            {
                                switchLegs.Add(switchLeg);
                            }
                        }
                    }
                }
            }

            foreach (SwitchLegController switchLegController in this.ChildSwitchLegControllers)
            {
                if (switchLegController.AssignedSwitchLeg != null)
                {
                    SwitchLeg switchLeg = switchLegController.AssignedSwitchLeg;
                    if (switchLeg != null && !switchLegs.Contains(switchLeg))
                    {
                        switchLegs.Add(switchLeg);
                    }
                }
            }

            foreach (LinkNode linkNode in this.ChildLinkNodes)
            {
                if (linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner)
                {
                    // Switch legs on owned links are always requested with true, whatever
                    // includeRemote is.
                    foreach (SwitchLeg switchLeg in linkNode.LinkAssignedTo.GetAssignedSwitchLegsOnLink(true))
                    {
                        if (!switchLegs.Contains(switchLeg))
                        {
                            switchLegs.Add(switchLeg);
                        }
                    }
                }
            }

            return switchLegs.AsReadOnly();
        }
        #endregion
    }
}
