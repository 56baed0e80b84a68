/*
 * Composes nested screens from child view composers placed into named Prism regions, and registers
 * popup dialogs owned by the composer. AddViewComposerToRegion only records children.
 * LoadViewsIntoRegions, reached through LoadIntoRegion or CreateChildrenInScope, stores the region
 * manager, loads each child at once or queues it on the dispatcher, and then announces every
 * registered popup key. Popups are registered with the dialog service, and their composers are
 * created only when a dialog first needs one. Destroy aborts queued loads, removes and destroys
 * children region by region, unregisters popups and clears the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;


namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Composes Views using regions. The ViewComposer provides an easy way to: 
    /// - Specify what Views are to be instantiated on what region when the ViewComposer is loaded within another ViewComposer's children,
    /// so that if the parent view composer instantiates its own child ViewComposers in its own regions, it now also instantiates its children's
    /// children views into the children ViewComposers regions
    /// - Specify how the instantiated views are to appear in the view (ie StackPanel, Canvas, or any better inherited from Panel)
    /// - Apply margins around each child view
    /// - Create nested views by leveraging the region prism library. This is accomplished by loading another ViewComposer into the isolate scope 
    /// of a prism region.
    /// - Load popup views when ready.
    /// - Access the parent ViewComposer
    /// - Clean up children views when a ViewComposer is destroyed.
    /// </summary>
    public abstract class CompositeViewComposer : ViewComposer
    {
        // This Dictionary keeps track of what ViewComposer's are added to what Regions.
        // String is the region name, IDictionary is the ViewComposers and Load in background flag as bool. 
        // A load in background of false directs the Prism to load the view immediately instead of using Prism's deferred loading.
        private readonly Dictionary<string, OrderedDictionary> childrenViewComposerToRegionMap = [];

        /// <summary>
        /// Popup keys this composer has registered with the dialog service; LoadViewsIntoRegions
        /// announces each of them and Destroy unregisters each one.
        /// </summary>
        private readonly HashSet<string> registeredPopupKeys = [];

        /// <summary>
        /// Background loads queued by EnqueDispatcherOperation, kept so that Destroy can abort the
        /// ones that have not run yet.
        /// </summary>
        private readonly IList<DispatcherOperation> dispatcherOperations = new List<DispatcherOperation>();

        #region Region Management Data Members
        /// <summary>
        /// Assigned by LoadViewsIntoRegions. While it is null, RegisterControl and
        /// ActivateViewInRegion do nothing, but the destroy paths and CreateViewComposer
        /// dereference it and throw.
        /// </summary>
        private IRegionManager? regionManager;
        /// <summary>
        /// The scoped manager that this composer's own regions live in; once it is set,
        /// CreateChildrenInScope returns early, so children are loaded into a scope only once.
        /// </summary>
        private IRegionManager? scopedRegionManager;
        #endregion

        #region Constructors
        protected CompositeViewComposer() 
            : this(null)
        {
        }

        /// <summary>
        /// ConfigureEventSubscriptions is virtual and runs here, before any derived constructor
        /// body, so an override sees derived fields still at their default values.
        /// </summary>
        protected CompositeViewComposer(IViewModel? viewModel): base(viewModel)
        {
            ConfigureEventSubscriptionsInternal();
        }
        #endregion

        private void ConfigureEventSubscriptionsInternal()
        {
            ConfigureEventSubscriptions();
        }

        #region Protected Child Management
        protected IUIEventMessenger EventMessenger
        {
            get { return ServiceLocator.GetEventMessenger(); }
        }

        private IDialogService DialogService
        {
            get { return ServiceLocator.GetDialogService(); }
        }

        protected void AddViewComposerToRegion(string regionName, params ViewComposer[] viewComposers)
        {
            this.AddViewComposerToRegion(regionName, false, viewComposers);
        }

        /// <summary>
        /// Only records the children; nothing loads until LoadViewsIntoRegions. The region's entry
        /// is created on first use and keeps insertion order, which becomes the load order. Adding
        /// the same composer twice to one region throws, because OrderedDictionary rejects
        /// duplicate keys.
        /// </summary>
        protected void AddViewComposerToRegion(string regionName, bool loadInBackground, params ViewComposer[] viewComposers)
        {
            OrderedDictionary? viewComposerToLoadInBackground;
            if (!this.childrenViewComposerToRegionMap.TryGetValue(regionName, out viewComposerToLoadInBackground))
            {
                viewComposerToLoadInBackground = [];
                this.childrenViewComposerToRegionMap.Add(regionName, viewComposerToLoadInBackground);
            }

            foreach (var viewComposer in viewComposers)
            {
                viewComposerToLoadInBackground.Add(viewComposer, loadInBackground);
            }
        }

        /// <summary>
        /// Inserts at a position with loadInBackground set to false, but only into a region that
        /// already has an entry; for an unknown region the call does nothing. The index must lie
        /// between 0 and the current count.
        /// </summary>
        protected void AddViewComposerToRegion(string regionName, ViewComposer viewComposer, int index)
        {
            if (childrenViewComposerToRegionMap.ContainsKey(regionName))
            {
                childrenViewComposerToRegionMap[regionName].Insert(index, viewComposer, false);
            }
        }

        /// <summary>
        /// Returns the live map entry, not a copy, keyed by composer with the background flag as
        /// the value; returns null when the region has no entry.
        /// </summary>
        protected IDictionary? GetChildrenViewComposers(string regionName)
        {
            if (!this.childrenViewComposerToRegionMap.TryGetValue(regionName, out OrderedDictionary? viewComposersAndLoadInBackground))
                return null;
            return viewComposersAndLoadInBackground;
        }
        #endregion

        /// <summary>
        /// Attaches this composer's region manager and the region name to a control created in
        /// code; before LoadViewsIntoRegions has run it does nothing.
        /// </summary>
        public void RegisterControl(DependencyObject control, string regionName)
        {
            if (this.regionManager != null)
            {
                RegionManager.SetRegionManager(control, this.regionManager);
                RegionManager.UpdateRegions();
                RegionManager.SetRegionName(control, regionName);
            }
        }

        public void LoadViewsIntoRegions(IRegionManager regionManager)
        {
            this.regionManager = regionManager;

            foreach (var (regionName, viewComposersLoadInBackground) in this.childrenViewComposerToRegionMap)
            {
                foreach (ViewComposer viewComposer in viewComposersLoadInBackground.Keys)
                {
                    var loadInBackground = false;

                    // In LargeSystemMode the stored flag is ignored and every child loads
                    // immediately.
                    if (!GulliverConfiguration.Instance.LargeSystemMode)
                    {
                        loadInBackground = (bool)viewComposersLoadInBackground[viewComposer]!;
                    }

                    // Example: a region Main holding A (false) and B (true) loads A now and queues
                    // B at Background priority, so B's view appears after the popup events below
                    // have fired.
                    if (loadInBackground)
                    {
                        // The typed delegate lets the dispatcher call LoadViewIntoRegion later
                        // with these three arguments; the operation is tracked so that Destroy can
                        // abort it.
                        EnqueDispatcherOperation(new UICompositionAction(LoadViewIntoRegion), DispatcherPriority.Background, viewComposer, regionName, regionManager);
                    }
                    else
                    {
                        LoadViewIntoRegion(viewComposer, regionName, regionManager);
                    }
                }
            }

            // Designating registered popup is ready to be opened
            lock (this.registeredPopupKeys)
            {
                // Fired after all immediate loads, so listeners learn the popups are ready once
                // the composer's regions have a manager.
                foreach (var key in this.registeredPopupKeys)
                {
                    FirePopupInitializedEvent(key);
                }
            }

        }

        /// <summary>
        /// Published in the Application context, with the popup key as the payload.
        /// </summary>
        private void FirePopupInitializedEvent(string key)
        {
            this.EventMessenger.PublishEvent<PopupInitializedEvent, UIEventArgs<string>>(new UIEventArgs<string>(UIContext.Application, key));
        }

        /// <summary>
        /// Pending background loads are aborted first, so no queued LoadViewIntoRegion runs against
        /// a composer that is being destroyed. Region names and popup keys are copied before
        /// looping, because DestroyViewsInRegion and UnregisterPopup remove entries from the
        /// collections being walked.
        /// </summary>
        public override void Destroy()
        {
            ClearDispatcherOperations();
            var regionNames = new string[this.childrenViewComposerToRegionMap.Keys.Count];
            this.childrenViewComposerToRegionMap.Keys.CopyTo(regionNames, 0);

            foreach (var regionName in regionNames)
            {
                this.DestroyViewsInRegion(regionName);
            }

            foreach (var registeredPopupKey in registeredPopupKeys.ToList())
            {
                this.UnregisterPopup(registeredPopupKey);
            }
            this.childrenViewComposerToRegionMap.Clear();
            base.Destroy();
        }

        protected void DestroyViewsInPopup(string key)
        {
            UnregisterPopup(key);
        }

        /// <summary>
        /// Unlike DestroyViewsInPopup and DestroyUserControlInPopup, which unregister the key, this
        /// only unloads the dialog's view and leaves the key registered.
        /// </summary>
        protected void DestroyPopupView(string key)
        {
            DialogService.UnloadDialogView(key);
        }

        protected void DestroyUserControlInPopup(string key)
        {
            UnregisterPopup(key);
        }

        // Maintain Dispatcher Queue that can be easily cleared when ViewComposer is destroyed
        // Specifically used for queueing up DeferredLoad to run after the Window is visible
        private DispatcherOperation? EnqueDispatcherOperation(Delegate action, DispatcherPriority priority, params object?[]? args)
        {
            // Uses the dispatcher of the calling thread, not this object's Dispatcher; a null
            // result is returned without being tracked.
            var ret = UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, action, priority, args);
            if (ret != null)
            {
                this.dispatcherOperations.Add(ret);
            }

            return ret;
        }

        /// <summary>
        /// Completed operations are simply dropped, and the list is emptied so that a second
        /// Destroy finds nothing to abort.
        /// </summary>
        private void ClearDispatcherOperations()
        {
            foreach (var operation in this.dispatcherOperations)
            {
                if (operation.Status != DispatcherOperationStatus.Completed)
                {
                    operation.Abort();
                }
            }
            this.dispatcherOperations.Clear();
        }

        #region Popup View Management

        /// <summary>
        /// Popup View Management. Views in a popup can only be loaded from 
        /// one region. So there should only be one ViewComposer, whose CreateViews() method
        /// creates all the Views going to the popup. To avoid nesting popups,
        /// use one popup to load everything.
        /// </summary>
        /// <typeparam name="TViewComposer"></typeparam>
        /// <param name="key">Key is used to load that popup view.</param>
        /// <param name="viewName">This creates a ViewComposer thats view name is overriden</param>
        /// <param name="getComposer">This stores how a particular ViewComposer should be created.</param>
        protected void RegisterViewAsPopUp<TViewComposer>(string key, string? viewName = null, Func<TViewComposer>? getComposer = null)
            where TViewComposer : ViewComposer
        {
            // An empty key is rejected the same way as a null one.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Composer types that are not valid for the current product type are skipped silently:
            // nothing is registered and the key is not recorded.
            if (ValidProductTypesAttribute.IsValidForCurrentProductType(typeof(TViewComposer)))
            {
                // Without a factory the composer comes from the service locator, but only when the
                // dialog first asks for it.
                RegisterPopup(new LazyViewComposerDialogInstantiation<TViewComposer>(this, key, viewName, getComposer ?? Singleton<ServiceLocator>.Instance.GetViewComposer<TViewComposer>));
            }
        }

        /// <summary>
        /// Popup View Management. Views in a popup can only be loaded from 
        /// one region. So there should only be one ViewComposer, whose CreateViews() method
        /// creates all the Views going to the popup. To avoid nesting popups,
        /// use one popup to load everything.
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <typeparam name="TView"></typeparam>
        /// <param name="key">Key is used to load that popup view.</param>
        /// <param name="viewName">This creates a ViewComposer thats view name is overriden.</param>
        protected void RegisterViewAsPopUp<TViewModel, TView>(string key, string? viewName = null)
            where TViewModel : IViewModel
            where TView : IView
        {
            RegisterViewAsPopUp<ViewComposer<TViewModel, TView>>(key, viewName, null);
        }

        /// <summary>
        /// Registers an already created user control as a popup.
        /// </summary>
        /// <param name="key">Key is used to load that popup view.</param>
        /// <param name="userControl">The user control shown in the popup.</param>
        protected void RegisterUserControlAsPopUp(string key, UserControl userControl)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            ArgumentNullException.ThrowIfNull(userControl);
            RegisterPopup(new UserControlDialogInstantiation(key, userControl));
        }

        /// <summary>
        /// Creates its composer on the first access of ViewComposer, from EnsurePreloaded or
        /// GetView. UnloadView and Destroy go through CreatedViewComposer, so they never create a
        /// composer just to tear it down.
        /// </summary>
        private class LazyViewComposerDialogInstantiation<T> : DialogInstantiation where T : ViewComposer
        {
            public CompositeViewComposer Parent { get; }

            private Lazy<T> ViewComposerLazy { get; }

            public ViewComposer? ViewComposer => ViewComposerLazy.Value;

            public ViewComposer? CreatedViewComposer => ViewComposerLazy.IsValueCreated ? ViewComposerLazy.Value : null;

            public LazyViewComposerDialogInstantiation(CompositeViewComposer parent, string key, string? viewName, Func<T> getViewComposer) : base(key)
            {
                Parent = parent;

                // The view name override is applied once, when the composer is created.
                ViewComposerLazy = new Lazy<T>(() =>
                {
                    var vc = getViewComposer();
                    // If a new name is specified, overwrite the ViewComposer default
                    if (viewName != null)
                        vc.ViewName = viewName;
                    return vc;
                });
            }

            public override void EnsurePreloaded()
            {
                // Takes the parent's region manager as it is at the time of the call, which is
                // null until the parent has run LoadViewsIntoRegions.
                ViewComposer!.ParentRegionManager = Parent.regionManager;
                ViewComposer.Initialize();
            }

            public override UserControl? GetView()
            {
                // Creates the composer if needed; returns null when its view is not a UserControl.
                return ViewComposer?.View as UserControl;
            }

            public override void UnloadView()
            {
                CreatedViewComposer?.DestroyView();
            }

            public override void Destroy()
            {
                CreatedViewComposer?.Destroy();
            }
        }

        /// <summary>
        /// This is necessary because we want to be able to register
        /// a popup BEFORE the view composer is actually loaded into
        /// the window (say an activity switch dialog).
        /// </summary>
        private void RegisterPopup(DialogInstantiation instantiation)
        {
            // The dialog service is told first and the key is recorded only once Register returns,
            // so a registration that throws leaves the set unchanged.
            ArgumentNullException.ThrowIfNull(instantiation);
            DialogService.Register(instantiation);
            lock (registeredPopupKeys)
            {
                registeredPopupKeys.Add(instantiation.Key);
            }
        }

        private void UnregisterPopup(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            DialogService.Unregister(key);
            lock (registeredPopupKeys)
            {
                registeredPopupKeys.Remove(key);
            }
        }

        /// <summary>
        /// This creates a composer for a popup. The dialog now will know about a viewcomposer/view, but is not
        /// yet opened.
        /// </summary>
        /// <typeparam name="VC"></typeparam>
        /// <param name="popupKey"></param>
        protected void CreatePopupViewComposer<VC>(string popupKey) where VC : ViewComposer
        {
            // Runs in the order register, announce, prepare, so PopupInitializedEvent listeners
            // hear of the key before the dialog service prepares it. If the product-type check
            // skips registration, the event and PrepareDialog still run for the key.
            this.RegisterViewAsPopUp<VC>(popupKey, null, null);
            FirePopupInitializedEvent(popupKey);
            DialogService.PrepareDialog(popupKey);
        }

        /// <summary>
        /// This creates a composer for a popup. The dialog now will know about a viewcomposer/view, but is not
        /// yet opened. Uses the default view for that view model.
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <typeparam name="TView"></typeparam>
        /// <param name="popupKey"></param>
        protected void CreatePopupViewComposer<TViewModel, TView>(string popupKey)
            where TViewModel : IViewModel
            where TView : IView
        {
            CreatePopupViewComposer<ViewComposer<TViewModel, TView>>(popupKey);
        }

        /// <summary>
        /// This creates or reactivates a popup composer.
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <typeparam name="TView"></typeparam>
        /// <param name="popupKey"></param>
        protected void LoadPopupViewComposer<TViewModel, TView>(string popupKey)
           where TViewModel : IViewModel
           where TView : IView
        {
            LoadPopupViewComposer<ViewComposer<TViewModel, TView>>(popupKey);
        }

        /// <summary>
        /// This creates or reactivates a popup composer.
        /// </summary>
        /// <typeparam name="VC"></typeparam>
        /// <param name="popupKey"></param>
        protected void LoadPopupViewComposer<VC>(string popupKey) where VC : ViewComposer
        {
            // A key already in the set is reused as it stands, whatever composer type registered
            // it: VC is ignored and the dialog is only announced and prepared again.
            if (registeredPopupKeys.Contains(popupKey))
            {
                FirePopupInitializedEvent(popupKey);
                DialogService.PrepareDialog(popupKey);
            }
            else
            {
                CreatePopupViewComposer<VC>(popupKey);
            }
        }

        #endregion

        #region Standard Destroy View or Views
        /// <summary>
        /// Unloads all Views in the specified region and destroys all added ViewComposers and it children in that region.
        /// </summary>
        /// <param name="regionName"></param>
        protected void DestroyViewsInRegion(string regionName)
        {
            // Takes a snapshot of the composers before looping. A view is removed from the Prism
            // region only when the region still holds it, each composer is destroyed whether or
            // not it had a view, and the region's entry is then dropped.
            IDictionary? viewComposersAndLoadInBackground = GetChildrenViewComposers(regionName);
            if (viewComposersAndLoadInBackground == null)
                return;

            var viewComposers = viewComposersAndLoadInBackground.Keys.OfType<ViewComposer>().ToList();

            foreach (var viewComposer in viewComposers)
            {
                // The region manager is dereferenced only for composers that have a view, so it
                // must be assigned by then.
                if (viewComposer.View != null && regionManager!.Regions[regionName].Views.Contains(viewComposer.View))
                {
                    regionManager.Regions[regionName].Remove(viewComposer.View);
                }
                viewComposer.Destroy();
            }
            childrenViewComposerToRegionMap.Remove(regionName);
        }

        /// <summary>
        /// Unloads View in the specified region and destroys added ViewComposer for that view.
        /// </summary>
        /// <param name="regionName"></param>
        /// <param name="view"></param>
        protected void DestroyViewInRegion(string regionName, IView view)
        {
            IDictionary? viewComposersAndLoadInBackground = GetChildrenViewComposers(regionName);
            if (viewComposersAndLoadInBackground == null)
                return;
            // Matches by reference on View and takes only the first match; composers with a
            // different view are left untouched.
            var viewComposer = viewComposersAndLoadInBackground.Keys.OfType<ViewComposer>().FirstOrDefault(vc => vc.View == view);
            if (viewComposer != null)
            {
                this.regionManager!.Regions[regionName].Remove(viewComposer.View);
                viewComposer.Destroy();
                viewComposersAndLoadInBackground.Remove(viewComposer);
            }

            // Dropping an emptied entry makes GetChildrenViewComposers return null for this region
            // afterwards; this check also runs when no composer matched.
            if (viewComposersAndLoadInBackground.Keys.Count == 0)
            {
                childrenViewComposerToRegionMap.Remove(regionName);
            }
        }
        #endregion


        #region Activate/Deactivate

        #region Activate
        /// <summary>
        /// Calls Activate on the View with the given name in the named Region.
        /// </summary>
        /// <param name="regionName"></param>
        /// <param name="viewName"></param>
        protected void ActivateViewInRegion(string regionName, string viewName)
        {
            // Does nothing before the region manager is set. A view name that is not found is
            // ignored, while a null region throws a BelridorException.
            if (regionManager != null)
            {
                var region = regionManager.Regions[regionName];
                if (region == null)
                {
                    throw new BelridorException(I18NStringKey.utilityviews_datanotretrieved);
                }
                object? view = region.GetView(viewName);
                if (view != null)
                {
                    region.Activate(view);
                }
            }
        }

        #endregion

        #region Deactivate
        /// <summary>
        /// Calls Deactivate on Each View in the Named Region.
        /// </summary>
        /// <param name="regionName"></param>
        protected void DeActivateViewsInRegion(string regionName)
        {
            IDictionary? viewComposersAndLoadInBackground = GetChildrenViewComposers(regionName);
            if (viewComposersAndLoadInBackground == null)
                return;
            if (regionManager != null)
            {
                // Deactivates only the views of composers this object recorded, not every view the
                // region holds.
                foreach (var viewComposer in viewComposersAndLoadInBackground.Keys.OfType<ViewComposer>())
                {
                    if (viewComposer.View != null && regionManager.Regions[regionName].Views.Contains(viewComposer.View))
                    {
                        regionManager.Regions[regionName].Deactivate(viewComposer.View);
                    }
                }
            }
        }
        #endregion
        #endregion

        protected void LoadIntoIsolatedScope()
        {
            // Sets the parent before Initialize; CreateChildrenInScope returns early while
            // ParentRegionManager is null.
            this.ParentRegionManager = ServiceLocator.Get<RegionManager>();
            this.Initialize();
        }

        protected virtual void ConfigureEventSubscriptions()
        {
        }

        protected ViewComposer<TViewModel, TView> CreateViewComposer<TViewModel, TView>(string regionName, string? viewName = null)
            where TViewModel : IViewModel
            where TView : IView
        {
            return CreateViewComposer<ViewComposer<TViewModel, TView>>(regionName, viewName);
        }

        /// <summary>
        /// Records and loads the child at once, ignoring background loading and LargeSystemMode;
        /// the region manager must already have been set by LoadViewsIntoRegions.
        /// </summary>
        protected VC CreateViewComposer<VC>(string regionName, string? viewName = null) where VC : ViewComposer
        {
            var vc = ServiceLocator.GetViewComposer<VC>();

            if (viewName != null)
            {
                vc.ViewName = viewName;
            }

            this.AddViewComposerToRegion(regionName, vc);
            this.LoadViewIntoRegion(vc, regionName, this.regionManager!);

            return vc;
        }

        private delegate void UICompositionAction(ViewComposer viewComposer, string regionName, IRegionManager regionManager);

        private void LoadViewIntoRegion(ViewComposer viewComposer, string regionName, IRegionManager regionManager)
        {
            // Composers that are not valid for the current product type are neither initialized
            // nor placed, yet ComposerInitializedEvent is still published for them.
            if (ValidProductTypesAttribute.IsValidForCurrentProductType(viewComposer.GetType()))
            {
                viewComposer.Initialize();
                viewComposer.LoadIntoRegion(regionManager.Regions[regionName]);
            }
            this.EventMessenger.PublishEvent<ComposerInitializedEvent, UIEventArgs<ViewComposer>>(new UIEventArgs<ViewComposer>(UIContext.Application, viewComposer));
        }

        internal override void LoadIntoRegion(IRegion region)
        {
            // Adding with scope creation set to true gives the view its own Prism region manager,
            // so this composer's children load into regions inside its view without name clashes
            // with siblings.
            this.scopedRegionManager = region.Add(this.View, this.ViewName, true);
            this.LoadViewsIntoRegions(this.scopedRegionManager);
        }

        internal override void CreateChildrenInScope()
        {
            // Returns when there is no parent manager or a scope already exists, so a composer
            // placed through LoadIntoRegion, or one already scoped, never loads its children
            // twice.
            if (ParentRegionManager == null || scopedRegionManager != null)
                return;

            scopedRegionManager = ParentRegionManager.CreateRegionManager();
            // The view must be a DependencyObject. UpdateRegions lets region names declared in the
            // view attach to the new scope before the children are loaded into them.
            RegionManager.SetRegionManager((DependencyObject)this.View, scopedRegionManager);
            RegionManager.UpdateRegions();

            LoadViewsIntoRegions(scopedRegionManager);
        }
    }
}
