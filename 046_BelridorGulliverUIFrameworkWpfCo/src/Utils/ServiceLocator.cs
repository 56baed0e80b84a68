/*
 * Written for the build (the first commit names it and lacks it): the one place from which views,
 * view models, composers and the UI services are had. The bootstrapper hands it the Unity container
 * (Container) and the product's application context (ApplicationContext); services and composers
 * are resolved from the container, views from the application context.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Unity;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public class ServiceLocator : Singleton<ServiceLocator>
    {
        private ServiceLocator()
        {
        }

        public IUnityContainer Container { get; set; }

        public ApplicationContext ApplicationContext { get; set; }

        public T Get<T>() => Container.Resolve<T>();

        public IView GetView(Type viewType) => ApplicationContext.GetView(viewType);

        public IView GetView(Type viewType, string viewName) => ApplicationContext.GetView(viewType, viewName);

        public T GetViewModel<T>() => Get<T>();

        public T GetViewComposer<T>() where T : ViewComposer => Get<T>();

        public ViewComposer<TViewModel, TView> GetViewComposer<TViewModel, TView>() where TViewModel : IViewModel where TView : IView =>
            Get<ViewComposer<TViewModel, TView>>();

        public IUIEventMessenger GetEventMessenger() => Get<IUIEventMessenger>();

        public IDialogService GetDialogService() => Get<IDialogService>();

        public IMessageDialogService GetMessageDialogService() => Get<IMessageDialogService>();

        public IOpenFileService GetOpenFileService() => Get<IOpenFileService>();

        public ISaveFileService GetSaveFileService() => Get<ISaveFileService>();

        public IFolderBrowserService GetFolderBrowserService() => Get<IFolderBrowserService>();

        public IExtendedMouseOperations GetMouseOperationService() => Get<IExtendedMouseOperations>();

        public IExtendedKeyboardOperations GetKeyboardOperationService() => Get<IExtendedKeyboardOperations>();
    }
}
