/*
 * View model for the tree in which processors are assigned to, or removed from, the selected
 * processor subsystem. OnObjectSelected records the subsystem when a ProcessorSystemModelView is
 * selected in the Subsystem context, and the assign/unassign command acts on that selection. A
 * processor moves together with every processor on its panel; an area acts on all assignable
 * processors in its leaf areas. Rule failures and declined prompts raise IsAssignmentFailure
 * notifications and show messages through MessageDialogService. Expand all and collapse all walk
 * the area tree recursively for this view's UIContext only.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class defines properties and commands needed for the subsystem assignable items tree.
    /// </summary>
    public class SubsystemAssignableItemsTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// The localized max-limit message is read once, when the view model is created, and reused
        /// by both assignment paths.
        /// </summary>
        private string errorMessageForMaxLimitProcessorAssignedonSubsytem = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey.ErrorMessageForMaxLimitReachedProcessorSubsystem));

        /// <summary>
        /// Holds the ProcessorSystemModelView.
        /// </summary>
        private ProcessorSystemModelView selectedProcessorSystemModelView;
        #region Public Properties

        /// <summary>
        /// Override Collection to return the areas present in the system.
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                // Reading the source also expands the first area for this UIContext, so the tree
                // opens one level down; this requires the root area parent to hold at least one
                // area.
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0].IsExpanded[this.UIContext] = true;
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection;
            }
        }

        public ProcessorSystemModelView SelectedProcessorSystemModelView
        {
            get
            {
                return selectedProcessorSystemModelView;
            }

            set
            {
                // The equality check avoids a change notification when the same subsystem is
                // selected again.
                if (selectedProcessorSystemModelView != value)
                {
                    selectedProcessorSystemModelView = value;
                    RaisePropertyChangedEvent("SelectedProcessorSystemModelView");
                }
            }
        }

        /// <summary>
        /// Holds value indicating an assignment failure.
        /// </summary>
        public bool IsAssignmentFailure
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds Value of Show Assigned Items State.
        /// </summary>
        public bool AreAssignedItemsShown
        {
            // Auto property with no change notification, so the view reads it when binding but is
            // not told when code changes it.
            get;
            set;
        }

        /// <summary>
        /// Gets an ICommand object associated with the event to execute on Mouse double click on an item in the List.
        /// </summary>
        public ICommand AssignUNAssignItemFromSubsystemCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets an ICommand object associated with the event to execute on Expand All command.
        /// </summary>
        public ICommand ExpandAllCommand { get; private set; }

        /// <summary>
        /// Gets an ICommand object associated with the event to execute on Collapse All command.
        /// </summary>
        public ICommand CollapseAllCommand { get; private set; }

        #endregion
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AssignUNAssignItemFromSubsystemCommand = new DelegateCommand<DomainControlModelViewBase>(AssignUNAssignItemFromSubsystem);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Only selections in the Subsystem context that carry a ProcessorSystemModelView
            // change the target subsystem; other selections reach only the base handler.
            if (eventArguments.UIContext == QuantumResiUIContext.Subsystem &&
                eventArguments.Data is ProcessorSystemModelView)
            {
                SetSelectedProcessorSystem(eventArguments);
            }
        }
        /// <summary>
        /// Method will set the SelectedProcessorSystemModelView property, when subsystem changes
        /// </summary>
        /// <param name="args"></param>
        private void SetSelectedProcessorSystem(UIEventArgs args)
        {
            SelectedProcessorSystemModelView = (ProcessorSystemModelView)args.Data;
        }

        /// <summary>
        /// Assigns/ UnAssigns a item from selected subsystem.
        /// </summary>
        /// <param name="parameter">Item to be assigned/unassigned from the selected subsystem.</param>
        private void AssignUNAssignItemFromSubsystem(DomainControlModelViewBase parameter)
        {
            // The parameter is handled only as a processor or an area; any other
            // DomainControlModelViewBase does nothing.
            var targetProcessor = parameter as ProcessorModelView;
            var targetArea = parameter as AreaModelView;
            if (targetProcessor != null)
            {
                // An unassigned processor starts assignment and an assigned one starts
                // unassignment; both act on the whole panel, not just the clicked processor.
                if (targetProcessor.AssignedProcessorSystemModelView == null)
                {
                    try
                    {
                        foreach (var processor in targetProcessor.ParentPanel.ProcessorModelViewCollection)
                        {
                            // Each processor gets the next free processor number in the selected
                            // subsystem, then a static IP address. If a rule rejects one, the loop
                            // stops and processors handled earlier on the panel stay assigned.
                            SelectedProcessorSystemModelView.AssignProcessorWithNextAvailableProcessorNumber(processor);
                            processor.IPAddress = processor.GenerateStaticIPAddress();
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // The notification lets bound views re-read the failure state; this class
                        // does not change the value itself.
                        RaisePropertyChangedEvent("IsAssignmentFailure");
                        // Reaching the processor limit shows the dedicated localized message; any
                        // other rule failure shows the exception text.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaxLimitOnProcessorReached)
                        {
                            this.MessageDialogService.ShowError(errorMessageForMaxLimitProcessorAssignedonSubsytem);
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(ex.Message);
                        }
                    }
                }
                else
                {
                    try
                    {
                        CustomDialogResults result = CustomDialogResults.Yes;
                        // Confirmation is asked only for activated processors; otherwise the
                        // result stays Yes and unassignment proceeds without a prompt.
                        if (targetProcessor.IsActivated)
                        {
                            result = this.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.UnassignMultiProcessorWarningMessage), CustomDialogIcons.Question);
                        }
                        if (result == CustomDialogResults.Yes)
                        {
                            foreach (var processor in targetProcessor.ParentPanel.ProcessorModelViewCollection)
                            {
                                // Each processor is removed through its own assigned system, so
                                // this relies on every processor on the panel having one.
                                processor.AssignedProcessorSystemModelView.UnassignProcessor(processor);
                            }
                        }
                        else
                        {
                            // Declining is reported the same way as a rule failure.
                            RaisePropertyChangedEvent("IsAssignmentFailure");
                        }
 
                    }
                    catch (PreValidationException ex)
                    {

                        RaisePropertyChangedEvent("IsAssignmentFailure");
                        this.MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
            else if (targetArea != null)
            {
                // A double click toggles: when the helper reports every processor in the area
                // assigned for the selected subsystem, they are unassigned; otherwise the rest are
                // assigned.
                if (SubsystemAssignableProcessorFilterHelper.AreAllProcessorsAssigned(targetArea, SelectedProcessorSystemModelView) == true)
                {
                    bool isAccepted = true;
                    // The prompt names the area by its angle-separated path and appears only when
                    // some processor in the area is activated.
                    if(targetArea.ContainsAnyActivatedProcessor)
                    {
                        isAccepted = this.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.UnassignProcessorFromAreaWarning, targetArea.FullPathWithoutAreaWithAngleSeparator),
                            CustomDialogIcons.Question) == CustomDialogResults.Yes;
                    }
                    if (isAccepted)
                    {
                        UnassignProcessorsUnderArea(targetArea);
                    }
                    else
                    {
                        RaisePropertyChangedEvent("IsAssignmentFailure");
                    }
                }
                else
                {
                    AssignProcessorsUnderArea(targetArea);
                }                
            }
        }

        /// <summary>
        /// Unassigns every non-deleted assignable processor in the leaf areas under the given area,
        /// whichever subsystem holds it, without asking; the caller prompts beforehand. Each such
        /// processor must have an assigned system, because UnassignProcessor is called on it
        /// directly.
        /// </summary>
        private static void UnassignProcessorsUnderArea(AreaModelView selectedAreaModelView)
        {
            IEnumerable<AreaModelView> list = SubsystemAssignableProcessorFilterHelper.GetLeafAreaList(selectedAreaModelView);

            foreach (var area in list)
            {
                // Deleted processors are skipped, and the cast below relies on assignable
                // processors being ProcessorModelView instances.
                foreach (var processor in area.AllProcessors.Where(p => !p.IsDeleted))
                {
                    if (processor.IsAssignableProcessor)
                    {
                        ProcessorModelView processorModelView = (ProcessorModelView)processor;
                        processorModelView.AssignedProcessorSystemModelView.UnassignProcessor(processorModelView);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns every non-deleted, assignable, still-unassigned processor in the leaf areas
        /// under the given area to the selected subsystem, numbering each one and giving it a
        /// static IP address. Processors already assigned to any subsystem are left untouched.
        /// </summary>
        private void AssignProcessorsUnderArea(AreaModelView selectedAreaModelView)
        {
            IEnumerable<AreaModelView> list = SubsystemAssignableProcessorFilterHelper.GetLeafAreaList(selectedAreaModelView);

            foreach (var area in list)
            {
                foreach (var enclosure in area.AllProcessors.Where(p => !p.IsDeleted))
                {
                    //If enclosure is assignable then has to assign processor in below logic only. otherwise skip.
                    if (enclosure.IsAssignableProcessor)
                    {
                        ProcessorModelView processorModelView = (ProcessorModelView)enclosure;
                        if(processorModelView.AssignedProcessorSystemModelView == null)
                        {
                            try
                            {
                                SelectedProcessorSystemModelView.AssignProcessorWithNextAvailableProcessorNumber(processorModelView);
                                processorModelView.IPAddress = processorModelView.GenerateStaticIPAddress();
                            }
                            catch (PreValidationException ex)
                            {
                                RaisePropertyChangedEvent("IsAssignmentFailure");
                                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaxLimitOnProcessorReached)
                                {
                                    this.MessageDialogService.ShowError(errorMessageForMaxLimitProcessorAssignedonSubsytem);
                                }
                                else
                                {
                                    this.MessageDialogService.ShowError(ex.Message);
                                }
                                // The first failure ends the whole operation: processors assigned
                                // before it keep their assignment, and the remaining areas are not
                                // visited.
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Expand / collapse the Areagroup based on the new State
        /// </summary>
        /// <param name="newState"> if true expand else collapse </param>
        /// <param name="areaModelViewCollection">area model view collectoin</param>
        private void ToggleExpandCollapseState(bool newState, AreaModelViewCollection areaModelViewCollection)
        {
            // Depth-first: each area's flag is set before its children are visited, and leaf areas
            // end the recursion.
            foreach (AreaModelView areaModelView in areaModelViewCollection)
            {
                // IsExpanded is kept per UIContext, so this changes expansion only in this view
                // and not in other views showing the same areas.
                areaModelView.IsExpanded[this.UIContext] = newState;
                if (!areaModelView.IsLeaf)
                {
                    ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
                }
            }
        }

        /// <summary>
        /// Expand all locations associated to root Area Group
        /// </summary>
        /// <param name="args"></param>
        private void ToggleExpandAllState(object args)
        {
            // The walk starts from the root area's children, so the root itself is left unchanged;
            // collapse all below starts from the same point.
            ToggleExpandCollapseState(true, ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
        }
        /// <summary>
        /// Collapse all locations associated to root Area Group
        /// </summary>
        /// <param name="args"></param>
        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false, ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
        }
    }
}
