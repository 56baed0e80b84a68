/*
 * Drives the assignable-object tree for programming what an HWQS occupancy group triggers. It
 * narrows AssignableObjectTreeViewModel by dropping schedule groups, starting with the
 * current-area filter and taking the parent area from the occupancy group that owns the selected
 * programming item. Shared-scene pop-ups reuse the occupancy-group keys, and some edits to a
 * shared scene need the user's confirmation. Selecting the Program main tab forces the
 * current-area filter before the base selection handling runs.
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
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class HWQSOccupancyGroupAssignableObjTreeViewModel : AssignableObjectTreeViewModel
    {
        public HWQSOccupancyGroupAssignableObjTreeViewModel()
        {
        }

        #region Override Properties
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

                // Uses the group's first assigned area, where the non-HWQS tree calls
                // GetAssociatedArea instead.
                return occupancyGroupModelView.FirstAssignedArea;
            }
        }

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
                // ToList makes a separate copy, so removing from it leaves the base collection
                // untouched; Remove does nothing if ScheduleGroup is absent.
                List<AssignObjectType> assignableObjectTypes = base.AssignableObjectTypeList.ToList();

                assignableObjectTypes.Remove(AssignObjectType.ScheduleGroup);
                return assignableObjectTypes;
            }
        }

        public override ProgramAction SupportedProgramAction
        {
            get { return ProgramAction.ProgramOccupancy; }
        }
        #endregion

        public override void Initialize()
        {
            base.Initialize();
            // Applied after base.Initialize, so the current-area filter is the value left once
            // initialisation finishes.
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
            // A refusal from the base is returned as is, with no prompt; only an allowed edit is
            // checked further.
            bool result = base.IsEditingAllowedForSharedScene(assignableObjectModelView, isAddRemovePresetPreset);

            if (result)
            {
                PresetModificationInfoType presetModificationInfoType = GetPresetModificationInfoType(assignableObjectModelView);

                // For a preset modified for a superset or complimentary group, the result becomes
                // the answer from ConfirmToMakePressOnUnique; any other modification type keeps
                // the base result.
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
            if (eventArguments.UIContext == UIContext.Application)
            {
                var appplicationMaintab = eventArguments.Data as ApplicationMainTab;

                // Only the Program tab triggers extra handling; any other data, including null
                // when Data is not an ApplicationMainTab, goes straight to the base handler.
                if (appplicationMaintab != null &&
                    appplicationMaintab == ApplicationMainTab.Program)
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

        #endregion
    }
}
