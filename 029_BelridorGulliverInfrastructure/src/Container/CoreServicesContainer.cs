/*
 * Supplies the global preference manager that is not tied to a product, through the shared
 * singleton container. RegisterServices runs when Init is called on
 * CoreServicesContainer.Instance. GetNonProductSpecificGlobalPreferenceManager works only after
 * that, since it resolves from the container Init built.
 */
using Autofac;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;

namespace Belridor.Gulliver.Infrastructure.Container
{
    /// <summary>
    /// The Singleton container got supporting the CoreServices.
    /// </summary>
    public class CoreServicesContainer : BaseSingletonContainer<CoreServicesContainer>
    {
        /// <summary>
        /// Get the INonProductSpecificGlobalPreferenceManager.
        /// </summary>
        /// <returns>The INonProductSpecificGlobalPreferenceManager.</returns>
        public INonProductSpecificGlobalPreferenceManager GetNonProductSpecificGlobalPreferenceManager()
        {
            // Because the registration is SingleInstance, every call returns the same manager
            // until Init or RegisterInstances builds a new container.
            return container.Resolve<INonProductSpecificGlobalPreferenceManager>();
        }

        /// <summary>
        /// Registers the services with the builder.
        /// </summary>
        /// <param name="builder">The autofac container builder.</param>
        protected override void RegisterServices(ContainerBuilder builder)
        {
            // If RegisterInstances is used instead of Init, this registration is absent, and the
            // manager must be supplied in the map under its interface type.
            builder.RegisterType<NonProductSpecificGlobalPreferenceManager>().As<INonProductSpecificGlobalPreferenceManager>().SingleInstance();
        }
    }
}
