/*
 * Backs the popup tree used to assign a zone to a remote dimmer load. The tree shows the areas of
 * the currently selected root area. Assigning a zone publishes a LoadSelectionEvent. Expand-all
 * and collapse-all set the expanded flag of every area for this UIContext. The popup clears the
 * shared clipboard and closes itself on an explicit close, when a design action is chosen, when
 * the device picker opens, or when a deselection reports the Design main tab.
 */
using System.Collections;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AssignRemoteMaestroLoadViewModel : TreeViewModel
    {
        public AssignRemoteMaestroLoadViewModel():base()
        {
        }
        public ICommand AssignZoneCommand { get; private set; }

        public ICommand ExpandAllCommand { get; private set; }

        public ICommand CollapseAllCommand { get; private set; }

        public ICommand CloseAssignRemoteMaestroLoadCommand { get; private set; }
        
        /// <summary>
        /// Read from the application's current selection on every access, so the tree follows
        /// whichever root area is selected at that moment.
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ConfigureCommands()
        {
            // Base commands are set up first, then the four popup commands are added.
            base.ConfigureCommands();
            CloseAssignRemoteMaestroLoadCommand = new DelegateCommand<object>(CloseAssignRemoteMaestroLoad);
            AssignZoneCommand = new DelegateCommand<ZoneModelView>(AssignZone);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only action-selector changes raised in the Design context close the popup.
            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(OnDesignActionSelected, args => args.UIContext == UIContext.Design);
            // Opening the device picker closes this popup.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
              OnEditToolBoxStart,
              QuantumResiUICommunicationType.OpenDevicePicker);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);

            // Only deselections raised in the Application context that carry a main tab reach the
            // tab handler. All others get just the base behaviour.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ApplicationMainTab)
            {
                OnApplicationMainTabChanged(eventArguments);
            }
        }

        /// <summary>
        /// Publishes the chosen zone tagged with this view model's UIContext. The popup stays open,
        /// so closing is left to the close paths.
        /// </summary>
        private void AssignZone(ZoneModelView zoneModelView)
        {
            var uiEventArgs = new UIEventArgs(UIContext, zoneModelView);
            EventMessenger.PublishEvent<LoadSelectionEvent, UIEventArgs>(uiEventArgs);
        }

        private void ToggleExpandAllState(object args)
        {
            ToggleExpandCollapseState(true);
        }

        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        /// <summary>
        /// Every close path ends here, so the shared clipboard is always cleared before the popup
        /// closes.
        /// </summary>
        private void CloseAssignRemoteMaestroLoad(object parameter)
        {
            Singleton<Clipboard>.Instance.ClearClipboard();
            this.ClosePopupView("AssignRemoteMaestroLoadView");
        }

        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            // Only a switch to the Design tab closes the popup. Other tabs leave it open.
            if ((ApplicationMainTab)args.Data == ApplicationMainTab.Design)
            {
                CloseAssignRemoteMaestroLoad(null);
            }
        }

        private void OnEditToolBoxStart(UIEventArgs args)
        {
            CloseAssignRemoteMaestroLoad(null);
        }

        private void OnDesignActionSelected(UIEventArgs<DesignAction> args)
        {
            CloseAssignRemoteMaestroLoad(null);
        }

        /// <summary>
        /// Toggles between two expanded/collapsed states. 
        /// </summary>
        /// <param name="newState"> When newState is false, this method collapses all the nodes of the domain. 
        /// When newState is true, this method expands all the nodes of the domain.</param>
        private void ToggleExpandCollapseState(bool newState)
        {
            // Walks every area in the project's domain, not only the ones in SourceCollection. The
            // flag is indexed by UIContext, so trees in other contexts keep their own expanded
            // state.
            foreach (AreaModelView areaModelView in ProjectModelView.GetInstance.DomainModelView.AllAreaModelViewCollection)
            { 
                areaModelView.IsExpanded[UIContext] = newState;
            }

        }

    }
}
