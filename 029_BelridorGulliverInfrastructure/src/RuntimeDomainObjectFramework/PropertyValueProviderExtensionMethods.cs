/*
 * Decides which provider supplies a property's value. Runtime property numbers are routed to the
 * database, the alert server or, by default, the processor, while every configuration property
 * number goes to the processor.
 */
#pragma warning disable 1591

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Extension methods for <see cref="PropertyValueProviderExtensionMethods"/>
    /// </summary>
    public static class PropertyValueProviderExtensionMethods
    {
        /// <summary>
        /// Gets the <see cref="PropertyValueProviderType"/> responsible for managing the <see cref="RuntimePropertyNumberEnum"/>.
        /// </summary>
        /// <param name="runtimeProperty">the <see cref="RuntimePropertyNumberEnum"/> whose <see cref="PropertyValueProviderType"/> should be determined</param>
        /// <returns>the <see cref="PropertyValueProviderType"/> responsible for managing this <see cref="RuntimePropertyNumberEnum"/></returns>
        public static PropertyValueProviderType ServerType(this RuntimePropertyNumberEnum runtimeProperty)
        {
            switch (runtimeProperty)
            {
                // SquareFeet is the only runtime property served from the database.
                case RuntimePropertyNumberEnum.SquareFeet:
                    return PropertyValueProviderType.Database;
                // The four alert-count properties share one case body, and all of them go to the
                // alert server.
                case RuntimePropertyNumberEnum.SWLCAlertCount:
                case RuntimePropertyNumberEnum.LeafAlertCount:
                case RuntimePropertyNumberEnum.SystemAlertCount:
                case RuntimePropertyNumberEnum.AlertCount:
                    return PropertyValueProviderType.AlertServer;
                // Any other runtime property number, including a value with no named enum member,
                // goes to the processor.
                default:
                    return PropertyValueProviderType.Processor;
            }
        }

        /// <summary>
        /// Gets the <see cref="PropertyValueProviderType"/> responsible for managing the ConfigurationPropertyNumberEnum.
        /// </summary>
        /// <param name="configurationProperty">the <see cref="ConfigurationPropertyNumberEnum"/> whose <see cref="PropertyValueProviderType"/> should be determined</param>
        /// <returns>the <see cref="PropertyValueProviderType"/> responsible for managing this <see cref="ConfigurationPropertyNumberEnum"/></returns>
        public static PropertyValueProviderType ServerType(this ConfigurationPropertyNumberEnum configurationProperty)
        {
            // The argument is not examined, so every configuration property maps to the processor.
            return PropertyValueProviderType.Processor;
        }
    }
}
