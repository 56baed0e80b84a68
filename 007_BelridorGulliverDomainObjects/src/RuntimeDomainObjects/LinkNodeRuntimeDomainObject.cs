/*
 * Tracks, for one link node, which addresses on its link a controller reports as occupied, and
 * works out which of those have no matching device in the project. Bitmaps arrive through
 * Update(MonitorValue) as bytes and are turned into a BitArray. Update(BitArray) then either hands
 * off to the link's runtime object or rebuilds DevicesNotInDatabase. The project-side bitmap and
 * the address-to-device map are built once, lazily, from the link's other nodes and are shared by
 * ProcessLinkDeviceBitMap. GetDeviceComponentState triggers reads, through a repeating timer on RF
 * links. Each rebuild raises a change notice on this node and on its link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [BelridorLogging]
    public class LinkNodeRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Created only when the constructor's link-type test passes; otherwise it stays null and
        /// Update(BitArray) skips storing values in it.
        /// </summary>
        private MonitorableRuntimeProperty<BitArray> processorLinkDeviceBitMap;
        /// <summary>
        /// Project-side bitmap, one bit per address on the link, where bit i stands for address
        /// i+1. It is built once on first use and then reused.
        /// </summary>
        private BitArray databaseLinkDeviceBitMap;
        /// <summary>
        /// Maps the zero-based bit index of each project device that supports activation to that
        /// device; filled together with databaseLinkDeviceBitMap.
        /// </summary>
        private Dictionary<int, DomainDeviceBase> addressOnLinkToDeviceMap;
        private readonly IBelridorI18NReaderInstance stringManager;
        
        /// <summary>
        /// Null until the first rebuild. Each rebuild replaces it with a new list, so a reader
        /// holding the old list keeps the old result.
        /// </summary>
        private List<DeviceNotInDatabase> devicesNotInDatabase;
        /// <summary>
        /// Only one timer is kept; GetDeviceComponentState disposes the previous one before
        /// starting another.
        /// </summary>
        private Timer timerForSendingDiagnosticsCommand;

        internal LinkNodeRuntimeDomainObject(IDomainObject domainObject) : 
            base(domainObject)
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();

            Trace.Assert(domainObject is LinkNode, stringManager.GetString(I18NStringKey.NotSupportedRuntimeObjectType, "LinkNode"));

            // Because && binds tighter than ||, the bitmap property is created when the parent is
            // a processor, or the link is DALI, or the link is QS and the parent enclosure is not
            // a DALI point controller. The EnclosureDevice cast is evaluated only when both
            // earlier tests are false.
            if (((DomainDeviceBase)((LinkNode)domainObject).BelridorParent).IsProcessor ||
                ((LinkNode)domainObject).LinkType.IsDaliLink()||
                ((EnclosureDevice)((LinkNode)domainObject).BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.DaliPointController &&
                ((LinkNode)domainObject).LinkType == LinkType.QS)
            {
                // Registered under ProcessorLinkDeviceBitMap, the number that GetPropertyName and
                // Update(MonitorValue) switch on.
                processorLinkDeviceBitMap = new MonitorableRuntimeProperty<BitArray>(isLeafMonitorIdentifier: true, "LinkDeviceBitMap", RuntimePropertyNumberEnum.ProcessorLinkDeviceBitMap, this, SubscriptionStrategy.MonitorPropertyValue)
                {
                    Tolerance = null
                };
            }
        }

        private Dictionary<int, DomainDeviceBase> AddressOnLinkToDeviceMap
        {
            get
            {
                // Read only for its side effect: the first read of DatabaseDeviceComponentState
                // builds addressOnLinkToDeviceMap, which would otherwise still be null here.
                var temp = DatabaseDeviceComponentState;
                return addressOnLinkToDeviceMap;                
            }
        }

        private BitArray DatabaseDeviceComponentState
        {
            get
            {
                // Only processor parents and ballast links have a project bitmap; anything else
                // throws BelridorException with InvalidProcessorType.
                if (((DomainDeviceBase)((LinkNode)DomainObject).BelridorParent).IsProcessor || ((LinkNode)DomainObject).LinkType.IsLinkTypeBallast())
                {
                    // Built only once, so devices added to the link after the first read are not
                    // reflected by this object.
                    if (databaseLinkDeviceBitMap == null)
                    {
                        LinkNode linkNode = (LinkNode)DomainObject;
                        Link link = linkNode.LinkAssignedTo;
                        // With no link assigned, nothing is built and null is returned, and the
                        // address map stays null as well.
                        if (link != null)
                        {
                            // Rounds the link's maximum up to whole bytes; for example, 100
                            // devices gives 13 bytes and a 104-bit array.
                            var arrayBytesSize = (int)Math.Ceiling(MaxNumberOfDevices / 8.0);
                            // BitArray expects count in number of bits, so multiply by 8. For example when arrayBytesSize = 8, bit array will be 64 bits long.
                            // When byte array passed to BitArray constructor, that byte array can often include uninitialized values that are never-the-less counted as set bits.
                            // This is why passed byte length to BitArray will always be a multiplication of 8 and passed bytes are 0 by default.
                            databaseLinkDeviceBitMap = new BitArray(arrayBytesSize * 8, false);
                            addressOnLinkToDeviceMap = new Dictionary<int, DomainDeviceBase>();
                            IList<LinkNode> linkNodes = link.GetAssignedLinkNodes();
                            foreach (LinkNode ln in linkNodes)
                            {
                                // Skips this node's own entry on the link, so only the other
                                // devices on the link are marked.
                                if (ln != linkNode)
                                {
                                    DomainDeviceBase deviceBase = ln.BelridorParent as DomainDeviceBase;
                                    if (deviceBase.IsActivationSupported)
                                    {
                                        // Link addresses start at 1 and bits at 0, so a device at
                                        // address 5 sets bit 4. A second device with the same
                                        // address makes Dictionary.Add throw ArgumentException.
                                        databaseLinkDeviceBitMap.Set(Convert.ToInt32(ln.AddressOnLink.Value) - 1, true);
                                        addressOnLinkToDeviceMap.Add(Convert.ToInt32(ln.AddressOnLink.Value) - 1, deviceBase);
                                    }
                                }
                            }
                        }
                    }

                    return databaseLinkDeviceBitMap;
                }
                else
                {
                    throw new BelridorException(I18NStringKey.InvalidProcessorType);
                }
            }
        }

        private uint MaxNumberOfDevices
        {
            get
            {
                // Upper bound on addresses for the assigned link. It sets both the project bitmap
                // size and how many bits the not-in-database scan reads.
                return ((LinkNode)DomainObject).LinkAssignedTo.GetMaximumNumberOfLinkNodes();
            }
        }

        internal List<DeviceNotInDatabase> DevicesNotInDatabase
        {
            get
            {
                return devicesNotInDatabase;
            }
        }

        public override void Update(MonitorValue value)
        {
                       
            // Values that are not runtime properties are ignored without error.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                WildcardMonitorIdentifier wildcard = (WildcardMonitorIdentifier)value.MonitorIdentifier;
                RuntimePropertyNumberEnum id = (RuntimePropertyNumberEnum)wildcard.PropertyNumber;
                switch (id)
                {
                    case RuntimePropertyNumberEnum.ProcessorLinkDeviceBitMap:
                        // After the reversal the last byte received becomes byte 0, and BitArray
                        // takes bit 0 from the lowest bit of byte 0. For example, bytes {0x00,
                        // 0x01} reverse to {0x01, 0x00}, which sets only bit 0, standing for
                        // address 1.
                        var byteArr = (byte[])value.ParameterValue;
                        Array.Reverse(byteArr);
                        var bitArray = new BitArray(byteArr);
                        Log.LogInformation("Telemetry received for LinkNodeId: {LinkNodeId} | Device Bitmap: [{DeviceBitmap}]", value.MonitorIdentifier.ObjectId, bitArray.ToBitString());
                        this.Update(bitArray);
                        break;
                    default:
                        // Any other runtime property number is not expected for a link node.
                        throw new InvalidOperationException();
                }
            }
        }

        // Update using the BitArray obtained from processor
        internal void Update(BitArray bitArray)
        {
            // Any failure in this update, including bad casts and missing links, is logged and
            // swallowed, so the caller never sees it and the previous list stays in place.
            try
            {
                Log.LogInformation("Devices Not In database | Update| bitArray length: {BitArrayLength}", bitArray.Length);
                if (processorLinkDeviceBitMap != null)
                {
                    // Stores the received bitmap as the property's server-side value before the
                    // list is worked out.
                    processorLinkDeviceBitMap.UpdateValueByServer(bitArray);
                }

                // Log the LinkNode and Parent device details
                var linkNode = (LinkNode)DomainObject;
                var parentDevice = (DomainDeviceBase)linkNode?.BelridorParent;
                Log.LogInformation("Devices Not In database | Update| Parent device for LinkNode: {ParentDeviceId} {ParentDeviceName}", parentDevice?.Id, parentDevice?.DisplayName);
                var linkAssignedTo = ((LinkNode)DomainObject)?.LinkAssignedTo;
                Log.LogInformation("Devices Not In database | Update| Link: {LinkId} {LinkName}", linkAssignedTo?.Id, linkAssignedTo?.Name);
                // For a processor on an RF or SeeTouchUS link, this node's list is not rebuilt;
                // the link's runtime object is asked to refresh its runtime properties instead.
                if (parentDevice.IsProcessor && (linkAssignedTo.IsRFLink || linkAssignedTo.LinkInfo.LinkType == LinkType.SeeTouchUS))
                {
                    (linkAssignedTo.RuntimeDomainObject as LinkRuntimeDomainObject).RefreshRuntimeProperties();
                }
                else
                {
                    // In every other case the list is recomputed from the received bitmap, which
                    // also raises the change notices.
                    this.UpdateListofDevicesNotInDatabase(bitArray);
                    Log.LogInformation("Devices Not in Database on LinkNode: {LinkNodeId} | LinkId: {LinkId} | LinkType: {LinkType} | Count: {DeviceCount}",
                                    this.ObjectId, linkAssignedTo.Id, linkAssignedTo.LinkInfo.LinkType, this.DevicesNotInDatabase?.Count ?? 0);
                }
            }
            catch(Exception ex)
            {
                Log.LogError(ex, "Exception occurred while updating the Devices Not in database");
            }
        }

        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                if ((RuntimePropertyNumberEnum)propertyNumber == RuntimePropertyNumberEnum.ProcessorLinkDeviceBitMap)
                {
                    // Only the bitmap property has a name on this object.
                    return this.processorLinkDeviceBitMap.PropertyName;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Requests the controller's bitmap for this node; a parent that is not a processor throws
        /// BelridorException with OnlyForProcessorObject.
        /// </summary>
        public void GetDeviceComponentState(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (((DomainDeviceBase)((LinkNode)DomainObject).BelridorParent).IsProcessor)
            {
                // An RF link whose bitmap property is not registered is polled by a timer;
                // otherwise a single read is forced now.
                if (!this.processorLinkDeviceBitMap.IsRegistered && ((LinkNode)DomainObject).IsRFLink)
                {
                    if (this.timerForSendingDiagnosticsCommand != null)
                    {
                        timerForSendingDiagnosticsCommand.Dispose();
                    }

                    // Checked after the old timer is disposed, so a cancelled request stops the
                    // existing polling and starts no new timer.
                    if (cancellationToken.IsCancellationRequested) return;

                    // A dueTime of 0 sends the first read at once, then again every 600,000 ms (10
                    // minutes). The token is passed as the timer state that SendDiagnosticsCommand
                    // reads.
                    this.timerForSendingDiagnosticsCommand = new Timer(SendDiagnosticsCommand,
                    cancellationToken, dueTime: 0, period: 10 * 60 * 1000);
                }
                else
                {
                    this.processorLinkDeviceBitMap.ForceGetPropertyValue(cancellationToken);
                }
            }
            else
            {
                throw new BelridorException(I18NStringKey.OnlyForProcessorObject);
            }
        }

        private void SendDiagnosticsCommand(object obj)
        {
            // The timer state arrives boxed; a state that is not a CancellationToken falls back to
            // default, which is never cancelled.
            CancellationToken cancellationToken = obj is CancellationToken objToken ? objToken : default;

            // A cancelled token skips this tick's read; the timer is not disposed here.
            if (cancellationToken.IsCancellationRequested) return;

            this.processorLinkDeviceBitMap.ForceGetPropertyValue(cancellationToken);
        }

        private void UpdateListofDevicesNotInDatabase(BitArray bitArray)
        {
            // Set bits in the result are reported as unassigned addresses under this node's
            // processor and the link's owner node.
            DomainDeviceBase processor = (DomainDeviceBase)((LinkNode)DomainObject).BelridorParent;
            Link link = ((LinkNode)DomainObject).LinkAssignedTo;

            if (processor.IsProcessor || link.LinkInfo.LinkType.IsLinkTypeBallast())
            {
                // Gets the bits that count as devices missing from the project for this link type;
                // see ProcessLinkDeviceBitMap.
                BitArray processorDeviceBitArray = this.ProcessLinkDeviceBitMap(bitArray, link.LinkInfo.LinkType);

                devicesNotInDatabase = new List<DeviceNotInDatabase>();


                uint deviceCount = this.MaxNumberOfDevices;

                LinkType linkType = link.LinkInfo.LinkType;
                // DALI links name the location with a different string from other links; the
                // unassigned-address word is the same for all.
                I18NStringKey i18NStringKeyforlocation = linkType.IsDaliLink() ? I18NStringKey.DRMLightMarkForLocation : I18NStringKey.DeviceComponent;
                string noun = stringManager.GetString(i18NStringKeyforlocation);
                string noun2 = stringManager.GetString(I18NStringKey.UnassignedAddress);
                string additionalInfo = "";

                // The guidance text depends on the link type, and any type not named here gets the
                // final default text.
                if (linkType.IsDaliLink())
                {
                    additionalInfo = stringManager.GetString(I18NStringKey.SeeDRMDeviceNotInDatabaseErrorDescriptionInSDsForMissingDevices);
                }
                else if (linkType == LinkType.QS)
                {
                    additionalInfo = stringManager.GetString(I18NStringKey.SeeDeviceNotInDatabaseErrorDescriptionInSDsForMissingDevices);
                }
                else if (linkType == LinkType.SeeTouchQS)
                {
                    additionalInfo = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SeeDeviceNotInDatabaseErrorDescriptionInSDsForMissingDevicesForSeeTouchQS);
                }
                else if (linkType == LinkType.SixLink)
                {
                    additionalInfo = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SeeDeviceNotInDatabaseErrorDescriptionInSDsForMissingDevices6LKS);
                }
                else
                {
                    additionalInfo = stringManager.GetString(I18NStringKey.SeeDeviceNotInDatabaseErrorDescriptionInSDsForMissingDevicesInSSMode);
                }
                Log.LogInformation("Devices in database on LinkNodeId: {LinkNodeId} | LinkType: {LinkType} | Device bitmap: [{DeviceBitmap}]",this.ObjectId, link.LinkInfo.LinkType, this.DatabaseDeviceComponentState.ToBitString());
                Log.LogInformation("Devices Not in database on LinkNodeId: {LinkNodeId} | LinkType: {LinkType} | Device Bitmap: [{DeviceBitmap}]", this.ObjectId, link.LinkInfo.LinkType, processorDeviceBitArray.ToBitString());

                // Entries are built only when the bitmap has at least MaxNumberOfDevices bits, and
                // bits beyond that count are ignored. A shorter bitmap leaves the list empty but
                // still raises the notices below.
                if (deviceCount <= processorDeviceBitArray.Count)
                {
                    for (int i = 0; i < deviceCount; i++)
                    {
                        if (processorDeviceBitArray[i])
                        {
                            // Bit i is shown as address i+1. With processor path P, location word
                            // L, owner description D and unassigned word U, bit 4 gives P\L D\U -
                            // #5.
                            String displayPathWithAreaNumber = processor.DisplayPathWithAreaNumber + "\\" + noun + " " + link.GetOwnerLinkNode().LinkNodeInfo.Description + "\\" + noun2 + " - #" + (i + 1).ToString();
                            String displayPath = processor.DisplayPath + "\\" + noun + " " + link.GetOwnerLinkNode().LinkNodeInfo.Description + "\\" + noun2 + " - #" + (i + 1).ToString();

                            // The same parts without the processor path, joined with dashes, form
                            // a short link-and-address label.
                            string belridorNumberAndAddress = noun + " " + link.GetOwnerLinkNode().LinkNodeInfo.Description + " - " + noun2 + " - #" + (i + 1).ToString();
                            DeviceNotInDatabase dND = new DeviceNotInDatabase(displayPathWithAreaNumber, displayPath, additionalInfo);
                            dND.LinkNumberAndAddress = belridorNumberAndAddress;
                           
                            this.devicesNotInDatabase.Add(dND);
                        }
                    }
                }
                // Raised on every rebuild, even when the list is empty, first on this node and
                // then on the link's runtime object.
                OnRuntimePropertyChanged("DevicesNotInDatabase");
                link.RuntimeDomainObject.OnRuntimePropertyChanged("DevicesNotInDatabase");
            }
            else
            {
                throw new BelridorException(I18NStringKey.InvalidProcessorType);
            }
        }

        private BitArray ProcessLinkDeviceBitMap(BitArray processorLinkDeviceBitMap, LinkType linkType)
        {
            BitArray processorDeviceBitArray;
            // For these link types the controller's bitmap is copied bit by bit into an array the
            // size of the project bitmap, and extra controller bits are dropped. A shorter
            // controller bitmap makes the indexer throw ArgumentOutOfRangeException, which
            // Update(BitArray) catches and logs.
            if ((linkType == LinkType.SeeTouchQS) ||
                linkType.IsLinkTypeBallast() ||
                linkType == LinkType.SixLink ||
                linkType == LinkType.SeeTouchUS ||
                linkType.IsPowerPanelLink() ||
                linkType == LinkType.RadioPowrSavrLink ||
                linkType == LinkType.EcosystemLink)
            {
                processorDeviceBitArray = new BitArray(this.DatabaseDeviceComponentState.Length);
                if (processorLinkDeviceBitMap.Length != DatabaseDeviceComponentState.Length)
                {
                    Log.LogInformation("Processor bit map length do not match with database device component state length: [{ProcessorBitmapLength}] != [{DatabaseStateLength}]", processorLinkDeviceBitMap.Length, DatabaseDeviceComponentState.Length);
                    Log.LogInformation("Processor bit map: [{ProcessorBitmap}]", processorLinkDeviceBitMap.ToBitString());
                    Log.LogInformation("Database device component state: [{DatabaseDeviceComponentState}]", DatabaseDeviceComponentState.ToBitString());
                }
                for (int i = 0; i < this.DatabaseDeviceComponentState.Length; i++)
                {
                    processorDeviceBitArray[i] = processorLinkDeviceBitMap[i];
                }
            }
            else
            {
                // Other link types use the controller's bitmap as it is, sharing the same
                // instance.
                processorDeviceBitArray = processorLinkDeviceBitMap;
            }

            // On QS links a set bit counts as missing from the project when no project device has
            // that address, or when the project device there reports DeviceNotResponding, meaning
            // something else answers at its address.
            if (linkType.IsQSOrMyRoomPlusQSLink())
            {
                BitArray devicesNotInDatabase = new BitArray(processorDeviceBitArray.Length, false);
                for (int i = 0; i < processorDeviceBitArray.Length; i++)
                {
                    if (processorDeviceBitArray[i])
                    {
                        if (!this.AddressOnLinkToDeviceMap.ContainsKey(i))
                        {
                            devicesNotInDatabase.Set(i, true);
                            continue;
                        }
                        DomainDeviceBase domainDeviceBase = this.AddressOnLinkToDeviceMap[i];
                        // For device types other than enclosures and control stations, the state
                        // stays 0 instead of being read from a runtime object.
                        DeviceResponseStateEnum responseState = 0;
                        if (domainDeviceBase is EnclosureDevice)
                        {
                            responseState = ((EnclosureDeviceRuntimeDomainObject)domainDeviceBase.RuntimeDomainObject).ResponseRecieved;
                        }
                        if (domainDeviceBase is ControlStationDevice)
                        {
                            responseState = ((ControlStationDeviceRuntimeDomainObject)domainDeviceBase.RuntimeDomainObject).ResponseRecieved;
                        }
                        if (responseState == DeviceResponseStateEnum.DeviceNotResponding)
                        {
                            devicesNotInDatabase.Set(i, true);
                            Log.LogInformation("ProcessLinkDeviceBitMap: Device Id: {DeviceId} | ObjectType: {ObjectType} at index: {Index} of DB is Not responding | A device in space at the same index is responding, means this device is Not in DB",
                                        domainDeviceBase.Id, domainDeviceBase.ObjectType, i);
                        }
                    }
                }
                return devicesNotInDatabase;
            }
            else
            {
                // Copied first because Xor and And change the array they are called on, and the
                // cached project bitmap must stay unchanged. (project XOR controller) AND
                // controller keeps only bits set by the controller alone: project 0110 and
                // controller 0011 give 0101, then 0001, so only address 4 is reported. Both arrays
                // must have the same length, or BitArray throws ArgumentException.
                BitArray anotherBitArray = new BitArray(DatabaseDeviceComponentState);
                return anotherBitArray.Xor(processorDeviceBitArray).And(processorDeviceBitArray);
            }
        }
    }

    [BelridorLogging]
    public static class BitArrayExtension
    {
        /// <summary>
        /// Writes bit 0 first, so the leftmost character stands for address 1 in the logged
        /// bitmaps; an empty array gives an empty string.
        /// </summary>
        public static string ToBitString(this BitArray bits)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                sb.Append(c);
            }

            return sb.ToString();
        }
    }
}
