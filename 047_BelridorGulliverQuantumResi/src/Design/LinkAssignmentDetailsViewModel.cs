/*
 * Tracks what is selected in the link assignment context and exposes the link that selection
 * belongs to. A selection event carrying a domain object sets SelectedModelView. Its setter moves
 * a property-change listener to the new object and derives SelectedLinkModelView from it. The
 * listener then keeps that link current when a node is reassigned or the link is deleted. Other
 * properties read project, configuration and application state on demand, and their change notices
 * are raised where that state shifts. A command publishes a request to switch the assigned-items
 * view, sent only for product types where IsTTapSupported holds.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignmentDetailsViewModel : ProcessorSystemAwareViewModelBase
    {
        private DomainObjectModelViewBase selectedModelView;
        private LinkModelView selectedLinkModelView;

        public DomainObjectModelViewBase SelectedModelView
        {
            get => selectedModelView;
            private set
            {
                // Setting the same object again does nothing, so no listener is added twice.
                if (selectedModelView != value)
                {
                    if (selectedModelView != null)
                    {
                        RemovePropertyChangeListener(selectedModelView, selectedModelView_PropertyChanged);
                    }

                    selectedModelView = value;

                    if (selectedModelView != null)
                    {
                        AddPropertyChangeListener(selectedModelView, selectedModelView_PropertyChanged);
                    }

                    // A node maps to the link it is assigned to, a link maps to itself, and
                    // anything else (or null) maps to no link.
                    if (selectedModelView is LinkNodeModelView linknodemodelView)
                        SelectedLinkModelView = linknodemodelView.LinkAssignedTo;

                    else if (selectedModelView is LinkModelView)
                        SelectedLinkModelView = (LinkModelView)selectedModelView;

                    else
                    {
                        SelectedLinkModelView = null;
                        //Need to raise ProjectHavingStandAloneLink flag manually because there is no change in property if stand alone
                        RaisePropertyChangedEvent("ProjectHasStandAloneLinks");
                    }

                    RaisePropertyChangedEvent("SelectedModelView");
                }
            }
        }

        /// <summary>
        /// Changed only through the SelectedModelView setter and the listener below, since its
        /// setter is private.
        /// </summary>
        public LinkModelView SelectedLinkModelView
        {
            get => selectedLinkModelView;
            private set
            {
                if (selectedLinkModelView != value)
                {
                    selectedLinkModelView = value;
                    RaisePropertyChangedEvent("SelectedLinkModelView");
                }

            }
        }

        public bool IsStandAloneProduct
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Read on demand from the application-level selection, so it has no backing field and
        /// OnProcessorSystemSelected raises its change notice instead.
        /// </summary>
        public AreaModelView RootAreaModelView => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

        public bool ProjectHasStandAloneLinks => ProjectModelView.GetInstance.DomainModelView.ProjectHasStandAloneLinks;
        public ICommand SwitchLinkAssignedItemsView { get; private set; }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            RaisePropertyChangedEvent("RootAreaModelView");
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SwitchLinkAssignedItemsView = new DelegateCommand<object>(OnSwitchLinkAssignedItemsView);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);

            // Selections from other contexts, or of other data, leave the current selection
            // untouched.
            if (eventArguments.UIContext == QuantumResiUIContext.LinkAssignment
                && eventArguments.Data is DomainObjectModelViewBase)
            {
                OnModelViewSelected(eventArguments);
            }
        }


        private void OnModelViewSelected(UIEventArgs args)
        {
            SelectedModelView = args.Data as DomainObjectModelViewBase;
        }
        
        private void selectedModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            LinkNodeModelView linkNodeModelView = eventArgs.Sender as LinkNodeModelView;

            // Reassigning the selected node to another link updates the link shown; deleting the
            // selected link clears it, while SelectedModelView keeps pointing at the deleted
            // object.
            if (linkNodeModelView != null && eventArgs.Value.PropertyName == "LinkAssignedTo")
            {
                SelectedLinkModelView = linkNodeModelView.LinkAssignedTo;
            }
            else if (eventArgs.Sender is LinkModelView && eventArgs.Value.PropertyName == "IsDeleted")
            {
                SelectedLinkModelView = null;
            }
        }

        private void OnSwitchLinkAssignedItemsView(object parameter)
        {
            // On other product types the command does nothing and no view switch is requested.
            if(GulliverConfiguration.Instance.ProductType.IsTTapSupported())
            {
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.SwitchLinkAssignedItemsView, null);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }
    }
}
