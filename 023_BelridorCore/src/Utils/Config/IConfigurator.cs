namespace Belridor.Core.Utils.Config
{
    using SimpleInjector;

    /// <summary>
    /// Interface for a Configurator, which will be implemented by
    /// everyone who needs to contribute to the GenericApplicationContext.
    /// </summary>
    public interface IConfigurator
    {
        /// <summary>
        /// Used to Configure the Application Container
        /// adding new instance and types, contributing with a implementation.
        /// </summary>
        /// <param name="container">Container to add instances to/register</param>
        void Configure(Container container);
    }
}
