/*
 * Places a control-station symbol on a floor-plan sheet and ties it to a control-station domain
 * object. That object is either built from a device template under an area or one that already
 * exists. When a target control station is supplied, the new station's receptacle switch leg is
 * also merged into that station's downstream receptacle switch leg. ExecuteDo stores the graphical
 * child for UndoDo to delete, and read-only properties expose the area parent, the template, its
 * model info and the target station.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalControlStationCommand : CommandBase
    {
        private GraphicalDomainObjectBase child;

        private DeviceTemplateReadOnly template;
        private IShapeData shapeData;
        private ProjectDomainObjectBase associatedDomainObject;
        private ProjectDomainObjectBase associatedDOBelridorParent;
        private ControlStation controlStation;
        private string name;

        internal ProjectDomainObjectBase ParentObject
        {
            get { return associatedDOBelridorParent; }
        }

        internal DeviceTemplateReadOnly Template
        {
            get { return template; }
        }

        /// <summary>
        /// Reads through template, so it throws NullReferenceException on commands built from an
        /// existing domain object, whose template is null.
        /// </summary>
        internal ModelInfo ModelInfo
        {
            get { return template.ModelInfo; }
        }

        internal ControlStation ControlStation
        {
            get { return controlStation; }
        }

        /// <summary>
        /// Template path: a new station is created under associatedDOBelridorParent, which ExecuteDo
        /// casts to Area.
        /// </summary>
        public AddNewGraphicalControlStationCommand(
            GraphicalSheet parent,
            DeviceTemplateReadOnly template,
            IShapeData shapeData,
            ProjectDomainObjectBase associatedDOBelridorParent)
            : this(parent, template, shapeData, associatedDOBelridorParent, null)
        {
        }

        /// <summary>
        /// Existing-object path: template and shape data are null, and ExecuteDo casts
        /// associatedDomainObject to ControlStation.
        /// </summary>
        public AddNewGraphicalControlStationCommand(
            GraphicalSheet parent,
            ProjectDomainObjectBase associatedDomainObject)
            : this(parent, null, null, null, associatedDomainObject)
        {
        }

        /// <summary>
        /// Also stores controlStation, which turns on receptacle merging in ExecuteDo. When
        /// template is null, associatedDomainObject is used as the added station instead.
        /// </summary>
        public AddNewGraphicalControlStationCommand(GraphicalSheet parent,
                                                    DeviceTemplateReadOnly template,
                                                    IShapeData shapeData,
                                                    ProjectDomainObjectBase associatedDOBelridorParent,
                                                    ProjectDomainObjectBase associatedDomainObject,
                                                    ControlStation controlStation)
            : this(parent, template, shapeData, associatedDOBelridorParent, associatedDomainObject)
        {
            this.controlStation = controlStation;
        }

        private AddNewGraphicalControlStationCommand(
            GraphicalSheet parent,
            DeviceTemplateReadOnly template,
            IShapeData shapeData,
            ProjectDomainObjectBase associatedDOBelridorParent,
            ProjectDomainObjectBase associatedDomainObject)
            : base(parent)
        {
            this.template = template;
            this.shapeData = shapeData;
            this.associatedDOBelridorParent = associatedDOBelridorParent;
            this.associatedDomainObject = associatedDomainObject;
        }

        public AddNewGraphicalControlStationCommand(
            string name,
            GraphicalSheet graphicalFloorPlan,
            DeviceTemplateReadOnly template,
            IShapeData shapeData,
            ProjectDomainObjectBase associatedDOBelridorParent)
            : this(graphicalFloorPlan, template, shapeData, associatedDOBelridorParent, null)
        {
            this.name = name;
        }

        protected override void ExecuteDo()
        {
            GraphicalSheet target = (GraphicalSheet)Target;

            ControlStation addedControlStation = null;

            // On the template path the graphical child is created first so the new domain station
            // can be built against it. On the other path the existing station is handed to the
            // sheet to link directly.
            if (template != null)
            {
                child = target.AddNewChildInternal(GraphicalItemType.ControlStation, shapeData);
                addedControlStation = ((Area)associatedDOBelridorParent).AddNewControlStationFromTemplate(template, child);
            }
            else
            {
                child = target.AddNewChildInternal(GraphicalItemType.ControlStation, associatedDomainObject);
                addedControlStation = (ControlStation)associatedDomainObject;
            }

            // Merging runs only after either path has produced addedControlStation.
            if (controlStation != null)
            {
                HandleReceptacleAdding(addedControlStation);
            }
        }

        private void HandleReceptacleAdding(ControlStation addedControlStation)
        {
            // Single requires the added station to hold exactly one receptacle device. Zero or
            // several throw InvalidOperationException.
            SwitchLeg switchLegForAddedCS = addedControlStation.ObservableControlStationDevices
                .OfType<ReceptacleControlStationDevice>()
                .Select(csd => csd.AssociatedSwitchLeg)
                .Single();

            // The first downstream receptacle device on the target station supplies the switch leg
            // that absorbs the new one. First throws InvalidOperationException if no such device
            // exists.
            controlStation.ObservableControlStationDevices
                .OfType<ReceptacleControlStationDevice>()
                .Where(csd => csd.IsDownstreamReceptacle)
                .Select(csd => csd.AssociatedSwitchLeg)
                .First()
                .MergeLoadInternal(switchLegForAddedCS);
        }

        protected override void UndoDo()
        {
            // This only calls Delete on the graphical child; nothing here reverses the switch-leg
            // merge.
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalControlStationCommand";
        }

        public override object[] CommandParameters => new object[] { Target };
    }
}
