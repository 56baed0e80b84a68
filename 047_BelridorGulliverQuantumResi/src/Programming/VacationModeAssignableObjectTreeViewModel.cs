/*
 * Tailors the shared assignable-object tree for vacation mode. It binds the tree to the first
 * preset container of the vacation time clock's first event. It reports DefineVacationMode as its
 * action and starts on all or switched loads. Switched loads get the outlet parameter list, and
 * the flash entry is dropped from the level choices. New assignments for areas, fans and chroma
 * zones get a level of 70.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModeAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        private const int DefaultLevelValue = 70;

        public TimeClockEventModelView DummyTimeClockEvent
        {
            // Index 0 of the vacation time clock's events holds the programming that the tree and
            // grid edit.
            get { return ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[0]; }
        }

        public override ProgramAction SupportedProgramAction
        {
            get { return ProgramAction.DefineVacationMode; }
        }

        public override ICollection<ParameterValueDisplayObject> SwitchedLevelParameterValueCollection
        {
            get
            {
                // A new collection is built from the outlet defaults on every read, so changes
                // made to a returned collection are not kept.
                return new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ReceptacleSwitch, false));
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Needs the vacation time clock to have an event at index 0 with at least one preset
            // container.
            PresetContainerModelView = DummyTimeClockEvent.ProgrammingModelView.PresetContainerModelViewCollection[0];
        }

        protected override void UpdatePropertiesForNewPresetAssignment(PresetAssignmentModelView newPresetAssignmentModelView)
        {
            if (!(newPresetAssignmentModelView.AssignableObjectModelView is AreaModelView))
            {
                var zoneModelView = (newPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView);
                // Areas always get the default level. A zone gets it only when it is a fan or a
                // chroma control type. Anything else keeps the level it was given, so a fan zone
                // is set to 70 while a zone of another control type is left as it is.
                if (zoneModelView == null || zoneModelView.ControlType != ControlType.Fan && !zoneModelView.ControlType.IsChromaZoneControlType())
                {
                    return;
                }
            }
            newPresetAssignmentModelView.Level = DefaultLevelValue;
        }

        protected override void ResetLevelParameterValueCollection()
        {
            base.ResetLevelParameterValueCollection();
            // Remove the flash command from the level parameter value collection.
            var paramValue = LevelParameterValueCollection.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());
            if (paramValue != null)
            {
                LevelParameterValueCollection.Remove(paramValue);
            }
        }

        protected override void SetDefaultAssignableObjectType()
        {
            SelectedAssignObjectType = InfoObjects.ReferenceInfo.AssignObjectType.AllOrSwitchedLoads;
        }
    }
}
