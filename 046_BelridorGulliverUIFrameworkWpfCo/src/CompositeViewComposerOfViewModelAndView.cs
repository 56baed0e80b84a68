/*
 * Adds a typed view model on top of the view-typed composer, plus a popup registration that reuses
 * this composer's own view model instead of resolving a new one.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Type safe version of  CompositeViewComposer.
    /// </summary>
    /// <typeparam name="ViewModelType"></typeparam>
    /// <typeparam name="ViewType"></typeparam>
    public abstract class CompositeViewComposer<ViewModelType, ViewType> : CompositeViewComposer<ViewType>
        where ViewType : IView
        where ViewModelType : ViewModelBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="viewModel"></param>
        protected CompositeViewComposer(ViewModelType viewModel): base(viewModel)
        {
        }

        /// <summary>
        /// Type safe ViewModel implementation.
        /// </summary>
        protected ViewModelType ViewModel
        {
            // Throws InvalidCastException if the base holds a view model of another type.
            get { return (ViewModelType)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// This method registers a specified view as a pop up view using the viewmodel that the view composer was first created with.
        /// </summary>
        /// <typeparam name="TView">View MUST implment IPopupView. This method registers a specified view as a pop up view using the viewmodel that the view composer was first created with.</typeparam>
        /// <param name="key">Key is used for registering and loading the pop up view</param>
        /// <param name="viewName">This indetifies displayways.xml entry that modifies the ViewComposers or ViewTemplate property default behaviors.</param>
        protected void RegisterPopUpWithSharedViewModel<TView>(string key, string? viewName = null) where TView : IView
        {
            // The factory reads ViewModel when the popup's composer is first created, not at
            // registration, so a view model replaced in between is the one the popup receives.
            RegisterViewAsPopUp<ViewComposer<ViewModelType, TView>>(key, viewName, () => new ViewComposer<ViewModelType, TView>(ViewModel));
        }
    }
}
