/*
 * Holds one static Autofac container from which the template and templated-system services are
 * resolved. Init registers every service type, while RegisterInstances builds a new container
 * holding only the objects it is given; whichever ran last decides what the getters return. Until
 * one of them has run, the container is null and every getter fails. The DB, UI, import and export
 * services are single instances shared by all callers, and the message processing services are
 * created anew on each resolve.
 */
using System.Collections.Generic;
using Autofac;
using Autofac.Core.Activators.Reflection;
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    ///     This class provides utility methods to create and return services.
    /// </summary>
    public static class TemplatedProjectServicesContainer
    {
        /// <summary>
        /// Replaced, not extended, by each call to Init or RegisterInstances.
        /// </summary>
        private static IContainer container;

        public static ITemplateMessageProcessingService GetTemplateMessageProcessingService()
        {
            // Not registered as a single instance, so each call builds a new service.
            return container.Resolve<ITemplateMessageProcessingService>();
        }

        public static ITemplatedSystemMessageProcessingService GetTemplatedSystemMessageProcessingService(ApplicationModeType applicationMode)
        {
            // The mode is matched by name to a constructor parameter called applicationMode, so
            // renaming that parameter breaks this resolve.
            return container.Resolve<ITemplatedSystemMessageProcessingService>(new NamedParameter("applicationMode",applicationMode));
        }
        public static ITemplatedSystemMessageProcessingService GetTemplatedSystemMessageProcessingService()
        {
            // The parameterless overload always asks for UserInteractionMode.
            return GetTemplatedSystemMessageProcessingService(ApplicationModeType.UserInteractionMode);
        }

        /// <summary>
        /// Single instance, so the save-data builder and Cleanup act on the same ProjectTemplate
        /// state.
        /// </summary>
        public static ProjectTemplateDBService GetProjectTemplateDBService()
        {
            return container.Resolve<ProjectTemplateDBService>();
        }

        public static TemplatedSystemDBService GetTemplatedSystemDBService()
        {
            return container.Resolve<TemplatedSystemDBService>();
        }
        
        public static ProjectTemplateUIService GetProjectTemplateUIService()
        {
            return container.Resolve<ProjectTemplateUIService>();
        }
        
        public static ITemplatedSystemUIService GetTemplatedSystemUIService()
        {
            return GetTemplatedSystemUIService(ApplicationModeType.UserInteractionMode);
        }
        
        public static ITemplatedSystemUIService GetTemplatedSystemUIService(ApplicationModeType applicationMode)
        {
            // Because this service is a single instance, only the mode given on the first resolve
            // takes effect; later calls return that object whatever mode they pass.
            return container.Resolve<ITemplatedSystemUIService>(new NamedParameter("applicationMode", applicationMode));
        }

        public static SystemDataExportService GetSystemDataExportService()
        {
            return container.Resolve<SystemDataExportService>();
        }
        
        public static SystemDataImportService GetSystemDataImportService()
        {
            return container.Resolve<SystemDataImportService>();
        }

        public static TemplateDataExportService GetTemplateDataExportService()
        {
            return container.Resolve<TemplateDataExportService>();
        }



        public static void Init()
        {
            var containerBuilder = new ContainerBuilder();
            // Replaces Autofac's default finder, which considers only public constructors, for
            // every registration below.
            IConstructorFinder allConstructorFinder = new AllConstructorFinder();

            // No parameter needed.
            containerBuilder.RegisterType<ProjectTemplateMessageProcessingService>()
                .FindConstructorsWith(allConstructorFinder)
                .As<ITemplateMessageProcessingService>();
            
            // New instance per resolve, so each call can receive its own applicationMode.
            containerBuilder.RegisterType<TemplatedSystemMessageProcessingService>()
                .FindConstructorsWith(allConstructorFinder)
                .As<ITemplatedSystemMessageProcessingService>();

            // Without a ".As" clause these types are resolvable only by their concrete type.
            containerBuilder.RegisterType<ProjectTemplateDBService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();

            containerBuilder.RegisterType<TemplatedSystemDBService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();

            containerBuilder.RegisterType<ProjectTemplateUIService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();
            
            containerBuilder.RegisterType<TemplatedSystemUIService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .As<ITemplatedSystemUIService>()
                            .SingleInstance();

            containerBuilder.RegisterType<SystemDataExportService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();

            containerBuilder.RegisterType<SystemDataImportService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();

            containerBuilder.RegisterType<TemplateDataExportService>()
                            .FindConstructorsWith(allConstructorFinder)
                            .SingleInstance();

            // Building discards the previous container and any instances it held.
            container = containerBuilder.Build();
        }

        /// <summary>
        /// Registers each value under the type in its key; a null dictionary yields an empty
        /// container in which every getter fails.
        /// </summary>
        public static void RegisterInstances(Dictionary<System.Type, object> instanceItems)
        {
            var containerBuilder = new ContainerBuilder();
            if (instanceItems != null)
            {
                foreach (var item in instanceItems)
                {
                    // Objects registered this way are returned as they are on every resolve.
                    var registerContainer = containerBuilder.RegisterInstance(item.Value);
                    registerContainer.As(item.Key);
                }
            }

            // The new container holds only these instances, so Init's registrations are no longer
            // available after this call.
            container = containerBuilder.Build();
        }

        /// <summary>
        /// Does nothing when neither Init nor RegisterInstances has run; otherwise the two DB
        /// services must be resolvable, as they are after Init.
        /// </summary>
        public static void Cleanup()
        {
            if (container != null)
            {
                // The template DB service is cleaned up before the templated system DB service.
                GetProjectTemplateDBService().Cleanup();
                GetTemplatedSystemDBService().Cleanup();
            }
        }
    }
}
