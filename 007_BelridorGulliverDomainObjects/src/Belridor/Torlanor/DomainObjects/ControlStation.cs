/*
 * Models a wall-mounted control station as a project object whose state is mostly derived from its
 * child devices. Adding and reordering devices is done by command objects that act on this
 * station. Database loading creates or reuses cached instances and registers each one with the
 * graphical connection manager, and WriteProperties saves the station's fields. The model number,
 * colour and Power over Ethernet state are recomputed from the children on every read, with the
 * first device's template taking priority. Connection queries merge the answers of all child
 * devices, and the cloud-sync and project-item link objects are created on first request and
 * written only while they exist.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;

using Belridor.Services.Core.LAPFramework;

using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using CommandFramework = Belridor.Gulliver.Infrastructure.CommandFramework;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Controls a Control Station.
    /// </summary>
    public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IPersonalizableItem
    {
        /// <summary>
        /// Sorts control stations according to the Sort Order value in GUI.
        /// </summary>
        private class ControlStationSortOrderComparer : IComparer<ControlStation>
        {
            /// <summary>
            /// Orders stations by ascending SortOrder, so two stations with equal SortOrder compare
            /// as 0 and their relative order is left to the sorting algorithm.
            /// </summary>
            public int Compare(ControlStation x, ControlStation y)
            {
                // A null on either side throws instead of being sorted first or last, so a list
                // holding a null station cannot be sorted with this comparer.
                if (x == null || y == null) throw new BelridorInvalidArgumentException(I18NStringKey.Method_Failed);
                return x.SortOrder.CompareTo(y.SortOrder);
            }
        }

        /// <summary>
        /// Each access fetches the shared typed logger from BelridorLogging, so no logger instance
        /// is stored on the station.
        /// </summary>
        private static ILogger<ControlStation> Log
        {
            get
            {
                return BelridorLogging<ControlStation>.Log;
            }
        }

        #region Methods

        /// <summary>
        /// Adds a new Control Station Device.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns></returns>
        public ControlStationDevice AddNewControlStationDevice(int index, ModelInfo.ModelInfo modelInfo)
        {
            // The command's result is indexed with the same index the caller passed, so the new
            // device is expected to sit at that position afterwards; for example, index 2 returns
            // ChildControlStationDevices[2] after the insert.
            return
                ((ControlStation)(new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, index, modelInfo)).Execute()).
                    ChildControlStationDevices[index];
        }

        /// <summary>
        /// Adds a new Control Station Device.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns></returns>
        public ControlStationDevice AddNewControlStationDevice(int index, string name, ModelInfo.ModelInfo modelInfo)
        {
            // Same as the overload above, but the command also receives an explicit name for the
            // new device.
            return
                ((ControlStation)(new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, name, index, modelInfo)).Execute()).
                    ChildControlStationDevices[index];
        }

        /// <summary>
        /// Adds a new Control Station Device of the model at the end of the gang, through the same
        /// command, and returns it (the last device), as Area returns its new stations.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(ModelInfo.ModelInfo modelInfo)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, modelInfo).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Named by 033 (ControlStationModelView.AddNewDeviceInPredictiveMode): runs the add command in predictive
        /// mode at the end of the gang or at the index, as Enclosure.AddNewEnclosureDeviceInPredictiveMode does, and
        /// clears the static predictive flag afterwards even when the command throws.
        /// </summary>
        public void AddNewControlStationDeviceInPredictiveMode(ModelInfo.ModelInfo modelInfo)
        {
            try
            {
                new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, modelInfo, true).Execute();
            }
            finally
            {
                CommandBase.IsInPredictiveEvaluationMode = false;
            }
        }

        public void AddNewControlStationDeviceInPredictiveMode(int index, ModelInfo.ModelInfo modelInfo)
        {
            try
            {
                new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, index, modelInfo, true).Execute();
            }
            finally
            {
                CommandBase.IsInPredictiveEvaluationMode = false;
            }
        }

        /// <summary>
        /// Adds a new Control Station Device of the model at the end of the gang through the command's
        /// override-auto-link-assignment form (the auto-link rules pass it without a link lookup), and returns it.
        /// </summary>
        public ControlStationDevice AddNewCSDAndOverrideAutoLinkAssignment(ModelInfo.ModelInfo modelInfo)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, true, modelInfo).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Adds a new named Control Station Device of the model at the end of the gang.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(string name, ModelInfo.ModelInfo modelInfo)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, name, modelInfo).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Adds a new Control Station Device from a device template at the end of the gang.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(DeviceTemplateReadOnly template)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, template).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Adds a new Control Station Device from a device template at the end of the gang; the
        /// command carries isAppendMode.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(DeviceTemplateReadOnly template, bool isAppendMode)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, template, isAppendMode).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Adds a new named Control Station Device from a device template at the end of the gang.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(string name, DeviceTemplateReadOnly template)
        {
            new AddNewControlStationChildCommand(this, ObjectType.ControlStationDevice, name, template).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Adds a new named Palladiom thermostat from a device template with its control type, at
        /// the end of the gang.
        /// </summary>
        public ControlStationDevice AddNewControlStationDevice(string name, DeviceTemplateReadOnly template, PalladiomThermostatControlType controlType)
        {
            new AddNewPalladiomThermostatWithoutControllerCommand(this, name, template, controlType).Execute();
            return ChildControlStationDevices[ChildControlStationDevices.Count - 1];
        }

        /// <summary>
        /// Moves the control station device.
        /// </summary>
        /// <param name="child">The child.</param>
        public void MoveControlStationDevice(ControlStationDevice child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        /// <summary>
        /// Moves the control station device to the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">Control station device to be moved to a different index.</param>
        public void MoveControlStationDevice(int index, ControlStationDevice child)
        {
            (new MoveChildCommand(this, child, index)).Execute();
        }

        /// <summary>
        /// Moves the given device before or after the given sibling.
        /// </summary>
        /// <param name="childToMove">The childToMove.</param>
        /// <param name="sibling">The sibling.</param>
        /// <param name="moveBefore">True for move before and false for move after.</param>
        public void MoveControlStationDevice(ControlStationDevice childToMove, ControlStationDevice sibling, bool moveBefore)
        {
            // Both the Before and After wrappers end up here, with moveBefore set to true or
            // false, so all sibling-relative moves run through a single command type.
            var moveBy = new MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore);
            moveBy.Execute();
        }

        /// <summary>
        /// Moves the given device before the location of the given sibling.
        /// </summary>
        /// <param name="childToMove">The childToMove.</param>
        /// <param name="sibling">The sibling.</param>
        public void MoveControlStationDeviceBefore(ControlStationDevice childToMove, ControlStationDevice sibling)
        {
            MoveControlStationDevice(childToMove, sibling, true);
        }

        /// <summary>
        /// Moves the given device after the location of the given sibling.
        /// </summary>
        /// <param name="childToMove">The childToMove.</param>
        /// <param name="sibling">The sibling.</param>
        public void MoveControlStationDeviceAfter(ControlStationDevice childToMove, ControlStationDevice sibling)
        {
            MoveControlStationDevice(childToMove, sibling, false);
        }

        /// <summary>
        /// Serializes the station for saving; a deleted station writes only its Id, and every other
        /// field is written only while it is live.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // This runs before TemplateID is written, so whatever it changes in TemplateID is
                // what gets saved.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)(this.ObjectType));
                // ParentId and ParentType are read from BelridorParent without a null check, so a
                // live station is assumed to always have a parent when it is written.
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)((this.BelridorParent).ObjectType));

                #region Writing Color Information
                // ColorInfo is a computed getter that is evaluated again on each use here, so the
                // id comes from the first device's template when one exists, not only from the
                // stored colour.
                if (this.ColorInfo != null)
                {
                    writer.Write("ColorInfoId", ColorInfo.Id);
                }
                else
                {
                    writer.Write("ColorInfoId", (uint?)null);
                }
                #endregion

                ushort designRevision = 1; //Design Revision needs to be constant. This values should not change through out the code. 
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);

                // Takes the same ColorInfo id as the "ColorInfoId" entry above, or null when there
                // is no colour, so both columns always hold matching values.
                writer.Write("ColorInfoId_Processor", this.ColorInfo == null ? (uint?)null : this.ColorInfo.Id);

                writer.Write("CustomSortOrder", this.CustomSortOrder);

                #region Control Station specific properties

                writer.Write("Name", this.Name);
                writer.Write("BoxNumber", this.BoxNumber);
                writer.Write("ShadeGroupCount", this.ShadeGroupCount);
                writer.Write("HasTranslucentCover", this.HasTranslucentCover);
                writer.Write("UsePicoPedestal", this.UsePicoPedestal);
                writer.Write("PicoAdapterKitRequired", this.PicoAdapterKitRequired);
                writer.Write("CustomFaceplateModelNumber", this.CustomFaceplateModelNumber);
                // The backing field is written directly and is the same value that the public Guid
                // property returns.
                writer.Write("Guid", this.guid);
                writer.Write("Xid", this.Xid);

                // The sync details and project-item map write themselves only when they were
                // loaded or requested earlier; after their Delete methods clear the field, nothing
                // is written here.
                if (cloudSyncableObjectDetails != null)
                {
                    cloudSyncableObjectDetails.Write();
                }

                if (this.myProjectItemsToDomainObjectMap != null)
                {
                    this.myProjectItemsToDomainObjectMap.Write();
                }

                #endregion Control Station specific properties
            }
        }
        #endregion Methods

        /// <summary>
        /// Loads all control stations from database.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // The reader argument is checked before any rows are read, so a null reader fails
            // immediately with an argument exception.
            if (reader == null) throw new BelridorInvalidArgumentException(I18NStringKey.NonNullReader, "reader");

            // The outer loop walks each result set in the reader, and the inner loop reads every
            // row of the current set; the method ends only when NextResult reports that no further
            // sets remain.
            while (true)
            {
                while (reader.Read())
                {

                    // An object that is already cached is reused rather than duplicated, so
                    // loading the same row twice still yields a single instance, and that instance
                    // is registered with the connection data manager.
                    ControlStation controlStation = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Singleton<GraphicalDeviceConnectionDataManager>.Instance.Register(controlStation);

                    // here  we will get runtime values, this controlstation logic is defferred load inside the databasemanager  completed loadtransaction.
                    if (controlStation != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {

                        var rd = controlStation.RuntimeDomainObject;
                    }
                }

                //Sometimes we may have a reader that contains multiple results, so
                //call NextResult() to get any remaining results
                if (!reader.NextResult()) { break; }
            }
        }

        /// <summary>
        /// Model number of the control station.
        /// </summary>
        public string BelridorModelNumber
        {
            get
            {
                // Priority order: no devices gives an empty string; otherwise a custom faceplate
                // wins, then any device with Power over Ethernet uses the first device's template,
                // and only after both does the faceplate calculator run on the combined device
                // parameters.
                var childDevices = GetControlStationDevices();
                if (childDevices.Count > 0)
                {
                    // The parameters are gathered before the branches are checked, even though
                    // only the final calculator path uses them.
                    ControlStationParameters controlStationParameters = GetDeviceParameters(childDevices);
                    if (IsControlStationHavingCustomFaceplate)
                    {
                        return CustomFaceplateModelNumber;
                    }
                    if (IsPowerOverEthernetSupported)
                    {
                        // This path uses only the first child's template, even when other devices
                        // in the station differ from it.
                        return FullBelridorModelNumber.GetFullBelridorModelNumber(childDevices.FirstOrDefault().AssociatedTemplate);
                    }
                    return FaceplateCalculator.GetFaceplateModelNumber(controlStationParameters);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Color Info
        /// </summary>
        public ColorInfo ColorInfo
        {
            // The colour comes first from the first device's template; when that is missing or
            // empty it falls back to the stored field, and when both are null the default colour
            // is set up and the field is read again.
            get
            {
                ColorInfo colorInfo = null;
                if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate != null)
                    colorInfo = ChildControlStationDevices[0].AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) ?? this.colorInfo;
                if (colorInfo == null)
                {
                    InitializeDefaultColorIfNull();
                    colorInfo = this.colorInfo;
                }
                return colorInfo;
            }
            set
            {
                // Writes go through SetProperty with the "ColorInfo" name rather than assigning
                // the field, which keeps the write inside the framework's property handling; the
                // getter may still return the template colour in preference to the stored one.
                SetProperty("ColorInfo", value);
            }
        }

        /// <summary>
        /// Loads a child control station object into create memory object.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Every device type in AvailableControlStationDeviceTypes is checked before the
            // switch, so all device variants go into the one device list.
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(child.ObjectType))
            {
                ChildControlStationDevices.LoadItem((ControlStationDevice)child);
                return;
            }
            switch (child.ObjectType)
            {
                case ObjectType.EngravingStyle:
                    ChildEngravingStyles.LoadItem((EngravingStyle)child);
                    return;
                case ObjectType.EngravingPosition:
                    // The engraving position list is created on first use, with a localized
                    // display name, so a station that has no engraving positions never allocates
                    // it.
                    if (engravingMembers == null)
                        engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions",
                                                                    stringManager.GetString(I18NStringKey.Engraving_Position, I18NManager.CurrentUICulture));
                    engravingMembers.LoadItem((EngravingPosition)child);
                    return;
            }
            // Any child type not handled above causes this exception, so loading an unexpected
            // child fails here instead of silently dropping it.
            throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_Child_Type,
                                                     typeof(Domain).ToString());
        }

        public override bool IsConnectedOnEthernetConnection
        {
            get
            {
                // True only when at least one device both supports Power over Ethernet and has a
                // PoE port assigned; a station with no devices gives false.
                return GetControlStationDevices().Any(device => device.SupportsPowerOverEthernet() && device.PoEPortAssignedTo != null);
            }
        }

        public override bool IsPowerOverEthernetSupported
        {
            get
            {
                // True if any device supports Power over Ethernet, with or without an assigned
                // port; this is the flag that sends BelridorModelNumber down the full-model-number
                // path.
                return GetControlStationDevices().Any(device => device.SupportsPowerOverEthernet());
            }
        }

        public Guid Guid
        {
            get
            {
                return guid;
            }
        }

        #region Connectible Owner methods

        /// <summary>
        /// Gets the available connections.
        /// </summary>
        /// <param name="connectionType">Type of the connection.</param>
        /// <returns></returns>
        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            // GetConnections and GetAllConnections share one merging routine and differ only in
            // which device query the delegate calls.
            return GetConnectionsInternal((csd) => csd.GetConnections(connectionType));
        }

        /// <summary>
        /// This will retrieve all the available connections, even if they are marked as 'ConnectionMade' false?!
        /// </summary>
        /// <param name="connectionType"></param>
        /// <returns></returns>
        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal((csd) => csd.GetAllConnections(connectionType));
        }

        /// <summary>
        /// Gathers every device's connections and keeps a single error code; with no devices it
        /// returns an empty set and Unknown.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(Func<ControlStationDevice, ConnectionResult> getConnectionDelegate)
        {
            var connections = new List<IConnection>();
            var connectionErrorCode = ConnectionErrorCode.Unknown;

            foreach (ControlStationDevice controlStationDevice in ChildControlStationDevices)
            {
                var connectionResult = getConnectionDelegate(controlStationDevice);
                connections.AddRange(connectionResult.Connections);
                // Unknown is always replaced, and after that a smaller code replaces a larger one;
                // for example, device codes 3 then 1 give 1. Distinct then removes any connection
                // reported by more than one device.
                if (connectionErrorCode == ConnectionErrorCode.Unknown || connectionErrorCode > connectionResult.ConnectionErrorCode)
                {
                    connectionErrorCode = connectionResult.ConnectionErrorCode;
                }
            }
            return new ConnectionResult(connections.Distinct(), connectionErrorCode);
        }

        /// <summary>
        /// Returns connected connectables for all connectables on all members
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IConnectable> GetConnectedObjects()
        {
            // The device results are flattened and evaluated lazily, so the children are queried
            // only when the caller enumerates the result, and duplicates are kept.
            return ChildControlStationDevices.SelectMany(csd => csd.GetConnectedObjects());
        }

        /// <summary>
        /// Gets the assigned graphical object.
        /// </summary>
        /// <returns></returns>
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }

        /// <summary>
        /// Gets the sort order of child device on link.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public IEnumerable<int> GetSortOrderOfChildDeviceOnLink(IConnection connection)
        {
            List<int> sortOrders = new List<int>();

            // A snapshot list of the devices is walked, and a device is counted when any of its
            // connectables is connected to this exact connection.
            ObservableControlStationDevices.ToList().ForEach(domainDevice =>
            {
                if (domainDevice.GetConnectables().Any(connectable => connectable.ConnectedTo().Any(conn => conn == connection)))
                {
                    // Devices on a T-tap power supply output link are skipped unless the connection is the power supply output.
                    if (connection.ConnectionTypes.First() != OutputConnection.PowerSupplyOutput
                        && domainDevice.PowerSupplyOutputAssignedTo != null && domainDevice.PowerSupplyOutputAssignedTo.RequiresTTapLink)
                    {
                        return;
                    }

                    var linkOrder = domainDevice.GetLinkOrder();
                    // Devices without a link order are left out, so the result can hold fewer
                    // entries than there are matching devices.
                    if (linkOrder != null)
                    {
                        sortOrders.Add(linkOrder.Value);
                    }
                }
            });

            // The result is in ascending order with duplicates kept; for example, link orders 5, 2
            // and 5 give 2, 5, 5. No matching devices give an empty list.
            sortOrders.Sort();

            return sortOrders;
        }

        public IEnumerable<IConnectable> GetConnectables()
        {
            // Like GetConnectedObjects, this flattens the devices' connectables lazily in device
            // order.
            return ChildControlStationDevices.SelectMany(csd => csd.GetConnectables());
        }

        #endregion

        #region IAutoAssociatedController Members

        /// <summary>
        /// For internal use.
        /// Registers a delegate method which will be called when this domain object gets deleted.
        /// </summary>
        /// <param name="deleteMethod">The delegate that represents the method the needs to be called.</param>
        void IAutoAssociatedController.RegisterDeleteDelegate(DeleteDelegate deleteMethod)
        {
            // Only one delete delegate is stored, so each registration replaces the previous one.
            this.deleteDelegate = deleteMethod;
        }

        #endregion IAutoAssociatedController Members

        #region Belridor Cloud Access

        /// <summary>
        /// Deletes an existing CloudSyncableObjectDetails object. The CloudSyncableObjectDetails object 
        /// will get deleted from the database on project save.
        /// </summary>       
        public void DeleteCloudSyncableObjectDetails()
        {
            // Clearing the field after Delete means a later GetCloudSyncableObjectDetails call
            // creates a new object rather than returning the deleted one.
            if (this.cloudSyncableObjectDetails != null)
            {
                this.cloudSyncableObjectDetails.Delete();
                this.cloudSyncableObjectDetails = null;
            }
        }

        /// <summary>
        /// Returns the CloudSyncableObjectDetails. If 
        /// no CloudSyncableObjectDetails is registered with the domain object, a 
        /// new CloudSyncableObjectDetails is created.
        /// </summary>      
        /// <returns></returns>
        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (this.cloudSyncableObjectDetails == null)
            {
                // The new details carry only this station's Id and object type, and the two
                // remaining values are left null.
                this.cloudSyncableObjectDetails = new CloudSyncableObjectDetails(this.Id, (ushort)this.ObjectType,
                                                                                 null, null);
            }
            return this.cloudSyncableObjectDetails;
        }

        #endregion

        #region IMyProjectSyncable Members

        /// <summary>
        /// Deletes an existing MyProjectItemsToDomainObjectMap object. The MyProjectItemsToDomainObjectMap object
        /// will get deleted from the database on project save.
        /// </summary>
        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            if (this.myProjectItemsToDomainObjectMap != null)
            {
                // As with the cloud details, the field is cleared after Delete, so WriteProperties
                // stops writing the map and the next Get call builds a new one.
                this.myProjectItemsToDomainObjectMap.Delete();
                this.myProjectItemsToDomainObjectMap = null;
            }
        }

        /// <summary>
        /// Returns the MyProjectItemsToDomainObjectMap object associated with this domain object. If
        /// no MyProjectItemsToDomainObjectMap object is registered with the domain object, a new one is created.
        /// </summary>
        /// <returns>MyProjectItemsToDomainObjectMap object associated with this domain object</returns>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            if (this.myProjectItemsToDomainObjectMap == null)
            {
                // Created on first request from the station's Id and object type, and the same
                // instance is returned until it is deleted.
                this.myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(this.Id, (ushort)this.ObjectType);
            }
            return this.myProjectItemsToDomainObjectMap;
        }

        #endregion
    }
}
