/*
 * Keeps one process-wide Autofac container behind static methods. Init builds it with the
 * preference manager, acknowledgment data service, cloud configuration manager, work sequencer and
 * on-prem validator, and Get resolves from it. Get, GetDefaultWorkSequencer and TearDown throw
 * InvalidOperationException until a container exists. RegisterInstances replaces the whole
 * container with one holding only the given instances, dropping Init's registrations, and a later
 * Init replaces it again.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public static class InstanceContainer
    {
        private static IContainer container;

        public static T Get<T>()
        {
            if (container == null)
            {
                throw new InvalidOperationException("Container is not initialized. Call Init() first.");
            }

            return container.Resolve<T>();
        }
        public static IWorkSequencer GetDefaultWorkSequencer(Dispatcher dispatcher)
        {
            if (container == null)
            {
                throw new InvalidOperationException("Container is not initialized. Call Init() first.");
            }

            // The dispatcher is matched to the constructor parameter named Dispatcher, so that
            // constructor argument must keep that name. Each call builds a new sequencer because
            // its registration is not single instance.
            return container.Resolve<IWorkSequencer>(new[] { new NamedParameter("Dispatcher", dispatcher) });
        }

        /// <summary>
        /// Initializes the container and registers all the dependencies.
        /// </summary>
        /// <param name="nonProductSpecificGlobalPreferenceManager"> The NPSGP JSON manager instance.</param>
        public static void Init(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager = null)
        {
            var diBuilder = new ContainerBuilder();
            var pickConstructorWithMostParams = new AllConstructorFinder();

            // A caller can supply its own preference manager; otherwise the container builds one
            // and shares it as a single instance.
            if (nonProductSpecificGlobalPreferenceManager == null)
            {
                diBuilder.RegisterType<NonProductSpecificGlobalPreferenceManager>().As<INonProductSpecificGlobalPreferenceManager>().SingleInstance();
            }
            else
            {
                diBuilder.RegisterInstance(nonProductSpecificGlobalPreferenceManager).As<INonProductSpecificGlobalPreferenceManager>();
            }

            // This service is one shared instance, which lets TearDown clear the same object the
            // rest of the program used. The cloud configuration manager, sequencer and validator
            // below produce a new object on every resolve.
            diBuilder.RegisterType<UserAcknowledgmentDataService>()
                .FindConstructorsWith(pickConstructorWithMostParams)
                .As<IUserAcknowledgmentDataService>()
                .SingleInstance();

            diBuilder.RegisterType<ProcessorCloudConfigurationManager>()
           .FindConstructorsWith(
                   pickConstructorWithMostParams)
           .As<IProcessorCloudConfigurationManager>();

            diBuilder.RegisterType<DefaultWorkSequencer>()
                .FindConstructorsWith(
                   pickConstructorWithMostParams)
                .As<IWorkSequencer>();

            diBuilder.RegisterType<OnPremConfigurationValidator>()
            .FindConstructorsWith(pickConstructorWithMostParams)
            .As<IOnPremConfigurationValidator>();



            container = diBuilder.Build();
        }

        /// <summary>
        /// Teardowns this instance.
        /// </summary>
        public static void TearDown()
        {
            // Only the shared acknowledgment data is cleared; the container itself stays in place.
            var dataService = Get<IUserAcknowledgmentDataService>();
            dataService.Clear();
        }

        /// <summary>
        /// Creates a new container with the given instances registered under their keyed types.
        /// </summary>
        /// <param name="instanceItems">The instances to register, keyed by the type to register them as.</param>
        public static void RegisterInstances(Dictionary<Type, Object> instanceItems)
        {
            var diBuilder = new ContainerBuilder();

            // A null dictionary still replaces the container with an empty one.
            if (instanceItems != null)
            {
                foreach (KeyValuePair<Type, Object> instanceObject in instanceItems)
                {
                    diBuilder.RegisterInstance(instanceObject.Value).As(instanceObject.Key);
                }
            }
            container = diBuilder.Build();
        }
    }
}
