/*
 * Drives the assignable-object tree for programming what an occupancy group triggers, narrowing
 * AssignableObjectTreeViewModel as the HWQS variant does: no schedule groups, the current-area
 * filter, occupancy-group pop-up keys and a confirmation before editing certain shared-scene
 * presets. It also watches sensor and area selections in the DefineProgramOccupancy context and
 * tracks whether the chosen area is a template area, forcing the current-area filter when it is.
 * The parent area comes from the occupancy group's associated area, and changes to shared-scene
 * use are passed on to the group's occupancy sensor.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class OccupancyGroupAssignableObjTreeViewModel : AssignableObjectTreeViewModel
    {
        #region Private Members
        /// <summary>
        /// Backing field for IsTemplateAreaSelected, written by the sensor and area selection
        /// handlers.
        /// </summary>
        bool isTemplateAreaSelected = false;
        #endregion

        #region constructor
        public OccupancyGroupAssignableObjTreeViewModel()
        {

        }
        #endregion

        #region Override Properties
        public override bool IsSharedSceneSupported
        {
            get
            {
                return CanSupportSharedScene();
            }
        }

        public override ICollection<AssignObjectType> AssignableObjectTypeList
        {
            get
            {
                List<AssignObjectType> assignableObjectTypes = base.AssignableObjectTypeList.ToList();
                
                assignableObjectTypes.Remove(AssignObjectType.ScheduleGroup);
                return assignableObjectTypes;
            }
        }

        public override ProgramAction SupportedProgramAction
        {
            get { return ProgramAction.ProgramOccupancy; }
        }

        public override AreaModelView ParentArea
        {
            get
            {
                if (SelectedProgrammingModelView == null)
                    return null;

                OccupancyGroupModelView occupancyGroupModelView;

                // Under a conditional state, the owning group is found by walking up to the
                // OccupancyGroup ancestor; otherwise the direct parent is taken as the group.
                if (SelectedProgrammingModelView.ParentModelView is ConditionalStateModelView)
                    occupancyGroupModelView = (OccupancyGroupModelView)SelectedProgrammingModelView.ParentModelView.GetAncestorObject(ObjectType.OccupancyGroup);
                else
                    occupancyGroupModelView = (OccupancyGroupModelView)SelectedProgrammingModelView.ParentModelView;

                // Asks the group for its associated area, where the HWQS tree takes
                // FirstAssignedArea.
                return occupancyGroupModelView.GetAssociatedArea();
            }
        }

        public bool IsTemplateAreaSelected
        {
            get { return isTemplateAreaSelected; }
            // Raises the change notification on every set, even when the value is unchanged.
            set
            {
                isTemplateAreaSelected = value;
                OnPropertyChanged("IsTemplateAreaSelected");
            }
        }
        #endregion

        #region Private Methods
        private void OnSelectedSensorChanged(UIEventArgs eventArguments)
        {
            // OnObjectSelected's type check makes this cast valid; a sensor with no Area ancestor
            // gives null and is treated as outside a template area.
            AreaModelView areaModelView = (AreaModelView)(((SensorModelView)eventArguments.Data).GetAncestorObject(ObjectType.Area));

            // A sensor in a template area forces the current-area filter; a sensor elsewhere only
            // clears the template flag and leaves the filter as it was.
            if (areaModelView != null && areaModelView.IsTemplateArea)
            {
                this.IsCurrentAreaSelected = true;
                this.IsTemplateAreaSelected = true;
                // Returns early so the template flag just set is not cleared below.
                return;
            }
            this.IsTemplateAreaSelected = false;
        }

        protected void OnSelectedAreaChanged(UIEventArgs eventArguments)
        {
            // When reached from OnObjectSelected, Data has passed an AreaModelView type check, so
            // it is not null.
            AreaModelView areaModelView = (AreaModelView)eventArguments.Data;

            if (areaModelView.IsTemplateArea)
            {
                this.IsCurrentAreaSelected = true;
                this.IsTemplateAreaSelected = true;
            }
            else
            {
                this.IsTemplateAreaSelected = false;
            }
            // Unlike the sensor path, an area change always raises CurrentSharedSceneParent,
            // whether or not the area is a template.
            RaisePropertyChangedEvent("CurrentSharedSceneParent");
        }
        #endregion

        protected override void ReInitializeSettings()
        {
            base.ReInitializeSettings();
            // Reapplied after base.ReInitializeSettings, so every reinitialisation ends with the
            // current-area filter.
            SelectedFilterType = AreaFilterType.CurrentArea;
        }
        #region Override Methods
        protected override bool ShouldPresetAssignmentHaveDefaultValues()
        {
            // False when no preset container is selected; otherwise true only for a complimentary
            // preset.
            return PresetContainerModelView != null && PresetContainerModelView.IsComplimentaryPreset;
        }

        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInOccupancyGroupKey";
        }
        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInOccupancyGroupKey";
        }

        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInOccupancyGroupKey";
        }

        protected override bool IsEditingAllowedForSharedScene(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
        {
            // A base refusal is returned without a prompt; an allowed edit of a preset modified
            // for a superset or complimentary group instead returns the answer from
            // ConfirmToMakePressOnUnique.
            bool result = base.IsEditingAllowedForSharedScene(assignableObjectModelView, isAddRemovePresetPreset);

            if (result)
            {
                PresetModificationInfoType presetModificationInfoType = GetPresetModificationInfoType(assignableObjectModelView);

                if (presetModificationInfoType == PresetModificationInfoType.PresetModifiedForSuperset ||
                    presetModificationInfoType == PresetModificationInfoType.PresetModifiedForComplimentary)
                {
                    result = ConfirmToMakePressOnUnique();
                }
            }

            return result;
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Sensor and area selections are tracked only in this context; other data types here
            // go straight to the base handler.
            if (eventArguments.UIContext == QuantumResiUIContext.DefineProgramOccupancy)
            {
                if (eventArguments.Data is SensorModelView)
                    OnSelectedSensorChanged(eventArguments);
                else if (eventArguments.Data is AreaModelView)
                    OnSelectedAreaChanged(eventArguments);
            }
            else if (eventArguments.UIContext == UIContext.Application)
            {
                var appplicationMaintab = eventArguments.Data as ApplicationMainTab;

                // Only a non-null ApplicationMainTab equal to Program triggers the tab handling;
                // every event then reaches the base handler.
                if( appplicationMaintab != null && 
                    appplicationMaintab == ApplicationMainTab.Program )
                {
                    OnProgramMainTabSelected(eventArguments);
                }
            }

            base.OnObjectSelected(eventArguments);
        }

        protected override void OnProgramMainTabSelected(UIEventArgs eventArguments)
        {
            // Forced on before the base tab handling runs.
            this.IsCurrentAreaSelected = true;
            base.OnProgramMainTabSelected(eventArguments);
        }

        protected override void RaisePropertyChangeOnUpdatingUseSharedScene()
        {
            base.RaisePropertyChangeOnUpdatingUseSharedScene();

            if (SelectedProgrammingModelView != null)
            {
                // Unlike ParentArea, this searches the ancestors of the selection itself; an item
                // with no OccupancyGroup ancestor skips the sensor update.
                OccupancyGroupModelView occupancyGroupModelView = SelectedProgrammingModelView.GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroupModelView;

                if (occupancyGroupModelView != null)
                {
                    // HasOccupancyProgrammingChanged is called only when the group has an
                    // associated occupancy sensor, after a cast to OccupancySensorModelView.
                    if (occupancyGroupModelView.AssociatedOccupancySensorModelView != null)
                        ((OccupancySensorModelView)occupancyGroupModelView.AssociatedOccupancySensorModelView).HasOccupancyProgrammingChanged();
                }
            }
        }

        #endregion
    }
}
