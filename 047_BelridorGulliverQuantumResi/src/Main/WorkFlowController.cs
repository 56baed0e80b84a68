/*
 * Tracks the chosen workflow (take-off or system design) and uses it to decide which product types
 * stay available and which screen stage comes next. Each workflow's product types come from the
 * ValidProductTypesAttribute on its WorkFlowType value. Setting SelectedWorkFlowType through the
 * property resets ProductTypeController and notifies ApplicationViewModel.
 * UpdateSelectedWorkflowType writes the field directly, which infers the workflow from a product
 * list without those side effects. ProductTypeController and this class read and change each
 * other's state, so the order of calls matters.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class WorkFlowController
    {
        private WorkFlowType selectedWorkFlowType;

        public WorkFlowType SelectedWorkFlowType
        {
            get
            {
                return selectedWorkFlowType;
            }
            set
            {
                if (selectedWorkFlowType != value)
                {
                    selectedWorkFlowType = value;
                    // Resetting first restores the full product set, so a previously chosen
                    // workflow's restriction never carries over; the single-product step then
                    // applies only for a concrete workflow.
                    Singleton<ProductTypeController>.Instance.ResetAvailableProductTypes();

                    if (selectedWorkFlowType != WorkFlowType.None)
                    {
                        Singleton<ProductTypeController>.Instance.SetProductTypeForSingleProductAccess();
                    }

                    ApplicationViewModel.Instance.OnPropertyChanged(nameof(ApplicationViewModel.Instance.IsInPlaceFirstMode));
                }
            }
        }


        /// <summary>
        /// Read from the attribute on each access rather than stored.
        /// </summary>
        private ProductType[] TakeOffProducts => EnumExtensions.GetAttribute<ValidProductTypesAttribute>(WorkFlowType.TakeOff).ProductTypes;

        private ProductType[] SystemProducts => EnumExtensions.GetAttribute<ValidProductTypesAttribute>(WorkFlowType.System).ProductTypes;

        public WorkFlowStageType GetWorkFlowStage()
        {
            // All returns true for an empty list, so having no available product types also leads
            // to ProjectOptions.
            if (Singleton<ProductTypeController>.Instance.AvailableProductTypes.All(productType => TakeOffProducts.Contains(productType)))
            {
                return WorkFlowStageType.ProjectOptions;
            }

            // Reached only when some available type lies outside the take-off set, e.g. one
            // take-off type plus one system type with TakeOff selected gives ProjectOptions, and
            // with System selected gives PlaceFirst.
            switch (selectedWorkFlowType)
            {
                case WorkFlowType.None:
                    {
                        return GetWorkFlowStageForTakeOffOnGUILaunch();
                    }
                case WorkFlowType.TakeOff:
                    {
                        return WorkFlowStageType.ProjectOptions;
                    }
                default:
                    {
                        return WorkFlowStageType.PlaceFirst;
                    }
            }
        }

        private WorkFlowStageType GetWorkFlowStageForTakeOffOnGUILaunch()
        {
            // With no workflow chosen yet, the group selection screen is skipped when every
            // available type belongs to system design; a mixed set asks the user to choose.
            if(Singleton<ProductTypeController>.Instance.AvailableProductTypes.All(productType => SystemProducts.Contains(productType)))
            {
                return WorkFlowStageType.PlaceFirst;
            }

            return WorkFlowStageType.WorkFlowGroupSelection;
        }

        /// <summary>
        /// Modifies the caller's list in place; an empty list is left unchanged and does not alter
        /// the selected workflow.
        /// </summary>
        public void UpdateAvailableProductTypes(ref List<ProductType> availableProductTypes)
        {
            if (availableProductTypes.Any())
            {
                UpdateSelectedWorkflowType(availableProductTypes);

                WorkFlowType workFlowTypeToRemove = WorkFlowType.None;

                // If UpdateSelectedWorkflowType could not infer a workflow from a mixed list, the
                // earlier selection decides what is removed; with None nothing is removed.
                switch (SelectedWorkFlowType)
                {
                    case WorkFlowType.TakeOff:
                        workFlowTypeToRemove = WorkFlowType.System;
                        break;
                    case WorkFlowType.System:
                        workFlowTypeToRemove = WorkFlowType.TakeOff;
                        break;
                    default:
                        break;
                }

                if (workFlowTypeToRemove != WorkFlowType.None)
                {
                    ProductType[] productTypesAssociatedWithWorkflow = EnumExtensions.GetAttribute<ValidProductTypesAttribute>(workFlowTypeToRemove).ProductTypes;
                    foreach (ProductType productType in productTypesAssociatedWithWorkflow)
                    {
                        // List.Remove drops one matching entry per call and ignores types not in
                        // the list.
                        availableProductTypes.Remove(productType);
                    }
                }
            }
        }

        public void SetWorkflowOnProjectRecovery()
        {
            var selectedProductType = GulliverConfiguration.Instance.ProductType;

            // The workflow is restored only when selection is offered at all; the reset still runs
            // when the configured product type is in neither set, leaving the selection unchanged.
            if(Singleton<ProductTypeController>.Instance.IsWorkFlowSelectionAvailable)
            {
                if (TakeOffProducts.Contains(selectedProductType))
                {
                    // Passing the whole take-off list makes the All check below succeed, so the
                    // selection is set to TakeOff.
                    UpdateSelectedWorkflowType(TakeOffProducts.ToList());
                }
                else if (SystemProducts.Contains(selectedProductType))
                {
                    UpdateSelectedWorkflowType(SystemProducts.ToList());
                }

                Singleton<ProductTypeController>.Instance.ResetAvailableProductTypes();
            }
        }

        private void UpdateSelectedWorkflowType(List<ProductType> availableProductTypes)
        {
            // The take-off test runs first, so a list valid for both workflows, including an empty
            // one, selects TakeOff; a list valid for neither leaves the selection as it was.
            if (availableProductTypes.All(productType => TakeOffProducts.Contains(productType)))
            {
                selectedWorkFlowType = WorkFlowType.TakeOff;
            }
            else if (availableProductTypes.All(productType => SystemProducts.Contains(productType)))
            {
                selectedWorkFlowType = WorkFlowType.System;
            }
        }
    }
}
