/*
 * Represents one node of a link tree that holds either a device (Device type) or the start of a
 * branch (Link type, a T-tap) whose child TLink carries further nodes. Nodes are loaded from a
 * reader into the shared cache and written back through WriteProperties. Child TLinks are loaded
 * only when first used. Event handlers on the device's link node or power-supply link associations
 * delete the node when the device leaves the link. Deletion and the power methods walk sibling
 * nodes by SortOrder: they move devices up from power-supply branches, reassign power outputs,
 * renumber devices, and rebuild the graphical T-tap symbols on the sheets of neighbouring devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to define the TLinkNode object used in DataModel layer
    /// </summary>
    public class TLinkNode : ProjectDomainObjectBase, ITLinkNode, IConnectable
    {
        /// <summary>
        /// Backing field for ChildTLinks. It stays null until the getter first runs, and
        /// IsSortingRequired reads this field directly for that reason.
        /// </summary>
        private TLinkList childTLinks;
        /// <summary>
        /// Set to Device when the constructor gets a device and to Link otherwise. On load it comes
        /// from the TLinkNodeType column, and no setter exists after that.
        /// </summary>
        private TLinkNodeType tLinkNodeType;
        /// <summary>
        /// Assigned only by the constructor or by SetDevice during load. Nothing here replaces the
        /// device of an existing node.
        /// </summary>
        private DomainDeviceBase device;
        /// <summary>
        /// While true, DeleteInternal skips rearranging the parent TLink, moving power, and
        /// recalculating device numbers.
        /// </summary>
        private bool isDeviceModelInfoChangeInProgress = false;
        /// <summary>
        /// Loaded straight from the reader without notification. Later changes go through
        /// SetPropertyInternal so they are validated, announced and marked dirty.
        /// </summary>
        private int deviceNumber;
        /// <summary>
        /// The static constructor runs once per type before any node is used and registers the
        /// drag-drop validation rule for DragDropInLinkAssignmentCommand against TLinkNode.
        /// </summary>
        static TLinkNode()
        {
            ValidateDragDropInLinkAssignment.Create(typeof(DragDropInLinkAssignmentCommand), typeof(TLinkNode), I18NStringKey.Message_30);
        }

        /// <summary>
        /// Used only by FetchInternal. It sets just the object type, and InitializeFromDatabase or
        /// DBFetch fills in the rest.
        /// </summary>
        private TLinkNode()
        {
            ObjectType = ObjectType.TLinkNode;
        }

        /// <summary>
        /// Creates a new node. A non-null device makes it a Device node and subscribes to that
        /// device's events; a null device makes it a Link node. The base constructor sets the
        /// parent first, which RegisterForPropertyChanged needs when it looks up the parent TLink.
        /// </summary>
        private TLinkNode(string name, ProjectDomainObjectBase belridorParent, DomainDeviceBase device)
            : base(ObjectType.TLinkNode, name, belridorParent)
        {
            if (device != null)
            {
                this.tLinkNodeType = TLinkNodeType.Device;
                this.device = device;
                this.RegisterForPropertyChanged();
            }
            else
            {
                this.tLinkNodeType = TLinkNodeType.Link;
            }
            
            // Must run after the type and device are set, because AddChildTLinks chooses between
            // one plain TLink and one PowerSupplyTLink per output from those two fields.
            this.AddChildTLinks();
        }

        /// <summary>
        /// Hooks the handlers that delete or rearrange this node. A device with a link node to its
        /// communications master is watched through that link node and through its own
        /// PowerSupplyOutputAssignedTo. Any other device is watched through the power-supply link
        /// association that targets this node's link. Each += is preceded by a -= so that repeated
        /// calls from the constructor and SetDevice leave exactly one subscription.
        /// </summary>
        internal void RegisterForPropertyChanged()
        {
            if (Device != null && Device.LinkNodeToCommunicationsMasterDevice != null)
            {
                Device.LinkNodeToCommunicationsMasterDevice.PropertyChanged -= AssignedDeviceChildLinkNode_PropertyChanged;
                Device.LinkNodeToCommunicationsMasterDevice.PropertyChanged += AssignedDeviceChildLinkNode_PropertyChanged;
                // The power-output handler is attached only in this branch, so devices connected
                // through power-supply link associations get no shade or plugin power
                // rearrangement from this node.
                Device.PropertyChanged -= PowerSupplyOutputAssignedTo_PropertyChanged;
                Device.PropertyChanged += PowerSupplyOutputAssignedTo_PropertyChanged;
            }
            else if (Device != null)
            {
                // Assumes the parent is a TLink. The link found here is the communication link the
                // parent TLink belongs to, and it picks out which association to watch.
                Link link = (BelridorParent as TLink).GetCommunicationLinkForTLink();
                foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in Device.ObservablePowerSupplyLinkAssociations)
                {
                    // Associations are compared by reference with this node's link. The loop stops
                    // at the first match, and nothing is subscribed when the link is null or no
                    // association targets it.
                    if (link!=null && link == powerSupplyLinkAssociation.LinkAssignedTo)
                    {
                        powerSupplyLinkAssociation.PropertyChanged -= AssignedDevicePowerSupplyLinkAssociation_PropertyChanged;
                    powerSupplyLinkAssociation.PropertyChanged += AssignedDevicePowerSupplyLinkAssociation_PropertyChanged;
                    break;
                    }
                }
            }
        }


        /// <summary>
        /// Gets the TLink node type
        /// </summary>
        public TLinkNodeType TLinkNodeType
        {
            get { return this.tLinkNodeType; }
        }

        /// <summary>
        /// Gets the device associated with the TLink node
        /// </summary>
        public DomainDeviceBase Device
        {
            get { return this.device; }
        }

        /// <summary>
        /// Gets the child TLinks of the TLink node
        /// </summary>
        private TLinkList ChildTLinks
        {
            get
            {
                // Loads on first use. Fetch reads the children from the database, and the list is
                // sorted with TLinkComparer only when every child is a PowerSupplyTLink, which is
                // the case for power-supplying device nodes.
                if (this.childTLinks == null)
                {
                    this.childTLinks = new TLinkList(this, "ChildTLinkNodeList");
                    this.childTLinks.Fetch();
                    if (IsSortingRequired())
                    {
                        this.childTLinks.PermanentSort(new TLinkComparer());
                    }
                }

                return this.childTLinks;
            }
        }

        /// <summary>
        /// Gets the ObservableCollection of Child TLinks
        /// </summary>
        public BelridorObservableReadOnlyCollection<TLink> ObservableChildTLinks
        {
            get
            {
                // Returns an observable read-only view over the same list. Reading it triggers the
                // lazy load.
                return this.ChildTLinks.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets true if the TLinkNode is a power drawing device that is not powered; otherwise false
        /// </summary>
        public bool IsUnpoweredDrawingDeviceTLinkNode
        {
            get
            {
                // True only for a Device node whose model has no PowerSupplyInfo (so it draws
                // power) and that no output powers yet. The && chain stops at the type test, so
                // Device is never read for Link nodes.
                return this.TLinkNodeType == TLinkNodeType.Device && this.Device.ModelInfo.PowerSupplyInfo == null && this.Device.PowerSupplyOutputAssignedTo == null;
            }
        }

        /// <summary>
        /// Indicates Is Device Model Info Change in progress
        /// </summary>
        public bool IsDeviceModelInfoChangeInProgress
        {
            get { return this.isDeviceModelInfoChangeInProgress; }
            set { this.isDeviceModelInfoChangeInProgress = value; }
        }

        /// <summary>
        /// Gets property DeviceNumber indicating the device number
        /// </summary>
        public int DeviceNumber
        {
            get
            {
                return this.deviceNumber;
            }
            set
            {
                // Routing through SetPropertyInternal runs prevalidation and raises DeviceNumber
                // change only when the value differs.
                this.SetPropertyInternal("DeviceNumber", value);
            }

        }

        /// <summary>
        /// Only nodes in a DIN-rail group or a legacy panel can be hidden, and every other node is
        /// visible. For a Device node: if any device in its group is a processor, only a RegularEsn
        /// device shows. Otherwise a DIN-rail power supply in the group is the only visible member,
        /// ESN modules for QS panels are hidden, and failing both only the first daisy-chained
        /// group member shows. A Link node in such a group shows only when every group member is an
        /// ESN module for a QS panel.
        /// </summary>
        public bool IsTLinkNodeVisible
        {
            get
            {

                if (this.IsDinRailTlinkNode || this.IsLegacyPanelTLinkNode())
                {
                    if (this.TLinkNodeType == TLinkNodeType.Device)
                    {

                        var parentEnclosure = this.Device.BelridorParent as Enclosure;
                        // Every device in the group is cast to EnclosureDevice, so groups reaching
                        // this point are expected to hold enclosure devices only.
                        if (this.GetAllTLinkNodesOfParentDeviceGroup().Any(node => ((EnclosureDevice)node.GetAssociatedDevice()).IsProcessor))
                        {
                            if (this.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.RegularEsn)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Siblings on the parent TLink whose device belongs to this device's
                            // enclosure, kept in sibling order. For siblings A, B, C of one
                            // enclosure with no processor, DIN-rail supply or QS ESN module, A is
                            // at index 0 and shows while B and C return false.
                            var daisyChainedTLinks = ((TLink)this.BelridorParent).ObservableChildTLinkNodes.Where(tLN =>
                                parentEnclosure.ObservableEnclosureDevices.Contains(tLN.Device)).ToList();

                            if (daisyChainedTLinks.Any(tLN => tLN.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType
                                   .IsDinRailPowerSupply()))
                            {
                                //if dinrail power supply presents on the device group, show only that TLink and the ESN Module's TLink should hide.
                                return this.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply();
                            }

                            if (this.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())
                            {
                                return false;
                            }
                            //show only the first tlink as assigned devices are showing in the first Tlinknode
                            if (daisyChainedTLinks.IndexOf(this) == 0)
                            {
                                return true;
                            }
                        }


                        // Reached by processor groups whose device is not RegularEsn, and by
                        // non-first members of ordinary groups.
                        return false;
                    }
                    else
                    {
                        // All returns true for an empty group, so such a Link node stays visible.
                        return this.GetAllTLinkNodesOfParentDeviceGroup().All(tLN => tLN.GetAssociatedDevice()
                            .ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel());
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Fills a node from one reader row. Events are suppressed while fields are assigned. The
        /// parent is set before SetDevice, because SetDevice subscribes handlers that may read the
        /// parent TLink. After that the node is marked as persisted and added to the cache, so
        /// FetchInternal returns this instance afterwards.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            this.id = GetTLinkNodeIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            
            SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");

            // ParentType and SortOrder are read through .Value, so a null in either column throws
            // InvalidOperationException.
            ObjectType parentType = (ObjectType)(reader.GetInt16("ParentType").Value);
            SetParent(parentType, reader.GetUInt32("ParentID"));

            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.tLinkNodeType = (TLinkNodeType)(reader.GetByte("TLinkNodeType"));

            // DeviceObjectType may be null. SetDevice then falls back to fetching a
            // ControlStationDevice.
            ObjectType? objectType = null;
            if (!reader.IsNull("DeviceObjectType"))
            {
                objectType = (ObjectType)(short)(reader.GetInt16("DeviceObjectType").Value);
            }
            SetDevice(reader.GetUInt32("DeviceID"), objectType);
            this.deviceNumber = reader.GetNotNullInt32("DeviceNumber");

            // MarkOld records the object as already stored. It is done before caching so that a
            // cached copy is never treated as new.
            this.MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        /// <summary>
        /// A null or zero device id leaves the device null and subscribes nothing. Otherwise the
        /// stored object type chooses the fetcher: EnclosureDevice, Processor, or
        /// ControlStationDevice for any other type or a missing type.
        /// </summary>
        private void SetDevice(uint? deviceID, ObjectType? objectType)
        {
            if (deviceID.HasValue && deviceID.Value != 0)
            {
                if (objectType.HasValue)
                {
                    switch (objectType.Value)
                    {
                        case ObjectType.EnclosureDevice:
                            this.device = EnclosureDevice.Fetch(deviceID.Value);
                            break;
                        case ObjectType.Processor:
                            this.device = Processor.FetchProcessor(deviceID.Value);
                            break;
                        default:
                            this.device = ControlStationDevice.Fetch(deviceID.Value);
                            break;
                    }
                }
                else
                {
                    this.device = ControlStationDevice.Fetch(deviceID.Value);
                }
                this.RegisterForPropertyChanged();
            }
        }

        /// <summary>
        /// Deletes all the descendants of the tlynk node
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Reading ChildTLinks loads the children first if needed, so even children never
            // touched in memory are deleted.
            this.ChildTLinks.DeleteAll();
        }

        /// <summary>
        /// Custom delete functionality for TLinkNode: Moving devices from Child node into this node, reset all power info for power supplying devices on sub trees starting from child node.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Everything that depends on this node's place in the tree is captured before
            // base.DeleteInternal detaches it: the root link, devices moved up from child
            // power-supply TLinks, neighbouring device nodes and the nearest earlier power supply.
            // Rearrangement, power moves, renumbering, removal of graphicals and T-tap updates
            // then run against that saved state.
            Link rootLink = GetRootLinkForCurrentTLinkNode();

            TLink parentTLink = this.BelridorParent as TLink;
            // Holds the last device node moved out of a child power-supply TLink, or null. It is
            // used at the end to refresh that device's cross-sheet references.
            var newTLinkNodeForDevices = MoveDevicesAssignedOnChildTLinksToParentLink();
            TLinkNode previousDeviceNode = this.GetPreviousDeviceNode();
            TLinkNode nextDeviceNode = this.GetNextDeviceNode();

            TLinkNode previousPowerSupplyDevice = null;
            if (this.Device != null)
            {
                // Shade power is released first. The handler is then detached so that later
                // changes to this device no longer reach the deleted node.
                UnassignPowerSupplyForShade();
                Device.PropertyChanged -= PowerSupplyOutputAssignedTo_PropertyChanged;

                // Looked up while this node is still under its parent, so the search starts from
                // its current position.
                previousPowerSupplyDevice = parentTLink.GetTLinkNodeofFirstPowerSupplyDevice(this); 
            }



            // Copied to a list before the base delete, so the graphicals can still be deleted
            // afterwards without iterating a collection that is changing.
            List<GraphicalDomainObjectBase> graphicalTlinkNodes = this.AssignedGraphicalObjectReadOnlyCollection.ToList();
            base.DeleteInternal();

            if (!this.isDeviceModelInfoChangeInProgress)
            {
                // Skipped during a model-info change, which rebuilds the node itself and would
                // otherwise collapse branches or move power while the node is being replaced.
                parentTLink.RearrangeAfterMoveInDaisyChainOrTTap(true, true);

                // QS shade power supplies are left out of the general power rearrangement.
                if (previousPowerSupplyDevice != null && !previousPowerSupplyDevice.Device.IsQSShadePowerSupply)
                {
                    PowerAssignmentManager.RearrangePowerAfterMove(previousPowerSupplyDevice);
                }
                DeviceNumberManager.RecalculateDeviceNumbersAfterDeletingTLinkNode(rootLink);
            }

            // Null entries and graphicals already deleted by the cascade above are skipped.
            foreach (GraphicalDomainObjectBase each in graphicalTlinkNodes)
            {
                if (each != null && each.IsDeleted == false)
                {
                    each.Delete();
                }
            }

            // The earlier device gets its following T-taps rebuilt against its new next device.
            // The later device drops its leading T-tap symbols if it has become the first or last
            // device on the TLink.
            if (previousDeviceNode != null)
            {
                previousDeviceNode.UpdateNeighbourTTaps();
            }

            if (nextDeviceNode != null)
            {
                nextDeviceNode.DeleteTTapsForDeviceTLinkNode();
            }

            if (newTLinkNodeForDevices != null && newTLinkNodeForDevices.Device.DefaultAssignedGraphicalObject != null)
            {
                newTLinkNodeForDevices.Device.DefaultAssignedGraphicalObject.UpdateAllCrossSheetReferences();
            }
        }

        /// <summary>
        /// Acts only for shade enclosure devices that an output powers. The supplying device's link
        /// is found through its link node to the master, or else through its first power-supply
        /// link association. Power is unassigned unless that link is in the middle of
        /// older-database TLink rearrangement.
        /// </summary>
        private void UnassignPowerSupplyForShade()
        {
            if (Device.IsShadeEnclosureDevice() && Device.PowerSupplyOutputAssignedTo != null)
            {
                DomainDeviceBase powerSupplyingdevice =
                    Device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                if ((powerSupplyingdevice.LinkNodeToCommunicationsMasterDevice != null &&
                     powerSupplyingdevice.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null &&
                     !powerSupplyingdevice.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo
                         .IsTLinkRearrangementForOlderDatabasesInProgress) ||
                    (powerSupplyingdevice.ObservablePowerSupplyLinkAssociations.Count > 0 &&
                     !powerSupplyingdevice.ObservablePowerSupplyLinkAssociations[0].LinkAssignedTo
                         .IsTLinkRearrangementForOlderDatabasesInProgress))
                {
                    Device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(Device);
                }
            }

        }

        /// <summary>
        /// If device node in TLink and TLink has child TLink, Move the devices of first power supply sibling to parent link
        /// </summary>
        private TLinkNode MoveDevicesAssignedOnChildTLinksToParentLink()
        {
            // Only a Device node that owns child TLinks does anything here. The foreach casts
            // every child to PowerSupplyTLink. Every node under each child is moved into the
            // parent TLink at sort orders that start at this node's own sort order and keep their
            // relative order.
            TLinkNode newTLinkNodeForDevices = null;
            if (this.tLinkNodeType == TLinkNodeType.Device && this.ChildTLinks.Count > 0)
            {
                TLink parentTLink = this.BelridorParent as TLink;
                int tLinkNodeSortOrder = this.SortOrder;
                foreach (PowerSupplyTLink tLink in this.ChildTLinks)
                {
                    // Always takes index 0, because each move takes the node out of this child
                    // TLink, and the loop ends when the child is empty. For example, with this
                    // node at sort order 3 and a child holding a device X and a branch Y, X is
                    // moved to sort order 3 and Y to 4.
                    while (tLink.ObservableChildTLinkNodes.Count > 0)
                    {
                        if (tLink.ObservableChildTLinkNodes[0].TLinkNodeType == TLinkNodeType.Device)
                        {
                            //Integrate link will be created only in cases where additional power drawing device are assigned on power supply of current node, hence no need to update graphical.
                            //AssignTLinkToGraphicalTLinkNode created integral links with the graphical node assigned on current tlink
                            newTLinkNodeForDevices=tLink.ObservableChildTLinkNodes[0];
                            parentTLink.MoveTLinkNodeToDaisyChain(tLink.ObservableChildTLinkNodes[0], parentTLink, tLinkNodeSortOrder, false,true);
                        }
                        else
                        {
                            parentTLink.MoveTLinkNodeToTTap(tLink.ObservableChildTLinkNodes[0], parentTLink, tLinkNodeSortOrder, false);
                        }

                        tLinkNodeSortOrder++;
                    }
                }
            }
            return newTLinkNodeForDevices;
        }

        /// <summary>
        /// The Id is always written. All other columns are written only for live nodes, so a
        /// deleted node writes only its Id. Template IDs are recalculated from the parent just
        /// before they are written. The device id and type are written as null when there is no
        /// device, which is the case SetDevice skips on load.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (this.IsDeleted == false)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("Name", this.name);
                { const ushort DESIGN_REVISION_VALUE = 1; writer.Write("DesignRevision", DESIGN_REVISION_VALUE); }
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("TLinkNodeType", (ushort)this.TLinkNodeType);
                writer.Write("DeviceId", this.device != null ? (uint?)this.device.Id : (uint?)null);
                // The device's object type is stored so that SetDevice can choose the right
                // fetcher when the node is loaded again.
                writer.Write("DeviceObjectType", this.device != null ? (ushort?)this.device.ObjectType : (ushort?)null);
                writer.Write("DeviceNumber", this.deviceNumber);
            }
        }

        /// <summary>
        /// Sets the property for the current object
        /// </summary>
        /// <param name="propertyName">property to set</param>
        /// <param name="propertyValue">value to be set</param>
        /// <returns>old value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule prevalidation runs before anything changes and may reject the value.
            // DeviceNumber is handled here: the old value is returned, and a change raises
            // notification and marks the object dirty, while an equal value changes nothing. The
            // (int) cast throws if another type is passed. Every other property goes to the base
            // implementation.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldPropertyValue = null;
            if (propertyName == "DeviceNumber")
            {
                oldPropertyValue = this.deviceNumber;
                int newNumber = (int)propertyValue;
                if (this.deviceNumber != newNumber)
                {
                    this.deviceNumber = newNumber;
                    RaisePropertyChangeAndMarkDirty("DeviceNumber");
                }
            }
            else
            {
                oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return oldPropertyValue;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Only this node's own id is added to the map. Children are not visited here.
            ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Pastes this node under the cloned parent. ClipboardContext's cache maps source objects
        /// to clones. The target is the existing node for the cloned device, or a new node made for
        /// it, or for a branch a node chosen from the cloned device of that branch. Each source
        /// child TLink is mapped to the child at the same index on the target before PasteAllIn
        /// copies the rest, and finally DeviceNumber is copied.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // the cloned object
            TLinkNode target = null;

            // get parent tlink object from param
            TLink sourceParentTLink = parent as TLink;

            // Add new tlink node if device is present in clipboard cache
            if (Device != null && ClipboardContext.Instance.Cache.ContainsKey(Device))
            {
                DomainDeviceBase clonedDevice = ClipboardContext.Instance.Cache[Device] as DomainDeviceBase;
                target = GetTLinkNodeOfDevice(clonedDevice);
                if (target == null)
                {
                    target = sourceParentTLink.AddNewTLinkNode(clonedDevice);
                }
            }


            //clone the child tlinks
            for (int i = 0; i < ChildTLinks.Count; i++)
            {
                TLink childTLink = ChildTLinks[i];

                //no need to clone the power supply TLinks
                if (!(childTLink is PowerSupplyTLink))
                {
                    // Uses the first node of the branch, falling back to its associated device for
                    // DIN-rail Link nodes. The branch must therefore hold at least one node whose
                    // device was copied to the clipboard cache.
                    DomainDeviceBase deviceOnTheChildTLink =
                        childTLink.ObservableChildTLinkNodes[0].Device ??
                        childTLink.ObservableChildTLinkNodes[0].GetAssociatedDevice();

                    DomainDeviceBase clonedDeviceOnTheChildTLink =
                        ClipboardContext.Instance.Cache[deviceOnTheChildTLink] as DomainDeviceBase;
                    target = GetTLinkNodeOfDevice(clonedDeviceOnTheChildTLink);
                    
                    // The cloned device already sits inside a branch, so the target becomes the
                    // node that owns that branch and no new node is made.
                    if (target != null && target.BelridorParent.BelridorParent is TLinkNode)
                    {
                        // The device is already present under TLink. The child tlink is added under this TLink
                        // So don't do anything
                        target = (target.BelridorParent as TLink).BelridorParent as TLinkNode;
                    }
                    else if (this.DefaultAssignedGraphicalObject != null)
                    {
                        // Graphical path: a new node with a graphical is added at the end of the
                        // parent TLink, on the sheet of the cloned device that precedes this node.
                        clonedDeviceOnTheChildTLink =
                            ClipboardContext.Instance.Cache[GetPreviousDeviceNode().GetAssociatedDevice()] as
                                DomainDeviceBase;

                        this.GetAncestorObject(ObjectType.Link);
                        //add a new tlink
                        target = sourceParentTLink.AddNewTLinkNodeAndAssociatedGraphicalObjectInternal(
                            sourceParentTLink.ObservableChildTLinkNodes.Count,
                            clonedDeviceOnTheChildTLink.DefaultParentFloor);
                    }
                    else
                    {
                        // Non-graphical path: a plain Link node with the localized default name is
                        // appended to the end of the parent TLink.
                        target = sourceParentTLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().
                            GetString(I18NStringKey.Message_30), sourceParentTLink.ObservableChildTLinkNodes.Count, null);
                    }
                }

                // Requires the target to have a child TLink at the same index i, because source
                // and clone children are paired by position.
                ClipboardContext.Instance.Cache.Add(childTLink, target.ChildTLinks[i]);
            }
            ClipboardContext.Instance.Cache.Add(this, target);

            // paste the rest
            ChildTLinks.PasteAllIn(target);

            // copy properties
            CopySingleChildPropertyInternal(target);

            return target;
        }

        /// <summary>
        /// Only DeviceNumber is copied. It goes through the property setter, so the target is
        /// validated and marked dirty.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            (target as TLinkNode).DeviceNumber = this.DeviceNumber;
        }

        /// <summary>
        /// The parent's template IDs are refreshed first, so the base calculation for this node
        /// reads current values.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        internal static TLinkNode Create(string name, TLink belridorParent, DomainDeviceBase device)
        {
            // The only way to create a new node. The device argument decides between a Device node
            // and a Link node.
            return new TLinkNode(name, belridorParent, device);
        }

        /// <summary>
        /// Gets the id of the TlinkNode from reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static uint GetTLinkNodeIdFromReader(IBelridorDataReader reader)
        {
            // TLinkNodeId is read through .Value, so a row without it throws
            // InvalidOperationException.
            return reader.GetUInt32("TLinkNodeId").Value;
        }

        /// <summary>
        /// Fetch the data from the database using the device id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TLinkNode Fetch(uint id)
        {
            // Goes through the cache first and reads from the database only when the node is not
            // cached. It returns null for nodes queued for deletion.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Create the object using the reader only if it is not already in the cache.
        /// </summary>
        /// <param name="reader">reader</param>
        /// <returns>New object</returns>
        internal static TLinkNode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetTLinkNodeIdFromReader(reader);
            // When the node is already cached, the reader's current row is not read into it.
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Nodes pending deletion in DeleteManager are reported as missing. A cache hit is returned
        /// as it is, even when a reader is supplied. A miss creates an empty node and fills it
        /// either by its own query or from the given row, and InitializeFromDatabase adds it to the
        /// cache.
        /// </summary>
        private static TLinkNode FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.TLinkNode, id))
            {
                return null;
            }
            TLinkNode objectInCache = Cache.GetCache().Get(ObjectType.TLinkNode, id) as TLinkNode;
            if (objectInCache == null)
            {
                objectInCache = new TLinkNode();
                if (reader == null)
                {
                    objectInCache.DBFetch(id);
                }
                else
                {
                    objectInCache.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(objectInCache);
        }

        /// <summary>
        /// Loads the TLinkNode for the device, whether it belongs to the device itself or
        /// to one of its child (power supply) devices through an associated power supply output.
        /// </summary>
        /// <param name="device"></param>
        public static void LoadTLinkNodeForDeviceByLinkAssignedTo(DomainObjectBase device, Link linkAssignedTo)
        {
            // The result is discarded. The call is made so that GetTLinkNodeOfDevice loads the
            // matching node into the cache.
            GetTLinkNodeOfDevice(device, linkAssignedTo);
        }

        /// <summary>
        /// Gets the TlinkNode of device i.e returns the device node.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static TLinkNode GetTLinkNodeOfDevice(DomainObjectBase device, Link linkAssignedTo = null)
        {
            // Devices whose SupportsTLinkNode returns false for this link get null. Otherwise the
            // cache is searched for non-deleted Device nodes whose device id matches. With no link
            // the first one is taken. With a link, the first whose parent TLink's communication
            // link is that link is taken. If nothing matches, the sel_TLinkNodeForDevice query is
            // run and each row fetched in turn under the same rule.
            uint parentId = device.Id;

            if (device is DomainDeviceBase && (device as DomainDeviceBase).SupportsTLinkNode(linkAssignedTo) ==false)
            {
                return null;
            }



            TLinkNode tLinkNodeForDevice = null;

            // The && puts the type test first, so Device.Id is read only for Device nodes.
            // Matching is by device id alone.
            var deviceTLinkNodes = from item in (IEnumerable<IDomainObject>)Cache.GetCache()
                .GetAll(ObjectType.TLinkNode)
                where (item as TLinkNode).TLinkNodeType == TLinkNodeType.Device &&
                (item as TLinkNode).Device.Id == parentId
                where !item.IsDeleted
                select item;

            if (deviceTLinkNodes != null && deviceTLinkNodes.Count() > 0)
            {

                if (linkAssignedTo == null)
                {
                    //for ESN module,CS with multiple addresses ,make sure the element is fetched first from cache
                    
                    tLinkNodeForDevice = deviceTLinkNodes.FirstOrDefault() as TLinkNode;
                }
                else
                {

                    foreach (TLinkNode assignedTLinkNodeForDevice in deviceTLinkNodes)
                    {
                        if (assignedTLinkNodeForDevice.IsTLinkNodeAssignedOnCurrentLink(linkAssignedTo))
                        {
                            tLinkNodeForDevice = assignedTLinkNodeForDevice;
                            break;
                        }
                    }
                }
            }

            if (tLinkNodeForDevice == null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TLinkNodeForDevice"))
                {
                    provider.Add("@InpDeviceID", (uint?)parentId);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Fetch returns null for nodes pending deletion, and those rows are
                        // skipped.
                        var tlinkNodeInDB = Fetch(reader.GetNotNullUInt32("TLinkNodeID"));
                        if (tlinkNodeInDB != null)
                        {
                            // With a link, nodes on other links are passed over. Without one, the
                            // first row that yields a node wins.
                            if (linkAssignedTo != null)
                            {
                                if (!tlinkNodeInDB.IsTLinkNodeAssignedOnCurrentLink(linkAssignedTo))
                                {
                                    continue;
                                }

                                tLinkNodeForDevice = tlinkNodeInDB;
                                break;
                            }

                            tLinkNodeForDevice = tlinkNodeInDB;
                            break;
                        }
                    }
                }
            }

            return tLinkNodeForDevice;
        }


        /// <summary>
        /// True only when the parent is a TLink whose communication link is the same object as the
        /// given link. A null parent or link gives false.
        /// </summary>
        private bool IsTLinkNodeAssignedOnCurrentLink(Link linkAssignedTo)
        {
            bool tLinkNodeAssignedOnCurrentLink = false;
            var tlinkParent = BelridorParent as TLink;
            var communicationLinkForTLink = tlinkParent?.GetCommunicationLinkForTLink();
            if (communicationLinkForTLink != null && communicationLinkForTLink == linkAssignedTo)
            {
                tLinkNodeAssignedOnCurrentLink = true;
            }
            return tLinkNodeAssignedOnCurrentLink;
        }

        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is DinRailTlinknode 
        /// </summary>
        public bool IsDinRailTlinkNode
        {
            // A Device node counts when its device sits directly in a QS or LV DIN-rail enclosure.
            // A Link node counts when the first node of its first branch is an ESN module for a QS
            // panel whose enclosure is a QS or Resi DIN-rail panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null &&
                        (enclosure.IsQSDinRailPanel ||
                         enclosure.IsLVDinRailPanel))
                    {
                        return true;
                    }
                }
                else if (this.ObservableChildTLinks.Count > 0 && this.ObservableChildTLinks[0].ObservableChildTLinkNodes.Count > 0)
                {
                    var esn = this.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device as EnclosureDevice;
                    if (esn != null && esn.EnclosureDeviceType.IsESNModuleForQSPanel())
                    {
                        Enclosure enclosure = esn.BelridorParent as Enclosure;
                        if (enclosure != null &&
                            (enclosure.IsQSDinRailPanel ||
                             enclosure.IsResiDinRailPanel))
                        {
                            return true;
                        }
                    }

                }

                return false;
            }
        }

        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is GPpanelTlinknode 
        /// </summary>
        public bool IsGPPanelTlinkNode
        {
            // True only for a Device node whose device's direct parent is an Enclosure that is a
            // GP panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null && enclosure.IsGPPanel)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is XPpanelTlinknode 
        /// </summary>
        public bool IsXPPanelTlinkNode
        {
            // True only for a Device node whose device's direct parent is an Enclosure that is an
            // XP panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null && enclosure.IsXPPanel)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is LPpanelTlinknode 
        /// </summary>
        public bool IsLPPanelTlinkNode
        {
            // True only for a Device node whose device's direct parent is an Enclosure that is an
            // LP dimming panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null && enclosure.IsLPDimmingPanel)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is Specgrade panel Tlinknode 
        /// </summary>
        public bool IsSpecGradeTLinkNode
        {
            // True only for a Device node whose device's direct parent is an Enclosure that is a
            // spec-grade panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null)
                    {
                        return enclosure.IsSpecGradePanel;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Gets the property indicating whether the current TLinkNode is Generic panel Tlinknode 
        /// </summary>
        public bool IsGenericPanelTLinkNode
        {
            // True only for a Device node whose device's direct parent is an Enclosure that is a
            // generic panel.
            get
            {
                if (this.TLinkNodeType == TLinkNodeType.Device)
                {
                    Enclosure enclosure = this.Device?.BelridorParent as Enclosure;
                    if (enclosure != null)
                    {
                        return enclosure.IsGenericPanel;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Returns the property indicating whether a legacy panel TLink node is visible
        /// </summary>
        /// <returns></returns>
        private bool IsLegacyPanelTLinkNode()
        {
            // Evaluated left to right and stops at the first match. Each check is false for Link
            // nodes, so a legacy panel group is always identified through its Device nodes.
            return (this.IsGPPanelTlinkNode
                || this.IsXPPanelTlinkNode
                || this.IsLPPanelTlinkNode
                || this.IsSpecGradeTLinkNode
                || this.IsGenericPanelTLinkNode);
        }

        /// <summary>
        /// Only the first row of sel_TLinkNode is used. If there is no row, the node keeps only its
        /// object type and is still passed on to ValidateAndReturn.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TLinkNode"))
            {
                provider.Add("@InpTLinkNodeID", (uint?)id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets the child TLinks
        /// </summary>
        /// <returns>List of TLinks</returns>
        public ReadOnlyCollection<TLink> GetChildTLinks()
        {
            // Returns a read-only snapshot of the children, loading them first if needed.
            return this.ChildTLinks.GetContents();
        }

        /// <summary>
        /// Walks every row of every result set. Each row goes through
        /// CreateNewIfNotInCacheElseReturnCachedVersion, so nodes already cached keep their
        /// in-memory state.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Message_162, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Set the parent of the TLink node to the TLink or PowerSupply TLink.
        /// </summary>
        /// <param name="parentObjectType">parent object type</param>
        /// <param name="parentID">parent ID</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent is kept as a lazy reference with the fetch delegate of its type, so it is
            // loaded only when first used. Only TLink and PowerSupplyTLink parents are accepted,
            // and any other type throws.
            switch (parentObjectType)
            {
                case ObjectType.TLink:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TLink.Fetch));
                    break;
                case ObjectType.PowerSupplyTLink:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PowerSupplyTLink.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Message_159, parentObjectType.ToString());
            }
        }

        /// <summary>
        /// Adds the child TlinksS
        /// </summary>
        internal void AddChildTLinks()
        {
            // A Link node gets one plain TLink named after itself. A Device node whose enclosure
            // device type supports TLinks on power-supply outputs gets one PowerSupplyTLink per
            // output, in output order, each with the localized default name. Every other node gets
            // no children. All children are created through AddnewTLinkCommand.
            if (this.tLinkNodeType == TLinkNodeType.Link)
            {
                this.AddNewTLink(ObjectType.TLink, this.name, null);
            }
            else if (this.Device != null && this.Device.ModelInfo.EnclosureDeviceInfo != null && this.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDeviceSupportTLinkOnPowerSupplyOutputs())
            {
                foreach (PowerSupplyOutput powerSupplyOutput in device.ObservablePowerSupplyOutputs)
                {
                    this.AddNewTLink(ObjectType.PowerSupplyTLink,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message_31), powerSupplyOutput);
                }
            }
        }

        /// <summary>
        /// Add the new child object based on the type
        /// </summary>
        /// <param name="childObjectType">child object type</param>
        /// <param name="powerSupplyOutput"> </param>
        /// <returns>new child object</returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, PowerSupplyOutput powerSupplyOutput)
        {
            // Appends a child. Only TLink and PowerSupplyTLink types are accepted, and anything
            // else throws.
            if (childObjectType == ObjectType.TLink || childObjectType == ObjectType.PowerSupplyTLink)
            {
                return this.ChildTLinks.AddNew(childObjectType, powerSupplyOutput);
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.Message_32, typeof(TLinkNode).ToString());
        }

        /// <summary>
        /// Add the new child object based on the type
        /// </summary>
        /// <param name="childObjectType">child object type</param>
        /// <param name="powerSupplyOutput"> </param>
        /// <returns>new child object</returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, PowerSupplyOutput powerSupplyOutput)
        {
            // Inserts a child at the given index in the child list. Only TLink and
            // PowerSupplyTLink types are accepted.
            if (childObjectType == ObjectType.TLink || childObjectType == ObjectType.PowerSupplyTLink)
            {
                return this.ChildTLinks.InsertNew(childObjectType, index, powerSupplyOutput);
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.Message_32, typeof(TLinkNode).ToString());
        }

        /// <summary>
        /// Add the new child object based on the type
        /// </summary>
        /// <param name="childObjectType">child object type</param>
        /// <param name="childName">child name</param>
        /// <param name="powerSupplyOutput"> </param>
        /// <returns>new child object</returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string childName, PowerSupplyOutput powerSupplyOutput)
        {
            // Appends a named child. Only TLink and PowerSupplyTLink types are accepted.
            if (childObjectType == ObjectType.TLink || childObjectType == ObjectType.PowerSupplyTLink)
            {
                return this.ChildTLinks.AddNew(childObjectType, childName, powerSupplyOutput);
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.Message_32, typeof(TLinkNode).ToString());
        }

        /// <summary>
        /// Add the new child object based on the type
        /// </summary>
        /// <param name="childObjectType">child object type</param>
        /// <param name="index">the index where child should be inserted</param>
        /// <param name="childName">child name</param>
        /// <param name="powerSupplyOutput"> </param>
        /// <returns>new child object</returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string childName, PowerSupplyOutput powerSupplyOutput)
        {
            // Inserts a named child at the given index. Only TLink and PowerSupplyTLink types are
            // accepted.
            if (childObjectType == ObjectType.TLink || childObjectType == ObjectType.PowerSupplyTLink)
            {
                return this.ChildTLinks.InsertNew(childObjectType, index, childName, powerSupplyOutput);
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.Message_32, typeof(TLinkNode).ToString());
        }

        /// <summary>
        /// adds the tlink of the object type specified
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <param name="name">name of the tlink to be added</param>
        /// <returns>newly created tlink</returns>
        internal TLink AddNewTLink(ObjectType objectType, string name, int index, PowerSupplyOutput powerSupplyOutput)
        {
            // The command returns the owning node, and the new TLink is read back from it at the
            // requested index.
            TLinkNode parent = ((ICommand)new AddnewTLinkCommand(this, objectType, name, index, powerSupplyOutput)).Execute() as TLinkNode;
            return parent.ChildTLinks[index];
        }

        /// <summary>
        /// adds the tlink of the object type specified
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <returns>newly created tlink</returns>
        private TLink AddNewTLink(ObjectType objectType, PowerSupplyOutput powerSupplyOutput)
        {
            TLinkNode parent = ((ICommand)new AddnewTLinkCommand(this, objectType, powerSupplyOutput)).Execute() as TLinkNode;
            // Assumes the command appended the new TLink, so it is read from the last position
            // after execution.
            return parent.ChildTLinks[this.ChildTLinks.Count - 1];
        }

        /// <summary>
        /// adds the tlink of the object type specified
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <param name="name">name of the tlink to be added</param>
        /// <returns>newly created tlink</returns>
        private TLink AddNewTLink(ObjectType objectType, string name, PowerSupplyOutput powerSupplyOutput)
        {
            TLinkNode parent = ((ICommand)new AddnewTLinkCommand(this, objectType, name, powerSupplyOutput)).Execute() as TLinkNode;
            // Same append pattern as the other overloads: execute the command, then take the last
            // child.
            return parent.ChildTLinks[this.ChildTLinks.Count - 1];
        }

        /// <summary>
        /// Adds the tlink of the object type specified
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <param name="index">index</param>
        /// <returns>newly created tlink</returns>
        private TLink AddNewTLink(ObjectType objectType, int index, PowerSupplyOutput powerSupplyOutput)
        {
            TLinkNode parent = ((ICommand)new AddnewTLinkCommand(this, objectType, index, powerSupplyOutput)).Execute() as TLinkNode;
            // Reads the new TLink back at the index it was inserted at.
            return parent.ChildTLinks[index];
        }

        /// <summary>
        /// Adds the tlink of the object type specified
        /// </summary>
        /// <param name="objectType">object type</param>
        /// <returns>newly created tlink</returns>
        internal TLink AddNewTLink(ObjectType objectType)
        {
            TLinkNode parent = ((ICommand)new AddnewTLinkCommand(this, objectType, null)).Execute() as TLinkNode;
            // Appends a TLink of the given type with no name or output and returns the last child.
            return parent.ChildTLinks[this.ChildTLinks.Count - 1];
        }

        /// <summary>
        /// When the watched link node loses its link and link events are not suppressed, the node
        /// unsubscribes and deletes itself. Unsubscribing first stops changes raised during the
        /// deletion from coming back into this handler.
        /// </summary>
        private void AssignedDeviceChildLinkNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "LinkAssignedTo") && Link.SuppressLinkEvents == false)
            {
                LinkNode linkNode = sender as LinkNode;
                if (linkNode.LinkAssignedTo == null)
                {
                    linkNode.PropertyChanged -= AssignedDeviceChildLinkNode_PropertyChanged;
                    Delete();
                }
            }
        }

        /// <summary>
        /// Reacts when the device's power output changes. For a shade device that gets a new
        /// supplier, the node is moved when needed to just after the last sibling the same supplier
        /// powers, or else just after the supplier, and device numbers are recalculated. For other
        /// devices, moving onto a device-specific plugin supply unpowers whatever the nearby
        /// supplies can no longer reach.
        /// </summary>
        private void PowerSupplyOutputAssignedTo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "PowerSupplyOutputAssignedTo"))
            {
                DomainDeviceBase changedDevice = sender as DomainDeviceBase;
                if (Device.IsShadeEnclosureDevice())
                {
                    if (changedDevice.PowerSupplyOutputAssignedTo != null)
                    {
                        // The supplier's node is found from the output's parent device with no
                        // link filter, so the first node found for that device is used.
                        TLinkNode powerSupplyingTLinkNode = GetTLinkNodeOfDevice(changedDevice.PowerSupplyOutputAssignedTo.BelridorParent);
                        TLink powerSupplyingTLink = powerSupplyingTLinkNode.BelridorParent as TLink;
                        if (IsRearrangeRequiredBetweenTLinkNodes(powerSupplyingTLinkNode, this))
                        {
                            TLinkNode lastPoweredTLinkNode = powerSupplyingTLink.ObservableChildTLinkNodes.LastOrDefault(
                                tLinkNode =>
                                    tLinkNode != this &&
                                    tLinkNode.TLinkNodeType == TLinkNodeType.Device &&
                                    tLinkNode.Device.PowerSupplyOutputAssignedTo != null &&
                                    tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent == powerSupplyingTLinkNode.Device);
                            // Example: supplier at sort order 2 already powering siblings at 3 and
                            // 4 gives a new sort order of 5. With no powered sibling it would be
                            // 3.
                            int newSortOrder = lastPoweredTLinkNode != null
                                ? lastPoweredTLinkNode.SortOrder + 1
                                : powerSupplyingTLinkNode.SortOrder + 1;
                            powerSupplyingTLink.MoveTLinkNodeToDaisyChain(this, powerSupplyingTLink, newSortOrder, true, false);
                        }
                    }
                    DeviceNumberManager.RecalculateDeviceNumbersAfterPowerSupplyChangesForShade(this);
                }
                else if (changedDevice.PowerSupplyOutputAssignedTo != null &&
                         (changedDevice.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase).IsDeviceSpecificPluginPowerSupply)
                {
                    // Every nearby supply node is asked to drop devices it can no longer reach,
                    // passing false as the second argument.
                    PowerAssignmentManager.GetAllNearbyPowerSupply(GetTLinkNodeOfDevice(Device)).ForEach(
                        powerNode => PowerAssignmentManager.UnpowerAllNotReachableDevicesFromPowerSupply(powerNode, false));
                }
            }
        }

        /// <summary>
        /// Assigns Item Internal
        /// </summary>
        /// <param name="itemToAssign"></param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // Only GraphicalTLinkNode items can be assigned. Anything else throws.
            if (itemToAssign.ObjectType == ObjectType.GraphicalTLinkNode)
            {
                this.AssignedGraphicalObjects.AddItem((GraphicalDomainObjectBase)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Message_25, typeof(Enclosure).ToString());
            }
        }

        /// <summary>
        /// Unassigns the Item
        /// </summary>
        /// <param name="itemToUnassign"></param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            // Only GraphicalTLinkNode items can be unassigned. Anything else throws.
            if (itemToUnassign.ObjectType == ObjectType.GraphicalTLinkNode)
            {
                this.AssignedGraphicalObjects.RemoveItem((GraphicalTLinkNode)itemToUnassign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Message_25, typeof(TLinkNode).ToString());
            }
        }

        /// <summary>
        /// Always false when the supplier owns child TLinks. Otherwise false when the drawing
        /// node's nearest supplier, found without a capacity check, is this supplier. Else true if
        /// the two nodes are on different TLinks, if the drawing node comes first, or if any device
        /// node between them is not powered by this supplier. Example: supplier at 1 and drawing
        /// node at 4, with node 2 powered by the supplier and node 3 unpowered, gives true.
        /// </summary>
        public bool IsRearrangeRequiredBetweenTLinkNodes(TLinkNode powerSupplyingTLinkNode, TLinkNode powerDrawingTLinkNode)
        {
            var isRearrangeRequired = false;
            if (powerSupplyingTLinkNode.ChildTLinks.Count == 0)
            {
                DomainDeviceBase nearestPowerSupplyToTargetTLinkNode =
                powerDrawingTLinkNode.GetPowerSupplyNearestToCurrentNodeAndCanSupplyPower(false);

                if (nearestPowerSupplyToTargetTLinkNode != null &&
                    powerSupplyingTLinkNode.Device == nearestPowerSupplyToTargetTLinkNode)
                {
                    isRearrangeRequired = false;
                }
                else
                {
                    // Rearrange is required when one or more of the following scenarios is true:
                    // 1. When one or more of the following are the case-
                    //      - the power supplying device and target are not in same tlink
                    //      - the tlink of target device is before the tlink of power supplying device
                    // 2. any other devices other than power drawn devices of power supplying device is present between power supplying device and target.

                    if (powerSupplyingTLinkNode.BelridorParent != powerDrawingTLinkNode.BelridorParent)
                        isRearrangeRequired = true;
                    else if (powerDrawingTLinkNode.SortOrder < powerSupplyingTLinkNode.SortOrder)
                        isRearrangeRequired = true;
                    else if ((powerSupplyingTLinkNode.BelridorParent as TLink).ObservableChildTLinkNodes.Any(
                            tLinkNode =>
                                tLinkNode != powerDrawingTLinkNode && tLinkNode.SortOrder > powerSupplyingTLinkNode.SortOrder &&
                                tLinkNode.SortOrder < powerDrawingTLinkNode.SortOrder &&
                                tLinkNode.TLinkNodeType == TLinkNodeType.Device &&
                                (tLinkNode.Device.PowerSupplyOutputAssignedTo == null ||
                                 tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent !=
                                 powerSupplyingTLinkNode.Device)))
                        isRearrangeRequired = true;
                }
            }
            return isRearrangeRequired;
        }

        /// <summary>
        /// When the watched association loses its link and link events are not suppressed, the
        /// handler is removed from every association of the device before the node deletes itself.
        /// </summary>
        private void AssignedDevicePowerSupplyLinkAssociation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "LinkAssignedTo"))
            {
                if (Link.SuppressLinkEvents == false)
                {
                    if ((sender as PowerSupplyLinkAssociation).LinkAssignedTo == null)
                    {
                        foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in Device.ObservablePowerSupplyLinkAssociations)
                        {
                            powerSupplyLinkAssociation.PropertyChanged -= AssignedDevicePowerSupplyLinkAssociation_PropertyChanged;
                        }
                        Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Scans the siblings after this power supply and returns the run that ends at the last one
        /// drawing power from it. Device nodes end the scan at the first one not drawing from it. A
        /// Link node counts if its branch's first node draws from it, or if this is a DIN-rail node
        /// and the Link node is in its group. Other Link nodes are passed over without ending the
        /// scan. The result is a slice by index, which assumes SortOrder equals the position in the
        /// list.
        /// </summary>
        public List<TLinkNode> GetPowerGroupForPowerSupplyDevice()
        {
            List<TLinkNode> tLinkNodes = new List<TLinkNode>();
            TLink parentTLink = this.BelridorParent as TLink;
            int starIndex = this.SortOrder;
            int firstTLinkNodeIndex = starIndex + 1;
            int lastPowerDrawingTLinkNodeIndex = starIndex;
            for (int index = firstTLinkNodeIndex; index < parentTLink.ObservableChildTLinkNodes.Count; index++)
            {
                // Skips indexes already covered when a DIN-rail group made
                // lastPowerDrawingTLinkNodeIndex jump ahead.
                if (lastPowerDrawingTLinkNodeIndex < index)
                {
                    TLinkNode nodeAtIndex = parentTLink.ObservableChildTLinkNodes[index];

                    if (nodeAtIndex.TLinkNodeType == TLinkNodeType.Device)
                    {
                        if (!IsDrawingPowerFromCurrentTLinkNode(nodeAtIndex))
                        {
                            break;
                        }
                        lastPowerDrawingTLinkNodeIndex = index;
                        if (nodeAtIndex.IsDinRailTlinkNode)
                        {
                            // A drawing DIN-rail node pulls in its whole device group by jumping
                            // to the sort order of the group's last node.
                            lastPowerDrawingTLinkNodeIndex = nodeAtIndex.GetAllTLinkNodesOfParentDeviceGroup().Last().SortOrder;
                        }

                    }
                    else if (nodeAtIndex.TLinkNodeType == TLinkNodeType.Link)
                    {
                        // Only the first node of the branch decides whether the branch belongs to
                        // the group.
                        var childNodes = nodeAtIndex.ChildTLinks[0].ObservableChildTLinkNodes;
                        if (childNodes != null && childNodes.Count > 0 && IsDrawingPowerFromCurrentTLinkNode(childNodes[0]))
                        {
                            lastPowerDrawingTLinkNodeIndex = index;
                        }
                        else if (this.IsDinRailTlinkNode &&
                                 this.GetAllTLinkNodesOfParentDeviceGroup().Contains(nodeAtIndex))
                        {
                            lastPowerDrawingTLinkNodeIndex = index;
                        }
                    }
                }

                
            }

            // Example: this supplier at 2, drawing devices at 3 and 4, and a non-drawing device at
            // 5 gives last index 4, so Skip(3).Take(2) returns the nodes at 3 and 4. With no
            // drawing neighbours the list stays empty.
            if (lastPowerDrawingTLinkNodeIndex > starIndex)
            {
                tLinkNodes = parentTLink.ObservableChildTLinkNodes.Skip(firstTLinkNodeIndex).
                    Take(lastPowerDrawingTLinkNodeIndex - starIndex).ToList();
            }

            return tLinkNodes;
        }

        private bool IsDrawingPowerFromCurrentTLinkNode(TLinkNode tLinkNode)
        {
            // A sibling draws from this node when it is a Device node with no PowerSupplyInfo
            // whose assigned output's parent is this node's device.
            return tLinkNode.TLinkNodeType == TLinkNodeType.Device && tLinkNode.Device.ModelInfo.PowerSupplyInfo == null &&
                   tLinkNode.Device.PowerSupplyOutputAssignedTo != null &&
                   tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent == this.Device;
        }

        /// <summary>
        /// A Link node with no child TLink left has no branch, so it deletes itself. Device nodes
        /// are never changed here.
        /// </summary>
        internal void RearrangeAfterMoveInDaisyChainOrTTap()
        {
            if (this.TLinkNodeType == TLinkNodeType.Link)
            {
                if (this.ChildTLinks == null || this.ChildTLinks.Count == 0)
                {
                    this.Delete();
                }
            }
        }

        private bool CanDeviceSupplyPower(PowerSupplyOutput powerSupplyOutput, DomainDeviceBase device)
        {
            // True when the device exists, the output has power left for it, it draws a positive
            // amount from the link, and it is compatible with the output's owning device.
            return device != null && powerSupplyOutput.IsRemainingPowerAvailableForDevice(device) && device.PowerDrawFromLink > 0 && device.IsDeviceCompatibleWithPowerSupply(powerSupplyOutput.BelridorParent as DomainDeviceBase);
        }

        /// <summary>
        /// Returns the PowerSupplyOutput of the PowerSupplyTLink in hierarchy. Returns null if current TLink 
        /// is not part of Power supply TLink
        /// </summary>
        /// <returns></returns>
        internal PowerSupplyOutput IsChildOfPowerSupplyTLink()
        {
            // Climbs through the nesting, from this node's TLink to the TLink that holds its
            // owning node, and returns the output of the first PowerSupplyTLink found. The result
            // is null once the climb leaves the TLinks.
            PowerSupplyOutput powersupply = null;
            TLink parent = BelridorParent as TLink;

            while (parent != null)
            {
                if (parent.ObjectType == ObjectType.PowerSupplyTLink)
                {
                    powersupply = (parent as PowerSupplyTLink).PowerSupplyOutput;
                    break;
                }

                parent = parent.BelridorParent.BelridorParent as TLink;
            }

            return powersupply;
        }

        /// <summary>
        /// Retruns true if the tlinknode is a parent of power supply tlink
        /// </summary>
        /// <returns></returns>
        public bool IsParentOfPowerSupplyTLink()
        {
            // True when any child is a PowerSupplyTLink, which AddChildTLinks creates only for
            // devices with supported outputs.
            return this.ChildTLinks.Any(tLink => tLink is PowerSupplyTLink);
        }

        /// <summary>
        /// Returns the Root Link for the current TLinkNode.
        /// </summary>
        /// <returns>Returns Root Link.</returns>
        public Link GetRootLinkForCurrentTLinkNode()
        {
            // Climbs from the parent TLink. When a TLink's parent is a Link, that Link is recorded
            // and the cast to TLink gives null, which ends the loop. A TLink under a node skips
            // two levels, and a TLink under a PowerSupplyTLink moves up one.
            Link rootLink = null;
            TLink tLinkToTraverse = this.BelridorParent as TLink;
            while (tLinkToTraverse != null)
            {
                if (tLinkToTraverse.BelridorParent.ObjectType == ObjectType.Link)
                {
                    rootLink = tLinkToTraverse.BelridorParent as Link;
                    tLinkToTraverse = tLinkToTraverse.BelridorParent as TLink;
                }
                else if (tLinkToTraverse.BelridorParent.ObjectType == ObjectType.TLinkNode)
                {
                    tLinkToTraverse = tLinkToTraverse.BelridorParent.BelridorParent as TLink;
                }
                else if (tLinkToTraverse.BelridorParent.ObjectType == ObjectType.PowerSupplyTLink)
                {
                    tLinkToTraverse = tLinkToTraverse.BelridorParent as TLink;
                }
            }
            return rootLink;
        }

        /// <summary>
        /// Returns the device to which current tlinkNode is associated withs
        /// </summary>
        /// <returns></returns>
        public DomainDeviceBase GetAssociatedDevice()
        {
            // A DIN-rail Link node stands for the device of the first node of its first branch.
            // Every other node returns its own Device, which is null for ordinary Link nodes.
            DomainDeviceBase associatedDevice = null;
            if (this.IsDinRailTlinkNode && this.TLinkNodeType == TLinkNodeType.Link)
            {
                associatedDevice = this.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device;
            }
            else
            {
                associatedDevice = this.Device;
            }

            return associatedDevice;
        }

        /// <summary>
        /// Returns the power supply node which is nearest to the device tlinknode and can supply power to that device subject to remaining power, wire gauge length considerations
        /// </summary>
        /// <param name="isCheckCanSupplyPower">flag to tell whether to check can supplypower or not</param>
        /// <returns>Returns the nearest power supplying device</returns>
        public DomainDeviceBase GetPowerSupplyNearestToCurrentNodeAndCanSupplyPower(bool isCheckCanSupplyPower = true)
        {
            // A node that is not first asks its previous sibling for the nearest output that can
            // serve this node's device. A node at sort order 0 uses its branch's owning node
            // instead, stepping past a DIN-rail level, and asks the sibling before that node. With
            // isCheckCanSupplyPower true, the output must also have capacity and compatibility for
            // this device. Example: a node at sort order 3 asks the node at index 2.
            DomainDeviceBase powerSupplyingDevice = null;
            PowerSupplyOutput nearestPowerSupply = null;
            TLink parentTLink = this.BelridorParent as TLink;
            if (this.SortOrder != 0 && this.SortOrder <= parentTLink.ObservableChildTLinkNodes.Count)
            {
                nearestPowerSupply = parentTLink.ObservableChildTLinkNodes[this.SortOrder - 1].
                    GetNearestPowerSupplyOutputFromCurrentNode(this.Device);
            }
            //this is preventive code to handle tap on tap like situation where powers of device though next device TLink is not nearby sortorder of the current TLink
            else
            {
                // The TLink's owning node. A DIN-rail owner is itself inside a branch, so the
                // search moves one node higher.
                TLinkNode parentTLinkNodeForParentTLink = parentTLink.BelridorParent as TLinkNode;
                if (parentTLinkNodeForParentTLink != null)
                {
                    if (parentTLinkNodeForParentTLink.IsDinRailTlinkNode)
                    {
                        parentTLinkNodeForParentTLink = parentTLinkNodeForParentTLink.BelridorParent.BelridorParent as TLinkNode;
                    }

                    if (parentTLinkNodeForParentTLink != null && parentTLinkNodeForParentTLink.TLinkNodeType == TLinkNodeType.Link)
                    {
                        // Called without a device, so the previous sibling does not filter outputs
                        // by this device's needs.
                        nearestPowerSupply = (parentTLinkNodeForParentTLink.BelridorParent as TLink).ObservableChildTLinkNodes[parentTLinkNodeForParentTLink.SortOrder - 1].
                        GetNearestPowerSupplyOutputFromCurrentNode();
                    }
                }


            }
            if (nearestPowerSupply != null)
            {
                if (!isCheckCanSupplyPower || this.CanDeviceSupplyPower(nearestPowerSupply, this.Device))
                {
                    powerSupplyingDevice = nearestPowerSupply.BelridorParent as DomainDeviceBase;
                }
            }

            return powerSupplyingDevice;
        }

        /// <summary>
        /// Validates the possible drag drop declaratively
        /// </summary>
        /// <param name="tLinkNodeAtTarget">tlinknode at the location where ddd occurres</param>
        /// <param name="tLinkAtTarget">tlink at the location where ddd occurres</param>
        /// <param name="rulesToValidate">rules to validate</param>
        public void ValidateDragDropAllowed(TLinkNode tLinkNodeAtTarget, TLink tLinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
        {
            // The command gets the rules and both drop targets, and Execute carries out the
            // validation.
            var darrgDropInLinkAssignmentCommand = new DragDropInLinkAssignmentCommand(this, tLinkNodeAtTarget, tLinkAtTarget, rulesToValidate);
            darrgDropInLinkAssignmentCommand.Execute();
        }

        private bool IsSortingRequired()
        {
            // Reads the field instead of the property, because this runs inside the ChildTLinks
            // getter and the property would call the getter again.
            return this.childTLinks != null && this.childTLinks.Count > 0 &&
                   this.childTLinks.All(tLinkModelView => tLinkModelView.ObjectType == ObjectType.PowerSupplyTLink);
        }

        /// <summary>
        /// Creates the tlink and tlinknode for the the already existing device when a new power supplying device is added on the power supply TLink
        /// </summary>
        /// <param name="effectedDevice">already existing device</param>
        internal void CreateTLinkNodeForAlreadyAssignedDevicesOnPowerSupplyTLink(DomainDeviceBase effectedDevice)
        {
            //re-created assigned tlink for device which are assigned before.
            if (GetTLinkNodeOfDevice(effectedDevice) == null)
            {
                PowerSupplyTLink powerSupplyTLink =
                    this.ObservableChildTLinks.First(
                        powerSupplyTlink =>
                            (powerSupplyTlink as PowerSupplyTLink).PowerSupplyOutput.Id ==
                            effectedDevice.PowerSupplyOutputAssignedTo.Id) as PowerSupplyTLink;

                int insertIndex = powerSupplyTLink.ObservableChildTLinkNodes.Count;
                powerSupplyTLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().
                    GetString(I18NStringKey.Message_30), insertIndex, effectedDevice);
            }
        }

        /// <summary>
        /// Determines if the current tlinknode exists under the given tlinknodesToTraverse tlinknode collection (recirsively in subtree).
        /// </summary>
        /// <param name="tLinkNodesToTraverse">tlinknode collection</param>
        /// <returns>True if node exists othersie false</returns>
        internal bool IsCurrentTLinkNodeExistsInTLinkNodeGroup(ReadOnlyCollection<TLinkNode> tLinkNodesToTraverse)
        {
            // Depth-first search of the given nodes and their nesting. Link nodes are searched
            // through their first branch. Supplying devices with more than one output are searched
            // through each power-supply TLink, while single-output supplies are not descended
            // into. The search stops at the first match.
            var isPresent = false;
            foreach (TLinkNode tLinkNodeToTraverse in tLinkNodesToTraverse)
            {
                if (tLinkNodeToTraverse == this)
                {
                    isPresent = true;
                    break;
                }
                else
                {
                    if (tLinkNodeToTraverse.TLinkNodeType == TLinkNodeType.Link)
                    {
                        isPresent =
                            this.IsCurrentTLinkNodeExistsInTLinkNodeGroup(
                                tLinkNodeToTraverse.ObservableChildTLinks[0].ObservableChildTLinkNodes);
                        if (isPresent)
                        {
                            break;
                        }
                    }
                    else if (tLinkNodeToTraverse.TLinkNodeType == TLinkNodeType.Device)
                    {
                        if (tLinkNodeToTraverse.Device.ModelInfo.PowerSupplyInfo != null &&
                            tLinkNodeToTraverse.Device.ObservablePowerSupplyOutputs.Count > 1)
                        {
                            foreach (PowerSupplyTLink psTlink in tLinkNodeToTraverse.ObservableChildTLinks)
                            {
                                isPresent = this.IsCurrentTLinkNodeExistsInTLinkNodeGroup(psTlink.ObservableChildTLinkNodes);
                                if (isPresent)
                                {
                                    break;
                                }
                            }

                            if (isPresent)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return isPresent;
        }

        /// <summary>
        /// For a Link node, adds up the draw of every power-drawing device in its branch, measured
        /// against the supplier's first output. An incompatible device or any supplying device
        /// stops the sum and sets the error code. Nested branches are summed recursively and share
        /// the same out error code. Device nodes return 0. Example: compatible devices drawing 1.5
        /// and 2.0 give 3.5.
        /// </summary>
        public double GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(DomainDeviceBase powerSupplyingDevice, out PowerRequiredByTTapErrorCode powerRequiredByTTapErrorCode)
        {
            var totalPowerRequirement = 0.0;
            powerRequiredByTTapErrorCode = PowerRequiredByTTapErrorCode.None;
            if (this.TLinkNodeType == TLinkNodeType.Link)
            {
                foreach (TLinkNode node in this.ObservableChildTLinks[0].ObservableChildTLinkNodes)
                {
                    if (node.TLinkNodeType == TLinkNodeType.Device && node.Device.ModelInfo.PowerSupplyInfo == null)
                    {
                        if (node.Device.IsDeviceCompatibleWithPowerSupply(powerSupplyingDevice))
                        {
                            totalPowerRequirement = totalPowerRequirement + node.Device.GetPowerDrawFromLink(powerSupplyingDevice.ObservablePowerSupplyOutputs.FirstOrDefault());
                        }
                        else
                        {
                            powerRequiredByTTapErrorCode = PowerRequiredByTTapErrorCode.InCompatibleDeviceInTTap;
                            break;
                        }
                    }
                    else if (node.TLinkNodeType == TLinkNodeType.Device && node.Device.ModelInfo.PowerSupplyInfo != null)
                    {
                        //indicate that we have a device with power supply info in ttap.
                        powerRequiredByTTapErrorCode = PowerRequiredByTTapErrorCode.PowerSupplyingDeviceInTTap;
                        break;
                    }
                    else if (node.TLinkNodeType == TLinkNodeType.Link)
                    {
                        PowerRequiredByTTapErrorCode nestedErrorCode;
                        var powerRequiredForThisTap = node.GetPowerRequiredByTTapAndVerifyIsCompatibleWithPowerSupplyingDevice(powerSupplyingDevice, out nestedErrorCode);
                        // The nested call returns a sum of draws and its own error code. The
                        // error code, or -1 and -2 as error markers, are compared here.
                        if (powerRequiredForThisTap == (-1) || nestedErrorCode == PowerRequiredByTTapErrorCode.PowerSupplyingDeviceInTTap)
                        {
                            powerRequiredByTTapErrorCode = PowerRequiredByTTapErrorCode.PowerSupplyingDeviceInTTap;
                            break;
                        }
                       
                        if (powerRequiredForThisTap == (-2) || nestedErrorCode == PowerRequiredByTTapErrorCode.InCompatibleDeviceInTTap)
                        {
                            powerRequiredByTTapErrorCode = PowerRequiredByTTapErrorCode.InCompatibleDeviceInTTap;
                            break;
                        }
                        else
                        {
                            totalPowerRequirement = totalPowerRequirement + powerRequiredForThisTap;
                        }
                    }
                }
            }
            return totalPowerRequirement;
        }

        /// <summary>
        /// Powers all the devices in the Ttap from the given power supply output.
        /// </summary>
        /// <param name="tLinkNodetoUnpower">Ttap whose devices need to be powered</param>
        /// <param name="powerSupplyOutput">power supply which is supplying power to Ttap</param>
        public void PowerAllDevicesInTTap(TLinkNode tLinkNodetoUnpower, PowerSupplyOutput powerSupplyOutput)
        {
            // Powers every drawing device in the branch of tLinkNodetoUnpower from the given
            // output. Each device is first released from its current output and then assigned,
            // without any capacity check. The walk stops at the first supplying device and
            // recurses into nested branches.
            if (tLinkNodetoUnpower.ObservableChildTLinks.Count > 0)
            {
                TLink tapTlink = tLinkNodetoUnpower.ObservableChildTLinks[0];

                if (tapTlink.ObservableChildTLinkNodes.Count > 0)
                {
                    // Iterates over a copy, so assignment changes that reach the branch do not
                    // break the loop.
                    foreach (TLinkNode tLinkNodeInTtap in tapTlink.ObservableChildTLinkNodes.ToList().AsReadOnly())
                    {
                        if (tLinkNodeInTtap.TLinkNodeType == TLinkNodeType.Device &&
                            tLinkNodeInTtap.Device.ModelInfo.PowerSupplyInfo == null)
                        {
                            if (tLinkNodeInTtap.Device.PowerSupplyOutputAssignedTo != null)
                            {
                                tLinkNodeInTtap.Device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(
                                    tLinkNodeInTtap.Device);
                            }
                            powerSupplyOutput.AssignPowerDrawnDevice(tLinkNodeInTtap.Device);
                        }
                        else if (tLinkNodeInTtap.TLinkNodeType == TLinkNodeType.Device &&
                                 tLinkNodeInTtap.Device.ModelInfo.PowerSupplyInfo != null)
                        {
                            break;
                        }
                        else if (tLinkNodeInTtap.TLinkNodeType == TLinkNodeType.Link)
                        {
                            this.PowerAllDevicesInTTap(tLinkNodeInTtap, powerSupplyOutput);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans one TLink from startIndex and gathers unpowered drawing devices while the local
        /// remainingPower still covers them. It stops at the first device that is incompatible,
        /// draws nothing or does not fit, at any supplying device, and at a device powered by a
        /// different supplier. Link nodes are appended to the caller's listOfTTaps for a later
        /// pass. Example: 10 remaining with draws of 4, 4 and 4 takes the first two and stops at
        /// the third.
        /// </summary>
        private List<TLinkNode> GetAllDevicesThatCanDrawPowerOnTLink(TLink tLinkToTraverse, int startIndex, DomainDeviceBase powerSupplyingDevice, List<TLinkNode> listOfTTaps, double remainingPower)
        {
            List<TLinkNode> devicesThatCanDrawPowerOnThisTLink = new List<TLinkNode>();

            // iterate throught the rest of the TLinkNodes. 
            for (int index = startIndex; index < tLinkToTraverse.ObservableChildTLinkNodes.Count; index++)
            {
                TLinkNode tLinkNode = tLinkToTraverse.ObservableChildTLinkNodes[index];

                //Check if the TLinkNode is a device and not a power supply
                if (tLinkNode.TLinkNodeType == TLinkNodeType.Device && tLinkNode.Device.ModelInfo.PowerSupplyInfo == null)
                {
                    //Check if the device is not getting power from any other device
                    if (tLinkNode.Device.PowerSupplyOutputAssignedTo == null)
                    {
                        //check if the device can drawpower and is compatible with the new power supplying device
                        double devicePowerDrawLimit = tLinkNode.Device.GetPowerDrawFromLink(powerSupplyingDevice.ObservablePowerSupplyOutputs.FirstOrDefault());
                        if (devicePowerDrawLimit > 0 && tLinkNode.Device.IsDeviceCompatibleWithPowerSupply(powerSupplyingDevice) && remainingPower >= devicePowerDrawLimit)
                        {
                            //add the tlinknode to the list
                            devicesThatCanDrawPowerOnThisTLink.Add(tLinkNode);
                            remainingPower -= devicePowerDrawLimit;
                        }
                        else
                        {
                            //no more devices are compatible or power is exhausted. So no need to go to the next iteration
                            break;
                        }
                    }
                    else
                    {
                        // the device is already drawing power from a device other than the new power supply, so break out here

                        //OR

                        //the device is getting power from the same processor, but not from the device that we are checking for.
                        //If the device is not ESN Module used in QS Shades then break because there is no reasion that a device after an shade is 
                        //getting power from the ESN module.
                        if (tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent == powerSupplyingDevice)
                        {
                            // A device already powered by this same supplier through an output
                            // that is not a device-specific plugin output is passed over. A device
                            // on the plugin output ends the scan.
                            if (this.IsDeviceNotGettingPowerformSpecificPluginPowerSupply(tLinkNode))
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }

                    }
                }
                else if (tLinkNode.TLinkNodeType == TLinkNodeType.Device && tLinkNode.Device.ModelInfo.PowerSupplyInfo != null)
                {
                    //if a power supply is found, then break out of the loop as we have to assign only 
                    //those devices that are beogw the power supply
                    break;
                }
                else if (tLinkNode.TLinkNodeType == TLinkNodeType.Link)
                {
                    //add the link to the ttap list
                    listOfTTaps.Add(tLinkNode);
                }

            }

            return devicesThatCanDrawPowerOnThisTLink;
        }

        /// <summary>
        ///     Gets all devices listed below the given device that is capable of drawing power from a power supply device
        /// </summary>
        /// <param name="tLinkToTravrse">The tLinkToTraverse.</param>
        /// <param name="startIndex">The startIndex.</param>
        /// <param name="powerSupplyDevice">The powerSupplyDevice.</param>
        /// <returns></returns>
        private List<TLinkNode> GetAllDevicesBelowPowerSupplyingDeviceWhichCanTakePower(TLink tLinkToTravrse, int startIndex, DomainDeviceBase powerSupplyDevice)
        {
            // Walks the main TLink first, then the tapped branches queued in listOfTap one at a
            // time. New taps found during the walk join the queue. After each tap the remaining
            // power is recalculated as the supplier's RemainingPowerSupply minus the total draw
            // gathered so far. The walk stops when the queue is empty or the power is used up.
            // Example: RemainingPowerSupply 10 with 6 gathered on the main TLink leaves 4 for the
            // first tap.
            List<TLinkNode> totalDevicesListThatCanDrawPower = new List<TLinkNode>();
            List<TLinkNode> listOfTap = new List<TLinkNode>();

            double remainingPower = powerSupplyDevice.RemainingPowerSupply;

            if (tLinkToTravrse != null)
            {
                //Get List of Devices from the tLinkToTraverse that can draw power from the power device
                totalDevicesListThatCanDrawPower.AddRange(this.GetAllDevicesThatCanDrawPowerOnTLink(tLinkToTravrse, startIndex, powerSupplyDevice, listOfTap, remainingPower));

                remainingPower -= totalDevicesListThatCanDrawPower.Sum(tLinkNode => tLinkNode.Device.GetPowerDrawFromLink(powerSupplyDevice.ObservablePowerSupplyOutputs.FirstOrDefault()));

                while (listOfTap.Count > 0 && remainingPower > 0)
                {
                    // Each queued tap is walked through its first child TLink from index 0.
                    TLink tappedTLinkToTraverse = listOfTap.First().ChildTLinks.First();

                    totalDevicesListThatCanDrawPower.AddRange(this.GetAllDevicesThatCanDrawPowerOnTLink(tappedTLinkToTraverse, 0, powerSupplyDevice, listOfTap, remainingPower));

                    //if the childlinks have been traversed for all the tapped TLinkNodes, then remove the tapped TLinkNode
                    listOfTap.Remove(listOfTap.First());

                    //calculte the remaining power in the power supply
                    remainingPower = powerSupplyDevice.RemainingPowerSupply - totalDevicesListThatCanDrawPower.Sum(tLinkNode => tLinkNode.Device.GetPowerDrawFromLink(powerSupplyDevice.ObservablePowerSupplyOutputs.FirstOrDefault()));
                }
            }

            return totalDevicesListThatCanDrawPower;
        }

        /// <summary>
        /// True when the device is powered by an output that is not a device-specific plugin
        /// output.
        /// </summary>
        private bool IsDeviceNotGettingPowerformSpecificPluginPowerSupply(TLinkNode tLinkNode)
        {
            return tLinkNode.Device.PowerSupplyOutputAssignedTo != null &&
                   !tLinkNode.Device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput;
        }

        /// <summary>
        /// Un-powers the tlink node
        /// </summary>
        public void UnpowerTLinkNode()
        {
            // Acts only for a Device node that an output powers. When that output belongs to a
            // LightingSupplemental enclosure device, the node is released, moved to just after
            // that device's node in its TLink, and the method returns. Otherwise the device is
            // released and the supplier's visible node on the root link unpowers whatever it can
            // no longer reach.
            if (this.TLinkNodeType == TLinkNodeType.Device)
            {
                PowerSupplyOutput powerSupplyOutput = this.Device.PowerSupplyOutputAssignedTo;
                if (powerSupplyOutput != null)
                {
                    //QS-IO use case
                    //The esn module directly connected to processor may try to connect to the ReseachBox that is haning from other esn module.
                    //Need to do this in this situation, so that esn is powered by then processor and all devices reacheable powered from the
                    //2 nearest powersupply nodes.
                    DomainDeviceBase processorForEsn = powerSupplyOutput.BelridorParent as DomainDeviceBase;
                    if (processorForEsn != null && processorForEsn.ModelInfo.EnclosureDeviceInfo != null && processorForEsn.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LightingSupplemental)
                    {
                        //Disconnect ReseachBox
                        this.Device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(this.Device);
                        // If no node is found for the supplier, only the unassignment above takes
                        // effect and the node stays where it is.
                        TLinkNode tLinkNodeForProcessor = TLinkNode.GetTLinkNodeOfDevice(processorForEsn);
                        if (tLinkNodeForProcessor != null)
                        {
                            //Move the ReseachBox under the Processor TLinkNode
                            (tLinkNodeForProcessor.BelridorParent as TLink).MoveTLinkNodeToDaisyChain(
                                this, (tLinkNodeForProcessor.BelridorParent as TLink),
                                tLinkNodeForProcessor.SortOrder + 1, true,true);
                            return;
                        }
                    }
                    else
                    {
                        // The root link is captured before the device is released, and it picks
                        // which of the supplier's nodes is used.
                        Link rootLink = GetAncestorObject(ObjectType.Link) as Link;
                        powerSupplyOutput.UnassignPowerDrawnDevice(this.Device);
                        PowerAssignmentManager.UnpowerAllNotReachableDevicesFromPowerSupply(processorForEsn.GetVisibleTLinkNodeForDevice(rootLink));
                    }
                }
            }
        }

        /// <summary>
        /// Powers the tlink node
        /// </summary>
        public void PowerAllDevicesFromPowerSupplyingDevice()
        {
            // Runs only on a supplying Device node. It gathers drawing devices from the next
            // sibling onward, including tapped branches, and assigns them in that order.
            if (this.TLinkNodeType == TLinkNodeType.Device &&
                this.Device.ModelInfo.PowerSupplyInfo != null)
            {
                List<TLinkNode> devicesThatCanDrawPower =
                this.GetAllDevicesBelowPowerSupplyingDeviceWhichCanTakePower((this.BelridorParent as TLink), this.SortOrder + 1, this.Device);
                this.DrawPowerForDevices(devicesThatCanDrawPower);
            }
        }

        /// <summary>
        /// Assigns power to the given nodes in order. A non-processor with one output always uses
        /// that output. A processor uses the output tied to the owner link node of the device's
        /// link, found through its master link node or else its first power-supply link
        /// association. A device with several outputs tries them from the lowest OutputNumber up.
        /// The first device that cannot be powered ends the loop, so later devices stay unpowered.
        /// </summary>
        public void DrawPowerForDevices(List<TLinkNode> powerDrawingDevices)
        {
            foreach (TLinkNode deviceTLinkNode in powerDrawingDevices)
            {
                PowerSupplyOutput powerSupplyOutput = null;

                if (this.Device.ObservablePowerSupplyOutputs.Count == 1 && this.Device.IsProcessor == false)
                {
                    powerSupplyOutput = this.Device.ObservablePowerSupplyOutputs.First();
                }
                else if (this.Device.IsProcessor)
                {
                    // A processor with a single output also takes this branch, because the first
                    // condition excludes processors.
                    powerSupplyOutput = ((deviceTLinkNode.Device.LinkNodeToCommunicationsMasterDevice != null)
                        ? deviceTLinkNode.Device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo
                        : deviceTLinkNode.Device.ObservablePowerSupplyLinkAssociations[0].LinkAssignedTo).GetOwnerLinkNode().AssociatedPowerSupplyOutput;
                }
                else if (this.Device.ObservablePowerSupplyOutputs.Count > 1)
                {
                    // If process has more than one output, start from smaller numbered output and try assign.
                    foreach (PowerSupplyOutput powerSupplyOutputOfDevice in
                        this.Device.ObservablePowerSupplyOutputs.OrderBy(
                            powerSupplyOutputOfDevice => powerSupplyOutputOfDevice.OutputNumber))
                    {
                        if (CanDeviceSupplyPower(powerSupplyOutputOfDevice, deviceTLinkNode.Device) &&
                            powerSupplyOutputOfDevice.IsRemainingPowerAvailableForDevice(deviceTLinkNode.Device))
                        {
                            powerSupplyOutput = powerSupplyOutputOfDevice;
                            break;
                        }
                    }
                }


                if (powerSupplyOutput != null && CanDeviceSupplyPower(powerSupplyOutput, deviceTLinkNode.Device) &&
                    powerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceTLinkNode.Device) &&
                    powerSupplyOutput.CanAssignPowerDrawnDevice(deviceTLinkNode.Device))
                {
                    powerSupplyOutput.AssignPowerDrawnDevice(deviceTLinkNode.Device);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns power supply idea
        /// </summary>
        /// <param name="powerDrawnDeviceToSupplyPower">power drawn device</param>
        /// <returns>power supply output</returns>
        public PowerSupplyOutput GetNearestPowerSupplyOutputFromCurrentNode(DomainDeviceBase powerDrawnDeviceToSupplyPower = null)
        {
            // Finds the nearest supply node and continues only if this node is within that
            // supply's downward reach. Among its outputs, one is accepted directly when it sits on
            // this node's own PowerSupplyTLink, or when it has no PowerSupplyTLink and either
            // shares a link with this node or already powers this device. Any other output is
            // accepted when it can serve the given device, or, failing that, this node's own
            // device.
            TLinkNode powerSupplyingTLinkNode = PowerAssignmentManager.GetNearestPowerSupplyNodeFromCurrentNode(this);
            if (powerSupplyingTLinkNode != null && PowerAssignmentManager.GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(powerSupplyingTLinkNode, SearchDirection.Downward).Contains(this))
            {
                return PowerAssignmentManager.GetPowerSupplyOutputs(powerSupplyingTLinkNode).
                    FirstOrDefault(powerOutput =>
                    {
                        PowerSupplyTLink psTLink = powerOutput.GetPowerSupplyTLink();
                        DomainObjectBase currentNodePowerSupplyTLink =
                            GetAncestorObject(ObjectType.PowerSupplyTLink);
                        if (psTLink == null || psTLink != currentNodePowerSupplyTLink)
                        {
                            if (psTLink != null ||
                                (!(powerOutput.BelridorParent as DomainDeviceBase).GetLinksAssignedTo().Intersect(
                                    this.GetLinksAssignedTo()).Any()
                                && !powerOutput.ObservableAssignedPowerDrawnDevices.Contains(this.Device)))
                            {
                                if (powerDrawnDeviceToSupplyPower == null ||
                                    !this.CanDeviceSupplyPower(powerOutput, powerDrawnDeviceToSupplyPower) ||
                                    !powerOutput.IsRemainingPowerAvailableForDevice(powerDrawnDeviceToSupplyPower))
                                {
                                    return this.Device != null &&
                                           this.CanDeviceSupplyPower(powerOutput, this.Device) &&
                                           powerOutput.IsRemainingPowerAvailableForDevice(this.Device);
                                }
                            }
                        }
                        return true;

                    }
                    );
            }
            return null;

        }

        /// <summary>
        /// Powers the TLinkNode
        /// </summary>
        public void PowerTLinkNode()
        {
            // Finds the nearest supplier that can power this node, skipping QS shade supplies.
            // Devices are gathered from this node's own sort order, so this node is included, and
            // they are assigned through the supplier's first node found.
            DomainDeviceBase powerSupplyingDevice = this.GetPowerSupplyNearestToCurrentNodeAndCanSupplyPower();
            if (powerSupplyingDevice != null && !powerSupplyingDevice.IsQSShadePowerSupply)
            {
                List<TLinkNode> devicesThatCanDrawPower =
                this.GetAllDevicesBelowPowerSupplyingDeviceWhichCanTakePower(
                    (this.BelridorParent as TLink), this.SortOrder, powerSupplyingDevice);
                GetTLinkNodeOfDevice(powerSupplyingDevice).DrawPowerForDevices(devicesThatCanDrawPower);
            }
        }

        /// <summary>
        /// Only Link nodes can have a cross-sheet connection. That is the case when the branch's
        /// first device is on a different sheet from this node, or when any node in the branch has
        /// one, checked recursively. Device nodes always return false.
        /// </summary>
        public bool HasCrossSheetConnection()
        {
            //If the device at parent TLinkNode is in different cross sheet sheet 
            //or any of its child has a different crosssheet connection
            bool hasCrossSheetConnection = false;
            if (this.tLinkNodeType == TLinkNodeType.Link && this.ObservableChildTLinks.Count > 0 && this.ObservableChildTLinks[0].ObservableChildTLinkNodes.Count > 0)
            {
                if ((this.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device != null && this.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device.DefaultParentFloor != this.DefaultParentFloor) ||
                    this.ObservableChildTLinks[0].ObservableChildTLinkNodes.Any(item => item.HasCrossSheetConnection()))
                {
                    hasCrossSheetConnection = true;
                }
            }

            return hasCrossSheetConnection;
        }

        /// <summary>
        /// Shade nodes are ignored throughout. If this is the last device node on its TLink, the
        /// graphicals of every later node are deleted. If it is the first, the graphicals of every
        /// earlier node are deleted. Nodes themselves stay. When this is the only device, only the
        /// later nodes are affected because of the else-if. Cross-sheet partners of the first
        /// device in each affected branch are collected so their reference notes can be refreshed.
        /// </summary>
        internal void DeleteTTapsForDeviceTLinkNode()
        {
            var referenceTextRefreshRequiredFor = new List<GraphicalDomainObjectBase>();
            List<TLinkNode> tLinkNodesToDelete = new List<TLinkNode>();
            var link = this.BelridorParent as TLink;

            if (link.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null) == this)
            {
                //If the tlinknode is last device
                //then delete the intermediate
                tLinkNodesToDelete.AddRange(
                link.ChildTLinkNodesWithoutShades.Where(
                    node => node.SortOrder > this.SortOrder));
            }
            else if (link.ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null) == this)
            {
                //If the tlinknode is first device
                //then delete the prefixed Tlinknodes
                tLinkNodesToDelete.AddRange(
                link.ChildTLinkNodesWithoutShades.Where(
                    node => node.SortOrder < this.SortOrder));
            }


            tLinkNodesToDelete.ForEach(node =>
            {
                foreach (GraphicalDomainObjectBase gdo in node.AssignedGraphicalObjectReadOnlyCollection.ToList())
                {
                    gdo.Delete();
                }
                // DIN-rail nodes are skipped when collecting references, because their first child
                // TLink holds the group's own devices.
                if (node.ChildTLinks.Count > 0 && !node.IsDinRailTlinkNode)
                {
                    TLinkNode tLinkNodeForTtapDevice =
                        node.ChildTLinks[0].ChildTLinkNodesWithoutShades.FirstOrDefault(
                            tLinkNode => tLinkNode.GetAssociatedDevice() != null);
                    if (tLinkNodeForTtapDevice != null)
                    {
                        if (tLinkNodeForTtapDevice.GetAssociatedDevice().DefaultAssignedGraphicalObject != null)
                        {
                            referenceTextRefreshRequiredFor.AddRange(
                            tLinkNodeForTtapDevice.GetAssociatedDevice()
                                        .DefaultAssignedGraphicalObject.GetCrossSheetConnectedGraphicalObjects());
                        }
                    }
                }
            });
            // Update Reference text
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(referenceTextRefreshRequiredFor);
        }

        /// <summary>
        /// Rebuilds the T-tap symbols after this device and after the previous device, then
        /// refreshes the reference notes for both in one call.
        /// </summary>
        internal void UpdateNeighbourTTaps()
        {
            var referenceTextRefreshRequiredFor = new List<GraphicalDomainObjectBase>();
            referenceTextRefreshRequiredFor.AddRange(UpdateTTapsAfterDevice());
            TLinkNode previousDeviceNode = this.GetPreviousDeviceNode();
            if (previousDeviceNode != null)
            {
                referenceTextRefreshRequiredFor.AddRange(previousDeviceNode.UpdateTTapsAfterDevice());
            }
            // Update Reference text
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(referenceTextRefreshRequiredFor);
        }

        /// <summary>
        /// For each non-device sibling between this device and the next one, a T-tap symbol is kept
        /// or created on this device's sheet, and on the next device's sheet when that differs, and
        /// the symbols on any other sheet are deleted. New symbols get SinglePointData, and their
        /// cross-sheet partners are returned for a note refresh. Example: device on sheet A, next
        /// on B, tap with symbols on A and C: A is kept, B created, C deleted. With no next device
        /// the trailing symbols are removed.
        /// </summary>
        private List<GraphicalDomainObjectBase> UpdateTTapsAfterDevice()
        {
            List<GraphicalDomainObjectBase> referenceTextRefreshRequiredFor = new List<GraphicalDomainObjectBase>();
            if (this.Device != null)
            {
                var link = this.BelridorParent as TLink;

                TLinkNode nextDeviceNode = this.GetNextDeviceNode();

                if (nextDeviceNode != null)
                {
                    foreach (TLinkNode tLinkNode in link.ChildTLinkNodesWithoutShades)
                    {
                        if (tLinkNode.SortOrder > this.SortOrder)
                        {
                            if (tLinkNode.GetAssociatedDevice() != null)
                            {
                                // The first later node with an associated device is the next
                                // device, which ends the run of T-taps.
                                break;
                            }

                            List<GraphicalDomainObjectBase> ttapsAssigned = new List<GraphicalDomainObjectBase>();

                            if (this.Device.DefaultAssignedGraphicalObject != null)
                            {
                                //Get the gtlink for this sheet or create if does not exist.
                                GraphicalDomainObjectBase currentDeviceSheetGdo =
                                    tLinkNode.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(
                                        gdo =>
                                            gdo.DefaultParentFloor ==
                                            this.Device.DefaultAssignedGraphicalObject.DefaultParentFloor);
                                if (currentDeviceSheetGdo == null)
                                {
                                    //not existing. Create one.
                                    currentDeviceSheetGdo =
                                    this.Device.DefaultAssignedGraphicalObject.DefaultParentFloor.AddNewChildInternal(
                                        GraphicalItemType.TLinkNode, tLinkNode) as GraphicalDomainObjectBase;
                                    currentDeviceSheetGdo.SetPropertyInternal("DrawingData", new SinglePointData());

                                    //update all reference refresh required for this.
                                    referenceTextRefreshRequiredFor.AddRange(
                                        currentDeviceSheetGdo.GetCrossSheetConnectedGraphicalObjects());
                                }
                                ttapsAssigned.Add(currentDeviceSheetGdo);
                            }

                            //DefaultAssignedGraphicalTLinkNode could be null
                            if (nextDeviceNode.GetAssociatedDevice().DefaultAssignedGraphicalObject != null &&
                                this.Device.DefaultParentFloor !=
                                nextDeviceNode.GetAssociatedDevice().DefaultAssignedGraphicalObject.DefaultParentFloor)
                            {
                                //Get the gtlink for this sheet or create if does not exist.
                                GraphicalDomainObjectBase nextDeviceSheetGdo =
                                    tLinkNode.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(
                                        gdo =>
                                            gdo.DefaultParentFloor ==
                                            nextDeviceNode.GetAssociatedDevice().DefaultAssignedGraphicalObject.
                                                DefaultParentFloor);
                                if (nextDeviceSheetGdo == null)
                                {
                                    //not existing. Create one.
                                    nextDeviceSheetGdo =
                                    nextDeviceNode.GetAssociatedDevice().DefaultAssignedGraphicalObject.
                                        DefaultParentFloor.AddNewChildInternal(GraphicalItemType.TLinkNode,
                                            tLinkNode) as GraphicalDomainObjectBase;
                                    nextDeviceSheetGdo.SetPropertyInternal("DrawingData", new SinglePointData());
                                    //update all reference refresh required for this.
                                    referenceTextRefreshRequiredFor.AddRange(
                                        nextDeviceSheetGdo.GetCrossSheetConnectedGraphicalObjects());
                                }
                                ttapsAssigned.Add(nextDeviceSheetGdo);
                            }

                            //Remove  the t-taps on other sheets which does not belong to current/last two sheets.

                            //Get list of TTap's that needs to be deleted. i.e other than the ones assigned above
                            List<GraphicalDomainObjectBase> ttapsList =
                                tLinkNode.AssignedGraphicalObjectReadOnlyCollection.Except(ttapsAssigned).ToList();
                            // Any symbol not kept or created above is deleted, whatever sheet it
                            // is on.
                            foreach (GraphicalDomainObjectBase gdo in ttapsList)
                            {
                                gdo.Delete();
                            }
                        }
                    }

                }
                else
                {
                    //remove the ttaps from all the graphicals.
                    DeleteTTapsForDeviceTLinkNode();
                }
            }
            return referenceTextRefreshRequiredFor;
        }

        /// <summary>
        /// Gets the tlinknode previous to current on the link
        /// </summary>
        /// <returns></returns>
        public TLinkNode GetPreviousTLinkNodeOnLink()
        {
            // Returns the last node enumerated from the shade-free list with a lower sort order
            // than this one, whether or not it has a device, or null.
            TLinkNode previousNode = null;
            var link = this.BelridorParent as TLink;
            foreach (TLinkNode tLinkNode in link.ChildTLinkNodesWithoutShades)
            {
                if (tLinkNode.SortOrder < this.SortOrder)
                {
                    previousNode = tLinkNode;
                }
            }
            return previousNode;
        }

        /// <summary>
        /// Gets the tlinknode previous to current on the link
        /// </summary>
        /// <returns></returns>
        public TLinkNode GetPreviousDeviceNode()
        {
            var link = this.BelridorParent as TLink;
            // Nearest earlier node with an associated device, so DIN-rail Link nodes count. Shades
            // are excluded.
            return link.ChildTLinkNodesWithoutShades.LastOrDefault(item => item.SortOrder < this.SortOrder && item.GetAssociatedDevice() != null);
        }

        /// <summary>
        /// Gets the ttap preceeding a device node
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TLinkNode> GetTTapNodesBeforeCurrent()
        {
            // Returns the nodes without a device lying strictly between the previous device and
            // this one. Example: device at 1, taps at 2 and 3, this at 4 returns 2 and 3. With no
            // previous device the list is empty, even if taps come before this node.
            var ttaps = new List<TLinkNode>();

            var link = (this.BelridorParent as TLink);
            var prevDeviceNode = this.GetPreviousDeviceNode();
            if (prevDeviceNode != null)
            {
                ttaps.AddRange(link.ChildTLinkNodesWithoutShades.Where(
                    item => item.SortOrder < this.SortOrder && item.SortOrder > prevDeviceNode.SortOrder && item.GetAssociatedDevice() == null));
            }
            return ttaps;
        }

        /// <summary>
        /// Gets the tlinknode next to current on the link
        /// </summary>
        /// <returns></returns>
        public TLinkNode GetNextDeviceNode()
        {
            var link = (this.BelridorParent as TLink);
            // Nearest later node with an associated device, excluding shades, or null.
            return link.ChildTLinkNodesWithoutShades.FirstOrDefault(item => item.SortOrder > this.SortOrder && item.GetAssociatedDevice() != null);
        }

        /// <summary>
        /// Gets the list of current Ttap's on the link i.e t-taps between the current and next device node.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<TLinkNode> GetTTapNodesAfterCurrent()
        {
            // Returns the nodes without a device lying strictly between this one and the next
            // device. With no next device the list is empty.
            var ttaps = new List<TLinkNode>();

            var link = (this.BelridorParent as TLink);
            var nextDeviceNode = this.GetNextDeviceNode();
            if (nextDeviceNode != null)
            {
                ttaps.AddRange(link.ChildTLinkNodesWithoutShades.Where(
                    item => item.SortOrder > this.SortOrder && item.SortOrder < nextDeviceNode.SortOrder && item.GetAssociatedDevice() == null));
            }


            return ttaps;
        }

        /// <summary>
        /// Gets all the TLinkNodes of the current device group including the current node.
        /// </summary>
        /// <returns></returns>
        public List<TLinkNode> GetAllTLinkNodesOfParentDeviceGroup()
        {
            // Siblings whose associated device has the same parent as this node's device,
            // including this node. Nodes without an associated device are left out.
            var device = this.GetAssociatedDevice();
            var tLinkNodes =
                ((TLink) this.BelridorParent).GetChildTLinkNodes().Where(
                    tLN => tLN.GetAssociatedDevice()!=null && tLN.GetAssociatedDevice().BelridorParent.Equals(device.BelridorParent)).ToList();
            return tLinkNodes;
        }

        /// <summary>
        /// Returns the GraphicalTlinkNode assigned on the given sheet.
        /// </summary>
        /// <param name="sheet">The sheet for which GraphicalTlinkNode needs to be fetched.</param>
        /// <returns>Returns the GraphicalTlinkNodes for a sheet else returns an empty list.</returns>
        public List<GraphicalDomainObjectBase> GetAssignedGraphicalObject(GraphicalSheet sheet)
        {
            // A null sheet returns every assigned graphical. Otherwise only those whose sheet is
            // the given one are returned. Each call builds a new list.
            List<GraphicalDomainObjectBase> graphicalTLinkNodeCollection = new List<GraphicalDomainObjectBase>();
            if (sheet == null)
            {
                graphicalTLinkNodeCollection.AddRange(this.AssignedGraphicalObjectReadOnlyCollection);
            }
            else if (this.AssignedGraphicalObjectReadOnlyCollection.Count >= 1)
            {
                graphicalTLinkNodeCollection.AddRange(
                this.AssignedGraphicalObjectReadOnlyCollection.Where(
                    gdo =>
                        gdo.DefaultParentFloor == sheet));
            }

            return graphicalTLinkNodeCollection;
        }


        public override List<Belridor.Gulliver.DomainObjects.DatabaseIntegrity.DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Integrity checking and repair are handed to the shared association resolver, and its
            // list of issues is returned.
            List<Belridor.Gulliver.DomainObjects.DatabaseIntegrity.DatabaseIntegrityIssueDetail> Issues = Belridor.Gulliver.DomainObjects.DatabaseIntegrity.DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
            return Issues;
        }

        
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            return AssignedGraphicalObjectReadOnlyCollection;
        }
        /// <summary>
        /// A node is connected to exactly one thing, its Link ancestor.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo()
        {
            return new List<IConnection>{ GetAncestorObject(ObjectType.Link) as IConnection };
        }

        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            // The typed overload returns an empty list for every connection type.
            return new List<IConnection>();
        }

        /// <summary>
        /// Link is the only connection type offered.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes { get { return new List<ConnectionType>{ConnectionType.Link}; } }

        /// <summary>
        /// Null when there is no device or the device does not implement IConnectableOwner.
        /// </summary>
        public IConnectableOwner ConnectableOwner => Device as IConnectableOwner;

        /// <summary>
        /// No connection type allows more than one connection.
        /// </summary>
        public bool CanAllowMultipleConnections(ConnectionType connectionType)
        {
            return false;
        }
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }

        /// <summary>
        /// Nodes cannot be connected on the canvas.
        /// </summary>
        public bool CanConnectOnCanvas => false;

        /// <summary>
        /// Always a single-entry list holding the Link ancestor.
        /// GetNearestPowerSupplyOutputFromCurrentNode intersects it with a supplier's links.
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            List<Link> links = new List<Link>();
            links.Add(GetAncestorObject(ObjectType.Link) as Link);
            return links;
        }
    }
}
