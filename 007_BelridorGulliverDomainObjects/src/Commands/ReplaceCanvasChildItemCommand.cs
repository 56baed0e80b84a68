/*
 * Replaces one device with a device built from another template, and moves its links and settings
 * to the new device. The replacement is either a new shape on a floor-plan sheet, when shape data
 * is given, or a new domain child of the same area. ExecuteDo first reads the old device's
 * connection information from the ReplaceDeviceContext singleton. It then creates the replacement
 * with business-rule validation suspended, reconnects and splits links through the
 * ConnectionStrategyUtility singleton, deletes the old object, and reapplies the captured
 * information. The read-only properties expose the old and new objects, the split links and
 * whether reapplying failed, for reading after execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class ReplaceCanvasChildItemCommand : CommandBase
    {
        /// <summary>
        /// Placement for the new shape; when null, ExecuteDo adds a plain domain child to the area
        /// instead of a graphical item.
        /// </summary>
        private IShapeData shapeData;
        private DeviceTemplateReadOnly template;
        /// <summary>
        /// Set only by the graphical constructor, after the chained constructor has stored the
        /// resolved domain object; null when the command was built from a domain object alone.
        /// </summary>
        private GraphicalObjectBase graphicalObj;
        private ProjectDomainObjectBase domainObj;

        /// <summary>
        /// True when the replace context reported failure while reapplying the captured device and
        /// connection information to the replacement.
        /// </summary>
        private bool showErrorMessage;
        /// <summary>
        /// Links split off the old object just before it is deleted, handed to the replace context
        /// so it can restore connections on the replacement.
        /// </summary>
        private List<Link> newLinks;
        private GraphicalDomainObjectBase newGraphicalDO;
        private ProjectDomainObjectBase newDomainObject;
        internal ProjectDomainObjectBase ParentObject => GetParentArea();
        internal DeviceTemplateReadOnly Template => template;

        /// <summary>
        /// Template of the device being replaced, taken from the graphical shape when there is one.
        /// Otherwise it comes from the enclosure, the first device of the control station, or the
        /// sensor, and it is null for any other object type.
        /// </summary>
        internal DeviceTemplateReadOnly TemplateToBeReplaced
        {
            get
            {
                if (graphicalObj != null)
                {
                    return (graphicalObj as IGraphicalDomainObject).GetAssociatedTemplate().FirstOrDefault() as DeviceTemplateReadOnly;
                }
                else
                {
                    if (domainObj is Enclosure)
                    {
                        return (domainObj as Enclosure).AssociatedTemplate;
                    }
                    if (domainObj is ControlStation)
                    {
                        // A control station must hold at least one device here, since First throws
                        // on an empty sequence.
                        return (domainObj as ControlStation).GetControlStationDevices().First().AssociatedTemplate;
                    }
                    if (domainObj is SensorBase)
                    {
                        return (domainObj as SensorBase).AssociatedTemplate;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same type checks as TemplateToBeReplaced, but returning model info; the shape is first
        /// resolved to its domain object so both construction paths share one set of checks.
        /// </summary>
        internal InfoObjects.ModelInfo.ModelInfo ModelInfoToBeReplaced
        {
            get
            {
                ProjectDomainObjectBase projectDomainObject = null;
                if (graphicalObj != null)
                {
                    projectDomainObject = (graphicalObj as IGraphicalDomainObject).GetAssociatedDomainObject();
                }
                else
                {
                    projectDomainObject = domainObj;
                }
                if (projectDomainObject is Enclosure)
                {
                    return (projectDomainObject as Enclosure).ModelInfo;
                }
                if (projectDomainObject is ControlStation)
                {
                    return (projectDomainObject as ControlStation).GetControlStationDevices().First().ModelInfo;
                }
                if (projectDomainObject is SensorBase)
                {
                    return (projectDomainObject as SensorBase).ModelInfo;
                }
                return null;
            }
        }

        internal ProjectDomainObjectBase DomainObjectToBeReplaced => domainObj;
        internal bool ShowErrorMessage => showErrorMessage;
        internal List<Link> NewLinks => newLinks;
        internal GraphicalDomainObjectBase NewGraphicalDO => newGraphicalDO;
        internal ProjectDomainObjectBase NewDomainObject => newDomainObject;

        /// <summary>
        /// The shape must implement IGraphicalDomainObject, because the as-cast gives null
        /// otherwise and the chained call then throws before the body runs.
        /// </summary>
        public ReplaceCanvasChildItemCommand(GraphicalSheet parent, IShapeData shapeData, GraphicalObjectBase graphicalObj, DeviceTemplateReadOnly template) : 
            this(parent, shapeData, (graphicalObj as IGraphicalDomainObject).GetAssociatedDomainObject(), template)
        {
            this.graphicalObj = graphicalObj;
        }

        public ReplaceCanvasChildItemCommand(GraphicalSheet parent, IShapeData shapeData, ProjectDomainObjectBase domainObj, DeviceTemplateReadOnly template) : base(parent)
        {
            this.shapeData = shapeData;
            this.template = template;
            this.domainObj = domainObj;
        }

        protected override void ExecuteDo()
        {
            var target = (GraphicalSheet)Target;
            var parent = GetParentArea();
            // Captured before the replacement exists and before the old object is deleted, because
            // both of those steps change the old device's links and settings.
            var deviceConnectionInfo = Belridor.Gulliver.CoreInfrastructure.Singleton<ReplaceDeviceContext>.Instance.GetDeviceAndConnectionInformation(domainObj);     
            // Validation is suspended only while the new object is created; the block closes
            // before links are moved and the old object is deleted.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                if (shapeData != null)
                {
                    // A template with control-station device info yields a graphical control
                    // station whose devices get default loads. Receptacle handling then needs the
                    // old shape, and it is skipped when the command was built from a domain object
                    // only.
                    if (template.ModelInfo.ControlStationDeviceInfo != null)
                    {
                        newGraphicalDO = target.AddNewGraphicalControlStation(template, shapeData, parent);
                        AssignDefaultLoads(newGraphicalDO);
                        var sourceGDO = graphicalObj as IGraphicalDomainObject;
                        var targetGDO = newGraphicalDO as IGraphicalDomainObject;
                        HandleReceptacleDeviceCases(sourceGDO, targetGDO);
                    }
                    else
                    {

                        newGraphicalDO = target.AddNewGraphicalDeviceAndAssociatedDomainObject(shapeData, parent, template);
                    }

                    // Both shape branches end with the domain object behind the new shape, so the
                    // link and settings steps below work the same way for every path.
                    newDomainObject = (newGraphicalDO as IGraphicalDomainObject).GetAssociatedDomainObject();
                }
                else
                {
                    // Without shape data the replacement is added under the old object's parent,
                    // which must be an Area because the direct cast throws otherwise.
                    var parentDO = (Area)domainObj.BelridorParent;
                    // The new object type follows the new template's graphical item type, so a
                    // sensor can be replaced by an enclosure, for example. Any other item type
                    // keeps the old object's type.
                    switch (DomainUtilityFunctions.GetGraphicalItemType(template.ModelInfo))
                    {
                        case GraphicalItemType.ControlStation:
                            newDomainObject = parentDO.AddNewChildInternal(ObjectType.ControlStation, template);
                            break;
                        case GraphicalItemType.Enclosure:
                            newDomainObject = parentDO.AddNewChildInternal(ObjectType.Enclosure, template);
                            break;
                        case GraphicalItemType.Sensor:
                            newDomainObject = parentDO.AddNewChildInternal(ObjectType.Sensor, template);
                            break;
                        default:
                            newDomainObject = parentDO.AddNewChildInternal(domainObj.ObjectType, template);
                            break;
                    }
                }
            }
            var connectionStrategyUtility = Belridor.Gulliver.CoreInfrastructure.Singleton<ConnectionStrategyUtility>.Instance;
            // Order matters: links move to the new object first, then the old object's remaining
            // links are split and kept, and only then is the old object deleted.
            connectionStrategyUtility.ReConnectLinksFor(newDomainObject, domainObj);
            newLinks = connectionStrategyUtility.SplitLinksFor(domainObj).ToList();
            domainObj.Delete(true);
            var replaceDeviceContextInstance = Belridor.Gulliver.CoreInfrastructure.Singleton<ReplaceDeviceContext>.Instance;
            // ShowErrorMessage is the inverse of the success flag returned by the replace context.
            showErrorMessage = !(replaceDeviceContextInstance.SetDeviceInfoAndConnectionAfterReplace(newDomainObject, deviceConnectionInfo, newLinks));
        }

        /// <summary>
        /// Only control stations get default loads, one call for each contained device; other
        /// shapes are left as created.
        /// </summary>
        private void AssignDefaultLoads(GraphicalDomainObjectBase newGraphicalDO)
        {
            if (newGraphicalDO is GraphicalControlStation gCS)
            {
                foreach (var item in gCS.AssociatedDomainObject.ObservableControlStationDevices)
                {
                    item.AssignDefaultLoads();
                }
            }
        }

        /// <summary>
        /// Runs only when the product supports receptacles with loads and the old shape is a
        /// receptacle control station. If the new template allows receptacles in a circuit and all
        /// new fixture assignments can merge, the old switch leg merges the new one's load.
        /// Otherwise, when the new device is also a receptacle, the new switch leg takes the old
        /// feed. If the old zone's switch legs hold exactly one receptacle device in total, the new
        /// switch leg is also assigned to that zone.
        /// </summary>
        private void HandleReceptacleDeviceCases(IGraphicalDomainObject sourceGDO, IGraphicalDomainObject targetGDO)
        {
            if (GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported() && 
                sourceGDO != null && 
                targetGDO != null && 
                IsReceptacle(sourceGDO))
            {
                if (this.template.ModelInfo.SupportReceptacleInCircuit && CanMergeLoadsOfReceptacles(targetGDO, sourceGDO))
                {
                    GetAssociatedSwitchLeg(sourceGDO).MergeLoad(GetAssociatedSwitchLeg(targetGDO));
                }
                else if(IsReceptacle(targetGDO))
                {
                    var targetDOSWL = GetAssociatedSwitchLeg(targetGDO);
                    var sourceDOSWL = GetAssociatedSwitchLeg(sourceGDO);
                    targetDOSWL.Feed = sourceDOSWL.Feed;
                    if (sourceDOSWL.AssociatedZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAllAssociatedReceptacleDevices()).Count() == 1)
                    {
                        sourceDOSWL.AssociatedZone.AssignZonable(targetDOSWL);
                    }
                }
            }
        }

        /// <summary>
        /// Expects a graphical control station whose first device is a receptacle control-station
        /// device; any other shape makes one of the casts throw.
        /// </summary>
        private SwitchLeg GetAssociatedSwitchLeg(IGraphicalDomainObject targetGDO)
        {
            return ((ReceptacleControlStationDevice)(targetGDO as GraphicalControlStation).AssociatedDomainObject.ObservableControlStationDevices[0]).AssociatedSwitchLeg;
        }

        /// <summary>
        /// True when the new switch leg has no fixture assignments; otherwise the loop stops at the
        /// first assignment the old switch leg cannot merge with its receptacle load.
        /// </summary>
        private bool CanMergeLoadsOfReceptacles(IGraphicalDomainObject targetGDO, IGraphicalDomainObject sourceGDO)
        {
            bool canMerge = true;
            var sourceGDOSWL = GetAssociatedSwitchLeg(sourceGDO);
            foreach (var fa in GetAssociatedSwitchLeg(targetGDO).ChildFixtureAssignments)
            {
                if (!sourceGDOSWL.CanMergeFixtureAssignmentWithReceptacleLoad(fa))
                {
                    canMerge = false;
                    break;
                }
            }
            return canMerge;
        }

        /// <summary>
        /// True only when the shape's domain object is a control station with at least one device
        /// whose model is a receptacle load device; null input gives false.
        /// </summary>
        public bool IsReceptacle(IGraphicalDomainObject graphicalObject)
        {
            var isReceptacle = false;
            if (graphicalObject != null)
            {
                var cs = graphicalObject.GetAssociatedDomainObject() as ControlStation;
                if(cs != null && cs.ObservableControlStationDevices.Any())
                {
                    isReceptacle = cs.ObservableControlStationDevices.Any(csd => csd.ModelInfo.IsReceptacleLoadDevice);
                }
            }
            return isReceptacle;
        }

        /// <summary>
        /// Uses the shape's domain object when a shape is held, else the stored domain object; the
        /// result is null when that parent is not an Area.
        /// </summary>
        private Area GetParentArea()
        {
            Area parent = null;
            if (graphicalObj is IGraphicalDomainObject)
            {
                parent = (graphicalObj as IGraphicalDomainObject).GetAssociatedDomainObject().BelridorParent as Area;
            }
            else
            {
                parent = domainObj.BelridorParent as Area;
            }

            return parent;
        }

        protected override void UndoDo()
        {
            
        }

        protected override string GetName()
        {
            return "ReplaceCanvasChildItemCommand";
        }

        public override object[] CommandParameters => new object[] { Target };
    }
}
