/*
 * Adapts the assignable-object tree to cloud integration. The working area is pinned to the area
 * of the Connect bridge assigned to the first processor system. Shared-scene editing adds a user
 * confirmation when a preset was modified for a superset or complimentary scene. The shared-scene
 * pop-ups use cloud-integration string keys.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Practices.Composite.Events;
using Belridor.Gulliver.UIFramework;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows.Controls.Primitives;
using System.CodeDom;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CloudIntegrationAssignableObjectTreeViewModel : Belridor.Gulliver.QuantumResi.Common.AssignableObjectTreeViewModel
    {
        public CloudIntegrationAssignableObjectTreeViewModel() : base()
        {
        }

        protected override void UpdateOnProgramActionChanged()
        {
            // Every program-action change resets the tree to the current area and selects
            // ParentArea, which is null when no bridge is assigned.
            IsCurrentAreaSelected = true;
            SelectedArea = ParentArea;
        }

        protected override bool IsEditingAllowedForSharedScene(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
        {
            // The confirmation is asked only after the base check allows editing, so a refusal
            // from the base never shows a prompt.
            bool canEdit = base.IsEditingAllowedForSharedScene(assignableObjectModelView, isAddRemovePresetPreset);

            if (canEdit)
            {
                var presetModificationInfoType = GetPresetModificationInfoType(assignableObjectModelView);

                if (presetModificationInfoType == PresetModificationInfoType.PresetModifiedForSuperset ||
                     presetModificationInfoType == PresetModificationInfoType.PresetModifiedForComplimentary)
                {
                    // The user's answer becomes the result. Declining blocks the edit.
                    canEdit = ConfirmToMakePressOnUnique();
                }
            }

            return canEdit;
        }

        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInCloudIntegration";
        }

        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInCloudIntegration";
        }

        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInCloudIntegration";
        }

        public override bool IsSharedSceneSupported
        {
            get
            {
                // Support is decided on every read by CanSupportSharedScene and is not cached.
                return CanSupportSharedScene();
            }
        }

        public ProcessorSystemModelView ProcessorSystem
        {
            get
            {
                // Null when the collection holds no processor system. When there are several,
                // only the first is used.
                var processorSystems = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection;
                return processorSystems.Count > 0 ? processorSystems[0] : null;
            }
        }

        /// <summary>
        /// Get Parent Area as per the belridor Connect area assigned to processor
        /// </summary>
        public override AreaModelView ParentArea
        {
            get
            {
                // Stays null when there is no processor system or no Connect bridge assigned to
                // it. Each check reads ProcessorSystem from the collection again.
                AreaModelView assignedArea = null;

                if (ProcessorSystem != null)
                {
                    if (ProcessorSystem.AssignedConnectBridge != null)
                    {
                        assignedArea = ProcessorSystem.AssignedConnectBridge.AreaModelView;
                    }
                }

                return assignedArea;
            }
        }
    }
}
