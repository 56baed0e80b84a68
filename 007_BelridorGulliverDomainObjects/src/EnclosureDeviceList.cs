/*
 * Keeps the list of devices mounted in one enclosure. Fetch fills it with four kinds of children
 * in a fixed order: plain enclosure devices, processors, third-party devices and connect bridges.
 * Each kind comes from the cache when the cache has it, and from a stored procedure otherwise,
 * while list-changed events on the owner are suppressed. The AddNew and InsertNew overloads build
 * the right subtype through CreateEnclosureDevice, add it, and then let an auto-assignment handler
 * connect it on a link. Every add or insert passes through InsertItem, which links the device to
 * the panel's link and updates its address on that link, then revalidates items in the areas it
 * left and entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
/// <summary>
/// This class implements collection of Enclosure Device's which extends DomainObjectListBase class
/// </summary>
///  DomainObjectListBase is a base class for all DomainObject's list
/// Enclosure acts as its owner's
/// Enclosure Devices acts as its items
/// All common implementation for handling DomainObjects added to this list are defined in the  base class.
/// Any implementation which needs to be done specific to  Enclosure Devices are defined in this subclass.
internal class EnclosureDeviceList : DomainObjectListBase<EnclosureDevice, Enclosure>
{
#region Constructor

/// <summary>
/// The base name for default item names is read from the localized string table once, when the list
/// is built.
/// </summary>
public EnclosureDeviceList(Enclosure parent, string listName) : base(parent, listName)
{
DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EnclosureDeviceDefaultName, null);
}

#endregion

#region Public Methods

public override void Fetch()
{
// The owning enclosure is fetched by its id before its children are loaded into this list.
uint enclosureId = OwnerOfTheList.Id;
Enclosure.Fetch(enclosureId);

FetchEnclosureDeviceList(enclosureId);
}

/// <summary>
/// Runs four passes in a fixed order, so the list always holds plain devices first, then
/// processors, third-party devices and connect bridges.
/// </summary>
private void FetchEnclosureDeviceList(uint parentEnclosureId)
{
// InsertItem reads this flag and skips area validation while it is set, so the bulk load does not
// revalidate once per device. The flag is cleared again at the end of this method.
OwnerOfTheList.SuppressListChangedEvent = true;

CacheGetAllChildrenResult cachedEnclosureDeviceResult = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.EnclosureDevice);

// Any status other than AllObjectsNotLoaded means the cache already knows this enclosure's devices, so
// the database is not queried.
if (cachedEnclosureDeviceResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
{
CreateListFromMemory(cachedEnclosureDeviceResult, new[] { ObjectType.EnclosureDevice }, true);
}
else if (!OwnerOfTheList.IsNew)
{
using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EnclosureDevicesInEnclosure"))
{
provider.Add("@EnclosureID", parentEnclosureId);
IBelridorDataReader dataReader = provider.ExecuteReader();

while (dataReader.Read())
{
// The cache-first factory returns the cached instance for a row that is already loaded, so the
// list shares objects with the cache instead of duplicating them.
EnclosureDevice enclosureDevice = EnclosureDevice.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
base.Add(enclosureDevice);
}                        
}
}

// The same result variable is reused for the processor pass, which follows the same
// cache-or-database pattern.
cachedEnclosureDeviceResult = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.Processor);

if (cachedEnclosureDeviceResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
{
// When the cache reports processors but gives a null id collection, this pass adds nothing.
if (cachedEnclosureDeviceResult.ChildIdCollection != null)
{
List<Processor> processorInEnclosures = new List<Processor>();
foreach (uint processorId in cachedEnclosureDeviceResult.ChildIdCollection)
{
IDomainObject domainObject = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Get(ObjectType.Processor, processorId);
// Deleted objects are dropped here, so they never reach the list.
if (!domainObject.IsDeleted) { processorInEnclosures.Add((Processor)domainObject); }
}
// OrderBy is stable, so processors with equal SortOrder keep the cache's id order. For example,
// SortOrder values 2, 1, 1 are added in the order 1, 1, 2.
IEnumerable<Processor> sortedItems = processorInEnclosures.OrderBy(obj => obj.SortOrder);
foreach (Processor processor in sortedItems)
{
base.Add(processor);
}                    
}
}
else if (!OwnerOfTheList.IsNew)
{
using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProcessorsInEnclosure"))
{
provider.Add("@EnclosureID", parentEnclosureId);
IBelridorDataReader dataReader = provider.ExecuteReader();

while (dataReader.Read())
{
Processor processor = Processor.CreateNewProcessorIfNotInCacheElseReturnCachedVersion(dataReader);
base.Add(processor);
}                       
}
}

// Third-party devices are filtered and sorted in the same way. Their database branch runs whenever
// the cache lacks them, whether or not the owner is new.
cachedEnclosureDeviceResult = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.ThirdPartyDevice);

if (cachedEnclosureDeviceResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
{
if (cachedEnclosureDeviceResult.ChildIdCollection != null)
{
List<ThirdPartyDevice> thirdPartyDeviceInEnclosures = new List<ThirdPartyDevice>();
foreach (uint thirdPartyDeviceId in cachedEnclosureDeviceResult.ChildIdCollection)
{
IDomainObject domainObject = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Get(ObjectType.ThirdPartyDevice, thirdPartyDeviceId);
if (!domainObject.IsDeleted) { thirdPartyDeviceInEnclosures.Add((ThirdPartyDevice)domainObject); }
}
IEnumerable<ThirdPartyDevice> sortedItems = thirdPartyDeviceInEnclosures.OrderBy(obj => obj.SortOrder);
foreach (ThirdPartyDevice thirdPartyDevice in sortedItems)
{
base.Add(thirdPartyDevice);
}                      
}
}
else
{
using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TPDInEnclosure"))
{
provider.Add("@EnclosureID", parentEnclosureId);
IBelridorDataReader dataReader = provider.ExecuteReader();

while (dataReader.Read())
{
ThirdPartyDevice thirdPartyDevice = ThirdPartyDevice.CreateNewThirdPartyDeviceIfNotInCacheElseReturnCachedVersion(dataReader);
base.Add(thirdPartyDevice);
}                      
}
}

// Connect bridges follow the same pattern, and their database branch also does not check IsNew.
cachedEnclosureDeviceResult = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.BelridorConnectBridge);

if (cachedEnclosureDeviceResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
{
if (cachedEnclosureDeviceResult.ChildIdCollection != null)
{
List<BelridorConnectBridge> belridorConnectBridgesInEnclosures = new List<BelridorConnectBridge>();
foreach (uint belridorConnectBridgeId in cachedEnclosureDeviceResult.ChildIdCollection)
{
IDomainObject domainObject = Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Get(ObjectType.BelridorConnectBridge, belridorConnectBridgeId);
if (!domainObject.IsDeleted) { belridorConnectBridgesInEnclosures.Add((BelridorConnectBridge)domainObject); }
}
IEnumerable<BelridorConnectBridge> sortedItems = belridorConnectBridgesInEnclosures.OrderBy(obj => obj.SortOrder);
foreach (BelridorConnectBridge belridorConnectBridge in sortedItems)
{
base.Add(belridorConnectBridge);
}                      
}
}
else
{
using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_BelridorConnectBridgesInEnclosure"))
{
provider.Add("@EnclosureID", parentEnclosureId);
IBelridorDataReader dataReader = provider.ExecuteReader();

while (dataReader.Read())
{
BelridorConnectBridge belridorConnectBridge = BelridorConnectBridge.CreateNewBelridorConnectBridgeIfNotInCacheElseReturnCachedVersion(dataReader);

base.Add(belridorConnectBridge);
}                      
}
}                                        

// From here on, inserts run the full area validation in InsertItem again.
OwnerOfTheList.SuppressListChangedEvent = false;
}

/// <summary>
/// A null or empty contained name leads to a generated default name. Any other name is used exactly
/// as given, through the named overload.
/// </summary>
internal EnclosureDevice AddNew(ContainedModelInfo containedModelInfo)
{
string name = containedModelInfo.Name;

if (string.IsNullOrEmpty(name))
{
return AddNew(containedModelInfo.HeldModelInfo, containedModelInfo.Position);
}

return AddNew(name, containedModelInfo.HeldModelInfo, containedModelInfo.Position);
}

/// <summary>
/// Creates the device under a default name and adds it, applies the follow-up step for its kind,
/// and then auto-connects it on a link.
/// </summary>
public EnclosureDevice AddNew(ModelInfo modelInfo, uint position)
{
EnclosureDevice enclosureDevice = CreateEnclosureDevice(GetNextDefaultName(modelInfo), modelInfo, position, OwnerOfTheList);
base.Add(enclosureDevice);

// For a TVM kit, the parent enclosure, when it is one, runs
// UpdateLoadInterfaceAndRemoveIncompatibleLoads after the device has been added.
if (enclosureDevice.IsTVMKit)
{
Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;
enclosure?.UpdateLoadInterfaceAndRemoveIncompatibleLoads(0, true);
}
else if (enclosureDevice is BelridorConnectBridge)
{
BelridorConnectBridge belridorConnectBridge = enclosureDevice as BelridorConnectBridge;

var projectDomainObjectBase = Project.Fetch();
// The bridge goes to the first processor system of the project's first domain. It is assigned only
// when it is not already assigned to that system, so no second assignment is made.
ProcessorSystem processorSystem = projectDomainObjectBase.GetDomains()[0].GetChildProcessorSystems()[0];
if (belridorConnectBridge.ProcessorSystemAssignedTo != processorSystem)
{
processorSystem.AssignConnectBridge(belridorConnectBridge);
}
}


// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
enclosureDevice.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
enclosureDevice.ObjectType,
modelInfo,
1));

// The handler is chosen by object type and by the processor auto-assigned for the enclosure's
// parent, which the explicit cast requires to be an Area. A null handler leaves the device
// unconnected.
handler?.ConnectOnLink(enclosureDevice);

return enclosureDevice;
}

/// <summary>
/// The model's own default name is used only when it is non-empty, the model has enclosure device
/// info, and its device type supports default names. Otherwise the list's generic base name is
/// used. Both paths pass 3 to the naming helper.
/// </summary>
private string GetNextDefaultName(ModelInfo modelInfo)
{
int enclosureDeviceIndex = 3;
string children;
if (!string.IsNullOrEmpty(modelInfo.DefaultName) && modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDefaultNameSupported())
{
children = GetNextObjectName(modelInfo.DefaultName, enclosureDeviceIndex);
}
else
{
children = GetNextObjectName(enclosureDeviceIndex);
}
return children;
}

/// <summary>
/// The child is added before it is renamed, so GetUniqueName sees the child itself in the list and
/// must exclude it. The cast throws if the child is not an EnclosureDevice.
/// </summary>
public void AddChildWithUniqueName(DomainObjectBase child)
{
base.Add((EnclosureDevice)child);
child.Name = GetUniqueName(child);

// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
child.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
child.ObjectType,
(child as EnclosureDevice).ModelInfo,
1));

handler?.ConnectOnLink((ProjectDomainObjectBase)child);
}

/// <summary>
/// Works like AddChildWithUniqueName, but inserts at the given index instead of appending.
/// </summary>
public void InsertChildWithUniqueName(int index, DomainObjectBase child)
{
base.Insert(index, (EnclosureDevice)child);
child.Name = GetUniqueName(child);

// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
child.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
child.ObjectType,
(child as EnclosureDevice).ModelInfo,
1));

handler?.ConnectOnLink((ProjectDomainObjectBase)child);
}

/// <summary>
/// Always uses the generic default name and skips the TVM kit and bridge steps that AddNew
/// performs.
/// </summary>
public EnclosureDevice InsertNew(int index, ModelInfo modelInfo, uint position)
{
int enclosureDeviceIndex = 3;
EnclosureDevice enclosureDevice = CreateEnclosureDevice(GetNextObjectName(enclosureDeviceIndex), modelInfo, position, OwnerOfTheList);
base.Insert(index, enclosureDevice);

// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
enclosureDevice.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
enclosureDevice.ObjectType,
modelInfo,
1));

handler?.ConnectOnLink(enclosureDevice);

return enclosureDevice;
}

/// <summary>
/// Every Add and Insert on this list ends up here. A null item is ignored, and nothing is inserted.
/// </summary>
protected override void InsertItem(int index, EnclosureDevice item)
{
if (item == null)
{
return;
}

// Membership is captured before insertion, to tell a newly added device from one that is already
// in the list.
bool exist = Contains(item);

DomainObjectBase belridorParent = item.BelridorParent;
// The old parent and area are recorded first, because the before and after values are compared
// once base insertion has run.
Area areaBefore = (Area)item.GetAncestorObject(ObjectType.Area);

base.InsertItem(index, item);

Area areaAfter = (Area)item.GetAncestorObject(ObjectType.Area);
AreaItemType[] itemsToValidate = null;
if (!OwnerOfTheList.SuppressListChangedEvent)
{
itemsToValidate = areaBefore.GetAreaItemToValidateForEnclosureDevice(item).Distinct().ToArray();
}
// A device that is new to the list is linked to the panel's link. If it came from a different
// parent, its address is also refreshed. A device already in the list only has its address
// refreshed.
if (!exist)
{
LinkEnclosureDeviceOnLinkNode(item);
if (belridorParent != null && belridorParent != item.BelridorParent)
{
UpdateAddresssOnLinkOnLinkNode(item);
}
}
else
{
UpdateAddresssOnLinkOnLinkNode(item);
}

// When the device changed area, the area it left is revalidated using the items gathered before
// insertion.
if (areaBefore.Id != areaAfter.Id)
{
areaBefore.ValidateAreaItems(false, itemsToValidate);
}

if (!OwnerOfTheList.SuppressListChangedEvent)
{
itemsToValidate = areaAfter.GetAreaItemToValidateForEnclosureDevice(item).Distinct().ToArray();

// The area the device entered is revalidated, along with its button groups, but only outside a
// suppressed bulk load.
areaAfter.ValidateAreaItems(true, itemsToValidate);
item.ValidateAreaFunctionForButtonGroups(true, item.ObservableButtonGroups);
}
}
/// <summary>
/// Only delegates to the base class, so removal adds no behavior of its own.
/// </summary>
protected override void OnItemRemoved(EnclosureDevice item, bool suppressListchangedEvent)
{
base.OnItemRemoved(item, suppressListchangedEvent);
}

/// <summary>
/// Acts only inside a modular panel. The device to link to is chosen as follows: when the enclosure
/// reports the legacy-panel interface flag, the first interface-module device; otherwise, the first
/// device of either of the two device types checked. The device being linked can match itself,
/// because it is already in the list.
/// </summary>
private void LinkEnclosureDeviceOnLinkNode(EnclosureDevice enclosureDeviceToBeLinked)
{
if (enclosureDeviceToBeLinked != null)
{
Enclosure? enclosure = enclosureDeviceToBeLinked.BelridorParent as Enclosure;

if (enclosure != null && enclosure.IsModularPanel)
{
EnclosureDevice? enclosureDeviceLinkingTo = null;

if (enclosure.ContainsQSInterfaceForLegacyPanel)
{
enclosureDeviceLinkingTo = this.FirstOrDefault(t => t.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSInterfaceModule);
}
else
{
enclosureDeviceLinkingTo = this.FirstOrDefault(t => t.ModelInfo.EnclosureDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.Oblania || t.ModelInfo.EnclosureDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.QS);
}


if (enclosureDeviceLinkingTo != null)
{
LinkNode? linkNodeToBeLinked = enclosureDeviceToBeLinked.ChildLinkNodes
.FirstOrDefault(t => t.LinkNodeInfo.IsLinkOwner == false);

if (linkNodeToBeLinked != null)
{
LinkNode? linkNodeLinkedTo = enclosureDeviceLinkingTo.ChildLinkNodes
.FirstOrDefault(t => t.LinkNodeInfo.IsLinkOwner == true);

// The device's first non-owner link node joins the link of the target's first owner node, at the
// device's Position. This happens only when the link types are compatible and the node is not
// already on that link.
if (linkNodeLinkedTo != null && linkNodeToBeLinked.IsCompatibleWithLinkType(linkNodeLinkedTo.LinkType) && linkNodeToBeLinked.LinkAssignedTo != linkNodeLinkedTo.LinkAssignedTo)
{
linkNodeLinkedTo.LinkAssignedTo.AssignLinkNode(linkNodeToBeLinked, enclosureDeviceToBeLinked.Position);
}

}
}

}
}
}

/// <summary>
/// Inside a modular panel that holds a device of one of the three checked types, the device's first
/// non-owner link node takes the device's Position as its address. For example, Position 4 gives
/// AddressOnLink 4. A node with no link is left unchanged.
/// </summary>
private void UpdateAddresssOnLinkOnLinkNode(EnclosureDevice enclosureDeviceLinked)
{
if (enclosureDeviceLinked != null)
{
Enclosure? enclosure = enclosureDeviceLinked.BelridorParent as Enclosure;

if (enclosure != null && enclosure.IsModularPanel)
{
EnclosureDevice? enclosureDeviceLinkedTo = this.FirstOrDefault(device => device.ModelInfo.EnclosureDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.Oblania || device.ModelInfo.EnclosureDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.QS || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSInterfaceModule);
if (enclosureDeviceLinkedTo != null)
{
LinkNode? linkNode = enclosureDeviceLinked.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == false);

if (linkNode != null && linkNode.LinkAssignedTo != null)
{
linkNode.AddressOnLink = enclosureDeviceLinked.Position;
}
}
}
}
}

private uint GetColorInfoFromUserPreferences()
{
// Reads the device color from the "Aesthetic" preferences and converts it to uint. A null value
// converts to 0, and text that is not numeric or is out of range makes Convert throw.
return Convert.ToUInt32(Singleton<PreferenceManager>.Instance.GetPreferenceValue("Aesthetic", "DeviceColor"));
}

/// <summary>
/// Uses the caller's name exactly as given and skips the TVM kit and bridge steps. Like the other
/// add paths, it then auto-connects the device on a link.
/// </summary>
public EnclosureDevice AddNew(string name, ModelInfo modelInfo, uint position)
{
EnclosureDevice enclosureDevice = CreateEnclosureDevice(name, modelInfo, position, OwnerOfTheList);
base.Add(enclosureDevice);

// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
enclosureDevice.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
enclosureDevice.ObjectType,
modelInfo,
1));

handler?.ConnectOnLink(enclosureDevice);
return enclosureDevice;
}

/// <summary>
/// Works like the named AddNew, but inserts at the given index.
/// </summary>
public EnclosureDevice InsertNew(int index, string name, ModelInfo modelInfo, uint position)
{
EnclosureDevice enclosureDevice = CreateEnclosureDevice(name, modelInfo, position, OwnerOfTheList);
base.Insert(index, enclosureDevice);

// Call Auto Assignment handler to make connections
IAutoLinkConnectiontHandler? handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(
enclosureDevice.ObjectType,
Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(
(Area)OwnerOfTheList.BelridorParent,
enclosureDevice.ObjectType,
modelInfo,
1));

handler?.ConnectOnLink(enclosureDevice);
return enclosureDevice;
}

/// <summary>
/// The subtype is chosen in a fixed order. Processor info is checked first, so EnclosureDeviceInfo
/// is never read for processor models. Third-party devices and connect bridges are created without
/// a position.
/// </summary>
private static EnclosureDevice CreateEnclosureDevice(string name, ModelInfo modelInfo, uint position, Enclosure belridorParent)
{
if (modelInfo.ProcessorInfo != null)
{
return Processor.CreateProcessor(name, modelInfo, position, belridorParent);
}
else if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsThirdPartyDevice())
{
return ThirdPartyDevice.CreateThirdPartyDevice(name, modelInfo, belridorParent);
}
else if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.BelridorConnectBridge)
{
return BelridorConnectBridge.CreateBelridorConnectBridge(name, modelInfo, belridorParent);
}
else
{
EnclosureDevice enclosureDevice = EnclosureDevice.Create(name, modelInfo, position, belridorParent);

// The DPM harness takes priority: it is added when the enclosure supports it and has it, and the
// device supports it. Otherwise the module harness is considered. At most one of the two options
// is added.
if (belridorParent.IsDPMWireHarnessSupported && belridorParent.HasDPMWireHarness
&& enclosureDevice.DoesSupportAvailableOption(Belridor.Gulliver.InfoObjects.ModelInfo.AvailableOptionalModelType.DPMWireHarness))
{
// By default adding DPM Wire Harness for a Prebuilt Wire Harness enclosure.
enclosureDevice.AddNewAvailableOption(enclosureDevice.GetAvailableOptionModelInfo(Belridor.Gulliver.InfoObjects.ModelInfo.AvailableOptionalModelType.DPMWireHarness));
}
else if (belridorParent.HasModuleWireHarness && enclosureDevice.DoesSupportAvailableOption(Belridor.Gulliver.InfoObjects.ModelInfo.AvailableOptionalModelType.ModuleWireHarness))
{
enclosureDevice.AddNewAvailableOption(enclosureDevice.GetAvailableOptionModelInfo(Belridor.Gulliver.InfoObjects.ModelInfo.AvailableOptionalModelType.ModuleWireHarness));
}

return enclosureDevice;
}
}

/// <summary>
/// The item keeps its name unless some other, non-equal device in the list has exactly the same
/// name. string.Equals is ordinal and case-sensitive, so "Module" and "module" do not count as
/// duplicates.
/// </summary>
private string GetUniqueName(DomainObjectBase item)
{
string name = item.Name;
if (this.Any(device => device.Name.Equals(item.Name) && !device.Equals(item)))
{
name = GenerateNextObjectNameInList(item.Name);
}
return name;
}
#endregion
}
}
