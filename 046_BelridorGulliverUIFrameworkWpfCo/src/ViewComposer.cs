/*
 * Base for composers that create a view, pair it with a view model, and later tear both down.
 * Initialize works in order: it creates the view if absent, lets subclasses create children, then
 * initializes the view model once and assigns it as the view's DataContext. The UI context is
 * stored on the view model, so without one, reads return Application and writes are dropped.
 * Destroy clears the view before destroying the view model. The generic subclass resolves its view
 * from the service locator by view type and ViewName.
 */
using System;

using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;
using Microsoft.Practices.Composite.Events; 
using Microsoft.Practices.Composite.Regions;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This abstract class represents a base for all the object.
    /// </summary>
    public abstract class ViewComposer
    {
        /// <summary>
        /// Read from the singleton on each access, not stored on the composer.
        /// </summary>
        protected ServiceLocator ServiceLocator => Belridor.Gulliver.CoreInfrastructure.Singleton<ServiceLocator>.Instance;

        /// <summary>
        /// Top-level view element
        /// </summary>
        public IView View { get; private set; }

        protected ViewModelBase ViewModel { get; set; }

        /// <summary>
        /// This property returns/sets the view type that the composer is using.
        /// This property is used when there could be a multiple views for the
        /// particular context.
        /// (E.g. "AdminDevicePropertiesView", "OperationDevicePropertiesView")
        /// </summary>
        public string ViewName { get; set; }
        #region Public Properties
        /// <summary>
        /// False when there is no view model.
        /// </summary>
        public bool IsInitialized { get { return ViewModel?.Initialized ?? false; } }
        public bool IsViewInitialized { get { return this.View != null; } }

        protected UIContext UIContext 
        { 
            get
            {
                if( ViewModel != null)
                    return this.ViewModel.UIContext;

                // NOTE - Ideally, we wouldn't substitute Application for UIContext.None, but it seems
                // that a handful of Tabs don't have a ViewModel assigned.
                return UIContext.Application;
            }

            private set
            {
                if (this.ViewModel != null)
                    this.ViewModel.SetUIContext(value);
            }
        }
        #endregion


        #region Constructors
        protected ViewComposer()
        { }

        protected ViewComposer(IViewModel viewModel)
        {
            // A view model that is not a ViewModelBase throws InvalidCastException here; null is
            // passed through.
            this.ViewModel = (ViewModelBase)viewModel;
        }

        #endregion Constructors

        #region Region Operations
        /// <summary>
        /// This property represents the parent region manager this instance 
        /// has been registered with.
        /// </summary>
        internal IRegionManager ParentRegionManager { get; set; }
        #endregion

        #region Region Mangement


        internal virtual void LoadIntoRegion(IRegion region)
        {
            // A named add lets the region find the view by ViewName later; View must already be
            // created.
            if (!string.IsNullOrEmpty(this.ViewName))
            {
                region.Add(this.View, ViewName);
            }
            else
            {
                region.Add(this.View);
            }
        }

        internal virtual void CreateChildrenInScope()
        { }
        #endregion


        #region Public Methods - Initialization / Destroy

        /// <summary>
        /// General method that combines all the operations to load the view.
        /// </summary>
        public virtual void Initialize()
        {
            EnsureViewInitialized();

            // The view must exist before this step and the next one, because InitializeDataContext
            // skips the DataContext assignment when View is null.
            CreateChildrenInScope();

            InitializeDataContext();
        }

        public virtual void InitializeView()
        {
            // Replaces any current view without destroying it; EnsureViewInitialized only calls
            // this when no view exists.
            this.View = CreateView();

            if (this.View is IUIContextAware aware)
            {
                // For those Views that are directly creating UserControls, copy the UIContext of 
                // that UserControl into ours for binding.
                this.UIContext = aware.UIContext;
            }
            else
            {
                // Usually when some other ViewComposers make use of nested other view composers.
                this.UIContext = UIContext.Application;
            }
        }


        /// <summary>
        /// Utility method that can be called by InitializeView to ensure that a View is created
        /// </summary>
        public void EnsureViewInitialized()
        {
            if (!IsViewInitialized)
            {
                InitializeView();
            }
        }
        #endregion Public Methods - Initialization / Destroy


        #region Public Methods - Destroying Composer

        /// <summary>
        /// This method is called when the composer should be disposed of. 
        /// </summary>
        public virtual void Destroy()
        {
            this.DestroyView();
            this.DestroyViewModel();
        }
        #endregion Public Methods

        #region Protected Methods

        protected abstract IView CreateView();

        internal virtual void InitializeDataContext()
        {
            // Initialize DataContext
            if (ViewModel != null)
            {
                // The Initialized flag makes Initialize run at most once per view model, while the
                // DataContext is reassigned on every call.
                if (!ViewModel.Initialized)
                {
                    ViewModel.Initialize();
                }

                if (View != null)
                {
                    View.DataContext = (object)ViewModel;
                }
            }
        }

        public virtual void DestroyView()
        {
            if (View != null)
            {
                // Null out the DataContext
                try
                {
                    View.DataContext = null;
                }
                catch (Exception)
                {
                    // Ignore exception
                }

                // If the View implements IDisposable, dispose of it
                IDisposable disposableView = View as IDisposable;
                if (disposableView != null)
                {
                    disposableView.Dispose();
                }

                // Walk the visual tree to remove event triggers
                var fe = View as FrameworkElement;
                if (fe != null)
                {
                    // Only FrameworkElement views get their triggers and drag-drop references
                    // removed from the element and its children.
                    UtilityFunctions.RemoveTriggersAndDragDropReferencesFromElementAndChildElements(fe);
                }

                // Cleared last so IsViewInitialized turns false and a later Initialize creates a
                // new view.
                View = null;
            }
        }

        internal virtual void DestroyViewModel()
        {
            if (ViewModel != null)
            {
                ViewModel.Destroy();
                // Afterwards IsInitialized is false, and UIContext falls back to Application.
                ViewModel = null;
            }
        }

        #endregion
    }


    public class ViewComposer<ViewModelType, ViewType> : ViewComposer
        where ViewModelType : IViewModel
        where ViewType : IView
    {
        /// <summary>
        /// The as cast yields null for a view model that is not a ViewModelBase, so such a composer
        /// runs with no view model instead of throwing.
        /// </summary>
        public ViewComposer(ViewModelType viewModel) : base((object)viewModel as ViewModelBase) { }

        protected override IView CreateView()
        {
            // ViewName may be null and is passed through unchanged.
            return (IView)ServiceLocator.GetView(typeof(ViewType), ViewName);
        }
    }
}
