/*
 * Base view model for the project tree panels: it builds a shared set of tree commands whose
 * handlers and can-execute checks are virtual no-ops or always true, so a derived tree overrides
 * only what it supports. It owns the selected node and, on every change, publishes a deselect
 * event for the old node and a select event for the new one through the event messenger, and it
 * republishes the current selection when a UI state query arrives. A one-time
 * OnApplicationTabChanged hook fires the first time the application context selects this tree's
 * ParentMainTab. Expanding or collapsing the whole tree goes through IsTreeExpanded.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    public abstract class TreeViewModel : ProcessorSystemAwareViewModelBase
    {
        private DomainObjectModelViewBase selectedNode;
        private bool? isTreeExpanded;
        /// <summary>
        /// Set once the tab hook has run and never reset here, so later selections of the same tab
        /// do not call the hook again.
        /// </summary>
        private bool isViewModelInitialized;
        /// <summary>
        /// Tab whose selection triggers the one-time hook; while it is null the hook never runs.
        /// </summary>
        protected ApplicationMainTab ParentMainTab { get; set; }

        #region TreeView Properties

        /// <summary>
        /// Gets the source collection for this tree-view.
        /// </summary>
        public abstract ICollection SourceCollection { get; }

        /// <summary>
        /// Base setup runs first; each command is then bound to its virtual handler and, where
        /// given, its virtual can-execute predicate.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            SelectedItemChangedCommand = new DelegateCommand<object>(SelectedItemChanged);
            MouseDoubleClickCommand = new DelegateCommand<object>(MouseDoubleClick);
            MouseDownCommand = new DelegateCommand<object>(MouseDown);
            EnterKeyPressedCommand = new DelegateCommand<object>(EnterKeyPressed);
            EscapeKeyPressedCommand = new DelegateCommand<object>(EscapeKeyPressed);
            LeftArrowKeyPressedCommand = new DelegateCommand<object>(LeftArrowKeyPressed);
            RightArrowKeyPressedCommand = new DelegateCommand<object>(RightArrowKeyPressed);
            SpaceKeyPressedCommand = new DelegateCommand<object>(SpaceKeyPressed, CanSpaceKeyPressed);
            DeleteCommand = new DelegateCommand<object>(Delete, CanExecuteDelete);
            ControlInsertKeysPressedCommand = new DelegateCommand<object>(ControlInsertKeysPressed, CanControlInsertKeysPressed);
            InsertKeyPressedCommand = new DelegateCommand<object>(InsertKeyPressed, CanInsertKeyPressed);
            CopyCommand = new DelegateCommand<object>(Copy, CanCopy);
            CutCommand = new DelegateCommand<object>(Cut, CanCut);
            PasteCommand = new DelegateCommand<object>(Paste, CanPaste);
            EditCommand = new DelegateCommand<object>(Edit, CanEdit);
            ExpandCollapseAllCommand = new DelegateCommand<object>(ToggleExpandCollapseAllState);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<UIStateQueryEvent, UIEventArgs>(OnUIStateQuery);
        }

        /// <summary>
        /// Defaults to SourceCollection itself; being virtual, a derived tree may return a
        /// different sequence.
        /// </summary>
        public virtual IEnumerable AreasCollectionView
        {
            get { return SourceCollection; }
        }

        public ProjectModelView ProjectModelView
        {
            get { return ProjectModelView.GetInstance; }
        }

        public DomainObjectModelViewBase SelectedNode
        {
            get { return selectedNode; }
            set
            {
                // Order matters: ObjectDeSelectedEvent carries the previous node (null on the
                // first selection), then the field changes, the SelectedNodeChanged hook runs,
                // bindings are notified, and only then ObjectSelectedEvent carries the new node.
                // Setting the same instance publishes nothing; setting null publishes a select
                // event with null data.
                if (value != selectedNode)
                {
                    // Deselect the old node
                    var args = new UIEventArgs(UIContext, selectedNode);
                    EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);

                    selectedNode = value;

                    SelectedNodeChanged();

                    RaisePropertyChangedEvent(nameof(SelectedNode));

                    args = new UIEventArgs(UIContext, selectedNode);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                }
            }
        }


        public ProductType CurrentProductType
        {
            get { return GulliverConfiguration.Instance.ProductType; }
        }


        public bool? IsTreeExpanded
        {
            get { return isTreeExpanded; }
            set
            {
                isTreeExpanded = value;
                RaisePropertyChangedEvent(nameof(IsTreeExpanded));
            }
        }

        public virtual bool IsExpandCollapseContextMenuRequired
        {
            get
            {
                // The expand/collapse-all menu entry is hidden when the configured product type
                // satisfies IsQuantumOrMyRoomProduct and offered for every other product type.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    return false;
                }

                return true;
            }
        }

        #endregion // TreeView Properties

        #region Methods

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);

            // Only selections in the application context are checked as possible tab changes;
            // other contexts get only the base handling.
            if (eventArguments.UIContext == UIContext.Application)
            {
                this.OnApplicationTabChanged(eventArguments);
            }
        }

        private void OnApplicationTabChanged(UIEventArgs args)
        {
            // Fires the overridable hook on the first application-context selection whose data is
            // exactly ParentMainTab.
            if (ParentMainTab != null && args.Data == ParentMainTab && !isViewModelInitialized)
            {
                isViewModelInitialized = true;
                this.OnApplicationTabChanged();
            }
        }

        /// <summary>
        /// Republishes the current node as selected so whoever asks for the UI state learns the
        /// selection; nothing is sent when no node is selected.
        /// </summary>
        protected virtual void OnUIStateQuery(UIEventArgs args)
        {
            if (selectedNode != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, selectedNode));
            }
        }

        /// <summary>
        /// Called from the SelectedNode setter after the field changes and before bindings are
        /// notified.
        /// </summary>
        protected virtual void SelectedNodeChanged()
        {
        }

        protected virtual void OnApplicationTabChanged()
        {
        }

        #endregion // Methods

        #region Commands

        public ICommand SelectedItemChangedCommand { get; private set; }

        /// <summary>
        /// A parameter that is not a DomainObjectModelViewBase becomes null and clears the
        /// selection. When switching away, the old node is first put back into View mode; selecting
        /// a node equal to the current one changes nothing.
        /// </summary>
        protected virtual void SelectedItemChanged(object parameter)
        {
            var selectedModel = parameter as DomainObjectModelViewBase;

            if (SelectedNode != null)
            {
                if (selectedModel == null || !selectedModel.Equals(SelectedNode))
                {
                    SelectedNode.Mode = ModelViewModes.View;
                    SelectedNode = selectedModel;
                }
            }
            else
            {
                this.SelectedNode = selectedModel;
            }
        }

        public ICommand MouseLeaveCommand { get; protected set; }

        public ICommand MouseDoubleClickCommand { get; private set; }
        protected virtual void MouseDoubleClick(object parameter)
        {
        }

        public ICommand MouseDownCommand { get; private set; }
        protected virtual void MouseDown(object parameter)
        {
        }

        public ICommand EnterKeyPressedCommand { get; private set; }
        protected virtual void EnterKeyPressed(object parameter)
        {
        }

        public ICommand EscapeKeyPressedCommand { get; private set; }
        protected virtual void EscapeKeyPressed(object parameter)
        {
        }

        public ICommand LeftArrowKeyPressedCommand { get; private set; }
        protected virtual void LeftArrowKeyPressed(object parameter)
        {
        }

        public ICommand RightArrowKeyPressedCommand { get; private set; }
        protected virtual void RightArrowKeyPressed(object parameter)
        {
        }

        public ICommand EditCommand { get; private set; }
        protected virtual void Edit(object parameter)
        {
        }

        /// <summary>
        /// The can-execute predicates here all return true, so each command stays enabled until a
        /// derived tree overrides its check.
        /// </summary>
        protected virtual bool CanEdit(object parameter)
        {
            return true;
        }

        public ICommand SpaceKeyPressedCommand { get; private set; }
        protected virtual void SpaceKeyPressed(object parameter)
        {
        }

        protected virtual bool CanSpaceKeyPressed(object parameter)
        {
            return true;
        }

        public ICommand DeleteCommand { get; private set; }
        protected virtual void Delete(object parameter)
        {
        }

        protected virtual bool CanExecuteDelete(object parameter)
        {
            return true;
        }

        public ICommand ControlInsertKeysPressedCommand { get; private set; }
        protected virtual void ControlInsertKeysPressed(object parameter)
        {
        }

        protected virtual bool CanControlInsertKeysPressed(object parameter)
        {
            return true;
        }

        public ICommand InsertKeyPressedCommand { get; private set; }
        protected virtual void InsertKeyPressed(object parameter)
        {
        }

        protected virtual bool CanInsertKeyPressed(object parameter)
        {
            return true;
        }

        public ICommand CopyCommand { get; private set; }
        protected virtual void Copy(object parameter)
        {
        }

        protected virtual bool CanCopy(object parameter)
        {
            return true;
        }

        public ICommand CutCommand { get; private set; }
        protected virtual void Cut(object parameter)
        {
        }

        protected virtual bool CanCut(object parameter)
        {
            return true;
        }

        public ICommand PasteCommand { get; private set; }
        protected virtual void Paste(object parameter)
        {
        }

        protected virtual bool CanPaste(object parameter)
        {
            return true;
        }

        public ICommand ExpandCollapseAllCommand { get; private set; }

        /// <summary>
        /// Convert.ToBoolean accepts a bool, a "True" or "False" string, or null (giving false);
        /// other strings throw FormatException. The setter notifies even when the value is
        /// unchanged.
        /// </summary>
        protected virtual void ToggleExpandCollapseAllState(object args)
        {
            var expand = Convert.ToBoolean(args, CultureInfo.InvariantCulture);
            this.IsTreeExpanded = expand;
        }

        #endregion //Commands
    }
}
