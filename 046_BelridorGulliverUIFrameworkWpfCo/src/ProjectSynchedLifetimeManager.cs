/*
 * Ties a Unity container-controlled singleton to the open project: on the CloseProject UI event
 * the cached instance is dropped, so the next resolve creates a fresh one.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Unity;
using Unity.Lifetime;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class ProjectSynchedLifetimeManager : ContainerControlledLifetimeManager
    {
        public ProjectSynchedLifetimeManager()
            : base()
        {
            Singleton<ServiceLocator>.Instance.GetEventMessenger()
                .SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnProjectClosed, UICommunicationType.CloseProject);
        }

        void OnProjectClosed(UICommunicationEventArgs args)
        {
            this.RemoveValue();
            // Unity 5 lets a container-controlled value be set once; the next resolve makes a new one.
            Get = TryGet = SynchronizedGetValue;
            Set = SynchronizedSetValue;
        }
    }
}
