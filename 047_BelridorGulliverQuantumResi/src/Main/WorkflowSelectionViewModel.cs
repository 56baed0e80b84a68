/*
 * Feeds the workflow selection screen with one entry per concrete workflow and records the user's
 * choice. Each entry lists the localized names of the available product types that workflow
 * covers, taken from ProductTypeController. When another application instance is already running,
 * an entry stays enabled only if one of its product types supports multiple instances. Choosing an
 * entry sets the workflow on WorkFlowController and announces the choice as an application-wide UI
 * event. After a successful login the selection goes back to None and the list is rebuilt.
 */
using System;
using System.Text;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main
{
    // Defines properties to be displayed on the Workflow Selection screen
    public class WorkflowSelectionViewModel : ViewModelBase
    {
        public struct WorkFlowTypeData
        {
            public WorkFlowType WorkflowType { get; set; }
            public string ProductTypeNames { get; set; }

            public bool IsEnabled
            {
                get
                {
                    if (!CommunicationUtilities.IsFirstInstanceOfApplication)
                    {
                        // Enabled when at least one of the workflow's valid product types supports
                        // multiple instances; the first instance enables every workflow.
                        return Array.Exists(EnumExtensions.GetAttribute<ValidProductTypesAttribute>(WorkflowType).ProductTypes, pt => pt.SupportsMutipleInstance());
                    }
                    return true;
                }
            }
        }

        private WorkFlowType[] GroupTypes
        {
            get
            {
                return (WorkFlowType[])Enum.GetValues(typeof(WorkFlowType));
            }
        }

        public IList<WorkFlowTypeData> WorkFlowGroupTypeDatas
        {
            get
            {
                // Rebuilt on every read, so raising PropertyChanged for it picks up the current
                // availability; None is excluded because it is not a selectable workflow.
                return GroupTypes.Where(x => x != WorkFlowType.None).Select(groupType => new WorkFlowTypeData { WorkflowType = groupType, ProductTypeNames = GetProductTypeNames((groupType)) }).ToList();
            }
        }

        public string MessageForMultipleInstances
        {
            get
            {
                // Null for the first instance, so the screen gets no message in that case.
                return !CommunicationUtilities.IsFirstInstanceOfApplication ? ApplicationViewModel.Instance.GetMultipleInstanceMessage() : null;
            }
        }

        public ICommand SelectedWorkflowTypeCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SelectedWorkflowTypeCommand = new DelegateCommand<WorkFlowType>(OnSelectedWorkflowType);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent(OnLoginSuccessful, (UICommunicationType)QuantumResiUICommunicationType.LoginSuccessful);
        }

        private string GetProductTypeNames(WorkFlowType groupType)
        {
            StringBuilder builder = new StringBuilder();
            // Only types both valid for the workflow and currently available are named, each
            // through its I18NInformationAttribute value.
            foreach (var item in EnumExtensions.GetAttribute<ValidProductTypesAttribute>(groupType).ProductTypes.Intersect(Singleton<ProductTypeController>.Instance.AvailableProductTypes)
                .Select(x =>  x.GetValueString(typeof(I18NInformationAttribute))))
            {
                // Each name gets a trailing ", ", e.g. two names A and B give "A, B, ".
                builder = builder.Append($"{item}, ");
            }

            // Removes the extra comma and space from the end
            return !string.IsNullOrWhiteSpace(builder.ToString()) ? builder.Remove(builder.Length - 2, 2).ToString() : string.Empty;
        }

        private void OnSelectedWorkflowType(WorkFlowType workflowTypeToSet)
        {
            // Going through the setter resets the available product types before the event is
            // published.
            Singleton<ProductTypeController>.Instance.WorkFlowController.SelectedWorkFlowType = workflowTypeToSet;
            var args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.WorkflowTypeSelected, workflowTypeToSet);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OnLoginSuccessful(UICommunicationEventArgs args)
        {
            // Setting None makes the setter restore all product types without applying a
            // restriction, and the change notice then rebuilds the names and enabled states for
            // the new user.
            Singleton<ProductTypeController>.Instance.WorkFlowController.SelectedWorkFlowType = WorkFlowType.None;
            OnPropertyChanged(nameof(WorkFlowGroupTypeDatas));
        }
    }
}
