/*
 * Decides whether an add, paste or zone-type command would leave auto-assigned devices, smart
 * lamps or shade switch legs without room on a link. ValidateRule maps each command type to an
 * object type, model info and parent Area. It then asks the project's auto-link assignment manager
 * which processor a single new object would go to, gets the connection handler for it, and fails
 * when that handler cannot connect the model on a link. Pastes of areas, ganged stations,
 * enclosures, shade groups or multi-selections go instead to CanAutoAssignDevices. That method
 * counts how many objects would land on each link and compares those counts with each link's free
 * addresses. Instances come only from the static Create factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The business rule validates whether devices can be Auto assigned based on product type
    /// </summary>
    internal class CanAutoAssignDeviceOnLink : PreValidationBusinessRuleBase
    {
        // to prevent other instances than the one created by factory

        private CanAutoAssignDeviceOnLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code that this rule's failures carry; every instance made through
            // Create gets it here.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CAN_AUTO_ASSIGN_DEVICE_ERROR;
        }

        /// <summary>
        /// factory method for this instance
        /// </summary>
        /// <returns></returns>
        public static CanAutoAssignDeviceOnLink Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Create takes the domain object type first, while the base constructor receives the
            // command type first, so callers pass arguments in Create's order.
            return new CanAutoAssignDeviceOnLink(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates command and its target based on auto assignment algorithm for respective business rule
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The rule passes unless a handler is found and refuses the model. For commands the
            // switch does not recognise, objType stays ObjectTypeEnd and modelInfo stays null, and
            // those values still reach the handler lookup below.
            bool retValue = true;
            ObjectType objType = ObjectType.ObjectTypeEnd;
            ModelInfo modelInfo = null;
            Area parent = null;
            // Each case fills in only what its command knows. A case that leaves parent null gets
            // it from the target after the switch, and the paste cases may return early with the
            // multi-object count.
            switch (command)
            {
                case AddNewSmartLampCommand:
                    objType = ObjectType.SmartLamp;
                    break;
                // The graphical smart lamp command supplies its own parent Area, so the target's
                // Area is not used.
                case AddNewGraphicalSmartLampCommand smartLampGraphicalCommand:
                    objType = ObjectType.SmartLamp;
                    parent = smartLampGraphicalCommand.ParentArea;
                    break;
                case AddNewGraphicalControlStationCommand controlStationGraphicalCommand:
                    objType = ObjectType.ControlStation;
                    modelInfo = controlStationGraphicalCommand.ModelInfo;
                    // ParentObject is cast straight to Area, so this command must carry an Area
                    // parent.
                    parent = (Area)controlStationGraphicalCommand.ParentObject;
                    break;
                case AddNewGraphicalObjectAndAssociatedDomainObjectCommand addNewGraphicalObjectCommand:
                    objType = addNewGraphicalObjectCommand.ChildObjectType;
                    parent = (Area)addNewGraphicalObjectCommand.ParentObject;
                    // Adding an Area carries no device model, so modelInfo stays null for it.
                    if (objType != ObjectType.Area)
                    {
                        modelInfo = addNewGraphicalObjectCommand.ModelInfo;
                    }
                    break;
                case AddNewGraphicalShadeSwitchLegCommand addNewGraphicalGraphicalShadeSwitchCommand:
                    objType = ObjectType.ShadeSwitchLeg;
                    // The second command parameter is expected to be ShadeParameters. Its own
                    // ShadeType wins unless it is NONE, in which case the type of its shade
                    // fixture is used.
                    ShadeParameters shadeParameters = addNewGraphicalGraphicalShadeSwitchCommand.CommandParameters[1] as ShadeParameters;
                    ShadeType shadeType = shadeParameters.ShadeType != ShadeType.NONE ? shadeParameters.ShadeType : shadeParameters.ShadeFixture.ShadeType;
                    // Model info is looked up for that shade type together with the first
                    // communication type the calculator lists for it. FirstOrDefault yields the
                    // enum default when the list is empty.
                    modelInfo = ModelInfoController.GetController().GetShadeModelInfo(shadeType, Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeType).FirstOrDefault());
                    parent = addNewGraphicalGraphicalShadeSwitchCommand.AssociatedDOParent;
                    break;
                case ChangeZoneTypeCommand changeZoneCommand:
                    // Only a load type that supports smart lamps is checked as a smart lamp. Any
                    // other load type leaves objType at ObjectTypeEnd with no model info.
                    if (changeZoneCommand.LoadTypeToSet.SupportsSmartLamp())
                        objType = ObjectType.SmartLamp;
                    break;
                case AddNewAreaChildCommand addChildCommand:
                    objType = addChildCommand.ChildObjectType;
                    modelInfo = addChildCommand.ModelInfo;
                    break;
                case AddNewControlStationChildCommand addNewControlStationChildCommand:
                    // A command that overrides automatic link assignment passes immediately,
                    // without any processor or link lookup.
                    if (addNewControlStationChildCommand.OverrideAutoLinkAssignment)
                        return retValue;
                    // The child object type arrives in the second command parameter as an
                    // ObjectType value.
                    objType = (ObjectType)addNewControlStationChildCommand.CommandParameters[1];
                    modelInfo = addNewControlStationChildCommand.ModelInfo;
                    break;
                case PasteCommand pasteCommand:
                    // The paste source is tested against each type. Single control station or
                    // enclosure devices fall through to the one-object check with their own model
                    // info, while containers return the result of counting all their contents.
                    Area sourceArea = pasteCommand.Source as Area;
                    ControlStation sourceGangedStation = pasteCommand.Source as ControlStation;
                    ControlStationDevice sourceCSDevice = pasteCommand.Source as ControlStationDevice;
                    ShadeGroup sourceShadeGroup = pasteCommand.Source as ShadeGroup;
                    Enclosure sourceEnclosure = pasteCommand.Source as Enclosure;
                    EnclosureDevice sourceEnclosureDevice = pasteCommand.Source as EnclosureDevice;
                    if (sourceCSDevice != null)
                    {
                        objType = ObjectType.ControlStationDevice;
                        modelInfo = sourceCSDevice.ModelInfo;
                    }
                    if (sourceEnclosureDevice != null)
                    {
                        objType = ObjectType.EnclosureProcessor;
                        modelInfo = sourceEnclosureDevice.ModelInfo;
                    }
                    // An enclosure or a ganged control station checks only its devices; an area
                    // adds its smart lamps and shade switch legs too.
                    if (sourceEnclosure != null)
                        return CanAutoAssignDevices(sourceEnclosure.ObservableEnclosureDevices, null, null);

                    if (sourceGangedStation != null)
                        return CanAutoAssignDevices(sourceGangedStation.ObservableControlStationDevices, null, null);

                    if (sourceArea != null)
                        return CanAutoAssignDevices(sourceArea.GetAllDevices(), sourceArea.GetAllSmartLamps(), sourceArea.GetAllShadeSwitchlegs());

                    // For a shade group, the switch legs behind its assigned zones are checked,
                    // with no devices or lamps.
                    if (sourceShadeGroup != null)
                        return CanAutoAssignDevices(null, null, sourceShadeGroup.GetAssignedZones().Select(zones => zones.AssociatedShadeSwitchLeg));
                    // A paste source of any other type leaves objType at ObjectTypeEnd and reaches
                    // the one-object check.
                    break;
                case PasteAllCommand pasteAllCommand:
                    // Gathers the contents of every object in every paste parameter into three
                    // lists, so they are counted together against shared link capacity. Graphical
                    // objects of other types are skipped.
                    var devices = new List<DomainDeviceBase>();
                    var smartSmartLamps = new List<SmartLampBase>();
                    var shades = new List<SwitchLeg>();
                    foreach (PasteGraphicalObjectParameter gObj in pasteAllCommand.PasteParameters.SelectMany(param => param.ObjectsToPaste))
                    {
                        GraphicalObjectBase sourceObj = gObj.GraphicalObjectToPaste;
                        switch (sourceObj)
                        {
                            case GraphicalControlStation gangedStation:
                                devices.AddRange(gangedStation.AssociatedDomainObject.ObservableControlStationDevices);
                                continue;
                            case GraphicalEnclosure gangedEnclosure:
                                devices.AddRange(gangedEnclosure.AssociatedDomainObject.ObservableEnclosureDevices);
                                continue;
                            case GraphicalSmartLamp gSmartLamp:
                                smartSmartLamps.Add(gSmartLamp.AssociatedDomainObject);
                                continue;
                            case GraphicalShadeSwitchLeg sl:
                                shades.Add(sl.AssociatedDomainObject);
                                continue;
                        }
                    }

                    // If nothing relevant was pasted, the one-object check below runs instead,
                    // with ObjectTypeEnd and null model info.
                    if (devices.Any() || smartSmartLamps.Any() || shades.Any())
                        return CanAutoAssignDevices(devices, smartSmartLamps, shades);

                    break;
                case AddNewShadeGroupToAreaCommand:
                    objType = ObjectType.ShadeGroup;
                    // The shade type for a new group comes from the second command parameter. Its
                    // model info pairs it with the first listed communication type, as for shade
                    // switch legs.
                    ShadeType shadeGroupType = (ShadeType)(command as AddNewShadeGroupToAreaCommand).CommandParameters[1];
                    modelInfo = ModelInfoController.GetController().GetShadeModelInfo(shadeGroupType, Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeGroupType).FirstOrDefault());
                    break;
                case AddNewShadeCommand shadeCommand:
                    objType = ObjectType.ShadeSwitchLeg;
                    ShadeCommunicationType shadeCommunicationType = shadeCommand.ShadeCommunicationType;
                    // NONE means the command picked no communication type, so the first one valid
                    // for the shade type is used.
                    if (shadeCommunicationType == ShadeCommunicationType.None)
                    {
                        shadeCommunicationType = Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeCommand.ShadeType).FirstOrDefault();
                    }
                    modelInfo = ModelInfoController.GetController().GetShadeModelInfo(shadeCommand.ShadeType, shadeCommunicationType);
                    break;
                case AddNewShadeSwitchLegToAreaCommand addNewShadeSwitchLegToAreaCommand:
                    objType = ObjectType.ShadeSwitchLeg;
                    modelInfo = ModelInfoController.GetController().GetShadeModelInfo(addNewShadeSwitchLegToAreaCommand.ShadeType, addNewShadeSwitchLegToAreaCommand.ShadeCommunicationType);
                    break;
                default:
                    break;
            }

            // Commands without their own parent use the target when it is an Area, otherwise its
            // nearest Area ancestor. The cast to DomainObjectBase requires every non-Area target
            // to be one.
            if (parent == null)
                parent = target is Area ? (Area)target : (Area)(target as DomainObjectBase).GetAncestorObject(ObjectType.Area);

            // Asks for the processor a single new object (count 1) would be auto-assigned to, then
            // for the connection handler for this object type on that processor.
            IAutoLinkConnectiontHandler handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(objType, Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(parent, objType, modelInfo, 1));

            // No handler means no auto assignment applies, so the rule passes. Only a handler that
            // reports it cannot connect this model on a link fails the rule.
            if (handler != null && !handler.CanConnectOnLink(modelInfo))
            {
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// This method handles auto assignment verification for multiple devices
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="smartLamps"></param>
        /// <param name="shades"></param>
        /// <returns></returns>
        private static bool CanAutoAssignDevices(IEnumerable<DomainDeviceBase> devices, IEnumerable<SmartLampBase> smartLamps, IEnumerable<SwitchLeg> shades)
        {
            // Tallies, per link, how many of the given objects auto assignment would place there;
            // each object counts toward the first compatible link its handler returns. Any counted
            // object whose handler finds no compatible link fails the whole check. Example: four
            // pasted devices that all resolve to a link with three free addresses give a tally of
            // 4 against 3, so the result is false; with four free addresses it passes. Any
            // argument may be null to skip that group.
            bool retValue = true;
            // Keyed by Link, so objects from different groups or handlers that resolve to the same
            // link share one tally.
            Dictionary<Link, int> linkList = new Dictionary<Link, int>();
            
            // Calculate sum of devices to be assigned on each link
            if (devices != null)
            {
                // Processors, devices without model info and models with no link nodes are left
                // out of the tally.
                foreach (var device in devices.Where(d => d.ModelInfo != null && !d.IsProcessor && d.ModelInfo.LinkNodeInfoList.Any()))
                {
                    var parent = (Area)device.GetAncestorObject(ObjectType.Area);
                    // The count passed is the size of the whole devices sequence, including items
                    // the filter skipped.
                    var processor = Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(parent, device.ObjectType, device.ModelInfo, devices.Count());
                    var handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(device.ObjectType, processor);

                    // A device with no handler is not counted and does not fail the check.
                    if (handler != null)
                    {
                        Link link = handler.GetCompatibleLinks(device.ModelInfo).FirstOrDefault();
                        if (link == null)
                        {
                            retValue = false;
                            break;
                        }

                        if (linkList.ContainsKey(link))
                        {
                                linkList[link]++;
                        }
                        else
                        {
                            linkList.Add(link, 1);
                        }
                    }
                }
            }

            // Smart lamps, and later shades, are examined only while no earlier group has failed.
            if (retValue == true && smartLamps != null)
            {

                foreach (var lamps in smartLamps)
                {
                    var parent = (Area)lamps.BelridorParent;
                    // Smart lamps pass null model info and the full lamp count when locating their
                    // processor.
                    var processor = Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(parent, ObjectType.SmartLamp, null, smartLamps.Count());
                    var handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, processor);
                    // Only a DeviceAutoLinkConnectionHandler can list links for smart lamps. A
                    // non-null handler of any other type sets the result to false, and it stays
                    // false while the loop goes on; a null handler just skips the lamp.
                    var devHandler = handler as DeviceAutoLinkConnectionHandler;
                    if (devHandler != null)
                    {
                        Link linkdev = devHandler.GetCompatibleLinksForSmartLamp().FirstOrDefault();
                        if (linkdev == null)
                        {
                            retValue = false;
                            break;
                        }

                        if (linkList.ContainsKey(linkdev))
                        {
                            linkList[linkdev]++;
                        }
                        else
                        {
                            linkList.Add(linkdev, 1);
                        }
                    }
                    else if (handler != null)
                    {
                        retValue = false;
                    }
                }
            }

            if (retValue == true && shades != null)
            {
                // Only switch legs whose first assigned fixture has a model with link nodes are
                // counted, and AssignedFixture must hold a ShadeFixture at index 0. Shades are
                // resolved as ObjectType.ShadeGroup using that fixture's model info.
                foreach (var shadeLeg in shades.Where(s => ((ShadeFixture)s.AssignedFixture[0]).GetModelInfo().LinkNodeInfoList.Any()))
                {
                    var parent = (Area)shadeLeg.BelridorParent;
                    // shadeCount is the size of the whole shades sequence, not only the legs that
                    // passed the filter.
                    var shadeCount = shades.Count();
                    var processor = Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(parent, ObjectType.ShadeGroup, ((ShadeFixture)shadeLeg.AssignedFixture[0]).GetModelInfo(), shadeCount);
                    var handler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.ShadeGroup, processor);

                    if (handler != null)
                    {
                        Link linkdev = handler.GetCompatibleLinks(((ShadeFixture)shadeLeg.AssignedFixture[0]).GetModelInfo()).FirstOrDefault();
                        if (linkdev == null)
                        {
                            retValue = false;
                            break;
                        }

                        if (linkList.ContainsKey(linkdev))
                        {
                            linkList[linkdev]++;
                        }
                        else
                        {
                            linkList.Add(linkdev, 1);
                        }
                    }
                }
            }

            // Passes only when every link has at least as many free addresses as its tally. A link
            // whose tally equals its free count still passes.
            if (retValue)
            {
                retValue = !linkList.Any(link => link.Key.GetNumberOfFreeAddressesOnLink() < link.Value);
            }
            return retValue;
        }
    }
}
